namespace CRM.Entidades.container
{
    public class ContainerTabelaPrecoVerificaUnicidade
    {
        public long? IDPVTABELAPRECO { get; set; }
        public string DESCRICAO { get; set; }
        public string INICIOVIGENCIA { get; set; }
        public string FIMVIGENCIA { get; set; }
        public long? IDPVCONDICAOPAGAMENTO { get; set; }
        public string INICIOVIGENCIA_CONDICAO { get; set; }
        public string FIMVIGENCIA_CONDICAO { get; set; }
        public long IDPVCONDICAOTABELAFRETE { get; set; }
        public string INICIOVIGENCIA_CONDICAOFRETE { get; set; }
        public string FIMVIGENCIA_CONDICAOFRETE { get; set; }
        public long IDPVTABELAFRETE { get; set; }
        public string INICIOVIGENCIA_FRETE { get; set; }
        public string FIMVIGENCIA_FRETE { get; set; }
        public long? IDUSUARIO { get; set; }
        public string INICIOVIGENCIA_USER { get; set; }
        public string FIMVIGENCIA_USER { get; set; }
        public long? IDFILIAL { get; set; }
        public string INICIOVIGENCIA_FILIAL { get; set; }
        public string FIMVIGENCIA_FILIAL { get; set; }
        public long? IDUFDESTINO { get; set; }
        public string INICIOVIGENCIA_UFDESTINO { get; set; }
        public string FIMVIGENCIA_UFDESTINO { get; set; }
        public long? IDLOCAL { get; set; }
        public string INICIOVIGENCIA_LOCAL { get; set; }
        public string FIMVIGENCIA_LOCAL { get; set; }
        public long IDITEM { get; set; }
        public string INICIOVIGENCIA_ITEM { get; set; }
        public string FIMVIGENCIA_ITEM { get; set; }
    }
}
