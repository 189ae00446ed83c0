using System;
using System.ComponentModel.DataAnnotations;
using System.ComponentModel.DataAnnotations.Schema;
using CRM.Entidades.sincronizador;

namespace CRM.Entidades.entidades
{
    [Table("PVTABELAPRECOITEMCONDICAO")]
    public class PVTabelaPrecoItemCondicao : SyncEntity
    {
        [Key] [Column("IDPVTABELAPRECOITEMCONDICAO")]
        public long IDPVTabelaPrecoItemCondicao { get; set; }
        [Column("DATAHORACADASTRO")]
        public DateTime DataHoraCadastro { get; set; }
        [Column("DESCONTOPADRAO")]
        public decimal? Descontopadrao { get; set; }
        [Column("IDPVCONDICAOPAGAMENTO")]
        public long? IDPVCondicaoPagamento { get; set; }
        [Column("IDPVTABELAPRECOITEM")]
        public long? IDPVTabelaPrecoItem { get; set; }
        [Column("IDUSUARIOCADASTRO")]
        public long IDUsuarioCadastro { get; set; }
        [Column("PRECO", TypeName = "NUMERIC")]
        public decimal? Preco { get; set; }
    }
}
