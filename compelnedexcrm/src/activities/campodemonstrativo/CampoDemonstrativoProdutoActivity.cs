/*
 * Android form that adds or edits one product entry in the product list of the demonstration field
 * held by CampoDemonstrativoController, which all the methods read and write. OnCreate reads the
 * edit flag, renames the title and product label from configured names, and fills the form through
 * PreencheTela, which either loads the controller's current item or creates a new one. Pickers and
 * focus-change handlers set the selected entities and recalculate quantity, per-area total and
 * overall total from area, dose, applications and unit. Saving copies the form into the item
 * through AssociaValoresCampos and, for a new item, appends it to the list. Pressing back compares
 * the item with the stored record and asks whether to save or to drop the edits.
 */
using System;
using System.Collections.Generic;
using System.Threading.Tasks;
using Android.App;
using Android.OS;
using Android.Widget;
using CRM.Entidades.entidades;
using com.pelnedex.crm.arquitetura.cm.geral;
using com.pelnedex.crm.utils;
using CRM.Regras.regras;
using System.Linq;
using CRM.Entidades.enums;
using Android.Content;
using Android.Views;
using com.pelnedex.crm.utils.componentes;
using Drarator.Commom;
using static CRM.Entidades.entidades.CampoDemonstrativo;
using CRM;

namespace com.pelnedex.crm.activities.campodemonstrativo
{
    /// <summary>
    /// Listing orientation, keyboard and screen-size changes means Android does not recreate the
    /// activity on rotation, so the selections held in fields survive it.
    /// </summary>
    [Activity(Label = "CampoDemonstrativoProdutoActivity", ConfigurationChanges = (Android.Content.PM.ConfigChanges.Orientation | 
    Android.Content.PM.ConfigChanges.KeyboardHidden | 
    Android.Content.PM.ConfigChanges.ScreenSize))]
    public class CampoDemonstrativoProdutoActivity : CRMActivity
    {
        #region Fields
        /// <summary>
        /// A safra id of -1 is turned into null in OnCreate before it is used to filter the
        /// technological-potential picker.
        /// </summary>
        private long? IDSafra;
        /// <summary>
        /// The item being edited; in edit mode it is the same object that sits in the controller's
        /// product list, so writing to it changes the list entry in place.
        /// </summary>
        private CampoDemonstrativoProduto CampoDemonstrativoProduto;
        private CampoDemonstrativoProdutoConcorrente CampoDemonstrativoProdutoConcorrente;
        private Potencialniveltecnologico PotencialniveltecnologicoSelecionado { get; set; }
        private Produto ProdutoSelecionado { get; set; }
        private Estagio EstagioSelecionado { get; set; }
        private UnidadeDeMedida UnidadeDeMedidaSelecionada { get; set; }
        /// <summary>
        /// Starts as Nao whenever bonus items are enabled, and is turned into the item's boolean
        /// ProdutoBonificado when the form is saved.
        /// </summary>
        private CampoDemonstrativoProdutoProdutoBonificado ProdutoBonificadoSelecionado { get; set; }
        private IMenu iMenu;
        /// <summary>
        /// Set just before the stage multi-select screen is started and cleared again in the same
        /// click handler.
        /// </summary>
        private bool multiseletorAberto;
        /// <summary>
        /// Each of these view properties calls FindViewById on every access instead of caching the
        /// view.
        /// </summary>
        private TableLayout ovTL_Parent => FindViewById<TableLayout>(Resource.Id.TL_Parent);
        private TextView ovLBL_Parceiro => FindViewById<TextView>(Resource.Id.LBL_Parceiro);
        private TextView ovLBL_DadosDoParceiro => FindViewById<TextView>(Resource.Id.LBL_DadosDoParceiro);
        private CustomFormEditText ovTXT_PotencialNivelTecnologico => FindViewById<CustomFormEditText>(Resource.Id.TXT_PotencialNivelTecnologico);
        private CustomFormEditText ovTXT_Produto => FindViewById<CustomFormEditText>(Resource.Id.TXT_Produto);
        private TextView ovLBL_Produto => FindViewById<TextView>(Resource.Id.LBL_Produto);
        private LinearLayout ovLL_Produto => FindViewById<LinearLayout>(Resource.Id.LL_Produto);
        private ImageButton ovBTN_LimparProduto => FindViewById<ImageButton>(Resource.Id.BTN_LimparProduto);
        private ImageButton ovBTN_SelecionarProduto => FindViewById<ImageButton>(Resource.Id.BTN_SelecionarProduto);
        private LinearLayout ovLL_LimparProduto => FindViewById<LinearLayout>(Resource.Id.LL_LimparProduto);
        private LinearLayout ovLL_SelecionarProduto => FindViewById<LinearLayout>(Resource.Id.LL_SelecionarProduto);
        private TextView ovLBL_Area => FindViewById<TextView>(Resource.Id.LBL_Area);
        private CustomFormEditText ovTXT_Area => FindViewById<CustomFormEditText>(Resource.Id.TXT_Area);
        private CustomFormEditText ovTXT_Dose => FindViewById<CustomFormEditText>(Resource.Id.TXT_Dose);
        private CustomFormEditText ovTXT_NumeroAplicacao => FindViewById<CustomFormEditText>(Resource.Id.TXT_NumeroAplicacao);
        private CustomFormEditText ovTXT_Quantidade => FindViewById<CustomFormEditText>(Resource.Id.TXT_Quantidade);
        private Button ovBT_Menos => FindViewById<Button>(Resource.Id.BT_Menos);
        private Button ovBT_Mais => FindViewById<Button>(Resource.Id.BT_Mais);
        private CustomFormEditText ovTXT_Estagio => FindViewById<CustomFormEditText>(Resource.Id.TXT_Estagio);
        private CustomFormEditText ovTXT_Descricao => FindViewById<CustomFormEditText>(Resource.Id.TXT_Descricao);
        private LinearLayout ovLL_ProdutoBonificado => FindViewById<LinearLayout>(Resource.Id.LL_ProdutoBonificado);
        private TextView ovLBL_ProdutoBonificado => FindViewById<TextView>(Resource.Id.LBL_ProdutoBonificado);
        private CustomFormEditText ovTXT_ProdutoBonificado => FindViewById<CustomFormEditText>(Resource.Id.TXT_ProdutoBonificado);
        private CustomFormEditText ovTXT_UnidadeMedida => FindViewById<CustomFormEditText>(Resource.Id.TXT_UnidadeMedida);
        private TextView ovLBL_TotalPorHA => FindViewById<TextView>(Resource.Id.LBL_TotalPorHA);
        private CustomFormEditText ovTXT_TotalPorHA => FindViewById<CustomFormEditText>(Resource.Id.TXT_TotalPorHA);
        private CustomFormEditText ovTXT_Total => FindViewById<CustomFormEditText>(Resource.Id.TXT_Total);
        private TextView ovLBL_Total => FindViewById<TextView>(Resource.Id.LBL_Total);
        private int LIMITE_RESULTADOS = 100;
        private long IDCampoDemonstrativoProduto = -1;
        /// <summary>
        /// Defaults to true and is overwritten from the "editando" intent extra; false means a new
        /// item that Salvar appends to the list.
        /// </summary>
        private bool editando = true;

