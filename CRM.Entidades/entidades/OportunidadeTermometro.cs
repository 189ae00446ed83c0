using CRM.Entidades.sincronizador;
using System;
using System.Collections.Generic;
using System.ComponentModel.DataAnnotations;
using System.ComponentModel.DataAnnotations.Schema;

namespace CRM.Entidades.entidades
{
    [Table("OPORTUNIDADETERMOMETRO")]
    public class OportunidadeTermometro : SyncEntity
    {
        [Key] [Column("IDOPORTUNIDADETERMOMETRO")]
        public long IDOportunidadeTermometro { get; set; }
        [Column("DATAALTERACAO")]
        public DateTime Dataalteracao { get; set; }
    }
}
