using System;
using System.ComponentModel.DataAnnotations;
using System.ComponentModel.DataAnnotations.Schema;
using CRM.Entidades.sincronizador;

namespace CRM.Entidades.entidades
{
    [Table("REFERENCIA")]
    public class Referencia : SyncEntity
    {
        [Key] [Column("IDREFERENCIA")]
        public long Idreferencia { get; set; }
        [Column("CONCEITO")]
        public string Conceito { get; set; }
        [Column("DATAALTERACAO")]
        public DateTime? DataAlteracao { get; set; }
        [Column("FAX")]
        public string Fax { get; set; }
        [Column("IDPARCEIRO")]
        public long? IDParceiro { get; set; }
        [Column("INFORMANTE")]
        public string Informante { get; set; }
        [Column("NOME")]
        public string Nome { get; set; }
        [Column("TELEFONE")]
        public string Telefone { get; set; }
        [NotMapped]
        public string Tipo { get; set; }
    }
}
