namespace CRM_Mobile.Domain.com.pelnedex.cm.domain.rebanhopotencial
{
    /// <summary>
    /// Internal mapping of a CategoriaAnimal row, keyed by IDCategoriaAnimal and tied to a
    /// TipoAnimal through IDTipoAnimal.
    /// </summary>
    internal class CategoriaAnimal
    {
        [SQLite.PrimaryKey]
        [SQLite.Column("IDCATEGORIAANIMAL")]
        public long IDCategoriaAnimal { get; set; } = -1;

        [SQLite.Column("CODIGO")]
        public decimal Codigo { get; set; }

        [SQLite.Column("DESCRICAO")]
        public string Descricao { get; set; }

        [SQLite.Column("IDTIPOANIMAL")]
        public long IDTipoAnimal { get; set; }

        /// <summary>
        /// Has no Column attribute, so sqlite-net also maps check as a column named after the
        /// property.
        /// </summary>
        public bool check { get; set; }

        public override string ToString()
        {
            return Descricao;
        }
    }
}
