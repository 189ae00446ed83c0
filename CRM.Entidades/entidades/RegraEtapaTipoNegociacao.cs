using CRM.Entidades.sincronizador;
using System;
using System.Collections.Generic;
using System.ComponentModel.DataAnnotations;
using System.ComponentModel.DataAnnotations.Schema;

namespace CRM.Entidades.entidades
{
    [Table("REGRAETAPATIPONEGOCIACAO")]
    public class RegraEtapaTipoNegociacao : SyncEntity
    {
        [Key] [Column("IDREGRAETAPATIPONEGOCIACAO")]
        public long IDRegraEtapaTipoNegociacao { get; set; }
    }
}
