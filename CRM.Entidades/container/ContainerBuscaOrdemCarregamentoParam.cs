using CRM.Entidades.enums;

namespace CRM.Entidades.container
{
    public class ContainerBuscaOrdemCarregamentoParam
    {
        public OrdemCarregamentoStatus? Status { get; set; }
        public long? IDParceiro { get; set; }
        public long? IDProduto { get; set; }
    }
}
