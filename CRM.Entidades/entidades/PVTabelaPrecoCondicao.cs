using System;
using System.ComponentModel.DataAnnotations;
using System.ComponentModel.DataAnnotations.Schema;
using CRM.Entidades.sincronizador;

namespace CRM.Entidades.entidades
{
    [Table("PVTABELAPRECOCONDICAO")]
    public class PVTabelaPrecoCondicao : SyncEntity
    {
        [Key] [Column("IDPVTABELAPRECOCONDICAO")]
        public long IDPVTabelaPrecoCondicao { get; set; }
        [Column("DATAHORACADASTRO")]
        public DateTime DataHoraCadastro { get; set; }
        [Column("DATAHORAFIMVIGENCIA")]
        public DateTime? DataHoraFimVigencia { get; set; }
        [Column("DATAHORAINICIOVIGENCIA")]
        public DateTime? DataHoraInicioVigencia { get; set; }
        [Column("IDPVCONDICAOPAGAMENTO")]
        public long? IDPVCondicaoPagamento { get; set; }
        [Column("IDPVTABELAPRECO")]
        public long? IDPVTabelaPreco { get; set; }
        [NotMapped]
        public long IDUsuarioCadastro { get; set; }
        [Column("TC")]
        public string Tc { get; set; }
    }
}
