using CRM.Entidades.sincronizador;
using System;
using System.Collections.Generic;
using System.ComponentModel.DataAnnotations;
using System.ComponentModel.DataAnnotations.Schema;

namespace CRM.Entidades.entidades
{
    [Table("CONFIGURADORAPLICACAOQUESTIONARIOPOSVENDA")]
    public class ConfiguradorAplicacaoQuestionarioPosVenda : SyncEntity
    {
        [Key] [Column("IDCONFIGURADORAPLICACAOQUESTIONARIOPOSVENDA")]
        public long IDConfiguradorAplicacaoQuestionarioPosVenda { get; set; }
    }
}
