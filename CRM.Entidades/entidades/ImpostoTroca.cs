using System.ComponentModel.DataAnnotations;
using System.ComponentModel.DataAnnotations.Schema;
using CRM.Entidades.sincronizador;

namespace CRM.Entidades.entidades
{
    [Table("IMPOSTOTROCA")]
    public class ImpostoTroca : SyncEntity
    {
        [Key] [Column("IDIMPOSTOTROCA")]
        public long IDImpostoTroca { get; set; }
        [Column("ATIVO")]
        public bool? Ativo { get; set; }
        [Column("FACS")]
        public string Facs { get; set; }
        [Column("FETHAB")]
        public string Fethab { get; set; }
        [Column("FUNRURAL")]
        public string Funrural { get; set; }
        [Column("IDCULTURA")]
        public long? IDCultura { get; set; }
        [Column("IDUNIDADEFEDERATIVA")]
        public long? IDUnidadeFederativa { get; set; }
        [Column("IT")]
        public string It { get; set; }
        [Column("SENAR")]
        public string Senar { get; set; }
        [Column("TIPOPESSOA")]
        public int? TipoPessoa { get; set; }
    }
}
