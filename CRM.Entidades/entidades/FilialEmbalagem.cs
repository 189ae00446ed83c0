using System.ComponentModel.DataAnnotations;
using System.ComponentModel.DataAnnotations.Schema;
using CRM.Entidades.sincronizador;

namespace CRM.Entidades.entidades
{
    /// <summary>A packaging offered at a branch (EmbalagemDAO).</summary>
    [Table("FILIALEMBALAGEM")]
    public class FilialEmbalagem : SyncEntity
    {
        [Key] [Column("IDFILIALEMBALAGEM")]
        public long IDFilialEmbalagem { get; set; }
        [Column("IDEMBALAGEM")]
        public long? IDEmbalagem { get; set; }
        [Column("IDFILIAL")]
        public long? IDFilial { get; set; }
    }
}
