using System.ComponentModel.DataAnnotations;
using System.ComponentModel.DataAnnotations.Schema;
using CRM.Entidades.sincronizador;

namespace CRM.Entidades.entidades
{
    [Table("CONFIGURADORREBANHO")]
    public class ConfiguradorRebanho : SyncEntity
    {
        [Key] [Column("IDCONFIGURADORREBANHO")]
        public long IDConfiguradorRebanho { get; set; }
        [Column("OBRIGARGRUPOSLACTACAO")]
        public CRM.Entidades.enums.SimNaoEnum? ObrigarGruposLactacao { get; set; }
    }
}
