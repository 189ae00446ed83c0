using CRM.Entidades.sincronizador;
using System;
using System.Collections.Generic;
using System.ComponentModel.DataAnnotations;
using System.ComponentModel.DataAnnotations.Schema;

namespace CRM.Entidades.entidades
{
    [Table("AVALISTA")]
    public class Avalista : SyncEntity
    {
        [Key] [Column("IDAVALISTA")]
        public long IDAvalista { get; set; }
        [Column("CPFCNPJ")]
        public string CPFCNPJ { get; set; }
        [Column("CHAVEERP")]
        public string ChaveERP { get; set; }
        [Column("CPFCONJUGE")]
        public string CpfConjuge { get; set; }
        [NotMapped]
        public Estadocivil EstadoCivilEntidade { get; set; }
        [Column("IDESTADOCIVIL")]
        public long? IDEstadoCivil { get; set; }
        [Column("NOME")]
        public string Nome { get; set; }
        [Column("NOMECONJUGE")]
        public string NomeConjuge { get; set; }
        [Column("NUMEROMATRICULA")]
        public string NumeroMatricula { get; set; }
        [Column("REGIMECASAMENTO")]
        public string RegimeCasamento { get; set; }
        [Column("REGIMECASAMENTODESCRICAO")]
        public string RegimeCasamentoDescricao { get; set; }
        [Column("SITUACAO")]
        public int Situacao { get; set; }
        [Column("SITUACAODESCRICAO")]
        public int SituacaoDescricao { get; set; }
        [Column("TELEFONE")]
        public string Telefone { get; set; }
        [Column("TIPOPESSOA")]
        public int TipoPessoa { get; set; }
        [Column("TIPOPESSOADESCRICAO")]
        public int TipoPessoaDescricao { get; set; }
    }
}
