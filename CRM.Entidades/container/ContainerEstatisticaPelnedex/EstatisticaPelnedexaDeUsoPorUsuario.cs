namespace CRM.Entidades.container.ContainerEstatisticaPelnedex
{
    public class EstatisticaPelnedexaDeUsoPorUsuario
    {
        public long? IDUSUARIO { get; set; }
        public string WEB { get; set; }
        public string MOVEL { get; set; }
    }
}
