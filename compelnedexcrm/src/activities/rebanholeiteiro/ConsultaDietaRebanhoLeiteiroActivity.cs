/*
 * Lists the dairy-herd diets recorded for one inspection and one subject, which is a herd
 * category, a lactating group or a single animal, depending on which id arrives in the launching
 * Intent. OnCreate parses the string extras into nullable ids. PreencheTela uses those ids to
 * choose a repository query and a title, then binds the results to the list. The Add item forwards
 * the same ids to DietaRebanhoLeiteiroActivity, tapping a row opens that editor for the row, and
 * the Repeat item re-saves the checked diets under a year chosen in a dialog; an Ok result reloads
 * the list through PreencheTela.
 */
using System;
using System.Collections.Generic;
using Android.App;
using Android.Content;
using Android.Runtime;
using Android.Widget;
using Android.OS;
using com.pelnedex.crm.arquitetura.cm.geral;
using com.pelnedex.crm.utils;
using com.pelnedex.crm.domain.rebanholeiteiro;
using com.pelnedex.crm.adapters.rebanholeiteiro;
using CRM.DAO;
using com.pelnedex.crm.arquitetura.regras.atendimento;
using com.pelnedex.crm.domain.parceiro;
using com.pelnedex.crm.arquitetura.repository.rebanholeiteiro;
using Android.Views;

namespace com.pelnedex.crm.activities.rebanholeiteiro
{
    [Activity(Label = "ConsultaDietaRebanhoLeiteiroActivity", ConfigurationChanges = global::Android.Content.PM.ConfigChanges.ScreenSize | global::Android.Content.PM.ConfigChanges.Orientation | global::Android.Content.PM.ConfigChanges.KeyboardHidden)]
    public class ConsultaDietaRebanhoLeiteiroActivity : CRMActivity
    {
        /// <summary>
        /// Null until OnCreate reads it; every listing query in PreencheTela calls .Value on it, so
        /// the screen needs it present to list anything.
        /// </summary>
        long? IDVistoriaRebanhoLeiteiro;

        List<DietaRebanhoLeiteiro> listDietaRebanhoLeiteiro;
        long? IDRebanhoLeiteiro;
        long? IDRebanhoLactantes;
        long? IDAnimalRebanhoLeiteiro;

        /// <summary>
        /// Expression-bodied, so each access reads the repository's shared Instance instead of
        /// holding a reference in the activity.
        /// </summary>
        private DietaRebanhoLeiteiroRepository dietaRebanhoLeiteiroDAO => DietaRebanhoLeiteiroRepository.Instance;
        private RebanhoLeiteiroRepository rebanhoLeiteiroDAO => RebanhoLeiteiroRepository.Instance;
        private RebanhoLactantesRepository rebanhoLactantesDAO => RebanhoLactantesRepository.Instance;
        private AnimalRebanhoLeiteiroRepository animalRebanhoLeiteiroDAO => AnimalRebanhoLeiteiroRepository.Instance;

        /// <summary>
        /// Each access runs FindViewById, so these are only usable after SetContentView has run in
        /// OnCreate.
        /// </summary>
        TextView ovTXT_Titulo => FindViewById<TextView>(Resource.Id.ovTXT_Titulo);
        ListView ovLV_DietaRebanhoLeiteiro => FindViewById<ListView>(Resource.Id.ovLV_DietaRebanhoLeiteiro);
        LinearLayout ovLL_Vazio => FindViewById<LinearLayout>(Resource.Id.ovLL_Vazio);

        /// <summary>
        /// Evaluated once when the activity object is constructed, from
        /// RegraAtendimento.atendimento at that moment; it later decides whether the Add and Repeat
        /// menu items are visible.
        /// </summary>
        bool permiteEditarAtendimentoRetroativo = RegraAtendimento.PermiteEditarAtendimentoRetroativo(RegraAtendimento.atendimento);

