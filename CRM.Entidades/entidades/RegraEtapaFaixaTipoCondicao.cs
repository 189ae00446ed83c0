using CRM.Entidades.sincronizador;
using System;
using System.Collections.Generic;
using System.ComponentModel.DataAnnotations;
using System.ComponentModel.DataAnnotations.Schema;

namespace CRM.Entidades.entidades
{
    [Table("REGRAETAPAFAIXATIPOCONDICAO")]
    public class RegraEtapaFaixaTipoCondicao : SyncEntity
    {
        [Key] [Column("IDREGRAETAPAFAIXATIPOCONDICAO")]
        public long IDRegraEtapaFaixaTipoCondicao { get; set; }
    }
}
