using System.ComponentModel.DataAnnotations;
using System.ComponentModel.DataAnnotations.Schema;
using CRM.Entidades.sincronizador;

namespace CRM.Entidades.entidades
{
    [Table("CONFIGCALCULOREBANHO")]
    public class ConfigCalculoRebanho : SyncEntity
    {
        [Key] [Column("IDCONFIGCALCULOREBANHO")]
        public long IdConfigCalculoRebanho { get; set; }
        [Column("IDGRUPOEMPRESARIAL")]
        public long? IDGrupoEmpresarial { get; set; }
    }
}
