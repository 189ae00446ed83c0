/*
 * Lists the parts recorded for one service request and opens ExecucaoDeServicosPecaActivity to
 * edit a tapped part or add a new one. The list is loaded by request ID through SSProdutoBO. It is
 * rebuilt on first view creation, whenever the child activity returns, and whenever the adapter
 * raises its event through onEvent. An empty-state layout replaces the list when there are no
 * items.
 */
using Android.OS;
using Android.Views;
using Android.Widget;
using com.pelnedex.crm.fragments;
using com.pelnedex.crm.utils;
using com.pelnedex.crm.utils.componentes;
using CRM.Regras.regras;
using System;
using System.Threading.Tasks;
using Android.Content;
using com.pelnedex.crm.adapters.ExecucaoDeServicos;
using com.pelnedex.crm.activities.execucaodeservicos;
using CRM.Entidades.entidades;
using com.pelnedex.crm.activities;
using com.pelnedex.crm.adapters;
using com.pelnedex.crm.arquitetura.cm.geral;
using static com.pelnedex.crm.arquitetura.cm.geral.DCUtils;

namespace com.pelnedex.crm.com.pelnedex.crm.fragments.solicitacaodeservicos
{
    /// <summary>
    /// Implements the adapter's EventListener, so the adapter can call onEvent, which reloads the
    /// list.
    /// </summary>
    public class SolicitacaoPecasFragment : CRMFragment, SSSolicitacaoPecaAdapter.EventListener
    {
        private View view;
        private long IDSolicitacao;
        private SolicitacaoDeServicosPrincipalActivity activity { get { return (SolicitacaoDeServicosPrincipalActivity)newActivity; } }

        #region Elementos
        ListView ovLV_Pecas { get { return view.FindViewById<ListView>(Resource.Id.ovLV_Pecas); } }
        LinearLayout ovLL_Empty { get { return view.FindViewById<LinearLayout>(Resource.Id.ovLL_Empty); } }
        #endregion
        public SolicitacaoPecasFragment() { }

        /// <summary>
        /// The ID is also put in the arguments bundle, because a recreated fragment only gets the
        /// bundle back, and OnCreate reads it from there.
        /// </summary>
        public SolicitacaoPecasFragment(long IDSolicitacao)
        {
            this.IDSolicitacao = IDSolicitacao;
            var args = new Bundle();
            args.PutLong("IDSolicitacao", IDSolicitacao);
            this.Arguments = args;
        }

        public override void OnCreate(Bundle savedInstanceState)
        {
            base.OnCreate(savedInstanceState);
            if (this.Arguments != null && this.Arguments.ContainsKey("IDSolicitacao"))
                this.IDSolicitacao = this.Arguments.GetLong("IDSolicitacao");
        }

        public override View OnCreateView(LayoutInflater inflater, ViewGroup container, Bundle savedInstanceState)
        {
            HasOptionsMenu = true;
            TransparentProgressDialog tpd = new TransparentProgressDialog(activity, Resource.Drawable.spinner);
            // The spinner is shown on every call; with a cached view it is dismissed straight away
            // below.
            tpd.Show();
            try
            {
                if (view == null)
                {
                    view = inflater.Inflate(Resource.Layout.layout_ss_solicitacao_pecas, container, false);
                    ovLV_Pecas.ItemClick += OvLV_Pecas_ItemClick;

                    // Loading runs inside a UI-thread action, so the adapter and empty-state
                    // changes happen on the UI thread. Failures show a message, and the spinner
                    // closes in either case.
                    activity.RunOnUiThread(async () => {
                        try
                        {
                            await PreencheListViewPecas();
                        }
                        catch (Exception ex)
                        {
                            DCUtils.MostraMensagem((object)("Erro: " + ex.Message), global::com.pelnedex.crm.arquitetura.cm.geral.DCMessagePosition.DCMessagePosition_Bottom);
                        }
                        finally
                        {
                            tpd.Dismiss();
                        }
                    });
                }
                else
                {
                    tpd.Dismiss();
                }
                return view;
            }
            catch (Exception ex)
            {
                tpd.Dismiss();
                DCUtils.MostraMensagem((object)("Erro: " + ex.Message), global::com.pelnedex.crm.arquitetura.cm.geral.DCMessagePosition.DCMessagePosition_Bottom);
                return null;
            }
        }

        /// <summary>
        /// Opens the part editor for the tapped part. It passes the part's IDSSProduto and the
        /// activity's situation, the enum's int value, both as strings.
        /// </summary>
        private void OvLV_Pecas_ItemClick(object sender, AdapterView.ItemClickEventArgs e)
        {
            var ssproduto = ObjectTypeHelper.Cast<SSProduto>(e.Parent.GetItemAtPosition(e.Position));
            Intent intent = new Intent(activity, typeof(ExecucaoDeServicosPecaActivity));
            intent.PutExtra("IDSSProduto", ssproduto.IDSSProduto.ToString());
            intent.PutExtra("Situacao", ((int)activity.Situacao).ToString());
            StartActivityForResult(intent, 0);
        }

        /// <summary>
        /// Fetches the parts for IDSolicitacao and binds a new adapter with this fragment as
        /// listener. The empty placeholder shows only when the adapter has zero items.
        /// </summary>
        private async Task PreencheListViewPecas()
        {
            var lSSProutos = await new SSProdutoBO().GetListBySSSolicitacaoAsync(IDSolicitacao);
            var AdapterPecas = new SSSolicitacaoPecaAdapter(activity, lSSProutos, this);
            ovLV_Pecas.Adapter = AdapterPecas;
            if (ovLV_Pecas.Adapter.Count > 0)
            {
                ovLL_Empty.Visibility = ViewStates.Gone;
            }
            else
            {
                ovLL_Empty.Visibility = ViewStates.Visible;
            }
        }

        public override bool OnOptionsItemSelected(IMenuItem item)
        {
            // Add opens the same editor without an IDSSProduto, passing only the situation.
            if (item.ItemId == Resource.Id.action_add)
            {
                Intent intent = new Intent(activity, typeof(ExecucaoDeServicosPecaActivity));
                intent.PutExtra("Situacao", ((int)activity.Situacao).ToString());
                StartActivityForResult(intent, 0);
            }
            return base.OnOptionsItemSelected(item);
        }

        /// <summary>
        /// Reloads the list after any return from the editor, whatever the request or result code,
        /// then calls the base handler.
        /// </summary>
        public override async void OnActivityResult(int requestCode, int resultCode, Intent data)
        {
            try
            {
                await PreencheListViewPecas();
            }
            catch (Exception ex)
            {
                DCUtils.MostraMensagem((object)("Erro: " + ex.Message), global::com.pelnedex.crm.arquitetura.cm.geral.DCMessagePosition.DCMessagePosition_Bottom);
            }
            base.OnActivityResult(requestCode, resultCode, data);
        }

        /// <summary>
        /// The event's int value is not used; any event just reloads the list.
        /// </summary>
        public async Task onEvent(int data)
        {
            await PreencheListViewPecas();
        }
    }
}
