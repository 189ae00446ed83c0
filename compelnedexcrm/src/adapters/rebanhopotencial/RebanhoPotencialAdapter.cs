/*
 * Three list adapters render RebanhoPotencial records in different row layouts: a summary row, a
 * detail row with optional sections, and a totals row. Each reads the currency formatter and the
 * naming configurations once, when the adapter is created. On its first GetView call, each caches
 * the layout's original title text in a field. Every later call then appends the currency symbol
 * to that cached text, not to text already changed on a recycled view. The first two look up the
 * animal category by id and show or hide the milk-production fields depending on its
 * ControleLeiteiro value.
 */
using Android.App;
using Android.Content;
using Android.Views;
using Android.Widget;
using System;
using com.pelnedex.crm.arquitetura.cm.geral;
using System.Collections.Generic;
using CRM_Mobile.Domain.com.pelnedex.cm.domain.rebanhopotencial;
using com.pelnedex.crm.arquitetura.repository.rebanholeiteiro;
using com.pelnedex.crm.arquitetura.repository.configuracao;

namespace com.pelnedex.crm.adapters.rebanhopotencial
{
    // base-class adapters 
    public class RebanhoPotencialAdapter : BaseAdapter<RebanhoPotencial>
    {
        /// <summary>
        /// Used only for its LayoutInflater when a row has to be created.
        /// </summary>
        Activity context;
        /// <summary>
        /// Same list instance the caller passed, not a copy. Changes the caller makes show up on
        /// the next Count and GetView.
        /// </summary>
        List<RebanhoPotencial> items { get; set; }
        /// <summary>
        /// Original title text read from the layout. It stays null until the first GetView and is
        /// never reset, so every row uses the same base text.
        /// </summary>
        string TextoValor;

        /// <summary>
        /// Re-reads the repository singleton on each access instead of holding a reference.
        /// </summary>
        private CategoriaAnimalRepository categoriaAnimalRepository => CategoriaAnimalRepository.Instance;
        /// <summary>
        /// Captured once per adapter. A currency setting changed afterwards is not seen until a new
        /// adapter is created.
        /// </summary>
        private System.Globalization.NumberFormatInfo configMonetaria = DCConfiguracoesMonetarias.GetNumberFormatter();

        /// <summary>
        /// Configured labels for breed and category. When a setting is absent (null), the layout's
        /// default label text stays in place.
        /// </summary>
        private global::com.pelnedex.crm.domain.configuracao.Configuracao NOMENCLATURA_RACA = ConfiguracaoRepository.Instance.GetConfiguracao(DCConfiguracao.NOMENCLATURA_RACA);
        private global::com.pelnedex.crm.domain.configuracao.Configuracao NOMENCLATURA_CATEGORIA = ConfiguracaoRepository.Instance.GetConfiguracao(DCConfiguracao.NOMENCLATURA_CATEGORIA);

