namespace CRM.Entidades.container
{
    public class ContainerPVPedidoDetalheProdutorTitulos
    {
        public int? NumeroTitulosAntecipados { get; set; }
        public string NumeroTitulosAtrasados { get; set; }
        public string NumeroTitulosPontuais { get; set; }
        public string NumeroTitulosPendentes { get; set; }
        public string NumeroTitulosVencidos { get; set; }
        public string NumeroTitulosDevolvidos { get; set; }
        public decimal? SaldoDeTitulosAReceber { get; set; }
        public decimal? SaldoDeTitulosVencidos { get; set; }
        public int? MaiorAntecipacao { get; set; }
        public int? MaiorAtrasoDeTitulo { get; set; }
    }
}
