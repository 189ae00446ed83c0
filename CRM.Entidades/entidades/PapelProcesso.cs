using CRM.Entidades.sincronizador;
using System;
using System.Collections.Generic;
using System.ComponentModel.DataAnnotations;
using System.ComponentModel.DataAnnotations.Schema;

namespace CRM.Entidades.entidades
{
    [Table("PAPELPROCESSO")]
    public class PapelProcesso : SyncEntity
    {
        [Key] [Column("IDPAPELPROCESSO")]
        public long IDPapelProcesso { get; set; }
    }
}
