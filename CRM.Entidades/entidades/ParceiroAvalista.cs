using CRM.Entidades.sincronizador;
using System;
using System.Collections.Generic;
using System.ComponentModel.DataAnnotations;
using System.ComponentModel.DataAnnotations.Schema;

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
        public string AvalistaTipoPessoa { get; set; }
        [Column("IDAVALISTA")]
        public long IDAvalista { get; set; }
        [Column("IDPARCEIRO")]
        public long IDParceiro { get; set; }
    }
}
