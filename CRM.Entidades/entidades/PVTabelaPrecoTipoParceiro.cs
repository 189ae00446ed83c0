using System;
using System.ComponentModel.DataAnnotations;
using System.ComponentModel.DataAnnotations.Schema;
using CRM.Entidades.sincronizador;

namespace CRM.Entidades.entidades
{
    [Table("PVTABELAPRECOTIPOPARCEIRO")]
    public class PVTabelaPrecoTipoParceiro : SyncEntity
    {
        [Key] [Column("IDPVTABELAPRECOTIPOPARCEIRO")]
        public long IDPVTabelaPrecoTipoParceiro { get; set; }
        [NotMapped]
        public DateTime DataHoraCadastro { get; set; }
        [Column("DATAHORAFIMVIGENCIA")]
        public DateTime? DataHoraFimVigencia { get; set; }
        [Column("DATAHORAINICIOVIGENCIA")]
        public DateTime? DataHoraInicioVigencia { get; set; }
        [Column("IDPVTABELAPRECO")]
        public long? IDPVTabelaPreco { get; set; }
        [Column("IDTIPOPARCEIRO")]
        public long? IDTipoParceiro { get; set; }
    }
}
