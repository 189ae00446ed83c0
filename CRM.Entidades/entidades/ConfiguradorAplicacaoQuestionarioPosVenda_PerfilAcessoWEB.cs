using CRM.Entidades.sincronizador;
using System;
using System.Collections.Generic;
using System.ComponentModel.DataAnnotations;
using System.ComponentModel.DataAnnotations.Schema;

namespace CRM.Entidades.entidades
{
    [Table("CONFIGURADORAPLICACAOQUESTIONARIOPOSVENDA_PERFILACESSOWEB")]
    public class ConfiguradorAplicacaoQuestionarioPosVenda_PerfilAcessoWEB : SyncEntity
    {
        [Key] [Column("IDCONFIGURADORAPLICACAOQUESTIONARIOPOSVENDA_PERFILACESSOWEB")]
        public long IDConfiguradorAplicacaoQuestionarioPosVenda_PerfilAcessoWEB { get; set; }
    }
}
