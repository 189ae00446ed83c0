namespace CRM.Entidades.container
{
    public class ContainerBuscaFrequenciaDeAtividades
    {
        public string IDFrequenciaDeAtividadesProduto { get; set; }
        public long? IDFREQUENCIADEATIVIDADES { get; set; }
        public string LIMITEDEDIASPARAREPROGRAMACAO { get; set; }
        public string PARCEIRODESCRICAO { get; set; }
        public long? IDPARCEIRO { get; set; }
        public long? IDFREQUENCIADEATIVIDADESDOPARCEIRO { get; set; }
        public string ATIVIDADE { get; set; }
        public string MODULO { get; set; }
        public int? DIASPARARECORRENCIA { get; set; }
        public long? IDFREQUENCIADEATIVIDADESLOCALFATURAMENTOPRODUTO { get; set; }
        public long? IDLOCAL { get; set; }
        public string DESCRICAO_LOCAL { get; set; }
        public string DESCRICAO_PRODUTO { get; set; }
        public decimal? QTDPRODUTO { get; set; }
    }
}
