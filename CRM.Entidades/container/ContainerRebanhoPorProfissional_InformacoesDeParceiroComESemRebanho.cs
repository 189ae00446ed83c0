namespace CRM.Entidades.container
{
    public class ContainerRebanhoPorProfissional_InformacoesDeParceiroComESemRebanho
    {
        public long? IDPARCEIRO { get; set; }
        public string PROFISSIONAL { get; set; }
        public decimal? TOTALDECOOPERADO { get; set; }
        public string COMREBANHO { get; set; }
        public string SEMREBANHO { get; set; }
    }
}
