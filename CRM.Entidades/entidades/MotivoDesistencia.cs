using CRM.Entidades.sincronizador;
using System;
using System.Collections.Generic;
using System.ComponentModel.DataAnnotations;
using System.ComponentModel.DataAnnotations.Schema;

namespace CRM.Entidades.entidades
{
    [Table("MOTIVODESISTENCIA")]
    public class MotivoDesistencia : SyncEntity
    {
        [Key] [Column("IDMOTIVODESISTENCIA")]
        public long IdMotivoDesistencia { get; set; }
        [Column("DESCRICAO")]
        public string Descricao { get; set; }
    }
}
