using System;
using System.ComponentModel.DataAnnotations;
using System.ComponentModel.DataAnnotations.Schema;
using CRM.Entidades.sincronizador;

namespace CRM.Entidades.entidades
{
    [Table("SOLICITACAOREEMBOLSODESPESASANEXO")]
    public class SolicitacaoReembolsoDespesasAnexo : SyncEntity
    {
        [Key] [Column("IDSOLICITACAOREEMBOLSODESPESASANEXO")]
        public long IDSolicitacaoReembolsoDespesasAnexo { get; set; }
        [NotMapped]
        public DateTime DataHoraAlteracao { get; set; }
        [NotMapped]
        public string Descricao { get; set; }
        [Column("IDSOLICITACAOREEMBOLSODESPESAS")]
        public long? IDSolicitacaoReembolsoDespesas { get; set; }
        [Column("NOMEANEXO")]
        public string NomeAnexo { get; set; }
    }
}
