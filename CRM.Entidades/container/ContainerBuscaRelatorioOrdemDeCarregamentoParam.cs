using CRM.Entidades.entidades;
using System;

namespace CRM.Entidades.container
{
    public class ContainerBuscaRelatorioOrdemDeCarregamentoParam
    {
        public int? Codigo { get; set; }
        public long? IDPVPedido { get; set; }
        public long? IDParceiro { get; set; }
        public long? IDProfissional { get; set; }
        public long? IDFilial { get; set; }
        public DateTime? DataFim { get; set; }
        public DateTime? DataInicio { get; set; }
        public EntidadeGenerica OrdensEstornadas { get; set; }
    }
}
