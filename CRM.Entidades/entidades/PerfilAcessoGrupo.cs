using CRM.Entidades.sincronizador;
using System;
using System.Collections.Generic;
using System.ComponentModel.DataAnnotations;
using System.ComponentModel.DataAnnotations.Schema;

namespace CRM.Entidades.entidades
{
    [Table("PERFILACESSOGRUPO")]
    public class PerfilAcessoGrupo : SyncEntity
    {
        [Key] [Column("IDPERFILACESSOGRUPO")]
        public long IDPerfilAcessoGrupo { get; set; }
    }
}
