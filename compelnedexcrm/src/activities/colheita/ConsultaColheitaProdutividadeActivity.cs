/*
 * Lists the productivity records of one harvest and lets the user open, edit or add them through
 * ColheitaProdutividadeActivity. When the screen is started with NovaColheita set, OnCreate loads
 * origination entries for the crop season and property. ListarDados saves those entries as records
 * of this harvest only when the harvest has none yet, then rereads and binds the stored list.
 * Returning from the edit screen clears the pending entries and relists, so seeding happens at
 * most once per opening of the screen. Both lists are static, so every instance of this screen
 * shares them.
 */
using System.Collections.Generic;
using System.Linq;
using Android.App;
using Android.OS;
using Android.Views;
using Android.Widget;
using com.pelnedex.crm.adapters.colheita;
using com.pelnedex.crm.arquitetura.cm.geral;
using com.pelnedex.crm.arquitetura.regras.atendimento;
using com.pelnedex.crm.utils;
using CRM.DAO;
using CRM.Entidades.entidades;
using CRM.Regras.regras;
using Android.Net;
using Android.Content;
using Drarator.Commom;

namespace com.pelnedex.crm.activities.colheita
{
    [Activity(Label = "ConsultaColheitaProdutividadeActivity", ConfigurationChanges = global::Android.Content.PM.ConfigChanges.Orientation | global::Android.Content.PM.ConfigChanges.ScreenSize)]
    public class ConsultaColheitaProdutividadeActivity : CRMActivity
    {
        ColheitaProdutividadeAdapter adapter;
        public static List<ColheitaProdutividade> ColheitaProdutividadeList { get; set; } = new List<ColheitaProdutividade>();
        public static List<ColheitaProdutividade> ColheitaProdutividadeByOriginacaoList { get; set; } = new List<ColheitaProdutividade>();
        private ListView ovLV_Produtividade => FindViewById<ListView>(Resource.Id.ovLV_Produtividade);
        private LinearLayout ovEmptyMessage => FindViewById<LinearLayout>(Resource.Id.ovEmptyMessage);
        private long IDColheita;
        private long IDSafra;
        private long IDPropriedade;
        private long IDAtendimento;
        /// <summary>
        /// Evaluated once, when the instance is constructed, from the attendance held in
        /// RegraAtendimento.atendimento; it decides whether the add action appears in the menu.
        /// </summary>
        private bool permiteEditarAtendimentoRetroativo = RegraAtendimento.PermiteEditarAtendimentoRetroativo(RegraAtendimento.atendimento);
        private Android.Net.Uri contentUri;

        public ConsultaColheitaProdutividadeActivity() : base(TZ.TXT_PRODUTIVIDADE())
        {
        }
        protected override void OnCreate(Bundle bundle)
        {
            base.OnCreate(bundle);

            if (this.FechandoActivity())
                return;

            SetContentView(Resource.Layout.activity_consultacolheitaproducao);

            // A missing extra becomes -1, and nothing here rejects it, so an id of -1 goes
            // straight into the queries below.
            IDColheita = Intent.GetLongExtra("IDColheita", -1);
            IDSafra = Intent.GetLongExtra("IDSafra", -1);
            IDPropriedade = Intent.GetLongExtra("IDPropriedade", -1);
            IDAtendimento = Intent.GetLongExtra("IDAtendimento", -1);

            bool vstNovaColheita = Intent.GetBooleanExtra("NovaColheita", false);

            ovLV_Produtividade.ItemClick += OvLV_Produtividade_ItemClick;

            // Origination entries are only fetched for a new harvest; otherwise the seeding loop
            // in ListarDados has nothing to save.
            if (vstNovaColheita)
                ColheitaProdutividadeByOriginacaoList = new ColheitaProdutividadeBO().GetOriginacaoPorSafra(IDSafra, IDPropriedade);
            else
                ColheitaProdutividadeByOriginacaoList = new List<ColheitaProdutividade>();

            ListarDados();
        }

