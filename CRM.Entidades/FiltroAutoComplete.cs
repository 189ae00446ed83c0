namespace CRM.Entidades
{
    /// <summary>
    /// The filter of a record picker: the company, the typed text (matched against the
    /// description) and, to fetch one record, its id.
    /// </summary>
    public class FiltroAutoComplete
    {
        public string IDEmpresa { get; set; }
        public string Filtro { get; set; }
        public string IDCombo { get; set; }
    }
}
