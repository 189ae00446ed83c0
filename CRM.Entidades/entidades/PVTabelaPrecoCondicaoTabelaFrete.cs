using System;
using System.ComponentModel.DataAnnotations;
using System.ComponentModel.DataAnnotations.Schema;
using CRM.Entidades.sincronizador;

namespace CRM.Entidades.entidades
{
    [Table("PVTABELAPRECOCONDICAOTABELAFRETE")]
    public class PVTabelaPrecoCondicaoTabelaFrete : SyncEntity
    {
        [Key] [Column("IDPVTABELAPRECOCONDICAOTABELAFRETE")]
        public long IDPVTabelaPrecoCondicaoTabelaFrete { get; set; }
        [Column("DATAHORAFIMVIGENCIA")]
        public DateTime? DataHoraFimVigencia { get; set; }
        [Column("DATAHORAINICIOVIGENCIA")]
        public DateTime? DataHoraInicioVigencia { get; set; }
        [Column("DATAHORACADASTRO")]
        public DateTime Datahoracadastro { get; set; }
        [Column("IDPVTABELAPRECOCONDICAO")]
        public long? IDPVTabelaPrecoCondicao { get; set; }
        [Column("IDTABELAPRECOFRETE")]
        public long? IDTabelaPrecoFrete { get; set; }
        [NotMapped]
        public long idusuariocadastro { get; set; }
    }
}
