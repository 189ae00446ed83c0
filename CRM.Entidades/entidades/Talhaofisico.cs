using System.ComponentModel.DataAnnotations;
using System.ComponentModel.DataAnnotations.Schema;
using CRM.Entidades.sincronizador;

namespace CRM.Entidades.entidades
{
    [Table("TALHAOFISICO")]
    public class Talhaofisico : SyncEntity
    {
        [Key] [Column("IDTALHAOFISICO")]
        public long idtalhaofisico { get; set; }
        [NotMapped]
        public decimal Area { get; set; }
        [Column("AREACROQUI")]
        public decimal? Areacroqui { get; set; }
        [Column("CULTIVAVEL", TypeName = "NUMERIC")]
        public decimal? Cultivavel { get; set; }
        [Column("CULTIVAVELDESCRICAO")]
        public string CultivavelDescricao { get; set; }
        [Column("IDUNIDADEDEMEDIDA")]
        public long? IDUnidadeDeMedida { get; set; }
        [Column("IDTIPODEAREA")]
        public long? Idtipodearea { get; set; }
        [Column("NOME")]
        public string Nome { get; set; }
        [NotMapped]
        public string TipoDeAreaDescricao { get; set; }
        [NotMapped]
        public string siglaUnidadeDeMedida { get; set; }
        public override string ToString() => Nome;
    }
}