        public RebanhoPotencialAdapter(Activity context, List<RebanhoPotencial> list)
        {
            this.context = context;
            items = list;
        }
        public override RebanhoPotencial this[int position]
        {
            get { return items[position]; }
        }
        public override int Count
        {
            get { return items.Count; }
        }
        /// <summary>
        /// The id is just the position, so ids do not follow an item if the list is reordered.
        /// </summary>
        public override long GetItemId(int position)
        {
            return position;
        }
        /// <summary>
        /// Binds one summary row. Every visibility is set explicitly in both branches, because a
        /// recycled row may keep the state left by a different item.
        /// </summary>
        public override View GetView(int position, View convertView, ViewGroup parent)
        {
            var item = this[position];

            // Reuses the recycled row when one is given. Otherwise it inflates without a parent,
            // so layout parameters from the parent are not applied.
            convertView = convertView ?? context.LayoutInflater.Inflate(Resource.Layout.rebanhopotencial_detalhe_listagem_activity, null);

            var Preco = configMonetaria.CurrencySymbol;
            TextView TextViewID_CategoriaAnimal = convertView.FindViewById<TextView>(Resource.Id.rebanhopotencial_txtrebanhocategoria);
            TextView TextViewID_Raca = convertView.FindViewById<TextView>(Resource.Id.rebanhopotencial_txtrebanhoraca);
            TextView TextViewRaca = convertView.FindViewById<TextView>(Resource.Id.rebanhopotencial_txt_raca);
            TextView TextViewCategoria = convertView.FindViewById<TextView>(Resource.Id.rebanhopotencial_txt_categoria);
            TextView TextViewDataLevantamento = convertView.FindViewById<TextView>(Resource.Id.rebanhopotencial_txtdata);
            TextView TextViewDataCadastro = convertView.FindViewById<TextView>(Resource.Id.rebanhopotencial_txtdatacadastro);
            TextView TextViewValorMensal = convertView.FindViewById<TextView>(Resource.Id.rebanhopotencial_txtmensal);
            TextView TextViewQuantidade = convertView.FindViewById<TextView>(Resource.Id.rebanhopotencial_txtquantidade);
            TextView TextViewValor = convertView.FindViewById<TextView>(Resource.Id.rebanhopotencial_rebanho_titulo_text_view);
            TextView TextViewMensal = convertView.FindViewById<TextView>(Resource.Id.rebanhopotencial_item_potencial_text_view);
            TextView TextViewQuantidadeLitrosDia = convertView.FindViewById<TextView>(Resource.Id.rebanhopotencial_item_producao_text_view);
            TextView ProducaoLeite = convertView.FindViewById<TextView>(Resource.Id.rebanhopotencial_item_litros_text_view);
            TextView MediaProducaoLeite = convertView.FindViewById<TextView>(Resource.Id.rebanhopotencial_item_media_text_view);

            #region Configurações
            // Captured before the title is overwritten further down. Re-reading it on a later call
            // could pick up text that already carries a currency symbol.
            if (TextoValor == null)
            {
                TextoValor = TextViewValor.Text;
            }
            if (NOMENCLATURA_RACA != null)
            {
                TextViewRaca.Text = NOMENCLATURA_RACA.valor;
            }
            if (NOMENCLATURA_CATEGORIA != null)
            {
                TextViewCategoria.Text = NOMENCLATURA_CATEGORIA.valor;
            }
            #endregion

            // Only the date part is kept, written as two-digit day and month followed by a
            // four-digit year.
            TextViewDataLevantamento.Text = item.DataLevantamento.Date.ToString("dd/MM/yyyy");
            TextViewDataCadastro.Text = item.DataCadastro.Date.ToString("dd/MM/yyyy");
            TextViewValorMensal.Text = System.DCExtension.ToMoeda(item.PotencialTotal);
            // The head count is formatted with 0 as the second argument, whereas the litre values
            // below pass 2.
            TextViewQuantidade.Text = System.DCExtension.ToNumero(item.NumeroAnimais, 0);
            // Concatenating with an empty string turns a null description into empty text instead
            // of null.
            TextViewID_CategoriaAnimal.Text = item.Descricao_CategoriaAnimal + "";
            TextViewID_Raca.Text = item.Descricao_Raca + "";

            TextViewQuantidadeLitrosDia.Text = System.DCExtension.ToNumero(item.ProducaoLitros, 2);
            MediaProducaoLeite.Text = System.DCExtension.ToNumero(item.MediaProducaoLitros, 2);

            // Example: with cached text "Valor" and symbol "R$", the title becomes "Valor R$ ",
            // including the trailing space.
            TextViewValor.Text = String.Format(TextoValor + " {0} ", Preco);

            // Requires IDCategoriaAnimal to have a value (.Value throws otherwise) and the
            // repository to return a category for that id.
            var categoria = categoriaAnimalRepository.GetPorID(item.IDCategoriaAnimal.Value);
            // The category flag is compared through its string form. Only "0" hides the milk
            // fields, and every other value shows them.
            if (categoria.ControleLeiteiro.ToString() == "0")
            {
                // Invisible, not Gone, so the hidden fields still take up their space and the
                // row's layout does not shift.
                TextViewQuantidadeLitrosDia.Visibility = ViewStates.Invisible;
                MediaProducaoLeite.Visibility = ViewStates.Invisible;
                ProducaoLeite.Visibility = ViewStates.Invisible;
                TextViewMensal.Visibility = ViewStates.Invisible;
            }
            else
            {
                TextViewQuantidadeLitrosDia.Visibility = ViewStates.Visible;
                MediaProducaoLeite.Visibility = ViewStates.Visible;
                ProducaoLeite.Visibility = ViewStates.Visible;
                TextViewMensal.Visibility = ViewStates.Visible;
            }
            return convertView;
        }
    }

