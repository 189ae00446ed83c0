using System;
using System.ComponentModel.DataAnnotations;
using System.ComponentModel.DataAnnotations.Schema;
using CRM.Entidades.enums;
using CRM.Entidades.sincronizador;

namespace CRM.Entidades.entidades
{
    [Table("NOTIFICACAO")]
    public class Notificacao : SyncEntity
    {
        [Key] [Column("IDNOTIFICACAO")]
        public long IDNotificacao { get; set; }
        [Column("DATACADASTRO")]
        public DateTime DataCadastro { get; set; }
        [Column("DESCRICAO")]
        public string Descricao { get; set; }
        [Column("IDORIGEM")]
        public long? IDOrigem { get; set; }
        [Column("IDUSUARIO")]
        public long IDUsuario { get; set; }
        [Column("IDUSUARIOCADASTRO")]
        public long IDUsuarioCadastro { get; set; }
        [Column("LIDA")]
        public int Lida { get; set; }
        [NotMapped]
        public string NomeUsuario { get; set; }
        [NotMapped]
        public string NomeUsuarioCadastro { get; set; }
        [Column("TIPO")]
        public DCTipoNotificacao Tipo { get; set; }
        [Column("TITULO")]
        public string Titulo { get; set; }
    }
}
