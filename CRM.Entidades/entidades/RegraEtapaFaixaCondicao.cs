using CRM.Entidades.sincronizador;
using System;
using System.Collections.Generic;
using System.ComponentModel.DataAnnotations;
using System.ComponentModel.DataAnnotations.Schema;

namespace CRM.Entidades.entidades
{
    [Table("REGRAETAPAFAIXACONDICAO")]
    public class RegraEtapaFaixaCondicao : SyncEntity
    {
        [Key] [Column("IDREGRAETAPAFAIXACONDICAO")]
        public long IDRegraEtapaFaixaCondicao { get; set; }
    }
}
