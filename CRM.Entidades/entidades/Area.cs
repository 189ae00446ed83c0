using System.ComponentModel.DataAnnotations;
using System.ComponentModel.DataAnnotations.Schema;
using CRM.Entidades.sincronizador;

namespace CRM.Entidades.entidades
{
    [Table("AREA")]
    public class Area : SyncEntity
    {
        [Key] [Column("IDAREA")]
        public long IDArea { get; set; }
        [Column("AREAARRENDADA")]
        public decimal? Areaarrendada { get; set; }
        [Column("IDATENDIMENTO")]
        public long? IDAtendimento { get; set; }
        [Column("IDCULTURA")]
        public long? IDCultura { get; set; }
        [Column("IDPARCEIRO")]
        public long? IDParceiro { get; set; }
        [Column("IDUNIDADEDEMEDIDA")]
        public long? IDUnidadeDeMedida { get; set; }
        [Column("PARTICIPACAO")]
        public decimal? Participacao { get; set; }
    }
}
