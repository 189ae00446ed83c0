using CRM.Entidades.sincronizador;
using System;
using System.Collections.Generic;
using System.ComponentModel.DataAnnotations;
using System.ComponentModel.DataAnnotations.Schema;

namespace CRM.Entidades.entidades
{
    [Table("AVALIACAOTECNICAITEMAPLICADO")]
    public class AvaliacaoTecnicaItemAplicado : SyncEntity
    {
        [Key] [Column("IDAVALIACAOTECNICAITEMAPLICADO")]
        public long IDAvaliacaoTecnicaItemAplicado { get; set; }
    }
}
