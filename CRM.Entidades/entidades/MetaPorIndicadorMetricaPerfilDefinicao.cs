using CRM.Entidades.sincronizador;
using System;
using System.Collections.Generic;
using System.ComponentModel.DataAnnotations;
using System.ComponentModel.DataAnnotations.Schema;

namespace CRM.Entidades.entidades
{
    [Table("METAPORINDICADORMETRICAPERFILDEFINICAO")]
    public class MetaPorIndicadorMetricaPerfilDefinicao : SyncEntity
    {
        [Key] [Column("IDMETAPORINDICADORMETRICAPERFILDEFINICAO")]
        public long IDMetaPorIndicadorMetricaPerfilDefinicao { get; set; }
        [Column("DATAHORACADASTRO")]
        public DateTime DataHoraCadastro { get; set; }
        [Column("IDUSUARIOCADASTRO")]
        public long IDUsuarioCadastro { get; set; }
    }
}