    // base-class adapters 
    public class  RebanhoPotencialDetalhamentoAdapter : BaseAdapter<RebanhoPotencial>
    {
        /// <summary>
        /// Same roles as in the summary adapter: context for inflating, the caller's list instance,
        /// and the cached base title text.
        /// </summary>
        Activity context;
        List<RebanhoPotencial> items { get; set; }
        string TextoValor;

        /// <summary>
        /// Per-adapter switches fixed at construction. Each one controls a pair of label-plus-value
        /// views in every row.
        /// </summary>
        bool apresentarClassificacao;
        bool apresentarAreaDeAlocacao;
        bool apresentarCategoria;

        private CategoriaAnimalRepository categoriaAnimalRepository => CategoriaAnimalRepository.Instance;
        private System.Globalization.NumberFormatInfo configMonetaria = DCConfiguracoesMonetarias.GetNumberFormatter();
        private global::com.pelnedex.crm.domain.configuracao.Configuracao NOMENCLATURA_RACA = ConfiguracaoRepository.Instance.GetConfiguracao(DCConfiguracao.NOMENCLATURA_RACA);
        private global::com.pelnedex.crm.domain.configuracao.Configuracao NOMENCLATURA_CATEGORIA = ConfiguracaoRepository.Instance.GetConfiguracao(DCConfiguracao.NOMENCLATURA_CATEGORIA);

