namespace CRM.Entidades.container
{
    public class ContainerPedidoVenda
    {
        public long? IDLOCAL { get; set; }
        public long? IDPARCEIRO { get; set; }
        public long? IDPEDIDOVENDA { get; set; }
        public string CODIGO { get; set; }
        public bool? INTEGRADO { get; set; }
        public decimal? VALORTOTAL { get; set; }
        public long? IDATENDIMENTO { get; set; }
        public bool? APROVADO { get; set; }
        public bool? CANCELADO { get; set; }
        public string PARCEIROBLOQUEADO { get; set; }
        public bool? FINALIZADO { get; set; }
        public string CHAVEERPPARCEIRO { get; set; }
        public bool TROCA { get; set; }
        public string CAMPANHA { get; set; }
        public bool? DOLAR { get; set; }
        public int? VALIDARCOTA { get; set; }
        public string STATUSERP { get; set; }
    }
}
