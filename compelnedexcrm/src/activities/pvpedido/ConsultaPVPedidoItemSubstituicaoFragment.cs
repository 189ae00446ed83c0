using System;
using System.Collections.Generic;
using System.Linq;
using System.Threading.Tasks;

using Android.Content;
using Android.OS;
using Android.Views;
using Android.Widget;

using com.pelnedex.crm.adapters.pvpedido;
using com.pelnedex.crm.arquitetura.cm.geral;
using com.pelnedex.crm.fragments;
using com.pelnedex.crm.utils;
using CRM.Entidades.entidades;
using CRM.Regras.regras;

namespace com.pelnedex.crm.activities.pvpedido
{
    /// <summary>
    /// Items tab of an order opened in substitution mode: the order's items
    /// (PVPedidoItemSubstituicaoAdapter), where a tap ticks or unticks the item in
    /// ItensSelecionadosSubstituicao, and the substitute items already added
    /// (PVPedidoItemSubstituidoAdapter, whose delete reloads the tab). The add button opens
    /// PVPedidoItemActivity on a new substitute item; the tab reloads when it returns.
    /// </summary>
    public class ConsultaPVPedidoItemSubstituicaoFragment : CRMFragment, PVPedidoItemSubstituicaoAdapter.EventListener, PVPedidoItemSubstituidoAdapter.EventListener
    {
        private View view;

        PVPedidoPrincipalActivity activity => (PVPedidoPrincipalActivity)newActivity;

        ListView ovLV_ItensPedido => view.FindViewById<ListView>(Resource.Id.ovLV_PVPedidoItensSubstituicao);
        ListView ovLV_ItensSubstitutos => view.FindViewById<ListView>(Resource.Id.ovLV_PVPedidoItensSubstitutos);
        Button ovBTN_AdicionarItem => view.FindViewById<Button>(Resource.Id.ovBTN_AdicionarItemSubstituto);

        public override View OnCreateView(LayoutInflater inflater, ViewGroup container, Bundle savedInstanceState)
        {
            try
            {
                if (view == null)
                {
                    view = inflater.Inflate(Resource.Layout.fragment_consulta_pvpedido_item_substituicao, container, false);

                    ovLV_ItensPedido.ItemClick += OvLV_ItensPedido_ItemClick;
                    ovBTN_AdicionarItem.Click += OvBTN_AdicionarItem_Click;
                }

                return view;
            }
            catch (Exception ex)
            {
                DCUtils.MostraMensagem("Erro: " + ex.Message);
                return null;
            }
        }

        /// <summary>
        /// Loads the order's items and shows both lists; the callback gets whether they were
        /// filled.
        /// </summary>
        public async Task PreencheTela(Action<bool> callBack)
        {
            bool preencheu = false;
            try
            {
                var pvPedido = PVPedidoController.pvPedido;
                if (pvPedido.IDPVPedido != -1)
                    pvPedido.Itens = await new PVPedidoItemBO().GetListByPedidoAsync(pvPedido.IDPVPedido);
                pvPedido.Itens = pvPedido.Itens ?? new List<PVPedidoItem>();
                pvPedido.ItensSelecionadosSubstituicao = pvPedido.ItensSelecionadosSubstituicao ?? new List<PVPedidoItem>();
                pvPedido.ItensSubstituicao = pvPedido.ItensSubstituicao ?? new List<PVPedidoItem>();

                PreencheListas();
                preencheu = true;
            }
            catch (Exception ex)
            {
                DroidUtils.MostraMensagem(ex.Message);
            }
            finally
            {
                callBack(preencheu);
            }
        }

        private void PreencheListas()
        {
            var pvPedido = PVPedidoController.pvPedido;
            activity.RunOnUiThread(() =>
            {
                ovLV_ItensPedido.Adapter = new PVPedidoItemSubstituicaoAdapter(activity, new List<PVPedidoItem>(pvPedido.Itens), pvPedido.ItensSelecionadosSubstituicao, this);
                ovLV_ItensSubstitutos.Adapter = new PVPedidoItemSubstituidoAdapter(activity, new List<PVPedidoItem>(pvPedido.ItensSubstituicao), this);
                ovBTN_AdicionarItem.Visibility = PVPedidoController.ModoVisualizacao && !PVPedidoController.LiberaEdicaoItemSubstituicao ? ViewStates.Gone : ViewStates.Visible;
            });
        }

        private void OvLV_ItensPedido_ItemClick(object sender, AdapterView.ItemClickEventArgs e)
        {
            var item = PVPedidoController.pvPedido.Itens[e.Position];
            var selecionados = PVPedidoController.pvPedido.ItensSelecionadosSubstituicao;
            var selecionado = selecionados.FirstOrDefault(x => x.IDPVPedidoItem == item.IDPVPedidoItem);
            if (selecionado != null)
                selecionados.Remove(selecionado);
            else
                selecionados.Add(item);

            PreencheListas();
        }

        private void OvBTN_AdicionarItem_Click(object sender, EventArgs e)
        {
            PVPedidoItemActivity.pvPedidoItem = new PVPedidoItem
            {
                IDPVPedidoItem = -1,
                IDPVPedido = PVPedidoController.pvPedido.IDPVPedido,
                PVPedidoEntidade = PVPedidoController.pvPedido
            };
            StartActivityForResult(new Intent(activity, typeof(PVPedidoItemActivity)), 0);
        }

        public override async void OnActivityResult(int requestCode, Android.App.Result resultCode, Intent data)
        {
            base.OnActivityResult(requestCode, resultCode, data);

            await PreencheTela((preencheu) => { });
        }

        /// <summary>
        /// Called by the adapters after an item changed or was deleted.
        /// </summary>
        public async Task onEvent(int data)
        {
            await PreencheTela((preencheu) => { });
        }
    }
}
