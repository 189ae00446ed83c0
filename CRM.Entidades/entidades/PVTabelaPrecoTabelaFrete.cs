using System;
using System.ComponentModel.DataAnnotations;
using System.ComponentModel.DataAnnotations.Schema;
using CRM.Entidades.sincronizador;

namespace CRM.Entidades.entidades
{
    [Table("PVTABELAPRECOTABELAFRETE")]
    public class PVTabelaPrecoTabelaFrete : SyncEntity
    {
        [Key] [Column("IDPVTABELAPRECOTABELAFRETE")]
        public long IDPVTabelaPrecoTabelaFrete { get; set; }
        [Column("DATAHORAFIMVIGENCIA")]
        public DateTime? DataHoraFimVigencia { get; set; }
        [Column("DATAHORAINICIOVIGENCIA")]
        public DateTime? DataHoraInicioVigencia { get; set; }
        [Column("IDPVTABELAPRECO")]
        public long? IDPVTabelaPreco { get; set; }
        [Column("IDTABELAPRECOFRETE")]
        public long? IDTabelaPrecoFrete { get; set; }
        [Column("IDPVTABELAPRECOTABELAFRETEL")]
        public long? Idpvtabelaprecotabelafretel { get; set; }
        [NotMapped]
        public long? idusuariocadastro { get; set; }
    }
}
