using System.ComponentModel;

namespace CRM.Entidades.enums
{
    /// <summary>Whether the trade-in product of the order's campaign is delivered into storage.</summary>
    public enum PVPedidoComOuSemArmazenagemEnum
    {
        [Description("Com armazenagem")]
        ComArmazenagem = 1,
        [Description("Sem armazenagem")]
        SemArmazenagem = 2
    }
}