        private void ListarDados()
        {
            var vstColheitaProdutividadeExists = new ColheitaProdutividadeBO().GetListPorPlantioColheita(IDColheita);

            // Once the harvest has any stored record, the pending origination entries are dropped,
            // so seeding never adds to an existing set.
            if (vstColheitaProdutividadeExists.Count > 0)
                ColheitaProdutividadeByOriginacaoList = new List<ColheitaProdutividade>();

            foreach (var ColheitaProdutividade in ColheitaProdutividadeByOriginacaoList)
            {
                // Binds each entry to this harvest before it is saved; these are the objects held
                // in the static list, so they change there too.
                ColheitaProdutividade.IDPlantioColheita = IDColheita;

                // Saves an entry unless a stored record already has the same harvest and silo.
                if (!vstColheitaProdutividadeExists.Any(x => x.IDPlantioColheita == ColheitaProdutividade.IDPlantioColheita && x.IDSilo == ColheitaProdutividade.IDSilo))
                    new ColheitaProdutividadeBO().Salvar(ColheitaProdutividade);
            }

            // Rereads from storage so the list shows the saved records, including any just created
            // by the loop.
            ColheitaProdutividadeList = new ColheitaProdutividadeBO().GetListPorPlantioColheita(IDColheita);

            adapter = new ColheitaProdutividadeAdapter(this, ColheitaProdutividadeList);
            ovLV_Produtividade.Adapter = adapter;

            // Shows the empty-state panel instead of the list when no rows were bound.
            if (ovLV_Produtividade.Count > 0)
                ovEmptyMessage.Visibility = ViewStates.Gone;
            else
                ovEmptyMessage.Visibility = ViewStates.Visible;

        }

        private void OvLV_Produtividade_ItemClick(object sender, AdapterView.ItemClickEventArgs e)
        {
            ColheitaProdutividade vstColheitaProdutividade = e.Parent.GetItemAtPosition(e.Position).Cast<ColheitaProdutividade>();

            // Opens the edit screen for the tapped record, passing its id; the add action passes
            // only the harvest id.
            var intent = new Intent(this, typeof(ColheitaProdutividadeActivity));
            intent.PutExtra("IDColheita", IDColheita);
            intent.PutExtra("IDColheitaProdutividade", vstColheitaProdutividade.IDColheitaProdutividade);
            StartActivityForResult(intent, 0);
        }

        public override bool OnCreateOptionsMenu(IMenu menu)
        {
            if (this.FechandoActivity())
                return false;

            MenuInflater.Inflate(Resource.Menu.menu_consultacolheitaprodutividade, menu);
            menu.FindItem(Resource.Id.acaoNovaColheitaProdutividade).SetVisible(permiteEditarAtendimentoRetroativo);

            return base.OnCreateOptionsMenu(menu);
        }

        public override bool OnOptionsItemSelected(IMenuItem item)
        {
            if (item.ItemId == Resource.Id.acaoNovaColheitaProdutividade)
            {
                var intent = new Intent(this, typeof(ColheitaProdutividadeActivity));
                intent.PutExtra("IDColheita", IDColheita);
                StartActivityForResult(intent, 0);
            }

            return base.OnOptionsItemSelected(item);
        }

        protected override void OnActivityResult(int requestCode, Result resultCode, Intent data)
        {
            base.OnActivityResult(requestCode, resultCode, data);

            try
            {
                // The edit and add screens both use request code 0, so any return from them
                // relists, whatever the result code.
                if (requestCode == 0)
                {
                    // Clearing first keeps ListarDados from saving origination entries a second
                    // time.
                    ColheitaProdutividadeByOriginacaoList = new List<ColheitaProdutividade>();
                    ListarDados();
                }
            }
            catch (System.Exception ex)
            {
                // A failure while relisting is reported and shown to the user with the exception
                // message, and the screen stays open.
                DCUtils.EnviaInsights(ex);
                DCUtils.MostraMensagem(string.Empty, Resources.GetString(Resource.String.txtValidacaoDadosInvalidos) + System.Environment.NewLine + ex.Message, DCMessagePosition.Middle);
            }
        }

        protected override void OnDestroy()
        {
            base.OnDestroy();

            // Resets the shared list when the screen is destroyed; the origination list is left as
            // it is.
            ColheitaProdutividadeList = new List<ColheitaProdutividade>();
        }
    }
}
