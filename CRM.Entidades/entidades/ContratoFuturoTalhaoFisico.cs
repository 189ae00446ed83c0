using CRM.Entidades.sincronizador;
using System;
using System.Collections.Generic;
using System.ComponentModel.DataAnnotations;
using System.ComponentModel.DataAnnotations.Schema;

namespace CRM.Entidades.entidades
{
    [Table("CONTRATOFUTUROTALHAOFISICO")]
    public class ContratoFuturoTalhaoFisico : SyncEntity
    {
        [Key] [Column("IDCONTRATOFUTUROTALHAOFISICO")]
        public long IDContratoFuturoTalhaoFisico { get; set; }
    }
}
