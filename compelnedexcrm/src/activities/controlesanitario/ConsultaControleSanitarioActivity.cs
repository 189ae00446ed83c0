/*
 * Lists the sanitary-control records of the current atendimento's partner, split by a radio group
 * into pending and applied ones. OnCreate loads the records into the shared
 * RegraAtendimento.atendimento.listControleSanitario, leaving out those that require milk analysis
 * when the partner has none for the current year. It then checks the pending button, which fires
 * the handler that binds the adapter. Tapping a row or the add-new menu item opens
 * ControleSanitarioRebanhoActivity, and an Ok result reloads the shared list before the adapter is
 * rebuilt from whichever filter is checked. Back press does not set an Ok result while any
 * mandatory record is still pending.
 */
using System;
using System.Linq;
using Android.App;
using Android.Content;
using Android.OS;
using Android.Views;
using Android.Widget;
using com.pelnedex.crm.adapters.controlesanitario;
using com.pelnedex.crm.arquitetura.cm.geral;
using com.pelnedex.crm.arquitetura.regras.atendimento;
using com.pelnedex.crm.arquitetura.repository.controlesanitario;
using com.pelnedex.crm.arquitetura.repository.leite;
using com.pelnedex.crm.domain.controlesanitario;
using com.pelnedex.crm.utils;

namespace com.pelnedex.crm.activities.controlesanitario
{
    [Activity(Label = "ConsultaControleSanitarioActivity", ConfigurationChanges = Android.Content.PM.ConfigChanges.Orientation | Android.Content.PM.ConfigChanges.ScreenSize)]

    public class ConsultaControleSanitarioActivity : CRMActivity
    {
        private RadioGroup ovRG_ControleSanitarios { get { return FindViewById<RadioGroup>(Resource.Id.ovRG_ControleSanitarios); } }
        private RadioButton ovRG_Pendente { get { return FindViewById<RadioButton>(Resource.Id.ovRG_Pendente); } }
        private ListView ovLV_ControleSanitarios { get { return FindViewById<ListView>(Resource.Id.ovLV_ControleSanitarios); } }

        private LinearLayout ovEmpty { get { return FindViewById<LinearLayout>(Resource.Id.ovEmpty); } }

        private ControleSanitarioRebanhoRepository ControleSanitarioRebanhoDAO = ControleSanitarioRebanhoRepository.Instance;
        private AnaliseLeiteRepository _analiseLeiteDAO = AnaliseLeiteRepository.Instance;
        /// <summary>
        /// Evaluated once, when the activity is constructed, from the atendimento current at that
        /// moment; it only decides whether the add-new menu item is visible.
        /// </summary>
        private bool permiteEditarAtendimentoRetroativo = RegraAtendimento.PermiteEditarAtendimentoRetroativo(RegraAtendimento.atendimento);

        public ConsultaControleSanitarioActivity() : base(Resource.Layout.fcm_controle_sanitario_rebanho, "", _habilitaMenu: true, _habilitaFotos: false)
        {
        }

        protected override void OnCreate(Bundle savedInstanceState)
        {
            try
            {
                base.OnCreate(savedInstanceState);

                if (FechandoActivity())
                    return;

                // Each view property above calls FindViewById on every access, so after this call
                // they find the controls of dcs_list_view.
                this.SetContentView(Resource.Layout.dcs_list_view);
                ovLV_ControleSanitarios.ItemClick += ovLV_ControleSanitarios_ItemClick;
                // The handler is attached before ovRG_Pendente is checked below, so that checking
                // it builds the first adapter.
                ovRG_ControleSanitarios.CheckedChange += ovRG_ControleSanitarios_CheckedChange;

                var isPossuiAnalise = _analiseLeiteDAO.PossuiAnalisePorParceiroParaoAnoAtual(RegraAtendimento.atendimento.idParceiro);

                // The result is stored on the shared atendimento rather than in a field, so the
                // filters, the back-press check and the reload after a result all read the same
                // list. Without a current-year milk analysis, records with RequerAnaliseLeite are
                // dropped: for example, 5 records of which 2 require analysis leave 3.
                RegraAtendimento.atendimento.listControleSanitario = !isPossuiAnalise
               ? ControleSanitarioRebanhoDAO.GetControleSanitarioRebanhoPorParceiro(RegraAtendimento.atendimento.idParceiro).ToList().Where(C => !C.RequerAnaliseLeite).ToList()
               : ControleSanitarioRebanhoDAO.GetControleSanitarioRebanhoPorParceiro(RegraAtendimento.atendimento.idParceiro).ToList();

                // Checking a button of the group raises CheckedChange, which fills the list with
                // the pending records and sets the empty-state panel.
                ovRG_Pendente.Checked = true;

            }
            catch (Exception ex)
            {
                DCUtils.EnviaInsights(ex);

                DCUtils.MostraMensagem(string.Empty, "ex.Message: " + ex.Message, DCMessagePosition.Bottom);
            }
        }

