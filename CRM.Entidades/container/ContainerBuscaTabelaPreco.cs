namespace CRM.Entidades.container
{
    public class ContainerBuscaTabelaPreco
    {
        public long? IDPVTABELAPRECO { get; set; }
        public long? IDPVCONDICAOPAGAMENTO { get; set; }
        public long? IDUSUARIO { get; set; }
        public long? IDFILIAL { get; set; }
        public long? IDUFDESTINO { get; set; }
        public long? IDLOCAL { get; set; }
        public string COMBINACOES { get; set; }
        public string COMBINACAOCOMPLETA { get; set; }
    }
}