        /// <summary>
        /// Text used as the product picker title and label; OnCreate replaces it when a Produto
        /// name is configured.
        /// </summary>
        private string Titulo_ProdutoBlocoProdutos =  TZ.TXT_PRODUTO();
        #endregion
        public CampoDemonstrativoProdutoActivity() : base(Resource.String.CampoDemonstrativoProduto, "", false, false) { }

        string valorAtual { get; set; } = string.Empty;

        // The pickers' queries run through DroidUtils.EditText with the tapped field.
        Task<List<T>> EditText<T>(Func<List<T>> consulta, object campos) => DroidUtils.EditText<T>(consulta, campos);
        /// <summary>
        /// Same wrapper for queries that are already asynchronous, such as the
        /// technological-potential and unit lookups.
        /// </summary>
        Task<T> EditText<T>(Func<Task<T>> consulta, object campos) => DroidUtils.EditText<T>(consulta, campos);

        protected override void OnCreate(Bundle savedInstanceState)
        {
            base.OnCreate(savedInstanceState);

            // Read before the closing check so the menu and PreencheTela see the caller's mode.
            editando = Intent.GetBooleanExtra("editando", true);

            if (FechandoActivity())
                return;
            SetContentView(Resource.Layout.FilledElements);

            // Configured names override the screen title (Bloco) and the product label (Produto);
            // with no list or an empty list both keep their defaults.
            var nomenclaturas = new ConfiguradorCampoDemonstrativoNomenclaturaBO()
                .GetListPorConfigurador(CampoDemonstrativoController.ConfiguradorCampoDemonstrativo.IDConfiguradorCampoDemonstrativo);
            if (nomenclaturas != null && nomenclaturas.Count > 0)
            {
                foreach (var nomenclatura in nomenclaturas)
                {
                    // The checks inside the loop never use the loop variable, so each pass assigns
                    // the same title and label; the first matching entry wins each time.
                    if (nomenclaturas.Any(x => x.Nomenclatura == CampoDemonstrativoNomenclatura.Bloco))
                    {
                        var novaNomenclatura = nomenclaturas.Any(x => x.Nomenclatura == CampoDemonstrativoNomenclatura.Bloco) ? nomenclaturas.Where(x => x.Nomenclatura == CampoDemonstrativoNomenclatura.Bloco).First().DescricaoNomenclatura : TZ.TXT_PRODUTO();
                        this.Title = novaNomenclatura;
                    }
                    if (nomenclaturas.Any(x => x.Nomenclatura == CampoDemonstrativoNomenclatura.Produto))
                    {
                        Titulo_ProdutoBlocoProdutos = nomenclaturas.Any(x => x.Nomenclatura == CampoDemonstrativoNomenclatura.Produto) ? nomenclaturas.Where(x => x.Nomenclatura == CampoDemonstrativoNomenclatura.Produto).First().DescricaoNomenclatura : TZ.TXT_PRODUTO();
                        ovLBL_Produto.Text = Titulo_ProdutoBlocoProdutos;
                    }
                }
            }
            
            // Defaults to -1 when the caller sends no id.
            IDCampoDemonstrativoProduto = Intent.GetLongExtra("IDCampoDemonstrativoProduto", -1);

            IDSafra = CampoDemonstrativoController.CampoDemonstrativo?.IDSafra;
            // Example: a campo with IDSafra -1 gives a null filter, so the potential lookup is
            // called with no safra.
            IDSafra = IDSafra == -1 ? null : IDSafra;

            AplicarUnidadeMedidaArea();
            // PreencheTela is async void, so OnCreate goes on past its first await; the form
            // elements, validation and click handlers below may be set up before the form is
            // filled, and PreencheTela rebuilds FormElements when it finishes.
            PreencheTela();

            // The bonus row is shown only when the configurator enables bonus items; PreencheTela
            // sets the matching required flag and default.
            if (CampoDemonstrativoController.ConfiguradorCampoDemonstrativo.BonificacaoItem)
            {
                ovLL_ProdutoBonificado.Visibility = ViewStates.Visible;
            }
            else
            {
                ovLL_ProdutoBonificado.Visibility = ViewStates.Gone;
            }

            // Collects the inputs under the table so fv can validate them when saving.
            FormElements = el.ItensMenu(ovTL_Parent, false, false, false);
            fv.PrepareValidation(FormElements, false);

            ovTXT_PotencialNivelTecnologico.Click += OvTXT_PotencialNivelTecnologico_Click;
            ovBTN_LimparProduto.Click += OvBTN_LimparProduto_Click;
            ovBTN_SelecionarProduto.Click += OvBTN_SelecionarProduto_Click;
            ovTXT_Produto.Click += OvTXT_Produto_Click;
            ovBT_Menos.Click += OvBT_Menos_Click;
            ovBT_Mais.Click += OvBT_Mais_Click;
            ovTXT_Estagio.Click += OvTXT_Estagio_Click;
            ovTXT_UnidadeMedida.Click += OvTXT_UnidadeMedida_Click;
            ovTXT_ProdutoBonificado.Click += OvTXT_ProdutoBonificado_Click;
            // Dose, applications and area recalculate on focus loss rather than on every
            // keystroke.
            ovTXT_Dose.FocusChange += OvTXT_Dose_FocusChange;
            ovTXT_NumeroAplicacao.FocusChange += ovTXT_NumeroAplicacao_FocusChange;
            ovTXT_Area.FocusChange += ovTXT_Area_FocusChange;

        }

        private void AplicarUnidadeMedidaArea()
        {
            // Takes the short code of the area unit from the shared mobile context, if one is set.
            var unidade = MobileContext.Instance.getUnidadeDeMedidaArea()?.sigla;

            // Example: with a unit code of "AC" the label reads the area caption followed by "
            // (AC)"; with no unit it falls back to " (HA)".
            ovLBL_Area.Text = $"{TZ.TXT_CAMPODEMONSTRATIVO_AREAPLICACAO()}{(string.IsNullOrEmpty(unidade) ? $" (HA)" : $" ({unidade})")}";
            ovLBL_TotalPorHA.Text = $"{TZ.TXT_CAMPODEMONSTRATIVO_TOTALPOR()}{(string.IsNullOrEmpty(unidade) ? $" HA" : $" {unidade}")}";
        }

        /// <summary>
        /// When free typing of the product is not allowed, a tap on the text field opens the same
        /// picker as the select button.
        /// </summary>
        private void OvTXT_Produto_Click(object sender, EventArgs e)
        {
            if (!CampoDemonstrativoController.ConfiguradorCampoDemonstrativo.PermiteDigitacaoProduto)
                OvBTN_SelecionarProduto_Click(sender, e);
        }

