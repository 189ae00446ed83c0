namespace CRM_Mobile.Domain.com.pelnedex.cm.domain.rebanhopotencial
{
    /// <summary>
    /// Internal mapping of a Raca row keyed by IDRaca, which starts at -1. The TipoAnimal id and
    /// its description are copied in, so the type can be shown without a join.
    /// </summary>
    internal class Raca
    {
        [SQLite.PrimaryKey]
        [SQLite.Column("IDRACA")]
        public long IDRaca { get; set; } = -1;

        [SQLite.Column("CODIGO")]
        public decimal Codigo { get; set; }

        [SQLite.Column("DESCRICAO")]
        public string Descricao { get; set; }

        [SQLite.Column("IDTIPOANIMAL")]
        public long IDTipoAnimal { get; set; }

        [SQLite.Column("DESCRICAO_TIPOANIMAL")]
        public string Descricao_TipoAnimal { get; set; }

        public override string ToString()
        {
            return Descricao;
        }
    }
}
