using CRM.Entidades.sincronizador;
using System;
using System.Collections.Generic;
using System.ComponentModel.DataAnnotations;
using System.ComponentModel.DataAnnotations.Schema;

namespace CRM.Entidades.entidades
{
    [Table("AREACOORDENADASPIVO")]
    public class AreaCoordenadasPivo : SyncEntity
    {
        [Key] [Column("IDAREACOORDENADASPIVO")]
        public long IdAreaCoordenadasPivo { get; set; }
        [Column("IDGRUPOEMPRESARIAL")]
        public long? IDGrupoEmpresarial { get; set; }
        [Column("IDTALHAOFISICO")]
        public long? IDTalhaoFisico { get; set; }
    }
}
