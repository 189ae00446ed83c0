using System;
using System.ComponentModel.DataAnnotations;
using System.ComponentModel.DataAnnotations.Schema;
using CRM.Entidades.sincronizador;

namespace CRM.Entidades.entidades
{
    [Table("PAINELATENDIMENTOSFLUXO")]
    public class PainelAtendimentosFluxo : SyncEntity
    {
        [Key] [Column("IDPAINELATENDIMENTOSFLUXO")]
        public long IDPainelAtendimentosFluxo { get; set; }
        [NotMapped]
        public DateTime DataHoraCadastro { get; set; }
        [Column("IDFLUXODEATIVIDADE")]
        public long IDFluxoDeAtividade { get; set; }
        [Column("IDFLUXODEATIVIDADEETAPA")]
        public long IDFluxoDeAtividadeEtapa { get; set; }
    }
}
