/*
 * Collects the inputs for a formulation run (city, partner, location, N/P/K values, product line,
 * packaging and distribution centers) into the static RegraFormulador state, then runs
 * Solver().Formular behind a progress bar and opens the initial result screen. The menu opens
 * sub-screens that write their choices into the same RegraFormulador state, and OnActivityResult
 * copies those choices back into this screen's fields. OnCreate and the clear button both reset
 * that state, then load the default product line, packaging and, under CIF freight, every
 * distribution center for that packaging. The selections build on each other: a partner needs a
 * city, a location needs a partner, and the result button checks the city and the line, packaging
 * and center lists before it runs. OnDestroy resets the shared state again.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Text;
using System.Threading.Tasks;

using Android.App;
using Android.Content;
using Android.Widget;
using Android.OS;
using Android.Support.V4.App;
using Android.Support.V7.App;
using Android.Views;
using CRM.Entidades.entidades;
using CRM.Regras.regras;
using com.pelnedex.crm.arquitetura.cm.geral;
using com.pelnedex.crm.utils;
using com.pelnedex.crm.utils.componentes;
using com.pelnedex.crm.activities.parceiro;

namespace com.pelnedex.crm.activities.formulador
{
    /// <summary>
    /// The listed configuration changes do not recreate the activity, so OnCreate does not rerun on
    /// rotation or keyboard changes and the entered values and shared selections stay in place.
    /// </summary>
    [Activity(Label = "FormuladorActivity", ConfigurationChanges = Android.Content.PM.ConfigChanges.Orientation | Android.Content.PM.ConfigChanges.KeyboardHidden | Android.Content.PM.ConfigChanges.ScreenSize)]
    public class FormuladorActivity : CRMActivity
    {
        #region Listas

        /// <summary>
        /// Holds the partners loaded for the current city; each click on the partner field replaces
        /// it.
        /// </summary>
        List<Parceiro> parceirosDisponiveis = new List<Parceiro>();
        /// <summary>
        /// Cache of the selected partner's locations: the location click fetches when this is null
        /// or empty, and picking a partner sets it to null so the next click fetches for that
        /// partner.
        /// </summary>
        List<Local> locaisDoParceiroDisponiveis = new List<Local>();

        #endregion

        #region Propriedades

        /// <summary>
        /// Partner label from MobileContext, used as the field label, the partner popup title and
        /// in the "required" messages.
        /// </summary>
        string nomenclaturaParceiro => MobileContext.Instance.getNomenclaturaProdutor(GetString(Resource.String.ParceiroSimples));
        /// <summary>
        /// Each view property calls FindViewById on every access, so it only resolves after
        /// SetContentView in OnCreate has run.
        /// </summary>
        ScrollView ovScroll => FindViewById<ScrollView>(Resource.Id.ovSCV_Main);
        TableLayout ovTL_Parent => FindViewById<TableLayout>(Resource.Id.ovTL_Parent);
        EditText ovTXT_Cidade => FindViewById<EditText>(Resource.Id.ovTXT_Cidade);
        TextView ovLBL_Produtor => FindViewById<TextView>(Resource.Id.ovLBL_Produtor);
        EditText ovTXT_Produtor => FindViewById<EditText>(Resource.Id.ovTXT_Produtor);
        ImageView ovBL_Parceiro_Ic => FindViewById<ImageView>(Resource.Id.ovBL_Parceiro_Ic);
        CustomFormEditText ovTXT_Local => FindViewById<CustomFormEditText>(Resource.Id.ovTXT_Local);
        EditText ovTXT_N => FindViewById<EditText>(Resource.Id.ovTXT_N);
        EditText ovTXT_P => FindViewById<EditText>(Resource.Id.ovTXT_P);
        EditText ovTXT_K => FindViewById<EditText>(Resource.Id.ovTXT_K);
        CheckBox ovCHK_NaoAgricola => FindViewById<CheckBox>(Resource.Id.ovCHK_NaoAgricola);
        EditText ovTXT_Embalagem => FindViewById<EditText>(Resource.Id.ovTXT_Embalagem);
        RadioButton ovRB_CIF => FindViewById<RadioButton>(Resource.Id.ovRB_CIF);
        RadioButton ovRB_FOB => FindViewById<RadioButton>(Resource.Id.ovRB_FOB);
        EditText ovTXT_CentroDistribuicao => FindViewById<EditText>(Resource.Id.ovTXT_CentroDistribuicao);
        Button ovBTN_Resultado => FindViewById<Button>(Resource.Id.ovBTN_Resultado);
        Button ovBTN_Limpar => FindViewById<Button>(Resource.Id.ovBTN_Limpar);

        #endregion

        #region Construtores

        public FormuladorActivity() : base(Resource.String.Formulador, "", true, false)
        {

        }

        #endregion   

        #region Eventos

        /// <summary>
        /// Any failure while loading lines, packagings or centers nulls all three lists and blanks
        /// their fields. The result button then refuses to run until the user selects them through
        /// the menu screens.
        /// </summary>
        // The screen's messages: a title (empty here) and the text, as DCUtils shows them.
        void MostraMensagem(string titulo, string mensagem) => DCUtils.MostraMensagem(titulo, mensagem);

        protected override async void OnCreate(Bundle savedInstanceState)
        {
            // When FechandoActivity returns true, OnCreate stops before inflating the layout or
            // wiring handlers, so no view property may be used on that path.
            base.OnCreate(savedInstanceState);

            if (FechandoActivity())
                return;

            SetContentView(Resource.Layout.formulador);

            ovLBL_Produtor.Text = nomenclaturaParceiro;

            // Builds the form elements from the table layout and prepares validation over them;
            // both need the inflated layout.
            FormElements = el.ItensMenu(ovTL_Parent, false, false, false);
            fv.PrepareValidation(FormElements, false, true);

            ovTXT_N.Text = "";
            ovTXT_P.Text = "";
            ovTXT_K.Text = "";

            // The N, P and K fields share one focus handler, which works on whichever control
            // raised the event.
            ovTXT_N.FocusChange += OvTXT_N_FocusChange;
            ovTXT_P.FocusChange += OvTXT_N_FocusChange;
            ovTXT_K.FocusChange += OvTXT_N_FocusChange;

            ovTXT_Cidade.Click += ovTXT_Cidade_Click;
            ovTXT_Produtor.Click += ovTXT_Produtor_Click;
            ovBL_Parceiro_Ic.Click += ovBL_Parceiro_Ic_Click;
            ovTXT_Local.Click += ovTXT_Local_Click;
            ovBTN_Limpar.Click += OvBTN_Limpar_Click;
            ovBTN_Resultado.Click += OvBTN_Resultado_Click;
            ovRB_CIF.CheckedChange += ovRB_CIF_CheckedChange;

            // Resets the shared state; the null checks below then reuse any line and packaging
            // lists left in place and fetch only the missing ones.
            RegraFormulador.IniciaNovoFormulador();

            try
            {
                if (RegraFormulador.LinhasProduto == null)
                {
                    RegraFormulador.LinhasProduto = await new LinhaProdutoBO().GetLinhasProdutoAtivasEVinculadasAProdutosAsync();
                }

                // If no line has exactly this description, FirstOrDefault returns null and setting
                // Checked throws, so control goes to the catch below.
                RegraFormulador.LinhasProduto.Where(l => l.Descricao.Equals("Linha Convencionais")).FirstOrDefault().Checked = true;

                if (RegraFormulador.Embalagens == null)
                {
                    RegraFormulador.Embalagens = await new EmbalagemBO().GetEmbalagensAtivasEVinculadasAFiliaisAsync();
                }

                // An empty packaging list also makes this line throw; otherwise the first
                // packaging becomes the default.
                RegraFormulador.Embalagens.FirstOrDefault().Checked = true;
                ovTXT_Embalagem.Text = RegraFormulador.Embalagens.FirstOrDefault(w => w.Checked)?.ToString() ?? "";

                // Must run after a packaging is checked, because under CIF it fetches centers by
                // the checked packaging's id.
                await verificarFreteCIFParaSelecionarTodosOsCentrosDeDistribuicao();
            }

            catch
            {
                RegraFormulador.LinhasProduto = null;
                RegraFormulador.Embalagens = null;
                RegraFormulador.Filiais = null;

                ovTXT_Embalagem.Text = "";
                ovTXT_CentroDistribuicao.Text = "";
            }
        }

        async void ovRB_CIF_CheckedChange(object sender, CompoundButton.CheckedChangeEventArgs e)
        {
            // Runs on both checking and unchecking CIF; the helper reads ovRB_CIF.Checked itself,
            // so the centers are either refetched and all checked, or cleared.
            await verificarFreteCIFParaSelecionarTodosOsCentrosDeDistribuicao();
        }

        void OvTXT_N_FocusChange(object sender, View.FocusChangeEventArgs e)
        {
            // Shared by the N, P and K fields, so it acts on the sender rather than on a fixed
            // field.
            EditText control = sender as EditText;

            if (e.HasFocus)
            {
                // A lone "0" is cleared so typing replaces it; any other text is selected so the
                // next keystroke overwrites it.
                if (control.Text.Equals("0"))
                    control.Text = string.Empty;
                else
                    control.SelectAll();
            }

            else
            {
                string text = control.Text;

                try
                {
                    // Normalizes with the current culture: with a period as the decimal separator,
                    // "07.50" becomes "7.50", because decimal keeps the scale as typed.
                    control.Text = Convert.ToDecimal(text).ToString();
                }

                catch
                {
                    // Empty or non-numeric text makes Convert.ToDecimal throw, so the field is
                    // left blank; the result button later reads a blank as 0.
                    control.Text = string.Empty;
                }
            }
        }

        async void OvBTN_Limpar_Click(object sender, EventArgs e)
        {
            // Clears the shared state and every field, then reloads the same defaults as OnCreate.
            RegraFormulador.IniciaNovoFormulador();

            ovTXT_Cidade.Text = string.Empty;
            ovTXT_Produtor.Text = string.Empty;
            ovTXT_Local.Text = string.Empty;
            ovTXT_N.Text = "";
            ovTXT_P.Text = "";
            ovTXT_K.Text = "";
            ovCHK_NaoAgricola.Checked = false;
            // If CIF was unchecked, setting it raises CheckedChange, which also runs the centers
            // helper.
            ovRB_CIF.Checked = true;
            // Scrolls the form back to the top.
            ovScroll.ScrollY = 0;

            try
            {
                if (RegraFormulador.LinhasProduto == null)
                {
                    RegraFormulador.LinhasProduto = await new LinhaProdutoBO().GetLinhasProdutoAtivasEVinculadasAProdutosAsync();
                }

                RegraFormulador.LinhasProduto.Where(l => l.Descricao.Equals("Linha Convencionais")).FirstOrDefault().Checked = true;

                if (RegraFormulador.Embalagens == null)
                {
                    RegraFormulador.Embalagens = await new EmbalagemBO().GetEmbalagensAtivasEVinculadasAFiliaisAsync();
                }

                RegraFormulador.Embalagens.FirstOrDefault().Checked = true;
                ovTXT_Embalagem.Text = RegraFormulador.Embalagens.FirstOrDefault(w => w.Checked)?.ToString() ?? "";

                await verificarFreteCIFParaSelecionarTodosOsCentrosDeDistribuicao();
            }

            catch
            {
                RegraFormulador.LinhasProduto = null;
                RegraFormulador.Embalagens = null;
                RegraFormulador.Filiais = null;

                ovTXT_Embalagem.Text = "";
                ovTXT_CentroDistribuicao.Text = "";
            }
        }

        #endregion

        #region Menu Horizontal    

        /// <summary>
        /// Request codes for the sub-screens; OnActivityResult refreshes fields only for EMBALAGEM
        /// and CENTROSDISTRIBUICAO.
        /// </summary>
        enum Activities
        {
            NUTRIENTES = 10, MATERIAPRIMA = 11, LINHAPRODUTO = 12, EMBALAGEM = 13, CENTROSDISTRIBUICAO = 14
        }

        public override bool OnCreateOptionsMenu(IMenu menu)
        {
            // Returning false shows no menu while the activity is closing.
            if (FechandoActivity())
                return false;

            MenuInflater.Inflate(Resource.Menu.formulador_menu, menu);
            return base.OnCreateOptionsMenu(menu);
        }

        public override bool OnPrepareOptionsMenu(IMenu menu)
        {
            return base.OnPrepareOptionsMenu(menu);
        }

        public override bool OnOptionsItemSelected(IMenuItem item)
        {
            switch (item.ItemId)
            {
                case Resource.Id.ovMnuNutrientes:
                    DroidUtils.AbreActivity(new Intent(this, typeof(FormuladorNutrientesActivity)), (int)Activities.NUTRIENTES);
                    break;
                case Resource.Id.ovMnuMateriaPrima:
                    // True when no city is selected or its IDCidade is null; raw materials cannot
                    // be chosen before a city is set.
                    if (!(RegraFormulador.CidadeSelecionada?.IDCidade).HasValue)
                        this.MostraMensagem(string.Empty, GetString(Resource.String.InformacoesObrigatorias, GetString(Resource.String.City)));

                    else
                        DroidUtils.AbreActivity(new Intent(this, typeof(FormuladorMateriaPrimaActivity)), (int)Activities.MATERIAPRIMA);

                    break;
                case Resource.Id.ovMnuLinhaProduto:
                    DroidUtils.AbreActivity(new Intent(this, typeof(FormuladorLinhaProdutoActivity)), (int)Activities.LINHAPRODUTO);
                    break;
                case Resource.Id.ovMnuEmbalagem:
                    DroidUtils.AbreActivity(new Intent(this, typeof(FormuladorEmbalagemActivity)), (int)Activities.EMBALAGEM);
                    break;
                case Resource.Id.ovMnuFilial:
                    var intent = new Intent(this, typeof(FormuladorCentroDistribuicaoActivity));
                    // Passes the FOB state so the centers screen knows which freight mode is
                    // active.
                    intent.PutExtra("freteFOB", ovRB_FOB.Checked);
                    DroidUtils.AbreActivity(intent, (int)Activities.CENTROSDISTRIBUICAO);
                    break;
            }
            // Each case only starts a screen, and the item always goes on to the base handler.
            return base.OnOptionsItemSelected(item);
        }

        protected async override void OnActivityResult(int requestCode, Result resultCode, Intent data)
        {
            // resultCode is not checked, so the fields are refreshed from shared state whether the
            // sub-screen confirmed or was cancelled.
            base.OnActivityResult(requestCode, resultCode, data);

            switch (requestCode)
            {
                case (int)Activities.EMBALAGEM:

                    ovTXT_Embalagem.Text = RegraFormulador.Embalagens.FirstOrDefault(w => w.Checked)?.ToString() ?? "";
                    // Under CIF the centers depend on the packaging, so a new packaging refetches
                    // them and checks them all.
                    await verificarFreteCIFParaSelecionarTodosOsCentrosDeDistribuicao();

                    break;
                case (int)Activities.CENTROSDISTRIBUICAO:

                    // Lists the checked centers joined by "; ": two checked centers A and B show
                    // as "A; B".
                    ovTXT_CentroDistribuicao.Text = string.Join("; ", RegraFormulador.Filiais.Where(w => w.Checked).Select(s => s.ToString()).ToArray());
                    break;
            }
        }

        private async Task verificarFreteCIFParaSelecionarTodosOsCentrosDeDistribuicao()
        {
            // Under CIF the centers come from the checked packaging. Under FOB they are cleared,
            // so the user must pick them from the menu before the result button accepts them.
            if (ovRB_CIF.Checked)
            {
                var IDEmbalagem = RegraFormulador.Embalagens?.FirstOrDefault(f => f.Checked)?.IDEmbalagem;

                // With no packaging checked, both Filiais and the field keep their current values.
                if (IDEmbalagem.HasValue)
                {
                    RegraFormulador.Filiais = await new FilialBO().GetFiliaisDaEmpresaDoUsuarioPorEmbalagemAsync(IDEmbalagem, true, true);

                    if (RegraFormulador.Filiais != null)
                    {
                        // Por enquanto a solicitação do cliente é que sempre seja calculado o frete para todos os centros de distribuição.
                        RegraFormulador.Filiais.ForEach(w => w.Checked = true);
                        ovTXT_CentroDistribuicao.Text = string.Join("; ", RegraFormulador.Filiais.Where(w => w.Checked).Select(s => s.ToString()).ToArray());
                    }
                    else
                    {
                        ovTXT_CentroDistribuicao.Text = "";
                    }
                }
            }
            else
            {
                // Clearing Filiais here makes the result button refuse to run until centers are
                // chosen in the sub-screen.
                RegraFormulador.Filiais = null;
                ovTXT_CentroDistribuicao.Text = "";
            }
        }
        #endregion

        #region Eventos

        async void ovTXT_Cidade_Click(object sender, EventArgs e)
        {
            // Loads the user's cities through EditTextTask, which is given the field that was
            // clicked.
            var cidades = await DroidUtils.EditTextTask<Cidade>(async () => await new CidadeBO().GetListCidadesPorUsuarioAsync(true), (EditText)sender);

            this.abreSeletorPopup(Resource.String.Cidade, cidades, (View)sender, delegate (object s1, Android.Widget.AdapterView.ItemClickEventArgs e1)
            {
                // A new city makes the partner and location invalid, so both are cleared in the
                // state and on screen.
                RegraFormulador.CidadeSelecionada = e1.Parent.GetItemAtPosition(e1.Position).Cast<Cidade>();
                RegraFormulador.ParceiroSelecionado = null;
                RegraFormulador.LocalSelecionado = null;

                ovTXT_Cidade.Text = RegraFormulador.CidadeSelecionada.Descricao;
                ovTXT_Produtor.Text = "";
                ovTXT_Local.Text = "";
            }, () => DBNull.Value, null,
            delegate (object s1, DialogClickEventArgs e1)
            {
                // This third callback empties city, partner and location together.
                RegraFormulador.CidadeSelecionada = null;
                RegraFormulador.ParceiroSelecionado = null;
                RegraFormulador.LocalSelecionado = null;

                ovTXT_Cidade.Text = "";
                ovTXT_Produtor.Text = "";
                ovTXT_Local.Text = "";
            });

        }

        async void ovTXT_Produtor_Click(object sender, EventArgs e)
        {
            var IDCidade = RegraFormulador.CidadeSelecionada?.IDCidade;

            // Partners are filtered by city, so the list cannot be opened before a city is chosen.
            if (!IDCidade.HasValue)
            {
                this.MostraMensagem(string.Empty, GetString(Resource.String.InformacoesObrigatorias, GetString(Resource.String.City)));
                return;
            }

            // Fetches partners for the chosen city and stores them in parceirosDisponiveis before
            // the popup opens.
            parceirosDisponiveis = await DroidUtils.EditTextTask<Parceiro>(async () => await new BuscaParceiroBO().GetListParceirosDoUsuarioSuperiorAsync(null, null, true, IDCidade, 0), (EditText)sender);

            this.abreSeletorPopup(nomenclaturaParceiro, parceirosDisponiveis, (View)sender, async delegate (object s1, Android.Widget.AdapterView.ItemClickEventArgs e1)
            {
                RegraFormulador.ParceiroSelecionado = e1.Parent.GetItemAtPosition(e1.Position).Cast<Parceiro>();
                ovTXT_Produtor.Text = RegraFormulador.ParceiroSelecionado.nome;

                // Fills the location field with the partner's default location, when one can be
                // found.
                await CarregaLocalParceiro();

                RunOnUiThread(new Action(() => limpaJanela()));

                // Drops the location cache so the next location click loads this partner's
                // locations.
                locaisDoParceiroDisponiveis = null;
            },
            () => DBNull.Value, null,
            delegate (object s1, DialogClickEventArgs e1)
            {
                // Clears only the partner and location and leaves the city as it is.
                RegraFormulador.ParceiroSelecionado = null;
                RegraFormulador.LocalSelecionado = null;

                ovTXT_Produtor.Text = "";
                ovTXT_Local.Text = "";
            });
        }

        void ovBL_Parceiro_Ic_Click(object sender, EventArgs e)
        {
            // The detail screen needs a partner, so without one only the required-field message is
            // shown.
            if (RegraFormulador.ParceiroSelecionado == null)
            {
                this.MostraMensagem(string.Empty, GetString(Resource.String.InformacoesObrigatoriasParceiro, nomenclaturaParceiro));
                return;
            }

            Intent intent = new Intent(this, typeof(ParceiroActivity));
            // The id goes to ParceiroActivity through a static setter, so it has to be set before
            // StartActivity.
            ParceiroActivity.SetIdParceiro(RegraFormulador.ParceiroSelecionado.IDParceiro);
            StartActivity(intent);
        }

        private async Task CarregaLocalParceiro()
        {
            // Picks a default location: a single returned location wins; otherwise the one
            // matching the partner's idLocalPadrao; otherwise nothing.
            if (RegraFormulador.ParceiroSelecionado == null)
                return;

            ovTXT_Local.Text = string.Empty;

            var locaisPadroes = await new BuscaLocalBO().GetLocalPadraoParceiroAtendimentoAsync(RegraFormulador.ParceiroSelecionado.IDParceiro);

            Local localPadrao = new Local();

            // With three locations and idLocalPadrao 7, the else branch takes the location whose
            // IDLocal is 7; if none matches, FirstOrDefault gives null.
            if (locaisPadroes.Count == 1)
            {
                localPadrao = locaisPadroes[0];
            }

            else if (RegraFormulador.ParceiroSelecionado.idLocalPadrao.HasValue)
            {
                localPadrao = locaisPadroes.Where(c => c.IDLocal == RegraFormulador.ParceiroSelecionado.idLocalPadrao.Value).FirstOrDefault();
            }

            // Filters out a null result and any location whose IDLocal is 0, such as the
            // placeholder created above when no branch assigned one.
            if (localPadrao != null && localPadrao.IDLocal != 0)
            {
                ovTXT_Local.Text = localPadrao.Descricao;
                // Only the id is copied into a new Local, so the shared state does not hold the
                // description or other fields.
                RegraFormulador.LocalSelecionado = new Local() { IDLocal = localPadrao.IDLocal };
            }
        }

        async void ovTXT_Local_Click(object sender, EventArgs e)
        {
            // Locations belong to a partner, so a partner must be selected first.
            if (RegraFormulador.ParceiroSelecionado == null)
            {
                this.MostraMensagem(string.Empty, GetString(Resource.String.InformacoesObrigatoriasParceiro, nomenclaturaParceiro));
                return;
            }

            // Reuses the cached list when it has entries; a null or empty cache triggers a fetch
            // for the current partner.
            if (locaisDoParceiroDisponiveis == null || locaisDoParceiroDisponiveis.Count == 0)
            {
                var locaisAtentidos = await new BuscaLocalBO().findLocaisPorParceiroAtendimentoAsync(RegraFormulador.ParceiroSelecionado.IDParceiro);

                locaisDoParceiroDisponiveis = locaisAtentidos;
            }

            this.abreSeletorPopup("Local", locaisDoParceiroDisponiveis, (View)sender, delegate (object s1, Android.Widget.AdapterView.ItemClickEventArgs e1)
            {
                // The chosen item from the popup becomes the selected location, and its
                // description is shown.
                RegraFormulador.LocalSelecionado = e1.Parent.GetItemAtPosition(e1.Position).Cast<Local>();
                ovTXT_Local.Text = RegraFormulador.LocalSelecionado.Descricao;
            }, () => DBNull.Value, null,
            delegate (object s1, DialogClickEventArgs e1)
            {
                RegraFormulador.LocalSelecionado = null;
                ovTXT_Local.Text = null;
            });


        }

        private async void OvBTN_Resultado_Click(object sender, EventArgs e)
        {
            // Checks run in order (city, product line, packaging, centers), and each failure shows
            // one message and stops.
            if (RegraFormulador.CidadeSelecionada == null)
            {
                this.MostraMensagem(string.Empty, GetString(Resource.String.InformacoesObrigatorias, GetString(Resource.String.City)));
                return;
            }

            if (RegraFormulador.LinhasProduto == null || !RegraFormulador.LinhasProduto.Any(a => a.Checked))
            {
                this.MostraMensagem(string.Empty, GetString(Resource.String.ProductLineHorticaltureCulture60) + ": " + GetString(Resource.String.Selecionado));
                return;
            }

            if (RegraFormulador.Embalagens == null || !RegraFormulador.Embalagens.Any(a => a.Checked))
            {
                this.MostraMensagem(string.Empty, GetString(Resource.String.Presentation) + ": " + GetString(Resource.String.Selecionado));
                return;
            }

            if (RegraFormulador.Filiais == null || !RegraFormulador.Filiais.Any(a => a.Checked))
            {
                this.MostraMensagem(string.Empty, GetString(Resource.String.DistributionCenter) + ": " + GetString(Resource.String.Selecionado));
                return;
            }

            if (RegraFormulador.Produtos != null)
            {
                // Keeps only checked products in the shared list, so unchecked ones are dropped
                // from it for later runs too.
                RegraFormulador.Produtos = RegraFormulador.Produtos.Where(w => w.Checked).ToList();
            }

            try
            {
                // Blank or invalid text becomes 0: N "10", P "" and K "20" give N 10, PCNA 0, K
                // 20.
                RegraFormulador.Nutrientes.N = Convert.ToDouble(ovTXT_N.Text);
            }
            catch
            {
                RegraFormulador.Nutrientes.N = 0;
            }

            try
            {
                RegraFormulador.Nutrientes.PCNA = Convert.ToDouble(ovTXT_P.Text);
            }
            catch
            {
                RegraFormulador.Nutrientes.PCNA = 0;
            }

            try
            {
                RegraFormulador.Nutrientes.K = Convert.ToDouble(ovTXT_K.Text);
            }
            catch
            {
                RegraFormulador.Nutrientes.K = 0;
            }

            // The order is reset and then rebuilt from the new N, PCNA and K values before the
            // checks below read it.
            RegraFormulador.Nutrientes.ResetOrdem();
            RegraFormulador.ordemNutrientes = RegraFormulador.Nutrientes.GetOrdem();

            #region Validação

            // Rejects a run when the sum of N, K and PCNA is zero or less, for example when all
            // three fields are blank.
            if (RegraFormulador.Nutrientes.N + RegraFormulador.Nutrientes.K + RegraFormulador.Nutrientes.PCNA <= 0)
            {
                this.MostraMensagem(string.Empty, GetString(Resource.String.NutrienteFormuladorMsgInvalido));
                return;
            }

            // Rejects the run when the order's quantities add up to more than 100, for example 60
            // + 30 + 20 = 110.
            if(RegraFormulador.ordemNutrientes.Sum(s => s.Quantidade) > 100)
            {
                this.MostraMensagem(string.Empty, GetString(Resource.String.MsgValorUltrapassoCemPorCento));
                return;
            }
            #endregion

            // Freight is calculated only under CIF; the non-agricultural flag is copied from the
            // checkbox.
            RegraFormulador.CalculaFrete = ovRB_CIF.Checked;
            RegraFormulador.NaoAgricola = ovCHK_NaoAgricola.Checked;

            // Held as a delegate so the run can start at once or only after the confirmation
            // dialog below.
            Action Processa = () =>
            {
                // The progress bar starts with one step per checked center.
                var progresso = DroidUtils.CriaProgressBar(this, RegraFormulador.Filiais.Count(w => w.Checked));

                // Starts a new stage: sets the text, sets progress to 0 and applies the stage's
                // maximum. Both callbacks post through RunOnUiThread, so the solver may call them
                // from any thread.
                Action<string, int> PassoExterno = (msg, max) =>
                {
                    RunOnUiThread(() =>
                    {
                        progresso.SetText(msg);
                        progresso.SetProgress(0);
                        progresso.SetMax(max);
                    });
                };

                // Advances the bar by one step and replaces the text only when a message is
                // passed.
                Action<string> PassoInterno = (msg) =>
                {
                    RunOnUiThread(() =>
                    {
                        if (msg != null)
                        {
                            progresso.SetText(msg);
                        }
                        progresso.StepIt();
                    });
                };

                progresso.ExecutarAsync(this, async () =>
                {
                    try
                    {
                        await new Solver().Formular(PassoExterno, PassoInterno);
                        // The result screen opens only if Formular completes; request code 0 is
                        // not handled in OnActivityResult.
                        DroidUtils.AbreActivity(new Intent(this, typeof(FormuladorResultadoInicialActivity)), 0);
                    }
                    catch (Exception err)
                    {
                        this.MostraMensagem(string.Empty, err.Message);
                        this.MostraMensagem(string.Empty, err.Message);
                        this.MostraMensagem(string.Empty, err.Message);
                    }
                });
            };

            if (RegraFormulador.Produtos == null || !RegraFormulador.Produtos.Any(p => p.Checked))
            {
                RegraFormulador.Produtos = await new MateriaPrimaBO().GetMateriaPrimaFormuladorAsync(RegraFormulador.LinhaProdutoSelecionada.IDLinhaProduto);
                // The message is filled with the selected product line and the number of raw
                // materials loaded.
                string MensagemConfirmacao = string.Format(this.Resources.GetString(Resource.String.NaoPuVoceSelecionouUmaMateriaPrimaContinuarComTodasAsXProdutosParaFormulacao), RegraFormulador.LinhaProdutoSelecionada, RegraFormulador.Produtos.Count());

                this.abreConfirmacao(Resource.String.Confirmacao, MensagemConfirmacao, delegate (object s1, DialogClickEventArgs e1)
                {
                    // Confirming runs the formulation with the full list; the negative button does
                    // nothing and leaves that list in Produtos.
                    Processa();
                },
                delegate (object s1, DialogClickEventArgs e1)
                {
                });
            }
            else
            {
                Processa();
            }
        }

        protected override void OnDestroy()
        {
            // Resets the shared state so a later formulator screen does not start with this
            // screen's selections.
            RegraFormulador.IniciaNovoFormulador();

            base.OnDestroy();
        }

        #endregion
    }
}
