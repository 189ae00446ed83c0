using CRM.Entidades.entidades;
using System;

namespace CRM.Entidades.container
{
    public class ContainerBuscaRelatorioPedidosComItensSubstituidosParam
    {
        public DateTime? DataInicio { get; set; }
        public DateTime? DataFim { get; set; }
        public string IDFilial { get; set; }
        public string IDParceiro { get; set; }
        public string IDProfissional { get; set; }
        public string IDPVPedido { get; set; }
        public EntidadeGenerica StatusPedido { get; set; }
    }
}
