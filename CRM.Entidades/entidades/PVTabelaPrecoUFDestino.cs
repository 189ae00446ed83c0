using System;
using System.ComponentModel.DataAnnotations;
using System.ComponentModel.DataAnnotations.Schema;
using CRM.Entidades.sincronizador;

namespace CRM.Entidades.entidades
{
    [Table("PVTABELAPRECOUFDESTINO")]
    public class PVTabelaPrecoUFDestino : SyncEntity
    {
        [Key] [Column("IDPVTABELAPRECOUFDESTINO")]
        public long IDPVTABELAPRECOUFDESTINO { get; set; }
        [Column("DATAHORAFIMVIGENCIA")]
        public DateTime? DataHoraFimVigencia { get; set; }
        [Column("DATAHORAINICIOVIGENCIA")]
        public DateTime? DataHoraInicioVigencia { get; set; }
        [NotMapped]
        public DateTime Datahoracadastro { get; set; }
        [Column("IDPVTABELAPRECO")]
        public long? IDPVTabelaPreco { get; set; }
        [Column("IDUNIDADEFEDERATIVA")]
        public long? IDUnidadeFederativa { get; set; }
        [NotMapped]
        public long idusuariocadastro { get; set; }
    }
}
