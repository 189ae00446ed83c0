using CRM.Entidades.sincronizador;
using System;
using System.Collections.Generic;
using System.ComponentModel.DataAnnotations;
using System.ComponentModel.DataAnnotations.Schema;

namespace CRM.Entidades.entidades
{
    [Table("USUARIO")]
    public class Usuario : SyncEntity
    {
        [Key] [Column("IDUSUARIO")]
        public long IDUsuario { get; set; }
        [Column("DBID")]
        public int DBID { get; set; }
        [Column("EMAIL")]
        public string Email { get; set; }
        [Column("LOGIN")]
        public string Login { get; set; }
        [Column("NOME")]
        public string Nome { get; set; }
        [Column("NOTIFICACAONAOFECHAMENTO")]
        public int Notificacaonaofechamento { get; set; }
        [Column("ROOT")]
        public decimal Root { get; set; }
        [Column("SENHA")]
        public string Senha { get; set; }
        [Column("USACHAT")]
        public bool UsaChat { get; set; }
    }
}
