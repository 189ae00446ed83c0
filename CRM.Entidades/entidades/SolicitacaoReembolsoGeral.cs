using System.Collections.Generic;
using System.ComponentModel.DataAnnotations;
using System.ComponentModel.DataAnnotations.Schema;
using CRM.Entidades.sincronizador;

namespace CRM.Entidades.entidades
{
    [Table("SOLICITACAOREEMBOLSOGERAL")]
    public class SolicitacaoReembolsoGeral : SyncEntity
    {
        [Key] [Column("IDSOLICITACAOREEMBOLSOGERAL")]
        public long IDSolicitacaoReembolsoGeral { get; set; }
        [Column("IDSOLICITACAOREEMBOLSO")]
        public long? IDSolicitacaoReembolso { get; set; }
        [NotMapped]
        public List<SolicitacaoReembolsoDespesas> Despesas { get; set; } = new List<SolicitacaoReembolsoDespesas>();
        [NotMapped]
        public List<SolicitacaoReembolsoProdutos> Produtos { get; set; } = new List<SolicitacaoReembolsoProdutos>();
        [NotMapped]
        public List<SolicitacaoReembolsoPalestrantes> Palestrantes { get; set; } = new List<SolicitacaoReembolsoPalestrantes>();
    }
}
