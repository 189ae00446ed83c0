using CRM.Entidades.sincronizador;
using System;
using System.Collections.Generic;
using System.ComponentModel.DataAnnotations;
using System.ComponentModel.DataAnnotations.Schema;

namespace CRM.Entidades.entidades
{
    [Table("CONFIGURADORAVALIACAOFILIALUSUARIO")]
    public class ConfiguradorAvaliacaoFilialUsuario : SyncEntity
    {
        [Key] [Column("IDCONFIGURADORAVALIACAOFILIALUSUARIO")]
        public long IDConfiguradorAvaliacaoFilialUsuario { get; set; }
    }
}
