/*
 * Order result codes numbered 0 to 4; the static using lets the attributes below be written as
 * KeyValueAttribute without the Attributes prefix.
 */
using static com.pelnedex.crm.utils.enuns.Attributes;

namespace com.pelnedex.crm.utils.enuns
{
    /// <summary>
    /// Each member carries a Descricao key/value attribute naming it.
    /// </summary>
    public enum DCPedido
    {
        /// <summary>
        /// Zero is the enum's default value, so an unset DCPedido reads as SUCESSO.
        /// </summary>
        [KeyValueAttribute("Descricao", "Sucesso")]
        SUCESSO = 0x0,

        [KeyValueAttribute("Descricao","Pedido")]
        Pedido = 0x1,

        [KeyValueAttribute("Descricao", "ItemPedido")]
        ItemPedido = 0x2,

        [KeyValueAttribute("Descricao", "Vencimento")]
        Vencimento = 0x3,

        [KeyValueAttribute("Descricao", "Frete")]
        Frete = 0x4,
    }
}
