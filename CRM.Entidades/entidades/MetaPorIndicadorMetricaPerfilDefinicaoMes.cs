using CRM.Entidades.sincronizador;
using System;
using System.Collections.Generic;
using System.ComponentModel.DataAnnotations;
using System.ComponentModel.DataAnnotations.Schema;

namespace CRM.Entidades.entidades
{
    [Table("METAPORINDICADORMETRICAPERFILDEFINICAOMES")]
    public class MetaPorIndicadorMetricaPerfilDefinicaoMes : SyncEntity
    {
        [Key] [Column("IDMETAPORINDICADORMETRICAPERFILDEFINICAOMES")]
        public long IDMetaPorIndicadorMetricaPerfilDefinicaoMes { get; set; }
        [Column("DATAHORACADASTRO")]
        public DateTime DataHoraCadastro { get; set; }
        [Column("IDUSUARIOCADASTRO")]
        public long IDUsuarioCadastro { get; set; }
    }
}
