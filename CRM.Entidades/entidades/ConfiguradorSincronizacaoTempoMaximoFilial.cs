using System.ComponentModel.DataAnnotations;
using System.ComponentModel.DataAnnotations.Schema;
using CRM.Entidades.sincronizador;

namespace CRM.Entidades.entidades
{
    [Table("CONFIGURADORSINCRONIZACAOTEMPOMAXIMOFILIAL")]
    public class ConfiguradorSincronizacaoTempoMaximoFilial : SyncEntity
    {
        [Key] [Column("IDCONFIGURADORSINCRONIZACAOTEMPOMAXIMOFILIAL")]
        public long IDConfiguradorSincronizacaoTempoMaximoFilial { get; set; }
        [Column("IDFILIAL")]
        public long? IDFilial { get; set; }
        [Column("TEMPOSINCRONIZACAO")]
        public int? TempoSincronizacao { get; set; }
    }
}
