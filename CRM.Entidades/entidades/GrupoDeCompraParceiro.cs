using CRM.Entidades.sincronizador;
using System;
using System.Collections.Generic;
using System.ComponentModel.DataAnnotations;
using System.ComponentModel.DataAnnotations.Schema;

namespace CRM.Entidades.entidades
{
    [Table("GRUPODECOMPRAPARCEIRO")]
    public class GrupoDeCompraParceiro : SyncEntity
    {
        [Key] [Column("IDGRUPODECOMPRAPARCEIRO")]
        public long IDGrupoDeCompraParceiro { get; set; }
    }
}
