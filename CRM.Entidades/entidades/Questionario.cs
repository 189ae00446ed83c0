using CRM.Entidades.sincronizador;
using System;
using System.Collections.Generic;
using System.ComponentModel.DataAnnotations;
using System.ComponentModel.DataAnnotations.Schema;

namespace CRM.Entidades.entidades
{
    [Table("QUESTIONARIO")]
    public class Questionario : SyncEntity
    {
        [Key] [Column("IDQUESTIONARIO")]
        public long IDQuestionario { get; set; }
    }
}
