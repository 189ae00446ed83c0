/*
 * Lists the plans of one partner for the service record shared in RegraAtendimento.atendimento,
 * and opens PlanoSafraActivity to add a plan or open a tapped one. The list is read from the
 * repository only when the shared record has none, then kept on that record and reused on every
 * refresh. Partner id and redirect flag arrive as string extras. On back with the redirect flag
 * set, the record is reloaded by IDAtendimento, given the kept list again and its dependents are
 * saved.
 */
using System;
using System.Linq;
using Android.App;
using Android.Content;
using Android.Content.PM;
using Android.OS;
using Android.Runtime;
using Android.Views;
using Android.Widget;
using com.pelnedex.crm.adapters.planosafra;
using com.pelnedex.crm.arquitetura.cm.geral;
using com.pelnedex.crm.arquitetura.regras.atendimento;
using com.pelnedex.crm.arquitetura.repository.atendimento;
using com.pelnedex.crm.arquitetura.repository.configuracao;
using com.pelnedex.crm.arquitetura.repository.parceiro;
using com.pelnedex.crm.arquitetura.repository.planodeinsumo;
using com.pelnedex.crm.domain.atendimento;
using com.pelnedex.crm.domain.planodeinsumo;
using com.pelnedex.crm.utils;
using Xamarin.Essentials;

