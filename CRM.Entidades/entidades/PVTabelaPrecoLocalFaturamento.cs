using System;
using System.ComponentModel.DataAnnotations;
using System.ComponentModel.DataAnnotations.Schema;
using CRM.Entidades.sincronizador;

namespace CRM.Entidades.entidades
{
    [Table("PVTABELAPRECOLOCALFATURAMENTO")]
    public class PVTabelaPrecoLocalFaturamento : SyncEntity
    {
        [Key] [Column("IDPVTABELAPRECOLOCALFATURAMENTO")]
        public long IDPVTabelaPrecoLocalFaturamento { get; set; }
        [Column("DATAHORAFIMVIGENCIA")]
        public DateTime? DataHoraFimVigencia { get; set; }
        [Column("DATAHORAINICIOVIGENCIA")]
        public DateTime? DataHoraInicioVigencia { get; set; }
        [NotMapped]
        public DateTime Datahoracadastro { get; set; }
        [Column("IDLOCAL")]
        public long? IDLocal { get; set; }
        [Column("IDPVTABELAPRECO")]
        public long? IDPVTabelaPreco { get; set; }
        [NotMapped]
        public long idusuariocadastro { get; set; }
    }
}
