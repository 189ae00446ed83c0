namespace CRM.Entidades.utils.tabela
{
    /// <summary>
    /// A row of PG_MATVIEWS.
    /// </summary>
    public class ViewsMaterializadas
    {
        public string MatViewName { get; set; }
        public string Definition { get; set; }
    }
}
