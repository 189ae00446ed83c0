namespace CRM.Entidades.container
{
    public class ContainerBuscaPVPedidoItemSubstituicao
    {
        public long IDPVPedido { get; set; }
        public string Codigo { get; set; }
        public string Parceiro { get; set; }
        public string DataMovimento { get; set; }
    }
}
