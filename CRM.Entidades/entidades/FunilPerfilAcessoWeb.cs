using CRM.Entidades.sincronizador;
using System;
using System.Collections.Generic;
using System.ComponentModel.DataAnnotations;
using System.ComponentModel.DataAnnotations.Schema;

namespace CRM.Entidades.entidades
{
    [Table("FUNILPERFILACESSOWEB")]
    public class FunilPerfilAcessoWeb : SyncEntity
    {
        [Key] [Column("IDFUNILPERFILACESSOWEB")]
        public long IDFunilPerfilAcessoWeb { get; set; }
    }
}
