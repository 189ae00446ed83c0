using CRM.Entidades.sincronizador;
using System;
using System.Collections.Generic;
using System.ComponentModel.DataAnnotations;
using System.ComponentModel.DataAnnotations.Schema;

namespace CRM.Entidades.entidades
{
    [Table("CONFIGURADORACOMPANHAMENTOPOTENCIALCLIENTEUSUARIORELATORIO")]
    public class ConfiguradorAcompanhamentoPotencialClienteUsuarioRelatorio : SyncEntity
    {
        [Key] [Column("IDCONFIGURADORACOMPANHAMENTOPOTENCIALCLIENTEUSUARIORELATORIO")]
        public long IDConfiguradorAcompanhamentoPotencialClienteUsuarioRelatorio { get; set; }
    }
}
