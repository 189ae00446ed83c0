/*
 * Internal mapping of a TipoAnimal row keyed by IDTipoAnimal, which starts at -1.
 */
namespace CRM_Mobile.Domain.com.pelnedex.cm.domain.rebanhopotencial
{
    internal class TipoAnimal
    {
        [SQLite.PrimaryKey]
        [SQLite.Column("IDTIPOANIMAL")]
        public long IDTipoAnimal { get; set; } = -1;

        [SQLite.Column("CODIGO")]
        public decimal Codigo { get; set; }

        [SQLite.Column("DESCRICAO")]
        public string Descricao { get; set; }

        /// <summary>
        /// Joins code and description with " - ", so Codigo 3 and Descricao X give "3 - X".
        /// </summary>
        public override string ToString()
        {
            return string.Format("{0} - {1}", Codigo, Descricao);
        }
    }
}
