namespace CRM.Entidades.utils.tabela
{
    /// <summary>
    /// A row of INFORMATION_SCHEMA.VIEWS.
    /// </summary>
    public class Views
    {
        public string Table_Name { get; set; }
        public string View_Definition { get; set; }
    }
}
