using System.ComponentModel.DataAnnotations;
using System.ComponentModel.DataAnnotations.Schema;
using CRM.Entidades.sincronizador;

namespace CRM.Entidades.entidades
{
    [Table("CONFIGURADORMARKETING")]
    public class ConfiguradorMarketing : SyncEntity
    {
        [Key] [Column("IDCONFIGURADORMARKETING")]
        public long IDConfiguradorMarketing { get; set; }
        [Column("ANO")]
        public string Ano { get; set; }
        [Column("ATIVO")]
        public bool? Ativo { get; set; }
        [Column("CPOM")]
        public string Cpom { get; set; }
        [Column("IDGRUPOEMPRESARIAL")]
        public long? IDGrupoEmpresarial { get; set; }
        [Column("IDREGRAAPROVACAOMARKETING")]
        public long? IDRegraAprovacaoMarketing { get; set; }
    }
}
