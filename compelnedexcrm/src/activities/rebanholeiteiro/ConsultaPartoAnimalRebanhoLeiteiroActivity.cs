/*
 * Lists the calving records of one dairy animal, whose id arrives as a string extra, and lets the
 * user open existing records or add new ones in PartoAnimalRebanhoLeiteiroActivity. OnCreate
 * parses the id, inflates the layout and calls PreencheTela, which queries the repository by that
 * animal and binds the results to the list. The same method reloads the list after an Ok result.
 * Both the Add menu item and a row tap pass the animal id on to the editor.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using Android.App;
using Android.Content;
using Android.Runtime;
using Android.Widget;
using Android.OS;
using com.pelnedex.crm.arquitetura.cm.geral;
using com.pelnedex.crm.utils;
using com.pelnedex.crm.domain.rebanholeiteiro;
using com.pelnedex.crm.adapters.rebanholeiteiro;
using com.pelnedex.crm.arquitetura.regras.atendimento;
using com.pelnedex.crm.domain.parceiro;
using com.pelnedex.crm.arquitetura.repository.rebanholeiteiro;
using Android.Views;

namespace com.pelnedex.crm.activities.rebanholeiteiro
{
    [Activity(Label = "ConsultaPartoAnimalRebanhoLeiteiroActivity", ConfigurationChanges = global::Android.Content.PM.ConfigChanges.ScreenSize | global::Android.Content.PM.ConfigChanges.Orientation | global::Android.Content.PM.ConfigChanges.KeyboardHidden)]
    public class ConsultaPartoAnimalRebanhoLeiteiroActivity : CRMActivity
    {
        List<PartoAnimalRebanhoLeiteiro> listPartoAnimalRebanhoLeiteiro;
        /// <summary>
        /// This stays null when the extra is missing or empty. PreencheTela calls .Value on it, so
        /// the screen needs it to list anything.
        /// </summary>
        long? IDAnimalRebanhoLeiteiro;

        ListView ovLV_PartoAnimalRebanhoLeiteiro => FindViewById<ListView>(Resource.Id.ovLV_PartoAnimalRebanhoLeiteiro);
        LinearLayout ovLL_Vazio => FindViewById<LinearLayout>(Resource.Id.ovLL_Vazio);

        /// <summary>
        /// The repository is read once when the activity object is constructed, and the same
        /// reference is kept for the activity's lifetime.
        /// </summary>
        private PartoAnimalRebanhoLeiteiroRepository partoAnimalRebanhoLeiteiroDAO = PartoAnimalRebanhoLeiteiroRepository.Instance;
        /// <summary>
        /// Fixed at construction; it decides whether the Add menu item is shown.
        /// </summary>
        bool permiteEditarAtendimentoRetroativo = RegraAtendimento.PermiteEditarAtendimentoRetroativo(RegraAtendimento.atendimento);

        public ConsultaPartoAnimalRebanhoLeiteiroActivity() : base(2131558978, "", false, false) { }

        protected override void OnCreate(Bundle bundle)
        {
            try
            {
                base.OnCreate(bundle);
                // When FechandoActivity reports true, the method stops before reading the extra or
                // inflating the layout.
                if (FechandoActivity())
                {
                    return;
                }

                // A non-numeric extra makes Convert.ToInt64 throw, and the catch block below
                // reports it.
                if (!String.IsNullOrEmpty(Intent.GetStringExtra("IDAnimalRebanhoLeiteiro")))
                    IDAnimalRebanhoLeiteiro = Convert.ToInt64(Intent.GetStringExtra("IDAnimalRebanhoLeiteiro"));

                SetContentView(Resource.Layout.consulta_parto_animal_rebanho_leiteiro_activity);
                ovLV_PartoAnimalRebanhoLeiteiro.ItemClick += ovLV_PartoAnimalRebanhoLeiteiro_ItemClick;
                PreencheTela();
            }
            catch (Exception ex)
            {
                DCUtils.EnviaInsights(ex);
                DCUtils.MostraMensagem(string.Empty, "ex.Message: " + ex.Message, DCMessagePosition.Bottom);
            }
        }

        private void PreencheTela()
        {
            // ToList materializes the query result into the field that the adapter is built from.
            listPartoAnimalRebanhoLeiteiro = partoAnimalRebanhoLeiteiroDAO.SelectPorAnimalRebanhoLeiteiro(IDAnimalRebanhoLeiteiro.Value).ToList();

            ovLV_PartoAnimalRebanhoLeiteiro.Adapter = new PartoAnimalRebanhoLeiteiroAdapter(this, listPartoAnimalRebanhoLeiteiro);
            // Only the empty placeholder is toggled here. It shows when the adapter holds zero
            // rows and hides otherwise, while the list keeps its layout visibility.
            ovLL_Vazio.Visibility = (ovLV_PartoAnimalRebanhoLeiteiro.Adapter == null || ovLV_PartoAnimalRebanhoLeiteiro.Adapter.Count > 0) ? ViewStates.Gone : ViewStates.Visible;
        }

        public override bool OnCreateOptionsMenu(IMenu menu)
        {
            if (FechandoActivity())
            {
                return false;
            }
            this.MenuInflater.Inflate(Resource.Menu.consulta_parto_animal_rebanho_leiteiro_menu, menu);
            menu.FindItem(Resource.Id.menu_adicionar).SetVisible(permiteEditarAtendimentoRetroativo);
            return base.OnCreateOptionsMenu(menu);
        }

        public override bool OnOptionsItemSelected(IMenuItem item)
        {
            switch (item.ItemId)
            {
                case Resource.Id.menu_adicionar:
                    Intent it1 = new Intent(this, typeof(PartoAnimalRebanhoLeiteiroActivity));
                    // Calling ToString on the nullable gives an empty string when no animal id was
                    // received.
                    it1.PutExtra("IDAnimalRebanhoLeiteiro", IDAnimalRebanhoLeiteiro.ToString());

                    DroidUtils.AbreActivity(it1);
                    break;
            }
            // The base handler is called for every item, including Add.
            return base.OnOptionsItemSelected(item);
        }

        protected override void OnActivityResult(int requestCode, [GeneratedEnum] Result resultCode, Intent data)
        {
            // Only an Ok result triggers a reload.
            if (resultCode == Result.Ok)
            {
                PreencheTela();
            }
            base.OnActivityResult(requestCode, resultCode, data);
        }

        void ovLV_PartoAnimalRebanhoLeiteiro_ItemClick(object sender, AdapterView.ItemClickEventArgs e)
        {
            try
            {
                PartoAnimalRebanhoLeiteiro _PartoAnimalRebanhoLeiteiro = e.Parent.GetItemAtPosition(e.Position).Cast<PartoAnimalRebanhoLeiteiro>();
                
                Intent it1 = new Intent(this, typeof(PartoAnimalRebanhoLeiteiroActivity));
                // Rows holding -1 open the editor without a record id, but the animal id is added
                // in both cases.
                if (_PartoAnimalRebanhoLeiteiro.IDPartoAnimalRebanhoLeiteiro != -1)
                {
                    it1.PutExtra("IDPartoAnimalRebanhoLeiteiro", _PartoAnimalRebanhoLeiteiro.IDPartoAnimalRebanhoLeiteiro.ToString());
                }
                it1.PutExtra("IDAnimalRebanhoLeiteiro", IDAnimalRebanhoLeiteiro.ToString());

                DroidUtils.AbreActivity(it1);

            }
            catch (Exception ex)
            {
                // Errors while opening the editor are sent to EnviaInsights and shown as a bottom
                // message.
                DCUtils.EnviaInsights(ex);
                DCUtils.MostraMensagem(string.Empty, "ex.Message: " + ex.Message, DCMessagePosition.Bottom);
            }
        }
    }
}
