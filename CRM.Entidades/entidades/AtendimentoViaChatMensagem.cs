using CRM.Entidades.sincronizador;
using System;
using System.Collections.Generic;
using System.ComponentModel.DataAnnotations;
using System.ComponentModel.DataAnnotations.Schema;

namespace CRM.Entidades.entidades
{
    [Table("ATENDIMENTOVIACHATMENSAGEM")]
    public class AtendimentoViaChatMensagem : SyncEntity
    {
        [Key] [Column("IDATENDIMENTOVIACHATMENSAGEM")]
        public long IDAtendimentoViaChatMensagem { get; set; }
        [Column("DATAMENSAGEM")]
        public DateTime DataMensagem { get; set; }
        [Column("EMAIL")]
        public string Email { get; set; }
        [Column("EMAILUSUARIO")]
        public string EmailUsuario { get; set; }
        [Column("IDMSGSERVIDOR")]
        public long IDMsgServidor { get; set; }
        [Column("IDUSUARIO")]
        public long IDUsuario { get; set; }
        [Column("MENSAGEM")]
        public string Mensagem { get; set; }
        [Column("ORIGEM")]
        public string Origem { get; set; }
    }
}
