using System;
using System.ComponentModel.DataAnnotations;
using System.ComponentModel.DataAnnotations.Schema;
using CRM.Entidades.sincronizador;

namespace CRM.Entidades.entidades
{
    [Table("FILHO")]
    public class Filho : SyncEntity
    {
        [Key] [Column("IDFILHO")]
        public long IDFilho { get; set; }
        [Column("CPF")]
        public string Cpf { get; set; }
        [Column("DATANASCIMENTO")]
        public DateTime? DataNascimento { get; set; }
        [Column("IDPESSOAFISICA")]
        public long? IDPessoaFisica { get; set; }
        [Column("NOME")]
        public string Nome { get; set; }
        [Column("ORGAOEXPEDIDOR")]
        public string Orgaoexpedidor { get; set; }
        [Column("RG")]
        public string Rg { get; set; }
    }
}
