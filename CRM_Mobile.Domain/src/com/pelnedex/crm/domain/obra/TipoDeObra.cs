using SQLite;

namespace com.pelnedex.crm.domain.obra
{
    /// <summary>
    /// Kind of construction work.
    /// </summary>
    [Table("TIPODEOBRA")]
    public class TipoDeObra
    {
        [PrimaryKey, Column("IDTIPODEOBRA")]
        public long idTipoDeObra { get; set; }

        [Column("DESCRICAO")]
        public string descricao { get; set; }

        [Column("ATIVO")]
        public bool ativo { get; set; }

        public override string ToString() => descricao;
    }
}
