using CRM.Entidades.entidades;

namespace CRM.Entidades.container
{
    public class ContainerFiltroMapas
    {
        public Parceiro ParceiroEntidade { get; set; }
        public Safra SafraEntidade { get; set; }
        public Propriedade PropriedadeEntidade { get; set; }
        public Talhaofisico TalhaoFisicoEntidade { get; set; }
        /// <summary>Chosen partner, crop season, property and field; -1 when none is chosen.</summary>
        public long IDParceiro { get; set; } = -1;
        public long IDSafra { get; set; } = -1;
        public long IDPropriedade { get; set; } = -1;
        public long IDTalhaoFisico { get; set; } = -1;
    }
}
