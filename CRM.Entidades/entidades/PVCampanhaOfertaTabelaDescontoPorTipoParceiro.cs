using CRM.Entidades.sincronizador;
using System;
using System.Collections.Generic;
using System.ComponentModel.DataAnnotations;
using System.ComponentModel.DataAnnotations.Schema;

namespace CRM.Entidades.entidades
{
    [Table("PVCAMPANHAOFERTATABELADESCONTOPORTIPOPARCEIRO")]
    public class PVCampanhaOfertaTabelaDescontoPorTipoParceiro : SyncEntity
    {
        [Key] [Column("IDPVCAMPANHAOFERTATABELADESCONTOPORTIPOPARCEIRO")]
        public long IDPVCampanhaOfertaTabelaDescontoPorTipoParceiro { get; set; }
    }
}