        /// <summary>
        /// Reads the first configurator record to decide whether the picker offers only the
        /// configurator's own products, then loads up to 50 products with an empty description
        /// filter.
        /// </summary>
        private async void OvBTN_SelecionarProduto_Click(object sender, EventArgs e)
        {
            var filtroProduto = await new ConfiguradorCampoDemonstrativoBO().GetFirstAsync();
            var SomenteProdutosDoConfigurador = filtroProduto.AvaliacaoResultados == ConfiguradorCampoDemonstrativoAvaliacaoResultadosEnum.Configurador;

            var itens = await this.EditText<Produto>(() =>
            {
                return new ProdutoBO().GetProdutoCampoDemonstrativo(null, "", SomenteProdutosDoConfigurador, 50);
            }, ovTXT_Produto);
            this.abreSeletorPopupLimitado(Titulo_ProdutoBlocoProdutos, itens, sender as View,
            (s1, e1) =>
            {
                // Choosing a product locks the text field, copies the product's unit and
                // recalculates the quantity; the per-area and overall totals are not recalculated
                // here.
                ProdutoSelecionado = e1.Parent.GetItemAtPosition(e1.Position).Cast<Produto>();
                ovTXT_Produto.Text = ProdutoSelecionado.Descricao;
                ovTXT_Produto.Enabled = false;
                CarregaUnidadeDeMedida();
                CalculaQuantidade();
            }, (descricao) =>
            {
                return new ProdutoBO().GetProdutoCampoDemonstrativo(null, descricao, SomenteProdutosDoConfigurador, 50);
            },
            (ev, ar) =>
            {
                // The picker's clear action empties the selection but leaves the field disabled,
                // unlike the clear button, which enables typing again.
                ProdutoSelecionado = null;
                ovTXT_Produto.Text = null;
                ovTXT_Produto.Enabled = false;
            }, naoRenomearBotaoNegativo:true);
        }

        private void CarregaUnidadeDeMedida()
        {
            // A product with no unit looks up id -1; the null-conditional below keeps the field
            // empty if no unit comes back.
            UnidadeDeMedidaSelecionada = new UnidadeDeMedidaBO().Get(ProdutoSelecionado.IDUnidadeDeMedida ?? -1);
            ovTXT_UnidadeMedida.Text = UnidadeDeMedidaSelecionada?.Sigla;
        }

        /// <summary>
        /// Clearing drops the chosen product and re-enables the text field so a free-text product
        /// name can be typed.
        /// </summary>
        private void OvBTN_LimparProduto_Click(object sender, EventArgs e)
        {
            ProdutoSelecionado = null;
            ovTXT_Produto.Text = null;
            ovTXT_Produto.Enabled = true;
        }

        /// <summary>
        /// Keeps the menu so ControlesDaTela can enable or disable the save action later.
        /// </summary>
        public override bool OnCreateOptionsMenu(IMenu menu)
        {
            if (FechandoActivity())
                return false;
            iMenu = menu;
            MenuInflater.Inflate(Resource.Menu.CampoDemonstrativoProdutoEditMenu, menu);

            // Save is hidden for read-only campos.
            menu.FindItem(Resource.Id.CampoDemonstrativoProdutoEditMenuAction_Salvar).SetVisible(!CampoDemonstrativoController.CampoDemonstrativo.SomenteLeitura);
            // Delete shows only for an existing item on an editable campo, and is hidden when the
            // configurator inserts the input package by technological level and the campo already
            // has a potential set.
            menu.FindItem(Resource.Id.CampoDemonstrativoProdutoEditMenuAction_Excluir).SetVisible(!CampoDemonstrativoController.CampoDemonstrativo.SomenteLeitura && editando && (CampoDemonstrativoController.ConfiguradorCampoDemonstrativo.PacoteInsumosNivelTecnologico != ConfiguradorCampoDemonstrativoPacoteInsumosNivelTecnologicoEnum.Inserir || CampoDemonstrativoController.CampoDemonstrativo?.IDPotencialNivelTecnologico == null));

            return base.OnCreateOptionsMenu(menu);
        }

        public override bool OnOptionsItemSelected(IMenuItem item)
        {
            switch (item.ItemId)
            {
                case Resource.Id.CampoDemonstrativoProdutoEditMenuAction_Excluir:
                    // Deletion asks for confirmation first; the negative callback does nothing.
                    this.abreConfirmacao(Resource.String.app_name, Resource.String.campodemonstrativoProduto_Edit_RemoverItem,
                      (s1, e1) =>
                      {
                          // Removal is by reference, which works because in edit mode the item is
                          // the list's own object.
                          CampoDemonstrativoController.CampoDemonstrativo.ListaProduto.Remove(CampoDemonstrativoProduto);
                          if (CampoDemonstrativoController.ConfiguradorCampoDemonstrativo.PacoteInsumosNivelTecnologico == ConfiguradorCampoDemonstrativoPacoteInsumosNivelTecnologicoEnum.Inserir &&
                          CampoDemonstrativoController.CampoDemonstrativo.ListaProduto.Count == 0)
                          {
                              // Flags the controller when the last product of an inserted package
                              // is removed.
                              CampoDemonstrativoController.RemoveuTodosProdutosEditando = true;
                          }
                          Finish();
                      }, (s1, e1) => { });
                    break;
                case Resource.Id.CampoDemonstrativoProdutoEditMenuAction_Salvar:
                    // The screen closes only when Salvar reports success through the callback.
                    Salvar(true, (salvou) =>
                    {
                        if (salvou)
                            Finish();
                    });
                    break;
            }
            return base.OnOptionsItemSelected(item);
        }

        /// <summary>
        /// async void with a callback: the result reaches the caller only through callback, which
        /// is not invoked when the quantity check throws.
        /// </summary>
        private async void Salvar(bool deveSalvar = true, Action<bool> callback = null)
        {
            // Upper bound for the stored quantity; larger values stop the save with a message.
            int QTD_MAX = 999999;

            if (!AssociaValoresCampos())
            {
                callback?.Invoke(false);
                return;
            }

            // With deveSalvar false the form is copied into the item and success is reported
            // without checking the quantity or adding to the list.
            if (!deveSalvar)
            {
                callback?.Invoke(true);
                return;
            }
            // Disables save and shows the progress indicator; the finally block always turns them
            // back.
            ControlesDaTela(false);
            try
            {
                //VALIDA QUANTIDADE MAIOR QUE A PERMITIDA
                if (CampoDemonstrativoProduto.Quantidade > QTD_MAX)
                    throw new Exception("A quantidade calculada é maior que o permitido.");

                // A new item is added to the list only now, creating the list if the campo has
                // none; an edited item is already in it.
                if (!editando)
                {
                    CampoDemonstrativoController.CampoDemonstrativo.ListaProduto = CampoDemonstrativoController.CampoDemonstrativo.ListaProduto ?? new List<CampoDemonstrativoProduto>();
                    CampoDemonstrativoController.CampoDemonstrativo.ListaProduto.Add(CampoDemonstrativoProduto);
                }
                callback?.Invoke(true);
            }
            catch (Exception ex)
            {
                // Shows the exception message at the bottom; callback is not called, so the screen
                // stays open.
                DCUtils.MostraMensagem(ex.Message, DCMessagePosition.BOTTOM);
            }
            finally
            {
                ControlesDaTela(true);
            }
        }

