/*
 * Maps one menu-item row with web id, description, feature name, icon and badge count; ToString
 * shows the web id and description.
 */
using SQLite;

namespace com.pelnedex.crm.domain.itemmenu
{
	public class ItemMenu
    {
        /// <summary>
        /// Id and textoIndicador carry no column attribute, unlike the mapped fields.
        /// </summary>
        public long Id { get; set; }

        [ColumnAttribute("IDITEMMENUWEB")]
        public long IDItemMenuWeb { get; set; }

        [ColumnAttribute("DESCRICAO")]
        public string Descricao { get; set; }

        [ColumnAttribute("FUNCIONALIDADE")]
        public string Funcionalidade { get; set; }

        [ColumnAttribute("IDICONE")]
        public int idIcone { get; set; }

        [ColumnAttribute("ICONE")]
        public string icone { get; set; }

        [ColumnAttribute("BADGE")]
        public int badge { get; set; }

        public string textoIndicador { get; set; }

        public ItemMenu() {}

		/// <summary>
		/// With IDItemMenuWeb 7 and Descricao "Pedidos" this returns "7: Pedidos".
		/// </summary>
		public override string ToString()
		{
			return string.Format ("{0}: {1}", IDItemMenuWeb, Descricao);
		}
	}
}
