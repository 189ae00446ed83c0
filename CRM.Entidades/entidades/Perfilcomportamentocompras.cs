using CRM.Entidades.sincronizador;
using System;
using System.Collections.Generic;
using System.ComponentModel.DataAnnotations;
using System.ComponentModel.DataAnnotations.Schema;

namespace CRM.Entidades.entidades
{
    [Table("PERFILCOMPORTAMENTOCOMPRAS")]
    public class Perfilcomportamentocompras : SyncEntity
    {
        [Key] [Column("IDPERFILCOMPORTAMENTOCOMPRAS")]
        public long IDPerfilcomportamentocompras { get; set; }
    }
}
