using CRM.Entidades.sincronizador;
using System;
using System.Collections.Generic;
using System.ComponentModel.DataAnnotations;
using System.ComponentModel.DataAnnotations.Schema;

namespace CRM.Entidades.entidades
{
    [Table("CONFIGURADORCAMPODEMONSTRATIVOUSUARIORESPONSAVELPERFILACESSO")]
    public class ConfiguradorCampoDemonstrativoUsuarioResponsavelPerfilAcesso : SyncEntity
    {
        [Key] [Column("IDCONFIGURADORCAMPODEMONSTRATIVOUSUARIORESPONSAVELPERFILACESSO")]
        public long IDConfiguradorCampoDemonstrativoUsuarioResponsavelPerfilAcesso { get; set; }
    }
}
