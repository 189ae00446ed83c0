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
        [Column("DATAHORACADASTRO")]
        public DateTime DataHoraCadastro { get; set; }
        [Column("IDMETAPORINDICADORMETRICAPERFILDEFINICAO")]
        public long? IDMetaPorIndicadorMetricaPerfilDefinicao { get; set; }
        [NotMapped]
        public long IDUsuarioCadastro { get; set; }
        [Column("MIMPDM")]
        public string Mimpdm { get; set; }
    }
}
