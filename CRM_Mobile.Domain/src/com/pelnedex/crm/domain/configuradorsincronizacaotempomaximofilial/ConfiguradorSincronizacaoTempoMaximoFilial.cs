/*
 * Holds a synchronisation time value for a branch id, keyed by its own id, which starts at -1 on
 * new instances.
 */
using SQLite;

namespace com.pelnedex.crm.domain.configuradorsincronizacaotempomaximofilial
{
    public class ConfiguradorSincronizacaoTempoMaximoFilial
    {
        [PrimaryKey]
        [Column("IDCONFIGURADORSINCRONIZACAOTEMPOMAXIMOFILIAL")]
        public long IDConfiguradorSincronizacaoTempoMaximoFilial { get; set; } = -1;
        [Column("IDFILIAL")]
        public long IDFilial { get; set; }
        [Column("TEMPOSINCRONIZACAO")]
        public int TempoSincronizacao { get; set; }
    }
}
