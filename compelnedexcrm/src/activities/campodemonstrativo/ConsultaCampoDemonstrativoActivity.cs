using System;
using System.Collections.Generic;
using System.Threading.Tasks;
using Android.App;
using Android.Content;
using Android.OS;
using Android.Views;
using Android.Widget;
using com.pelnedex.crm.adapters.campodemonstrativo;
using com.pelnedex.crm.arquitetura.cm.geral;
using com.pelnedex.crm.utils;
using CRM.DAO;
using CRM.DAO.dao;
using CRM.Entidades.container;
using CRM.Entidades.entidades;
using CRM.Regras.regras;

namespace com.pelnedex.crm.activities.campodemonstrativo
{
    /// <summary>
    /// The demonstration fields of the user's portfolio, searched by the text typed in the filter.
    /// A tap opens the field in CampoDemonstrativoActivity; the menu starts a new one.
    /// </summary>
    [Activity(Label = "ConsultaCampoDemonstrativoActivity", ConfigurationChanges = Android.Content.PM.ConfigChanges.Orientation | Android.Content.PM.ConfigChanges.ScreenSize | Android.Content.PM.ConfigChanges.KeyboardHidden)]
    public class ConsultaCampoDemonstrativoActivity : CRMActivity
    {
        private EditText ovTXT_Busca { get { return FindViewById<EditText>(Resource.Id.ovTXT_BuscaCampoDemonstrativo); } }
        private ListView ovLV_Listagem { get { return FindViewById<ListView>(Resource.Id.ovLV_ListagemCampoDemonstrativo); } }
        private LinearLayout empty { get { return FindViewById<LinearLayout>(Resource.Id.ovLL_EmptyCampoDemonstrativo); } }

        private List<ContainerBuscaCampoDemonstrativo> lista = new List<ContainerBuscaCampoDemonstrativo>();

        public ConsultaCampoDemonstrativoActivity() : base(Resource.String.consulta_campo_demonstrativo_titulo, string.Empty, true, false) { }

        protected override void OnCreate(Bundle savedInstanceState)
        {
            base.OnCreate(savedInstanceState);
            if (FechandoActivity()) return;

            SetContentView(Resource.Layout.consulta_campodemonstrativo);

            // The field screen reads the configurator from the controller without a null check,
            // so it is loaded here, before any field can be opened.
            CampoDemonstrativoController.ConfiguradorCampoDemonstrativo = new ConfiguradorCampoDemonstrativoBO().GetFirst();

            ovTXT_Busca.EditorAction += async (sender, e) => await PreencheTela();
            ovLV_Listagem.ItemClick += (sender, e) => AbreCampoDemonstrativo(lista[e.Position].IDCAMPODEMONSTRATIVO ?? -1);
        }

        protected override async void OnResume()
        {
            base.OnResume();
            if (FechandoActivity()) return;
            await PreencheTela();
        }

        public override bool OnCreateOptionsMenu(IMenu menu)
        {
            if (FechandoActivity()) return false;
            MenuInflater.Inflate(Resource.Menu.mnu_consulta_campodemonstrativo, menu);
            return base.OnCreateOptionsMenu(menu);
        }

        public override bool OnOptionsItemSelected(IMenuItem item)
        {
            switch (item.ItemId)
            {
                case Resource.Id.mnu_campodemonstrativo_novo:
                    AbreCampoDemonstrativo(-1);
                    return true;
                case Resource.Id.mnu_campodemonstrativo_sair:
                    Finish();
                    return true;
            }
            return base.OnOptionsItemSelected(item);
        }

        private void AbreCampoDemonstrativo(long IDCampoDemonstrativo)
        {
            var intent = new Intent(this, typeof(CampoDemonstrativoActivity));
            intent.PutExtra("IDCampoDemonstrativo", IDCampoDemonstrativo);
            DroidUtils.AbreActivity(intent, 2);
        }

        public async Task PreencheTela()
        {
            SetProgressBarIndeterminateVisibility(true);
            try
            {
                var parametros = new ContainerBuscaCampoDemonstrativoParam
                {
                    ListIDUsuarioCadastro = new List<long> { Contexto.Instance.IDUsuario },
                    IDFilial = Contexto.Instance.IDFilial,
                    ChaveBusca = ovTXT_Busca.Text
                };
                lista = await new ContainerBuscaCampoDemonstrativoDAO().GetListParaGridCampoDemonstrativoAsync(parametros) ?? new List<ContainerBuscaCampoDemonstrativo>();

                var configurador = CampoDemonstrativoController.ConfiguradorCampoDemonstrativo;
                var status = configurador == null ? new List<ConfiguradorCampoDemonstrativoStatus>()
                    : new ConfiguradorCampoDemonstrativoStatusDAO().GetListporConfigurador(configurador.IDConfiguradorCampoDemonstrativo);

                ovLV_Listagem.Adapter = new ConsultaCampoDemonstrativoAdapter(this, lista, status ?? new List<ConfiguradorCampoDemonstrativoStatus>());
                empty.Visibility = lista.Count > 0 ? ViewStates.Gone : ViewStates.Visible;
            }
            catch (Exception ex)
            {
                DCUtils.MostraMensagem(ex.Message, DCMessagePosition.BOTTOM);
            }
            finally
            {
                SetProgressBarIndeterminateVisibility(false);
            }
        }
    }
}
