using System;
using System.ComponentModel.DataAnnotations;
using System.ComponentModel.DataAnnotations.Schema;
using CRM.Entidades.sincronizador;

namespace CRM.Entidades.entidades
{
    [Table("PVCAMPANHATROCATABELAPRECO")]
    public class PVCampanhaTrocaTabelaPreco : SyncEntity
    {
        [Key] [Column("IDPVCAMPANHATROCATABELAPRECO")]
        public long IDPVCampanhaTrocaTabelaPreco { get; set; }
        [Column("DATAHORACADASTRO")]
        public DateTime DataHoraCadastro { get; set; }
        [Column("DATAHORAFIMVIGENCIA")]
        public DateTime? DataHoraFimVigencia { get; set; }
        [Column("DATAHORAINICIOVIGENCIA")]
        public DateTime? DataHoraInicioVigencia { get; set; }
        [Column("IDPVCAMPANHATROCA")]
        public long? IDPVCampanhaTroca { get; set; }
        [Column("IDPVTABELAPRECO")]
        public long? IDPVTabelaPreco { get; set; }
        [NotMapped]
        public long IDUsuarioCadastro { get; set; }
    }
}
