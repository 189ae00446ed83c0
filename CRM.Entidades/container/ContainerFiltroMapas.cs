using CRM.Entidades.entidades;

namespace CRM.Entidades.container
{
    public class ContainerFiltroMapas
    {
        public Parceiro ParceiroEntidade { get; set; }
        public Safra SafraEntidade { get; set; }
        public Propriedade PropriedadeEntidade { get; set; }
        public Talhaofisico TalhaoFisicoEntidade { get; set; }
        public long? IDTalhaoFisico { get; set; }
    }
}