namespace com.pelnedex.crm.activities.planosafra
{
    [Activity(Label = "ConsultaPlanoSafraActivity", ConfigurationChanges = ConfigChanges.ScreenLayout | ConfigChanges.ScreenSize)]
    public class ConsultaPlanoSafraActivity 
        : CRMActivity
    {
        private ListView LV_PlanoSafra => FindViewById<ListView>(Resource.Id.LV_PlanoSafra);
        private LinearLayout ovEmptyMessage => FindViewById<LinearLayout>(Resource.Id.ovEmptyMessage);

        private long idParceiro = 0;
        private string nomenclaturaParceiro => MobileContext.Instance.getNomenclaturaProdutor(GetString(Resource.String.parceiro));
        private bool RedirectParceiro;

        private ParceiroRepository parceiroDAO = ParceiroRepository.Instance;
        private PlanoDeInsumoRepository planoDeInsumoDAO = PlanoDeInsumoRepository.Instance;
        /// <summary>
        /// Evaluated once, when the instance is created, against whatever record is shared at that
        /// moment; it only controls whether the add item appears in the menu.
        /// </summary>
        private bool permiteEditarAtendimentoRetroativo = RegraAtendimento.PermiteEditarAtendimentoRetroativo(arquitetura.regras.atendimento.RegraAtendimento.atendimento);

        /// <summary>
        /// Static, so every instance shares it; it must hold the record's id before back is pressed
        /// with RedirectParceiro set, because that path reloads the record by it.
        /// </summary>
        public static long IDAtendimento = 0;

        Atendimento atendimento;
        public ConsultaPlanoSafraActivity() : base(Resource.Layout.toolbar_list_layout, "", true)  { }
        protected override void OnCreate(Bundle bundle)
        {
            base.OnCreate(bundle);
            // When FechandoActivity reports true, setup stops here, so no layout, extras or click
            // handler are set.
            if (FechandoActivity())
            {
                return;
            }
            SetContentView(Resource.Layout.consulta_plano_safra_layout);
            // Convert turns a missing extra (null) into 0 and false; a non-numeric or non-boolean
            // string throws a FormatException.
            idParceiro = Convert.ToInt64(Intent.GetStringExtra("idParceiro"));
            RedirectParceiro = Convert.ToBoolean(Intent.GetStringExtra("RedirectParceiro"));
            LV_PlanoSafra.ItemClick += LV_PlanoSafra_ItemClick;
            preencheLV();
        }

        public override bool OnCreateOptionsMenu(IMenu menu)
        {
            if (FechandoActivity())
            {
                return false;
            }
            var inflater = MenuInflater;
            inflater.Inflate(Resource.Menu.plano_safra_menu, menu);
            menu.FindItem(Resource.Id.incluirPlanoSafra).SetVisible(permiteEditarAtendimentoRetroativo);
            return base.OnCreateOptionsMenu(menu);
        }

        protected override void OnActivityResult(int requestCode, [GeneratedEnum] Result resultCode, Intent? data)
        {
            base.OnActivityResult(requestCode, resultCode, data);
            // Request code 0 matches the add flow started from the menu. The list is already
            // cached by then, so preencheLV only rebuilds the adapter from the shared list, not
            // from the repository.
            if (requestCode == 0 && resultCode == Result.Ok)
            {
                preencheLV();
            }
        }

        public override bool OnOptionsItemSelected(IMenuItem item)
        {
            switch (item.ItemId)
            {
                case Resource.Id.incluirPlanoSafra:
                    {
                        // A partner id with no match among the user's partners shows a message
                        // that uses the partner nomenclature, and the form is not opened.
                        if (parceiroDAO.findParceirosDoUsuario(idParceiro).Count == 0)
                        {
                            DCUtils.MostraMensagem(string.Empty, string.Format(GetString(Resource.String.mensagem_parceiro_vendedor_invalido), nomenclaturaParceiro));
                        }
                        else
                        {
                            var intent = new Intent(this, typeof(PlanoSafraActivity));
                            intent.PutExtra("idParceiro", idParceiro.ToString());
                            intent.PutExtra("editando", "false");
                            intent.PutExtra("RedirectParceiro", RedirectParceiro);
                            StartActivityForResult(intent, 0);
                        }
                        break;
                    }
                default:
                    {
                        break;
                    }
            }
            return base.OnOptionsItemSelected(item);
        }

        private void LV_PlanoSafra_ItemClick(object sender, AdapterView.ItemClickEventArgs e)
        {
            // A row that does not cast to a plan gives null and the tap is ignored.
            domain.planodeinsumo.PlanoDeInsumo plano = ObjectTypeHelper.Cast<domain.planodeinsumo.PlanoDeInsumo>(e.Parent.GetItemAtPosition(e.Position));
            if (plano == null)
            {
                return;
            }

            Intent intent = new Intent(this, typeof(PlanoSafraActivity));
            intent.PutExtra("idParceiro", idParceiro.ToString());
            intent.PutExtra("insert", "false");
            intent.PutExtra("editando", "true");
            intent.PutExtra("idPlanoDeInsumo", plano.idPlanoDeInsumo.ToString());
            var acao = "editar";
            // Falls back to "consultar" only when both hold: another user created the plan and the
            // setting is off, with "1" as its default. Example: creator 5, current user 7, setting
            // off gives "consultar"; creator 7 always gives "editar".
            if (!plano.IDUsuarioCadastro.Equals(CRM.DAO.Contexto.Instance.IDUsuario)
                 && !ConfiguracaoRepository.Instance.GetConfiguracaoBool(DCConfiguracao.PLANOSAFRA_PERMITIRALTERACAOPLANOSAFRAOUTROUSUARIO, "1"))
            {
                acao = "consultar";
            }
            intent.PutExtra("acao", acao);


            DroidUtils.AbreActivity(intent);

        }
        private void preencheLV()
        {
            // The repository is queried only when the shared record has no list yet, so later
            // calls reuse whatever that list holds.
            if (RegraAtendimento.atendimento.listPlanoDeInsumo == null)
            {
                RegraAtendimento.atendimento.listPlanoDeInsumo = planoDeInsumoDAO.findPlanoDeInsumoDoParceiro(-1, idParceiro);
            }
            // Cleared first so the empty case leaves no old rows on screen.
            LV_PlanoSafra.Adapter = null;
            if (RegraAtendimento.atendimento.listPlanoDeInsumo.Count > 0)
            {
                ovEmptyMessage.Visibility = ViewStates.Gone;
                // Plans marked excluido are filtered out of the adapter, but the shared list
                // itself keeps them.
                LV_PlanoSafra.Adapter = new PlanoSafraAdapter(this, RegraAtendimento.atendimento.listPlanoDeInsumo.Where(s => !s.excluido).ToList());
            }
            else
            {
                ovEmptyMessage.Visibility = ViewStates.Visible;
            }
        }

        public override void OnBackPressed()
        {
            base.OnBackPressed();
            if (RedirectParceiro)
            {
                // GetPorID replaces the shared record, so the list is kept first and put back on
                // the new object. Without this, the plans held in memory would not reach
                // SalvarOuAtualizarDependentes.
                var lista = RegraAtendimento.atendimento.listPlanoDeInsumo;
                RegraAtendimento.atendimento = AtendimentoRepository.Instance.GetPorID(IDAtendimento);
                RegraAtendimento.atendimento.listPlanoDeInsumo = lista;
                RegraAtendimento.origemTelaDeParceiro = true;
                RegraAtendimento.SalvarOuAtualizarDependentes();
            }
        }
    }
}
