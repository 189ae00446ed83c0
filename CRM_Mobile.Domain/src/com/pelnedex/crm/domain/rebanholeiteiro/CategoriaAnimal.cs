/*
 * Maps an animal category to a sqlite-net row, tied to an animal type by IDTipoAnimal, and
 * converts to text as its Descricao.
 */
namespace com.pelnedex.crm.domain.rebanholeiteiro
{
    public class CategoriaAnimal
    {
        [SQLite.PrimaryKey]
        [SQLite.Column("IDCATEGORIAANIMAL")]
        public long IDCategoriaAnimal { get; set; } = -1L;

        [SQLite.Column("CODIGO")]
        public decimal Codigo { get; set; }

        [SQLite.Column("DESCRICAO")]
        public string Descricao { get; set; }

        [SQLite.Column("IDTIPOANIMAL")]
        public long IDTipoAnimal { get; set; }

        [SQLite.Column("CONTROLELEITEIRO")]
        public decimal ControleLeiteiro { get; set; }

        /// <summary>
        /// Carries no Column attribute, unlike every other property in this class.
        /// </summary>
        public bool check { get; set; }

        /// <summary>
        /// Returns Descricao unchanged, so an unset description gives null.
        /// </summary>
        public override string ToString()
        {
            return this.Descricao;
        }

    }
}
