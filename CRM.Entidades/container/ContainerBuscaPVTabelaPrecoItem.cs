using CRM.Entidades.entidades;
using System;
using System.Collections.Generic;

namespace CRM.Entidades.container
{
    public class ContainerBuscaPVTabelaPrecoItem
    {
        public bool SomenteItensVigente { get; set; }
        public long? IDProduto { get; set; }
        public string? Chave { get; set; }
        public List<ClasseDeProduto> ListaClasseDeProduto { get; set; }
        public DateTime? VencimentoDataBase { get; set; }
        public long? IDPVTabelaPreco { get; set; }
    }
}
