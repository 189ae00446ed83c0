/*
 * Carries only a nullable conversion factor read from FATORCONVERSAO.
 */
using SQLite;

namespace com.pelnedex.crm.domain.conversaounidademedida
{
    public class ConversaoUnidadeMedida
    {
        [Column("FATORCONVERSAO")]
        public decimal? FatorConversao { get; set; }
    }
}
