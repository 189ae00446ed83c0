using System.ComponentModel.DataAnnotations;
using System.ComponentModel.DataAnnotations.Schema;
using CRM.Entidades.sincronizador;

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
