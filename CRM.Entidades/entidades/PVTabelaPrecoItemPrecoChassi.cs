using System;
using System.ComponentModel.DataAnnotations;
using System.ComponentModel.DataAnnotations.Schema;
using CRM.Entidades.sincronizador;

namespace CRM.Entidades.entidades
{
    [Table("PVTABELAPRECOITEMPRECOCHASSI")]
    public class PVTabelaPrecoItemPrecoChassi : SyncEntity
    {
        [Key] [Column("IDPVTABELAPRECOITEMPRECOCHASSI")]
        public long IDPVTabelaPrecoItemPrecoChassi { get; set; }
        [NotMapped]
        public DateTime DataHoraCadastro { get; set; }
        [Column("DATAHORAFIMVIGENCIA")]
        public DateTime? DataHoraFimVigencia { get; set; }
        [Column("DATAHORAINICIOVIGENCIA")]
        public DateTime? DataHoraInicioVigencia { get; set; }
        [Column("IDPVTABELAPRECOITEM")]
        public long? IDPVTabelaPrecoItem { get; set; }
        [Column("IDPRODUTOCHASSI")]
        public long? IDProdutoChassi { get; set; }
        [NotMapped]
        public long IDUsuarioCadastro { get; set; }
        [Column("PRECO", TypeName = "NUMERIC")]
        public decimal? Preco { get; set; }
        [Column("PRECONAOSOCIO")]
        public decimal? Preconaosocio { get; set; }
    }
}