        /// <summary>
        /// All three display flags default to true, so callers pass only the sections they want to
        /// hide.
        /// </summary>
        public RebanhoPotencialDetalhamentoAdapter(Activity context, List<RebanhoPotencial> list, bool _apresentarClassificacao=true, bool _apresentarAreaDeAlocacao = true , bool _apresentarCategoria = true)
        {
            this.context = context;
            items = list;
            apresentarClassificacao = _apresentarClassificacao;
            apresentarAreaDeAlocacao = _apresentarAreaDeAlocacao;
            apresentarCategoria = _apresentarCategoria;
        }
        public override RebanhoPotencial this[int position]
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
        /// <summary>
        /// Binds one detail row. It reuses the caching, nomenclature and milk-field logic of the
        /// summary adapter, then applies the three display flags last.
        /// </summary>
        public override View GetView(int position, View convertView, ViewGroup parent)
        {
            var item = this[position];

            // Same reuse-or-inflate rule as the other adapters, with the detail row layout.
            convertView = convertView ?? context.LayoutInflater.Inflate(Resource.Layout.rebanhopotencial_detalhelistagem_detalhamento_activity, null);

            var Preco = configMonetaria.CurrencySymbol;
            TextView TextViewAreaDeAlocacaoTitulo = convertView.FindViewById<TextView>(Resource.Id.rebanhopotencial_detalhamento_rebanho_area_text_view_titulo);
            TextView TextViewID_TipoAnimal = convertView.FindViewById<TextView>(Resource.Id.rebanhopotencial_detalhamento_rebanho_categoria_text_view);
            TextView TextViewQuantidade = convertView.FindViewById<TextView>(Resource.Id.rebanhopotencial_detalhamento_rebanho_quantidade_text_view);
            TextView TextViewValor = convertView.FindViewById<TextView>(Resource.Id.rebanhopotencial_detalhamento_rebanho_titulo_text_view);
            TextView TextViewCategoria = convertView.FindViewById<TextView>(Resource.Id.rebanhopotencial_detalhamento_rebanho_classificacao_text_view_titulo);
            TextView TextViewAreaDeAlocacao = convertView.FindViewById<TextView>(Resource.Id.rebanhopotencial_detalhamento_rebanho_area_text_view);

            TextView TextViewValorMensal = convertView.FindViewById<TextView>(Resource.Id.rebanhopotencial_detalhamento_rebanho_mensal_text_view);
            TextView TextViewRaca = convertView.FindViewById<TextView>(Resource.Id.rebanhopotencial_detalhamento_rebanho_raca_text_view_titulo);
            TextView TextViewID_Raca = convertView.FindViewById<TextView>(Resource.Id.rebanhopotencial_detalhamento_rebanho_raca_text_view);
            TextView TextViewQuantidadeLitrosDia = convertView.FindViewById<TextView>(Resource.Id.rebanhopotencial_detalhamento_producao_text_view);
            TextView TextViewMensal = convertView.FindViewById<TextView>(Resource.Id.rebanhopotencial_detalhamento_rebanho_potencial_text_view);
            TextView ProducaoLeite = convertView.FindViewById<TextView>(Resource.Id.rebanhopotencial_detalhamento_producao_litros_text_view);
            TextView MediaProducaoLeite = convertView.FindViewById<TextView>(Resource.Id.rebanhopotencial_detalhamento_media_text_view);

            #region Configurações
            // Same one-time capture of the base title as in the summary adapter, for the same
            // reason.
            if (TextoValor == null)
            {
                TextoValor = TextViewValor.Text;
            }
            if (NOMENCLATURA_RACA != null)
            {
                TextViewRaca.Text = NOMENCLATURA_RACA.valor;
            }
            if (NOMENCLATURA_CATEGORIA != null)
            {
                TextViewCategoria.Text = NOMENCLATURA_CATEGORIA.valor;
            }
            #endregion


            // This uses a different ToNumero overload from the summary row: null, false and false
            // are passed instead of a decimal count.
            TextViewQuantidade.Text = System.DCExtension.ToNumero(item.NumeroAnimais, null, false, false);
            TextViewID_TipoAnimal.Text = item.Descricao_CategoriaAnimal + "";
            TextViewID_Raca.Text = item.Descricao_Raca + "";
            TextViewValor.Text = String.Format(TextoValor + " {0} ", Preco);

            // Extension-method call of the same ToMoeda used by the other two adapters.
            TextViewValorMensal.Text = item.PotencialTotal.ToMoeda();

            // When the description is null the text is cleared, so a recycled view shows no
            // previous value.
            if (item.Descricao_TalhaoFisico != null)
            {   
                TextViewAreaDeAlocacao.Text = item.Descricao_TalhaoFisico + "";
            }
            else
            {
                TextViewAreaDeAlocacao.Text = "";
            }

            // Litre values are formatted with 2 as the second argument, as in the summary row.
            TextViewQuantidadeLitrosDia.Text = System.DCExtension.ToNumero(item.ProducaoLitros, 2);
            MediaProducaoLeite.Text = System.DCExtension.ToNumero(item.MediaProducaoLitros, 2);

            // Same precondition as in the summary row: IDCategoriaAnimal must be set and its
            // category must exist.
            var categoria = categoriaAnimalRepository.GetPorID(item.IDCategoriaAnimal.Value);
            // Same "0" string test as in the summary row.
            if (categoria.ControleLeiteiro.ToString() == "0")
            {
                TextViewQuantidadeLitrosDia.Visibility = ViewStates.Invisible;
                MediaProducaoLeite.Visibility = ViewStates.Invisible;
                ProducaoLeite.Visibility = ViewStates.Invisible;
                TextViewMensal.Visibility = ViewStates.Invisible;
            }
            else
            {
                TextViewQuantidadeLitrosDia.Visibility = ViewStates.Visible;
                MediaProducaoLeite.Visibility = ViewStates.Visible;
                ProducaoLeite.Visibility = ViewStates.Visible;
                TextViewMensal.Visibility = ViewStates.Visible;
            }

            #region Configurações
            // The flags run after all text is bound, so they override any visibility set earlier.
            // apresentarCategoria governs the breed label and its value.
            if (apresentarCategoria)
            {
                TextViewRaca.Visibility = ViewStates.Visible;
                TextViewID_Raca.Visibility = ViewStates.Visible;
            }
            else
            {
                // This pair uses Gone, so it frees its space. The other two flags use Invisible
                // and leave a blank gap.
                TextViewRaca.Visibility = ViewStates.Gone;
                TextViewID_Raca.Visibility = ViewStates.Gone;
            }
            // apresentarClassificacao governs the view titled with the category nomenclature and
            // the category description.
            if (!apresentarClassificacao)
            {
                TextViewCategoria.Visibility = ViewStates.Invisible;
                TextViewID_TipoAnimal.Visibility = ViewStates.Invisible;
            }
            else
            {
                TextViewCategoria.Visibility = ViewStates.Visible;
                TextViewID_TipoAnimal.Visibility = ViewStates.Visible;
            }
            // apresentarAreaDeAlocacao governs the allocation-area title and its value.
            if (!apresentarAreaDeAlocacao)
            {
                TextViewAreaDeAlocacaoTitulo.Visibility = ViewStates.Invisible;
                TextViewAreaDeAlocacao.Visibility = ViewStates.Invisible;
            }
            else
            {
                TextViewAreaDeAlocacaoTitulo.Visibility = ViewStates.Visible;
                TextViewAreaDeAlocacao.Visibility = ViewStates.Visible;
            }
            #endregion

            return convertView;
        }
    }

