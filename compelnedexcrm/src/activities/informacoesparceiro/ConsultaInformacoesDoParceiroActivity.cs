using System;
using System.Collections.Generic;
using System.Threading.Tasks;
using Android.App;
using Android.Content;
using Android.Content.PM;
using Android.OS;
using Android.Views;
using Android.Widget;
using com.pelnedex.crm.adapters.parceiro;
using com.pelnedex.crm.arquitetura.cm.geral;
using com.pelnedex.crm.arquitetura.repository.parceiro;
using com.pelnedex.crm.domain.parceiro;
using com.pelnedex.crm.utils;

namespace com.pelnedex.crm.activities.informacoesparceiro
{
    /// <summary>
    /// The user's partners, searched by name. A tap opens the partner's information sheet in
    /// InformacoesDoParceiroActivity.
    /// </summary>
    [Activity(Label = "ConsultaInformacoesDoParceiroActivity", ConfigurationChanges = ConfigChanges.KeyboardHidden | ConfigChanges.Orientation | ConfigChanges.ScreenSize)]
    public class ConsultaInformacoesDoParceiroActivity : CRMActivity
    {
        private ParceiroRepository parceiroDAO = ParceiroRepository.Instance;

        private EditText ovTXT_Nome => FindViewById<EditText>(Resource.Id.ovTXT_NomeInformacoesParceiro);
        private ListView ovLV_Parceiro => FindViewById<ListView>(Resource.Id.ovLV_InformacoesParceiro);
        private LinearLayout ovEmpty => FindViewById<LinearLayout>(Resource.Id.ovLL_EmptyInformacoesParceiro);

        private List<Parceiro> listParceiro = new List<Parceiro>();

        public ConsultaInformacoesDoParceiroActivity() : base(-1, "", true, false) { }

        protected override async void OnCreate(Bundle savedInstanceState)
        {
            base.OnCreate(savedInstanceState);
            if (FechandoActivity()) return;

            SetContentView(Resource.Layout.consulta_informacoesparceiro);
            Title = MobileContext.Instance.getNomenclaturaProdutor(GetString(Resource.String.parceiros));

            ovTXT_Nome.EditorAction += async (sender, e) => await PreencheListParceiros();
            ovLV_Parceiro.ItemClick += ovLV_Parceiro_ItemClick;

            await PreencheListParceiros();
        }

        private void ovLV_Parceiro_ItemClick(object sender, AdapterView.ItemClickEventArgs e)
        {
            var parceiro = ObjectTypeHelper.Cast<Parceiro>(e.Parent.GetItemAtPosition(e.Position));
            Intent intent = new Intent(this, typeof(InformacoesDoParceiroActivity));
            intent.PutExtra("idParceiro", parceiro.idParceiro.ToString());
            DroidUtils.AbreActivity(intent, 0);
        }

        private async Task PreencheListParceiros()
        {
            SetProgressBarIndeterminateVisibility(true);
            try
            {
                listParceiro = await parceiroDAO.findParceirosDoUsuarioAsync(idParceiro: null, nome: ovTXT_Nome.Text ?? "") ?? new List<Parceiro>();
                ovLV_Parceiro.Adapter = new ParceiroAdapter(this, listParceiro);
                ovEmpty.Visibility = listParceiro.Count > 0 ? ViewStates.Gone : ViewStates.Visible;
            }
            catch (Exception ex)
            {
                DroidUtils.MostraMensagem(ex.Message);
            }
            finally
            {
                SetProgressBarIndeterminateVisibility(false);
            }
        }
    }
}
