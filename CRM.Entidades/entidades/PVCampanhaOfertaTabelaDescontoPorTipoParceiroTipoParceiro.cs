using CRM.Entidades.sincronizador;
using System;
using System.Collections.Generic;
using System.ComponentModel.DataAnnotations;
using System.ComponentModel.DataAnnotations.Schema;

namespace CRM.Entidades.entidades
{
    [Table("PVCAMPANHAOFERTATABELADESCONTOPORTIPOPARCEIROTIPOPARCEIRO")]
    public class PVCampanhaOfertaTabelaDescontoPorTipoParceiroTipoParceiro : SyncEntity
    {
        [Key] [Column("IDPVCAMPANHAOFERTATABELADESCONTOPORTIPOPARCEIROTIPOPARCEIRO")]
        public long IDPVCampanhaOfertaTabelaDescontoPorTipoParceiroTipoParceiro { get; set; }
    }
}
