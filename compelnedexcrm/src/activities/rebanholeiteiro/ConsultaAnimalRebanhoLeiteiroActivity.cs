/*
 * Lists the animals of one inspection and launches AnimalRebanhoLeiteiroActivity to edit one of
 * them or to add a new one. The inspection and herd IDs arrive as string Intent extras and are
 * passed on the same way. PreencheTela reloads the list on creation and whenever a child screen
 * returns Ok, and the add action is offered only when retroactive editing is allowed.
 */
using System;
using Android.App;
using Android.Content;
using Android.Content.PM;
using Android.OS;
using Android.Runtime;
using Android.Views;
using Android.Widget;
using com.pelnedex.crm.adapters.rebanholeiteiro;
using com.pelnedex.crm.arquitetura.cm.geral;
using com.pelnedex.crm.arquitetura.regras.atendimento;
using com.pelnedex.crm.arquitetura.repository.rebanholeiteiro;
using com.pelnedex.crm.domain.rebanholeiteiro;
using com.pelnedex.crm.utils;
using DCExtension = System.DCExtension;
using Exception = System.Exception;
using System.Collections.Generic;
using System.Linq;

namespace com.pelnedex.crm.activities.rebanholeiteiro
{
    [Activity(Label = "ConsultaAnimalRebanhoLeiteiroActivity", ConfigurationChanges = (ConfigChanges)1184)]

    internal class ConsultaAnimalRebanhoLeiteiroActivity : CRMActivity
    {
        #region Dao
        /// <summary>
        /// Unlike the properties in the edit screen, the repository instance is captured once when
        /// the activity is constructed.
        /// </summary>
        private AnimalRebanhoLeiteiroRepository animalRebanhoLeiteiroDAO = AnimalRebanhoLeiteiroRepository.Instance;
        #endregion

        #region Elementos
        private List<AnimalRebanhoLeiteiro> listAnimalRebanhoLeiteiro;

        private long? IDRebanhoLeiteiro;
        private long? IDVistoriaRebanhoLeiteiro;

        private ListView ovLV_AnimalRebanhoLeiteiro => FindViewById<ListView>(Resource.Id.ovLV_AnimalRebanhoLeiteiro);
        private LinearLayout ovLL_Vazio => FindViewById<LinearLayout>(Resource.Id.ovLL_Vazio);
        #endregion

        #region Parametros Configuração / Atendimento
        private bool permiteEditarAtendimentoRetroativo = RegraAtendimento.PermiteEditarAtendimentoRetroativo(RegraAtendimento.atendimento);
        #endregion

        #region Métodos Formulário
        public ConsultaAnimalRebanhoLeiteiroActivity() : base(Resource.Layout.app_bar_main, "", false, false) { }

        protected override void OnCreate(Bundle bundle)
        {
            try
            {
                base.OnCreate(bundle);

                //Verifica se é para fechar a tela
                if (FechandoActivity())
                    return;

                // Missing or empty extras leave the IDs null, and non-numeric ones make
                // Convert.ToInt64 throw into the catch below.
                if (!string.IsNullOrEmpty(this.Intent.GetStringExtra("IDVistoriaRebanhoLeiteiro")))
                {
                    IDVistoriaRebanhoLeiteiro = Convert.ToInt64(this.Intent.GetStringExtra("IDVistoriaRebanhoLeiteiro"));
                }

                if (!string.IsNullOrEmpty(this.Intent.GetStringExtra("IDRebanhoLeiteiro")))
                {
                    IDRebanhoLeiteiro = Convert.ToInt64(this.Intent.GetStringExtra("IDRebanhoLeiteiro"));
                }

                // The layout must be set before the list property is used, since that property
                // resolves the view through FindViewById.
                SetContentView(Resource.Layout.rebanholeiteiro_consultaanimalrebanholeiteiro);
                ovLV_AnimalRebanhoLeiteiro.ItemClick += ovLV_AnimalRebanhoLeiteiro_ItemClick;

                PreencheTela();
            }
            catch (Exception ex)
            {
                DCUtils.EnviaInsights(ex);
                DCUtils.MostraMensagem(String.Empty, "ex.Message: " + ex.Message);
            }
        }

