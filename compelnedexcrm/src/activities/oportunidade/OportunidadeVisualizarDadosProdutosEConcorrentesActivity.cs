using System;
using System.Linq;
using Android.App;
using Android.Content.PM;
using Android.OS;
using Android.Views;
using Android.Widget;
using com.pelnedex.crm.arquitetura.cm.geral;
using com.pelnedex.crm.com.pelnedex.crm.fragments.oportunidade;
using com.pelnedex.crm.utils;
using CRM.DAO.dao;

namespace com.pelnedex.crm.activities.oportunidade
{
    /// <summary>
    /// Details of the product tapped on the opportunity's products tab
    /// (OportunidadeDadosProdutosEConcorrentesFragment.DadosProduto) and the competitors offered
    /// for it.
    /// </summary>
    [Activity(Label = "OportunidadeVisualizarDadosProdutosEConcorrentesActivity", ConfigurationChanges = ConfigChanges.ScreenSize | ConfigChanges.Orientation)]
    public class OportunidadeVisualizarDadosProdutosEConcorrentesActivity : CRMActivity
    {
        TextView ovTXT_Produto => FindViewById<TextView>(Resource.Id.ovTXT_Produto);
        TextView ovTXT_Quantidade => FindViewById<TextView>(Resource.Id.ovTXT_Quantidade);
        TextView ovTXT_UnidadeMedida => FindViewById<TextView>(Resource.Id.ovTXT_UnidadeMedida);
        TextView ovTXT_ValorUnitario => FindViewById<TextView>(Resource.Id.ovTXT_ValorUnitario);
        TextView ovTXT_Aplicacao => FindViewById<TextView>(Resource.Id.ovTXT_Aplicacao);
        ListView ovLV_Concorrentes => FindViewById<ListView>(Resource.Id.ovLV_Concorrentes);
        LinearLayout ovEmpty => FindViewById<LinearLayout>(Resource.Id.EmptyElement);

        public OportunidadeVisualizarDadosProdutosEConcorrentesActivity() : base(Resource.String.menu_item_m_Concorrente, "", true, false)
        {
        }

        protected override async void OnCreate(Bundle savedInstanceState)
        {
            base.OnCreate(savedInstanceState);

            SetContentView(Resource.Layout.OportunidadeVisualizarDadosProdutosEConcorrentes);

            var produto = OportunidadeDadosProdutosEConcorrentesFragment.DadosProduto;
            if (produto == null)
            {
                Finish();
                return;
            }

            var configMonetaria = DCConfiguracoesMonetarias.GetNumberFormatter(true);

            ovTXT_Produto.Text = produto.DESCRICAO;
            ovTXT_Quantidade.Text = produto.QUANTIDADE?.ToString();
            ovTXT_UnidadeMedida.Text = produto.UNIDADEMEDIDA;
            ovTXT_ValorUnitario.Text = string.Format(configMonetaria, "{0:C}", produto.ValorUnitario ?? 0);
            ovTXT_Aplicacao.Text = produto.APLICACAODEEQUIPAMENTO;

            ovLV_Concorrentes.EmptyView = ovEmpty;

            try
            {
                // The competitors are read for the opportunity being viewed and kept for this
                // product.
                var concorrentes = (await new VisualizarOportunidadeDAO().GetListContainerDadosProdutosConcorrentesAsync(ConsultaOportunidadeVisualizarActivity.IDOportunidadeAberta))
                    .Where(x => x.IDOPORTUNIDADEPRODUTO == produto.IDOPORTUNIDADEPRODUTO)
                    .Select(x => string.Format(configMonetaria, "{0} - {1}: {2:C}{3}", x.DESCRICAOCONCORRENTE, x.PRODUTODESCRICAO, x.VALORUNITARIO,
                        string.IsNullOrEmpty(x.OBSERVACAO) ? "" : "\n" + x.OBSERVACAO))
                    .ToList();

                ovLV_Concorrentes.Adapter = new ArrayAdapter<string>(this, Android.Resource.Layout.SimpleListItem1, concorrentes);
            }
            catch (Exception ex)
            {
                DroidUtils.MostraMensagem(ex.Message);
            }
        }
    }
}
