namespace CRM.Entidades.container
{
    public class ContainerCalculaFreteItensFOB
    {
        public long? IDPRODUTO { get; set; }
        public int? TIPOFRETE { get; set; }
        public long? IDTABELAPRECOFRETE { get; set; }
    }
}
