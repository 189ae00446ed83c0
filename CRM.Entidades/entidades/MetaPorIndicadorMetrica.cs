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
        [Column("DATAHORACADASTRO")]
        public DateTime DataHoraCadastro { get; set; }
        [Column("DATAINICIOVIGENCIA")]
        public DateTime? DataInicioVigencia { get; set; }
        [Column("IDMETAPORINDICADOR")]
        public long? IDMetaPorIndicador { get; set; }
        [NotMapped]
        public long IDUsuarioCadastro { get; set; }
        [Column("METRICA")]
        public string Metrica { get; set; }
        [Column("MIM")]
        public string Mim { get; set; }
        [Column("PLANEJAMENTO")]
        public string Planejamento { get; set; }
        [Column("REGRAPARAPARCEIRO")]
        public string Regraparaparceiro { get; set; }
    }
}
