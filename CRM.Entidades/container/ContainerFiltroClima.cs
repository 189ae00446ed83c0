using CRM.Entidades.entidades;

namespace CRM.Entidades.container
{
    public class ContainerFiltroClima
    {
        public Parceiro ParceiroEntidade { get; set; }
        public Propriedade PropriedadeEntidade { get; set; }
        public Talhaofisico TalhaoFisicoEntidade { get; set; }
        /// <summary>Chosen partner; -1 when none is chosen.</summary>
        public long IDParceiro { get; set; } = -1;
        public long? IDPropriedade { get; set; }
        public long IDTalhaoFisico { get; set; }
    }
}
