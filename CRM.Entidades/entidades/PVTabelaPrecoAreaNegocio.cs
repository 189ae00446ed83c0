using System;
using System.ComponentModel.DataAnnotations;
using System.ComponentModel.DataAnnotations.Schema;
using CRM.Entidades.sincronizador;

namespace CRM.Entidades.entidades
{
    [Table("PVTABELAPRECOAREANEGOCIO")]
    public class PVTabelaPrecoAreaNegocio : SyncEntity
    {
        [Key] [Column("IDPVTABELAPRECOAREANEGOCIO")]
        public long IDPVTabelaPrecoAreaNegocio { get; set; }
        [NotMapped]
        public DateTime DataHoraCadastro { get; set; }
        [Column("DATAHORAFIMVIGENCIA")]
        public DateTime? DataHoraFimVigencia { get; set; }
        [Column("DATAHORAINICIOVIGENCIA")]
        public DateTime? DataHoraInicioVigencia { get; set; }
        [Column("IDAREANEGOCIO")]
        public long? IDAreaNegocio { get; set; }
        [Column("IDPVTABELAPRECO")]
        public long? IDPVTabelaPreco { get; set; }
        [NotMapped]
        public long IDUsuarioCadastro { get; set; }
    }
}
