using CRM.Entidades.entidades;

namespace CRM.DAO
{
    /// <summary>
    /// A table and its primary-key column: the row shape of the table lookups in AbstractDAO
    /// (column TABLENAME) and the entry PragmaTableInfoDAO keeps per table.
    /// </summary>
    public class PK
    {
        public string TableName { get; set; }
        public PragmaTableInfo PragmaTableInfo { get; set; }
    }
}
