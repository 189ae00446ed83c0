using System.ComponentModel.DataAnnotations;
using System.ComponentModel.DataAnnotations.Schema;
using CRM.Entidades.enums;
using CRM.Entidades.sincronizador;

namespace CRM.Entidades.entidades
{
    [Table("CONFIGURADORRECOMENDACAO")]
    public class ConfiguradorDeRecomendacao : SyncEntity
    {
        [Key] [Column("IDCONFIGURADORRECOMENDACAO")]
        public long IDConfiguradorDeRecomendacao { get; set; }
        [Column("IDGRUPOEMPRESARIAL")]
        public long? IDGrupoEmpresarial { get; set; }
        [Column("TIPORECOMENDACAO")]
        public TipoDeRecomendacaoEnum TipoRecomendacao { get; set; }
    }
}
