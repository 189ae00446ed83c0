using CRM.Entidades.sincronizador;
using System;
using System.Collections.Generic;
using System.ComponentModel.DataAnnotations;
using System.ComponentModel.DataAnnotations.Schema;

namespace CRM.Entidades.entidades
{
    [Table("CONFIGURADORAPLICACAOQUESTIONARIOPOSVENDA_CLASSEDEPRODUTO")]
    public class ConfiguradorAplicacaoQuestionarioPosVenda_ClasseDeProduto : SyncEntity
    {
        [Key] [Column("IDCONFIGURADORAPLICACAOQUESTIONARIOPOSVENDA_CLASSEDEPRODUTO")]
        public long IDConfiguradorAplicacaoQuestionarioPosVenda_ClasseDeProduto { get; set; }
    }
}