        private void ControlesDaTela(bool liberarControles)
        {
            // The progress indicator shows while controls are locked, and the save menu item is
            // disabled at the same time.
            SetProgressBarIndeterminateVisibility(!liberarControles);
            iMenu?.FindItem(Resource.Id.CampoDemonstrativoProdutoEditMenuAction_Salvar).SetEnabled(liberarControles);
        }

        /// <summary>
        /// Copies every form value into CampoDemonstrativoProduto and returns whether that worked;
        /// false on a validation failure or on any exception during the copy.
        /// </summary>
        private bool AssociaValoresCampos()
        {
            // Moves focus to the table so the field being edited loses focus and its focus-change
            // recalculation can run before the values are read.
            ovTL_Parent.RequestFocus();

            if (!fv.Validate(FormElements))
            {
                ControlesDaTela(true);
                return false;
            }

            try
            {
                CampoDemonstrativoProduto.IDCampoDemonstrativo = CampoDemonstrativoController.CampoDemonstrativo.IDCampoDemonstrativo;
                // Reading the selected potential without a null check means an unselected
                // potential throws here and the method returns false; fields set before the throw
                // stay assigned on the item.
                CampoDemonstrativoProduto.IDPotencialNivelTecnologico = PotencialniveltecnologicoSelecionado.idpotencialniveltecnologico;
                CampoDemonstrativoProduto.PotencialNivelTecnologicoEntidade = PotencialniveltecnologicoSelecionado;
                CampoDemonstrativoProduto.IDProduto = ProdutoSelecionado?.IDProduto;
                // Without a picked product the typed text is stored as the product name and
                // IDProduto stays null.
                CampoDemonstrativoProduto.Produto = ProdutoSelecionado?.Descricao ?? ovTXT_Produto.Text;
                CampoDemonstrativoProduto.ProdutoEntidade = ProdutoSelecionado;
                CampoDemonstrativoProduto.AreaPropriedade = CampoDemonstrativoController.CampoDemonstrativo.PropriedadeEntidade.areaTotal;
                // Empty text becomes null; area and quantity are parsed with Convert.ToDecimal
                // while dose and applications use the ToDecimal extension.
                CampoDemonstrativoProduto.Area = string.IsNullOrEmpty(ovTXT_Area.Text) ? (decimal?)null : Convert.ToDecimal(ovTXT_Area.Text);
                CampoDemonstrativoProduto.Dose = string.IsNullOrEmpty(ovTXT_Dose.Text) ? (decimal?)null : ovTXT_Dose.Text.ToDecimal();
                CampoDemonstrativoProduto.NumeroAplicacao = string.IsNullOrEmpty(ovTXT_NumeroAplicacao.Text) ? (decimal?)null : ovTXT_NumeroAplicacao.Text.ToDecimal();
                CampoDemonstrativoProduto.Quantidade = string.IsNullOrEmpty(ovTXT_Quantidade.Text) ? (decimal?)null : Convert.ToDecimal(ovTXT_Quantidade.Text);
                // The enum choice is stored as a boolean: true only for Sim.
                CampoDemonstrativoProduto.ProdutoBonificado = ProdutoBonificadoSelecionado == CampoDemonstrativoProdutoProdutoBonificado.Sim;
                // A null unit throws here, which also makes the method return false.
                CampoDemonstrativoProduto.IDUnidadeDeMedida = UnidadeDeMedidaSelecionada.IDUnidadeDeMedida;
                CampoDemonstrativoProduto.UnidadeDeMedidaEntidade = UnidadeDeMedidaSelecionada;
                CampoDemonstrativoProduto.ValorTotalPorHA = string.IsNullOrEmpty(ovTXT_TotalPorHA.Text) ? (decimal?)null : Convert.ToDecimal(ovTXT_TotalPorHA.Text);
                CampoDemonstrativoProduto.ValorTotal = string.IsNullOrEmpty(ovTXT_Total.Text) ? (decimal?)null : Convert.ToDecimal(ovTXT_Total.Text);

                return true;
            }
            catch (Exception ex)
            {
                var msg = ex.Message;

                return false;
            }

        }

        /// <summary>
        /// Loads the potentials for the current safra asynchronously for the first list; the search
        /// callback reloads them and filters by name case-insensitively.
        /// </summary>
        private async void OvTXT_PotencialNivelTecnologico_Click(object sender, EventArgs e)
        {


            var itens = await this.EditText(async () =>
            {
                return await new PotencialniveltecnologicoBO().GetListPorSafraParaCampoDemonstrativoAsync(IDSafra, "");
            }, sender);
            this.abreSeletorPopupLimitado(GetString(Resource.String.campodemonstrativoProduto_Edit_PotencialTecnologico_LabelNomePop), itens, sender as View,
            (s1, e1) =>
            {
                PotencialniveltecnologicoSelecionado = e1.Parent.GetItemAtPosition(e1.Position).Cast<Potencialniveltecnologico>();
                ovTXT_PotencialNivelTecnologico.Text = PotencialniveltecnologicoSelecionado.Nome;

            }, (descricao) =>
            {
                // Example: typing "alt" keeps any potential whose name contains "ALT" after
                // upper-casing both sides.
                return new PotencialniveltecnologicoBO().GetListPorSafraParaCampoDemonstrativo(IDSafra, "")
                .Where(c => c.Nome.ToUpper().Contains(descricao.ToUpper())).ToList();
            },
            (ev, ar) =>
            {
                PotencialniveltecnologicoSelecionado = null;
                ovTXT_PotencialNivelTecnologico.Text = null;
            });
        }

        /// <summary>
        /// Hands the current item to the controller so the stage multi-select screen edits the same
        /// object, then refreshes the stage texts.
        /// </summary>
        private void OvTXT_Estagio_Click(object sender, EventArgs e)
        {
            if (!multiseletorAberto)
            {
                // Request code 0; OnActivityResult does not check the code or the result.
                Intent intent = new Intent(this, typeof(CampoDemonstrativoProdutoEstagioMultiActivity));
                CampoDemonstrativoController.CampoDemonstrativoProduto = CampoDemonstrativoProduto;
                StartActivityForResult(intent, 0);
                multiseletorAberto = true;
            }
            multiseletorAberto = false;
            PreencheTextEstadio();

        }

        protected override void OnActivityResult(int requestCode, Result resultCode, Intent data)
        {
            // Takes back the item the stage screen may have replaced or changed, refreshes the
            // stage texts and rebuilds the form elements for validation.
            CampoDemonstrativoProduto = CampoDemonstrativoController.CampoDemonstrativoProduto;
            PreencheTextEstadio();
            base.OnActivityResult(requestCode, resultCode, data);
            FormElements = el.ItensMenu(ovTL_Parent, false, false, false);
        }

        private void PreencheTextEstadio()
        {
            // Stage descriptions and their notes are each joined with " - "; an empty stage list
            // gives empty text.
            ovTXT_Estagio.Text = string.Join(" - ", CampoDemonstrativoProduto.ListEstagio.Select(x => x.Descricao).ToList());
            ovTXT_Descricao.Text = string.Join(" - ", CampoDemonstrativoProduto.ListEstagio.Select(x => x.Observacao).ToList());
        }

