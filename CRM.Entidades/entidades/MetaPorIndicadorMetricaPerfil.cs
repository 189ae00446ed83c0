using System;
using System.ComponentModel.DataAnnotations;
using System.ComponentModel.DataAnnotations.Schema;
using CRM.Entidades.sincronizador;

namespace CRM.Entidades.entidades
{
    [Table("METAPORINDICADORMETRICAPERFIL")]
    public class MetaPorIndicadorMetricaPerfil : SyncEntity
    {
        [Key] [Column("IDMETAPORINDICADORMETRICAPERFIL")]
        public long IDMetaPorIndicadorMetricaPerfil { get; set; }
        [NotMapped]
        public DateTime DataHoraCadastro { get; set; }
        [Column("IDMETAPORINDICADORMETRICA")]
        public long? IDMetaPorIndicadorMetrica { get; set; }
        [NotMapped]
        public long IDUsuarioCadastro { get; set; }
    }
}
