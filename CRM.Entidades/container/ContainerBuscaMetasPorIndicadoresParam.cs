namespace CRM.Entidades.container
{
    public class ContainerBuscaMetasPorIndicadoresParam
    {
        public long? IDFilial { get; set; }
    }
}
