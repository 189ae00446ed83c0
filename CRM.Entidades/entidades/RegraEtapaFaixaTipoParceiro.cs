using CRM.Entidades.sincronizador;
using System;
using System.Collections.Generic;
using System.ComponentModel.DataAnnotations;
using System.ComponentModel.DataAnnotations.Schema;

namespace CRM.Entidades.entidades
{
    [Table("REGRAETAPAFAIXATIPOPARCEIRO")]
    public class RegraEtapaFaixaTipoParceiro : SyncEntity
    {
        [Key] [Column("IDREGRAETAPAFAIXATIPOPARCEIRO")]
        public long IDRegraEtapaFaixaTipoParceiro { get; set; }
    }
}
