using System;
using System.ComponentModel.DataAnnotations;
using System.ComponentModel.DataAnnotations.Schema;
using CRM.Entidades.sincronizador;

namespace CRM.Entidades.entidades
{
    [Table("LEADLINHADOTEMPO")]
    public class LeadLinhaDoTempo : SyncEntity
    {
        [Key] [Column("IDLEADLINHADOTEMPO")]
        public long IDLeadLinhaDoTempo { get; set; }
        [Column("DATAHORACADASTRO")]
        public DateTime DataHoraCadastro { get; set; }
        [Column("IDLEAD")]
        public long IDLead { get; set; }
        [Column("IDOBJETO")]
        public long IDObjeto { get; set; }
        [Column("IDUSUARIOCADASTRO")]
        public long IDUsuarioCadastro { get; set; }
        [Column("TIPOOPERACAO")]
        public int TipoOperacao { get; set; }
        [Column("VALORANTERIOR")]
        public decimal ValorAnterior { get; set; }
        [Column("VALORATUAL")]
        public decimal ValorAtual { get; set; }
    }
}
