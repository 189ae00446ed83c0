namespace CRM.Entidades.container
{
    public class ContainerConfiguradorAvaliacao
    {
        public long? IDUSUARIO { get; set; }
        public string NOTIFICAR { get; set; }
    }
}
