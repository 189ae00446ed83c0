using CRM.Entidades.sincronizador;
using System;
using System.Collections.Generic;
using System.ComponentModel.DataAnnotations;
using System.ComponentModel.DataAnnotations.Schema;

namespace CRM.Entidades.entidades
{
    [Table("CONTATO")]
    public class Contato : SyncEntity
    {
        [Key] [Column("IDCONTATO")]
        public long IDContato { get; set; }
        [Column("CELULAR")]
        public string celular { get; set; }
        [Column("EMAIL")]
        public string email { get; set; }
        [Column("NOME")]
        public string nome { get; set; }
        [Column("TELEFONE")]
        public string telefone { get; set; }
    }
}
