using CRM.Entidades.entidades;
using System;
using System.Collections.Generic;

namespace CRM.Entidades.container
{
    public class ContainerFiltroRelatorioPotencialDeCompra
    {
        public DateTime DataInicio { get; set; }
        public DateTime DataFim { get; set; }
        public List<Parceiro> Parceiro { get; set; }
        public List<ClasseDeProduto> ClasseDeProduto { get; set; }
        public Safra Safra { get; set; }
    }
}
