using CRM.Entidades.sincronizador;
using System;
using System.Collections.Generic;
using System.ComponentModel.DataAnnotations;
using System.ComponentModel.DataAnnotations.Schema;

namespace CRM.Entidades.entidades
{
    [Table("GRUPOACESSOPERMISSAO")]
    public class GrupoAcessoPermissao : SyncEntity
    {
        [Key] [Column("IDGRUPOACESSOPERMISSAO")]
        public long IDGrupoAcessoPermissao { get; set; }
    }
}
