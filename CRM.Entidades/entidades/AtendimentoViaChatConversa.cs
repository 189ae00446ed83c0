using System;
using System.ComponentModel.DataAnnotations;
using System.ComponentModel.DataAnnotations.Schema;
using CRM.Entidades.sincronizador;

namespace CRM.Entidades.entidades
{
    [Table("ATENDIMENTOVIACHATCONVERSA")]
    public class AtendimentoViaChatConversa : SyncEntity
    {
        [Key] [Column("IDATENDIMENTOVIACHATCONVERSA")]
        public long IDAtendimentoViaChatConversa { get; set; }
        [Column("CANAL")]
        public string Canal { get; set; }
        [Column("DATAULTIMAMENSAGEMRECEBIDA")]
        public DateTime? DataUltimaMensagemRecebida { get; set; }
        [Column("EMAIL")]
        public string Email { get; set; }
        [Column("IDPARCEIRO")]
        public long? IDParceiro { get; set; }
        [Column("IDUSUARIO")]
        public long? IDUsuario { get; set; }
        [Column("MSGNAOLIDAS")]
        public int MsgNaoLidas { get; set; }
        [Column("PARCEIRONOME")]
        public string ParceiroNome { get; set; }
        [Column("CHECK")]
        public bool check { get; set; }
    }
}
