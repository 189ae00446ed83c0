using Android.App;
using Android.Content.Res;
using Android.Runtime;
using Android.Views;
using Android.Widget;
using com.pelnedex.crm.arquitetura.cm.geral;
using com.pelnedex.crm.arquitetura.repository.configuracao;
using com.pelnedex.crm.arquitetura.repository.rebanholeiteiro;
using com.pelnedex.crm.domain.configuracao;
using com.pelnedex.crm.domain.rebanholeiteiro;
using System;
using System.Collections.Generic;
using System.Globalization;

namespace com.pelnedex.crm.com.pelnedex.crm.adapters.rebanholeiteiro
{
    public class RebanhoLeiteiroDetalhamentoAdapter : BaseAdapter<RebanhoLeiteiro>
    {
        private Activity context;
        private List<RebanhoLeiteiro> items { get; set; }
        private CategoriaAnimalRepository categoriaAnimalRepository { get { return CategoriaAnimalRepository.Instance; } }
        private String TextoValor;
        private bool apresentarClassificacao;
        private bool apresentarAreaDeAlocacao;
        private bool apresentarCategoria;
        private NumberFormatInfo configMonetaria = DCConfiguracoesMonetarias.GetNumberFormatter(true);
        private Configuracao NOMENCLATURA_RACA = ConfiguracaoRepository.Instance.GetConfiguracao(DCConfiguracao.NOMENCLATURA_RACA);
        private Configuracao NOMENCLATURA_CATEGORIA = ConfiguracaoRepository.Instance.GetConfiguracao(DCConfiguracao.NOMENCLATURA_CATEGORIA);

        public RebanhoLeiteiroDetalhamentoAdapter(Activity context, List<RebanhoLeiteiro> list, bool _apresentarClassificacao = true, bool _apresentarAreaDeAlocacao = true, bool _apresentarCategoria = true)
        {
            this.context = context;
            this.items = list;

            this.apresentarClassificacao = _apresentarClassificacao;
            this.apresentarAreaDeAlocacao = _apresentarAreaDeAlocacao;
            this.apresentarCategoria = _apresentarCategoria;
        }

        public override RebanhoLeiteiro this[int position]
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
            RebanhoLeiteiro item = this[position];

            var view = convertView ?? context.LayoutInflater.Inflate(Resource.Layout.layout_item_listview_rebanho_leiteiro_detalhamento, null);

            string simboloMoeda = configMonetaria.CurrencySymbol;
            TextView _ovTXT_RacaTxt = view.FindViewById<TextView>(Resource.Id.layout_item_listview_rebanho_leiteiro_detalhamento_ovTXT_RacaTxt);
            TextView ovTXT_CategoriaAnimalValue = view.FindViewById<TextView>(Resource.Id.layout_item_listview_rebanho_leiteiro_detalhamento_ovTXT_CategoriaAnimalValue);
            TextView ovTXT_Quantidade = view.FindViewById<TextView>(Resource.Id.layout_item_listview_rebanho_leiteiro_detalhamento_ovTXT_Quantidade);

