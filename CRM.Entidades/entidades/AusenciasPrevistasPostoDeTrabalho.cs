using CRM.Entidades.sincronizador;
using System;
using System.Collections.Generic;
using System.ComponentModel.DataAnnotations;
using System.ComponentModel.DataAnnotations.Schema;

namespace CRM.Entidades.entidades
{
    [Table("AUSENCIASPREVISTASPOSTODETRABALHO")]
    public class AusenciasPrevistasPostoDeTrabalho : SyncEntity
    {
        [Key] [Column("IDAUSENCIASPREVISTASPOSTODETRABALHO")]
        public long IDAusenciasPrevistasPostoDeTrabalho { get; set; }
    }
}
