using CRM.Entidades.sincronizador;
using System;
using System.Collections.Generic;
using System.ComponentModel.DataAnnotations;
using System.ComponentModel.DataAnnotations.Schema;

namespace CRM.Entidades.entidades
{
    [Table("CONFIGURADORDEAREADEATUACAOUSUARIO")]
    public class ConfiguradorDeAreaDeAtuacaoUsuario : SyncEntity
    {
        [Key] [Column("IDCONFIGURADORDEAREADEATUACAOUSUARIO")]
        public long IDConfiguradorDeAreaDeAtuacaoUsuario { get; set; }
    }
}
