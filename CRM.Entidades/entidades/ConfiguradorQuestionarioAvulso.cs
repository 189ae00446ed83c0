using CRM.Entidades.sincronizador;
using System;
using System.Collections.Generic;
using System.ComponentModel.DataAnnotations;
using System.ComponentModel.DataAnnotations.Schema;

namespace CRM.Entidades.entidades
{
    [Table("CONFIGURADORQUESTIONARIOAVULSO")]
    public class ConfiguradorQuestionarioAvulso : SyncEntity
    {
        [Key] [Column("IDCONFIGURADORQUESTIONARIOAVULSO")]
        public long IDConfiguradorQuestionarioAvulso { get; set; }
    }
}
