using CRM.Entidades.entidades;
using CRM.Entidades.enums;

namespace com.pelnedex.crm.fragments.pvpedido
{
    /// <summary>Sets on the order being edited whether its trade-in product goes into storage.</summary>
    public static class PVPedidoConfiguradorComOuSemArmazenagem
    {
        public static void DefinirComBaseNaOperacao(PVPedidoComOuSemArmazenagemEnum opcao, PVPedido pvPedido)
        {
            if (pvPedido != null)
                pvPedido.Armazenagem = opcao;
        }

        /// <summary>Leaves the order without a storage choice.</summary>
        public static void Redefinir(PVPedido pvPedido)
        {
            if (pvPedido != null)
                pvPedido.Armazenagem = null;
        }
    }
}
