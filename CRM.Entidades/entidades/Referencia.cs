using CRM.Entidades.sincronizador;
using System;
using System.Collections.Generic;
using System.ComponentModel.DataAnnotations;
using System.ComponentModel.DataAnnotations.Schema;

namespace CRM.Entidades.entidades
{
    [Table("REFERENCIA")]
    public class Referencia : SyncEntity
    {
        [Key] [Column("IDREFERENCIA")]
        public long IDReferencia { get; set; }
        [Column("INFORMANTE")]
        public string Informante { get; set; }
        [Column("NOME")]
        public string Nome { get; set; }
        [Column("TELEFONE")]
        public string Telefone { get; set; }
        [Column("TIPO")]
        public string Tipo { get; set; }
    }
}
