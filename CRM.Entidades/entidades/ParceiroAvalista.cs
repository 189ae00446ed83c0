using System;
using System.ComponentModel.DataAnnotations;
using System.ComponentModel.DataAnnotations.Schema;
using CRM.Entidades.enums;
using CRM.Entidades.sincronizador;

namespace CRM.Entidades.entidades
{
    [Table("PARCEIROAVALISTA")]
    public class ParceiroAvalista : SyncEntity
    {
        [Key] [Column("IDPARCEIROAVALISTA")]
        public long IDParceiroAvalista { get; set; }
        [Column("AVALISTACPFCNPJ")]
        public string AvalistaCPFCNPJ { get; set; }
        [Column("AVALISTACPFCONJUGE")]
        public string AvalistaCpfConjuge { get; set; }
        [NotMapped]
        public Avalista AvalistaEntidade { get; set; }
        [Column("AVALISTANOME")]
        public string AvalistaNome { get; set; }
        [Column("AVALISTANOMECONJUGE")]
        public string AvalistaNomeConjuge { get; set; }
        [Column("AVALISTANUMEROMATRICULA")]
        public string AvalistaNumeroMatricula { get; set; }
        [Column("AVALISTAREGIMECASAMENTODESCRICAO")]
        public string AvalistaRegimeCasamentoDescricao { get; set; }
        [Column("AVALISTASITUACAODESCRICAO")]
        public string AvalistaSituacaoDescricao { get; set; }
        [Column("AVALISTATELEFONE")]
        public string AvalistaTelefone { get; set; }
        [Column("AVALISTATIPOPESSOA")]
        public TipoDePessoaEnum? AvalistaTipoPessoa { get; set; }
        [Column("CPFCONJUGE")]
        public string CPFconjuge { get; set; }
        [Column("CHAVEERP")]
        public string ChaveErp { get; set; }
        [Column("CPF")]
        public string Cpf { get; set; }
        [Column("DATAALTERADO")]
        public DateTime? Dataalterado { get; set; }
        [Column("DATACRIADO")]
        public DateTime? Datacriado { get; set; }
        [Column("IDAVALISTA")]
        public long? IDAvalista { get; set; }
        [Column("IDESTADOCIVIL")]
        public long? IDEstadoCivil { get; set; }
        [Column("IDPARCEIRO")]
        public long IDParceiro { get; set; }
        [Column("IDPARCEIROSELECIONADO")]
        public long? IDParceiroSelecionado { get; set; }
        [Column("IDSITUACAO")]
        public long? IDSituacao { get; set; }
        [Column("MATRICULA")]
        public long? Matricula { get; set; }
        [Column("NOME")]
        public string Nome { get; set; }
        [Column("NOMECONJUGE")]
        public string NomeConjuge { get; set; }
        [Column("REGIMECASAMENTO")]
        public string RegimeCasamento { get; set; }
        [Column("TELEFONE")]
        public string Telefone { get; set; }
        [Column("TIPOPESSOA")]
        public int? TipoPessoa { get; set; }
        /// <summary>Marked for removal when the partner is saved.</summary>
        [NotMapped]
        public bool Excluido { get; set; }
    }
}
