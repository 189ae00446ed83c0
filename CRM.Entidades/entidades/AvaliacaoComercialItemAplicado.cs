using CRM.Entidades.sincronizador;
using System;
using System.Collections.Generic;
using System.ComponentModel.DataAnnotations;
using System.ComponentModel.DataAnnotations.Schema;

namespace CRM.Entidades.entidades
{
    [Table("AVALIACAOCOMERCIALITEMAPLICADO")]
    public class AvaliacaoComercialItemAplicado : SyncEntity
    {
        [Key] [Column("IDAVALIACAOCOMERCIALITEMAPLICADO")]
        public long IDAvaliacaoComercialItemAplicado { get; set; }
    }
}
