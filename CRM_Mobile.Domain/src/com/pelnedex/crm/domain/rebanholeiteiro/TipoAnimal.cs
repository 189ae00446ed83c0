/*
 * Maps an animal type row with a code and description, primary key starting at -1.
 */
using SQLite;

namespace com.pelnedex.crm.domain.rebanholeiteiro
{
    public class TipoAnimal
    {
        [PrimaryKey]
        [Column("IDTIPOANIMAL")]
        public long IDTipoAnimal { get; set; } = -1;

        [Column("CODIGO")]
        public decimal Codigo { get; set; }

        [Column("DESCRICAO")]
        public string Descricao { get; set; }

        /// <summary>
        /// Joins code and description, e.g. Codigo 12 and Descricao "Novilha" give "12 - Novilha";
        /// the decimal uses the current culture.
        /// </summary>
        public override string ToString()
        {

            return string.Format("{0} - {1}",Codigo, Descricao);
        }
    }
}
