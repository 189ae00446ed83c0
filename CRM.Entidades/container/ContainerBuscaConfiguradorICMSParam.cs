namespace CRM.Entidades.container
{
    public class ContainerBuscaConfiguradorICMSParam
    {
        public long? IDProduto { get; set; }
        public long? IDClasseDeProduto { get; set; }
    }
}