        /// <summary>
        /// Choosing a unit recalculates the quantity and the per-area total, which in turn
        /// recalculates the overall total.
        /// </summary>
        private async void OvTXT_UnidadeMedida_Click(object sender, EventArgs e)
        {
            var itens = await this.EditText(async () =>
            {
                return await new UnidadeDeMedidaBO().GetListaUnidadeDeMedidaCampoDemostrativoAsync();
            }, sender);
            this.abreSeletorPopupLimitado(TZ.TXT_UNIDADEDEMEDIDA(), itens, sender as View,
            (s1, e1) =>
            {
                UnidadeDeMedidaSelecionada = e1.Parent.GetItemAtPosition(e1.Position).Cast<UnidadeDeMedida>();
                ((EditText)sender).Text = UnidadeDeMedidaSelecionada.Sigla;
                CalculaQuantidade();
                CalculaValorTotalPorHA();
            }, (descricao) =>
            {
                // Search filters the unit list by short code, case-insensitively.
                return new UnidadeDeMedidaBO().GetListaUnidadeDeMedidaCampoDemostrativo()
                .Where(s => s.Sigla.ToUpper().Contains(descricao.ToUpper())).ToList();
            },
            (ev, ar) =>
            {
                UnidadeDeMedidaSelecionada = null;
                ovTXT_UnidadeMedida.Text = null;
            });
        }

        private async void OvTXT_ProdutoBonificado_Click(object sender, EventArgs e)
        {
            var itens = await this.EditText(() =>
            {
                // Builds the picker items from the values of the bonus enum.
                return CRM.ObjectExtensions.ToList<CampoDemonstrativoProdutoProdutoBonificado>(typeof(CampoDemonstrativoProdutoProdutoBonificado));
            }, sender);
            this.abreSeletorPopup<DBNull>(TZ.TXT_CAMPODEMONSTRATIVO_PRODUTOBONIFICADO(), itens, sender as View,
            (s1, e1) =>
            {
                // The picked row is read as an enum-values entry and its ID cast back to the enum;
                // the field shows the enum's description.
                ProdutoBonificadoSelecionado = (CampoDemonstrativoProdutoProdutoBonificado)e1.Parent.GetItemAtPosition(e1.Position).Cast<CRM.Entidades.EnumDescription.EnumValues>().ID;
                ((EditText)sender).Text = ProdutoBonificadoSelecionado.GetEnumDescription();
            }, () =>
            {
                // The picker's extra callback returns DBNull.Value.
                return DBNull.Value;
            });
        }

        /// <summary>
        /// Fills the form from the controller's item in edit mode, or prepares a new item with id
        /// -1, then applies read-only and configurator locks; any exception is caught and the form
        /// stays partly filled.
        /// </summary>
        private async void PreencheTela()
        {
            // Cap for the dose shown when loading an existing item.
            var QTD_MAX = 999;
            try
            {
                if (editando)
                    CampoDemonstrativoProduto = CampoDemonstrativoController.CampoDemonstrativoProduto;
                else
                {
                    // Id -1 marks the item as new; OnBackPressed uses it to remove an unsaved
                    // item.
                    CampoDemonstrativoProduto = new CampoDemonstrativoProduto() { IDCampoDemonstrativoProduto = -1 };
                }

                // Looked up up front so edit mode can show its name and seed the selector.
                Potencialniveltecnologico potencialniveltecnologico =
                    await new PotencialniveltecnologicoBO().GetAsync(CampoDemonstrativoProduto.IDPotencialNivelTecnologico);

                // Automatic quantity calculation makes the quantity field read-only;
                // CalculaQuantidade fills it instead.
                if (CampoDemonstrativoController.ConfiguradorCampoDemonstrativo.CalcularAutomaticamenteQuantidade)
                {
                    ovTXT_Quantidade.Enabled = false;
                }

                if (CampoDemonstrativoController.ConfiguradorCampoDemonstrativo.BonificacaoItem)
                {
                    // With bonus items enabled, the field is required and starts as Nao; edit mode
                    // overwrites it from the stored item below.
                    ovTXT_ProdutoBonificado.attr_isRequired = true;
                    ovTXT_ProdutoBonificado.Text = TZ.TXT_NAO();
                    ProdutoBonificadoSelecionado = CampoDemonstrativoProdutoProdutoBonificado.Nao;
                }
                else
                {
                    ovTXT_ProdutoBonificado.attr_isRequired = false;
                }

                // In edit mode the controller may hold no item; the message is shown and filling
                // stops before the locks below are applied.
                if (CampoDemonstrativoProduto == null)
                {
                    DCUtils.MostraMensagem(this.GetString(Resource.String.ProdutosCampoDemonstrativoMensagemErroDados), DCMessagePosition.BOTTOM);
                    return;
                }

                PreencheTextEstadio();
                if (editando)
                {
                    ovTXT_Produto.Text = CampoDemonstrativoProduto.ProdutoEntidade?.Descricao ?? CampoDemonstrativoProduto.Produto;
                    ovTXT_Produto.Enabled = CampoDemonstrativoProduto.ProdutoEntidade == null;
                    ovTXT_Area.Text = CampoDemonstrativoProduto.Area?.ToString("N2");
                    ovTXT_Dose.Text = CampoDemonstrativoProduto.Dose?.ToNumero(4);
                    // Example: a stored dose of 1500 is shown as 999 with four decimals.
                    if (ovTXT_Dose.Text.ToDecimal() > QTD_MAX)
                    {
                        ovTXT_Dose.Text = 999M.ToNumero(4);
                    }
                    ovTXT_NumeroAplicacao.Text = CampoDemonstrativoProduto.NumeroAplicacao?.ToNumero();
                    ovTXT_Quantidade.Text = CampoDemonstrativoProduto.Quantidade?.ToString("N2");
                    if (CampoDemonstrativoProduto.IDPotencialNivelTecnologico != -1)
                    {
                        ovTXT_PotencialNivelTecnologico.Text = potencialniveltecnologico.Nome;
                    }
                    // An item with no unit id shows an empty unit, which falls into the default
                    // four-decimal branch below.
                    ovTXT_UnidadeMedida.Text = (CampoDemonstrativoProduto.IDUnidadeDeMedida != null) ? CampoDemonstrativoProduto.UnidadeDeMedidaEntidade.Sigla : string.Empty;
                    // ML and GR values are shown with seven decimals; the per-area total for them
                    // is divided by 1000, so small values need more places.
                    switch (ovTXT_UnidadeMedida.Text.ToUpper())
                    {
                        case "ML":
                        case "GR":
                            ovTXT_TotalPorHA.SetCasasDecimais(7);
                            ovTXT_TotalPorHA.Text = CampoDemonstrativoProduto.ValorTotalPorHA?.ToNumero(7) ?? string.Empty;
                            ovTXT_Total.SetCasasDecimais(7);
                            ovTXT_Total.Text = CampoDemonstrativoProduto.ValorTotal?.ToNumero(7) ?? string.Empty;
                            break;
                        default:
                            ovTXT_TotalPorHA.SetCasasDecimais(4);
                            ovTXT_TotalPorHA.Text = (CampoDemonstrativoProduto.ValorTotalPorHA?.ToNumero(4)) ?? string.Empty;
                            ovTXT_Total.SetCasasDecimais(4);
                            ovTXT_Total.Text = CampoDemonstrativoProduto.ValorTotal?.ToNumero(4) ?? string.Empty;
                            break;
                    }
                    ovTXT_ProdutoBonificado.Text = CampoDemonstrativoProduto.ProdutoBonificado ? TZ.TXT_SIM() : TZ.TXT_NAO();
                    // Seeds the selected entities from the stored item so a save without touching
                    // the pickers keeps them.
                    InicializaSeletores(CampoDemonstrativoProduto, potencialniveltecnologico);
                    CalculaValorTotal();
                }
                else
                {
                    // A new item defaults to the ML unit when that unit exists in the campo's unit
                    // list; otherwise no unit is set.
                    var unidade = (await new UnidadeDeMedidaBO().GetListaUnidadeDeMedidaCampoDemostrativoAsync()).Where(s => s.Sigla.ToUpper().Equals("ML")).FirstOrDefault();

                    // A new item starts with the campo's own area.
                    ovTXT_Area.Text = CampoDemonstrativoController.CampoDemonstrativo.AreaCampoDemonstrativo.ToString("N2");
                    if (unidade != null)
                    {
                        CampoDemonstrativoProduto.UnidadeDeMedidaEntidade = unidade;
                        CampoDemonstrativoProduto.IDUnidadeDeMedida = unidade.IDUnidadeDeMedida;
                        UnidadeDeMedidaSelecionada = unidade;
                        ovTXT_UnidadeMedida.Text = unidade.Sigla;

                        // With dose and applications still empty this gives a per-area total of 0.
                        CalculaValorTotalPorHA();
                    }
                }

                FormElements = el.ItensMenu(ovTL_Parent, false, false, false);
                if (CampoDemonstrativoController.CampoDemonstrativo.SomenteLeitura)
                {
                    // Read-only campos pass true here and also disable product clear and select.
                    fv.PrepareValidation(FormElements, true);
                    ovBTN_LimparProduto.Enabled = false;
                    ovBTN_SelecionarProduto.Enabled = false;
                }
                else
                {
                    fv.PrepareValidation(FormElements, false);
                }

                if (!CampoDemonstrativoController.ConfiguradorCampoDemonstrativo.EditarCampoUnidadeMedida)
                {
                    ovTXT_UnidadeMedida.Enabled = false;
                }


                // When the configurator inserts the input package by technological level and the
                // campo has a potential, the product, dose, unit and potential are locked and the
                // product row spreads over the space of the hidden buttons.
                if (CampoDemonstrativoController.ConfiguradorCampoDemonstrativo.PacoteInsumosNivelTecnologico == ConfiguradorCampoDemonstrativoPacoteInsumosNivelTecnologicoEnum.Inserir &&
                    (CampoDemonstrativoController.CampoDemonstrativo?.IDPotencialNivelTecnologico) != null)
                {
                    ovLL_LimparProduto.Visibility = Android.Views.ViewStates.Gone;
                    ovLL_SelecionarProduto.Visibility = Android.Views.ViewStates.Gone;
                    ovTXT_PotencialNivelTecnologico.Enabled = false;
                    // Width 0 with weight 1 lets the product layout take the free width of its
                    // table row.
                    Android.Widget.TableRow.LayoutParams layoutParams = new Android.Widget.TableRow.LayoutParams(0, LinearLayout.LayoutParams.WrapContent, 1f);
                    ovLL_Produto.LayoutParameters = layoutParams;
                    ovTXT_Produto.Enabled = false;
                    ovTXT_Dose.Enabled = false;
                    ovTXT_UnidadeMedida.Enabled = false;
                }


            }
            catch (Exception el)
            {
                String erro = el.Message;
            }
        }

