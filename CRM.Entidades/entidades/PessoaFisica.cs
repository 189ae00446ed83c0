using CRM.Entidades.sincronizador;
using System;
using System.Collections.Generic;
using System.ComponentModel.DataAnnotations;
using System.ComponentModel.DataAnnotations.Schema;

namespace CRM.Entidades.entidades
{
    [Table("PESSOAFISICA")]
    public class PessoaFisica : SyncEntity
    {
        [Key] [Column("IDPESSOAFISICA")]
        public long IDPessoaFisica { get; set; }
        [Column("PESSOAPOLITICAMENTEEXPOSTA")]
        public int PessoaPoliticamenteExposta { get; set; }
        [Column("TIPOORIGEMCLIENTEOPORTUNIDADE")]
        public int? TipoOrigemClienteOportunidade { get; set; }
        [Column("UFNASCIMENTO")]
        public string UFNascimento { get; set; }
        [Column("CELULAR")]
        public string celular { get; set; }
        [Column("CIDADENASCIMENTO")]
        public string cidadeNascimento { get; set; }
        [NotMapped]
        public Conjuge conjuge { get; set; }
        [Column("CPF")]
        public string cpf { get; set; }
        [Column("DATANASCIMENTO")]
        public DateTime? datanascimento { get; set; }
        [Column("ESTADOCIVIL")]
        public string estadoCivil { get; set; }
        [Column("FONETRABALHO")]
        public string foneTrabalho { get; set; }
        [Column("IDESTADOCIVIL")]
        public long? idEstadoCivil { get; set; }
        [Column("PAISNACIONALIDADE")]
        public string paisNacionalidade { get; set; }
        [Column("RG")]
        public string rg { get; set; }
        [Column("SEXO")]
        public int sexo { get; set; }
    }
}
