/*
 * Android screen for creating, editing and deleting one competitor-product entry of the
 * demonstration field held in CampoDemonstrativoController. OnCreate reads the id and list
 * position from the Intent, and PreencheTela then loads or creates the entity in the static
 * CampoDemonstrativoProdutoConcorrente field and fills the inputs. Picker popups and focus-change
 * handlers update the selected registrant, product and unit and recompute the quantity,
 * per-hectare and total values. Saving copies the inputs into the entity through
 * AssociaValoresCampos, persists it through the BO classes, saving the parent first when it is
 * new, and puts it back into the controller's list. Back navigation checks for changes, offers to
 * save, and restores a pre-edit clone when the user declines.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Threading.Tasks;
using Android.App;
using Android.Content;
using Android.Content.PM;
using Android.Graphics;
using Android.Gms.Maps.Model;
using Android.OS;
using Android.Runtime;
using Android.Views;
using Android.Widget;
using CRM;
using CRM.Entidades.entidades;
using CRM.Entidades.enums;
using CRM.Regras.regras;
using com.pelnedex.crm.arquitetura.cm.geral;
using com.pelnedex.crm.utils;
using com.pelnedex.crm.utils.componentes;
using SignaturePad;
using Drarator.Commom;
using Xamarin.Essentials;

namespace com.pelnedex.crm.activities.campodemonstrativo
{
    [Activity(Label = "CampoDemonstrativoProdutoConcorrenteActivity", ConfigurationChanges = global::Android.Content.PM.ConfigChanges.Orientation | global::Android.Content.PM.ConfigChanges.KeyboardHidden | global::Android.Content.PM.ConfigChanges.ScreenSize)]
    public class CampoDemonstrativoProdutoConcorrenteActivity : CRMActivity
    {
        #region Variaveis
        /// <summary>
        /// Index of the entry in the controller's ListaProdutoConcorrente, taken from the "posicao"
        /// extra. It is -1 when the screen was not opened by position. It is how an unsaved entry,
        /// whose id is still -1, is found again.
        /// </summary>
        private int posicao;
        /// <summary>
        /// The entity this screen edits. It is static, so it is shared by every instance of the
        /// activity. PreencheTela assigns it, and Salvar, the delete action, OnBackPressed and the
        /// stage picker all read or change this same object.
        /// </summary>
        public static CampoDemonstrativoProdutoConcorrente CampoDemonstrativoProdutoConcorrente;
        /// <summary>
        /// Text a numeric field held when it gained focus. The three focus handlers compare it on
        /// focus loss, so recalculation only runs when the value really changed.
        /// </summary>
        private string valorAtual { get; set; } = string.Empty;
        #region Campos

        private TableLayout ovTL_Parent => FindViewById<TableLayout>(Resource.Id.ovTL_Parent);
        private CustomFormEditText ovTXT_Registrante => FindViewById<CustomFormEditText>(Resource.Id.ovTXT_Registrante);
        private CustomFormEditText ovTXT_Produto => FindViewById<CustomFormEditText>(Resource.Id.ovTXT_Produto);
        private TextView ovLBL_Produto => FindViewById<TextView>(Resource.Id.ovLBL_Produto);
        private ImageButton ovBTN_LimparProduto => FindViewById<ImageButton>(Resource.Id.ovBTN_LimparProduto);
        private ImageButton ovBTN_SelecionarProduto => FindViewById<ImageButton>(Resource.Id.ovBTN_SelecionarProduto);
        private CustomFormEditText ovTXT_Estagio => FindViewById<CustomFormEditText>(Resource.Id.ovTXT_Estagio);
        private CustomFormEditText ovTXT_Dose => FindViewById<CustomFormEditText>(Resource.Id.ovTXT_Dose);
        private CustomFormEditText ovTXT_Quantidade => FindViewById<CustomFormEditText>(Resource.Id.ovTXT_Quantidade);
        private Button ovBT_Menos => FindViewById<Button>(Resource.Id.ovBT_Menos);
        private Button ovBT_Mais => FindViewById<Button>(Resource.Id.ovBT_Mais);
        private CustomFormEditText ovTXT_NumeroAplicacao => FindViewById<CustomFormEditText>(Resource.Id.ovTXT_NumeroAplicacao);
        private CustomFormEditText ovTXT_Observacao => FindViewById<CustomFormEditText>(Resource.Id.ovTXT_Observacao);
        private TextView ovLBL_Area => FindViewById<TextView>(Resource.Id.ovLBL_Area);
        private CustomFormEditText ovTXT_Area => FindViewById<CustomFormEditText>(Resource.Id.ovTXT_Area);
        private CustomFormEditText ovTXT_UnidadeMedida => FindViewById<CustomFormEditText>(Resource.Id.ovTXT_UnidadeMedida);
        private TextView ovLBL_TotalPorHA => FindViewById<TextView>(Resource.Id.ovLBL_TotalPorHA);
        private CustomFormEditText ovTXT_TotalPorHA => FindViewById<CustomFormEditText>(Resource.Id.ovTXT_TotalPorHA);
        private CustomFormEditText ovTXT_Total => FindViewById<CustomFormEditText>(Resource.Id.ovTXT_Total);
        private TextView ovLBL_Total => FindViewById<TextView>(Resource.Id.ovLBL_Total);
        private int LIMITE_RESULTADOS = 100;
        #endregion
        /// <summary>
        /// Id from the Intent extra. -1 means the entry has not been stored yet, and PreencheTela
        /// then falls back to posicao or a new entity.
        /// </summary>
        private long IDCampoDemonstrativoProdutoConcorrente = -1;
        private Registrante RegistranteSelecionado;
        private Produto ProdutoSelecionado;
        private Estagio EstagioSelecionado;
        private UnidadeDeMedida UnidadeDeMedidaSelecionada;
        private IMenu iMenu;
        string Titulo_ProdutoBlocoConcorrentes = TZ.TXT_PRODUTO();
        private bool multiseletorAberto = false;
        /// <summary>
        /// Evaluated once, when the activity is constructed. It is true only when the controller
        /// allows editing by situation and the configurator's editable-field list contains
        /// ProdutoConcorrente. When true, it overrides read-only mode for the menu and the inputs,
        /// and it changes how save and delete treat the list.
        /// </summary>
        private bool EditarConcorrente = CampoDemonstrativoController.EditarCampoDemonstrativoPorSituacao && CampoDemonstrativoController.ConfiguradorCampoDemonstrativo.ListConfiguradorCampoDemonstrativoCamposEditaveis.Find(c => c.CampoEditavel == ConfiguradorCampoDemonstrativoCampoEditavelEnum.ProdutoConcorrente) != null;
        #endregion
        #region Override Methods
        public CampoDemonstrativoProdutoConcorrenteActivity() : base(Resource.String.main_campodemonstrativoprodutoconcorrente)
        {
        }

        /// <summary>
        /// The order here matters. The layout must be set before any view property is used, and the
        /// Intent extras must be read before PreencheTela, which depends on them to choose the
        /// entity.
        /// </summary>
        protected override void OnCreate(Bundle savedInstanceState)
        {
            base.OnCreate(savedInstanceState);
            // When the base class reports the activity is closing, nothing is inflated and no
            // handlers are attached.
            if (FechandoActivity())
                return;
            SetContentView(Resource.Layout.layout_campodemonstrativoprodutoconcorrente);
            ConfiguradorCampoDemonstrativoNomenclaturaBO confNomenBO = new ConfiguradorCampoDemonstrativoNomenclaturaBO();
            List<ConfiguradorCampoDemonstrativoNomenclatura> lConfiguradorCampoDemonstrativoNomenclatura = confNomenBO.GetListPorConfigurador(CampoDemonstrativoController.ConfiguradorCampoDemonstrativo.IDConfiguradorCampoDemonstrativo);
            // Configured names replace the screen title and the product label. With no list, or an
            // empty list, the defaults stay: the Title from the base constructor and
            // TZ.TXT_PRODUTO() for the product label.
            if (lConfiguradorCampoDemonstrativoNomenclatura != null && lConfiguradorCampoDemonstrativoNomenclatura.Count > 0)
            {
                foreach (ConfiguradorCampoDemonstrativoNomenclatura item in lConfiguradorCampoDemonstrativoNomenclatura)
                {
                    if (lConfiguradorCampoDemonstrativoNomenclatura.Any(x => x.Nomenclatura == CampoDemonstrativoNomenclatura.ProdutoConcorrente))
                    {
                        string tituloBloco = lConfiguradorCampoDemonstrativoNomenclatura.Any(x => x.Nomenclatura == CampoDemonstrativoNomenclatura.ProdutoConcorrente) ? lConfiguradorCampoDemonstrativoNomenclatura.Where(x => x.Nomenclatura == CampoDemonstrativoNomenclatura.ProdutoConcorrente).First().DescricaoNomenclatura : TZ.TXT_APROVACAO_PRODUTOSCONCORRENTES();
                        Title = tituloBloco;
                    }
                    if (lConfiguradorCampoDemonstrativoNomenclatura.Any(x => x.Nomenclatura == CampoDemonstrativoNomenclatura.ProdutoCampoDemonstrativoConcorrente))
                    {
                        Titulo_ProdutoBlocoConcorrentes = lConfiguradorCampoDemonstrativoNomenclatura.Any(x => x.Nomenclatura == CampoDemonstrativoNomenclatura.ProdutoCampoDemonstrativoConcorrente) ? lConfiguradorCampoDemonstrativoNomenclatura.Where(x => x.Nomenclatura == CampoDemonstrativoNomenclatura.ProdutoCampoDemonstrativoConcorrente).First().DescricaoNomenclatura : TZ.TXT_PRODUTO();
                        ovLBL_Produto.Text = Titulo_ProdutoBlocoConcorrentes;
                    }
                }
            }
            #region Valores Intent
            IDCampoDemonstrativoProdutoConcorrente = Intent.GetLongExtra("IDCampoDemonstrativoProdutoConcorrente", -1);
            posicao = Intent.GetIntExtra("posicao", -1);
            #endregion
            // The area and per-hectare labels need the area unit before the fields are filled.
            AplicarUnidadeMedidaArea();
            // PreencheTela is async void, so it may return at its first await. In that case the
            // validation setup and handler wiring below run before the fields hold the entity's
            // values.
            PreencheTela();
            #region Clicks

            // Collects the form inputs under the table layout for the validator. Save and back
            // navigation later check these elements through fv.Validate.
            FormElements = el.ItensMenu(ovTL_Parent, false, false, false);
            fv.PrepareValidation(FormElements);
            ovTXT_Registrante.Click += OvTXT_Registrante_Click;
            ovBTN_LimparProduto.Click += OvBTN_LimparProduto_Click;
            ovBTN_SelecionarProduto.Click += OvBTN_SelecionarProduto_Click;
            ovTXT_Estagio.Click += OvTXT_Estagio_Click;
            ovBT_Menos.Click += OvBT_Menos_Click;
            ovBT_Mais.Click += OvBT_Mais_Click;
            ovTXT_Produto.Click += OvTXT_Produto_Click;
            ovTXT_UnidadeMedida.Click += OvTXT_UnidadeMedida_Click;
            // Dose, application count and area recalculate derived values when they lose focus.
            // The product and unit pickers recalculate when a choice is made.
            ovTXT_Dose.FocusChange += OvTXT_Dose_FocusChange;
            ovTXT_NumeroAplicacao.FocusChange += ovTXT_NumeroAplicacao_FocusChange;
            ovTXT_Area.FocusChange += ovTXT_Area_FocusChange;
            #endregion

        }

        /// <summary>
        /// Appends the area unit's abbreviation to two labels, falling back to "HA" when the unit
        /// or its sigla is null or empty. For example, with no unit configured the area label ends
        /// in " (HA)" and the per-hectare label ends in " HA".
        /// </summary>
        private void AplicarUnidadeMedidaArea()
        {
            string sigla = MobileContext.Instance.getUnidadeDeMedidaArea()?.sigla;

            ovLBL_Area.Text = TZ.TXT_CAMPODEMONSTRATIVO_AREAPLICACAO() + $" ({(string.IsNullOrEmpty(sigla) ? "HA" : sigla)})";
            ovLBL_TotalPorHA.Text = TZ.TXT_CAMPODEMONSTRATIVO_TOTALPOR() + $" {(string.IsNullOrEmpty(sigla) ? "HA" : sigla)}";
        }

        /// <summary>
        /// Loads up to 50 demonstration-field products with an empty filter and opens a limited
        /// popup. Typing in the popup re-queries by description, again limited to 50. Picking a
        /// product locks the product text, loads the product's unit and recomputes the quantity.
        /// The clear callback drops the product and leaves the text field disabled.
        /// </summary>
        private async void OvBTN_SelecionarProduto_Click(object sender, EventArgs e)
        {
            List<Produto> produtoList = await DroidUtils.EditText(() => new ProdutoBO().GetProdutoCampoDemonstrativo(null, "", false, 50), ovTXT_Produto);
            abreSeletorPopupLimitado(Titulo_ProdutoBlocoConcorrentes, produtoList,
                sender as View, (s1, e1) =>
                {
                    ProdutoSelecionado = ObjectTypeHelper.Cast<Produto>(e1.Parent.GetItemAtPosition(e1.Position));
                    ovTXT_Produto.Text = ProdutoSelecionado.Descricao;
                    ovTXT_Produto.Enabled = false;
                    CarregaUnidadeDeMedida();
                    CalculaQuantidade();
                },
                descricao =>
                {
                    return new ProdutoBO().GetProdutoCampoDemonstrativo(null, descricao, false, 50);
                }, null, (ev, ar) =>
                {
                    ProdutoSelecionado = null;
                    ovTXT_Produto.Text = null;
                    ovTXT_Produto.Enabled = false;
                }, null, true);
        }

        /// <summary>
        /// Looks up the unit from the product's IDUnidadeDeMedida, passing -1 when the product has
        /// none. The null-conditional keeps the unit text empty when nothing is found.
        /// </summary>
        private void CarregaUnidadeDeMedida()
        {
            UnidadeDeMedidaSelecionada = new UnidadeDeMedidaBO().Get(ProdutoSelecionado.IDUnidadeDeMedida ?? -1);
            ovTXT_UnidadeMedida.Text = UnidadeDeMedidaSelecionada?.Sigla;
        }


        /// <summary>
        /// Clears the selected product and re-enables the text field. The user can then type a
        /// product name by hand, which AssociaValoresCampos stores in Produto while IDProduto stays
        /// null.
        /// </summary>
        private void OvBTN_LimparProduto_Click(object sender, EventArgs e)
        {
            ProdutoSelecionado = null;
            ovTXT_Produto.Text = null;
            ovTXT_Produto.Enabled = true;
        }

        /// <summary>
        /// The menu reference is kept so ControlesDaTela can enable or disable the save item during
        /// a save.
        /// </summary>
        public override bool OnCreateOptionsMenu(IMenu menu)
        {
            if (FechandoActivity())
                return false;
            iMenu = menu;
            MenuInflater.Inflate(Resource.Menu.actionmenu_crud, menu);
           
            // Save is shown when the demonstration field is editable, or when competitor editing
            // is allowed even in read-only mode.
            menu.FindItem(Resource.Id.mnu_salvar).SetVisible(!CampoDemonstrativoController.CampoDemonstrativo.SomenteLeitura || EditarConcorrente);
            // Delete needs an entry that is already stored (id other than -1) on an editable
            // field. EditarConcorrente shows it in every case.
            menu.FindItem(Resource.Id.mnu_excluir).SetVisible((!CampoDemonstrativoController.CampoDemonstrativo.SomenteLeitura && IDCampoDemonstrativoProdutoConcorrente != -1) || EditarConcorrente);
            return base.OnCreateOptionsMenu(menu);
        }

        public override bool OnOptionsItemSelected(IMenuItem item)
        {
            switch (item.ItemId)
            {
                case Resource.Id.mnu_excluir:
                    // After confirmation, a progress dialog covers the work. The finally block
                    // always dismisses it, whether deletion succeeds or throws.
                    this.abreConfirmacao(Resource.String.dlg_confirmaexclusao_title, Resource.String.dlg_confirmaexclusao_message, async (s1, e1) =>
                    {
                        TransparentProgressDialog tdp = new TransparentProgressDialog(this, Resource.Style.TranslucentBlackBackground);
                        tdp.Show();
                        try
                        {
                            // With EditarConcorrente the entry is only taken out of the in-memory
                            // list, and the record store is not touched here. Otherwise the stored
                            // record is deleted first, so a failing delete leaves the list
                            // unchanged.
                            if(!EditarConcorrente)
                                await new CampoDemonstrativoProdutoConcorrenteBO().ExcluirAsync(CampoDemonstrativoProdutoConcorrente.IDCampoDemonstrativoProdutoConcorrente);

                            CampoDemonstrativoController.CampoDemonstrativo.ListaProdutoConcorrente.Remove(CampoDemonstrativoProdutoConcorrente);

                            Finish();
                        }
                        catch (Exception E)
                        {
                            DroidUtils.MostraMensagem(E.Message);
                        }
                        finally
                        {
                            tdp.Dismiss();
                        }
                    }, (s1, e1) => { });
                    break;
                case Resource.Id.mnu_salvar:
                    // The screen closes only when the callback reports a successful save. When
                    // validation or saving fails, the user stays on the form.
                    Salvar(callback: (salvou) =>
                    {
                        if (salvou) { Finish(); }

                    });
                    break;
            }


            return base.OnOptionsItemSelected(item);
        }
        /// <summary>
        /// deveSalvar false only copies and validates the inputs, then reports the result. The
        /// callback gets false on validation failure and true after a successful save. When saving
        /// throws, the message is shown and the callback is not invoked.
        /// </summary>
        private async void Salvar(bool deveSalvar = true, Action<bool> callback = null)
        {
            // Upper bound for Quantidade. A value such as 1000000 makes the save stop with a
            // message before anything is written for this entry.
            const int limiteLitros = 999999;
            if (!AssociaValoresCampos())
            {
                callback?.Invoke(false);
                return;
            }
            if (!deveSalvar)
            {
                callback?.Invoke(true);
                return;
            }
            TransparentProgressDialog tdp = new TransparentProgressDialog(this, Resource.Style.TranslucentBlackBackground);
            tdp.Show();
            try
            {
                ControlesDaTela(false);
                // A demonstration field with id -1 has not been stored yet. It is saved first so
                // that the entry can carry the parent's new IDCampoDemonstrativo.
                if (CampoDemonstrativoController.CampoDemonstrativo.IDCampoDemonstrativo == -1)
                {
                    await Task.Run(async () =>
                    {
                        await new CampoDemonstrativoBO().SalvarAsync(CampoDemonstrativoController.CampoDemonstrativo);
                    });
                    CampoDemonstrativoProdutoConcorrente.IDCampoDemonstrativo = CampoDemonstrativoController.CampoDemonstrativo.IDCampoDemonstrativo;
                }
                if (CampoDemonstrativoProdutoConcorrente.Quantidade > limiteLitros)
                {
                    throw new Exception("A quantidade calculada é maior que o permitido.");
                }
                // Overwrites the area copied in AssociaValoresCampos. Here null-conditionals are
                // used, so a missing field or property gives a null area.
                CampoDemonstrativoProdutoConcorrente.AreaPropriedade = CampoDemonstrativoController.CampoDemonstrativo?.PropriedadeEntidade?.areaTotal;
                if(EditarConcorrente)                
                    await new CampoDemonstrativoProdutoConcorrenteBO().SalvarAsync(CampoDemonstrativoProdutoConcorrente);
                else
                {
                    // The BO validation runs before the list is touched, so an exception leaves
                    // the list as it was.
                    await new CampoDemonstrativoProdutoConcorrenteBO().ValidaCampoDemonstrativoProdutoConcorrenteAsync(CampoDemonstrativoProdutoConcorrente);
                    // An entry that is already stored or was opened by position is in the list
                    // already. It is removed and then added again after saving, so it does not
                    // appear twice. A brand-new entry is only added.
                    if (CampoDemonstrativoProdutoConcorrente.IDCampoDemonstrativoProdutoConcorrente != -1 || posicao != -1)
                    {
                        CampoDemonstrativoController.CampoDemonstrativo.ListaProdutoConcorrente.Remove(CampoDemonstrativoProdutoConcorrente);
                    }
                    await new CampoDemonstrativoProdutoConcorrenteBO().SalvarAsync(CampoDemonstrativoProdutoConcorrente);
                    CampoDemonstrativoController.CampoDemonstrativo.ListaProdutoConcorrente.Add(CampoDemonstrativoProdutoConcorrente);
                }
                callback?.Invoke(true);
            }
            catch (Exception E)
            {
                DCUtils.MostraMensagem(E.Message);
            }
            finally
            {
                tdp.Dismiss();
                // Runs after success and after failure, so the save item and progress indicator
                // are always restored.
                ControlesDaTela(true);
            }
        }
        /// <summary>
        /// false shows the title-bar progress indicator and disables the save item. true reverses
        /// both. iMenu is null until the options menu has been created, hence the
        /// null-conditionals.
        /// </summary>
        private void ControlesDaTela(bool liberarControles)
        {
            SetProgressBarIndeterminateVisibility(!liberarControles);
            iMenu?.FindItem(Resource.Id.mnu_salvar)?.SetEnabled(liberarControles);
        }
        /// <summary>
        /// Copies every input into the shared entity. It returns false, without touching the
        /// entity, when form validation fails. Empty numeric fields become null. Dose and
        /// application count are parsed with the ToDecimal extension, while quantity, area and
        /// totals use Convert.ToDecimal with the current culture. Both Salvar and OnBackPressed
        /// call it, so calling it also changes the entity.
        /// </summary>
        private bool AssociaValoresCampos()
        {
            ovTL_Parent.RequestFocus();
            // Validation failure re-enables the controls because callers such as OnBackPressed
            // disable them before calling.
            if (!fv.Validate(FormElements))
            {
                ControlesDaTela(true);
                return false;
            }

            CampoDemonstrativoProdutoConcorrente.IDCampoDemonstrativo = CampoDemonstrativoController.CampoDemonstrativo.IDCampoDemonstrativo;
            CampoDemonstrativoProdutoConcorrente.IDRegistrante = RegistranteSelecionado?.idregistrante;
            CampoDemonstrativoProdutoConcorrente.RegistranteEntidade = RegistranteSelecionado;
            CampoDemonstrativoProdutoConcorrente.IDProduto = ProdutoSelecionado?.IDProduto;
            // When no product was picked, the typed text is kept as the product name.
            CampoDemonstrativoProdutoConcorrente.Produto = ProdutoSelecionado?.Descricao ?? ovTXT_Produto.Text;
            CampoDemonstrativoProdutoConcorrente.ProdutoEntidade = ProdutoSelecionado;
            CampoDemonstrativoProdutoConcorrente.Dose = string.IsNullOrEmpty(ovTXT_Dose.Text) ? (decimal?)null : ovTXT_Dose.Text.ToDecimal();
            CampoDemonstrativoProdutoConcorrente.Quantidade = string.IsNullOrEmpty(ovTXT_Quantidade.Text) ? (decimal?)null : Convert.ToDecimal(ovTXT_Quantidade.Text);
            CampoDemonstrativoProdutoConcorrente.NumeroAplicacao = string.IsNullOrEmpty(ovTXT_NumeroAplicacao.Text) ? (decimal?)null : ovTXT_NumeroAplicacao.Text.ToDecimal();
            CampoDemonstrativoProdutoConcorrente.Observacao = ovTXT_Observacao.Text;
            // This line reads PropriedadeEntidade without a null check.
            CampoDemonstrativoProdutoConcorrente.AreaPropriedade = CampoDemonstrativoController.CampoDemonstrativo.PropriedadeEntidade.areaTotal;
            CampoDemonstrativoProdutoConcorrente.Area = string.IsNullOrEmpty(ovTXT_Area.Text) ? (decimal?)null : Convert.ToDecimal(ovTXT_Area.Text);
            CampoDemonstrativoProdutoConcorrente.IDUnidadeDeMedida = UnidadeDeMedidaSelecionada?.IDUnidadeDeMedida;
            CampoDemonstrativoProdutoConcorrente.UnidadeDeMedidaEntidade = UnidadeDeMedidaSelecionada;
            CampoDemonstrativoProdutoConcorrente.ValorTotalPorHA = string.IsNullOrEmpty(ovTXT_TotalPorHA.Text) ? (decimal?)null : Convert.ToDecimal(ovTXT_TotalPorHA.Text);
            CampoDemonstrativoProdutoConcorrente.ValorTotal = string.IsNullOrEmpty(ovTXT_Total.Text) ? (decimal?)null : Convert.ToDecimal(ovTXT_Total.Text);

            return true;
        }

        /// <summary>
        /// Loads the full registrant list for the popup. Picking an entry sets
        /// RegistranteSelecionado and shows its description. The clear callback resets both the
        /// selection and the text.
        /// </summary>
        private async void OvTXT_Registrante_Click(object sender, EventArgs e)
        {
            // The registrant search upper-cases both the description and the typed text.
            List<Registrante> lRegistrante = await DroidUtils.EditText(async () => await new RegistranteBO().GetListAsync(), sender);
            abreSeletorPopupLimitado(GetString(Resource.String.main_campodemonstrativoatividaderegistrante_title), lRegistrante, sender as View, (s1, e1) =>
            {
                RegistranteSelecionado = ObjectTypeHelper.Cast<Registrante>(e1.Parent.GetItemAtPosition(e1.Position));
                (sender as EditText).Text = RegistranteSelecionado.Descricao;
            },
           descricao =>
           {
               return new RegistranteBO().GetList().Where(c => c.Descricao.ToUpper().Contains(descricao.ToUpper())).ToList();
           }, null, (ev, ar) =>
           {
               RegistranteSelecionado = null;
               ovTXT_Registrante.Text = "";
           }, null, true);
        }
        /// <summary>
        /// When the configurator's ProdutoConcorrente flag is set, a tap does not open the picker,
        /// so the product can be typed as free text.
        /// </summary>
        private void OvTXT_Produto_Click(object sender, EventArgs e)
        {
            if (!CampoDemonstrativoController.ConfiguradorCampoDemonstrativo.ProdutoConcorrente)
            {
                OvBTN_SelecionarProduto_Click(sender, e);
            }
        }
        /// <summary>
        /// Opens the stage multi-select screen with the entry's id and position under request code
        /// 1, which OnActivityResult checks. The stage text is also rebuilt right away from the
        /// entity's ListEstagio.
        /// </summary>
        private async void OvTXT_Estagio_Click(object sender, EventArgs e)
        {
            if (!multiseletorAberto)
            {
                Intent intent = new Intent(this, typeof(CampoDemonstrativoProdutoConcorrenteEstagioMultiActivity));
                intent.PutExtra("IDCampoDemonstrativoProdutoConcorrente", CampoDemonstrativoProdutoConcorrente.IDCampoDemonstrativoProdutoConcorrente);
                intent.PutExtra("posicao", posicao);
                StartActivityForResult(intent, 1);
                multiseletorAberto = true;
            }
            multiseletorAberto = false;
            PreencheTextEstadio();
        }
        /// <summary>
        /// Joins the stage descriptions with " - ". For example, stages "V1" and "V3" show as "V1 -
        /// V3".
        /// </summary>
        private void PreencheTextEstadio()
        {
            ovTXT_Estagio.Text = string.Join(" - ", CampoDemonstrativoProdutoConcorrente?.ListEstagio?.Select(x => x.Descricao)?.ToList());
        }
        /// <summary>
        /// Loads the demonstration-field units for the popup. The filter matches the abbreviation
        /// without regard to case. Picking a unit recomputes both the quantity and the per-hectare
        /// value, because both depend on whether the unit is ML or GR.
        /// </summary>
        private async void OvTXT_UnidadeMedida_Click(object sender, EventArgs e)
        {
            List<UnidadeDeMedida> unidadeList = await DroidUtils.EditText(async () => await new UnidadeDeMedidaBO().GetListaUnidadeDeMedidaCampoDemostrativoAsync(), sender);
            abreSeletorPopupLimitado(TZ.TXT_UNIDADEDEMEDIDA(), unidadeList, sender as View, (s1, e1) =>
            {
                UnidadeDeMedidaSelecionada = ObjectTypeHelper.Cast<UnidadeDeMedida>(e1.Parent.GetItemAtPosition(e1.Position));
                (sender as EditText).Text = UnidadeDeMedidaSelecionada.Sigla;
                CalculaQuantidade();
                CalculaValorTotalPorHA();
            },
            descricao =>
            {
                return new UnidadeDeMedidaBO().GetListaUnidadeDeMedidaCampoDemostrativo().Where(s => s.Sigla.ToUpper().Contains(descricao.ToUpper())).ToList();
            }, null, (ev, ar) =>
            {
                UnidadeDeMedidaSelecionada = null;
                ovTXT_UnidadeMedida.Text = null;
            }, null, true);
        }

        /// <summary>
        /// Resolves the entity in three ways: by stored id from the controller's list; for id -1,
        /// by the posicao index into that list; or as a new entity. Existing entries fill every
        /// input from the entity. New ones take the demonstration field's area and default to the
        /// ML unit when it exists. Exceptions are caught and do not reach the caller.
        /// </summary>
        private async void PreencheTela()
        {
            try
            {
                CampoDemonstrativoProdutoConcorrente = CampoDemonstrativoController.CampoDemonstrativo.ListaProdutoConcorrente.
                    Where(x => x.IDCampoDemonstrativoProdutoConcorrente == IDCampoDemonstrativoProdutoConcorrente).FirstOrDefault();
                if (IDCampoDemonstrativoProdutoConcorrente == -1)
                {
                    if (posicao != -1)
                    {
                        // The position is only used when the id is -1. It indexes a copy of the
                        // list, so it must be within the list's bounds.
                        CampoDemonstrativoProdutoConcorrente = CampoDemonstrativoController.CampoDemonstrativo.ListaProdutoConcorrente.ToList()[posicao];
                    }
                    else
                        CampoDemonstrativoProdutoConcorrente = new CampoDemonstrativoProdutoConcorrente();
                }


                // When the entry has no registrant, id 0 is looked up. The result is only shown
                // when IDRegistrante is set.
                Registrante Registrante = await new RegistranteBO().GetAsync(CampoDemonstrativoProdutoConcorrente.IDRegistrante ?? 0);
                // With automatic quantity the field is read-only, and CalculaQuantidade writes it
                // instead.
                if (CampoDemonstrativoController.ConfiguradorCampoDemonstrativo.CalcularAutomaticamenteQuantidade)
                {
                    ovTXT_Quantidade.Enabled = false;
                }

                if (CampoDemonstrativoProdutoConcorrente == null)
                {
                    DCUtils.MostraMensagem(GetString(Resource.String.item_nao_encontrado));
                    return;
                }
                PreencheTextEstadio();
                // An entry counts as existing when it has a stored id or was opened by position,
                // which covers unsaved entries already in the list.
                if (CampoDemonstrativoProdutoConcorrente.IDCampoDemonstrativoProdutoConcorrente != -1 || posicao != -1)
                {
                    if (CampoDemonstrativoProdutoConcorrente.IDRegistrante != null)
                        ovTXT_Registrante.Text = Registrante.Descricao;
                    ovTXT_Produto.Text = (CampoDemonstrativoProdutoConcorrente.ProdutoEntidade?.Descricao ?? CampoDemonstrativoProdutoConcorrente.Produto);
                    // A product picked from the catalogue locks the text field. A typed product
                    // name stays editable.
                    ovTXT_Produto.Enabled = !(CampoDemonstrativoProdutoConcorrente.ProdutoEntidade != null);
                    ovTXT_Dose.Text = CampoDemonstrativoProdutoConcorrente.Dose?.ToNumero(4);
                    ovTXT_NumeroAplicacao.Text = CampoDemonstrativoProdutoConcorrente.NumeroAplicacao?.ToNumero();
                    ovTXT_Quantidade.Text = CampoDemonstrativoProdutoConcorrente.Quantidade?.ToString("N2");
                    ovTXT_Area.Text = CampoDemonstrativoProdutoConcorrente.Area?.ToString("N2");
                    ovTXT_UnidadeMedida.Text = CampoDemonstrativoProdutoConcorrente.IDUnidadeDeMedida != null ? CampoDemonstrativoProdutoConcorrente.UnidadeDeMedidaEntidade.Sigla : string.Empty;
                    ovTXT_Observacao.Text = CampoDemonstrativoProdutoConcorrente.Observacao;

                    // Millilitre and gram units show totals with 7 decimals. Any other unit uses
                    // 4. This matches the precision used by CalculaValorTotalPorHA and
                    // CalculaValorTotal.
                    switch (ovTXT_UnidadeMedida.Text.ToUpper())
                    {
                        case "ML":
                        case "GR":
                            ovTXT_TotalPorHA.SetCasasDecimais(7);
                            ovTXT_TotalPorHA.Text = CampoDemonstrativoProdutoConcorrente.ValorTotalPorHA != null ? CampoDemonstrativoProdutoConcorrente.ValorTotalPorHA.ToNumero(7) : string.Empty;
                            ovTXT_Total.SetCasasDecimais(7);
                            ovTXT_Total.Text = CampoDemonstrativoProdutoConcorrente.ValorTotal != null ? CampoDemonstrativoProdutoConcorrente.ValorTotal.ToNumero(7) : string.Empty;
                            break;
                        default:
                            ovTXT_TotalPorHA.SetCasasDecimais(4);
                            ovTXT_TotalPorHA.Text = CampoDemonstrativoProdutoConcorrente.ValorTotalPorHA != null ? CampoDemonstrativoProdutoConcorrente.ValorTotalPorHA.ToNumero(4) : string.Empty;
                            ovTXT_Total.SetCasasDecimais(4);
                            ovTXT_Total.Text = CampoDemonstrativoProdutoConcorrente.ValorTotal != null ? CampoDemonstrativoProdutoConcorrente.ValorTotal.ToNumero(4) : string.Empty;
                            break;
                    }
                    ovTXT_Observacao.Text = CampoDemonstrativoProdutoConcorrente.Observacao;

                    // Syncs the selection fields with the loaded entity. Without this,
                    // AssociaValoresCampos would write null ids for the registrant, product and
                    // unit on the next save.
                    InicializaSeletores(CampoDemonstrativoProdutoConcorrente, Registrante);
                    CalculaValorTotal();
                }
                else
                {
                    // A new entry defaults to the unit whose abbreviation is "ML", compared
                    // without regard to case. When no such unit exists, the unit stays empty and
                    // no per-hectare value is computed.
                    UnidadeDeMedida unidadeMl = (await new UnidadeDeMedidaBO().GetListaUnidadeDeMedidaCampoDemostrativoAsync()).Where(x => x.Sigla.ToUpper().Equals("ML")).FirstOrDefault();
                    ovTXT_Area.Text = CampoDemonstrativoController.CampoDemonstrativo.AreaCampoDemonstrativo.ToString("N2");
                    if (unidadeMl != null)
                    {
                        UnidadeDeMedidaSelecionada = unidadeMl;
                        CampoDemonstrativoProdutoConcorrente.UnidadeDeMedidaEntidade = unidadeMl;
                        CampoDemonstrativoProdutoConcorrente.IDUnidadeDeMedida = unidadeMl.IDUnidadeDeMedida;
                        ovTXT_UnidadeMedida.Text = unidadeMl.Sigla;
                        CalculaValorTotalPorHA();
                    }
                }

                // In read-only mode the form elements are prepared again with the extra true
                // argument, and both product buttons are disabled. EditarConcorrente keeps the
                // form editable.
                if (CampoDemonstrativoController.CampoDemonstrativo.SomenteLeitura && !EditarConcorrente)
                {
                    FormElements = el.ItensMenu(ovTL_Parent, false, false, false);
                    fv.PrepareValidation(FormElements, true);
                    ovBTN_LimparProduto.Enabled = false;
                    ovBTN_SelecionarProduto.Enabled = false;
                }
            }
            catch (Exception E)
            {
                string msg = E.Message;
            }
        }
        /// <summary>
        /// Parameters shadow the static field and the type name. The method only copies the loaded
        /// references into the selection fields.
        /// </summary>
        private void InicializaSeletores(CampoDemonstrativoProdutoConcorrente CampoDemonstrativoProdutoConcorrente, Registrante Registrante)
        {
            RegistranteSelecionado = Registrante;
            ProdutoSelecionado = CampoDemonstrativoProdutoConcorrente.ProdutoEntidade;
            UnidadeDeMedidaSelecionada = CampoDemonstrativoProdutoConcorrente.UnidadeDeMedidaEntidade;
        }
        /// <summary>
        /// In read-only mode, or with no entity, the screen closes without any checks.
        /// </summary>
        public override async void OnBackPressed()
        {
            if (CampoDemonstrativoController.CampoDemonstrativo.SomenteLeitura || CampoDemonstrativoProdutoConcorrente == null)
            {
                base.OnBackPressed();
                return;
            }

            // A new entry with id -1 not opened by position is removed from the list by id. This
            // drops the first unsaved entry found, which may not be the one being edited.
            if (CampoDemonstrativoProdutoConcorrente != null && CampoDemonstrativoProdutoConcorrente.IDCampoDemonstrativoProdutoConcorrente == -1 && posicao == -1)
            {
                var item = CampoDemonstrativoController.CampoDemonstrativo.ListaProdutoConcorrente.Where(s => s.IDCampoDemonstrativoProdutoConcorrente == CampoDemonstrativoProdutoConcorrente.IDCampoDemonstrativoProdutoConcorrente).FirstOrDefault();
                CampoDemonstrativoController.CampoDemonstrativo.ListaProdutoConcorrente.Remove(item);
            }
            if (CampoDemonstrativoProdutoConcorrenteJaFoiSalvo())
            {
                ControlesDaTela(false);
                if (!ValidarCampoDemonstrativoProdutoConcorrente(CampoDemonstrativoProdutoConcorrente))
                {
                    ControlesDaTela(true);
                    return;
                }
            }
            // Clone taken before AssociaValoresCampos writes the inputs into the shared entity. If
            // the user leaves without saving, this pre-edit copy replaces the edited object in the
            // list.
            CampoDemonstrativoProdutoConcorrente campoDemonstrativoProdutoConcorrenteSemAssociacao = CampoDemonstrativoProdutoConcorrente.CloneEntity(); ;
            // A validation failure counts as a change, so the user is asked whether to save.
            // Otherwise the stored record is compared field by field.
            bool mudou = !AssociaValoresCampos();
            if (!mudou)
            {
                mudou = await AlterouRegistro(CampoDemonstrativoProdutoConcorrente);
            }
            if (mudou)
            {
                // Confirming saves, and leaves only when the save succeeded. Declining swaps the
                // edited instance, found by reference, for the pre-edit clone and leaves. If the
                // instance is not in the list, nothing is swapped.
                this.abreConfirmacao(Resource.String.dlg_confirmaexclusao_title, Resource.String.dlg_mensagem_deseja_sair_salvar, (s, a) =>
                {
                    Salvar(callback: (salvou) =>
                    {
                        if (salvou) { base.OnBackPressed(); }
                    });
                }, (s, a) =>
                {
                    CampoDemonstrativoProdutoConcorrente item = CampoDemonstrativoController.CampoDemonstrativo.ListaProdutoConcorrente.Where(c => ReferenceEquals(c, CampoDemonstrativoProdutoConcorrente)).FirstOrDefault();
                    if(item != null)
                    {
                        CampoDemonstrativoController.CampoDemonstrativo.ListaProdutoConcorrente.Remove(item);
                        CampoDemonstrativoController.CampoDemonstrativo.ListaProdutoConcorrente.Add(campoDemonstrativoProdutoConcorrenteSemAssociacao);
                    }                        
                    base.OnBackPressed();                    
                });
            }
            else
            {
                base.OnBackPressed();
            }
        }

        /// <summary>
        /// Loads the stored record by id and reports whether any compared field differs from the
        /// given entity. It returns true when no stored record is found and when any exception
        /// occurs, so an unsaved or unreadable entry always counts as changed. Nulls are replaced
        /// with -1 or "" before comparing; a null dose and a stored dose of -1 therefore compare
        /// equal.
        /// </summary>
        public static async Task<bool> AlterouRegistro(CampoDemonstrativoProdutoConcorrente CampoDemonstrativoProdutoConcorrente)
        {
            try
            {
                CampoDemonstrativoProdutoConcorrente campoDemonstrativoProdutoConcorrenteSalvo = await new CampoDemonstrativoProdutoConcorrenteBO().GetAsync(CampoDemonstrativoProdutoConcorrente.IDCampoDemonstrativoProdutoConcorrente, true);
                if (campoDemonstrativoProdutoConcorrenteSalvo == null)
                    return true;
                if (!campoDemonstrativoProdutoConcorrenteSalvo.IDRegistrante.Equals(CampoDemonstrativoProdutoConcorrente.IDRegistrante))
                    return true;
                if ((campoDemonstrativoProdutoConcorrenteSalvo.IDProduto ?? -1) != (CampoDemonstrativoProdutoConcorrente.IDProduto ?? -1))
                    return true;
                if ((campoDemonstrativoProdutoConcorrenteSalvo.Produto ?? "") != (CampoDemonstrativoProdutoConcorrente.Produto ?? ""))
                    return true;
                if ((campoDemonstrativoProdutoConcorrenteSalvo.Dose ?? -1) != (CampoDemonstrativoProdutoConcorrente.Dose ?? -1))
                    return true;
                if ((campoDemonstrativoProdutoConcorrenteSalvo.Quantidade ?? -1) != (CampoDemonstrativoProdutoConcorrente.Quantidade ?? -1))
                    return true;
                if ((campoDemonstrativoProdutoConcorrenteSalvo.NumeroAplicacao ?? -1) != (CampoDemonstrativoProdutoConcorrente.NumeroAplicacao ?? -1))
                    return true;
                if (!campoDemonstrativoProdutoConcorrenteSalvo.IDEstagio.Equals(CampoDemonstrativoProdutoConcorrente.IDEstagio))
                    return true;
                if ((campoDemonstrativoProdutoConcorrenteSalvo.Area ?? -1) != (CampoDemonstrativoProdutoConcorrente.Area ?? -1))
                    return true;
                if (!campoDemonstrativoProdutoConcorrenteSalvo.IDUnidadeDeMedida.Equals(CampoDemonstrativoProdutoConcorrente.IDUnidadeDeMedida))
                    return true;
                if ((campoDemonstrativoProdutoConcorrenteSalvo.ValorTotalPorHA ?? -1) != (CampoDemonstrativoProdutoConcorrente.ValorTotalPorHA ?? -1))
                    return true;
                if ((campoDemonstrativoProdutoConcorrenteSalvo.ValorTotal ?? -1) != (CampoDemonstrativoProdutoConcorrente.ValorTotal ?? -1))

                    return true;

                if ((campoDemonstrativoProdutoConcorrenteSalvo.Observacao ?? "") != (CampoDemonstrativoProdutoConcorrente.Observacao ?? ""))
                    return true;
                return false;
            }catch (Exception E)
            {
                string msg = E.Message;
                return true;
            }
            
        }

        /// <summary>
        /// Stored means the entity's id is not -1.
        /// </summary>
        public bool CampoDemonstrativoProdutoConcorrenteJaFoiSalvo()
        {
            return !(CampoDemonstrativoProdutoConcorrente.IDCampoDemonstrativoProdutoConcorrente == -1);
        }
        public bool ValidarCampoDemonstrativoProdutoConcorrente(CampoDemonstrativoProdutoConcorrente CampoDemonstrativoProdutoConcorrente)
        {
            return true;
        }
        /// <summary>
        /// Asks ProdutoBO for the next quantity from the current text. A typed product with no
        /// catalogue entry is passed as a new Produto whose QuantidadeFracao is 1. With neither a
        /// selection nor typed text, the product passed is null. The result is shown with 2
        /// decimals, and any exception is shown as a message.
        /// </summary>
        private void OvBT_Mais_Click(object sender, EventArgs e)
        {
            decimal mlGr = 1;
            try
            {
                Produto Produto = ProdutoSelecionado;
                if (Produto == null && !string.IsNullOrEmpty(ovTXT_Produto.Text))
                {
                    Produto = new Produto();
                    Produto.QuantidadeFracao = mlGr;
                }
                ovTXT_Quantidade.Text = new ProdutoBO().MaisQuantidade(Produto, ovTXT_Quantidade.Text.ToDecimal()).ToNumero(2);
            }
            catch (Exception E)
            {
                DCUtils.MostraMensagem(E.Message);
            }
        }

        /// <summary>
        /// Mirrors OvBT_Mais_Click, asking ProdutoBO for the previous quantity under the same
        /// product rules and formatting.
        /// </summary>
        private void OvBT_Menos_Click(object sender, EventArgs e)
        {
            decimal mlGr = 1;
            try
            {
                Produto Produto = ProdutoSelecionado;
                if (Produto == null && !string.IsNullOrEmpty(ovTXT_Produto.Text))
                {
                    Produto = new Produto();
                    Produto.QuantidadeFracao = mlGr;
                }
                ovTXT_Quantidade.Text = new ProdutoBO().MenosQuantidade(Produto, ovTXT_Quantidade.Text.ToDecimal()).ToNumero(2);
            }
            catch (Exception E)
            {
                DCUtils.MostraMensagem(E.Message);
            }
        }
        /// <summary>
        /// Request code 1 is the stage picker, whose return refreshes the stage text.
        /// </summary>
        protected override void OnActivityResult(int requestCode, [GeneratedEnum] Result resultCode, Intent data)
        {
            if (requestCode == 1)
            {
                PreencheTextEstadio();
            }
            base.OnActivityResult(requestCode, resultCode, data);
        }
        /// <summary>
        /// Multiplies dose by application count, with empty fields taken as 0. For ML or GR the
        /// product is divided by 1000 and shown with 7 decimals; for example, 500 and 2 give
        /// 1.0000000. For other units it is shown as is with 4 decimals; for example, 2 and 3 give
        /// 6.0000. It then recomputes the total, and does nothing when no unit is selected.
        /// </summary>
        private void CalculaValorTotalPorHA()
        {
            const int mlParaLitros = 1000;
            if (UnidadeDeMedidaSelecionada != null)
            {
                decimal? valorDosagem = string.IsNullOrEmpty(ovTXT_Dose.Text) ? 0 : ovTXT_Dose.Text.ToDecimal();
                decimal? valorNumeroAplicacao = string.IsNullOrEmpty(ovTXT_NumeroAplicacao.Text) ? 0 : ovTXT_NumeroAplicacao.Text.ToDecimal();

                decimal? valorTotalPorHA = 0;
                switch (UnidadeDeMedidaSelecionada.Sigla.ToUpper())
                {
                    case "ML":
                    case "GR":
                        var litroParaMl = (valorDosagem * valorNumeroAplicacao);
                        var valorCerto = litroParaMl / mlParaLitros;
                        valorTotalPorHA = valorCerto;
                        ovTXT_TotalPorHA.SetCasasDecimais(7);
                        ovTXT_TotalPorHA.Text = valorTotalPorHA.ToNumero(7);
                        break;
                    default:
                        valorTotalPorHA = (valorDosagem * valorNumeroAplicacao);
                        ovTXT_TotalPorHA.SetCasasDecimais(4);
                        ovTXT_TotalPorHA.Text = valorTotalPorHA.ToNumero(4);
                        break;
                }
                CalculaValorTotal();
            }
        }
        /// <summary>
        /// Remembers the text on focus gain. On focus loss it recomputes quantity and per-hectare
        /// value only if the text changed, so tabbing through the field without editing triggers
        /// nothing.
        /// </summary>
        private void OvTXT_Dose_FocusChange(object sender, View.FocusChangeEventArgs e)
        {
            if (e.HasFocus)
            {
                valorAtual = (sender as EditText).Text;
            }
            if (!valorAtual.Equals((sender as EditText).Text) && !e.HasFocus)
            {
                CalculaQuantidade();
                CalculaValorTotalPorHA();
            }
        }
        /// <summary>
        /// Same pattern as the dose handler. The application count feeds both the quantity and the
        /// per-hectare value.
        /// </summary>
        private void ovTXT_NumeroAplicacao_FocusChange(object sender, View.FocusChangeEventArgs e)
        {
            if (e.HasFocus)
            {
                valorAtual = (sender as EditText).Text;
            }
            if (!valorAtual.Equals((sender as EditText).Text) && !e.HasFocus)
            {
                CalculaQuantidade();
                CalculaValorTotalPorHA();
            }
        }
        /// <summary>
        /// Area only affects the quantity and the total, not the per-hectare value, so
        /// CalculaValorTotalPorHA is skipped here.
        /// </summary>
        private void ovTXT_Area_FocusChange(object sender, View.FocusChangeEventArgs e)
        {
            if (e.HasFocus)
            {
                valorAtual = (sender as EditText).Text;
            }
            if (!valorAtual.Equals((sender as EditText).Text) && !e.HasFocus)
            {
                CalculaQuantidade();
                CalculaValorTotal();
            }
        }
        private void CalculaValorTotal()
        {
            // Nothing happens while the per-hectare field is empty or no unit is selected,
            // because the unit's abbreviation is read below.
            if (!string.IsNullOrEmpty(ovTXT_TotalPorHA.Text) && UnidadeDeMedidaSelecionada != null)
            {
                // Multiplies area by the per-hectare value, with an empty area taken as 0. For
                // example, area 10 and per-hectare 1.0000000 with unit ML give 10.0000000.
                decimal? valorDosagem = string.IsNullOrEmpty(ovTXT_Area.Text) ? 0 : ovTXT_Area.Text.ToDecimal();
                decimal? valorTotalPorHA = string.IsNullOrEmpty(ovTXT_TotalPorHA.Text) ? 0 : ovTXT_TotalPorHA.Text.ToDecimal();

                decimal? valorTotal = 0;
                valorTotal = valorDosagem * valorTotalPorHA;

                switch (UnidadeDeMedidaSelecionada.Sigla.ToUpper())
                {
                    case "ML":
                    case "GR":
                        ovTXT_Total.SetCasasDecimais(7);
                        ovTXT_Total.Text = valorTotal.ToNumero(7);
                        break;
                    default:
                        ovTXT_Total.SetCasasDecimais(4);
                        ovTXT_Total.Text = valorTotal.ToNumero(4);
                        break;
                }
                // The total label shows the larger unit: ML and L become "L", GR and KG become
                // "KG". Any other abbreviation is shown upper-cased. This match is case-sensitive,
                // unlike the one above.
                switch (UnidadeDeMedidaSelecionada.Sigla)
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
        /// Only runs when the configurator computes quantity automatically. It computes area × dose
        /// × applications, with empty or unparsable fields taken as 0, and divides by 1000 for ML
        /// or GR. The result is then divided by the product's QuantidadeApresentacao (1 when no
        /// product is selected or the value is null) and rounded up. For example, area 10, dose
        /// 500, 2 applications and ML give 10; with a presentation of 4 that is 2.5, shown as 3.
        /// </summary>
        private void CalculaQuantidade()
        {
            if (CampoDemonstrativoController.ConfiguradorCampoDemonstrativo.CalcularAutomaticamenteQuantidade)
            {
                decimal area = ovTXT_Area.Text.ToDecimalOrDefault();
                decimal dose = ovTXT_Dose.Text.ToDecimalOrDefault();
                decimal apl = ovTXT_NumeroAplicacao.Text.ToDecimalOrDefault();

                decimal resultado = area * dose * apl;

                if (UnidadeDeMedidaSelecionada != null)
                {
                    if ((UnidadeDeMedidaSelecionada.Sigla.ToUpper().Equals("ML")) || (UnidadeDeMedidaSelecionada.Sigla.ToUpper().Equals("GR")))
                    {
                        resultado = (resultado / 1000);
                    }
                }
                ovTXT_Quantidade.Text = (Math.Ceiling(resultado / (ProdutoSelecionado?.QuantidadeApresentacao ?? 1)).ToString());
            }
        }
        #endregion
    }
}
