using System;
using System.ComponentModel.DataAnnotations;
using System.ComponentModel.DataAnnotations.Schema;
using CRM.Entidades.sincronizador;

namespace CRM.Entidades.entidades
{
    [Table("EMAIL")]
    public class Email : SyncEntity
    {
        [Key] [Column("IDEMAIL")]
        public long IDEmail { get; set; }
        [NotMapped]
        public string Assunto { get; set; }
        [NotMapped]
        public DateTime DataHora { get; set; }
        [Column("EMAILDESTINATARIO")]
        public string EmailDestinatario { get; set; }
        [Column("EMAILREMETENTE")]
        public string EmailRemetente { get; set; }
        [Column("ENVIADO")]
        public bool Enviado { get; set; }
        [NotMapped]
        public string Mensagem { get; set; }
        [Column("NOMEREMETENTE")]
        public string NomeRemetente { get; set; }
        [Column("SENHA")]
        public string Senha { get; set; }
        [Column("SERVIDOR")]
        public string Servidor { get; set; }
        [NotMapped]
        public string Titulo { get; set; }
        [NotMapped]
        public string Usuario { get; set; }
    }
}
