using System;
using System.Collections.Generic;
using System.Threading.Tasks;
using Android.App;
using Android.Content;
using Android.Content.PM;
using Android.OS;
using Android.Views;
using Android.Widget;
using com.pelnedex.crm.adapters.avaliacaodemaquinausada;
using com.pelnedex.crm.utils;
using CRM.DAO.dao;
using CRM.Entidades.container;
using CRM.Entidades.entidades;
using CRM.Entidades.enums;

namespace com.pelnedex.crm.activities.avaliacaodemaquinausada
{
    /// <summary>
    /// The applied used-machine evaluations. A tap opens the evaluation in
    /// AvaliacaoDeMaquinaUsadaPrincipalActivity, read-only when it is already finalised.
    /// </summary>
    [Activity(Label = "ConsultaAvaliacaoDeMaquinaUsadaActivity", ConfigurationChanges = ConfigChanges.Orientation | ConfigChanges.ScreenSize | ConfigChanges.KeyboardHidden)]
    public class ConsultaAvaliacaoDeMaquinaUsadaActivity : CRMActivity
    {
        private ListView ovLV_Listagem { get { return FindViewById<ListView>(Resource.Id.ovLV_ListagemAvaliacaoMaquinaUsada); } }
        private LinearLayout empty { get { return FindViewById<LinearLayout>(Resource.Id.ovLL_EmptyAvaliacaoMaquinaUsada); } }

        private List<ContainerBuscaAvaliacaoAplicada> lista = new List<ContainerBuscaAvaliacaoAplicada>();

        public ConsultaAvaliacaoDeMaquinaUsadaActivity() : base(Resource.String.AvaliacaoTecnica, string.Empty, true, false) { }

        protected override void OnCreate(Bundle savedInstanceState)
        {
            base.OnCreate(savedInstanceState);
            if (FechandoActivity()) return;

            SetContentView(Resource.Layout.consulta_avaliacaodemaquinausada);
            ovLV_Listagem.ItemClick += (sender, e) => AbreAvaliacao(lista[e.Position]);
        }

        protected override async void OnResume()
        {
            base.OnResume();
            if (FechandoActivity()) return;
            await PreencheTela();
        }

        private void AbreAvaliacao(ContainerBuscaAvaliacaoAplicada item)
        {
            if (item.IDAVALIACAOMAQUINAAPLICADA == null) return;
            var intent = new Intent(this, typeof(AvaliacaoDeMaquinaUsadaPrincipalActivity));
            intent.PutExtra("idAvaliacaoMaquinaAplicada", item.IDAVALIACAOMAQUINAAPLICADA.Value);
            if (item.Situacao == AvaliacaoMaquinaSituacao.Finalizada || item.Situacao == AvaliacaoMaquinaSituacao.FinalizadaDispensada)
                intent.PutExtra("visualizar", "1");
            DroidUtils.AbreActivity(intent, 2);
        }

        public async Task PreencheTela()
        {
            SetProgressBarIndeterminateVisibility(true);
            try
            {
                lista = await new ContainerBuscaAvaliacaoAplicadaDAO().GetListParaGridAvaliacaoAplicada(null) ?? new List<ContainerBuscaAvaliacaoAplicada>();
                // the row's stage icons: the evaluation's three stages in their order
                foreach (var item in lista)
                    item.ListEtapa = new List<ContainerBuscaAvaliacaoAplicada>
                    {
                        new ContainerBuscaAvaliacaoAplicada { Etapa = AvaliacaoMaquinaEtapa.Lead },
                        new ContainerBuscaAvaliacaoAplicada { Etapa = AvaliacaoMaquinaEtapa.Orcamento },
                        new ContainerBuscaAvaliacaoAplicada { Etapa = AvaliacaoMaquinaEtapa.Venda }
                    };
                ovLV_Listagem.Adapter = new ConsultaAvaliacaoDeMaquinaUsadaPrincipalAdapter(this, lista);
                empty.Visibility = lista.Count > 0 ? ViewStates.Gone : ViewStates.Visible;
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
