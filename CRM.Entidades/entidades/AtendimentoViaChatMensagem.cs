using System;
using System.ComponentModel.DataAnnotations;
using System.ComponentModel.DataAnnotations.Schema;
using CRM.Entidades.enums.AtendimentoViaChat;
using CRM.Entidades.sincronizador;

namespace CRM.Entidades.entidades
{
    [Table("ATENDIMENTOVIACHATMENSAGEM")]
    public class AtendimentoViaChatMensagem : SyncEntity
    {
        [Key] [Column("IDATENDIMENTOVIACHATMENSAGEM")]
        public long IDAtendimentoViaChatMensagem { get; set; }
        [Column("DATAMENSAGEM")]
        public DateTime DataMensagem { get; set; }
        [Column("DATASERVIDOR")]
        public DateTime? Dataservidor { get; set; }
        [NotMapped]
        public string Email { get; set; }
        [NotMapped]
        public string EmailUsuario { get; set; }
        [Column("IDATENDIMENTOVIACHATCONVERSA")]
        public long? IDAtendimentoViaChatConversa { get; set; }
        [Column("IDMSGSERVIDOR")]
        public long IDMsgServidor { get; set; }
        [Column("IDPARCEIRO")]
        public long? IDParceiro { get; set; }
        [Column("IDUSUARIO")]
        public long IDUsuario { get; set; }
        [Column("MENSAGEM")]
        public string Mensagem { get; set; }
        [Column("ORIGEM")]
        public EOrigemMensagemAtendimentoViaChat Origem { get; set; }
    }
}
