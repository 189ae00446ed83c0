/*
 * Shows a dairy-herd pasture screen with a multi-line chart and a detail table. Each chart line
 * and table row holds twelve monthly values. There are two modes: Id 0 charts each pasture's
 * dry-matter output against summed diet consumption, and Id 1 charts a herd need row and diet
 * supply rows for the selected animal categories. OnCreate resolves the vistoria and partner ids
 * and wires the controls; PreencherTela then resets the year, colour map and selector for the
 * current mode and fires GeraGrafico, which loads data, builds the lines and rebuilds the table
 * with total, consumption and availability rows. The year buttons and field, the chart-type popup
 * and the selector result in OnActivityResult all lead back to PreencherTela or GeraGrafico. Mode
 * data lives in shared fields (_ppm, _Consumo, the selection lists and the product colour map),
 * and each reload reads tipoGraficoSelecionado to decide which of them to fill and which to null.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Threading.Tasks;
using Android.App;
using Android.Content;
using Android.Content.PM;
using Android.Graphics;
using Android.OS;
using Android.Text;
using Android.Util;
using Android.Views;
using Android.Widget;
using CRM.Entidades.entidades;
using com.pelnedex.crm.activities;
using com.pelnedex.crm.activities.rebanholeiteiro;
using com.pelnedex.crm.arquitetura.repository.produto;
using com.pelnedex.crm.arquitetura.repository.rebanholeiteiro;
using com.pelnedex.crm.domain.produto;
using com.pelnedex.crm.domain.rebanholeiteiro;
using com.pelnedex.crm.utils;
using com.pelnedex.crm.utils.componentes;
using Microcharts;
using Microcharts.Droid;
using SkiaSharp;
using Item = com.pelnedex.crm.domain.consulta.Item;
using CRM.Regras.regras;
using com.pelnedex.crm.arquitetura.regras.atendimento;
using com.pelnedex.crm.arquitetura.repository.atendimento;
using Orientation = Android.Widget.Orientation;
using PastagemProdutoMes = com.pelnedex.crm.domain.produto.PastagemProdutoMes;

namespace com.pelnedex.crm.com.pelnedex.crm.activities.rebanholeiteiro
{

	/// <summary>
	/// Declaring orientation and screen-size changes as handled keeps Android from recreating the
	/// activity on rotation, so the selections, colour map and loaded chart data in the fields
	/// below survive it.
	/// </summary>
	[Activity(Label = "RebanhoLeiteiroPastagemGraficoActivity", ConfigurationChanges = ConfigChanges.Orientation | ConfigChanges.ScreenSize)]
	public class RebanhoPastagemGraficoActivity : CRMActivity, View.IOnClickListener
	{
		/// <summary>
		/// Holds the inflated options menu so PreencherTela can re-run ExibirMenusDieta after a
		/// mode change; it stays null until OnCreateOptionsMenu has run, which is why PreencherTela
		/// checks it first.
		/// </summary>
		private IMenu _Menu;
		/// <summary>
		/// Partner whose pastures are listed; OnCreate takes it from the current attendance or,
		/// when that is 0, from the vistoria's attendance.
		/// </summary>
		private long IDParceiro;
		private long IdVistoria;
		/// <summary>
		/// True while a selector activity started by Ovtxt_Seletor_Click is open; set there and
		/// cleared in OnActivityResult.
		/// </summary>
		private bool multiseletorAberto;
		/// <summary>
		/// Fixed cell widths in pixels, passed to TextView.SetWidth for the value cells and the
		/// description cell of each table row.
		/// </summary>
		private const int WIDTH_VALOR = 90;
		private const int WIDTH_DESCRICAO = 180;
		private const int PADDING_TOP = 25;
		private const int PADDING_BOTTOM = 25;
		private const int PADDING_LEFT = 10;
		private const int PADDING_RIGHT = 10;
		/// <summary>
		/// These properties call FindViewById on every access, so they return null until
		/// SetContentView has run in OnCreate.
		/// </summary>
		private ChartView Chart => FindViewById<ChartView> (Resource.Id.Chart);
		private TableLayout ovTL_Tabela => FindViewById<TableLayout>(Resource.Id.ovTL_Tabela);
		/// <summary>
		/// Palette of colour resource ids, filled once by PopulaListasDeCores; new products are
		/// coloured by index into it and GetRandomColor draws from it.
		/// </summary>
		private List<int> _CoresResourses = new List<int>();
		/// <summary>
		/// Short month label resources in calendar order; index 0 is January. They label the twelve
		/// consumption entries.
		/// </summary>
		private List<int> _MesesResouces = new List<int>(){ Resource.String.txt_jan, Resource.String.txt_fev, Resource.String.txt_mar, Resource.String.txt_abr , Resource.String.txt_mai, Resource.String.txt_jun, Resource.String.txt_jul, Resource.String.txt_ago, Resource.String.txt_set, Resource.String.txt_out, Resource.String.txt_nov, Resource.String.txt_dez};
		/// <summary>
		/// Year last applied to the screen. ovTXT_Ano_TextChanged compares the parsed text against
		/// it to decide whether to redraw, and the plus and minus buttons update it only after
		/// changing the text.
		/// </summary>
		private int ANO = DateTime.Now.Year;
		/// <summary>
		/// Current chart mode: Id 0 is the monthly pasture chart and Id 1 the diet consumption
		/// chart. Loading, drawing, menus and the selector all branch on this Id.
		/// </summary>
		private TipoGrafico tipoGraficoSelecionado;
		/// <summary>
		/// Maps IDProduto to the colour resource it was given, so a product keeps one colour across
		/// redraws; PreencherTela clears it.
		/// </summary>
		private List<CorPorProduto> ListDeCoresPorProduto = new List<CorPorProduto>();
		/// <summary>
		/// One row per product with twelve monthly dry-matter values. GeraGrafico rebuilds it from
		/// scratch in monthly mode, and it is set to null in diet mode.
		/// </summary>
		private List<PastagemProdutoMes> _ppm = new List<PastagemProdutoMes>();
		/// <summary>
		/// Herd consumption per month, summed over the charted products by GetConsumoPastagem; it
		/// is drawn as the last line in monthly mode.
		/// </summary>
		private DietaPastagemManual _Consumo = new DietaPastagemManual();
		private List<TipoGrafico> ListTipoGrafico;
		/// <summary>
		/// Selected and available pastures for the year. The filters and labels here treat equal
		/// counts as all selected. After a reload, both fields point at the same list instance.
		/// </summary>
		private List<PastagemProduto> _pastagemSelecionadas = new List<PastagemProduto>();
		private List<PastagemProduto> _pastagemDisponiveisParaSelecionar = new List<PastagemProduto>();
		private PastagemProdutoRepository _pastagemDAO = PastagemProdutoRepository.Instance;
		/// <summary>
		/// Selected and available animal categories, used in diet mode; their ids are joined with
		/// commas for the need query, the diet data, the menu intent and the selector intent.
		/// </summary>
		private List<CategoriaAnimal> _categoriasSelecionadas = new List<CategoriaAnimal>();
		private List<CategoriaAnimal> _categoriasDisponiveisParaSelecionar = new List<CategoriaAnimal>();
		private CategoriaAnimalRepository _CategoriaDAO = CategoriaAnimalRepository.Instance;
		/// <summary>
		/// One layout params object shared by every row and cell built for the table.
		/// </summary>
		private TableRow.LayoutParams LayoutParameters = new TableRow.LayoutParams(ViewGroup.LayoutParams.MatchParent, ViewGroup.LayoutParams.WrapContent);

		private ConsumoRebanhoLeiteiro consumoRebanhoLeiteiro = ConsumoRebanhoLeiteiroRepository.Instance.Select().FirstOrDefault();

		/// <summary>
		/// Passes the title string resource to the CRMActivity base with its menu and photo flags
		/// set to false.
		/// </summary>
		public RebanhoPastagemGraficoActivity() : base (Resource.String.tipo_grafico_rebanho_leiteiro, "", _habilitaMenu: false,_habilitaFotos: false)
		{
		}
		private TableLayout ovTBL_GraficoVazio => FindViewById<TableLayout>(Resource.Id.ovTBL_GraficoVazio);
		private EditText ovTXT_Ano => FindViewById<EditText>(Resource.Id.ovTXT_Ano);
		private Button ovBT_Menos => FindViewById<Button>(Resource.Id.ovBT_Menos);
		private Button ovBT_Mais => FindViewById<Button>(Resource.Id.ovBT_Mais);
		private CustomFormEditText Ovtxt_TipoGrafico => FindViewById<CustomFormEditText>(Resource.Id.Ovtxt_TipoGrafico);
		private TextView Ovtxt_SeletorLBL => FindViewById<TextView>(Resource.Id.Ovtxt_SeletorLBL);
		private CustomFormEditText Ovtxt_Seletor => FindViewById<CustomFormEditText>(Resource.Id.Ovtxt_Seletor);
		/// <summary>
		/// Setup order matters. Ids are resolved before any query, and the palette is filled before
		/// colours are picked. SetContentView runs before the view properties are used. The year
		/// field's TextChanged handler is attached before PreencherTela writes the current year,
		/// and that write causes no redraw because ANO already holds the same year.
		/// </summary>
		protected override void OnCreate (Bundle bundle)
		{
			base.OnCreate (bundle);
			// When FechandoActivity returns true, setup stops right after the base call, and no
			// views or handlers are set up.
			if (FechandoActivity())
				return;
			// The vistoria id arrives as a string extra and stays 0 when absent.
			if (!string.IsNullOrEmpty(Intent.GetStringExtra("IDVISTORIAREBANHOLEITEIRO")))
				IdVistoria = Convert.ToInt64(Intent.GetStringExtra("IDVISTORIAREBANHOLEITEIRO"));
			// The partner normally comes from the attendance held by RegraAtendimento; 0 there
			// means none is set.
			IDParceiro = RegraAtendimento.atendimento.idParceiro;

			// Without a partner on the current attendance, it is read from the vistoria's
			// attendance; this needs a vistoria id that exists.
			if(IDParceiro == 0)
			{
				var _VistoriaRebanhoLeiteiro = VistoriaRebanhoLeiteiroRepository.Instance.GetPorID(IdVistoria);
				IDParceiro = AtendimentoRepository.Instance.GetPorID(_VistoriaRebanhoLeiteiro.IDAtendimento).idParceiro;
			}

			// Starts in monthly mode. This is a separate object from the list entry with Id 0, so
			// the code compares Ids rather than references.
			tipoGraficoSelecionado = new TipoGrafico() { Id = 0, Descricao = GetString(Resource.String.txt_por_mes) };

			
			// Options offered by the chart-type popup; the Id of the chosen entry is what every
			// branch reads.
			ListTipoGrafico = new List<TipoGrafico>()
			{
				new TipoGrafico() { Id = 0, Descricao = GetString(Resource.String.txt_por_mes) },
				new TipoGrafico() { Id = 1, Descricao = GetString(Resource.String.txt_consumo_dieta) },
			};

			PopulaListasDeCores();

			SetContentView(Resource.Layout.Activity_grafico_2);
			// The empty-chart notice starts hidden; GeraGrafico shows it when there is nothing to
			// draw.
			ovTBL_GraficoVazio.Visibility = ViewStates.Gone;

			if (tipoGraficoSelecionado.Id == 0)
			{
				// The ?? keeps the list non-null when the repository returns null. Assigning the
				// same instance to the selection makes the counts equal, so the label below
				// becomes the txt_todas text.
				_pastagemDisponiveisParaSelecionar = _pastagemDAO.GetListPastagensProdutoresAno(IDParceiro, IdVistoria, ANO) ?? new List<PastagemProduto>();
				_pastagemSelecionadas = _pastagemDisponiveisParaSelecionar;

				if (_pastagemSelecionadas == null)
					_pastagemSelecionadas = new List<PastagemProduto>();

				string Selecionadas = string.Join("; ", _pastagemSelecionadas.Select ((PastagemProduto ca) => {
					return ca.Descricao_Produto;
				}).ToArray ());

				if (_pastagemDisponiveisParaSelecionar.Count () == _pastagemSelecionadas.Count ())
					Selecionadas = GetString (Resource.String.txt_todas);

				Ovtxt_Seletor.Text = Selecionadas;
			}

			ovBT_Menos.Click += ovBT_Menos_Click;
			ovBT_Mais.Click += ovBT_Mais_Click;
			Ovtxt_TipoGrafico.Click += Ovtxt_TipoGrafico_Click;
			Ovtxt_Seletor.Click += Ovtxt_Seletor_Click;
			ovTXT_Ano.TextChanged += ovTXT_Ano_TextChanged;

			// Not awaited, so OnCreate returns while the chart is still being generated. For
			// monthly mode, PreencherTela also reloads the pasture list loaded above.
			PreencherTela();
		}

		public override bool OnCreateOptionsMenu (IMenu menu)
		{
			// Returns false, so no menu is shown while the activity is closing.
			if(FechandoActivity())
				return false;
			MenuInflater.Inflate(Resource.Menu.resumo_dieta_mes_grafico_activity, menu);
			_Menu = menu;
			// Shows or hides the twelve month items for the current mode as soon as the menu
			// exists.
			ExibirMenusDieta(menu);
			return base.OnCreateOptionsMenu(menu);
		}

		/// <summary>
		/// Any menu item opens the monthly diet summary; month items add the month's string
		/// resource id, other items open it without one.
		/// </summary>
		public override bool OnOptionsItemSelected (IMenuItem item)
		{
			// The diet summary receives the vistoria id, the year exactly as typed in the year
			// field, and the selected category ids joined with commas.
			var intent = new Intent(this, typeof(ResumoDietaMesGraficoActivity));
			intent.PutExtra("IDVistoriaRebanhoLeiteiro",IdVistoria.ToString());
			intent.PutExtra("Ano", ovTXT_Ano.Text);
			intent.PutExtra("CATEGORIAANIMAL", string.Join(",", _categoriasSelecionadas.Select((CategoriaAnimal x) => x.IDCategoriaAnimal)));
			// The Mes extra is the int resource id of the full month name, not a month number or
			// text.
			switch (item.ItemId)
			{
				case Resource.Id.txt_jan:
					intent.PutExtra("Mes", Resource.String.txt_janeiro);
					break;
				case Resource.Id.txt_fev:
					intent.PutExtra("Mes", Resource.String.txt_fevereiro);
					break;
				case Resource.Id.txt_mar:
					intent.PutExtra("Mes", Resource.String.txt_marco);
					break;
				case Resource.Id.txt_abr:
					intent.PutExtra("Mes", Resource.String.txt_abril);
					break;
				case Resource.Id.txt_mai:
					intent.PutExtra("Mes", Resource.String.txt_maio);
					break;
				case Resource.Id.txt_jun:
					intent.PutExtra("Mes", Resource.String.txt_junho);
					break;
				case Resource.Id.txt_jul:
					intent.PutExtra("Mes", Resource.String.txt_julho);
					break;
				case Resource.Id.txt_ago:
					intent.PutExtra("Mes", Resource.String.txt_agosto);
					break;
				case Resource.Id.txt_set:
					intent.PutExtra("Mes", Resource.String.txt_setembro);
					break;
				case Resource.Id.txt_out:
					intent.PutExtra("Mes", Resource.String.txt_outubro);
					break;
				case Resource.Id.txt_nov:
					intent.PutExtra("Mes", Resource.String.txt_novembro);
					break;
				case Resource.Id.txt_dez:
					intent.PutExtra("Mes", Resource.String.txt_dezembro);
					break;
			}
			DroidUtils.AbreActivity(intent, 0);
			return base.OnOptionsItemSelected(item);
		}

		/// <summary>
		/// Generates the chart and table for the year in ovTXT_Ano and the current mode. Any
		/// failure inside the try ends the run silently through the empty catch, and finally closes
		/// the progress dialog either way. No caller here awaits it, so a new run can start while
		/// an earlier one is still going.
		/// </summary>
		async Task GeraGrafico()
		{
			var _progressDialog = new TransparentProgressDialog(this, Resource.Animation.animationloading);
			_progressDialog.Show();
			try
			{
				// A year that does not parse throws here and ends the run through the empty catch,
				// so nothing is redrawn.
				int Ano = Convert.ToInt32(ovTXT_Ano.Text);
				// Each inner list is one chart line of twelve entries, January to December. The
				// table code below reads the same lists by index, so their order must match the
				// rows built from them.
				var _listEntrys = new List<List<Entry>>();
				_listEntrys.Clear ();
				if(tipoGraficoSelecionado.Id == 0)
				{
					// Reset before loading because GetPastagensList merges into _ppm by product;
					// reusing the old list would keep products and months from the previous year.
					_ppm = new List<PastagemProdutoMes>();
					await GetPastagensList(Ano);
					//Gerar Grafico com as Pastagens Discriminando cada mÃªs

					//Se o Usuario Selecionou alguma pastagem, remover as nÃ£o selecionadas da lista
					var exppm = _ppm;
					var expPPM = new List<PastagemProdutoMes>();
					List<Entry> ConsumoEntrys = new List<Entry>();

					// Filtering runs only when the selection is a strict subset; equal counts are
					// treated as "all selected" without comparing ids.
					if(_pastagemSelecionadas.Count () != _pastagemDisponiveisParaSelecionar.Count ()) {

						foreach(var itemp in _pastagemSelecionadas) {
							// The lookup is by IDPastagemProduto, and only the first matching row
							// is added; because _ppm merges by product, each row carries the
							// IDPastagemProduto of the first pasture seen for that product.
							if(_ppm.Where(p => p.IDPastagemProduto == itemp.IDPastagemProduto).FirstOrDefault() != null)
								expPPM.Add (_ppm.Where (p => p.IDPastagemProduto == itemp.IDPastagemProduto).First ());   
						}
					}
					// If nothing from the selection matched (or everything is selected), the full
					// list is used, so a selection with no production data charts every pasture
					// instead of an empty chart.
					exppm = expPPM.Count == 0 ? _ppm : expPPM;

					// Counts products drawn in this run; once it passes the last palette index, a
					// newly coloured product gets a random colour.
					int indice = 0;

					// Consumption is summed for exppm before the lines are built, because the
					// consumption line below reads _Consumo.
					await DroidUtils.ExecuteTask(() =>
					{
						GetConsumoPastagem(Ano, exppm);
					});


					await DroidUtils.ExecuteTask(() =>
					{
						// One line per product in exppm and in the same order, so the table rows
						// can index _listEntrys by position.
						foreach (var item in exppm)
						{
							var listEntrys = new List<Entry>();
							// A product keeps the colour it got earlier in this screen session, so
							// redrawing after a selection or year change does not reshuffle line
							// colours; PreencherTela clears this map.
							if(ListDeCoresPorProduto.Where(x => x.IdProduto == item.IDProduto).Count () == 0) {
								// A product that already holds a non-zero cor but is absent from
								// the map keeps that colour and is not added to the map.
								if(item.cor == 0){
									// Example: with the eleven-colour palette, indice 0 to 10 take
									// the palette path, and the twelfth product (indice 11) gets
									// GetRandomColor.
									if (indice > _CoresResourses.Count() - 1)
									{
										item.cor = GetRandomColor ();
									}
									else {
										// Picks the palette entry after the one given to the most
										// recently coloured product, so consecutive pastures get
										// different colours; when the last palette entry is
										// reached, a random unused one is drawn instead.
										var corProdutoAtual = ListDeCoresPorProduto.LastOrDefault ();

										foreach(var cor in _CoresResourses) {
											if(corProdutoAtual != null) {
												if(cor == corProdutoAtual.CodigoCor) {
													int indiceCor = _CoresResourses.FindIndex (x => x == cor) + 1;

													if(indiceCor > _CoresResourses.Count () - 1) {
														item.cor = GetRandomColor ();
													}
													else {
														item.cor = _CoresResourses [indiceCor];
													}
												}

											}
											else {
												// With no product coloured yet, the first palette
												// entry is used and the search stops.
												item.cor = cor;
												break;
											}

										}
									}

									// Recorded so that later redraws in this session reuse the
									// colour through the else branch below.
									ListDeCoresPorProduto.Add (new CorPorProduto () {IdProduto = item.IDProduto,CodigoCor = item.cor });	
								} 
							}
							else {
								item.cor = ListDeCoresPorProduto.Where (x => x.IdProduto == item.IDProduto).First().CodigoCor;
							}

							// Each month number selects its producao field, and a null month is
							// drawn as 0. The colour resource is read as its string value and
							// parsed by SKColor.Parse, and ValueLabel is the value as formatted by
							// ToNumero.
							for (int i = 1; i <= 12; i++)
							{
								Entry entry = null;
								switch (i)
								{
									case 1:
										entry = new Entry((float)(item.producao_jan ?? 0))
										{
											Label = GetString(Resource.String.txt_jan),
											Color = SKColor.Parse(GetString(item.cor)),
											ValueLabel = (item.producao_jan ?? 0).ToNumero()
										};
										break;
									case 2:
										entry = new Entry((float)(item.producao_fev ?? 0))
										{
											Label = GetString(Resource.String.txt_fev),
											Color = SKColor.Parse(GetString(item.cor)),
											ValueLabel = (item.producao_fev ?? 0).ToNumero()
										};
										break;
									case 3:
										entry = new Entry((float)(item.producao_mar ?? 0))
										{
											Label = GetString(Resource.String.txt_mar),
											Color = SKColor.Parse(GetString(item.cor)),
											ValueLabel = (item.producao_mar ?? 0).ToNumero()
										};
										break;
									case 4:
										entry = new Entry((float)(item.producao_abr ?? 0))
										{
											Label = GetString(Resource.String.txt_abr),
											Color = SKColor.Parse(GetString(item.cor)),
											ValueLabel = (item.producao_abr ?? 0).ToNumero()
										};
										break;
									case 5:
										entry = new Entry((float)(item.producao_mai ?? 0))
										{
											Label = GetString(Resource.String.txt_mai),
											Color = SKColor.Parse(GetString(item.cor)),
											ValueLabel = (item.producao_mai ?? 0).ToNumero()
										};
										break;
									case 6:
										entry = new Entry((float)(item.producao_jun ?? 0))
										{
											Label = GetString(Resource.String.txt_jun),
											Color = SKColor.Parse(GetString(item.cor)),
											ValueLabel = (item.producao_jun ?? 0).ToNumero()
										};
										break;
									case 7:
										entry = new Entry((float)(item.producao_jul ?? 0))
										{
											Label = GetString(Resource.String.txt_jul),
											Color = SKColor.Parse(GetString(item.cor)),
											ValueLabel = (item.producao_jul ?? 0).ToNumero()
										};
										break;
									case 8:
										entry = new Entry((float)(item.producao_ago ?? 0))
										{
											Label = GetString(Resource.String.txt_ago),
											Color = SKColor.Parse(GetString(item.cor)),
											ValueLabel = (item.producao_ago ?? 0).ToNumero()
										};
										break;
									case 9:
										entry = new Entry((float)(item.producao_set ?? 0))
										{
											Label = GetString(Resource.String.txt_set),
											Color = SKColor.Parse(GetString(item.cor)),
											ValueLabel = (item.producao_set ?? 0).ToNumero()
										};
										break;
									case 10:
										entry = new Entry((float)(item.producao_out ?? 0))
										{
											Label = GetString(Resource.String.txt_out),
											Color = SKColor.Parse(GetString(item.cor)),
											ValueLabel = (item.producao_out ?? 0).ToNumero()
										};
										break;
									case 11:
										entry = new Entry((float)(item.producao_nov ?? 0))
										{
											Label = GetString(Resource.String.txt_nov),
											Color = SKColor.Parse(GetString(item.cor)),
											ValueLabel = (item.producao_nov ?? 0).ToNumero()
										};
										break;
									case 12:
										entry = new Entry((float)(item.producao_dez ?? 0))
										{
											Label = GetString(Resource.String.txt_dez),
											Color = SKColor.Parse(GetString(item.cor)),
											ValueLabel = (item.producao_dez ?? 0).ToNumero()
										};
										break;
								}
								listEntrys.Add(entry);
							}

							// Advances once per product drawn, whether or not it was newly
							// coloured.
							indice ++;
							_listEntrys.Add(listEntrys);
						}

						// Reached when no pasture has data for the year; the consumption line is
						// then not drawn.
						if (_listEntrys.Count == 0) {
							// The return below only leaves this lambda, not GeraGrafico, so the
							// table code after the task still runs.
							ovTBL_GraficoVazio.Visibility = ViewStates.Visible;
							return;
						}
						else {

							ovTBL_GraficoVazio.Visibility = ViewStates.Gone;
						}
						//Adiciona Riscado Consumo x PR
						List<decimal?> _lc = new List<decimal?>();
						// The twelve consumption months in calendar order; null months become 0 in
						// the loop below.
						_lc.Add(_Consumo.Consumo_Mes1);
						_lc.Add(_Consumo.Consumo_Mes2);
						_lc.Add(_Consumo.Consumo_Mes3);
						_lc.Add(_Consumo.Consumo_Mes4);
						_lc.Add(_Consumo.Consumo_Mes5);
						_lc.Add(_Consumo.Consumo_Mes6);
						_lc.Add(_Consumo.Consumo_Mes7);
						_lc.Add(_Consumo.Consumo_Mes8);
						_lc.Add(_Consumo.Consumo_Mes9);
						_lc.Add(_Consumo.Consumo_Mes10);
						_lc.Add(_Consumo.Consumo_Mes11);
						_lc.Add(_Consumo.Consumo_Mes12);

						// Indexes _MesesResouces so each consumption entry is labelled with its
						// month.
						var klm = 0;
						foreach (var linha in _lc)
						{
							Entry entry = null;
							entry = new Entry((float)(linha ?? 0))
							{
								Label = GetString(_MesesResouces[klm]),
								Color = SKColor.Parse(GetString(Resource.Color.leiteiro_consumo)),
								ValueLabel = (linha ?? 0).ToNumero()
							};
							ConsumoEntrys.Add(entry);
							klm++;
						}
						// Appended after every pasture line, so pasture lines keep indices 0 to
						// exppm.Count - 1 and stay aligned with the exppm rows.
						_listEntrys.Add (ConsumoEntrys);

						// An area alpha of 12 shades under each line in this mode, while the diet
						// chart uses 0; MinValue 0 anchors the axis at zero.
						Chart.Chart = new global::com.pelnedex.crm.com.pelnedex.crm.utils.MicroChartMultiLineChart {
							multiline_entries = _listEntrys,
							BackgroundColor = SKColor.Empty,
							PointMode = PointMode.Circle,
							LineMode = LineMode.Straight,
							LineAreaAlpha = 12,
							MinValue = 0,
							LineSize = 2
						};
					});

					//Fazer a tabela de detalhamento por Pastagem produto

					if (ovTL_Tabela.ChildCount > 1)
						ovTL_Tabela.RemoveViews(1, ovTL_Tabela.ChildCount - 1);

					// The empty-chart path reaches here too. By then the old rows below the first
					// child have been removed, and this check leaves the table with no data rows.
					if(_listEntrys.Count > 0) {
						// Rows are indexed in step with _listEntrys: entry list i belongs to
						// exppm[i], because both were built from exppm in the same order and the
						// consumption line was appended after them.
						for (int i = 0; i < exppm.Count; i++)
						{
							var tableRow = new TableRow(this);
							// Padding is left 10, top 25, right 10 and bottom 25 px, the same for
							// every row of the table in both modes.
							tableRow.SetPadding(10, 25, 10, 25);
							tableRow.LayoutParameters = LayoutParameters;
							// The row background is the pasture's chart colour resource, so each
							// table row matches its line.
							tableRow.SetBackgroundResource (exppm [i].cor);
							tableRow.AddView(GetTextView_Descricao(exppm[i].Descricao_Produto, true));
							foreach (Entry univ in _listEntrys[i])
							{
								tableRow.AddView (GetTextView_Valor(((decimal)univ.Value)));
							}
							// The row total is the sum of the twelve drawn values. Example: 100 in
							// each month gives 1200.
							var TotalLinha = (decimal)_listEntrys [i].Sum (en => en.Value);
							tableRow.AddView (GetTextView_Valor(TotalLinha));
							ovTL_Tabela.AddView(tableRow,LayoutParameters);
						}

						// Consumption row: the twelve summed consumption values followed by their
						// yearly total.
						var tableRowa = new TableRow(this);
						tableRowa.SetPadding(10, 25, 10, 25);
						tableRowa.LayoutParameters = LayoutParameters;
						tableRowa.SetBackgroundResource(Resource.Color.leiteiro_consumo);
						tableRowa.AddView(GetTextView_Descricao( GetString(Resource.String.consumo_medio), true));
						foreach (Entry linha in ConsumoEntrys)
						{
							tableRowa.AddView(GetTextView_Valor((decimal)linha.Value));
						}
						var TotalColuna = (decimal)ConsumoEntrys.Sum (i => i.Value);
						tableRowa.AddView (GetTextView_Valor(TotalColuna));
						ovTL_Tabela.AddView(tableRowa, LayoutParameters); //Linha de Consumo de Dieta

						//Linha da Diferença
						tableRowa = new TableRow(this);
						tableRowa.SetPadding(10, 25, 10, 25);
						tableRowa.LayoutParameters = LayoutParameters;
						tableRowa.SetBackgroundResource(Resource.Color.leiteiro_disponibilidade);
						tableRowa.AddView(GetTextView_Descricao(GetString(Resource.String.txt_disponibilidade), true));
						var lripl = new List<decimal>();
						//Soma os Totais de cada pastagem de cada mês para subtrair com o consumo referente a cada mês e produtividade de pastagem resultando em um acumulado disponivel
						for (int i = 0; i < 12; i++)
						{
							decimal totP = 0;
							for (int U = 0; U < exppm.Count; U++)
							{
								// Adds month i across every pasture line only; the consumption
								// line sits at index exppm.Count and is excluded by the loop
								// bound.
								totP = totP + (decimal)_listEntrys[U][i].Value;
							}		
							// Availability per month is total pasture output minus herd
							// consumption. Example: pastures 300 + 200 and consumption 420 give
							// 80; a shortfall shows negative and in italics.
							tableRowa.AddView(GetTextView_Valor(totP - (decimal)ConsumoEntrys[i].Value));
							lripl.Add(totP - (decimal)ConsumoEntrys[i].Value);
						}
						// Example: monthly differences of 80 for six months and -20 for the other
						// six give 360.
						TotalColuna = (decimal)lripl.Sum (i => i);
						tableRowa.AddView(GetTextView_Valor(TotalColuna));
						ovTL_Tabela.AddView(tableRowa, LayoutParameters); //linha de disponibilidade
					}
				} else {
					//Fazer o Gráfico por Consumo de Dieta

					var listadieta = new List<ResumoPastagemDieta>();

					// Built before the diet data so the need row can be first in listadieta; the
					// same category ids filter both queries.
					var necessidade = GetNecessidade(IdVistoria,Ano,_categoriasSelecionadas.Select((CategoriaAnimal x) => x.IDCategoriaAnimal).ToList());
					if(necessidade != null) {
						listadieta.Add(necessidade);
					}

					var _dadosGrafico = await new ResumoPastagemGraficoDietaBO().GetDadosGraficoDietaAsync (IdVistoria, Ano, _categoriasSelecionadas.Select((CategoriaAnimal x) => x.IDCategoriaAnimal).ToList(), false);

					// Returns before the table is rebuilt, so rows from the previous chart remain
					// under the empty-chart notice.
					if(_dadosGrafico.Count == 0) {
						ovTBL_GraficoVazio.Visibility = ViewStates.Visible;
						return;
					} else {
						ovTBL_GraficoVazio.Visibility = ViewStates.Gone;
					}

					// Need row first, then supply rows; the chart lines and table rows follow this
					// order.
					listadieta.AddRange(_dadosGrafico);
					// Palette index for new colours in diet mode; unlike the monthly branch,
					// colours come straight from this index.
					int indice = 0;

					await DroidUtils.ExecuteTask(() =>
					{ 
						foreach (var item in listadieta)
						{
							var listEntrys = new List<Entry>();
							// The need row has a non-zero Cor and IdProduto -1, so unless -1 is
							// already mapped, it keeps its own colour and is not added to the map.
							if(ListDeCoresPorProduto.Where (x => x.IdProduto == item.IdProduto).Count () == 0) {
								if(item.Cor == 0){
									if (indice > _CoresResourses.Count() - 1)
									{
										item.Cor = GetRandomColor();
									}
									else
                                    {

                                        item.Cor = _CoresResourses[indice];
                                        
                                    }

                                    ListDeCoresPorProduto.Add (new CorPorProduto () {IdProduto = item.IdProduto,CodigoCor = item.Cor });	
								} 
							}
							else {
								item.Cor = ListDeCoresPorProduto.Where (x => x.IdProduto == item.IdProduto).First().CodigoCor;
							}

							// Same month mapping as the monthly branch, reading ConsumoMes1 to
							// ConsumoMes12; nulls are drawn as 0.
							for (int i = 1; i <= 12; i++)
							{
								Entry entry = null;
								switch (i)
								{
									case 1:
										entry = new Entry((float)(item.ConsumoMes1 ?? 0))
										{
											Label = GetString(Resource.String.txt_jan),
											Color = SKColor.Parse(GetString(item.Cor)),
											ValueLabel = (item.ConsumoMes1 ?? 0).ToNumero()
										};
										break;
									case 2:
										entry = new Entry((float)(item.ConsumoMes2 ?? 0))
										{
											Label = GetString(Resource.String.txt_fev),
											Color = SKColor.Parse(GetString(item.Cor)),
											ValueLabel = (item.ConsumoMes2 ?? 0).ToNumero()
										};
										break;
									case 3:
										entry = new Entry((float)(item.ConsumoMes3 ?? 0))
										{
											Label = GetString(Resource.String.txt_mar),
											Color = SKColor.Parse(GetString(item.Cor)),
											ValueLabel = (item.ConsumoMes3 ?? 0).ToNumero()
										};
										break;
									case 4:
										entry = new Entry((float)(item.ConsumoMes4 ?? 0))
										{
											Label = GetString(Resource.String.txt_abr),
											Color = SKColor.Parse(GetString(item.Cor)),
											ValueLabel = (item.ConsumoMes4 ?? 0).ToNumero()
										};
										break;
									case 5:
										entry = new Entry((float)(item.ConsumoMes5 ?? 0))
										{
											Label = GetString(Resource.String.txt_mai),
											Color = SKColor.Parse(GetString(item.Cor)),
											ValueLabel = (item.ConsumoMes5 ?? 0).ToNumero()
										};
										break;
									case 6:
										entry = new Entry((float)(item.ConsumoMes6 ?? 0))
										{
											Label = GetString(Resource.String.txt_jun),
											Color = SKColor.Parse(GetString(item.Cor)),
											ValueLabel = (item.ConsumoMes6 ?? 0).ToNumero()
										};
										break;
									case 7:
										entry = new Entry((float)(item.ConsumoMes7 ?? 0))
										{
											Label = GetString(Resource.String.txt_jul),
											Color = SKColor.Parse(GetString(item.Cor)),
											ValueLabel = (item.ConsumoMes7 ?? 0).ToNumero()
										};
										break;
									case 8:
										entry = new Entry((float)(item.ConsumoMes8 ?? 0))
										{
											Label = GetString(Resource.String.txt_ago),
											Color = SKColor.Parse(GetString(item.Cor)),
											ValueLabel = (item.ConsumoMes8 ?? 0).ToNumero()
										};
										break;
									case 9:
										entry = new Entry((float)(item.ConsumoMes9 ?? 0))
										{
											Label = GetString(Resource.String.txt_set),
											Color = SKColor.Parse(GetString(item.Cor)),
											ValueLabel = (item.ConsumoMes9 ?? 0).ToNumero()
										};
										break;
									case 10:
										entry = new Entry((float)(item.ConsumoMes10 ?? 0))
										{
											Label = GetString(Resource.String.txt_out),
											Color = SKColor.Parse(GetString(item.Cor)),
											ValueLabel = (item.ConsumoMes10 ?? 0).ToNumero()
										};
										break;
									case 11:
										entry = new Entry((float)(item.ConsumoMes11 ?? 0))
										{
											Label = GetString(Resource.String.txt_nov),
											Color = SKColor.Parse(GetString(item.Cor)),
											ValueLabel = (item.ConsumoMes11 ?? 0).ToNumero()
										};
										break;
									case 12:
										entry = new Entry((float)(item.ConsumoMes12 ?? 0))
										{
											Label = GetString(Resource.String.txt_dez),
											Color = SKColor.Parse(GetString(item.Cor)),
											ValueLabel = (item.ConsumoMes12 ?? 0).ToNumero()
										};
										break;
								}
								listEntrys.Add(entry);
							}
							// The need row carries leiteiro_disponibilidade as its colour and does
							// not advance the palette index, so the first supply row still gets
							// the first palette colour.
							if(item.Cor != Resource.Color.leiteiro_disponibilidade) {
								indice ++;
							}
							_listEntrys.Add(listEntrys);
						}

						if (_listEntrys.Count == 0 || listadieta.Count == 0) {
							ovTBL_GraficoVazio.Visibility = ViewStates.Visible;
							// As in the monthly branch, this return only exits the lambda.
							return;
						}
						else {
							ovTBL_GraficoVazio.Visibility = ViewStates.Gone;
						}

						// No area fill in this mode, so the need line and supply lines show as
						// plain lines.
						Chart.Chart = new global::com.pelnedex.crm.com.pelnedex.crm.utils.MicroChartMultiLineChart {
							multiline_entries = _listEntrys,
							BackgroundColor = SKColor.Empty,
							PointMode = PointMode.Circle,
							LineMode = LineMode.Straight,
							LineAreaAlpha = 0,
							MinValue = 0,
							LineSize = 2
						};
					});

					if (ovTL_Tabela.ChildCount > 1)
						ovTL_Tabela.RemoveViews(1, ovTL_Tabela.ChildCount - 1);

					// One row per listadieta entry, need row included. Each row takes its entry's
					// colour as background, then the twelve values and a total read from the
					// matching chart line.
					for (int i = 0; i < listadieta.Count; i++)
					{
						TableRow tableRow1 = new TableRow(this);
						tableRow1.SetPadding(10, 25, 10, 25);
						tableRow1.LayoutParameters = LayoutParameters;
						tableRow1.SetBackgroundResource(listadieta[i].Cor);
						tableRow1.AddView(GetTextView_Descricao(listadieta[i].DescricaoProduto, true));
						foreach (Entry univ in _listEntrys[i])
						{
							tableRow1.AddView(GetTextView_Valor(((decimal)univ.Value)));
						}
						var TotalLinha = (decimal)_listEntrys [i].Sum (en => en.Value);
						tableRow1.AddView (GetTextView_Valor(TotalLinha));
						ovTL_Tabela.AddView(tableRow1, LayoutParameters);
					}	

					// The consumption row sums the supply rows month by month. Example: supply
					// rows of 300 and 150 in March give 450.
					var tableRow = new TableRow(this);
					tableRow.SetPadding(10, 25, 10, 25);
					tableRow.LayoutParameters = LayoutParameters;
					tableRow.SetBackgroundResource(Resource.Color.leiteiro_consumo);
					tableRow.AddView(GetTextView_Descricao( GetString(Resource.String.consumo_medio), true));
					List<decimal> lds = new List<decimal>();
					for (int i = 0; i < 12; i++) {
						decimal totC = 0;
						// The need row is inserted first with IdProduto -1, so starting one past
						// its index sums only the supply rows; when no need row exists FindIndex
						// returns -1 and the loop starts at 0, summing every row.
						for (int k = listadieta.FindIndex(x => x.IdProduto == -1) + 1; k < listadieta.Count; k++){
							totC = totC + (decimal)_listEntrys[k][i].Value;
						}
						tableRow.AddView(GetTextView_Valor(totC));
						lds.Add(totC);
					}

					var TotalColuna = (decimal)lds.Sum (i => i);
					tableRow.AddView (GetTextView_Valor(TotalColuna));
					ovTL_Tabela.AddView(tableRow, LayoutParameters);

					// Balance row for diet mode, labelled in upper case on the
					// leiteiro_disponibilidade_2 colour.
					tableRow = new TableRow(this);
					tableRow.SetPadding(10, 25, 10, 25);
					tableRow.LayoutParameters = LayoutParameters;
					tableRow.SetBackgroundResource(Resource.Color.leiteiro_disponibilidade_2);
					tableRow.AddView(GetTextView_Descricao( GetString(Resource.String.txt_disponibilidade).ToUpper(), true));
					var datadipo = new List<decimal>();
					// This reads necessidade without a null check, so this row depends on
					// GetNecessidade having returned a need row for the year and categories.
					var totals = new List<decimal>{necessidade.ConsumoMes1 ?? 0,necessidade.ConsumoMes2 ?? 0,necessidade.ConsumoMes3 ?? 0,necessidade.ConsumoMes4 ?? 0,necessidade.ConsumoMes5 ?? 0,necessidade.ConsumoMes6 ?? 0,necessidade.ConsumoMes7 ?? 0,necessidade.ConsumoMes8 ?? 0,necessidade.ConsumoMes9 ?? 0,necessidade.ConsumoMes10 ?? 0,necessidade.ConsumoMes11 ?? 0,necessidade.ConsumoMes12 ?? 0};
					for (int i = 0; i < 12; i++) {
						decimal somataPDP = 0;
						for (int k = listadieta.FindIndex(x => x.IdProduto == -1) + 1; k < listadieta.Count; k++){
							somataPDP = somataPDP + (decimal)_listEntrys[k][i].Value;
						}
						// Need minus supply, negated, so a positive figure is surplus and a
						// negative one is shortfall. Example: need 500, supply 620 gives 500 - 620
						// = -120, shown as 120.
						decimal aiv = totals[i] - somataPDP;
						tableRow.AddView(GetTextView_Valor((aiv)*-1));
						datadipo.Add((aiv)*-1);
					}
					// The yearly figure is the sum of the twelve signed monthly balances.
					TotalColuna = (decimal)datadipo.Sum (i => i);
					tableRow.AddView(GetTextView_Valor (TotalColuna));
					ovTL_Tabela.AddView(tableRow, LayoutParameters);
				}
			}
			catch (Exception)
			{
			}
			finally
			{
				// Runs after success, after an early return and after a swallowed exception alike.
				_progressDialog.Dismiss();
			}

		}

		/// <summary>
		/// Draws random palette indices until one is not already used by a pasture in _ppm.
		/// Random.Next's upper bound is exclusive, so the palette count is passed to reach every
		/// entry; once every colour is in use, a used one is drawn.
		/// </summary>
		int GetRandomColor () {
			int ic = 0;
			var IsAchou = false;
			while(!IsAchou) {
				// A new Random per attempt is seeded from the clock, so rapid attempts can repeat
				// the same index.
				ic = new Random().Next(0, _CoresResourses.Count());
				if(_ppm.Where (z => z.cor == _CoresResourses[ic]).Count () == 0 || _CoresResourses.All (c => _ppm.Any (z => z.cor == c))) {
					IsAchou = true;
				}

			}

			return _CoresResourses[ic];
		}
		/// <summary>
		/// Builds one PastagemProdutoMes per product by querying each month, then filling that
		/// month's field, merging months for a product already seen.
		/// </summary>
		private async Task GetPastagensList(int Ano)
		{
			// Months run 1 to 12, and each month queries its own pasture list. A product enters
			// _ppm in the first month it has data, and months without data stay null.
			for (int i = 1; i <= 12; i++)
			{
				// The lambda captures i, but it is awaited before i changes, so each call sees its
				// own month. A null list is treated as empty.
				var listItem = await DroidUtils.ExecuteTask(() => GetListPastagemProdutoProducaoMes(i, Ano));
				foreach (var item in listItem ?? new List<PastagemProduto>())
				{
					// The arguments do not include the month, so each month's query returns the
					// same record, and only that month's field is read from it. A null result
					// falls back to item.Producao.
					var Mes = await DroidUtils.ExecuteTask(() => new PastagemManualBO().GetValoresProducaoPorIdVistoriaIdProdutoEAno(IdVistoria, item.IDProduto, Ano));

					// Matching is by IDProduto, so two pastures of the same product share one row
					// and the later one overwrites a month's value instead of adding to it.
					if (_ppm.Where(x => x.IDProduto == item.IDProduto).FirstOrDefault() != null)
					{
						var pastagem = _ppm.Where(x => x.IDProduto == item.IDProduto).First();
						switch (i)
						{
							case 1:
								// Monthly dry matter is the manual monthly production when one is
								// recorded, otherwise the pasture's default production, times its
								// dry-matter fraction. Example: 1000 with fraction 0.25 gives 250.
								pastagem.producao_jan = Mes == null ? item.Producao * item.MateriaSeca : (Mes.Producao_Mes1 ?? item.Producao) * item.MateriaSeca;
								break;
							case 2:
								pastagem.producao_fev = Mes == null ? item.Producao * item.MateriaSeca : (Mes.Producao_Mes2 ?? item.Producao) * item.MateriaSeca;
								break;
							case 3:
								pastagem.producao_mar = Mes == null ? item.Producao * item.MateriaSeca : (Mes.Producao_Mes3 ?? item.Producao) * item.MateriaSeca;
								break;
							case 4:
								pastagem.producao_abr = Mes == null ? item.Producao * item.MateriaSeca : (Mes.Producao_Mes4 ?? item.Producao) * item.MateriaSeca;
								break;
							case 5:
								pastagem.producao_mai = Mes == null ? item.Producao * item.MateriaSeca : (Mes.Producao_Mes5 ?? item.Producao) * item.MateriaSeca;
								break;
							case 6:
								pastagem.producao_jun = Mes == null ? item.Producao * item.MateriaSeca : (Mes.Producao_Mes6 ?? item.Producao) * item.MateriaSeca;
								break;
							case 7:
								pastagem.producao_jul = Mes == null ? item.Producao * item.MateriaSeca : (Mes.Producao_Mes7 ?? item.Producao) * item.MateriaSeca;
								break;
							case 8:
								pastagem.producao_ago = Mes == null ? item.Producao * item.MateriaSeca : (Mes.Producao_Mes8 ?? item.Producao) * item.MateriaSeca;
								break;
							case 9:
								pastagem.producao_set = Mes == null ? item.Producao * item.MateriaSeca : (Mes.Producao_Mes9 ?? item.Producao) * item.MateriaSeca;
								break;
							case 10:
								pastagem.producao_out = Mes == null ? item.Producao * item.MateriaSeca : (Mes.Producao_Mes10 ?? item.Producao) * item.MateriaSeca;
								break;
							case 11:
								pastagem.producao_nov = Mes == null ? item.Producao * item.MateriaSeca : (Mes.Producao_Mes11 ?? item.Producao) * item.MateriaSeca;
								break;
							case 12:
								pastagem.producao_dez = Mes == null ? item.Producao * item.MateriaSeca : (Mes.Producao_Mes12 ?? item.Producao) * item.MateriaSeca;
								break;

						}
					}
							else {
								// A new row copies materiaSeca so GetConsumoPastagem can scale
								// consumption with the same fraction used for production.
								var p = new PastagemProdutoMes() {
									IDPastagemProduto = item.IDPastagemProduto,
									IDIndiceProdutPastagem = item.IDIndiceProdutPastagem,
									IDProduto = item.IDProduto,
									materiaSeca = item.MateriaSeca,
									Descricao_Produto = item.Descricao_Produto
								};
								switch (i)
								{
									case 1:
										p.producao_jan = Mes == null ? item.Producao * item.MateriaSeca : (Mes.Producao_Mes1 ?? item.Producao) * item.MateriaSeca;
										break;
									case 2:
										p.producao_fev = Mes == null ? item.Producao * item.MateriaSeca : (Mes.Producao_Mes2 ?? item.Producao) * item.MateriaSeca;
										break;
									case 3:
										p.producao_mar = Mes == null ? item.Producao * item.MateriaSeca : (Mes.Producao_Mes3 ?? item.Producao) * item.MateriaSeca;
										break;
									case 4:
										p.producao_abr = Mes == null ? item.Producao * item.MateriaSeca : (Mes.Producao_Mes4 ?? item.Producao) * item.MateriaSeca;
										break;
									case 5:
										p.producao_mai = Mes == null ? item.Producao * item.MateriaSeca : (Mes.Producao_Mes5 ?? item.Producao) * item.MateriaSeca;
										break;
									case 6:
										p.producao_jun = Mes == null ? item.Producao * item.MateriaSeca : (Mes.Producao_Mes6 ?? item.Producao) * item.MateriaSeca;
										break;
									case 7:
										p.producao_jul = Mes == null ? item.Producao * item.MateriaSeca : (Mes.Producao_Mes7 ?? item.Producao) * item.MateriaSeca;
										break;
									case 8:
										p.producao_ago = Mes == null ? item.Producao * item.MateriaSeca : (Mes.Producao_Mes8 ?? item.Producao) * item.MateriaSeca;
										break;
									case 9:
										p.producao_set = Mes == null ? item.Producao * item.MateriaSeca : (Mes.Producao_Mes9 ?? item.Producao) * item.MateriaSeca;
										break;
									case 10:
										p.producao_out = Mes == null ? item.Producao * item.MateriaSeca : (Mes.Producao_Mes10 ?? item.Producao) * item.MateriaSeca;
										break;
									case 11:
										p.producao_nov = Mes == null ? item.Producao * item.MateriaSeca : (Mes.Producao_Mes11 ?? item.Producao) * item.MateriaSeca;
										break;
									case 12:
										p.producao_dez = Mes == null ? item.Producao * item.MateriaSeca : (Mes.Producao_Mes12 ?? item.Producao) * item.MateriaSeca;
										break;
								}
								_ppm.Add(p);
							}
						}
					}
		}

		/// <summary>
		/// Returns that month's pastures, narrowed to the user's selection when it is not the whole
		/// available list; null from the repository passes through.
		/// </summary>
		private List<PastagemProduto> GetListPastagemProdutoProducaoMes(int Mes, int Ano)
		{
			// Pastures with production in this month for the partner, year and vistoria.
			var pastagens = PastagemProdutoRepository.Instance.findPastagemProduto(IDParceiro, Mes, Ano, IdVistoria);

			if (pastagens != null)
			{
				// Only a strict subset filters. The kept pastures follow the selection's order,
				// and selected ids absent from this month are dropped.
				if (_pastagemSelecionadas.Count() != _pastagemDisponiveisParaSelecionar.Count())
				{
					var pastagensDataSelectd = new List<PastagemProduto>();
					foreach (var item in _pastagemSelecionadas)
					{
					
						if (pastagens.Where(p => p.IDPastagemProduto == item.IDPastagemProduto).FirstOrDefault() != null)
						{
							pastagensDataSelectd.Add(pastagens.Where(p => p.IDPastagemProduto == item.IDPastagemProduto).First());
						}
					}
					pastagens = pastagensDataSelectd;
				}
			}

			return pastagens;
		}
		/// <summary>
		/// Sums the recorded diet consumption of each charted product, scaled by its dry-matter
		/// fraction, into _Consumo. If no product has a record, _Consumo keeps its previous value,
		/// which PreencherTela resets to an empty object.
		/// </summary>
		private void GetConsumoPastagem(int Ano, List<PastagemProdutoMes> pastagem)
		{
			var dp = new List<DietaPastagemManual>();
			foreach (var item in pastagem)
			{
				// One consumption record per product for the vistoria and year; products without
				// one add nothing.
				var Mes = new DietaPastagemManualBO().GetConsumoDeDietasPorIdVistoriaIdProdutoEAno(IdVistoria, item.IDProduto, Ano);
				if (Mes != null)
				{
					// Multiplying a null month leaves it null; Sum then skips nulls, so a product
					// missing a month adds nothing to that month.
					Mes.Consumo_Mes1 *= item.materiaSeca;
					Mes.Consumo_Mes2 *= item.materiaSeca;
					Mes.Consumo_Mes3 *= item.materiaSeca;
					Mes.Consumo_Mes4 *= item.materiaSeca;
					Mes.Consumo_Mes5 *= item.materiaSeca;
					Mes.Consumo_Mes6 *= item.materiaSeca;
					Mes.Consumo_Mes7 *= item.materiaSeca;
					Mes.Consumo_Mes8 *= item.materiaSeca;
					Mes.Consumo_Mes9 *= item.materiaSeca;
					Mes.Consumo_Mes10 *= item.materiaSeca;
					Mes.Consumo_Mes11 *= item.materiaSeca;
					Mes.Consumo_Mes12 *= item.materiaSeca;

					dp.Add(Mes);
				}
			}
			
			// Each month is the sum over products. Example: consumption 800 at fraction 0.3 and
			// 500 at 0.2 give 240 + 100 = 340.
			if (dp.Count() > 0)
				_Consumo = new DietaPastagemManual()
				{
					Consumo_Mes1 = dp.Sum(x => x.Consumo_Mes1),
					Consumo_Mes2 = dp.Sum(x => x.Consumo_Mes2),
					Consumo_Mes3 = dp.Sum(x => x.Consumo_Mes3),
					Consumo_Mes4 = dp.Sum(x => x.Consumo_Mes4),
					Consumo_Mes5 = dp.Sum(x => x.Consumo_Mes5),
					Consumo_Mes6 = dp.Sum(x => x.Consumo_Mes6),
					Consumo_Mes7 = dp.Sum(x => x.Consumo_Mes7),
					Consumo_Mes8 = dp.Sum(x => x.Consumo_Mes8),
					Consumo_Mes9 = dp.Sum(x => x.Consumo_Mes9),
					Consumo_Mes10 = dp.Sum(x => x.Consumo_Mes10),
					Consumo_Mes11 = dp.Sum(x => x.Consumo_Mes11),
					Consumo_Mes12 = dp.Sum(x => x.Consumo_Mes12)
				};
		}
		/// <summary>
		/// Builds the herd need as a pseudo-product with IdProduto -1, which later code uses to
		/// locate it in the list. Item ids 1 to 12 map to months; other ids are ignored.
		/// </summary>
		private ResumoPastagemDieta GetNecessidade(long IDVistoria,int Ano,List<long> categoriaAnimal = null)
		{
			// A null or empty category list gives an empty filter string.
			string CategoriaAnimal = string.Empty;
			if (categoriaAnimal != null)
				CategoriaAnimal = string.Join(",", categoriaAnimal);
			// A null list gives no need row (null is returned). An empty list gives a need row
			// whose twelve months stay null and are read as 0 later.
			var listItem = PastagemProdutoRepository.Instance.preencheNecessidadeList(IDVistoria,Ano, CategoriaAnimal);
			if (listItem != null)
			{
				var resumop = new ResumoPastagemDieta
				{
					IdProduto = -1,
					DescricaoProduto = GetString(Resource.String.txt_necessidade).ToUpper(),
					Cor = Resource.Color.leiteiro_disponibilidade
				};

				foreach (Item item in listItem)
				{
					// Example: an item with id 3 goes to case 2 and fills ConsumoMes3; items with
					// a null id are skipped.
					if (item.id != null)
						switch ((int)item.id - 1)
						{
							case 0:
								resumop.ConsumoMes1 = item.valor;
								break;
							case 1:
								resumop.ConsumoMes2 = item.valor;
								break;
							case 2:
								resumop.ConsumoMes3 = item.valor;
								break;
							case 3:
								resumop.ConsumoMes4 = item.valor;
								break;
							case 4:
								resumop.ConsumoMes5 = item.valor;
								break;
							case 5:
								resumop.ConsumoMes6 = item.valor;
								break;
							case 6:
								resumop.ConsumoMes7 = item.valor;
								break;
							case 7:
								resumop.ConsumoMes8 = item.valor;
								break;
							case 8:
								resumop.ConsumoMes9 = item.valor;
								break;
							case 9:
								resumop.ConsumoMes10 = item.valor;
								break;
							case 10:
								resumop.ConsumoMes11 = item.valor;
								break;
							case 11:
								resumop.ConsumoMes12 = item.valor;
								break;
						}

				}
				return resumop;
			}
			return null;
		}
		/// <summary>
		/// Static, so the value is shared by every instance of this activity for the life of the
		/// process. It starts true, and in this class it is read and updated only in
		/// ovTXT_Ano_TextChanged.
		/// </summary>
		public static bool SelecionouTodos = true;
		/// <summary>
		/// Resets the year to the current one and the colour map, then loads the selector for the
		/// chosen chart type: categories for diet, pastures for monthly output. Data of the other
		/// mode is nulled.
		/// </summary>
		private async Task PreencherTela()
		{
			// ANO is set before the text, so the TextChanged handler sees no change and does not
			// start a second redraw; GeraGrafico is called at the end instead.
			ANO = DateTime.Now.Year;
			ovTXT_Ano.Text = DateTime.Now.Year.ToString();
			// Clearing the map lets the new mode or reload assign colours afresh from the first
			// palette entry.
			ListDeCoresPorProduto.Clear();
			if(tipoGraficoSelecionado.Id == 1) {
				Title = string.Format("{0} {1}", GetString(Resource.String.tipo_grafico_rebanho_leiteiro), GetString(Resource.String.txt_consumo_dieta));

				// Monthly-mode fields are set to null while in diet mode and recreated by the else
				// branch.
				_pastagemDisponiveisParaSelecionar = null;
				_pastagemSelecionadas = null;
				_ppm = null;
				_Consumo = null;

				Ovtxt_Seletor.Text = null;
				Ovtxt_SeletorLBL.Text = GetString (Resource.String.txt_categorias_animais);

				// All categories start selected; sharing the same list makes the counts equal, so
				// the label becomes the txt_todas text.
				_categoriasDisponiveisParaSelecionar = _CategoriaDAO.Select ();
				_categoriasSelecionadas = _categoriasDisponiveisParaSelecionar;

				if (_categoriasSelecionadas == null)
					_categoriasSelecionadas = new List<CategoriaAnimal> ();

				string Selecionadas = string.Join ("; ", _categoriasSelecionadas.Select ((CategoriaAnimal ca) => {
					return ca.Descricao;
				}).ToArray ());

				if (_categoriasDisponiveisParaSelecionar.Count () == _categoriasSelecionadas.Count ())
					Selecionadas = GetString (Resource.String.txt_todas);
				

				Ovtxt_Seletor.Text = Selecionadas;

				if(_Menu != null) {
					ExibirMenusDieta(_Menu);

				}
			} else {
				Title = string.Format("{0} {1}", GetString(Resource.String.tipo_grafico_rebanho_leiteiro), GetString(Resource.String.txt_por_mes));

				_categoriasDisponiveisParaSelecionar = null;
				_categoriasSelecionadas = null;
				// Fresh containers for the monthly branch, which GeraGrafico fills; _Consumo
				// starts empty, so months without consumption show 0.
				_ppm = new List<PastagemProdutoMes>();
				_Consumo = new DietaPastagemManual();
				Ovtxt_SeletorLBL.Text = GetString (Resource.String.txt_por_mes);

				// Pastures for ANO, which was just reset to the current year, so an earlier year
				// choice is dropped on every call.
				_pastagemDisponiveisParaSelecionar = _pastagemDAO.GetListPastagensProdutoresAno (IDParceiro, IdVistoria, ANO) ?? new List<PastagemProduto> ();
				_pastagemSelecionadas = _pastagemDisponiveisParaSelecionar;

				if (_pastagemSelecionadas == null)
					_pastagemSelecionadas = new List<PastagemProduto> ();

				string Selecionadas = string.Join ("; ", _pastagemSelecionadas.Select ((PastagemProduto ca) => {
					return ca.Descricao_Produto;
				}).ToArray ());

				if (_pastagemDisponiveisParaSelecionar.Count () == _pastagemSelecionadas.Count ())
					Selecionadas = GetString (Resource.String.txt_todas);
				Ovtxt_Seletor.Text = Selecionadas;

				if(_Menu != null) {
					ExibirMenusDieta(_Menu);

				}
			}
			Ovtxt_TipoGrafico.Text = tipoGraficoSelecionado.Descricao;



			// Not awaited; errors inside GeraGrafico are swallowed by its own catch.
			GeraGrafico();

		}
		private void Ovtxt_TipoGrafico_Click (object sender, EventArgs e)
		{



			// Passes ListTipoGrafico and a callback to abreSeletorPopup. The callback stores the
			// chosen type, shows its description and reloads the whole screen through
			// PreencherTela, which also resets the year.
			this.abreSeletorPopup<DBNull>(Resource.String.label_tipo_grafico,
				ListTipoGrafico,
				(View)sender,
				(s1, e1) =>
				{
					tipoGraficoSelecionado = ObjectTypeHelper.Cast<TipoGrafico>(e1.Parent.GetItemAtPosition(e1.Position));
					((TextView)sender).Text = tipoGraficoSelecionado.Descricao;
					PreencherTela();
				},
				() => DBNull.Value);

		}
		private void ovBT_Menos_Click(object sender, EventArgs e)
		{
			// Falls back to ANO when the field does not parse.
			var i = int.TryParse(ovTXT_Ano.Text, out int anoTexto) ? anoTexto : ANO;

			// The text changes before ANO does, so the TextChanged handler sees a difference and
			// redraws. Example: the field shows 2024 and this writes 2023; the handler compares
			// 2023 with ANO 2024 and redraws, then ANO becomes 2023.
			ovTXT_Ano.Text = (i = i - 1).ToString();

			ANO = i;
		}

		private void ovBT_Mais_Click(object sender, EventArgs e)
		{
			var i = int.TryParse(ovTXT_Ano.Text, out int anoTexto) ? anoTexto : ANO;
			// Same order as the minus button: text first, then ANO, so the handler redraws for the
			// new year.
			ovTXT_Ano.Text = (i = i + 1).ToString();

			ANO = i;
		}

		/// <summary>
		/// Typing directly does not update ANO, so each keystroke that yields a number different
		/// from ANO redraws. Example: with ANO 2024, typing 2023 digit by digit redraws for 2, 20,
		/// 202 and 2023.
		/// </summary>
		private async void ovTXT_Ano_TextChanged(object sender, Android.Text.TextChangedEventArgs e)
		{
			// Redraws only when the typed year parses and differs from ANO. The plus and minus
			// buttons set the text before updating ANO, so this fires for them too.
			if (e.Text.ToString() != null && int.TryParse(e.Text.ToString(), out int anoDigitado) && ANO != anoDigitado)
			{
				// Not awaited, so the chart is generated while the pasture lists below are still
				// being reloaded for the new year.
				GeraGrafico ();
				// The list reload uses the typed year from the event, not ANO.
				_pastagemDisponiveisParaSelecionar = _pastagemDAO.GetListPastagensProdutoresAno(IDParceiro, IdVistoria, Convert.ToInt32(e.Text.ToString())) ?? new List<PastagemProduto>();

				// Keeps "all selected" when the user had chosen all or only one pasture exists for
				// the year; otherwise the earlier selection is kept as is.
				if (SelecionouTodos || _pastagemDisponiveisParaSelecionar.Count() == 1 )
				{
					_pastagemSelecionadas = _pastagemDisponiveisParaSelecionar;
					// Once a year has exactly one pasture, the flag becomes true and stays so for
					// later year changes.
					SelecionouTodos = _pastagemDisponiveisParaSelecionar.Count() == 1 || SelecionouTodos;
				}

				if (_pastagemSelecionadas == null)
					_pastagemSelecionadas = new List<PastagemProduto>();

				string Selecionadas = string.Join("; ", _pastagemSelecionadas.Select((PastagemProduto ca) =>
				{
					return ca.Descricao_Produto;
				}).ToArray());

				if (_pastagemDisponiveisParaSelecionar.Count() == _pastagemSelecionadas.Count())
					Selecionadas = GetString(Resource.String.txt_todas);
				Ovtxt_Seletor.Text = Selecionadas;
			}
		}

		private void Ovtxt_Seletor_Click (object sender, EventArgs e)
		{
			// Prevents opening a second selector while one is open; the flag clears in
			// OnActivityResult regardless of the result.
			if (!multiseletorAberto)
            {
				// In diet mode, the category selector receives the current category ids; otherwise
				// the pasture selector receives the pasture ids plus the vistoria and ANO. Both
				// use request code 0, which OnActivityResult handles according to the mode at
				// return time.
				if (tipoGraficoSelecionado.Id == 1)
				{
					var _intent = new Intent(this, typeof(ConsultaCategoriaAnimalActivity));
					_intent.PutExtra("listCategoriasSelecionadas", String.Join(",", (from CategoriaAnimal ca in _categoriasSelecionadas select ca.IDCategoriaAnimal)));
					this.StartActivityForResult(_intent, 0);
				}
				else
				{
					var _intent = new Intent(this, typeof(ConsultaPastagemActivity));
					_intent.PutExtra("LISTPASTAGEMPRODUTOSELECIONADA", String.Join(",", (from PastagemProduto pp in _pastagemSelecionadas select pp.IDPastagemProduto)));
					_intent.PutExtra("IDVISTORIA", IdVistoria.ToString());
					_intent.PutExtra("ANO", ANO.ToString());
					this.StartActivityForResult(_intent, 0);
				}
				multiseletorAberto = true;
			}

		}

		#region Métodos Graficos

		/// <summary>
		/// Builds a white, right-aligned value cell of fixed width for the table.
		/// </summary>
		TextView GetTextView_Valor(decimal? valor)
		{
			TextView lc = new TextView(this);
			lc.SetWidth(WIDTH_VALOR);
			lc.LayoutParameters = LayoutParameters;
			lc.Gravity = GravityFlags.Right;
			// Values longer than nine characters when formatted get a smaller font so they fit the
			// fixed 90 px column.
			if (valor.ToNumero(2, false).Length > 9)
			{
				lc.SetTextSize(ComplexUnitType.Sp, 12);				
				lc.SetPadding(lc.PaddingLeft + 10, lc.PaddingTop, lc.PaddingRight, lc.PaddingBottom);
			}
			// A null valor is not below zero, so its cell is neither italic nor given text.
			if (valor < 0)
			{
				lc.SetTypeface(null, TypefaceStyle.Italic);
			}
			lc.SetTextColor(Resources.GetColor(Resource.Color.branco));
			// ToNumero is called with 2 and false for both the length check and the text, so the
			// shown text is the string that was measured.
			lc.Text = valor.HasValue ? valor.Value.ToNumero(2, false) : null;
			return lc;
		}

		/// <summary>
		/// The checkbox is added only for a non-zero colour; all calls here pass the default, so
		/// rows show the label only.
		/// </summary>
		LinearLayout GetTextView_Descricao(string descricao, bool negrito = false, int cor = 0, int Posicao = 0)
		{
			// Returns a horizontal container with the label and, only when cor is non-zero, a
			// checked checkbox before it.
			LinearLayout lc = new LinearLayout(this);
			lc.Orientation = Orientation.Horizontal;
			lc.SetPadding(0, 0, 0, 0);
			lc.LayoutParameters = LayoutParameters;

			if (cor != 0)
			{
				CheckBox CB_cor = new CheckBox(this);

				CB_cor.Checked = true;
				// The checkbox id is the Posicao argument and its tag is the colour resource;
				// clicks go to this activity's OnClick.
				CB_cor.Id = Convert.ToInt32(Posicao); 
				CB_cor.Tag = cor;
				CB_cor.SetBackgroundResource(cor);
				CB_cor.SetOnClickListener(this);
				lc.AddView(CB_cor);
			}
			TextView lc2 = new TextView(this);
			lc2.SetWidth(WIDTH_DESCRICAO);
			lc2.LayoutParameters = LayoutParameters;
			lc2.Gravity = GravityFlags.Left;
			// With no ellipsize and a single line, a description wider than 180 px is cut off at
			// the cell edge.
			lc2.Ellipsize = null;
			lc2.SetSingleLine(true);
			if (negrito)
			{
				lc2.SetTypeface(null, TypefaceStyle.Bold);
			}
			lc2.SetTextColor(Resources.GetColor(Resource.Color.branco));
			lc2.Text = descricao;
			lc.AddView(lc2);
			return lc;
		}

		public void OnClick(View v)
		{

		}

		#endregion
		#region Cores Graficos
		/// <summary>
		/// The palette order sets which colour each new product gets, so reordering changes every
		/// chart's colours.
		/// </summary>
		private void PopulaListasDeCores()
		{
			// Eleven colours in this order; index 0 goes to the first product coloured in a draw.
			// Called once from OnCreate; another call would append a second copy.
			_CoresResourses.Add(Resource.Color.leiteiro_color0);
			_CoresResourses.Add(Resource.Color.leiteiro_color7);
			_CoresResourses.Add(Resource.Color.leiteiro_color1);
			_CoresResourses.Add(Resource.Color.leiteiro_color8);
			_CoresResourses.Add(Resource.Color.leiteiro_color6);
			_CoresResourses.Add(Resource.Color.leiteiro_color2);
			_CoresResourses.Add(Resource.Color.leiteiro_color9);
			_CoresResourses.Add(Resource.Color.leiteiro_color3);
			_CoresResourses.Add(Resource.Color.leiteiro_color5);
			_CoresResourses.Add(Resource.Color.leiteiro_color4);
			_CoresResourses.Add(Resource.Color.leiteiro_color10);
		}

		#endregion
		#region Menu
		/// <summary>
		/// Month items lead to the diet summary, so they are shown only in the diet chart mode.
		/// </summary>
		private void ExibirMenusDieta(IMenu menu)
		{
			// Month items are visible only when the mode Id is 1. Each FindItem result is used
			// directly, so the inflated menu needs all twelve ids.
			var b = tipoGraficoSelecionado.Id == 1;
			menu.FindItem(Resource.Id.txt_jan).SetVisible(b);
			menu.FindItem(Resource.Id.txt_fev).SetVisible(b);
			menu.FindItem(Resource.Id.txt_mar).SetVisible(b);
			menu.FindItem(Resource.Id.txt_abr).SetVisible(b);
			menu.FindItem(Resource.Id.txt_mai).SetVisible(b);
			menu.FindItem(Resource.Id.txt_jun).SetVisible(b);
			menu.FindItem(Resource.Id.txt_jul).SetVisible(b);
			menu.FindItem(Resource.Id.txt_ago).SetVisible(b);
			menu.FindItem(Resource.Id.txt_set).SetVisible(b);
			menu.FindItem(Resource.Id.txt_out).SetVisible(b);
			menu.FindItem(Resource.Id.txt_nov).SetVisible(b);
			menu.FindItem(Resource.Id.txt_dez).SetVisible(b);
		}
		#endregion
		protected override void OnActivityResult(int requestCode, Result resultCode, Intent data)
		{
			base.OnActivityResult(requestCode, resultCode, data);
			// Cleared before the result check, so the selector can be opened again even after a
			// cancelled result.
			multiseletorAberto = false;
			if (resultCode == Result.Ok)
			{
				switch (requestCode)
				{
					case 0:

						// The mode at return time chooses which extra is parsed; a null extra
						// changes nothing and does not redraw.
						if (tipoGraficoSelecionado.Id == 0)
						{
							if (data.GetStringExtra("LISTPASTAGEMPRODUTOSELECIONADA") != null)
							{
								try
								{
									var lista = data.GetStringExtra("LISTPASTAGEMPRODUTOSELECIONADA");
									// An empty result clears the selection; the finally block
									// still refreshes the label and redraws.
									if (string.IsNullOrEmpty(lista))
									{
										// The return still runs the finally below, which updates
										// the label and redraws with no pasture selected.
										_pastagemSelecionadas = new List<PastagemProduto>();
										return;
									}
									var listaSelecionada = lista.Split(',').ToList();
									if (listaSelecionada.Count == 0)
									{
										_pastagemSelecionadas.Clear();
										return;
									}
									// -1 is dropped from the returned ids, so it is never looked
									// up as a pasture.
									listaSelecionada = listaSelecionada.Where(x => x != "-1").ToList();
									var listaId = new List<PastagemProduto>();

									// Keeps already selected pastures in their current order, then
									// appends newly chosen ones from the available list; unknown
									// ids are skipped.
									foreach (PastagemProduto p in _pastagemSelecionadas)
									{
										// Worked example: with selection [5, 7] and returned
										// "7,9", pasture 7 is kept and 9 is left over. Pasture 9
										// is then added below if it is among the available
										// pastures, giving [7, 9].
										string idItem = p.IDPastagemProduto.ToString();
										if (listaSelecionada.Contains(idItem))
										{
											listaId.Add(p);
											listaSelecionada.Remove(idItem);
										}
									}

									foreach (string l in listaSelecionada)
									{
										// A non-numeric id throws here; the finally block still
										// updates the label and redraws before the exception
										// leaves the method.
										long _idpastagem = Convert.ToInt64(l);
										if (listaId.Where(s => s.IDPastagemProduto.Equals(_idpastagem)).Count() == 0)
										{
											var categoriaAtual = _pastagemDisponiveisParaSelecionar.Where(s => s.IDPastagemProduto.Equals(_idpastagem)).FirstOrDefault();
											if (categoriaAtual != null)
											{
												listaId.Add(categoriaAtual);
											}
										}
									}
									_pastagemSelecionadas = listaId;
								}
								finally
								{
									string Selecionadas = string.Join("; ", _pastagemSelecionadas.Select((PastagemProduto ca) =>
									{
										return ca.Descricao_Produto;
									}).ToArray());

									if (_pastagemDisponiveisParaSelecionar.Count() == _pastagemSelecionadas.Count())
										Selecionadas = GetString(Resource.String.txt_todas);
									Ovtxt_Seletor.Text = Selecionadas;
									// Not awaited; the redraw uses the selection just stored.
									GeraGrafico();
								}
							}

						}
						else
						{
							if (data.GetStringExtra("listCategoriasSelecionadas") != null)
							{
								try
								{
									// Category results follow the same merge as pastures: kept
									// selections first in their order, then new ids found among
									// the available categories, with unknown ids skipped. No -1
									// filtering happens in this branch.
									var lista = data.GetStringExtra("listCategoriasSelecionadas");
									if (string.IsNullOrEmpty(lista))
									{
										_categoriasSelecionadas = new List<CategoriaAnimal>();
										return;
									}
									var listaSelecionada = lista.Split(',').ToList();
									if (listaSelecionada.Count == 0)
									{
										_categoriasSelecionadas.Clear();
										return;
									}
									var listaId = new List<CategoriaAnimal>();
									foreach (CategoriaAnimal c in _categoriasSelecionadas)
									{
										string idItem = c.IDCategoriaAnimal.ToString();
										if (listaSelecionada.Contains(idItem))
										{
											listaId.Add(c);
											listaSelecionada.Remove(idItem);
										}
									}
									foreach (string l in listaSelecionada)
									{
										long _IDCategoriaAnimal = Convert.ToInt64(l);
										if (listaId.Where(s => s.IDCategoriaAnimal.Equals(_IDCategoriaAnimal)).Count() == 0)
										{
											var categoriaAtual = _categoriasDisponiveisParaSelecionar.Where(s => s.IDCategoriaAnimal.Equals(_IDCategoriaAnimal)).FirstOrDefault();
											if (categoriaAtual != null)
											{
												listaId.Add(categoriaAtual);
											}
										}
									}
									_categoriasSelecionadas = listaId;


								}
								finally {
									var Selecionado = String.Join("; ", _categoriasSelecionadas.Select((CategoriaAnimal ca) => { return ca.Descricao; }).ToList());
									// Unlike the pasture branch, this label is a literal rather
									// than the txt_todas resource.
									if (_categoriasDisponiveisParaSelecionar.Count() == _categoriasSelecionadas.Count())
										Selecionado = "TODAS";
									Ovtxt_Seletor.Text = Selecionado;
									GeraGrafico();
								}
							}
						}
						break;
					// A result for request code 1 closes this screen; the selectors here use code
					// 0.
					case 1:
						Finish();
						break;
				}
			}
		}


	}
}
