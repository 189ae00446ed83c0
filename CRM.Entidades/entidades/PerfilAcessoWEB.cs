using CRM.Entidades.sincronizador;
using System;
using System.Collections.Generic;
using System.ComponentModel.DataAnnotations;
using System.ComponentModel.DataAnnotations.Schema;

namespace CRM.Entidades.entidades
{
    [Table("PERFILACESSOWEB")]
    public class PerfilAcessoWEB : SyncEntity
    {
        [Key] [Column("IDPERFILACESSOWEB")]
        public long IDPerfilAcessoWEB { get; set; }
    }
}
