namespace CRM.Entidades.entidades
{
    /// <summary>
    /// A quotation status as CotacaoDAO.GetListCotacaoStatus reads it from STATUSCOTACAO.
    /// </summary>
    public class CotacaoStatus
    {
        public long IDSTATUS { get; set; }
        public string CODIGO { get; set; }
        public string SIGLA { get; set; }
        public string DESCRICAO { get; set; }
    }
}
