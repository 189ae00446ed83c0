
/*
 * Maps a Raca row through sqlite-net, tied to an animal type whose description is stored beside
 * IDTipoAnimal. ToString returns Descricao, which is null if unset.
 */
namespace com.pelnedex.crm.domain.rebanholeiteiro
{
    public class Raca
    {
        [SQLite.PrimaryKey]
        [SQLite.Column("IDRACA")]
        public long IDRaca { get; set; } = -1L;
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
            return this.Descricao;
        }

    }
}
