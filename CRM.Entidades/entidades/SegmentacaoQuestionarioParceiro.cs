using CRM.Entidades.sincronizador;
using System;
using System.Collections.Generic;
using System.ComponentModel.DataAnnotations;
using System.ComponentModel.DataAnnotations.Schema;

namespace CRM.Entidades.entidades
{
    [Table("SEGMENTACAOQUESTIONARIOPARCEIRO")]
    public class SegmentacaoQuestionarioParceiro : SyncEntity
    {
        [Key] [Column("IDSEGMENTACAOQUESTIONARIOPARCEIRO")]
        public long IDSegmentacaoQuestionarioParceiro { get; set; }
        [Column("PROCESSADO")]
        public int Processado { get; set; }
    }
}
