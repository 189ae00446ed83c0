using CRM.Entidades.sincronizador;
using System;
using System.Collections.Generic;
using System.ComponentModel.DataAnnotations;
using System.ComponentModel.DataAnnotations.Schema;

namespace CRM.Entidades.entidades
{
    [Table("CONFIGURACOESLOGO")]
    public class ConfiguracoesLogo : SyncEntity
    {
        [Key] [Column("IDCONFIGURACOESLOGO")]
        public long IDConfiguracoesLogo { get; set; }
    }
}
