using System;
using System.ComponentModel.DataAnnotations;
using System.ComponentModel.DataAnnotations.Schema;
using CRM.Entidades.sincronizador;

namespace CRM.Entidades.entidades
{
    [Table("PVCAMPANHATROCAITEMTROCA")]
    public class PVCampanhaTrocaItemTroca : SyncEntity
    {
        [Key] [Column("IDPVCAMPANHATROCAITEMTROCA")]
        public long IDPVCampanhaTrocaItemTroca { get; set; }
        [Column("DATAHORACADASTRO")]
        public DateTime? DataHoraCadastro { get; set; }
        [Column("IDPVCAMPANHATROCA")]
        public long? IDPVCampanhaTroca { get; set; }
    }
}
