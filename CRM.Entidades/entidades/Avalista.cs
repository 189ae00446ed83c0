using System.ComponentModel.DataAnnotations;
using System.ComponentModel.DataAnnotations.Schema;
using CRM.Entidades.enums;
using CRM.Entidades.sincronizador;

namespace CRM.Entidades.entidades
{
    [Table("AVALISTA")]
    public class Avalista : SyncEntity
    {
        [Key] [Column("IDAVALISTA")]
        public long IDAvalista { get; set; }
        [NotMapped]
        public string CPFCNPJ { get; set; }
        [NotMapped]
        public string ChaveERP { get; set; }
        [Column("CPFCONJUGE")]
        public string CpfConjuge { get; set; }
        [NotMapped]
        public Estadocivil EstadoCivilEntidade { get; set; }
        [NotMapped]
        public long? IDEstadoCivil { get; set; }
        [Column("NOME")]
        public string Nome { get; set; }
        [Column("NOMECONJUGE")]
        public string NomeConjuge { get; set; }
        [NotMapped]
        public string NumeroMatricula { get; set; }
        [Column("REGIMECASAMENTO")]
        public RegimeCasamentoEnum? RegimeCasamento { get; set; }
        [Column("REGIMECASAMENTODESCRICAO")]
        public string RegimeCasamentoDescricao { get; set; }
        [Column("SITUACAO")]
        public StatusEnum Situacao { get; set; }
        [NotMapped]
        public string SituacaoDescricao => Situacao.GetEnumDescription();

        [NotMapped]
        public string Telefone { get; set; }
        [Column("TIPOPESSOA")]
        public TipoDePessoaEnum TipoPessoa { get; set; }
        [NotMapped]
        public string TipoPessoaDescricao => TipoPessoa.GetEnumDescription();
    }
}
