using Android.App;
using Android.Content;
using Android.OS;
using Android.Views;
using Android.Widget;
using com.pelnedex.crm.activities.execucaodeservicos;
using com.pelnedex.crm.adapters.ExecucaoDeServicos;
using com.pelnedex.crm.fragments;
using com.pelnedex.crm.utils;
using com.pelnedex.crm.utils.componentes;
using CRM.Entidades.entidades;
using CRM.Regras.regras;
using System.Collections.Generic;

namespace com.pelnedex.crm.com.pelnedex.crm.fragments.solicitacaodeservicos
{
    /// <summary>
    /// Tab listing the services of one service request; the list is reloaded from the rules layer
    /// each time the tab resumes.
    /// </summary>
    public class ServicoFragment : CRMFragment
    {
        
        View view;
        
        private long IDSolicitacao;

        public IMenu iMenu
        {
            get
            {
                return SolicitacaoDeServicosPrincipalActivity.iMenu;
            }
        }
        private ListView ovLV_Servicos;

        List<SSServico> Servicos = new List<SSServico>();

        private SolicitacaoDeServicosPrincipalActivity activity
        {
            get
            {
                return (SolicitacaoDeServicosPrincipalActivity)this.newActivity;
            }
        }
        private LinearLayout ExecucaoDeServicos_ovLinearLayout_empty
        {
            get
            {
                return view.FindViewById<LinearLayout>(Resource.Id.ExecucaoDeServicos_ovLinearLayout_empty);
            }
        }


        

        public ServicoFragment()
        {
        }

        public ServicoFragment(long IDSolicitacao)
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
            {
                this.IDSolicitacao = this.Arguments.GetLong("IDSolicitacao");
            }

            // This fragment contributes no menu items.
            this.HasOptionsMenu = false;
            this.SetMenuVisibility(false);

        }
        private void OvLV_Servicos_ItemClick(object sender, AdapterView.ItemClickEventArgs e)
        {
            // e.Position indexes the adapter built from Servicos in AtualizaAdapter.
            var servico = e.Parent.GetItemAtPosition(e.Position).Cast<SSServico>();

            var intent = new Intent(this.activity, typeof(ExecucaoDeServicosSSServicoActivity));
            // Both extras are sent as strings. Situacao must have a value here, because .Value
            // throws when it is null.
            intent.PutExtra("idssservico", servico.IDSSServico.ToString());
            intent.PutExtra("Situacao", ((int)this.activity.Situacao.Value).ToString());
            StartActivityForResult(intent, 0);

        }

        public override View OnCreateView(LayoutInflater inflater, ViewGroup container,Bundle savedInstanceState)
        {
            view = inflater.Inflate(Resource.Layout.ssservico_include, container, false);

            this.ovLV_Servicos = view.FindViewById<ListView>(Resource.Id.ovLV_Servicos);
            this.ovLV_Servicos.ItemClick += OvLV_Servicos_ItemClick;

            return view;
        }

        public async System.Threading.Tasks.Task AtualizaAdapter()
        {
            var bo = new SSServicoBO(null, null);
            this.Servicos = await bo.GetByListAsync(this.IDSolicitacao,true);
            // The adapter is rebuilt on every refresh. The empty-state layout is shown only when
            // the list has no items.
            this.ovLV_Servicos.Adapter = new SSServicoAdapter(this.activity, this.Servicos);

            if(this.ovLV_Servicos.Adapter.Count > 0)
            {
                this.ExecucaoDeServicos_ovLinearLayout_empty.Visibility = Android.Views.ViewStates.Gone;
            }
            else
            {
                this.ExecucaoDeServicos_ovLinearLayout_empty.Visibility = Android.Views.ViewStates.Visible;
            }
        }


        public override async void OnResume()
        {
            base.OnResume();

            // The progress dialog is dismissed in finally so it also closes when loading fails;
            // the error text is shown instead.
            TransparentProgressDialog _tpd = new TransparentProgressDialog(activity, 2131165882);
            _tpd.Show();
            try
            {
                await AtualizaAdapter();

            }
            catch (System.Exception ex)
            {
                DroidUtils.MostraMensagem(ex.Message, GravityFlags.Center);
            }
            finally
            {
                _tpd.Dismiss();
            }
        }

        public override async void OnActivityResult(int requestCode, int resultCode, Intent data)
        {

            // The list is reloaded first so the request fragment receives the list as changed by
            // the service screen, then redraws its own service list.
            try
            {
                await AtualizaAdapter();
                this.activity.solicitacaoFragment.Solicitacao.SSServicoLista = this.Servicos;
                this.activity.solicitacaoFragment.PreencheListViewServicos();
            }
            catch (System.Exception ex)
            {
                DroidUtils.MostraMensagem(ex.Message, GravityFlags.Center);
            }
            base.OnActivityResult(requestCode, resultCode, data);
        }

        

    }
}
