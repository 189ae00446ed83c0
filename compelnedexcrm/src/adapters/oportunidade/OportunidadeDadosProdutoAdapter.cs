using System.Collections.Generic;
using System.Globalization;
using Android.App;
using Android.Views;
using Android.Widget;
using CRM.Entidades.container.VisualizarOportunidade;

namespace com.pelnedex.crm.adapters.oportunidade
{
    /// <summary>
    /// Products of an opportunity on its products tab (OportunidadeDadosProdutosEConcorrentesFragment):
    /// description, quantity with its unit, unit value in the screen's currency format and the
    /// equipment application when there is one.
    /// </summary>
    public class OportunidadeDadosProdutoAdapter : BaseAdapter<ContainerDadosProdutosProduto>
    {
        Activity context;
        List<ContainerDadosProdutosProduto> items { get; set; }
        NumberFormatInfo configMonetaria;

        public OportunidadeDadosProdutoAdapter(Activity context, List<ContainerDadosProdutosProduto> list, NumberFormatInfo configMonetaria) : base()
        {
            this.context = context;
            this.items = list;
            this.configMonetaria = configMonetaria;
        }

        public override ContainerDadosProdutosProduto this[int position]
        {
            get { return items[position]; }
        }

        public override int Count
        {
            get { return items.Count; }
        }

        public override long GetItemId(int position)
        {
            return position;
        }

        public override View GetView(int position, View convertView, ViewGroup parent)
        {
            var item = this[position];

            View view = convertView ?? context.LayoutInflater.Inflate(Resource.Layout.item_oportunidade_dados_produto, null);

            view.FindViewById<TextView>(Resource.Id.item_oportunidade_dados_produto_descricao).Text = item.DESCRICAO;
            view.FindViewById<TextView>(Resource.Id.item_oportunidade_dados_produto_quantidade).Text = string.Format("{0} {1}", item.QUANTIDADE, item.UNIDADEMEDIDA).Trim();
            view.FindViewById<TextView>(Resource.Id.item_oportunidade_dados_produto_valor).Text = string.Format(configMonetaria, "{0:C}", item.ValorUnitario ?? 0);

            // The application line shows only for products that have one.
            var txtAplicacao = view.FindViewById<TextView>(Resource.Id.item_oportunidade_dados_produto_aplicacao);
            txtAplicacao.Text = item.APLICACAODEEQUIPAMENTO;
            txtAplicacao.Visibility = string.IsNullOrEmpty(item.APLICACAODEEQUIPAMENTO) ? ViewStates.Gone : ViewStates.Visible;

            return view;
        }
    }
}
