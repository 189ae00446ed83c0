using System;
using System.ComponentModel.DataAnnotations;
using System.ComponentModel.DataAnnotations.Schema;
using CRM.Entidades.sincronizador;

namespace CRM.Entidades.entidades
{
    [Table("METAPORINDICADORMETRICA")]
    public class MetaPorIndicadorMetrica : SyncEntity
    {
        [Key] [Column("IDMETAPORINDICADORMETRICA")]
        public long IDMetaPorIndicadorMetrica { get; set; }
        [Column("DATAFIMVIGENCIA")]
        public DateTime? DataFimVigencia { get; set; }
        [NotMapped]
        public DateTime DataHoraCadastro { get; set; }
        [Column("DATAINICIOVIGENCIA")]
        public DateTime? DataInicioVigencia { get; set; }
        [Column("IDMETAPORINDICADOR")]
        public long? IDMetaPorIndicador { get; set; }
        [NotMapped]
        public long IDUsuarioCadastro { get; set; }
        [Column("PLANEJAMENTO")]
        public string Planejamento { get; set; }
    }
}