    // base-class adapters 
    public class RebanhoPotencialTotalAdapter : BaseAdapter<RebanhoPotencial>
    {
        Activity context;
        List<RebanhoPotencial> items { get; set; }
        /// <summary>
        /// Base title text for the totals row, cached on the first call like TextoValor in the
        /// other adapters.
        /// </summary>
        string TextoTotal;

        private System.Globalization.NumberFormatInfo configMonetaria = DCConfiguracoesMonetarias.GetNumberFormatter();
        /// <summary>
        /// Only the animal-type label is configurable in this layout.
        /// </summary>
        private global::com.pelnedex.crm.domain.configuracao.Configuracao NOMENCLATURA_TIPOANIMAL = ConfiguracaoRepository.Instance.GetConfiguracao(DCConfiguracao.NOMENCLATURA_TIPOANIMAL);

        public RebanhoPotencialTotalAdapter(Activity context, List<RebanhoPotencial> list)
        {
            this.context = context;
            items = list;
        }
        public override RebanhoPotencial this[int position]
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
        /// <summary>
        /// Binds a totals row: dates, total potential, head count and animal type, with no category
        /// lookup or visibility changes.
        /// </summary>
        public override View GetView(int position, View convertView, ViewGroup parent)
        {
            var item = this[position];

            convertView = convertView ?? context.LayoutInflater.Inflate(Resource.Layout.rebanhopotencial_detalhelistagem_total_activity, null);

            var Preco = configMonetaria.CurrencySymbol;
            TextView TextViewDataLevantamento = convertView.FindViewById<TextView>(Resource.Id.rebanhopotencial_detalhamento_txtdata);
            TextView TextViewDataCadastro = convertView.FindViewById<TextView>(Resource.Id.rebanhopotencial_detalhamento_txt_datacadastro);
            TextView TextViewValorMensal = convertView.FindViewById<TextView>(Resource.Id.rebanhopotencial_detalhamento_txt_mensal);
            TextView TextViewQuantidadeTotal = convertView.FindViewById<TextView>(Resource.Id.rebanhopotencial_detalhamento_txt_quantidade);
            TextView TextViewID_Raca = convertView.FindViewById<TextView>(Resource.Id.rebanhopotencial_detalhamento_text_total_view);
            TextView TextViewValor = convertView.FindViewById<TextView>(Resource.Id.rebanhopotencial_detalhamento_rebanho_titulo_text_view);
            TextView TextViewRaca_Titulo = convertView.FindViewById<TextView>(Resource.Id.rebanhopotencial_detalhamento_txt_raca);

            #region Configurações
            if (TextoTotal == null)
            {
                TextoTotal = TextViewValor.Text;
            }
            if (NOMENCLATURA_TIPOANIMAL != null)
            {
                // The configured animal-type label goes into the title view that sits beside the
                // animal-type value.
                TextViewRaca_Titulo.Text = NOMENCLATURA_TIPOANIMAL.valor;
            }
            #endregion

            TextViewDataLevantamento.Text = item.DataLevantamento.Date.ToString("dd/MM/yyyy");
            TextViewDataCadastro.Text = item.DataCadastro.Date.ToString("dd/MM/yyyy");
            TextViewValorMensal.Text = System.DCExtension.ToMoeda(item.PotencialTotal);
            // Head count is formatted with 0 as the second argument, as in the summary row.
            TextViewQuantidadeTotal.Text = System.DCExtension.ToNumero(item.NumeroAnimais, 0);
            // Shows the animal-type description, with null turned into empty text.
            TextViewID_Raca.Text = item.Descricao_TipoAnimal + "";
            // Same composition as in the other adapters, e.g. "Total R$ " when the cached text is
            // "Total" and the symbol is "R$".
            TextViewValor.Text = String.Format(TextoTotal + " {0} ", Preco);
 
            return convertView;
        }
    }

  
}
