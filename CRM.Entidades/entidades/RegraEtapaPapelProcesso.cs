using CRM.Entidades.sincronizador;
using System;
using System.Collections.Generic;
using System.ComponentModel.DataAnnotations;
using System.ComponentModel.DataAnnotations.Schema;

namespace CRM.Entidades.entidades
{
    [Table("REGRAETAPAPAPELPROCESSO")]
    public class RegraEtapaPapelProcesso : SyncEntity
    {
        [Key] [Column("IDREGRAETAPAPAPELPROCESSO")]
        public long IDRegraEtapaPapelProcesso { get; set; }
        [Column("NOTIFICARREPROVACAO")]
        public string NotificarReprovacao { get; set; }
    }
}
