using CRM.Entidades.sincronizador;
using System;
using System.Collections.Generic;
using System.ComponentModel.DataAnnotations;
using System.ComponentModel.DataAnnotations.Schema;

namespace CRM.Entidades.entidades
{
    [Table("EMAIL")]
    public class Email : SyncEntity
    {
        [Key] [Column("IDEMAIL")]
        public long IDEmail { get; set; }
        [Column("ASSUNTO")]
        public string Assunto { get; set; }
        [Column("DATAHORA")]
        public DateTime DataHora { get; set; }
        [Column("EMAILDESTINATARIO")]
        public string EmailDestinatario { get; set; }
        [Column("EMAILREMETENTE")]
        public string EmailRemetente { get; set; }
        [Column("ENVIADO")]
        public bool Enviado { get; set; }
        [Column("MENSAGEM")]
        public string Mensagem { get; set; }
        [Column("NOMEREMETENTE")]
        public string NomeRemetente { get; set; }
        [Column("SENHA")]
        public string Senha { get; set; }
        [Column("SERVIDOR")]
        public string Servidor { get; set; }
        [Column("TITULO")]
        public string Titulo { get; set; }
        [Column("USUARIO")]
        public string Usuario { get; set; }
    }
}
