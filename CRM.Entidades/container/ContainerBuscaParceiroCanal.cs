namespace CRM.Entidades.container
{
    public class ContainerBuscaParceiroCanal
    {
        public long IDFilial { get; set; }
        public long IDUsuario { get; set; }
        public long IDParceiro { get; set; }
    }
}