        /// <summary>
        /// Sets the selected entities from the stored item; the bonus flag becomes Sim or Nao.
        /// </summary>
        private void InicializaSeletores(CampoDemonstrativoProduto CampoDemonstrativoProduto,
            Potencialniveltecnologico Potencialniveltecnologico)
        {
            PotencialniveltecnologicoSelecionado = Potencialniveltecnologico;
            ProdutoSelecionado = CampoDemonstrativoProduto.ProdutoEntidade;
            UnidadeDeMedidaSelecionada = CampoDemonstrativoProduto.UnidadeDeMedidaEntidade;
            ProdutoBonificadoSelecionado = CampoDemonstrativoProduto.ProdutoBonificado ? CampoDemonstrativoProdutoProdutoBonificado.Sim : CampoDemonstrativoProdutoProdutoBonificado.Nao;
        }

        /// <summary>
        /// Read-only campos or a missing item leave at once; otherwise the form is compared with
        /// the stored record and, if anything differs, the user chooses between saving and dropping
        /// the edits.
        /// </summary>
        public async override void OnBackPressed()
        {
            if (CampoDemonstrativoController.CampoDemonstrativo.SomenteLeitura
                || CampoDemonstrativoProduto == null)
            {
                // A new item that never got an id is removed from the list on leaving.
                if (CampoDemonstrativoProduto != null &&
                    CampoDemonstrativoProduto.IDCampoDemonstrativoProduto == -1 && !editando)
                    CampoDemonstrativoController.CampoDemonstrativo.ListaProduto.Remove(CampoDemonstrativoProduto);
                base.OnBackPressed();
            }
            else
            {
                // Checks the parent campo id on the item; -1 means the campo is not stored yet and
                // this validation step is skipped.
                if (CampoDemonstrativoProdutoJaFoiSalvo())
                {
                    ControlesDaTela(false);
                    // The validators return true for any input, so this branch only toggles the
                    // controls.
                    if (!ValidarCampoDemonstrativoProduto(CampoDemonstrativoProduto))
                    {
                        ControlesDaTela(true);
                        return;
                    }
                }
                // Only checked when a competitor item is set; this class never assigns one.
                if (CampoDemonstrativoProdutoConcorrente != null && CampoDemonstrativoProdutoConConrrenteJaFoiSalvo())
                {
                    ControlesDaTela(false);
                    if (!ValidarCampoDemonstrativoProdutoConCorrente(CampoDemonstrativoProdutoConcorrente))
                    {
                        ControlesDaTela(true);
                        return;
                    }
                }


                // The item as it was before the form is copied into it; leaving without saving
                // puts it back in the list, so the edits are dropped.
                var semAssociacao = (CampoDemonstrativoProduto)CRM.DAO.DeepCopyByExpressionTrees.CloneEntity(CampoDemonstrativoProduto);
                // If copying the form fails, retorno is true and the save prompt is still shown;
                // if it succeeds, the stored record decides.
                var retorno = AssociaValoresCampos() ? await AlterouRegistro(CampoDemonstrativoProduto) : true;

                if (retorno)
                    this.abreConfirmacao(Resource.String.app_name, Resource.String.camposDemonstrativoGerais_MensagemAlterouPercurso,
                        (s, a) =>
                        {
                            // Choosing save runs the full Salvar and leaves only when it reports
                            // success.
                            Salvar(true, (salvou) =>
                            {
                                if (salvou)
                                    base.OnBackPressed();
                            });
                        }, (s, a) =>
                        {
                            // Choosing not to save swaps the list entry, found by reference, for
                            // the copy taken before the form was applied; a new item is not in the
                            // list, so nothing changes.
                            var lista = CampoDemonstrativoController.CampoDemonstrativo.ListaProduto;
                            var i = lista?.FindIndex(c => ReferenceEquals(c, CampoDemonstrativoProduto)) ?? -1;
                            if (i >= 0)
                                lista[i] = semAssociacao;
                            base.OnBackPressed();
                        }
                    );
                else
                    base.OnBackPressed();
            }
        }

