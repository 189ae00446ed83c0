using System;
using System.ComponentModel.DataAnnotations;
using System.ComponentModel.DataAnnotations.Schema;
using CRM.Entidades.sincronizador;

namespace CRM.Entidades.entidades
{
    [Table("CONJUGE")]
    public class Conjuge : SyncEntity
    {
        [Key] [Column("IDCONJUGE")]
        public long IDConjuge { get; set; }
        [Column("DATANASCIMENTO")]
        public DateTime? DataNascimento { get; set; }
        [Column("DATACASAMENTO")]
        public DateTime? Datacasamento { get; set; }
        [Column("IDPESSOAFISICA")]
        public long? IDPessoaFisica { get; set; }
        [Column("ORGAOEXPEDIDOR")]
        public string Orgaoexpedidor { get; set; }
        [Column("REGIMECASAMENTO")]
        public string RegimeCasamento { get; set; }
        [Column("RG")]
        public string Rg { get; set; }
        [Column("TELEFONE")]
        public string Telefone { get; set; }
        [Column("CPF")]
        public string cpf { get; set; }
        [Column("NOME")]
        public string nome { get; set; }
    }
}
