/*
 * Mapped per-branch setting row with one flag that restricts orders to a single item.
 */
using SQLite;


namespace com.pelnedex.crm.domain.configuracaofilial
{
    public class ConfiguracaoFilial
    {


        /// <summary>
        /// Starts at -1, so a new row is distinguishable from one with key 0.
        /// </summary>
        [Column("IDCONFIGURACAOFILIAL")]
        public long idConfiguracaoFilial { get; set; } = -1;
        [Column("IDFILIAL")]
        public long idFilial { get; set; }
        [Column("RESTRINGIRUMITEMPORPEDIDO")]
        public bool restringirUmItemPorPedido { get; set; }
    }
}
