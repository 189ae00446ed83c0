using System.ComponentModel.DataAnnotations;
using System.ComponentModel.DataAnnotations.Schema;
using CRM.Entidades.sincronizador;

namespace CRM.Entidades.entidades
{
    [Table("CONFIGURADORCLASSEDESERVICO")]
    public class ConfiguradorClasseDeServico : SyncEntity
    {
        [Key] [Column("IDCONFIGURADORCLASSEDESERVICO")]
        public long IDConfiguradorClasseDeServico { get; set; }
        [Column("EXIBIRCLASSEDESERVICONOSERVICOATENDIMENTO")]
        public int ExibirClasseDeServicoNoServicoAtendimento { get; set; }
        [Column("IDGRUPOEMPRESARIAL")]
        public long? IDGrupoEmpresarial { get; set; }
    }
}
