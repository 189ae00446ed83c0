using CRM.Entidades.sincronizador;
using System;
using System.Collections.Generic;
using System.ComponentModel.DataAnnotations;
using System.ComponentModel.DataAnnotations.Schema;

namespace CRM.Entidades.entidades
{
    [Table("POTENCIALSERVICOSPECASAGENDA")]
    public class PotencialServicosPecasAgenda : SyncEntity
    {
        [Key] [Column("IDPOTENCIALSERVICOSPECASAGENDA")]
        public long IDPotencialServicosPecasAgenda { get; set; }
    }
}
