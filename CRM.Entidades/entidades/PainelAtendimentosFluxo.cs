using CRM.Entidades.sincronizador;
using System;
using System.Collections.Generic;
using System.ComponentModel.DataAnnotations;
using System.ComponentModel.DataAnnotations.Schema;

namespace CRM.Entidades.entidades
{
    [Table("PAINELATENDIMENTOSFLUXO")]
    public class PainelAtendimentosFluxo : SyncEntity
    {
        [Key] [Column("IDPAINELATENDIMENTOSFLUXO")]
        public long IDPainelAtendimentosFluxo { get; set; }
        [Column("DATAHORACADASTRO")]
        public DateTime DataHoraCadastro { get; set; }
        [Column("IDFLUXODEATIVIDADE")]
        public long IDFluxoDeAtividade { get; set; }
        [Column("IDFLUXODEATIVIDADEETAPA")]
        public long IDFluxoDeAtividadeEtapa { get; set; }
    }
}
