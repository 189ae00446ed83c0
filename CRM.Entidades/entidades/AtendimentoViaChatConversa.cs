using CRM.Entidades.sincronizador;
using System;
using System.Collections.Generic;
using System.ComponentModel.DataAnnotations;
using System.ComponentModel.DataAnnotations.Schema;

namespace CRM.Entidades.entidades
{
    [Table("ATENDIMENTOVIACHATCONVERSA")]
    public class AtendimentoViaChatConversa : SyncEntity
    {
        [Key] [Column("IDATENDIMENTOVIACHATCONVERSA")]
        public long IDAtendimentoViaChatConversa { get; set; }
        [Column("DATAULTIMAMENSAGEMRECEBIDA")]
        public DateTime? DataUltimaMensagemRecebida { get; set; }
        [Column("EMAIL")]
        public string Email { get; set; }
        [Column("MSGNAOLIDAS")]
        public string MsgNaoLidas { get; set; }
        [Column("PARCEIRONOME")]
        public string ParceiroNome { get; set; }
        [Column("CHECK")]
        public string check { get; set; }
    }
}
