using System.ComponentModel.DataAnnotations;
using System.ComponentModel.DataAnnotations.Schema;
using CRM.Entidades.sincronizador;

namespace CRM.Entidades.entidades
{
    [Table("CONFIGURADORJORNADATRABALHOMOVEL")]
    public class ConfiguradorJornadaTrabalhoMovel : SyncEntity
    {
        [Key] [Column("IDCONFIGURADORJORNADATRABALHOMOVEL")]
        public long IDConfiguradorJornadaTrabalhoMovel { get; set; }
        [Column("IDCONFIGURADORJORNADATRABALHO")]
        public long? IDConfiguradorJornadaTrabalho { get; set; }
        [Column("IDGRUPOEMPRESARIAL")]
        public long? IDGrupoEmpresarial { get; set; }
        [Column("IDPERFILACESSOMOVEL")]
        public long? Idperfilacessomovel { get; set; }
    }
}
