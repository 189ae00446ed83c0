using System;

using Android.App;
using Android.Content.PM;
using Android.OS;

using com.pelnedex.crm.activities.pedido;
using com.pelnedex.crm.arquitetura.regras.pedido;

namespace com.pelnedex.crm.activities.pedidomultiselecao
{
    /// <summary>
    /// Collects the customer's signature for the multi-selection order in RegraPedidoMultiSelecao
    /// (the order's pedAssinatura), on the order signature screen. CarregouMultiSelecaoColetarAssinaturaActivityEvent
    /// tells the caller the screen has loaded.
    /// </summary>
    [Activity(Label = "MultiSelecaoColetarAssinaturaActivity", ConfigurationChanges = ConfigChanges.KeyboardHidden | ConfigChanges.ScreenSize | ConfigChanges.Orientation)]
    public class MultiSelecaoColetarAssinaturaActivity : PedidoColetarAssinaturaActivity
    {
        protected override void OnCreate(Bundle savedInstanceState)
        {
            base.OnCreate(savedInstanceState);
            if (assinaturaView != null)
                CarregouMultiSelecaoColetarAssinaturaActivityEvent(string.Empty, true);
        }

        protected override byte[] AssinaturaSalva() => RegraPedidoMultiSelecao.pedidoMultiSelecao.pedAssinatura;

        protected override bool GravaAssinatura(byte[] png)
        {
            RegraPedidoMultiSelecao.pedidoMultiSelecao.pedAssinatura = png;
            return RegraPedidoMultiSelecao.SalvarOuAtualizar();
        }

        /* Evento usado para informar que a tela de assinatura foi carregada */
        public static event EventHandler<bool> CarregouMultiSelecaoColetarAssinaturaActivityEvent = delegate (object sender, bool args) { };
    }
}
