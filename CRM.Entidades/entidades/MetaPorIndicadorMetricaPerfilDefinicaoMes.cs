using System;
using System.ComponentModel.DataAnnotations;
using System.ComponentModel.DataAnnotations.Schema;
using CRM.Entidades.sincronizador;

namespace CRM.Entidades.entidades
{
    [Table("METAPORINDICADORMETRICAPERFILDEFINICAOMES")]
    public class MetaPorIndicadorMetricaPerfilDefinicaoMes : SyncEntity
    {
        [Key] [Column("IDMETAPORINDICADORMETRICAPERFILDEFINICAOMES")]
        public long IDMetaPorIndicadorMetricaPerfilDefinicaoMes { get; set; }
        [NotMapped]
        public DateTime DataHoraCadastro { get; set; }
        [NotMapped]
        public long IDUsuarioCadastro { get; set; }
    }
}
