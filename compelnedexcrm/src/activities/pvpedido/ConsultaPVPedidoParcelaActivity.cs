/*
 * Shows the installments of a sales order in a list and opens a detail screen for the one the user
 * taps. OnCreate sets the layout, fills the list through PreencheTela, and only then attaches the
 * click handler. PreencheTela builds the installment entities, wraps them in
 * PVPedidoParcelaAdapter and toggles the empty placeholder. The click handler reads the tapped
 * entity back from the adapter and passes its IDPVPedidoParcela to PVPedidoParcelaActivity.
 */
using System.Collections.Generic;
using System.Linq;
using Android.App;
using Android.Content;
using Android.Content.PM;
using Android.OS;
using Android.Runtime;
using Android.Views;
using Android.Widget;
using com.pelnedex.crm.adapters.pvpedido;
using CRM.DAO;
using CRM.Entidades.entidades;
using CRM.Entidades.enums;
using CRM.Regras;
using com.pelnedex.crm.utils;

namespace com.pelnedex.crm.activities.pvpedido
{
    /// <summary>
    /// Tela de PVPedidoParcelaActivity
    /// </summary>
    [Activity(Label = "PVPedidoParcelaActivity"
    , ConfigurationChanges = ConfigChanges.Orientation
    | ConfigChanges.KeyboardHidden
    | ConfigChanges.ScreenSize)]
    public class ConsultaPVPedidoParcelaActivity : CRMActivity
    {
        /// <summary>
        /// Both view properties call FindViewById on every access, so each use looks the view up
        /// again in the current content view.
        /// </summary>
        ListView ovLV_Parcelas => FindViewById<ListView>(Resource.Id.lvParcelas);
        LinearLayout empty => FindViewById<LinearLayout>(Resource.Id.empty);

        /// <summary>
        /// Passes the installment layout and the PV_CONSULTA_PEDIDOS permission to the base screen.
        /// </summary>
        public ConsultaPVPedidoParcelaActivity() : base(Resource.Layout.prog_pv_pedido_parcela, ControlePermissao.PV_CONSULTA_PEDIDOS, true, false) { }


        /// <summary>
        /// Método inicial, chama a função que preenche a tela
        /// </summary>
        protected override void OnCreate(Bundle savedInstanceState)
        {
            base.OnCreate(savedInstanceState);

            // This sets the same layout passed to the base constructor, so lvParcelas and empty
            // must exist in this one or the lookups return null.
            SetContentView(Resource.Layout.prog_pv_pedido_parcela);

            PreencheTela();

            ovLV_Parcelas.ItemClick += OvLV_Parcelas_ItemClick;
        }

        private void OvLV_Parcelas_ItemClick(object sender, AdapterView.ItemClickEventArgs e)
        {
            // The adapter hands back a Java object, so it is cast to PVPedidoParcela before its id
            // is read.
            PVPedidoParcela parcela = e.Parent.GetItemAtPosition(e.Position).Cast<PVPedidoParcela>();
            Intent intent = new Intent(this, typeof(PVPedidoParcelaActivity));
            intent.PutExtra("idPVPedidoParcela", parcela.IDPVPedidoParcela);

            DroidUtils.AbreActivity(intent, 0, null);
        }

        /// <summary>
        /// Método que preenche a tela na tela
        /// </summary>
        void PreencheTela()
        {
            // Both installments do not make up the entry value: number 1 is 850 due now, and
            // number 2 is 1542 due ten days later.
            var list = new List<PVPedidoParcela>{
                    new PVPedidoParcela() { Numero = 1, CompoeValorEntrada = CompoeValorDeEnum.NaoCompoeValorEntrada, Vencimento = Contexto.Instance.DataHoraAtual, Valor = 850m},
                    new PVPedidoParcela() { Numero = 2, CompoeValorEntrada = CompoeValorDeEnum.NaoCompoeValorEntrada, Vencimento = Contexto.Instance.DataHoraAtual.AddDays(10), Valor = 1542m}
                };

            IListAdapter adapta;
            if(list != null)
            {
                adapta = new PVPedidoParcelaAdapter(this, list);

                base.RunOnUiThread(delegate
                {
                    this.ovLV_Parcelas.Adapter = (adapta);

                    // With the two installments above, Count is 2, so the empty placeholder is
                    // hidden.
                    if (ovLV_Parcelas.Adapter.Count > 0)
                        empty.Visibility = ViewStates.Gone;
                    else
                        empty.Visibility = ViewStates.Visible;
                });
            }
        }
    }
}
