using CRM.Entidades.entidades;
using CRM.Entidades.enums;

namespace CRM.Entidades.container
{
    public class ContainerFluxoDeAtividadesFiltro
    {
        public FluxoDeAtividadeAcompanhamentoSituacao Situacao { get; set; }
        public FluxoDeAtividade FluxoDeAtividade { get; set; }
        public Parceiro Parceiro { get; set; }
        public Propriedade Propriedade { get; set; }
        public Safra Safra { get; set; }
    }
}