        /// <summary>
        /// Returns true when the item differs from its stored record, or when there is no item, no
        /// stored record or a failing lookup; false only when every compared field matches.
        /// </summary>
        public static async Task<bool> AlterouRegistro(CampoDemonstrativoProduto CampoDemonstrativoProduto)
        {
            try
            {
                if (CampoDemonstrativoProduto == null)
                    return true;
                var registroBanco = await new CampoDemonstrativoProdutoBO().GetAsync(CampoDemonstrativoProduto.IDCampoDemonstrativoProduto);
                if (registroBanco == null)
                    return true;

                if (registroBanco.IDPotencialNivelTecnologico != CampoDemonstrativoProduto.IDPotencialNivelTecnologico)
                    return true;
                // Nullable values are compared after replacing null with -1 or empty text, so null
                // and -1 count as equal.
                if ((registroBanco.IDProduto ?? -1) != (CampoDemonstrativoProduto.IDProduto ?? -1))
                    return true;
                if ((registroBanco.Produto ?? "") != (CampoDemonstrativoProduto.Produto ?? ""))
                    return true;
                if ((registroBanco.Quantidade ?? -1) != (CampoDemonstrativoProduto.Quantidade ?? -1))
                    return true;
                if ((registroBanco.Dose ?? -1) != (CampoDemonstrativoProduto.Dose ?? -1))
                    return true;
                if ((registroBanco.NumeroAplicacao ?? -1) != (CampoDemonstrativoProduto.NumeroAplicacao ?? -1))
                    return true;
                if ((registroBanco.Area ?? -1) != (CampoDemonstrativoProduto.Area ?? -1))
                    return true;
                // The stage, bonus and unit ids are compared directly, with null only equal to
                // null.
                if (registroBanco.IDEstagio != CampoDemonstrativoProduto.IDEstagio)
                    return true;
                if (registroBanco.ProdutoBonificado != CampoDemonstrativoProduto.ProdutoBonificado)
                    return true;
                if (registroBanco.IDUnidadeDeMedida != CampoDemonstrativoProduto.IDUnidadeDeMedida)
                    return true;
                if ((registroBanco.ValorTotalPorHA ?? -1) != (CampoDemonstrativoProduto.ValorTotalPorHA ?? -1))
                    return true;
                if ((registroBanco.ValorTotal ?? -1) != (CampoDemonstrativoProduto.ValorTotal ?? -1))
                    return true;
                return false;
            }
            catch (Exception ex)
            {
                var msg = ex.Message;
                // A lookup failure counts as a change, so the user is still asked before leaving.
                return true;
            }
        }

        public bool CampoDemonstrativoProdutoJaFoiSalvo()
        {
            // Example: an item whose IDCampoDemonstrativo is 12 gives true; -1 gives false.
            return CampoDemonstrativoProduto.IDCampoDemonstrativo == -1 ? false : true;
        }

        public bool CampoDemonstrativoProdutoConConrrenteJaFoiSalvo()
        {
            return CampoDemonstrativoProdutoConcorrente.IDCampoDemonstrativoProdutoConcorrente == -1 ? false : true;
        }

        /// <summary>
        /// Returns true for any item.
        /// </summary>
        public bool ValidarCampoDemonstrativoProduto(CampoDemonstrativoProduto CampoDemonstrativoProduto)
        {
            return true;
        }

        public bool ValidarCampoDemonstrativoProdutoConCorrente(CampoDemonstrativoProdutoConcorrente CampoDemonstrativoProdutoConcorrente)
        {

            return true;
        }

        /// <summary>
        /// Works only when quantity is entered by hand; ProdutoBO steps the current value up and
        /// the result is shown with two decimals.
        /// </summary>
        private void OvBT_Mais_Click(object sender, EventArgs e)
        {
            decimal quantidades = 1;
            try
            {
                if (!CampoDemonstrativoController.ConfiguradorCampoDemonstrativo.CalcularAutomaticamenteQuantidade)
                {
                    var produto = ProdutoSelecionado;
                    // A typed product name with no picked product gets a temporary product whose
                    // presentation and fraction are 1; with neither, null is passed.
                    if (produto == null && !string.IsNullOrEmpty(ovTXT_Produto.Text))
                    {
                        produto = new Produto
                        {
                            QuantidadeApresentacao = quantidades,
                            QuantidadeFracao = quantidades,
                        };
                    }
                    ovTXT_Quantidade.Text = (new ProdutoBO().MaisQuantidade(produto, ovTXT_Quantidade.Text.ToDecimal()))
                            .ToNumero(2);
                    
                }
                
            }
            catch (Exception ex)
            {
                DCUtils.MostraMensagem(ex.Message, DCMessagePosition.BOTTOM);
            }
        }

        /// <summary>
        /// Mirrors the plus button, stepping the quantity down through ProdutoBO.
        /// </summary>
        private void OvBT_Menos_Click(object sender, EventArgs e)
        {
            decimal quantidades = 1;
            try
            {
                if (!CampoDemonstrativoController.ConfiguradorCampoDemonstrativo.CalcularAutomaticamenteQuantidade)
                {
                    var produto = ProdutoSelecionado;
                    if (produto == null && !string.IsNullOrEmpty(ovTXT_Produto.Text))
                    {
                        produto = new Produto
                        {
                            QuantidadeApresentacao = quantidades,
                            QuantidadeFracao = quantidades,
                        };
                    }
                    ovTXT_Quantidade.Text = (new ProdutoBO().MenosQuantidade(produto, ovTXT_Quantidade.Text.ToDecimal()))
                            .ToNumero(2);
                    
                }
                

            }
            catch (Exception ex)
            {
                DCUtils.MostraMensagem(ex.Message, DCMessagePosition.BOTTOM);
            }
        }

