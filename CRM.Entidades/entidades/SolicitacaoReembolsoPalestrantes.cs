using System.ComponentModel.DataAnnotations;
using System.ComponentModel.DataAnnotations.Schema;
using CRM.Entidades.sincronizador;

namespace CRM.Entidades.entidades
{
    [Table("SOLICITACAOREEMBOLSOPALESTRANTES")]
    public class SolicitacaoReembolsoPalestrantes : SyncEntity
    {
        [Key] [Column("IDSOLICITACAOREEMBOLSOPALESTRANTES")]
        public long IDSolicitacaoReembolsoPalestrantes { get; set; }
        [Column("DESCRICAO")]
        public string Descricao { get; set; }
        [Column("IDSOLICITACAOREEMBOLSOGERAL")]
        public long? IDSolicitacaoReembolsoGeral { get; set; }
        [Column("ILIKE")]
        public string Ilike { get; set; }
        [Column("SP")]
        public string Sp { get; set; }
    }
}