        private void PreencheTela()
        {
            // Requires an inspection ID: with no extra, .Value throws, which the OnCreate catch
            // reports. The empty placeholder shows only when the adapter has zero rows.
            listAnimalRebanhoLeiteiro = animalRebanhoLeiteiroDAO.SelectPorVistoriaRebanhoLeiteiro(IDVistoriaRebanhoLeiteiro.Value).ToList();
            ovLV_AnimalRebanhoLeiteiro.Adapter = new AnimalRebanhoLeiteiroAdapter(this, listAnimalRebanhoLeiteiro);
            ovLL_Vazio.Visibility = ovLV_AnimalRebanhoLeiteiro.Adapter == null || ovLV_AnimalRebanhoLeiteiro.Adapter.Count > 0 ? ViewStates.Gone : ViewStates.Visible;
        }

        public override bool OnCreateOptionsMenu(IMenu menu)
        {
            //Verifica se é para fechar a tela
            if (FechandoActivity())
                return false;

            MenuInflater.Inflate(Resource.Menu.menu_manutencao, menu);
            // Adding is offered only when retroactive editing of the visit is permitted.
            menu.FindItem(Resource.Id.action_mais).SetVisible(permiteEditarAtendimentoRetroativo);
            return base.OnCreateOptionsMenu(menu);
        }

        public override bool OnOptionsItemSelected(IMenuItem item)
        {
            switch (item.ItemId)
            {
                case Resource.Id.action_mais:
                    var rebanho = new Intent(this, typeof(AnimalRebanhoLeiteiroActivity));
                    // A null long? turns into an empty string, which the editor's IsNullOrEmpty
                    // checks treat as absent, so a new animal opens blank.
                    rebanho.PutExtra("IDRebanhoLeiteiro", IDRebanhoLeiteiro.ToString());
                    rebanho.PutExtra("IDVistoriaRebanhoLeiteiro", IDVistoriaRebanhoLeiteiro.ToString());
                    DroidUtils.AbreActivity(rebanho);
                    break;
            }
            return base.OnOptionsItemSelected(item);
        }

        /// <summary>
        /// The editor sets Ok after a save or a delete, and that result re-queries the list here.
        /// </summary>
        protected override void OnActivityResult(int requestCode, Result resultCode, Intent data)
        {
            if (resultCode == Result.Ok)
            {
                PreencheTela();
            }

            base.OnActivityResult(requestCode, resultCode, data);
        }

        private void ovLV_AnimalRebanhoLeiteiro_ItemClick(object sender, Android.Widget.AdapterView.ItemClickEventArgs e)
        {
            // Failures while reading the tapped row or opening the editor are reported instead of
            // being thrown out of the click handler.
            try
            {
                var animal = e.Parent.GetItemAtPosition(e.Position).Cast<AnimalRebanhoLeiteiro>();
                var rebanho = new Intent(this, typeof(AnimalRebanhoLeiteiroActivity));

                // -1 marks an unsaved animal, so no animal ID is sent and the editor opens as a
                // new record.
                if(animal.IDAnimalRebanhoLeiteiro != -1)
                {
                    rebanho.PutExtra("IDAnimalRebanhoLeiteiro", animal.IDAnimalRebanhoLeiteiro.ToString());
                }

                rebanho.PutExtra("IDRebanhoLeiteiro", IDRebanhoLeiteiro.ToString());
                rebanho.PutExtra("IDVistoriaRebanhoLeiteiro", IDVistoriaRebanhoLeiteiro.ToString());

                DroidUtils.AbreActivity(rebanho);
            }
            catch (Exception ex)
            {
                DCUtils.EnviaInsights(ex);
                DCUtils.MostraMensagem(String.Empty, "ex.Message: " + ex.Message);
            }
        }
        #endregion
    }
}
