using System;
using System.ComponentModel.DataAnnotations;
using System.ComponentModel.DataAnnotations.Schema;
using CRM.Entidades.sincronizador;

namespace CRM.Entidades.entidades
{
    [Table("ORDEMCARREGAMENTOESTORNO")]
    public class OrdemCarregamentoEstorno : SyncEntity
    {
        [Key] [Column("IDORDEMCARREGAMENTOESTORNO")]
        public long IDOrdemCarregamentoEstorno { get; set; }
        [NotMapped]
        public DateTime DataHoraCadastro { get; set; }
        [NotMapped]
        public long IDOrdemCarregamento { get; set; }
        [NotMapped]
        public long IDUsuarioCadastro { get; set; }
        [Column("JUSTIFICATIVA")]
        public string Justificativa { get; set; }
    }
}
