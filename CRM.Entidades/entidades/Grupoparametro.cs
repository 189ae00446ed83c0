using CRM.Entidades.sincronizador;
using System;
using System.Collections.Generic;
using System.ComponentModel.DataAnnotations;
using System.ComponentModel.DataAnnotations.Schema;

namespace CRM.Entidades.entidades
{
    [Table("GRUPOPARAMETRO")]
    public class Grupoparametro : SyncEntity
    {
        [Key] [Column("IDGRUPOPARAMETRO")]
        public long IDGrupoparametro { get; set; }
    }
}
