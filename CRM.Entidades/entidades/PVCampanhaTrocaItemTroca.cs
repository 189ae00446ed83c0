using CRM.Entidades.sincronizador;
using System;
using System.Collections.Generic;
using System.ComponentModel.DataAnnotations;
using System.ComponentModel.DataAnnotations.Schema;

namespace CRM.Entidades.entidades
{
    [Table("PVCAMPANHATROCAITEMTROCA")]
    public class PVCampanhaTrocaItemTroca : SyncEntity
    {
        [Key] [Column("IDPVCAMPANHATROCAITEMTROCA")]
        public long IDPVCampanhaTrocaItemTroca { get; set; }
    }
}