        public ConsultaDietaRebanhoLeiteiroActivity() : base(2131558895, "", false, false) { }

        protected override void OnCreate(Bundle bundle)
        {
            try
            {
                base.OnCreate(bundle);
                // When FechandoActivity reports true, the method stops before reading any extras
                // or inflating the layout.
                if (FechandoActivity())
                {
                    return;
                }
                // Each id is first reset to null and is only set when its extra is non-empty text;
                // a non-numeric value makes Convert.ToInt64 throw, which lands in the catch block
                // below.
                IDVistoriaRebanhoLeiteiro = null;
                if (!String.IsNullOrEmpty(Intent.GetStringExtra("IDVistoriaRebanhoLeiteiro")))
                    IDVistoriaRebanhoLeiteiro = Convert.ToInt64(Intent.GetStringExtra("IDVistoriaRebanhoLeiteiro"));
                IDRebanhoLeiteiro = null;
                if (!String.IsNullOrEmpty(Intent.GetStringExtra("IDRebanhoLeiteiro")))
                    IDRebanhoLeiteiro = Convert.ToInt64(Intent.GetStringExtra("IDRebanhoLeiteiro"));
                IDRebanhoLactantes = null;
                if (!String.IsNullOrEmpty(Intent.GetStringExtra("IDRebanhoLactantes")))
                    IDRebanhoLactantes = Convert.ToInt64(Intent.GetStringExtra("IDRebanhoLactantes"));
                IDAnimalRebanhoLeiteiro = null;
                if (!String.IsNullOrEmpty(Intent.GetStringExtra("IDAnimalRebanhoLeiteiro")))
                    IDAnimalRebanhoLeiteiro = Convert.ToInt64(Intent.GetStringExtra("IDAnimalRebanhoLeiteiro"));

                // The layout must be in place before the view properties are used and before
                // PreencheTela binds the list.
                SetContentView(Resource.Layout.consulta_dieta_rebanho_leiteiro_activity);
                ovLV_DietaRebanhoLeiteiro.ItemClick += ovLV_DietaRebanhoLeiteiro_ItemClick;
                PreencheTela();
            }
            catch (Exception ex)
            {
                // A failure anywhere during start-up is sent to EnviaInsights and shown as a
                // bottom message with the exception text, and the activity stays open.
                DCUtils.EnviaInsights(ex);
                DCUtils.MostraMensagem(string.Empty, "ex.Message: " + ex.Message, DCMessagePosition.Bottom);
            }
        }

        public override bool OnCreateOptionsMenu(IMenu menu)
        {
            if (FechandoActivity())
            {
                return false;
            }
            this.MenuInflater.Inflate(Resource.Menu.consulta_dieta_rebanho_leiteiro_menu, menu);
            // Both editing actions follow the same retroactive-edit flag, so they are shown or
            // hidden together.
            menu.FindItem(Resource.Id.menu_adicionar).SetVisible(permiteEditarAtendimentoRetroativo);
            menu.FindItem(Resource.Id.menu_repetir).SetVisible(permiteEditarAtendimentoRetroativo);
            return base.OnCreateOptionsMenu(menu);
        }