            TextView ovTXT_QtPotencialTxt = view.FindViewById<TextView>(Resource.Id.layout_item_listview_rebanho_leiteiro_detalhamento_ovTXT_QtPotencialTxt);
            TextView ovTXT_AreaAlocacaoTxt = view.FindViewById<TextView>(Resource.Id.layout_item_listview_rebanho_leiteiro_detalhamento_ovTXT_AreaAlocacaoTxt);
            TextView ovTXT_AreaAlocacao = view.FindViewById<TextView>(Resource.Id.layout_item_listview_rebanho_leiteiro_detalhamento_ovTXT_AreaAlocacao);
            TextView ovTXT_QtPotencial = view.FindViewById<TextView>(Resource.Id.layout_item_listview_rebanho_leiteiro_detalhamento_ovTXT_QtPotencial);
            TextView ovTXT_CategoriaAnimalTxt= view.FindViewById<TextView>(Resource.Id.layout_item_listview_rebanho_leiteiro_detalhamento_ovTXT_CategoriaAnimalTxt);
            TextView ovTXT_RacaValue = view.FindViewById<TextView>(Resource.Id.layout_item_listview_rebanho_leiteiro_detalhamento_ovTXT_RacaValue);
            TextView ovTXT_TipoCategoriaAnimal= view.FindViewById<TextView>(Resource.Id.layout_item_listview_rebanho_leiteiro_detalhamento_ovTXT_TipoCategoriaAnimal);
            TextView ovTXT_ClassificacaoValue = view.FindViewById<TextView>(Resource.Id.layout_item_listview_rebanho_leiteiro_detalhamento_ovTXT_ClassificacaoValue);
            TextView ovTXT_CategoriaAnimalTipoValue = view.FindViewById<TextView>(Resource.Id.layout_item_listview_rebanho_leiteiro_detalhamento_ovTXT_CategoriaAnimalTipoValue);
            TextView ovTXT_ClassificacaoTxt = view.FindViewById<TextView>(Resource.Id.layout_item_listview_rebanho_leiteiro_detalhamento_ovTXT_ClassificacaoTxt);

            if (this.TextoValor == null) this.TextoValor = ovTXT_QtPotencialTxt.Text;
            if (this.NOMENCLATURA_RACA != null) _ovTXT_RacaTxt.Text = this.NOMENCLATURA_RACA.valor;
            if (this.NOMENCLATURA_CATEGORIA != null) ovTXT_CategoriaAnimalTxt.Text = this.NOMENCLATURA_CATEGORIA.valor;

            ovTXT_Quantidade.Text = "" + item.NumeroAnimais.ToString();
            ovTXT_CategoriaAnimalValue.Text = "" + item.Descricao_CategoriaAnimal.ToString();
            ovTXT_RacaValue.Text = "" + item.Descricao_Raca.ToString();
            ovTXT_QtPotencialTxt.Text = String.Format(this.TextoValor + " {0} ", simboloMoeda);
            ovTXT_QtPotencial.Text = item.potencialtotal.ToMoeda(apresentarSimboloMonetario: false);
            CategoriaAnimal categoriaAnimal = categoriaAnimalRepository.GetPorID(item.IDCategoriaAnimal);
            ovTXT_TipoCategoriaAnimal.Visibility = Android.Views.ViewStates.Invisible;
            ovTXT_CategoriaAnimalTipoValue.Visibility = Android.Views.ViewStates.Invisible;
            ovTXT_ClassificacaoTxt.Visibility = Android.Views.ViewStates.Invisible;
            ovTXT_ClassificacaoValue.Visibility = Android.Views.ViewStates.Invisible;

            if (this.apresentarCategoria)
            {
                _ovTXT_RacaTxt.Visibility = Android.Views.ViewStates.Visible;
                ovTXT_RacaValue.Visibility = Android.Views.ViewStates.Visible;
            }
            else
            {
                _ovTXT_RacaTxt.Visibility = Android.Views.ViewStates.Gone;
                ovTXT_RacaValue.Visibility = Android.Views.ViewStates.Gone;
            }

            if (!this.apresentarClassificacao)
            {
                ovTXT_CategoriaAnimalTxt.Visibility = Android.Views.ViewStates.Invisible;
                ovTXT_CategoriaAnimalValue.Visibility = Android.Views.ViewStates.Invisible;
            }
            else
            {
                ovTXT_CategoriaAnimalTxt.Visibility = Android.Views.ViewStates.Visible;
                ovTXT_CategoriaAnimalValue.Visibility = Android.Views.ViewStates.Visible;
            }

            if (!this.apresentarAreaDeAlocacao)
            {
                ovTXT_AreaAlocacaoTxt.Visibility = Android.Views.ViewStates.Invisible;
                ovTXT_AreaAlocacao.Visibility = Android.Views.ViewStates.Invisible;
            }
            else
            {
                ovTXT_AreaAlocacaoTxt.Visibility = Android.Views.ViewStates.Visible;
                ovTXT_AreaAlocacao.Visibility = Android.Views.ViewStates.Visible;
            }

            return view;
        }
    }
}
