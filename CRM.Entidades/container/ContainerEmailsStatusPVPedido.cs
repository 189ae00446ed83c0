namespace CRM.Entidades.container
{
    public class ContainerEmailsStatusPVPedido
    {
        public long IDPVPEDIDOHISTORICOSITUACAO { get; set; }
        public long IDPVPEDIDO { get; set; }
        public string CHAVE { get; set; }
        public string NUMEROPEDIDO { get; set; }
        public string SETOR { get; set; }
        public int? STATUS { get; set; }
        public string VENDEDOR { get; set; }
        public string EMPRESA { get; set; }
        public string FILIAL { get; set; }
        public string EMAILCLIENTE { get; set; }
        public string CLIENTE { get; set; }
        public string EMAILCLIENTE2 { get; set; }
        public string EMAILCONSULTOR { get; set; }
        public string LOGO { get; set; }
        public long? IDGRUPOEMPRESARIAL { get; set; }
    }
}
