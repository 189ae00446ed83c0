using SQLite;

namespace com.pelnedex.crm.arquitetura.cm.geral
{
    /// <summary>
    /// Row shape for pick lists; the Column names let SQLite-net map query results straight onto
    /// it.
    /// </summary>
    public class ItemSeletor
    {
        [Column("ID")]
        public long Id { get; set; }

        [Column("DESCRICAO")]
        public string Descricao { get; set; }

        /// <summary>
        /// List controls display an item by its ToString, so the description is shown.
        /// </summary>
        public override string ToString()
        {
            return Descricao;
        }
    }
}
