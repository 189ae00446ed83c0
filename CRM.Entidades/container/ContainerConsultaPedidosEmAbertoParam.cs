using CRM.Entidades.entidades;
using System;
using System.Collections.Generic;

namespace CRM.Entidades.container
{
    public class ContainerConsultaPedidosEmAbertoParam
    {
        public List<Parceiro> ListParceiroEntidade { get; set; }
        public DateTime? DataFim { get; set; }
        public DateTime? DataInicio { get; set; }
    }
}
