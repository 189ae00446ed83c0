using Android.App;
using Android.Content;
using Android.Content.PM;
using Android.OS;
using Android.Views;
using Android.Widget;
using com.pelnedex.crm.adapters.mapas;
using com.pelnedex.crm.arquitetura.cm.geral;
using com.pelnedex.crm.utils.componentes;
using CRM.Entidades.container;
using System;
using System.Collections.Generic;
using System.Threading.Tasks;

namespace com.pelnedex.crm.activities.mapas
{
    /// <summary>
    /// The map requests (image processing) of the field chosen in the map filters, newest first
    /// (MapasSolicitacoesAdapter). Choosing one opens its application-map request; the filters
    /// menu changes the field. The filters accept only a field whose contract covers image
    /// processing (BaseActivity, case SolicitacoesActivity).
    /// </summary>
    [Activity(Label = "SolicitacoesActivity", ConfigurationChanges = ConfigChanges.KeyboardHidden | ConfigChanges.Orientation | ConfigChanges.ScreenSize)]
    public class SolicitacoesActivity : BaseActivity
    {
        private ListView ovLV_Solicitacoes => FindViewById<ListView>(Resource.Id.ovLV_Solicitacoes);
        private TextView ovTXT_SemSolicitacoes => FindViewById<TextView>(Resource.Id.ovTXT_SemSolicitacoes);

        public SolicitacoesActivity() : base("Solicitações de mapas")
        {
        }

        protected override async void OnCreate(Bundle savedInstanceState)
        {
            base.OnCreate(savedInstanceState);
            if (FechandoActivity())
                return;

            SetContentView(Resource.Layout.activity_mapas_solicitacoes);
            ovLV_Solicitacoes.ItemClick += OvLV_Solicitacoes_ItemClick;

            // Without a field there is nothing to list: the filters open first.
            if (Filtros.TalhaoFisicoEntidade == null)
                AbrirFiltros(nameof(SolicitacoesActivity));
            else
                await PreencheTela();
        }

        public override bool OnCreateOptionsMenu(IMenu menu)
        {
            var retorno = base.OnCreateOptionsMenu(menu);
            menu.FindItem(Resource.Id.menu_filtros)?.SetVisible(true);
            return retorno;
        }

        public override bool OnOptionsItemSelected(IMenuItem item)
        {
            if (item.ItemId == Resource.Id.menu_filtros)
                AbrirFiltros(nameof(SolicitacoesActivity));
            return base.OnOptionsItemSelected(item);
        }

        protected override async Task PreencheTela()
        {
            var progress = new TransparentProgressDialog(this, Resource.Drawable.ic_transparent_loading);
            progress.Show();
            try
            {
                if (Filtros?.TalhaoFisicoEntidade == null)
                    return;
                this.Title = Filtros.ParceiroEntidade?.nome?.ToUpperInvariant();

                DiariosDeBordo = await MapasBO.GetListaContainerMapaAsync(Filtros);
                var solicitacoes = new List<ContainerMapaSolicitacao>();
                foreach (var mapa in DiariosDeBordo)
                {
                    var incidencias = await MapaIncidenciaBO.GetListaPorMapaSolicitacaoAsync(mapa.IDMapaSolicitacao);
                    solicitacoes.Add(new ContainerMapaSolicitacao
                    {
                        Codigo = mapa.IDMapaSolicitacao.ToString(),
                        StatusDescricao = Filtros.TalhaoFisicoEntidade.Nome,
                        DataAvaliacaoTexto = mapa.DataAvaliacao?.ToString("dd/MM/yyyy") ?? string.Empty,
                        Processamentos = incidencias.Count + " incidência(s)"
                    });
                }

                ovLV_Solicitacoes.Adapter = new MapasSolicitacoesAdapter(this, solicitacoes);
                ovTXT_SemSolicitacoes.Visibility = solicitacoes.Count == 0 ? ViewStates.Visible : ViewStates.Gone;
            }
            catch (Exception ex)
            {
                DCUtils.MostraMensagem(ex.Message);
            }
            finally
            {
                progress.Dismiss();
            }
        }

        private void OvLV_Solicitacoes_ItemClick(object sender, AdapterView.ItemClickEventArgs e)
        {
            var mapa = DiariosDeBordo[e.Position];
            var intent = new Intent(this, typeof(SolicitarMapaAplicacaoActivity));
            intent.PutExtra("IDMapaSolicitacao", mapa.IDMapaSolicitacao);
            StartActivityForResult(intent, 0);
        }
    }
}
