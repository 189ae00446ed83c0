/*
 * Shows, for one dairy-herd inspection and a chosen year, a month-by-month table and a line chart
 * that set needs against what pastures and diet feeds supply. OnCreate reads the inspection ID and
 * the partner, then wires the year buttons and the category picker. Setting the year and category
 * texts fires TextChanged, and each such change calls PreencheTela to rebuild the screen.
 * PreencheTela loads the pasture rows and adds each month's feed dry matter from
 * GetListSilagemERacao. It then passes the list to GerarGrafico for the chart and row colours, and
 * writes the product, total and difference rows. Table rows carry the index of their chart series,
 * so OnClick can toggle that series' fill.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using Android.App;
using Android.Content;
using Android.Content.PM;
using Android.OS;
using Android.Runtime;
using Android.Text;
using Android.Views;
using Android.Widget;
using com.pelnedex.crm.arquitetura.cm.geral;
using com.pelnedex.crm.arquitetura.regras.atendimento;
using com.pelnedex.crm.arquitetura.repository.atendimento;
using com.pelnedex.crm.arquitetura.repository.produto;
using com.pelnedex.crm.arquitetura.repository.rebanholeiteiro;
using com.pelnedex.crm.domain.consulta;
using com.pelnedex.crm.domain.produto;
using com.pelnedex.crm.domain.rebanholeiteiro;
using com.pelnedex.crm.utils;
using com.pelnedex.crm.utils.componentes;

using AChartEngine;
using AChartEngine.Model;
using AChartEngine.Renderer;

using CRM.DAO;

using ADroid = Android;
using Java.Text;
using Android.Support.V4.Content;
using Android.Graphics;
using static com.pelnedex.crm.activities.rebanholeiteiro.ResumoPastagemActivity;

namespace com.pelnedex.crm.activities.rebanholeiteiro
{
    /// <summary>
    /// Declaring keyboard, orientation and screen-size changes as handled means Android does not
    /// recreate the activity on rotation. The built table, chart and selected categories stay in
    /// memory instead of being rebuilt by OnCreate.
    /// </summary>
    [Activity(Label = "ResumoPastagemActivity",ConfigurationChanges = ConfigChanges.KeyboardHidden|ConfigChanges.Orientation|ConfigChanges.ScreenSize)]
    public class ResumoPastagemActivity : CRMActivity, View.IOnClickListener
    {
        /// <summary>
        /// Shared repository singletons. pastagemProdutoDAO supplies the pasture rows, the needs
        /// list and the monthly pasture products; categoriaAnimalDAO supplies the category choices.
        /// </summary>
        private PastagemProdutoRepository pastagemProdutoDAO = PastagemProdutoRepository.Instance;
        private CategoriaAnimalRepository categoriaAnimalDAO = CategoriaAnimalRepository.Instance;
        /// <summary>
        /// The table's product rows and the chart's pasture series, in the same order. PreencheTela
        /// replaces it on every refresh and appends feed products to it before charting.
        /// </summary>
        private List<PastagemProdutoMes> listResumoPastagem;
        /// <summary>
        /// These expression-bodied properties look the view up on every access, so they return null
        /// until SetContentView has run in OnCreate.
        /// </summary>
        private EditText ovTXT_Ano => FindViewById<EditText>(Resource.Id.ovTXT_Ano);
        private CustomFormEditText ovTXT_CategoriaAnimal => FindViewById<CustomFormEditText>(Resource.Id.ovTXT_CategoriaAnimal);
        /// <summary>
        /// The two lists are compared by count only. When the counts are equal, the picker shows
        /// TODAS and the category filter sent to the repositories is an empty string.
        /// </summary>
        List<CategoriaAnimal> categoriasDisponiveisParaSelecionar = new List<CategoriaAnimal>();
        List<CategoriaAnimal> categoriasSelecionadas = new List<CategoriaAnimal>();
        /// <summary>
        /// Parsed from the string extra of the same name. Every repository call here reads .Value,
        /// so the screen needs that extra to be present.
        /// </summary>
        private long? IDVistoriaRebanhoLeiteiro;
        private Button ovBT_Menos => FindViewById<Button>(Resource.Id.ovBT_Menos);
        private Button ovBT_Mais => FindViewById<Button>(Resource.Id.ovBT_Mais);
        private LinearLayout ovLL_Vazio => FindViewById<LinearLayout>(Resource.Id.ovLL_Vazio);
        private TableLayout ovTL_Tabela => FindViewById<TableLayout>(Resource.Id.ovTL_Tabela);

        /// <summary>
        /// Month abbreviations used as X labels 0 to 11. They follow the January-to-December order
        /// of the producao_* fields.
        /// </summary>
        private string[] MESES = new string[] { "Jan", "Fev", "Mar", "Abr", "Mai", "Jun", "Jul", "Ago", "Set", "Out", "Nov", "Dez" };

        /// <summary>
        /// dataset and multiRenderer are kept after GerarGrafico so that OnClick can rebuild the
        /// chart view from them with one series' fill changed. cf holds the view currently shown.
        /// </summary>
        private XYMultipleSeriesDataset dataset { get; set; }
        private GraphicalView cf { get; set; }
        private XYMultipleSeriesRenderer multiRenderer { get; set; }

        /// <summary>
        /// One params object is shared by every row and cell this class creates.
        /// </summary>
        TableRow.LayoutParams LayoutParameters = new TableRow.LayoutParams(
            TableRow.LayoutParams.MatchParent,
            TableRow.LayoutParams.WrapContent
        );

        /// <summary>
        /// Partner whose pasture data is read. It comes from the current attendance, or from the
        /// inspection's own attendance when that value is 0.
        /// </summary>
        private long IDParceiro;

        /// <summary>
        /// The field initializer runs once, when the activity object is built. It keeps the first
        /// consumption-factor record, or null when there is none, and GetListSilagemERacao reads
        /// its factors for every month.
        /// </summary>
        ConsumoRebanhoLeiteiro consumoRebanhoLeiteiro = ConsumoRebanhoLeiteiroRepository.Instance.Select().FirstOrDefault();
        
        public ResumoPastagemActivity() : base(2131559010,"",false,false){}

        /// <summary>
        /// Pixel widths given to the value cells and the description cells of the table.
        /// </summary>
        const int WIDTH_VALOR = 90;
        const int WIDTH_DESCRICAO = 180;

        /// <summary>
        /// Padding applied to every table row built in PreencheTela.
        /// </summary>
        const int PADDING_TOP = 25;
        const int PADDING_BOTTOM = 25;
        const int PADDING_LEFT = 10;
        const int PADDING_RIGHT = 10;

        protected override void OnCreate(Bundle bundle)
        {
            // Any exception during setup is reported through DCUtils.EnviaInsights and shown as a
            // bottom message, and the screen stays open.
            try
            {
                base.OnCreate(bundle);
                // When the base class reports that the activity is closing, setup stops here and
                // no view or handler is created.
                if (FechandoActivity()) return;
                IDVistoriaRebanhoLeiteiro = null;

                // The ID arrives as a string extra. An absent or empty extra leaves the field
                // null.
                if (!string.IsNullOrEmpty(Intent.GetStringExtra("IDVistoriaRebanhoLeiteiro"))) IDVistoriaRebanhoLeiteiro = Convert.ToInt64(Intent.GetStringExtra("IDVistoriaRebanhoLeiteiro"));

                var vistoria = VistoriaRebanhoLeiteiroRepository.Instance.GetPorID(IDVistoriaRebanhoLeiteiro.Value);
                IDParceiro = RegraAtendimento.atendimento.idParceiro;
                // The inspection is loaded above even when it isn't needed. Its IDAtendimento is
                // used only when the current attendance has no partner (ID 0).
                if(IDParceiro==0) IDParceiro = AtendimentoRepository.Instance.GetPorID(vistoria.IDAtendimento).idParceiro;

                // This must come before the handler wiring below, because the view properties find
                // their views in this layout.
                SetContentView(Resource.Layout.edicao_resumo_pastagem);

                // The handlers are attached before the year and category texts are set, so those
                // two assignments fire TextChanged and trigger the first PreencheTela calls.
                ovBT_Menos.Click += ovBT_Menos_Click;
                ovBT_Mais.Click += ovBT_Mais_Click;
                ovTXT_Ano.TextChanged += ovTXT_Ano_TextChanged;
                ovTXT_CategoriaAnimal.Click += (s, e) =>
                {
                    // multiseletorAberto stops a second picker from opening on a double tap, and
                    // OnActivityResult clears it. The current selection goes out as a
                    // comma-separated ID list; for example, categories 3 and 5 give "3,5".
                    if (!multiseletorAberto)
                    {
                        var intent = new Intent(this, typeof(ConsultaCategoriaAnimalActivity));
                        intent.PutExtra("listCategoriasSelecionadas", String.Join(",",categoriasSelecionadas.Select(ca => ca.IDCategoriaAnimal)));
                        // Request code 0 routes the picker's result to the category branch of
                        // OnActivityResult.
                        StartActivityForResult(intent, requestCode: 0);
                        multiseletorAberto = true;
                    }
                };
                ovTXT_CategoriaAnimal.TextChanged += ovTXT_CategoriaAnimal_TextChanged;

                // This assignment triggers PreencheTela while both category lists are still empty.
                // Because 0 equals 0, that first pass runs with no category filter.
                ovTXT_Ano.Text = Contexto.Instance.DataHoraAtual.Year.ToString();

                // Both lists are filled by separate Select calls, so every category starts out
                // selected.
                categoriasDisponiveisParaSelecionar = categoriaAnimalDAO.Select();
                categoriasSelecionadas = categoriaAnimalDAO.Select();
                if (categoriasSelecionadas == null) categoriasSelecionadas = new List<CategoriaAnimal>();

                // Example: with three categories all selected, the text is TODAS. With two of the
                // three selected, it is their descriptions joined by "; ".
                var text = String.Join("; ", categoriasSelecionadas.Select(ca => ca.Descricao).ToArray());
                if (categoriasDisponiveisParaSelecionar.Count() == categoriasSelecionadas.Count()) text = "TODAS";

                // Setting the text fires ovTXT_CategoriaAnimal_TextChanged, which rebuilds the
                // screen now that the category lists are loaded.
                ovTXT_CategoriaAnimal.Text = text;
            }
            catch (Exception ex)
            {
                DCUtils.EnviaInsights(ex);
                DCUtils.MostraMensagem(string.Empty, $"ex.Message: {ex.Message}", DCMessagePosition.Bottom);
            }
        }

        private void ovBT_Menos_Click(object sender, EventArgs e)
        {
            // A year field that is not a whole number is left as it is. The same applies to the +
            // button.
            if (int.TryParse(ovTXT_Ano.Text, out int ano))
                ovTXT_Ano.Text = (ano - 1).ToString();
        }

        private void ovBT_Mais_Click(object sender, EventArgs e)
        {
            // Changing the text fires ovTXT_Ano_TextChanged, which rebuilds the screen for the new
            // year.
            if (int.TryParse(ovTXT_Ano.Text, out int ano))
                ovTXT_Ano.Text = (ano + 1).ToString();
        }

        /// <summary>
        /// Every change to the year rebuilds the table and the chart, whether typed or made by the
        /// buttons. A partial or non-numeric year clears the rows, and PreencheTela stops there.
        /// </summary>
        private void ovTXT_Ano_TextChanged(object sender, global::Android.Text.TextChangedEventArgs e)
        {
            PreencheTela();
        }
        /// <summary>
        /// The category text changes only after the selection list has been updated, so this
        /// refresh reads the new selection.
        /// </summary>
        private void ovTXT_CategoriaAnimal_TextChanged(object sender, global::Android.Text.TextChangedEventArgs e)
        {
            PreencheTela();
        }

        /// <summary>
        /// Builds the chart from one series per pasture row plus a final flat series for the first
        /// needs item. It stores each row's border colour in cor, adds the chart view to
        /// grafico_pastagem and returns the same list. Series order equals list order, and OnClick
        /// relies on that.
        /// </summary>
        private List<PastagemProdutoMes> GerarGrafico(List<PastagemProdutoMes> listResumoPastagem, List<Item> listNecessidades)
        {
            // A new renderer and dataset replace the fields on each call, so OnClick always works
            // on the latest chart.
            multiRenderer = new XYMultipleSeriesRenderer();
            multiRenderer.XLabels = 1;
            multiRenderer.SetPanEnabled(false, false);
            multiRenderer.SetZoomEnabled(false, false);
            multiRenderer.BackgroundColor = Color.Transparent;
            // The margins are top, left, bottom and right. The wide left margin leaves room for
            // the right-aligned Y labels.
            multiRenderer.SetMargins(new int[] { 5, 110, 20, 25 });
            multiRenderer.MarginsColor = Color.White;
            multiRenderer.XLabelsColor = Color.Black;
            multiRenderer.LabelsColor = Color.Black;
            multiRenderer.ApplyBackgroundColor = true;
            multiRenderer.LabelsTextSize = 25;
            multiRenderer.SetYLabelsAlign(Paint.Align.Right);
            multiRenderer.ZoomButtonsVisible = true;

            // Text labels at X positions 0 to 11 stand in for numbers on the month axis.
            for (int i = 0; i < MESES.Length; i++)
            {
                multiRenderer.AddXTextLabel(i, MESES[i]);
            }

            XYSeries xysLinhaPastagem = null;

            dataset = new XYMultipleSeriesDataset();

            // The colour starts at azul_xamarin, but the switch below advances it before use, so
            // the first series is drawn in azulescuro. The cycle runs azulescuro, verde, vermelho,
            // laranja, roxo, azul_xamarin and then repeats, so the seventh row gets azulescuro
            // again.
            var corAtualIndex = Resource.Color.azul_xamarin;
            double MaiorValorPastagem = 0;
            for (int i = 0; i < listResumoPastagem.Count; i++)
            {
                // Produção Pasto
                xysLinhaPastagem = new XYSeries("");
                // On the chart a missing month counts as 0, while the table shows that cell blank.
                xysLinhaPastagem.Add(0, Convert.ToDouble(listResumoPastagem[i].producao_jan.GetValueOrDefault()));
                xysLinhaPastagem.Add(1, Convert.ToDouble(listResumoPastagem[i].producao_fev.GetValueOrDefault()));
                xysLinhaPastagem.Add(2, Convert.ToDouble(listResumoPastagem[i].producao_mar.GetValueOrDefault()));
                xysLinhaPastagem.Add(3, Convert.ToDouble(listResumoPastagem[i].producao_abr.GetValueOrDefault()));
                xysLinhaPastagem.Add(4, Convert.ToDouble(listResumoPastagem[i].producao_mai.GetValueOrDefault()));
                xysLinhaPastagem.Add(5, Convert.ToDouble(listResumoPastagem[i].producao_jun.GetValueOrDefault()));
                xysLinhaPastagem.Add(6, Convert.ToDouble(listResumoPastagem[i].producao_jul.GetValueOrDefault()));
                xysLinhaPastagem.Add(7, Convert.ToDouble(listResumoPastagem[i].producao_ago.GetValueOrDefault()));
                xysLinhaPastagem.Add(8, Convert.ToDouble(listResumoPastagem[i].producao_set.GetValueOrDefault()));
                xysLinhaPastagem.Add(9, Convert.ToDouble(listResumoPastagem[i].producao_out.GetValueOrDefault()));
                xysLinhaPastagem.Add(10, Convert.ToDouble(listResumoPastagem[i].producao_nov.GetValueOrDefault()));
                xysLinhaPastagem.Add(11, Convert.ToDouble(listResumoPastagem[i].producao_dez.GetValueOrDefault()));
                dataset.AddSeries(xysLinhaPastagem);

                // Tracks the highest monthly value across the pasture series only. The needs line
                // is not included, and this maximum shapes the Y labels below.
                MaiorValorPastagem = xysLinhaPastagem.MaxY > MaiorValorPastagem ? xysLinhaPastagem.MaxY : MaiorValorPastagem;
                // iniciando as configurações da linha produção


                XYSeriesRenderer pointsRendererPastagem1 = new XYSeriesRenderer();
                pointsRendererPastagem1.FillPoints = true;
                pointsRendererPastagem1.LineWidth = 3;
                pointsRendererPastagem1.DisplayChartValues = true;
                pointsRendererPastagem1.ChartValuesTextSize = 25;
                pointsRendererPastagem1.ChartValuesTextAlign = Paint.Align.Right;

                // The value labels on each point use the platform's locale number format.
                pointsRendererPastagem1.ChartValuesFormat = NumberFormat.NumberInstance;
                switch (corAtualIndex)
                {
                    case Resource.Color.vermelho:
                        corAtualIndex = Resource.Color.laranja;
                        break;
                    case Resource.Color.roxo:
                        corAtualIndex = Resource.Color.azul_xamarin;
                        break;
                    case Resource.Color.azulescuro:
                        corAtualIndex = Resource.Color.verde;
                        break;
                    case Resource.Color.azul_xamarin:
                        corAtualIndex = Resource.Color.azulescuro;
                        break;
                    case Resource.Color.verde:
                        corAtualIndex = Resource.Color.vermelho;
                        break;
                    case Resource.Color.laranja:
                        corAtualIndex = Resource.Color.roxo;
                        break;
                }

                // The line colour is resolved from the resource ID through ContextCompat.
                pointsRendererPastagem1.Color = ContextCompat.GetColor(this, corAtualIndex);

                var pasto = listResumoPastagem[i];
                // cor holds the border variant of the line colour. The table paints the row with
                // it, and OnClick uses it as the fill colour.
                switch (corAtualIndex)
                {
                    case Resource.Color.vermelho:
                        pasto.cor = Resource.Color.vermelho_borda;
                        break;
                    case Resource.Color.roxo:
                        pasto.cor = Resource.Color.roxo_borda;
                        break;
                    case Resource.Color.azulescuro:
                        pasto.cor = Resource.Color.azulescuro_borda;
                        break;
                    case Resource.Color.azul_xamarin:
                        pasto.cor = Resource.Color.azul_xamarin_borda;
                        break;
                    case Resource.Color.verde:
                        pasto.cor = Resource.Color.verde_borda;
                        break;
                    case Resource.Color.laranja:
                        pasto.cor = Resource.Color.laranja_borda;
                        break;
                    default:
                        pasto.cor = Resource.Color.azul_xamarin_borda;
                        break;
                }
                // adicionando estas configurações a um XYSeriesRenderer
                XYSeriesRenderer.FillOutsideLine fillOutsideLine = new XYSeriesRenderer.FillOutsideLine(XYSeriesRenderer.FillOutsideLine.FillOutsideLineBehaviorType.Below);
                fillOutsideLine.Color = Color.Transparent;
                pointsRendererPastagem1.AddFillOutsideLine(fillOutsideLine);
                // adicionando o XYSeriesRenderer da linha
                multiRenderer.AddSeriesRenderer(pointsRendererPastagem1);
            }

            // The needs series repeats the valor of listNecessidades[0] for all twelve months,
            // which draws a horizontal line. A null valor becomes 0.
            xysLinhaPastagem = new XYSeries("");
            xysLinhaPastagem.Add(0, Convert.ToDouble(listNecessidades[0].valor.GetValueOrDefault(0)));
            xysLinhaPastagem.Add(1, Convert.ToDouble(listNecessidades[0].valor.GetValueOrDefault(0)));
            xysLinhaPastagem.Add(2, Convert.ToDouble(listNecessidades[0].valor.GetValueOrDefault(0)));
            xysLinhaPastagem.Add(3, Convert.ToDouble(listNecessidades[0].valor.GetValueOrDefault(0)));
            xysLinhaPastagem.Add(4, Convert.ToDouble(listNecessidades[0].valor.GetValueOrDefault(0)));
            xysLinhaPastagem.Add(5, Convert.ToDouble(listNecessidades[0].valor.GetValueOrDefault(0)));
            xysLinhaPastagem.Add(6, Convert.ToDouble(listNecessidades[0].valor.GetValueOrDefault(0)));
            xysLinhaPastagem.Add(7, Convert.ToDouble(listNecessidades[0].valor.GetValueOrDefault(0)));
            xysLinhaPastagem.Add(8, Convert.ToDouble(listNecessidades[0].valor.GetValueOrDefault(0)));
            xysLinhaPastagem.Add(9, Convert.ToDouble(listNecessidades[0].valor.GetValueOrDefault(0)));
            xysLinhaPastagem.Add(10, Convert.ToDouble(listNecessidades[0].valor.GetValueOrDefault(0)));
            xysLinhaPastagem.Add(11, Convert.ToDouble(listNecessidades[0].valor.GetValueOrDefault(0)));
            dataset.AddSeries(xysLinhaPastagem);

            // This renderer has no FillOutsideLine. It is added last, at index
            // listResumoPastagem.Count, which no table row ID reaches.
            XYSeriesRenderer pointsRendererPastagem = new XYSeriesRenderer();
            pointsRendererPastagem.FillPoints = true;
            pointsRendererPastagem.LineWidth = 3;
            pointsRendererPastagem.DisplayChartValues = true;
            pointsRendererPastagem.Color = Color.DarkGoldenrod;

            multiRenderer.AddSeriesRenderer(pointsRendererPastagem);

            // Setting the automatic labels to zero leaves only the text labels added here. With a
            // needs value N = 100 and a highest pasture M = 400, the Y labels sit at 0, 50, 100,
            // 250 and 400, plus an unlabelled mark at 500.
            multiRenderer.YLabels = 0;
            multiRenderer.XLabels = 0;
            multiRenderer.AddYTextLabel(0, "");
            multiRenderer.AddYTextLabel(Convert.ToDouble(listNecessidades[0].valor.GetValueOrDefault(0)) / 2, (Convert.ToDouble(listNecessidades[0].valor.GetValueOrDefault(0)) / 2).ToString());
            multiRenderer.AddYTextLabel(Convert.ToDouble(listNecessidades[0].valor.GetValueOrDefault(0)), listNecessidades[0].valor.GetValueOrDefault(0).ToString());
            multiRenderer.AddYTextLabel((Convert.ToDouble(listNecessidades[0].valor.GetValueOrDefault(0)) + MaiorValorPastagem) / 2, ((Convert.ToDouble(listNecessidades[0].valor.GetValueOrDefault(0)) + MaiorValorPastagem) / 2).ToString());
            multiRenderer.AddYTextLabel(MaiorValorPastagem, MaiorValorPastagem.ToString());
            multiRenderer.AddYTextLabel(MaiorValorPastagem + (MaiorValorPastagem / 4), "");

            multiRenderer.SetYLabelsColor(0, Color.Black);
            // The axis top is 25% above the highest pasture value. When every pasture value is 0,
            // both M and the axis top are 0.
            multiRenderer.SetYAxisMax(MaiorValorPastagem + (MaiorValorPastagem / 4), 0);
            multiRenderer.LabelsColor = Color.Black;

            multiRenderer.LabelFormat = NumberFormat.NumberInstance;
            var chart = FindViewById<FrameLayout>(Resource.Id.grafico_pastagem);
            // The view gets a white background and the ovTL_Grafico ID. OnClick recreates it with
            // the same settings except the ID.
            cf = ChartFactory.GetLineChartView(this, dataset, multiRenderer);
            cf.SetPadding(0, 0, 20, 0);
            cf.SetBackgroundColor(ADroid.Graphics.Color.White);
            cf.Id = Resource.Id.ovTL_Grafico;
            chart.AddView(cf);

            return listResumoPastagem;
        }
        /// <summary>
        /// Rebuilds the table for the year in ovTXT_Ano: a NECESSIDADES row, one row per pasture or
        /// feed product, a TOTAIS row and a DIFERENÇAS row, with the chart built in between. Each
        /// call reloads the pasture rows from the repository, so feed dry matter added to the list
        /// does not pile up across refreshes.
        /// </summary>
        private void PreencheTela()
        {
            // The table's first child is kept and every row after it is removed, so repeated
            // refreshes don't stack rows.
            if (ovTL_Tabela.ChildCount > 1) ovTL_Tabela.RemoveViews(1, ovTL_Tabela.ChildCount - 1);

            // A year that doesn't parse leaves only the first child in the table.
            if (!int.TryParse(ovTXT_Ano.Text, out int Ano)) return;

            // The category filter is a comma-separated ID list, or empty when all categories are
            // selected. It is passed to the needs query and to GetListSilagemERacao.
            string listCategoria = String.Join(",",categoriasSelecionadas.Select(ca => ca.IDCategoriaAnimal));
            if (categoriasDisponiveisParaSelecionar.Count() == categoriasSelecionadas.Count()) listCategoria = "";
            
            listResumoPastagem = pastagemProdutoDAO.findPastagemProdutoMes(IDParceiro,IDVistoriaRebanhoLeiteiro.Value, Ano).ToList();
            // With no pasture rows, the empty-state panel is shown and the chart frame is cleared.
            // Feed products are not looked at in that case.
            if (listResumoPastagem.Count == 0)
            {
                ovLL_Vazio.Visibility = ViewStates.Visible;
                ovTL_Tabela.Visibility = ViewStates.Gone;
                FindViewById<FrameLayout>(Resource.Id.grafico_pastagem).RemoveAllViews();
                return;
            }
            ovLL_Vazio.Visibility = ViewStates.Gone;
            ovTL_Tabela.Visibility = ViewStates.Visible;

            //TableRow - Necessidades Inicio
            TableRow tr = new TableRow(this);
            tr.SetPadding(PADDING_LEFT, PADDING_TOP, PADDING_RIGHT, PADDING_BOTTOM);
            tr.LayoutParameters = LayoutParameters;
            tr.SetBackgroundResource(Resource.Color.cinzaClaro);

            tr.AddView(GetTextView_Descricao("NECESSIDADES", negrito: true));

            // The needs list must hold items with ids 1 to 12, one per month; First throws when
            // one is missing. The last cell of the row is the sum of every item's valor.
            var ListItem = pastagemProdutoDAO.preencheNecessidadeList(IDVistoriaRebanhoLeiteiro.Value, Ano, listCategoria);

            //.Campos de Item
            tr.AddView(GetTextView_Valor(ListItem.First(i => i.id == 1).valor));
            tr.AddView(GetTextView_Valor(ListItem.First(i => i.id == 2).valor));
            tr.AddView(GetTextView_Valor(ListItem.First(i => i.id == 3).valor));
            tr.AddView(GetTextView_Valor(ListItem.First(i => i.id == 4).valor));
            tr.AddView(GetTextView_Valor(ListItem.First(i => i.id == 5).valor));
            tr.AddView(GetTextView_Valor(ListItem.First(i => i.id == 6).valor));
            tr.AddView(GetTextView_Valor(ListItem.First(i => i.id == 7).valor));
            tr.AddView(GetTextView_Valor(ListItem.First(i => i.id == 8).valor));
            tr.AddView(GetTextView_Valor(ListItem.First(i => i.id == 9).valor));
            tr.AddView(GetTextView_Valor(ListItem.First(i => i.id == 10).valor));
            tr.AddView(GetTextView_Valor(ListItem.First(i => i.id == 11).valor));
            tr.AddView(GetTextView_Valor(ListItem.First(i => i.id == 12).valor));
            tr.AddView(GetTextView_Valor(ListItem.Sum(i => i.valor)));

            ovTL_Tabela.AddView(tr, LayoutParameters);
            //TableRow - Necessidades Fim

            for (int i = 1; i <= 12; i++)
            {
                // GetListSilagemERacao recomputes the whole diet for that month, so there are
                // twelve repository passes per refresh.
                List<ResumoProdutoDietaRebanhoLeiteiro> listResumoDieta = GetListSilagemERacao(Ano, i, listCategoria);
                //.TableRow - Pastagem e Produtos
                foreach (ResumoProdutoDietaRebanhoLeiteiro dieta in listResumoDieta)
                {
                    // Only diet entries with a product ID for which
                    // ProdutoIsSilagemOrRacaoOrFenoOrPreSecado returns true are merged. Other
                    // entries are ignored here.
                    if (dieta.IDProduto != null && ComposicaoProdutoRepository.Instance.ProdutoIsSilagemOrRacaoOrFenoOrPreSecado(dieta.IDProduto.Value))
                    {
                        // For an existing row, the month's dry matter is added to what is already
                        // there, with null counted as 0.
                        if (listResumoPastagem.Any(o => o.IDProduto == dieta.IDProduto))
                        {
                            PastagemProdutoMes pasto = listResumoPastagem.Where(o => o.IDProduto == dieta.IDProduto).FirstOrDefault();
                            var index = listResumoPastagem.IndexOf(pasto);
                            pasto = listResumoPastagem[index];
                            switch (i)
                            {
                                case 1:
                                    pasto.producao_jan = pasto.producao_jan.GetValueOrDefault() + dieta.MateriaSeca_Dieta;
                                    break;
                                case 2:
                                    pasto.producao_fev = pasto.producao_fev.GetValueOrDefault() + dieta.MateriaSeca_Dieta;
                                    break;
                                case 3:
                                    pasto.producao_mar = pasto.producao_mar.GetValueOrDefault() + dieta.MateriaSeca_Dieta;
                                    break;
                                case 4:
                                    pasto.producao_abr = pasto.producao_abr.GetValueOrDefault() + dieta.MateriaSeca_Dieta;
                                    break;
                                case 5:
                                    pasto.producao_mai = pasto.producao_mai.GetValueOrDefault() + dieta.MateriaSeca_Dieta;
                                    break;
                                case 6:
                                    pasto.producao_jun = pasto.producao_jun.GetValueOrDefault() + dieta.MateriaSeca_Dieta;
                                    break;
                                case 7:
                                    pasto.producao_jul = pasto.producao_jul.GetValueOrDefault() + dieta.MateriaSeca_Dieta;
                                    break;
                                case 8:
                                    pasto.producao_ago = pasto.producao_ago.GetValueOrDefault() + dieta.MateriaSeca_Dieta;
                                    break;
                                case 9:
                                    pasto.producao_set = pasto.producao_set.GetValueOrDefault() + dieta.MateriaSeca_Dieta;
                                    break;
                                case 10:
                                    pasto.producao_out = pasto.producao_out.GetValueOrDefault() + dieta.MateriaSeca_Dieta;
                                    break;
                                case 11:
                                    pasto.producao_nov = pasto.producao_nov.GetValueOrDefault() + dieta.MateriaSeca_Dieta;
                                    break;
                                case 12:
                                    pasto.producao_dez = pasto.producao_dez.GetValueOrDefault() + dieta.MateriaSeca_Dieta;
                                    break;
                            }
                            // The total is recomputed from all twelve months after each change.
                            // Example: a pasture with Jan 500 that gets 200 of feed in Jan ends
                            // with Jan 700 and total 700.
                            pasto.producao_total = pasto.producao_jan.GetValueOrDefault() + pasto.producao_fev.GetValueOrDefault() + pasto.producao_mar.GetValueOrDefault() + pasto.producao_abr.GetValueOrDefault() + pasto.producao_mai.GetValueOrDefault() +
                                pasto.producao_jun.GetValueOrDefault() + pasto.producao_jul.GetValueOrDefault() + pasto.producao_ago.GetValueOrDefault() + pasto.producao_set.GetValueOrDefault() + pasto.producao_out.GetValueOrDefault() + pasto.producao_nov.GetValueOrDefault() + pasto.producao_dez.GetValueOrDefault();
                        }
                        else
                        {
                            // A product not yet in the list gets a new row with only this month
                            // set. Later months find it through the Any check above. Example: 200
                            // in Jan and 150 in Feb give one row with Jan 200, Feb 150 and total
                            // 350.
                            PastagemProdutoMes pasto = new PastagemProdutoMes();
                            if (dieta.IDProduto != null)
                            {
                                pasto.IDProduto = dieta.IDProduto.Value;
                                pasto.Descricao_Produto = dieta.Descricao_Produto;
                            }
                            switch (i)
                            {
                                case 1:
                                    pasto.producao_jan = dieta.MateriaSeca_Dieta;
                                    break;
                                case 2:
                                    pasto.producao_fev = dieta.MateriaSeca_Dieta;
                                    break;
                                case 3:
                                    pasto.producao_mar = dieta.MateriaSeca_Dieta;
                                    break;
                                case 4:
                                    pasto.producao_abr = dieta.MateriaSeca_Dieta;
                                    break;
                                case 5:
                                    pasto.producao_mai = dieta.MateriaSeca_Dieta;
                                    break;
                                case 6:
                                    pasto.producao_jun = dieta.MateriaSeca_Dieta;
                                    break;
                                case 7:
                                    pasto.producao_jul = dieta.MateriaSeca_Dieta;
                                    break;
                                case 8:
                                    pasto.producao_ago = dieta.MateriaSeca_Dieta;
                                    break;
                                case 9:
                                    pasto.producao_set = dieta.MateriaSeca_Dieta;
                                    break;
                                case 10:
                                    pasto.producao_out = dieta.MateriaSeca_Dieta;
                                    break;
                                case 11:
                                    pasto.producao_nov = dieta.MateriaSeca_Dieta;
                                    break;
                                case 12:
                                    pasto.producao_dez = dieta.MateriaSeca_Dieta;
                                    break;
                            }
                            pasto.producao_total = pasto.producao_jan.GetValueOrDefault() + pasto.producao_fev.GetValueOrDefault() + pasto.producao_mar.GetValueOrDefault() + pasto.producao_abr.GetValueOrDefault() + pasto.producao_mai.GetValueOrDefault() + pasto.producao_jun.GetValueOrDefault() +
                                pasto.producao_jul.GetValueOrDefault() + pasto.producao_ago.GetValueOrDefault() + pasto.producao_set.GetValueOrDefault() + pasto.producao_out.GetValueOrDefault() + pasto.producao_nov.GetValueOrDefault() + pasto.producao_dez.GetValueOrDefault();
                            // Appending inside the month loop is safe because the foreach runs
                            // over listResumoDieta, not over this list.
                            listResumoPastagem.Add(pasto);
                        }
                    }
                }
            }
            // GerarGrafico sets cor on every row, and the loop below needs it for backgrounds and
            // tags.
            listResumoPastagem = GerarGrafico(listResumoPastagem, ListItem);
            int posicao = 0;
            foreach (PastagemProdutoMes prod in listResumoPastagem)
            {
                tr = new TableRow(this);
                tr.SetPadding(PADDING_LEFT, PADDING_TOP, PADDING_RIGHT, PADDING_BOTTOM);
                tr.LayoutParameters = LayoutParameters;
                tr.SetBackgroundResource(prod.cor);
                // The row ID equals the row's series index in the chart, and the tag holds its
                // colour resource. OnClick reads both.
                tr.Id = posicao++;
                tr.Tag = prod.cor;
                // A row whose months are all null gets no click listener, so its series can't be
                // toggled.
                if (prod.producao_jan != null || prod.producao_abr != null || prod.producao_jul != null || prod.producao_out != null ||
                    prod.producao_fev != null || prod.producao_mai != null || prod.producao_ago != null ||
                    prod.producao_nov != null || prod.producao_mar != null || prod.producao_jun != null ||
                    prod.producao_set != null || prod.producao_dez != null) tr.SetOnClickListener(this);

                tr.AddView(GetTextView_Descricao(prod.Descricao_Produto));
                tr.AddView(GetTextView_Valor(prod.producao_jan));
                tr.AddView(GetTextView_Valor(prod.producao_fev));
                tr.AddView(GetTextView_Valor(prod.producao_mar));
                tr.AddView(GetTextView_Valor(prod.producao_abr));
                tr.AddView(GetTextView_Valor(prod.producao_mai));
                tr.AddView(GetTextView_Valor(prod.producao_jun));
                tr.AddView(GetTextView_Valor(prod.producao_jul));
                tr.AddView(GetTextView_Valor(prod.producao_ago));
                tr.AddView(GetTextView_Valor(prod.producao_set));
                tr.AddView(GetTextView_Valor(prod.producao_out));
                tr.AddView(GetTextView_Valor(prod.producao_nov));
                tr.AddView(GetTextView_Valor(prod.producao_dez));
                tr.AddView(GetTextView_Valor(prod.producao_total));


                ovTL_Tabela.AddView(tr, LayoutParameters);
            }
            // The TOTAIS row sums each month over every product row.
            tr = new TableRow(this);
            tr.SetPadding(PADDING_LEFT, PADDING_TOP, PADDING_RIGHT, PADDING_BOTTOM);
            tr.SetMinimumHeight(30);
            tr.LayoutParameters = LayoutParameters;
            tr.SetBackgroundResource(Resource.Color.cinzaClaro);

            tr.AddView(GetTextView_Descricao("TOTAIS", negrito: true));
            //.Campos de Item
            tr.AddView(GetTextView_Valor(listResumoPastagem.Sum(x => x.producao_jan)));
            tr.AddView(GetTextView_Valor(listResumoPastagem.Sum(x => x.producao_fev)));
            tr.AddView(GetTextView_Valor(listResumoPastagem.Sum(x => x.producao_mar)));
            tr.AddView(GetTextView_Valor(listResumoPastagem.Sum(x => x.producao_abr)));
            tr.AddView(GetTextView_Valor(listResumoPastagem.Sum(x => x.producao_mai)));
            tr.AddView(GetTextView_Valor(listResumoPastagem.Sum(x => x.producao_jun)));
            tr.AddView(GetTextView_Valor(listResumoPastagem.Sum(x => x.producao_jul)));
            tr.AddView(GetTextView_Valor(listResumoPastagem.Sum(x => x.producao_ago)));
            tr.AddView(GetTextView_Valor(listResumoPastagem.Sum(x => x.producao_set)));
            tr.AddView(GetTextView_Valor(listResumoPastagem.Sum(x => x.producao_out)));
            tr.AddView(GetTextView_Valor(listResumoPastagem.Sum(x => x.producao_nov)));
            tr.AddView(GetTextView_Valor(listResumoPastagem.Sum(x => x.producao_dez)));
            tr.AddView(GetTextView_Valor(listResumoPastagem.Sum(x => x.producao_total)));

            ovTL_Tabela.AddView(tr, LayoutParameters);
            //TableRow - Diferenças(Totais - Necessidades) Inicio
            tr = new TableRow(this);
            tr.SetPadding(PADDING_LEFT, PADDING_TOP, PADDING_RIGHT, PADDING_BOTTOM);
            tr.LayoutParameters = LayoutParameters;
            tr.SetBackgroundResource(Resource.Color.cinzaEscuro);

            tr.AddView(GetTextView_Descricao("DIFERENÇAS", negrito: true));

            //TableRow.Campos de Item
            tr.AddView(GetTextView_Valor(listResumoPastagem.Sum(x => x.producao_jan) - ListItem.First(i => i.id == 1).valor));
            tr.AddView(GetTextView_Valor(listResumoPastagem.Sum(x => x.producao_fev) - ListItem.First(i => i.id == 2).valor));
            tr.AddView(GetTextView_Valor(listResumoPastagem.Sum(x => x.producao_mar) - ListItem.First(i => i.id == 3).valor));
            tr.AddView(GetTextView_Valor(listResumoPastagem.Sum(x => x.producao_abr) - ListItem.First(i => i.id == 4).valor));
            tr.AddView(GetTextView_Valor(listResumoPastagem.Sum(x => x.producao_mai) - ListItem.First(i => i.id == 5).valor));
            tr.AddView(GetTextView_Valor(listResumoPastagem.Sum(x => x.producao_jun) - ListItem.First(i => i.id == 6).valor));
            tr.AddView(GetTextView_Valor(listResumoPastagem.Sum(x => x.producao_jul) - ListItem.First(i => i.id == 7).valor));
            tr.AddView(GetTextView_Valor(listResumoPastagem.Sum(x => x.producao_ago) - ListItem.First(i => i.id == 8).valor));
            tr.AddView(GetTextView_Valor(listResumoPastagem.Sum(x => x.producao_set) - ListItem.First(i => i.id == 9).valor));
            tr.AddView(GetTextView_Valor(listResumoPastagem.Sum(x => x.producao_out) - ListItem.First(i => i.id == 10).valor));
            tr.AddView(GetTextView_Valor(listResumoPastagem.Sum(x => x.producao_nov) - ListItem.First(i => i.id == 11).valor));
            tr.AddView(GetTextView_Valor(listResumoPastagem.Sum(x => x.producao_dez) - ListItem.First(i => i.id == 12).valor));
            // The total column compares the sum of all product totals with the sum of all twelve
            // needs.
            tr.AddView(GetTextView_Valor(listResumoPastagem.Sum(x => x.producao_total) - ListItem.Sum(i => i.valor)));
            ovTL_Tabela.AddView(tr, LayoutParameters);
            //TableRow - Diferenças(Totais - Necessidades) Fim
        }
        /// <summary>
        /// Builds a right-aligned grey value cell. Negative values are shown in italics. A null
        /// value leaves the text empty and is not italic, because null &lt; 0 is false.
        /// </summary>
        private TextView GetTextView_Valor(decimal? valor)
        {
            TextView tv = new TextView(this);
            tv.SetWidth(WIDTH_VALOR);
            tv.LayoutParameters = LayoutParameters;

            tv.Gravity = GravityFlags.Right;
            if (valor < 0)
                tv.SetTypeface(null, TypefaceStyle.Italic);

            tv.SetTextColor(this.Resources.GetColor(Resource.Color.cinza));

            // Non-null values are formatted through the ToNumero extension with 2 as its argument.
            tv.Text = valor != null ? valor.Value.ToNumero(2) : null;

            return tv;
        }
        /// <summary>
        /// Wraps a left-aligned, single-line grey description in a horizontal layout. A non-zero
        /// cor adds a checked checkbox before the text; it is tagged with cor, uses Posicao as its
        /// ID and sends taps to OnClick like a row.
        /// </summary>
        private LinearLayout GetTextView_Descricao(String descricao, bool negrito = false, int cor = 0, int Posicao = 0)
        {
            LinearLayout LL = new LinearLayout(this);
            LL.Orientation = Android.Widget.Orientation.Horizontal;
            LL.SetPadding(0, 0, 0, 0);
            LL.LayoutParameters = LayoutParameters;

            if (cor != 0)
            {
                CheckBox cb = new CheckBox(this);
                cb.Checked = true;
                cb.Id = Convert.ToInt32(Posicao);
                cb.Tag = cor;
                cb.SetBackgroundResource(cor);
                cb.SetOnClickListener(this);
                LL.AddView(cb);
            }

            TextView tv = new TextView(this);
            tv.SetWidth(WIDTH_DESCRICAO);
            tv.LayoutParameters = LayoutParameters;

            tv.Gravity = GravityFlags.Left;
            tv.Ellipsize = null;
            tv.SetSingleLine(true);
            if (negrito) tv.SetTypeface(null, TypefaceStyle.Bold);

            tv.SetTextColor(this.Resources.GetColor(Resource.Color.cinza));

            tv.Text = descricao;


            LL.AddView(tv);

            return LL;
        }

        public override bool OnCreateOptionsMenu(IMenu menu)
        {
            // When the activity is closing, no menu is inflated.
            if (FechandoActivity()) return false;

            MenuInflater.Inflate(Resource.Menu.dropdown_meses, menu);

            return base.OnCreateOptionsMenu(menu);
        }
        /// <summary>
        /// Opens ResumoDietaMesActivity for this inspection and for the year text as shown, even if
        /// it is not numeric. Each month item sets a fixed integer Mes extra. Any other item leaves
        /// Mes unset and still opens the activity.
        /// </summary>
        public override bool OnOptionsItemSelected(IMenuItem item)
        {
            var intent = new Intent(this, typeof(ResumoDietaMesActivity));
            intent.PutExtra("IDVistoriaRebanhoLeiteiro", IDVistoriaRebanhoLeiteiro.ToString());
            intent.PutExtra("Ano", ovTXT_Ano.Text);

            switch (item.ItemId)
            {
                case Resource.Id.ovMI_Janeiro:
                    intent.PutExtra("Mes", 2131559900);
                    break;
                case Resource.Id.ovMI_Fevereiro:
                    intent.PutExtra("Mes", 2131559898);
                    break;
                case Resource.Id.ovMI_Março:
                    intent.PutExtra("Mes", 2131559908);
                    break;
                case Resource.Id.ovMI_Abril:
                    intent.PutExtra("Mes", 2131559892);
                    break;
                case Resource.Id.ovMI_Maio:
                    intent.PutExtra("Mes", 2131559906);
                    break;
                case Resource.Id.ovMI_Junho:
                    intent.PutExtra("Mes", 2131559904);
                    break;
                case Resource.Id.ovMI_Julho:
                    intent.PutExtra("Mes", 2131559902);
                    break;
                case Resource.Id.ovMI_Agosto:
                    intent.PutExtra("Mes", 2131559894);
                    break;
                case Resource.Id.ovMI_Setembro:
                    intent.PutExtra("Mes", 2131559914);
                    break;
                case Resource.Id.ovMI_Outubro:
                    intent.PutExtra("Mes", 2131559912);
                    break;
                case Resource.Id.ovMI_Novembro:
                    intent.PutExtra("Mes", 2131559910);
                    break;
                case Resource.Id.ovMI_Dezembro:
                    intent.PutExtra("Mes", 2131559896);
                    break;
            }
            DroidUtils.AbreActivity(intent, 0);
            return base.OnOptionsItemSelected(item);
        }
        /// <summary>
        /// True while the category picker is open. It is set on tap and cleared on any result.
        /// </summary>
        bool multiseletorAberto = false;
        protected override void OnActivityResult(int requestCode, [GeneratedEnum] Result resultCode, Intent data)
        {

            base.OnActivityResult(requestCode, resultCode, data);
                // Cleared before the result code is checked, so a cancelled picker can be opened
                // again.
                multiseletorAberto = false;
            if (resultCode == Result.Ok)
            {
                switch (requestCode)
				{
                    case 0:
                        // Only request 0 with a non-null list extra is handled. A missing extra
                        // leaves the selection and the text unchanged.
                        if (data.GetStringExtra("listCategoriasSelecionadas") != null)
                        {
							try
							{
                                var listIDCategoriaAnimais = data.GetStringExtra("listCategoriasSelecionadas");

                                // An empty string clears the selection. The return still runs the
                                // finally block, which updates the text and so triggers a refresh.
                                if (String.IsNullOrEmpty(listIDCategoriaAnimais))
                                {
                                    categoriasSelecionadas.Clear();
                                    return;
                                }

                                var ids = listIDCategoriaAnimais.Split(',').ToList();

                                if (ids.Count == 0)
                                {
                                    categoriasSelecionadas.Clear();
                                    return;
                                }

                                // The new selection first keeps, in their previous order, the
                                // categories that are still chosen. It then appends newly chosen
                                // ones looked up in the available list, skipping unknown or
                                // repeated IDs. Example: with 3 and 5 selected and "5,7" returned,
                                // the result is 5 then 7.
                                var NewCategoriasSelecionadas = new List<CategoriaAnimal>();

                                foreach (var ca in categoriasSelecionadas)
								{
                                    var id = ca.IDCategoriaAnimal.ToString();
                                    if (ids.Contains(id))
									{
                                        NewCategoriasSelecionadas.Add(ca);
                                        // Removing each matched ID leaves only the new IDs for the
                                        // next loop.
                                        ids.Remove(id);
									}
								}

                                foreach (var id in ids)
								{
                                    var _IDCategoriaAnimal = Convert.ToInt64(id);
                                    // Skips an ID that is already in the new list, so a repeated
                                    // ID in the result string adds one entry.
                                    if (NewCategoriasSelecionadas.Where(s => s.IDCategoriaAnimal.Equals(_IDCategoriaAnimal)).Count() == 0)
									{
                                        CategoriaAnimal animalEncontrado = categoriasDisponiveisParaSelecionar.Where(s => s.IDCategoriaAnimal.Equals(_IDCategoriaAnimal)).FirstOrDefault();
                                        if (animalEncontrado != null) NewCategoriasSelecionadas.Add(animalEncontrado);
                                    }
								}

                                categoriasSelecionadas = NewCategoriasSelecionadas;
							}
							finally
							{
                                // Runs on every path out of the try, including the early returns,
                                // so the field always reflects categoriasSelecionadas and fires
                                // the refresh.
                                var text = String.Join("; ", categoriasSelecionadas.Select(ca => ca.Descricao).ToArray());
                                if (categoriasDisponiveisParaSelecionar.Count() == categoriasSelecionadas.Count()) text = "TODAS";

                                ovTXT_CategoriaAnimal.Text = text;
							}
						}
                        break;
					// Request code 1 closes this screen when that activity returns OK.
					case 1:
						Finish();
						break;
				}
            }
        }

		#region Grafico 
		/// <summary>
		/// Handles taps on product rows. The row ID picks the series renderer at the same index,
		/// and the fill below that line toggles between transparent and the row's colour from the
		/// tag. The frame is then cleared, and a new chart view is built from the same dataset and
		/// renderer to show the change.
		/// </summary>
		public void OnClick(View v)
		{
            int index = v.Id;
            Object tag = v.Tag;
            var seriesRenderer = (XYSeriesRenderer)multiRenderer.GetSeriesRendererAt(index);
            seriesRenderer.GetFillOutsideLine()[0].Color = seriesRenderer.GetFillOutsideLine()[0].Color == Color.Transparent ? ContextCompat.GetColor(this, Convert.ToInt32(tag)) : Color.Transparent;
            ViewGroup ViewGroup = FindViewById<FrameLayout>(Resource.Id.grafico_pastagem);

            ViewGroup.RemoveAllViews();

            cf = ChartFactory.GetLineChartView(this, dataset, multiRenderer);
            cf.SetPadding(0, 0, 20, 0);
            cf.SetBackgroundColor(ADroid.Graphics.Color.White);
            ViewGroup.AddView(cf);
        }

		#endregion

		private List<ResumoProdutoDietaRebanhoLeiteiro> GetListSilagemERacao(int Ano, int Mes, string categoriaAnimal)
        {
            // Herd entries for the inspection are filtered by the same category string used for
            // the needs and the diet.
            List<RebanhoLeiteiro> listRebanho = RebanhoLeiteiroRepository.Instance.SelectPorIDVistoriaRebanhoLeiteiro(IDVistoriaRebanhoLeiteiro.Value,categoriaAnimal);
            // Running sums of the maintenance needs. The lower-case consumoMateriaSeca below is a
            // separate percentage factor that starts at 100, which means no scaling.
            decimal ConsumoMateriaSeca = 0;
            decimal ConsumoProteinaBruta = 0;
            decimal ConsumoNutDigTotais = 0;
            decimal consumoMateriaSeca = 100;
            decimal ConsumoPesoUnidadeAnimal = (decimal)VistoriaRebanhoLeiteiroRepository.Instance.findPesoUnidadeAnimal(IDVistoriaRebanhoLeiteiro.Value);
            if (listRebanho != null && listRebanho.Count > 0)
            {

                // The factor comes from the first herd entry only. A null ConsumoBase_Raca makes
                // it 0, which zeroes all three needs. With no herd entries it stays 100.
                consumoMateriaSeca = listRebanho[0].ConsumoBase_Raca.GetValueOrDefault();
                foreach (RebanhoLeiteiro rb in listRebanho)
                {
                    // Animal units are the head count times percentualConsumoUA / 100, or 0 when
                    // the percentage is null. Example: 20 animals at 50% count as 10.
                    decimal quantidadeAnimais = (Decimal)rb.NumeroAnimais * (rb.percentualConsumoUA.HasValue ? rb.percentualConsumoUA.Value / 100 : 0);

                    if (consumoRebanhoLeiteiro != null)
                    {
                        // The maintenance need per unit is the factor times the animal-unit
                        // weight. Example: a factor of 0.02, a weight of 450 and 10 units add 90.
                        ConsumoMateriaSeca += (consumoRebanhoLeiteiro.ManutencaoMateriaSeca * ConsumoPesoUnidadeAnimal) * quantidadeAnimais;
                        ConsumoProteinaBruta += (consumoRebanhoLeiteiro.ManutencaoProteinaBruta * ConsumoPesoUnidadeAnimal) * quantidadeAnimais;
                        ConsumoNutDigTotais += (consumoRebanhoLeiteiro.ManutencaoNutDigTotais * ConsumoPesoUnidadeAnimal) * quantidadeAnimais;
                    }
                }
            }
            decimal ProducaoMedia = RebanhoLeiteiroRepository.Instance.findProducaoLeiteRebanho(IDVistoriaRebanhoLeiteiro.Value,categoriaAnimal);

            // The monthly need is the daily maintenance plus the milk-production need, times 30
            // days, times the factor / 100. Example: maintenance 90, plus a factor of 0.4 times
            // production 50 (that is, 20), gives 110 × 30 = 3300 at factor 100.
            ConsumoMateriaSeca = ((ConsumoMateriaSeca + (consumoRebanhoLeiteiro.ProdLeiteMateriaSeca * ProducaoMedia)) * 30) * (consumoMateriaSeca / 100);
            ConsumoProteinaBruta = ((ConsumoProteinaBruta + (consumoRebanhoLeiteiro.ProdLeiteProteinaBruta * ProducaoMedia)) * 30) * (consumoMateriaSeca / 100);
            ConsumoNutDigTotais = ((ConsumoNutDigTotais + (consumoRebanhoLeiteiro.ProdLeiteNutDigTotais * ProducaoMedia)) * 30) * (consumoMateriaSeca / 100);

            // Diet products are loaded by inspection, year and category, while pasture products
            // below are loaded by partner, month and year.
            List<ResumoProdutoDietaRebanhoLeiteiro> listResumoProdutoDietaRebanhoLeiteiro = DietaRebanhoLeiteiroRepository.Instance.findResumoProdutoDietaRebanhoLeiteiro(IDVistoriaRebanhoLeiteiro.Value,Ano,categoriaAnimal);
            List<ResumoDietaRebanhoLeiteiro> listResumoDietaRebanhoLeiteiro = new List<ResumoDietaRebanhoLeiteiro>();

            if (consumoRebanhoLeiteiro != null)
            {
                List<PastagemProduto> listPastagem = pastagemProdutoDAO.findPastagemProduto(IDParceiro,Mes, Ano);

                // An empty list is created only when there is pasture data to add to it.
                if (listResumoProdutoDietaRebanhoLeiteiro == null && listPastagem != null) listResumoProdutoDietaRebanhoLeiteiro = new List<ResumoProdutoDietaRebanhoLeiteiro>();
                // With a need of 0, no share can be computed, so pasture products are left out for
                // that month.
                if (listPastagem != null && ConsumoMateriaSeca != 0)
                {
                    foreach (PastagemProduto pastagem in listPastagem)
                    {
                        if (pastagem.Producao != null)
                        {
                            if (listResumoProdutoDietaRebanhoLeiteiro.Any(x => x.IDProduto != null && x.IDProduto.Value == pastagem.IDProduto))
                            {
                                ResumoProdutoDietaRebanhoLeiteiro produto = listResumoProdutoDietaRebanhoLeiteiro.First(x => x.IDProduto != null && x.IDProduto.Value == pastagem.IDProduto);
                                // A pasture product that is already in the diet gets its
                                // production added to the share the diet gives it. Example: with a
                                // need of 3300 and a maximum of 10% (330), a production of 660
                                // gives 30%.
                                decimal ValorPercentual_Do_Necessario = (produto.valorPercentualMaximo.Value / 100) * ConsumoMateriaSeca;
                                decimal valorPorcento = ((pastagem.Producao.Value + ValorPercentual_Do_Necessario) * 100) / ConsumoMateriaSeca;
                                decimal valorPorcentoMaximo = valorPorcento;

                                produto.valorPercentual = valorPorcento;
                                produto.valorPercentualMaximo = valorPorcentoMaximo;
                            }
                            else
                            {
                                // Example: a production of 660 against a need of 3300 gives 20%.
                                decimal valorPorcento = (pastagem.Producao.Value * 100) / ConsumoMateriaSeca;
                                decimal valorPorcentoMaximo = valorPorcento;
                                listResumoProdutoDietaRebanhoLeiteiro.Add(new ResumoProdutoDietaRebanhoLeiteiro
                                {
                                    IDProduto = pastagem.IDProduto,
                                    Descricao_Produto = pastagem.Descricao_Produto,
                                    MateriaSeca = pastagem.MateriaSeca.GetValueOrDefault(),
                                    ProteinaBruta = pastagem.ProteinaBruta.GetValueOrDefault(),
                                    NutDigTotais = pastagem.NutDigTotais.GetValueOrDefault(),
                                    valorPercentual = valorPorcento,
                                    valorPercentualMaximo = valorPorcentoMaximo,
                                });
                            }
                        }
                    }
                }
                // Three summary lines, MS, PB and NDT, hold the needs and later the diet totals.
                // They are looked up below by these Descricao strings.
                listResumoDietaRebanhoLeiteiro.Add(new ResumoDietaRebanhoLeiteiro
                {
                    Descricao = "MS",
                    Quantidade_Necessaria = ConsumoMateriaSeca,
                });

                listResumoDietaRebanhoLeiteiro.Add(new ResumoDietaRebanhoLeiteiro
                {
                    Descricao = "PB",
                    Quantidade_Necessaria = ConsumoProteinaBruta,
                });

                listResumoDietaRebanhoLeiteiro.Add(new ResumoDietaRebanhoLeiteiro
                {
                    Descricao = "NDT",
                    Quantidade_Necessaria = ConsumoNutDigTotais,
                });

                if (listResumoProdutoDietaRebanhoLeiteiro != null)
                {
                    foreach (ResumoProdutoDietaRebanhoLeiteiro produto in listResumoProdutoDietaRebanhoLeiteiro)
                    {
                        // The month consumption comes from consumoMes: the sum of the four
                        // consumption values for this month, times 30.
                        decimal consumoMes = 0;
                        if (produto.consumoMes != null)
                        {
                            if (produto.consumoMes.Any(x => x.mes == Mes))
                            {
                                ConsumoMes mesEsolhido = produto.consumoMes.First(x => x.mes == Mes);
                                consumoMes = ((mesEsolhido.consumoRacao.Value + mesEsolhido.consumoSilagem.Value + mesEsolhido.consumoFeno.Value + mesEsolhido.consumoPreSecado.Value) * 30);
                            }
                        }
                        if (produto.Consumo != null)
                        {
                            if (ConsumoMateriaSeca != 0)
                            {
                                // The share of the need is (daily consumption × dry-matter
                                // fraction × 30 + month consumption) × 100 / need. Example: 10 ×
                                // 0.3 × 30 = 90, plus 0, over 3300 gives about 2.7%.
                                produto.valorPercentual = (((produto.Consumo.Value * produto.MateriaSeca.Value) * 30) + consumoMes) * 100 / ConsumoMateriaSeca;
                            }
                            produto.valorPercentualMaximo = produto.valorPercentual;
                        }
                        // A product without an ID is looked up with -1.
                        ComposicaoProduto composicao = ComposicaoProdutoRepository.Instance.GetComposicaoProduto(produto.IDProduto != null ? produto.IDProduto.Value : -1);

                        // The checks run in the order Silagem, Racao, Feno, PreSecado, so a
                        // product flagged for more than one uses the first match. Each branch
                        // reads the product's diet record and computes animals × 30 × (base
                        // consumption + this month's value) as the monthly fed mass.
                        if (composicao.Silagem == 1)
                        {
                            DietaRebanhoLeiteiro dietaMesSilagem = DietaRebanhoLeiteiroRepository.Instance.GetPorID(produto.IDDietaRebanhoLeiteiro);

                            // Example: 20 animals, a base of 25 and a month value of 5 give 20 ×
                            // 30 × 30 = 18000. With MateriaSeca 0.3 the dry matter is 5400, and PB
                            // and NDT are that amount times their fractions.
                            decimal consumoSilagemMes = produto.NumeroAnimais_RebanhoLeiteiro * 30 * (dietaMesSilagem.ConsumoSilagem.GetValueOrDefault() + RegraResumoPastagem.GetValorMesComposicaoProduto(dietaMesSilagem, Mes, RegraResumoPastagem.TipoComposicaoProduto.Silagem)); //(Número de Animais) (Consumo do Mês + Consumo)
                            decimal consumoMateriaSecaSilagem = consumoSilagemMes * produto.MateriaSeca.GetValueOrDefault();

                            produto.MateriaOrganica_Dieta = consumoSilagemMes;
                            produto.MateriaSeca_Dieta = consumoMateriaSecaSilagem;
                            produto.ProteinaBruta_Dieta = consumoMateriaSecaSilagem * produto.ProteinaBruta.GetValueOrDefault();
                            produto.NutDigTotais_Dieta = consumoMateriaSecaSilagem * produto.NutDigTotais.GetValueOrDefault();
                        }
                        else if (composicao.Racao == 1)
                        {
                            DietaRebanhoLeiteiro dietaMesRacao = DietaRebanhoLeiteiroRepository.Instance.GetPorID(produto.IDDietaRebanhoLeiteiro);
                            decimal consumoRacaoMes = produto.NumeroAnimais_RebanhoLeiteiro * 30 * (dietaMesRacao.ConsumoRacao.GetValueOrDefault() + RegraResumoPastagem.GetValorMesComposicaoProduto(dietaMesRacao, Mes, RegraResumoPastagem.TipoComposicaoProduto.Racao)); //(Número de Animais) (Consumo do Mês + Consumo)
                            decimal consumoMateriaSecaRacao = consumoRacaoMes * produto.MateriaSeca.GetValueOrDefault();

                            produto.MateriaOrganica_Dieta = consumoRacaoMes;
                            produto.MateriaSeca_Dieta = consumoMateriaSecaRacao;
                            produto.ProteinaBruta_Dieta = consumoMateriaSecaRacao * produto.ProteinaBruta.GetValueOrDefault();
                            produto.NutDigTotais_Dieta = consumoMateriaSecaRacao * produto.NutDigTotais.GetValueOrDefault();
                        }
                        else if (composicao.Feno == 1)
                        {
                            DietaRebanhoLeiteiro dietaMesFeno = DietaRebanhoLeiteiroRepository.Instance.GetPorID(produto.IDDietaRebanhoLeiteiro);
                            decimal consumoFenoMes = produto.NumeroAnimais_RebanhoLeiteiro * 30 * (dietaMesFeno.ConsumoFeno.GetValueOrDefault() + RegraResumoPastagem.GetValorMesComposicaoProduto(dietaMesFeno, Mes, RegraResumoPastagem.TipoComposicaoProduto.Feno));//(Número de Animais) (Consumo do Mês + Consumo)
                            decimal consumoMateriaSecaFeno = consumoFenoMes * produto.MateriaSeca.GetValueOrDefault();

                            produto.MateriaOrganica_Dieta = consumoFenoMes;
                            produto.MateriaSeca_Dieta = consumoMateriaSecaFeno;
                            produto.ProteinaBruta_Dieta = consumoMateriaSecaFeno * produto.ProteinaBruta.GetValueOrDefault();
                            produto.NutDigTotais_Dieta = consumoMateriaSecaFeno * produto.NutDigTotais.GetValueOrDefault();
                        }
                        else if (composicao.PreSecado == 1)
                        {
                            DietaRebanhoLeiteiro dietaMesPreSecado = DietaRebanhoLeiteiroRepository.Instance.GetPorID(produto.IDDietaRebanhoLeiteiro);
                            decimal consumoPreSecadoMes = produto.NumeroAnimais_RebanhoLeiteiro * 30 * (dietaMesPreSecado.ConsumoPreSecado.GetValueOrDefault() + RegraResumoPastagem.GetValorMesComposicaoProduto(dietaMesPreSecado, Mes, RegraResumoPastagem.TipoComposicaoProduto.PreSecado));//(Número de Animais) (Consumo do Mês + Consumo)
                            decimal consumoMateriaSecaPreSecado = consumoPreSecadoMes * produto.MateriaSeca.GetValueOrDefault();

                            produto.MateriaOrganica_Dieta = consumoPreSecadoMes;
                            produto.MateriaSeca_Dieta = consumoMateriaSecaPreSecado;
                            produto.ProteinaBruta_Dieta = consumoMateriaSecaPreSecado * produto.ProteinaBruta.GetValueOrDefault();
                            produto.NutDigTotais_Dieta = consumoMateriaSecaPreSecado * produto.NutDigTotais.GetValueOrDefault();
                        }
                        else
                        {
                            // Any other product takes its fed mass from the MS need times its
                            // share. Example: a need of 3300 at 20% gives 660; with MateriaSeca
                            // 0.25 the dry matter is 165. A zero or null fraction gives 0.
                            produto.MateriaOrganica_Dieta = listResumoDietaRebanhoLeiteiro.First(x => x.Descricao.Equals("MS")).Quantidade_Necessaria * (produto.valorPercentual / 100);
                            produto.MateriaSeca_Dieta = produto.MateriaSeca.GetValueOrDefault() != 0 ? produto.MateriaOrganica_Dieta * produto.MateriaSeca.Value : 0;
                            produto.ProteinaBruta_Dieta = produto.ProteinaBruta.GetValueOrDefault() != 0 ? produto.MateriaSeca_Dieta * produto.ProteinaBruta.Value : 0;
                            produto.NutDigTotais_Dieta = produto.NutDigTotais.GetValueOrDefault() != 0 ? produto.MateriaSeca_Dieta * produto.NutDigTotais.Value : 0;
                        }
                    }
                    // The summary lines receive the diet totals summed over all products.
                    listResumoDietaRebanhoLeiteiro.First(x => x.Descricao.Equals("MS")).Quantidade_Dieta = listResumoProdutoDietaRebanhoLeiteiro.Sum(x => x.MateriaSeca_Dieta);
                    listResumoDietaRebanhoLeiteiro.First(x => x.Descricao.Equals("PB")).Quantidade_Dieta = listResumoProdutoDietaRebanhoLeiteiro.Sum(x => x.ProteinaBruta_Dieta);
                    listResumoDietaRebanhoLeiteiro.First(x => x.Descricao.Equals("NDT")).Quantidade_Dieta = listResumoProdutoDietaRebanhoLeiteiro.Sum(x => x.NutDigTotais_Dieta);
                }

                foreach (ResumoDietaRebanhoLeiteiro prodResumo in listResumoDietaRebanhoLeiteiro)
                {
                    // The difference is a percentage of the need and is skipped when the need is
                    // 0. Example: a diet of 3630 against a need of 3300 gives 10.
                    if (prodResumo.Quantidade_Necessaria != 0)
                    {
                        prodResumo.Quantidade_Diferenca = ((prodResumo.Quantidade_Dieta - prodResumo.Quantidade_Necessaria) / prodResumo.Quantidade_Necessaria) * 100;
                    }
                }
            }

            // When consumoRebanhoLeiteiro is null, the diet list comes back as loaded, without the
            // _Dieta values set above.
            return listResumoProdutoDietaRebanhoLeiteiro;
        }

		/// <summary>
		/// Nested static helper. The using static directive at the top of the file brings it into
		/// scope inside this file.
		/// </summary>
		public static class RegraResumoPastagem
        {
            public enum TipoComposicaoProduto
            {
                Silagem,
                Racao,
                Feno,
                PreSecado
            }

            /// <summary>
            /// Returns the month-specific consumption of the given kind from a diet, with null read
            /// as 0. Example: month 3 with Feno reads ConsumoFeno_MES3.
            /// </summary>
            public static decimal GetValorMesComposicaoProduto(DietaRebanhoLeiteiro Dieta, int Mes, TipoComposicaoProduto tipoComposicaoProduto)
            {
                switch (Mes)
                {
                    case 1:
                        switch (tipoComposicaoProduto)
                        {
                            case TipoComposicaoProduto.Silagem:
                                return Dieta.ConsumoSilagem_MES1.GetValueOrDefault();
                            case TipoComposicaoProduto.Racao:
                                return Dieta.ConsumoRacao_MES1.GetValueOrDefault();
                            case TipoComposicaoProduto.Feno:
                                return Dieta.ConsumoFeno_MES1.GetValueOrDefault();
                            case TipoComposicaoProduto.PreSecado:
                                return Dieta.ConsumoPreSecado_MES1.GetValueOrDefault();
                        }
                        break;
                    case 2:
                        switch (tipoComposicaoProduto)
                        {
                            case TipoComposicaoProduto.Silagem:
                                return Dieta.ConsumoSilagem_MES2.GetValueOrDefault();
                            case TipoComposicaoProduto.Racao:
                                return Dieta.ConsumoRacao_MES2.GetValueOrDefault();
                            case TipoComposicaoProduto.Feno:
                                return Dieta.ConsumoFeno_MES2.GetValueOrDefault();
                            case TipoComposicaoProduto.PreSecado:
                                return Dieta.ConsumoPreSecado_MES2.GetValueOrDefault();
                        }
                        break;
                    case 3:
                        switch (tipoComposicaoProduto)
                        {
                            case TipoComposicaoProduto.Silagem:
                                return Dieta.ConsumoSilagem_MES3.GetValueOrDefault();
                            case TipoComposicaoProduto.Racao:
                                return Dieta.ConsumoRacao_MES3.GetValueOrDefault();
                            case TipoComposicaoProduto.Feno:
                                return Dieta.ConsumoFeno_MES3.GetValueOrDefault();
                            case TipoComposicaoProduto.PreSecado:
                                return Dieta.ConsumoPreSecado_MES3.GetValueOrDefault();
                        }
                        break;
                    case 4:
                        switch (tipoComposicaoProduto)
                        {
                            case TipoComposicaoProduto.Silagem:
                                return Dieta.ConsumoSilagem_MES4.GetValueOrDefault();
                            case TipoComposicaoProduto.Racao:
                                return Dieta.ConsumoRacao_MES4.GetValueOrDefault();
                            case TipoComposicaoProduto.Feno:
                                return Dieta.ConsumoFeno_MES4.GetValueOrDefault();
                            case TipoComposicaoProduto.PreSecado:
                                return Dieta.ConsumoPreSecado_MES4.GetValueOrDefault();
                        }
                        break;
                    case 5:
                        switch (tipoComposicaoProduto)
                        {
                            case TipoComposicaoProduto.Silagem:
                                return Dieta.ConsumoSilagem_MES5.GetValueOrDefault();
                            case TipoComposicaoProduto.Racao:
                                return Dieta.ConsumoRacao_MES5.GetValueOrDefault();
                            case TipoComposicaoProduto.Feno:
                                return Dieta.ConsumoFeno_MES5.GetValueOrDefault();
                            case TipoComposicaoProduto.PreSecado:
                                return Dieta.ConsumoPreSecado_MES5.GetValueOrDefault();
                        }
                        break;
                    case 6:
                        switch (tipoComposicaoProduto)
                        {
                            case TipoComposicaoProduto.Silagem:
                                return Dieta.ConsumoSilagem_MES6.GetValueOrDefault();
                            case TipoComposicaoProduto.Racao:
                                return Dieta.ConsumoRacao_MES6.GetValueOrDefault();
                            case TipoComposicaoProduto.Feno:
                                return Dieta.ConsumoFeno_MES6.GetValueOrDefault();
                            case TipoComposicaoProduto.PreSecado:
                                return Dieta.ConsumoPreSecado_MES6.GetValueOrDefault();
                        }
                        break;
                    case 7:
                        switch (tipoComposicaoProduto)
                        {
                            case TipoComposicaoProduto.Silagem:
                                return Dieta.ConsumoSilagem_MES7.GetValueOrDefault();
                            case TipoComposicaoProduto.Racao:
                                return Dieta.ConsumoRacao_MES7.GetValueOrDefault();
                            case TipoComposicaoProduto.Feno:
                                return Dieta.ConsumoFeno_MES7.GetValueOrDefault();
                            case TipoComposicaoProduto.PreSecado:
                                return Dieta.ConsumoPreSecado_MES7.GetValueOrDefault();
                        }
                        break;
                    case 8:
                        switch (tipoComposicaoProduto)
                        {
                            case TipoComposicaoProduto.Silagem:
                                return Dieta.ConsumoSilagem_MES8.GetValueOrDefault();
                            case TipoComposicaoProduto.Racao:
                                return Dieta.ConsumoRacao_MES8.GetValueOrDefault();
                            case TipoComposicaoProduto.Feno:
                                return Dieta.ConsumoFeno_MES8.GetValueOrDefault();
                            case TipoComposicaoProduto.PreSecado:
                                return Dieta.ConsumoPreSecado_MES8.GetValueOrDefault();
                        }
                        break;
                    case 9:
                        switch (tipoComposicaoProduto)
                        {
                            case TipoComposicaoProduto.Silagem:
                                return Dieta.ConsumoSilagem_MES9.GetValueOrDefault();
                            case TipoComposicaoProduto.Racao:
                                return Dieta.ConsumoRacao_MES9.GetValueOrDefault();
                            case TipoComposicaoProduto.Feno:
                                return Dieta.ConsumoFeno_MES9.GetValueOrDefault();
                            case TipoComposicaoProduto.PreSecado:
                                return Dieta.ConsumoPreSecado_MES9.GetValueOrDefault();
                        }
                        break;
                    case 10:
                        switch (tipoComposicaoProduto)
                        {
                            case TipoComposicaoProduto.Silagem:
                                return Dieta.ConsumoSilagem_MES10.GetValueOrDefault();
                            case TipoComposicaoProduto.Racao:
                                return Dieta.ConsumoRacao_MES10.GetValueOrDefault();
                            case TipoComposicaoProduto.Feno:
                                return Dieta.ConsumoFeno_MES10.GetValueOrDefault();
                            case TipoComposicaoProduto.PreSecado:
                                return Dieta.ConsumoPreSecado_MES10.GetValueOrDefault();
                        }
                        break;
                    case 11:
                        switch (tipoComposicaoProduto)
                        {
                            case TipoComposicaoProduto.Silagem:
                                return Dieta.ConsumoSilagem_MES11.GetValueOrDefault();
                            case TipoComposicaoProduto.Racao:
                                return Dieta.ConsumoRacao_MES11.GetValueOrDefault();
                            case TipoComposicaoProduto.Feno:
                                return Dieta.ConsumoFeno_MES11.GetValueOrDefault();
                            case TipoComposicaoProduto.PreSecado:
                                return Dieta.ConsumoPreSecado_MES11.GetValueOrDefault();
                        }
                        break;
                    case 12:
                        switch (tipoComposicaoProduto)
                        {
                            case TipoComposicaoProduto.Silagem:
                                return Dieta.ConsumoSilagem_MES12.GetValueOrDefault();
                            case TipoComposicaoProduto.Racao:
                                return Dieta.ConsumoRacao_MES12.GetValueOrDefault();
                            case TipoComposicaoProduto.Feno:
                                return Dieta.ConsumoFeno_MES12.GetValueOrDefault();
                            case TipoComposicaoProduto.PreSecado:
                                return Dieta.ConsumoPreSecado_MES12.GetValueOrDefault();
                        }
                        break;
                }
                // Reached when the month is outside 1 to 12, so such a month adds nothing to the
                // base consumption.
                return 0;
            }
        }
    }
}