        /// <summary>
        /// Per-area total is dose times applications, divided by 1000 for ML and GR; it runs only
        /// when a unit is selected and then updates the overall total.
        /// </summary>
        private void CalculaValorTotalPorHA()
        {

            int QTD_MAX = 1000;

            if (UnidadeDeMedidaSelecionada != null)
            {



                // Empty dose or applications count as 0.
                decimal? dose = string.IsNullOrEmpty(ovTXT_Dose.Text) ? 0 : ovTXT_Dose.Text.ToDecimal();
                decimal? nroApl = string.IsNullOrEmpty(ovTXT_NumeroAplicacao.Text) ? 0 : ovTXT_NumeroAplicacao.Text.ToDecimal();

                decimal? valorTotalPorHA = 0;

                string unidade = UnidadeDeMedidaSelecionada.Sigla.ToUpper();
                switch (unidade)
                {
                    case "ML":
                    case "GR":
                        decimal? doseCalc = dose * nroApl;
                        // Example: dose 500 ML times 2 applications gives 1000, divided by 1000
                        // shows 1.0000000.
                        valorTotalPorHA = doseCalc  / QTD_MAX;

                        ovTXT_TotalPorHA.SetCasasDecimais(7);
                        ovTXT_TotalPorHA.Text = valorTotalPorHA.ToNumero(7);
                        break;
                    default:
                        // Example: dose 2 L times 3 applications gives 6.0000.
                        valorTotalPorHA = dose * nroApl;

                        ovTXT_TotalPorHA.SetCasasDecimais(4);
                        ovTXT_TotalPorHA.Text = valorTotalPorHA.ToNumero(4);
                        break;
                }
                CalculaValorTotal();
            }

        }

        /// <summary>
        /// Remembers the text on focus gain and, on focus loss with changed text, caps the dose at
        /// 999 and recalculates quantity and the per-area total.
        /// </summary>
        private void OvTXT_Dose_FocusChange(object sender, View.FocusChangeEventArgs e)
        {
            int QTD_MAX = 999;

            if (e.HasFocus)
            {
                // valorAtual is shared by the dose, applications and area fields; each focus gain
                // overwrites it.
                valorAtual = ((EditText)sender).Text;
            }

            if (!valorAtual.Equals(((EditText)sender).Text) && !e.HasFocus)
            {
                var dose = ((EditText)sender).Text.ToDecimal();
                // Example: typing 1200 leaves 999 with four decimals before the recalculation.
                if (dose != null && dose > QTD_MAX)
                {
                    ((EditText)sender).Text = 999M.ToNumero(4);
                }
               
                CalculaQuantidade();
                CalculaValorTotalPorHA();
            }
        }

        /// <summary>
        /// Same change detection as the dose field, without a cap.
        /// </summary>
        private void ovTXT_NumeroAplicacao_FocusChange(object sender, View.FocusChangeEventArgs e)
        {
            if (e.HasFocus)
            {
                valorAtual = ((EditText)sender).Text;
            }

            if (!valorAtual.Equals(((EditText)sender).Text) && !e.HasFocus)
            {

                CalculaQuantidade();
                CalculaValorTotalPorHA();
                
            }
        }


        /// <summary>
        /// Area changes affect the quantity and the overall total but not the per-area total, so
        /// only those two are recalculated; errors are shown as a message.
        /// </summary>
        private void ovTXT_Area_FocusChange(object sender, View.FocusChangeEventArgs e)
        {
            try
            {
                if (e.HasFocus)
                {
                    valorAtual = ((EditText)sender).Text;
                }
                
                if (!valorAtual.Equals(((EditText)sender).Text) && !e.HasFocus)
                {
                    
                    CalculaQuantidade();
                    CalculaValorTotal();

                }
            }
            catch(Exception ex)
            {
                DCUtils.MostraMensagem(ex.Message, DCMessagePosition.BOTTOM);
            }
        }

        private void CalculaValorTotal()
        {
            // Skipped while the per-area total is empty or no unit is selected, so the overall
            // total is only set after a per-area value exists.
            if (!string.IsNullOrEmpty(ovTXT_TotalPorHA.Text) && UnidadeDeMedidaSelecionada != null)
            {
                // The variable named totalPorHA holds the area and the one named area holds the
                // per-area total; their product is the overall total either way.
                decimal? totalPorHA = string.IsNullOrEmpty(ovTXT_Area.Text) ? 0 : ovTXT_Area.Text.ToDecimal();
                decimal? area = string.IsNullOrEmpty(ovTXT_TotalPorHA.Text) ? 0 : ovTXT_TotalPorHA.Text.ToDecimal();
                decimal? total = 0;

                // Example: area 10 times per-area total 1 gives 10.
                total = (totalPorHA * area);

                string unidade = UnidadeDeMedidaSelecionada.Sigla.ToUpper();
                // Decimal places follow the unit: seven for ML and GR, four otherwise.
                switch (unidade)
                {
                    case "ML":
                    case "GR":
                        ovTXT_Total.SetCasasDecimais(7);
                        ovTXT_Total.Text = total.ToNumero(7);
                        break;
                    default:
                        ovTXT_Total.SetCasasDecimais(4);
                        ovTXT_Total.Text = total.ToNumero(4);
                        break;
                }

                // The label uses the code as stored, without upper-casing: ML and L show "L", GR
                // and KG show "KG", any other code is shown upper-cased.
                unidade = UnidadeDeMedidaSelecionada.Sigla;
                switch (unidade)
                {
                    case "ML":
                    case "L":
                        ovLBL_Total.Text = "L";
                        break;
                    case "GR":
                    case "KG":
                        ovLBL_Total.Text = "KG";
                        break;
                    default:
                        ovLBL_Total.Text = UnidadeDeMedidaSelecionada.Sigla.ToUpper();
                        break;
                }

            }




        }

        /// <summary>
        /// With automatic calculation on, quantity is area times dose times applications, divided
        /// by 1000 for ML and GR, then divided by the product's presentation size and rounded up to
        /// whole packages.
        /// </summary>
        private void CalculaQuantidade()
        {
            decimal quantidades = 1;

            if (CampoDemonstrativoController.ConfiguradorCampoDemonstrativo.CalcularAutomaticamenteQuantidade)
            {
                // Unparsable or empty text counts as the default value through ToDecimalOrDefault.
                decimal area = ovTXT_Area.Text.ToDecimalOrDefault();
                decimal dose = ovTXT_Dose.Text.ToDecimalOrDefault();
                decimal nroApl = ovTXT_NumeroAplicacao.Text.ToDecimalOrDefault();
                decimal quantidade = area * dose * nroApl;

                if (UnidadeDeMedidaSelecionada != null)
                {
                    if (UnidadeDeMedidaSelecionada.Sigla.ToUpper().Equals("ML") || UnidadeDeMedidaSelecionada.Sigla.ToUpper().Equals("GR"))
                    {
                        // Example: area 10, dose 500 ML, 2 applications gives 10000, and 10 after
                        // dividing by 1000.
                        quantidade = quantidade / 1000;
                    }
                }

                var quantidadeApresentacao = ProdutoSelecionado?.QuantidadeApresentacao;
                // A presentation size of 0 is replaced by 1 to avoid dividing by zero; a missing
                // product or size also divides by 1 through the fallback below.
                if (quantidadeApresentacao == 0)
                    quantidadeApresentacao = quantidades;

                // Example: 10 with a presentation size of 4 gives Ceiling(2.5) = 3; a zero result
                // empties the field.
                if (quantidade != 0)
                    ovTXT_Quantidade.Text = (Math.Ceiling(quantidade / (quantidadeApresentacao ?? 1))).ToString();
                else
                    ovTXT_Quantidade.Text = null;
            }
        }
    }
}
