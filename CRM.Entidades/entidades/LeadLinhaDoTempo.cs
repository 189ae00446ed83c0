using System;
using System.ComponentModel.DataAnnotations;
using System.ComponentModel.DataAnnotations.Schema;
using CRM.Entidades.enums;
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
        public string IDObjeto { get; set; }
        [Column("IDUSUARIOCADASTRO")]
        public long IDUsuarioCadastro { get; set; }
        [Column("TIPOOPERACAO")]
        public TipoOporacaoLeadTimeLineEnum TipoOperacao { get; set; }
        [Column("VALORANTERIOR")]
        public string ValorAnterior { get; set; }
        [Column("VALORATUAL")]
        public string ValorAtual { get; set; }
    }
}
