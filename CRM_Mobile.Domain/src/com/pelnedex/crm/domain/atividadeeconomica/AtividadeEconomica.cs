/*
 * Maps an economic activity row of id and description, and ToString returns the description so the
 * object can be listed directly.
 */
using SQLite;

namespace com.pelnedex.crm.domain.atividadeeconomica
{
    public class AtividadeEconomica
    {
        [Column("IDATIVIDADEECONOMICA")]
        public long idAtividadeEconomica { get; set; }
        [Column("DESCRICAO")]
        public string descricao { get; set; }

        public override string ToString()
        {
            return this.descricao;
        }
    }
}
