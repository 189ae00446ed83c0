/*
 * Maps one SQLite row, keyed by IDAPROVACAODEINSUMOPLANEJADO, to a record that holds a single
 * APROVADO flag.
 */
using SQLite;

namespace com.pelnedex.crm.domain.aprovacaodeinsumoplanejado
{
    public class AprovacaoDeInsumoPlanejado
    {
        [Column("IDAPROVACAODEINSUMOPLANEJADO")]
        [PrimaryKey]
        public long IdAprovacaoDeInsumoPlanejado { get; set; }

        [Column("APROVADO")]
        public bool aprovado { get; set; }
    }
}
