using System;
using System.ComponentModel.DataAnnotations;
using System.ComponentModel.DataAnnotations.Schema;
using CRM.Entidades.sincronizador;

namespace CRM.Entidades.entidades
{
    [Table("PVCAMPANHATROCAFILIAL")]
    public class PVCampanhaTrocaFilial : SyncEntity
    {
        [Key] [Column("IDPVCAMPANHATROCAFILIAL")]
        public long IDPVCampanhaTrocaFilial { get; set; }
        [Column("DATAHORACADASTRO")]
        public DateTime DataHoraCadastro { get; set; }
        [Column("DATAHORAFIMVIGENCIA")]
        public DateTime? DataHoraFimVigencia { get; set; }
        [Column("DATAHORAINICIOVIGENCIA")]
        public DateTime? DataHoraInicioVigencia { get; set; }
        [Column("IDFILIAL")]
        public long? IDFilial { get; set; }
        [Column("IDPVCAMPANHATROCA")]
        public long? IDPVCampanhaTroca { get; set; }
        [NotMapped]
        public long IDUsuarioCadastro { get; set; }
    }
}