        public override bool OnOptionsItemSelected(IMenuItem item)
        {
            switch (item.ItemId)
            {
                case Resource.Id.menu_adicionar:
                    Intent it1 = new Intent(this, typeof(DietaRebanhoLeiteiroActivity));

                    // Only ids that are present are forwarded, so the editor receives the same
                    // context this list was opened with.
                    if (IDVistoriaRebanhoLeiteiro.HasValue)
                    {
                        it1.PutExtra("IDVistoriaRebanhoLeiteiro", IDVistoriaRebanhoLeiteiro.Value.ToString());
                    }
                    if (IDRebanhoLeiteiro.HasValue)
                    {
                        it1.PutExtra("IDRebanhoLeiteiro", IDRebanhoLeiteiro.Value.ToString());
                    }
                    if (IDRebanhoLactantes.HasValue)
                    {
                        it1.PutExtra("IDRebanhoLactantes", IDRebanhoLactantes.Value.ToString());
                    }
                    if (IDAnimalRebanhoLeiteiro.HasValue)
                    {
                        it1.PutExtra("IDAnimalRebanhoLeiteiro", IDAnimalRebanhoLeiteiro.Value.ToString());
                    }

                    DroidUtils.AbreActivity(it1);
                    break;
                case Resource.Id.menu_repetir:
                    // The cast assumes the adapter is the DietaRebanhoLeiteiroAdapter that
                    // PreencheTela assigns.
                    List<DietaRebanhoLeiteiro> selecionados = ((DietaRebanhoLeiteiroAdapter)ovLV_DietaRebanhoLeiteiro.Adapter).GetCheckedItems();
                    // With nothing checked, only a message is shown and no dialog opens.
                    if (selecionados.Count == 0)
                    {
                        DCUtils.MostraMensagem(Resource.String.informacao, "Selecione pelo menos uma Dieta para Repetir.", DCMessagePosition.Bottom);
                        break;
                    }
                    AlertDialog.Builder alert = new AlertDialog.Builder(this);
                    alert.SetTitle(Resource.String.informacao);
                    alert.SetMessage("Ano");
                    // The picker spans five years on either side of the current year and starts on
                    // the next one: a current year of N offers N-5 through N+5 with N+1
                    // preselected.
                    int AnoAtual = Contexto.Instance.DataHoraAtual.Year;
                    var input = new NumberPicker(this);
                    input.MinValue = AnoAtual - 5;
                    input.MaxValue = AnoAtual + 5;
                    input.Value = AnoAtual + 1;
                    alert.SetView(input);
                    // Confirming disables Cancel first and then copies every checked diet into the
                    // chosen year.
                    alert.SetPositiveButton(Resource.String.salvar, (sender, args) =>
                    {
                        (sender as AlertDialog).GetButton((int)DialogButtonType.Negative).Enabled = false;
                        int Ano = input.Value;

                        // The dialog's click handler already runs on the UI thread, so this block
                        // runs at once: all saves and the refresh finish before the dialog is
                        // dismissed.
                        RunOnUiThread(() =>
                        {
                            foreach (DietaRebanhoLeiteiro DietaRebanhoLeiteiro in selecionados)
                            {
                                // The id is set to -1, the same value the row-click handler treats
                                // as having no stored id, and the year is replaced before each
                                // diet is passed to Salvar.
                                DietaRebanhoLeiteiro.IDDietaRebanhoLeiteiro = -1;
                                DietaRebanhoLeiteiro.Ano = Ano;

                                dietaRebanhoLeiteiroDAO.Salvar(DietaRebanhoLeiteiro);
                            }

                            // Rebuilds the list from the repository after all the selected diets
                            // have been saved.
                            PreencheTela();
                        });

                        (sender as AlertDialog).Dismiss();
                        alert = null;
                    });
                    // Cancel disables the Save button and closes the dialog without saving
                    // anything.
                    alert.SetNegativeButton(Resource.String.cancelar, (sender, args) =>
                    {
                        (sender as AlertDialog).GetButton((int)DialogButtonType.Positive).Enabled = false;
                        (sender as AlertDialog).Dismiss();
                        alert = null;
                    });

                    alert.Create().Show();

                    break;
            }
            // The base handler is called for every item, including the two that were handled
            // above.
            return base.OnOptionsItemSelected(item);
        }

