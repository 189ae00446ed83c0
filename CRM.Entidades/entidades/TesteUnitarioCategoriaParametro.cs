using CRM.Entidades.sincronizador;
using System;
using System.Collections.Generic;
using System.ComponentModel.DataAnnotations;
using System.ComponentModel.DataAnnotations.Schema;

namespace CRM.Entidades.entidades
{
    [Table("TESTEUNITARIOCATEGORIAPARAMETRO")]
    public class TesteUnitarioCategoriaParametro : SyncEntity
    {
        [Key] [Column("IDTESTEUNITARIOCATEGORIAPARAMETRO")]
        public long IDTesteUnitarioCategoriaParametro { get; set; }
    }
}
