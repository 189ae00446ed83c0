using CRM.Entidades.sincronizador;
using System;
using System.Collections.Generic;
using System.ComponentModel.DataAnnotations;
using System.ComponentModel.DataAnnotations.Schema;

namespace CRM.Entidades.entidades
{
    [Table("PESSOAJURIDICA")]
    public class PessoaJuridica : SyncEntity
    {
        [Key] [Column("IDPESSOAJURIDICA")]
        public long IDPessoaJuridica { get; set; }
        [Column("NUMEROTELEFONE")]
        public string NumeroTelefone { get; set; }
        [Column("CGC")]
        public string cgc { get; set; }
        [Column("CNPJ")]
        public string cnpj { get; set; }
        [Column("DATAFUNDACAO")]
        public DateTime? dataFundacao { get; set; }
        [Column("NUMEROFUNCIONARIOS")]
        public string numeroFuncionarios { get; set; }
    }
}