        private void PreencheTela()
        {
            // The title stays empty, and the list stays empty, when none of the three subject ids
            // is set.
            string Descricao = "";

            listDietaRebanhoLeiteiro = new List<DietaRebanhoLeiteiro>();

            if (IDRebanhoLeiteiro.HasValue)
            {
                Descricao = rebanhoLeiteiroDAO.GetPorID(IDRebanhoLeiteiro.Value).Descricao_CategoriaAnimal.ToUpper();

                listDietaRebanhoLeiteiro = dietaRebanhoLeiteiroDAO.findDietasRebanhoLeiteiro(IDVistoriaRebanhoLeiteiro.Value, IDRebanhoLeiteiro.Value, null, null);
            }
            // Checked independently of the herd case, so when an animal id is also present, its
            // title and list replace the herd's; the lactating group is used only when no animal
            // id is given.
            if (IDAnimalRebanhoLeiteiro.HasValue)
            {
                Descricao = animalRebanhoLeiteiroDAO.GetPorID(IDAnimalRebanhoLeiteiro.Value).Descricao.ToUpper();
                listDietaRebanhoLeiteiro = dietaRebanhoLeiteiroDAO.findDietasRebanhoLeiteiro(IDVistoriaRebanhoLeiteiro.Value, null, null, IDAnimalRebanhoLeiteiro.Value);
            }
            else if (IDRebanhoLactantes.HasValue)
            {
                Descricao = rebanhoLactantesDAO.GetPorID(IDRebanhoLactantes.Value).Descricao.ToUpper();
                listDietaRebanhoLeiteiro = dietaRebanhoLeiteiroDAO.findDietasRebanhoLeiteiro(IDVistoriaRebanhoLeiteiro.Value, null, IDRebanhoLactantes.Value, null);
            }
            
            ovTXT_Titulo.Text = Descricao;

            // The adapter is built on the calling thread, and only the view updates are posted to
            // the UI thread.
            IListAdapter adapter = new DietaRebanhoLeiteiroAdapter(this, listDietaRebanhoLeiteiro);
            RunOnUiThread(() =>
            {
                ovLV_DietaRebanhoLeiteiro.Adapter = adapter;

                // The placeholder shows only when an adapter exists and holds zero rows; the list
                // is then given the opposite state, so exactly one of the two is visible.
                ovLL_Vazio.Visibility = (ovLV_DietaRebanhoLeiteiro.Adapter == null || ovLV_DietaRebanhoLeiteiro.Adapter.Count > 0) ? ViewStates.Gone : ViewStates.Visible;
                ovLV_DietaRebanhoLeiteiro.Visibility = (ovLL_Vazio.Visibility == ViewStates.Gone) ? ViewStates.Visible : ViewStates.Gone;
            });
        }

        protected override void OnActivityResult(int requestCode, [GeneratedEnum] Result resultCode, Intent data)
        {
            // Only an Ok result triggers a reload; any other result leaves the current list as it
            // is.
            if (resultCode == Result.Ok)
            {
                PreencheTela();
            }
            base.OnActivityResult(requestCode, resultCode, data);
        }

        void ovLV_DietaRebanhoLeiteiro_ItemClick(object sender, AdapterView.ItemClickEventArgs e)
        {
            try
            {
                DietaRebanhoLeiteiro _DietaRebanhoLeiteiro = e.Parent.GetItemAtPosition(e.Position).Cast<DietaRebanhoLeiteiro>();

                Intent it1 = new Intent(this, typeof(DietaRebanhoLeiteiroActivity));
                // Only a real id is forwarded, and rows holding -1 open the editor with no id; the
                // screen's vistoria and subject ids are not added on this path, unlike the Add
                // menu path.
                if (_DietaRebanhoLeiteiro.IDDietaRebanhoLeiteiro != -1)
                {
                    it1.PutExtra("IDDietaRebanhoLeiteiro", _DietaRebanhoLeiteiro.IDDietaRebanhoLeiteiro.ToString());
                }

                DroidUtils.AbreActivity(it1);
            }
            catch (Exception ex)
            {
                // Errors while opening the editor are reported and shown in the same way as in
                // OnCreate.
                DCUtils.EnviaInsights(ex);
                DCUtils.MostraMensagem(string.Empty, "ex.Message: " + ex.Message, DCMessagePosition.Bottom);
            }
        }
    }
}
