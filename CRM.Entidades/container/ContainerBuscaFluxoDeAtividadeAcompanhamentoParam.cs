using CRM.Entidades.enums;

namespace CRM.Entidades.container
{
    public class ContainerBuscaFluxoDeAtividadeAcompanhamentoParam
    {
        public long? IDFluxoDeAtividade { get; set; }
        public long? IDParceiro { get; set; }
        public long? IDPlanoSafra { get; set; }
        public long? IDPropriedade { get; set; }
        public long? IDSafra { get; set; }
        public FluxoDeAtividadeAcompanhamentoSituacao? Situacao { get; set; }
    }
}
