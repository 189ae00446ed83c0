namespace CRM.Entidades.container.RelatorioMapaColheita
{
    /// <summary>
    /// A point of the harvest map report (RelatorioMapaColheitaDAO): one row per city or per
    /// location with the forecast, updated forecast, harvested and available production.
    /// </summary>
    public class ObjetoPontoDisponivelLocal
    {
        public long? IDCIDADE { get; set; }
        public long? IDLOCAL { get; set; }
        public string REGIONAL { get; set; }
        public string FILIAL { get; set; }
        public string CIDADE { get; set; }
        public string CIDADEUF { get; set; }
        public string UF { get; set; }
        public string PRODUTOR { get; set; }
        public string LOCAL { get; set; }
        public string LATITUDE { get; set; }
        public string LONGITUDE { get; set; }
        public string SAFRA { get; set; }
        public string PROPRIEDADE { get; set; }
        public decimal? PRODUTIVIDADEPREVISTA { get; set; }
        public decimal? PRODUTIVIDADEATUALIZADA { get; set; }
        public decimal? COLHIDO { get; set; }
        public decimal? DISPONIVEL { get; set; }
        public long? QTDELOCAIS { get; set; }
        public string UNIDADEDEMEDIDA { get; set; }
    }
}
