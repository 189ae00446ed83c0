using CRM.Entidades.sincronizador;
using System;
using System.Collections.Generic;
using System.ComponentModel.DataAnnotations;
using System.ComponentModel.DataAnnotations.Schema;

namespace CRM.Entidades.entidades
{
    [Table("POTENCIALVENDARECEBIMENTOSAFRA")]
    public class PotencialVendaRecebimentoSafra : SyncEntity
    {
        [Key] [Column("IDPOTENCIALVENDARECEBIMENTOSAFRA")]
        public long IDPotencialVendaRecebimentoSafra { get; set; }
    }
}