        private void ovLV_ControleSanitarios_ItemClick(object sender, AdapterView.ItemClickEventArgs e)
        {
            try
            {
                // The row object comes from the adapter bound in the CheckedChange handler, so it
                // is one of the records of the currently checked filter.
                ControleSanitarioRebanho item = ObjectTypeHelper.Cast<ControleSanitarioRebanho>(e.Parent.GetItemAtPosition(e.Position));

                Intent intent = new Intent(this, typeof(ControleSanitarioRebanhoActivity));
                // An id of -1 leaves the IDControleSanitarioRebanho extra out, so the opened
                // screen gets only IDControleSanitario and IDVinculoImobiliario. All ids travel as
                // strings.
                if (item.IDControleSanitarioRebanho != -1)
                {
                    intent.PutExtra("IDControleSanitarioRebanho", item.IDControleSanitarioRebanho.ToString());
                }
                intent.PutExtra("IDControleSanitario", item.IDControleSanitario.ToString());
                intent.PutExtra("IDVinculoImobiliario", item.IDVinculoImobiliario.ToString());
                DroidUtils.AbreActivity(intent);


            }
            catch (Exception ex)
            {
                DCUtils.EnviaInsights(ex);

                DCUtils.MostraMensagem(string.Empty, "ex.Message: " + ex.Message, DCMessagePosition.Bottom);
            }
        }

        private void ovRG_ControleSanitarios_CheckedChange(object sender, RadioGroup.CheckedChangeEventArgs e)
        {
            try
            {
                if (e.CheckedId == Resource.Id.ovRG_Aplicado)
                {
                    // The applied filter keeps records with Pendente false. Any other checked id,
                    // including the pending button, falls through to the pending filter.
                    ovLV_ControleSanitarios.Adapter = new ControleSanitarioAdapter(this, RegraAtendimento.atendimento.listControleSanitario.Where(s => !s.Pendente).ToList());
                }
                else
                {
                    ovLV_ControleSanitarios.Adapter = new ControleSanitarioAdapter(this, RegraAtendimento.atendimento.listControleSanitario.Where(s => s.Pendente).ToList());
                }

                // The empty-state panel is shown only when an adapter is set and holds zero rows.
                // With 3 rows, or with no adapter, it is hidden.
                ovEmpty.Visibility = ovLV_ControleSanitarios.Adapter == null || ovLV_ControleSanitarios.Adapter.Count > 0 ? ViewStates.Gone : ViewStates.Visible;

            }
            catch (Exception ex)
            {
                DCUtils.EnviaInsights(ex);

                DCUtils.MostraMensagem(string.Empty, "ex.Message: " + ex.Message, DCMessagePosition.Bottom);
            }

        }

        public override void OnBackPressed()
        {
            try
            {
                // When any record is both pending and mandatory, a message is shown and no result
                // is set. Otherwise Ok is set, and Canceled is set if the check throws. The base
                // back-press handler runs in every case through finally.
                if (RegraAtendimento.atendimento.listControleSanitario.Any(s => s.Pendente && s.Obrigatorio))
                {
                    DCUtils.MostraMensagem(string.Empty, Resource.String.frm_controle_sanitario_rebanho_mensagem_va_aplicar_exame_obrigatorio, DCMessagePosition.Bottom);
                }
                else
                {
                    SetResult(Result.Ok);
                }
            }
            catch (Exception)
            {
                SetResult(Result.Canceled);
            }
            finally { base.OnBackPressed(); }
        }


        protected override void OnActivityResult(int requestCode, Result resultCode, Intent data)
        {
            base.OnActivityResult(requestCode, resultCode, data);

            if (resultCode == Result.Ok)
            {
                // After an Ok result the list is reloaded with the same milk-analysis filter used in
                // OnCreate.
                var isPossuiAnalise = _analiseLeiteDAO.PossuiAnalisePorParceiroParaoAnoAtual(RegraAtendimento.atendimento.idParceiro);
                RegraAtendimento.atendimento.listControleSanitario = ControleSanitarioRebanhoDAO.GetControleSanitarioRebanhoPorParceiro(RegraAtendimento.atendimento.idParceiro).ToList().Where(C => isPossuiAnalise || !C.RequerAnaliseLeite).ToList();
            }

            // Runs whatever the result code is, and passes the id of the currently checked button,
            // so the adapter is rebuilt with the filter the user last chose.
            this.ovRG_ControleSanitarios_CheckedChange(ovLV_ControleSanitarios, new RadioGroup.CheckedChangeEventArgs(ovRG_ControleSanitarios.CheckedRadioButtonId));
        }


        public override bool OnCreateOptionsMenu(IMenu menu)
        {
            // verifica se deve ou nao fechar a activity atual
            if (FechandoActivity())
                return false;

            // forca exibicao dos itens do menu de opcoes
            MenuInflater.Inflate(Resource.Menu.dcs_list, menu);
            // The add-new item is visible only when the retroactive-edit rule, computed at
            // construction, allows it.
            menu.FindItem(Resource.Id.menuAddNovo).SetVisible(permiteEditarAtendimentoRetroativo);
            return base.OnCreateOptionsMenu(menu);
        }

        // clicou em um item do menu de opcoes
        public override bool OnOptionsItemSelected(IMenuItem item)
        {
            switch (item.ItemId)
            {
                case Resource.Id.menuAddNovo:
                    // The screen is opened without extras, so it receives no record ids.
                    DroidUtils.AbreActivity(new Intent(this, typeof(ControleSanitarioRebanhoActivity)));
                    break;
            }

            return base.OnOptionsItemSelected(item);
        }
    }
}
