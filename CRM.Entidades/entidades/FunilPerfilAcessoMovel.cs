using CRM.Entidades.sincronizador;
using System;
using System.Collections.Generic;
using System.ComponentModel.DataAnnotations;
using System.ComponentModel.DataAnnotations.Schema;

namespace CRM.Entidades.entidades
{
    [Table("FUNILPERFILACESSOMOVEL")]
    public class FunilPerfilAcessoMovel : SyncEntity
    {
        [Key] [Column("IDFUNILPERFILACESSOMOVEL")]
        public long IDFunilPerfilAcessoMovel { get; set; }
    }
}
