using System;
using System.ComponentModel.DataAnnotations;
using System.ComponentModel.DataAnnotations.Schema;
using CRM.Entidades.sincronizador;

namespace CRM.Entidades.entidades
{
    [Table("METAPORINDICADORMETRICAPERFILDEFINICAO")]
    public class MetaPorIndicadorMetricaPerfilDefinicao : SyncEntity
    {
        [Key] [Column("IDMETAPORINDICADORMETRICAPERFILDEFINICAO")]
        public long IDMetaPorIndicadorMetricaPerfilDefinicao { get; set; }
        [Column("DADOSDAMETA")]
        public string DadosDaMeta { get; set; }
        [Column("DATAHORACADASTRO")]
        public DateTime DataHoraCadastro { get; set; }
        [Column("FORMATO")]
        public string Formato { get; set; }
        [Column("IDMETAPORINDICADORMETRICAPERFIL")]
        public long? IDMetaPorIndicadorMetricaPerfil { get; set; }
        [NotMapped]
        public long IDUsuarioCadastro { get; set; }
        [Column("MIMPD")]
        public string Mimpd { get; set; }
    }
}
