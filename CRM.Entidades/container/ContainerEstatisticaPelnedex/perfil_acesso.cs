namespace CRM.Entidades.container.ContainerEstatisticaPelnedex
{
    public class perfil_acesso
    {
        public long ID_PERFIL { get; set; }
        public string PERFIL { get; set; }
        public string MANAGER { get; set; }
        public string AMBIENTE { get; set; }
    }
}
