/*
 * Runs an Android form that creates, edits, finalizes, cancels or deletes an EscoamentoParceiro
 * record. The record, the configurator loaded in OnCreate and ModoVisualizacao all live on the
 * static EscoamentoParceiroController, while this activity's private fields hold the partner,
 * property, season, channel, direct-sale and end-date choices made in popups. OnCreate loads or
 * creates the record, then PreencheTela fills the screen and ControlaComponentes sets labels and
 * required flags. Menu actions and the back button go through Salvar, which first calls
 * AssociaValoresCampos to validate and copy the selections into the shared record, then calls
 * EscoamentoParceiroBO.SalvarAsync and reports the outcome through a callback. Callers set
 * clicouSalvar before calling Salvar, because that flag decides whether the full product and
 * period validation runs.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Threading.Tasks;

using Android.App;
using Android.Content;
using Android.Content.PM;
using Android.OS;
using Android.Widget;

using CRM.DAO;
using CRM.Entidades.container;
using CRM.Entidades.entidades;
using CRM.Regras.regras;


using Drarator.Commom;
using CRM.Entidades.enums;
using CRM.Regras.exception;
using com.pelnedex.crm.arquitetura.cm.geral;
using CRM.Entidades.EnumDescription;
using CRM;
using com.pelnedex.crm.services;
using com.pelnedex.crm.utils;
using com.pelnedex.crm.utils.enuns;
using Android.Views;

namespace com.pelnedex.crm.activities.escoamentoProduto
{
      /// <summary>
      /// Declaring orientation, screen size and keyboard changes means Android does not recreate
      /// the activity on rotation, so the selection fields and the shared record survive those
      /// changes.
      /// </summary>
      [Activity(Label = "EscoamentoParceiroActivity", ConfigurationChanges = ConfigChanges.Orientation | ConfigChanges.ScreenSize | ConfigChanges.KeyboardHidden)]
      public class EscoamentoParceiroActivity : CRMActivity
      {
            #region Controles

            /// <summary>
            /// Each control property calls FindViewById again on every access, so the properties
            /// only return views after SetContentView in OnCreate.
            /// </summary>
            private TableLayout ovTL_Parent
            {
                  get { return this.FindViewById<TableLayout>(Resource.Id.ovTL_Parent); }
            }

            private TextView ovLBL_Parceiro
            {
                  get { return this.FindViewById<TextView>(Resource.Id.ovLBL_Parceiro); }
            }

            private TextView ovLBL_DadosDoParceiro
            {
                  get { return this.FindViewById<TextView>(Resource.Id.ovLBL_DadosDoParceiro); }
            }

            private utils.componentes.CustomFormEditText ovTXT_DataInicio
            {
                  get { return this.FindViewById<utils.componentes.CustomFormEditText>(Resource.Id.ovTXT_DataInicio); }
            }

            /// <summary>
            /// Plain EditText, unlike its CustomFormEditText neighbours; a click on it opens the
            /// date picker in ovTXT_DataFim_Click.
            /// </summary>
            private EditText ovTXT_DataFim
            {
                  get { return this.FindViewById<EditText>(Resource.Id.ovTXT_DataFim); }
            }

            private utils.componentes.CustomFormEditText ovTXT_Parceiro
            {
                  get { return this.FindViewById<utils.componentes.CustomFormEditText>(Resource.Id.ovTXT_Parceiro); }
            }

            private utils.componentes.CustomFormEditText ovTXT_Propriedade
            {
                  get { return this.FindViewById<utils.componentes.CustomFormEditText>(Resource.Id.ovTXT_Propriedade); }
            }

            private utils.componentes.CustomFormEditText ovTXT_Safra
            {
                  get { return this.FindViewById<utils.componentes.CustomFormEditText>(Resource.Id.ovTXT_Safra); }
            }

            private utils.componentes.CustomFormEditText ovTXT_VendaDireta
            {
                  get { return this.FindViewById<utils.componentes.CustomFormEditText>(Resource.Id.ovTXT_VendaDireta); }
            }

            private utils.componentes.CustomFormEditText ovTXT_Canal
            {
                  get { return this.FindViewById<utils.componentes.CustomFormEditText>(Resource.Id.ovTXT_Canal); }
            }

            private utils.componentes.CustomFormEditText ovTXT_Codigo
            {
                  get { return this.FindViewById<utils.componentes.CustomFormEditText>(Resource.Id.ovTXT_Codigo); }
            }

            private utils.componentes.CustomFormEditText ovTXT_Status
            {
                  get { return this.FindViewById<utils.componentes.CustomFormEditText>(Resource.Id.ovTXT_Status); }
            }

            /// <summary>
            /// Its text is copied into the record's ObservacaoParceiro at the end of
            /// AssociaValoresCampos.
            /// </summary>
            private TextView ovTXT_ObservacaoParceiro
            {
                  get { return this.FindViewById<TextView>(Resource.Id.ovTXT_ObservacaoParceiro); }
            }



            #endregion Controles

            #region Variáveis Escopo

            /// <summary>
            /// Static backing field, so every instance of this activity shares one business object;
            /// the EscoamentoParceiroBO property creates it on first use.
            /// </summary>
            private static CRM.Regras.regras.EscoamentoParceiroBO _EscoamentoParceiroBO = null;

            /// <summary>
            /// Passed as Limit to every partner search, both the initial list and the typed
            /// searches in OvTXT_Parceiro_Click.
            /// </summary>
            private int LIMITE_RESULTADOS = 100;
            /// <summary>
            /// Read once from the intent in OnCreate; -1 means a new record. It is not updated
            /// after a save, and it decides whether the delete menu item is shown.
            /// </summary>
            private long IDEscoamentoParceiro = -1;
            /// <summary>
            /// Season id copied into the record by the last successful AssociaValoresCampos, or -1
            /// before that. If the user then picks another season, the next call deletes all
            /// products. Example: a save with season 5 sets it to 5; picking season 7 then gives 5
            /// != 7, so ExcluirProdutos runs.
            /// </summary>
            private long IdSafraSalva = -1;

            /// <summary>
            /// Selection fields filled by the popup handlers or by PreencheTela/InicializaSeletores
            /// for an existing record; AssociaValoresCampos copies them into the shared record.
            /// </summary>
            private CRM.Entidades.entidades.Parceiro ParceiroSelecionado;
            private CRM.Entidades.entidades.Propriedade PropriedadeSelecionado;
            private CRM.Entidades.entidades.Safra SafraSelecionada;
            private CRM.Entidades.entidades.ParceiroCanal CanalSelecionado;
            /// <summary>
            /// Starts as an empty list rather than null, so the Count check in
            /// OvTXT_VendasDiretas_Click works before any channel search has run.
            /// </summary>
            private List<CRM.Entidades.entidades.ParceiroCanal> listaCanaisDisponiveis = new List<CRM.Entidades.entidades.ParceiroCanal>();
            /// <summary>
            /// Stays at default(DateTime), which equals DateTime.MinValue, until the user confirms
            /// a date in the picker.
            /// </summary>
            private DateTime DataSelecionada;
            /// <summary>
            /// PreencheTela sets it to Sim first, and changes it to Nao only when a loaded record
            /// has VendaDireta false.
            /// </summary>
            private CRM.Entidades.enums.EscoamentoProdutoVendaDireta VendaDiretaSelecionado;
            /// <summary>
            /// True for an explicit save, finalize or save-on-back, which turns on product/period
            /// validation and the extra checks in Salvar. False for delete and for the saves done
            /// before opening the product or customer-share screens. The cancel action leaves it
            /// unchanged.
            /// </summary>
            private bool clicouSalvar = false;
            private List<CRM.Entidades.entidades.Safra> listaSafrasDisponiveis;
            private IMenu iMenu;
            /// <summary>
            /// Evaluated on each access; the string resource is passed to getNomenclaturaProdutor
            /// as the default term.
            /// </summary>
            private string nomenclaturaParceiro => MobileContext.Instance.getNomenclaturaProdutor(GetString(Resource.String.default_partner_terminology));
            /// <summary>
            /// Creates the shared business object on first access with a null constructor argument
            /// and reuses it afterwards.
            /// </summary>
            private static CRM.Regras.regras.EscoamentoParceiroBO EscoamentoParceiroBO => _EscoamentoParceiroBO ?? (_EscoamentoParceiroBO = new CRM.Regras.regras.EscoamentoParceiroBO(null));
            #endregion Variáveis Escopo

            public EscoamentoParceiroActivity() : base(Resource.String.fichacoleta, string.Empty, false, false) { }

            protected override void OnCreate(Bundle savedInstanceState)
            {
                  base.OnCreate(savedInstanceState);
                  // If FechandoActivity reports true, nothing is set up, not even the layout.
                  if (FechandoActivity())
                        return;

                  SetContentView(Resource.Layout.EscoamentoParceiroForm);
                  // The configurator must be loaded before ControlaComponentes,
                  // OnCreateOptionsMenu and Salvar, because all of them read it from the
                  // controller.
                  EscoamentoParceiroController.ConfiguradorEscoamentoDeProduto = new CRM.Regras.regras.ConfiguradorEscoamentoDeProdutoBO().GetFirst();

                  IDEscoamentoParceiro = Intent.GetLongExtra("IDEscoamentoParceiro", -1);

                  // A new record exists only in memory with id -1 until the first SalvarAsync. An
                  // existing id is loaded synchronously here and loaded again asynchronously in
                  // PreencheTela.
                  if (IDEscoamentoParceiro == -1)
                        EscoamentoParceiroController.EscoamentoParceiro = new CRM.Entidades.entidades.EscoamentoParceiro { IDEscoamentoParceiro = -1 };
                  else
                        EscoamentoParceiroController.EscoamentoParceiro = EscoamentoParceiroBO.Get(IDEscoamentoParceiro);

                  // PreencheTela is async void and runs only up to its first await here. For an
                  // existing record, the fields after GetAsync are filled after
                  // ControlaComponentes and the validation setup below, and PreencheTela rebuilds
                  // FormElements itself when it finishes.
                  PreencheTela();
                  ControlaComponentes();
                  FormElements = el.ItensMenu(ovTL_Parent, false, false, false);
                  // In view mode, validation is prepared with ModoVisualizacao true; PreencheTela
                  // and ControlaComponentes later prepare it again with false.
                  fv.PrepareValidation(FormElements, EscoamentoParceiroController.ModoVisualizacao);

                  // Handlers are attached after the initial fill, so the text set by PreencheTela
                  // does not go through them.
                  ovTXT_Parceiro.Click += OvTXT_Parceiro_Click;
                  ovTXT_Propriedade.Click += OvTXT_Propriedade_Click;
                  ovTXT_Safra.Click += OvTXT_Safra_Click;
                  ovTXT_VendaDireta.Click += OvTXT_VendasDiretas_Click;
                  ovTXT_Canal.Click += OvTXT_Canal_Click;
                  ovTXT_DataFim.Click += ovTXT_DataFim_Click;
            }

            public override void OnBackPressed()
            {
                  // With no record, or in view mode, there is nothing to save, so the screen
                  // closes without asking.
                  if (EscoamentoParceiroController.EscoamentoParceiro == null)
                  {
                        base.OnBackPressed();
                        return;
                  }

                  if (EscoamentoParceiroController.ModoVisualizacao)
                  {
                        base.OnBackPressed();
                        return;
                  }


                  // Yes saves with full validation and leaves only when the save succeeds, so a
                  // failed validation keeps the user on the form. No discards the changes.
                  abreConfirmacao(Resource.String.yes, Resource.String.msg_salvar_alteracoes, (s, a) =>
                  {
                        try
                        {
                              // Set before Salvar so this save runs the same product, period and
                              // date checks as the Save menu item.
                              clicouSalvar = true;
                              Salvar(true, false, false, (salvou) =>
                              {
                                    if (salvou)
                                          base.OnBackPressed();
                              });
                        }
                        catch (Exception e)
                        {
                              clicouSalvar = false;
                              DCUtils.MostraMensagem(e.Message);
                              base.OnBackPressed();
                        }
                  }, async (s, a) =>
                  {
                        // When the caller marked the record as new with "1" and it has since been
                        // stored (for example by opening the products screen), declining to save
                        // deletes it before leaving.
                        if (!String.IsNullOrEmpty(Intent.GetStringExtra("RegistroNovo")))
                        {
                              if (Intent.GetStringExtra("RegistroNovo") == "1" && EscoamentoParceiroController.EscoamentoParceiro.IDEscoamentoParceiro != -1)
                              {
                                    await ExcluirRegistro();
                              }
                        }

                        base.OnBackPressed();

                  });
            }
            /// <summary>
            /// Checked on each access against the menu permission for cancelling; used only for the
            /// cancel item's visibility.
            /// </summary>
            public static bool HabilitaCancelarEscoamento
            {
                  get
                  {
                        return DCItemMenuPocket.getItensMenuPermissao(DCPermissao.excluir_escoamento_parceiro);
                  }
            }

            public override bool OnCreateOptionsMenu(IMenu menu)
            {
                  if (FechandoActivity())
                        return false;
                  iMenu = menu;
                  MenuInflater.Inflate(Resource.Menu.escoamentoParceiro, menu);
                  // The customer-share item is shown unless the configurator's
                  // InformaCostumerShare is Nao.
                  bool permissaoCostumerShare = EscoamentoParceiroController.ConfiguradorEscoamentoDeProduto.InformaCostumerShare != ConfiguradorEscoamentoCostumerShare.Nao;

                  // Edit mode shows save, finalize (only while the status is Aberto) and delete
                  // (only when opened with an id). View mode shows cancel only when the record is
                  // Finalizado and the user has permission. Example: viewing a Finalizado record
                  // with permission shows cancel and products, plus customer share if configured.
                  menu.FindItem(Resource.Id.action_Salvar).SetVisible(!EscoamentoParceiroController.ModoVisualizacao);
                  menu.FindItem(Resource.Id.action_FinalizarEscoamentoParceiro).SetVisible(!EscoamentoParceiroController.ModoVisualizacao && EscoamentoParceiroController.EscoamentoParceiro.Status == EscoamentoParceitoStatus.Aberto);
                  menu.FindItem(Resource.Id.action_Excluir).SetVisible(IDEscoamentoParceiro != -1 && !EscoamentoParceiroController.ModoVisualizacao);
                  menu.FindItem(Resource.Id.action_produtos).SetVisible(true);
                  menu.FindItem(Resource.Id.action_CancelarEscoamentoParceiro).SetVisible(EscoamentoParceiroController.ModoVisualizacao && EscoamentoParceiroController.EscoamentoParceiro.Status == EscoamentoParceitoStatus.Finalizado && HabilitaCancelarEscoamento);
                  menu.FindItem(Resource.Id.action_costumerShare).SetVisible(permissaoCostumerShare);

                  return base.OnCreateOptionsMenu(menu);
            }
            /// <summary>
            /// Shows a progress dialog, deletes the record by its current id and closes the
            /// activity. On failure it shows the exception message and keeps the screen open; the
            /// dialog is dismissed in either case.
            /// </summary>
            private async Task ExcluirRegistro()
            {
                  var tpd = new utils.componentes.TransparentProgressDialog(this, Resource.Drawable.loading_countdown);
                  tpd.Show();
                  try
                  {
                        await EscoamentoParceiroBO.Excluir(EscoamentoParceiroController.EscoamentoParceiro.IDEscoamentoParceiro);
                        DCUtils.MostraMensagem(TZ.MSG_REGISTRO_REMOVIDO());
                        Finish();
                  }
                  catch (Exception e)
                  {
                        DCUtils.MostraMensagem(e.Message);
                  }
                  finally
                  {
                        tpd.Dismiss();
                  }
            }

            public override bool OnOptionsItemSelected(IMenuItem item)
            {
                  switch (item.ItemId)
                  {
                        // Each case sets clicouSalvar before calling Salvar, because Salvar and
                        // AssociaValoresCampos read it to decide which checks run.
                        case Resource.Id.action_Salvar:
                              clicouSalvar = true;
                              Salvar(true, false, false, (salvou) =>
                              {
                                    if (salvou)
                                          Finish();
                              });
                              break;
                        case Resource.Id.action_Excluir:
                              clicouSalvar = false;
                              // The delete runs only on confirmation; the empty second handler
                              // makes No just close the dialog.
                              abreConfirmacao(Resource.String.yes, Resource.String.action_Excluir_msg, async (s, e) =>
                              {
                                    await ExcluirRegistro();

                              }, (s1, e1) =>
                              {

                              });
                              break;
                        case Resource.Id.action_produtos:
                              clicouSalvar = false;
                              // Saves without the full validation so the record and its products
                              // are stored before the products screen opens; the screen opens only
                              // if that save succeeded.
                              Salvar(false, false, false, (salvou) =>
                              {
                                    if (salvou)
                                    {
                                          var intent = new Intent(this, typeof(ConsultaEscoamentoParceiroProdutoActivity));
                                          // OnActivityResult only calls the base, so nothing on
                                          // this form is reloaded when that screen returns.
                                          StartActivityForResult(intent, 0);
                                    }
                              });

                              break;
                        case Resource.Id.action_costumerShare:
                              clicouSalvar = false;
                              // Same save-then-open sequence as the products item, leading to the
                              // customer-share screen.
                              Salvar(false, false, false, (salvou) =>
                              {
                                    if (salvou)
                                    {
                                          var intent = new Intent(this, typeof(ConsultaEscoamentoParceiroCustomerShareActivity));
                                          StartActivityForResult(intent, 0);
                                    }
                              });
                              break;
                        case Resource.Id.action_FinalizarEscoamentoParceiro:
                              clicouSalvar = true;
                              // Finalizar true makes SalvarAsync finalize the record, and the
                              // finalize success message is shown.
                              Salvar(true, true, false, (salvou) =>
                              {
                                    if (salvou)
                                          Finish();
                              });
                              break;
                        case Resource.Id.action_CancelarEscoamentoParceiro:

                              // The confirmation text ends with the record's Codigo. Salvar runs
                              // with Cancelar true, and clicouSalvar keeps whatever value it had
                              // before.
                              abreConfirmacao(Resource.String.yes, $"{TZ.TXT_ESCOAMENTOPARCEIRO_CACELAR_CONFIMACAO()} {EscoamentoParceiroController.EscoamentoParceiro.Codigo}?", async (s, e) =>
                                  {
                                        Salvar(true, false, true, (salvou) =>
                                            {
                                                  if (salvou)
                                                        Finish();
                                            });
                                  }, (s1, e1) =>
                                  {

                                  });

                              break;
                        default:
                              break;
                  }
                  // The base handler is called for every item, including the ones handled above.
                  return base.OnOptionsItemSelected(item);
            }

            protected override void OnActivityResult(int requestCode, Result resultCode, Intent data)
            {
                  base.OnActivityResult(requestCode, resultCode, data);
            }
            /// <summary>
            /// Returns nothing to its caller; callers learn the outcome only through callback.
            /// Validation or mapping failure invokes callback(false) before the progress dialog is
            /// shown. An exception while saving shows its message and skips the callback, so the
            /// caller's success path (Finish or opening a screen) does not run.
            /// </summary>
            private async void Salvar(bool SalvarNoBanco = true, bool Finalizar = false, bool Cancelar = false, Action<bool> callback = null)
            {
                  if (!AssociaValoresCampos())
                  {
                        callback?.Invoke(false);
                        return;
                  }
                  var tpd = new utils.componentes.TransparentProgressDialog(this, Resource.Drawable.loading_countdown);
                  tpd.Show();

                  try
                  {
                        bool Salvou;

                        // The strict path validates customer share, the fractional quantities when
                        // the configurator enables them, and the date order, then passes true as
                        // the last SalvarAsync argument; the other path passes false and skips
                        // these checks.
                        if (clicouSalvar)
                        {
                              EscoamentoParceiroBO.ValidaCustomerShare(EscoamentoParceiroController.EscoamentoParceiro);

                              if (EscoamentoParceiroController.ConfiguradorEscoamentoDeProduto.ConsiderarQuantidadeFracao == SimNaoEnum.Sim)
                              {
                                    var escoamentoProdutoBO = new CRM.Regras.regras.EscoamentoProdutoBO();
                                    // Each product's periods are checked; the first failing
                                    // product throws, and the catch below shows its message.
                                    foreach (var escoamentoProduto in EscoamentoParceiroController.EscoamentoParceiro.Produtos)
                                    {
                                          escoamentoProdutoBO.ValidaQuantidadeFracao(escoamentoProduto.Periodos, escoamentoProduto);
                                    }
                              }

                              // Only calendar dates are compared. Start 10 March 18:00 with end 10
                              // March 08:00 passes because both dates are 10 March; end 9 March
                              // fails because 10 > 9.
                              if (EscoamentoParceiroController.EscoamentoParceiro.DataHoraTermino != null && EscoamentoParceiroController.EscoamentoParceiro.DataHoraInicio.Date > ((DateTime)EscoamentoParceiroController.EscoamentoParceiro.DataHoraTermino).Date)
                              {
                                    throw new RegraNegocioException(TZ.MSG_DATAHORAFIMDEVESERMENORQUEADATAHORAINICIO());
                              }

                              Salvou = await EscoamentoParceiroBO.SalvarAsync(EscoamentoParceiroController.EscoamentoParceiro, false, null, Finalizar, Cancelar, true);

                        }
                        else
                        {
                              Salvou = await EscoamentoParceiroBO.SalvarAsync(EscoamentoParceiroController.EscoamentoParceiro, false, null, Finalizar, Cancelar, false);
                        }

                        // Finalize takes priority over cancel, and cancel over a plain save; saves
                        // made before opening sub-screens show no success message.
                        if (Finalizar)
                              DCUtils.MostraMensagem(TZ.TXT_ESCOAMENTOPARCEIRO_FINALIZADO_SUCESSO());
                        else if (Cancelar)
                              DCUtils.MostraMensagem(TZ.MSG_ESCOAMENTOPARCEIRO_CANCELADO_SUCESSO());
                        else if (clicouSalvar)
                              DCUtils.MostraMensagem(TZ.MSG_REGISTROSALVOCOMSUCESSO());

                        // Reports the value returned by SalvarAsync, so a false result from the
                        // business layer also stops the caller's success path.
                        callback?.Invoke(Salvou);
                  }
                  catch (Exception e)
                  {
                        DCUtils.MostraMensagem(e.Message);
                  }
                  finally
                  {
                        tpd.Dismiss();
                  }
            }
            /// <summary>
            /// Validates the form, keeps products in step with the chosen season, optionally seeds
            /// products from the crop plan, and copies the selections into the shared record.
            /// Returns false, so Salvar stops, when any check fails or the copy throws.
            /// </summary>
            private bool AssociaValoresCampos()
            {
                  // Takes focus away from the field being edited before validation reads the form.
                  ovTL_Parent.RequestFocus();

                  if (!fv.Validate(FormElements))
                        return false;

                  // Skipped on the first call because IdSafraSalva is still -1. After that, a
                  // different season deletes the stored products and empties the list.
                  if ((IdSafraSalva != -1) && (IdSafraSalva != SafraSelecionada.IDSafra))
                  {
                        ExcluirProdutos();
                  }

                  if (clicouSalvar)
                  {
                        // With clicouSalvar true, an empty product list returns here, so the
                        // crop-plan seeding below only fills an empty list during the non-strict
                        // saves made before opening sub-screens.
                        if (!ValidarSeExistemProdutos(EscoamentoParceiroController.EscoamentoParceiro.Produtos))
                              return false;

                        // See ValidaValoresPeriodos: a product fails when none of its periods has
                        // a non-zero amount for the configured input mode.
                        if (!ValidaValoresPeriodos(EscoamentoParceiroController.EscoamentoParceiro.Produtos))
                              return false;
                  }

                  // Seeding needs a property, because the crop-plan lookup is keyed by partner,
                  // season and property; without a property the list stays empty.
                  if ((EscoamentoParceiroController.EscoamentoParceiro.Produtos.Count == 0) && (PropriedadeSelecionado != null))
                  {
                        PlanoSafra planoSafra = new PlanoSafraBO().GetListaPlanoSafraParaEscoamento(ParceiroSelecionado.IDParceiro, SafraSelecionada.IDSafra, PropriedadeSelecionado.IDPropriedade, true);
                        if ((planoSafra != null) && (planoSafra.ListInsumoPlanejado.Count > 0))
                        {
                              // Potential totals are copied only when customer share is enabled;
                              // .Value assumes the plan carries both totals.
                              if (EscoamentoParceiroController.ConfiguradorEscoamentoDeProduto.InformaCostumerShare != ConfiguradorEscoamentoCostumerShare.Nao)
                              {
                                    EscoamentoParceiroController.EscoamentoParceiro.Potencial = planoSafra.PotencialDeCompraTotal.Value;
                                    EscoamentoParceiroController.EscoamentoParceiro.QuantidadePotencial = planoSafra.QuantidadePotencial.Value;
                              }

                              // One product id per planned input, kept in plan order, including
                              // repeats.
                              List<long> idProdutos = new List<long>();
                              foreach (InsumoPlanejado insumoPlanejado in planoSafra.ListInsumoPlanejado)
                              {
                                    idProdutos.Add(insumoPlanejado.IDProduto);
                              }

                              //Busca todos os produtos no plano safra para cadastrar no escoamento
                              List<EscoamentoProduto> escoamentoProdutos = new EscoamentoProdutoBO().CriarEscoamentoProduto(idProdutos, SafraSelecionada.IDSafra);
                              EscoamentoParceiroController.EscoamentoParceiro.Produtos.AddRange(escoamentoProdutos);
                        }
                  }

                  if (clicouSalvar && EscoamentoParceiroController.EscoamentoParceiro.Produtos.Count == 0)
                  {
                        DCUtils.MostraMensagem(GetString(Resource.String.erro_msg_NenhumaProdutoInserido));
                        return false;
                  }

                  // Every product without periods gets the period list returned for the selected
                  // season. Products that already have periods keep them.
                  if (EscoamentoParceiroController.EscoamentoParceiro.Produtos.Any(x => x.Periodos.Count == 0))
                  {
                        List<EscoamentoProdutoPeriodo> escoamentoProdutoPeriodos = new CRM.Regras.regras.EscoamentoProdutoPeriodoBO().GetListEscoamentoProdutoPeriodo(SafraSelecionada.IDSafra);

                        foreach (var record in EscoamentoParceiroController.EscoamentoParceiro.Produtos.Where(x => x.Periodos.Count == 0))
                        {
                              record.Periodos.AddRange(escoamentoProdutoPeriodos);
                        }
                  }

                  // The selections are copied only after every check above has passed, so a failed
                  // check leaves the shared record's header fields as they were.
                  try
                  {
                        //Parte de cima da tela
                        EscoamentoParceiroController.EscoamentoParceiro.IDParceiro = ParceiroSelecionado.IDParceiro;

                        EscoamentoParceiroController.EscoamentoParceiro.ParceiroEntidade = ParceiroSelecionado;

                        // Property is optional; when none is selected, the record keeps whatever
                        // property it already had.
                        if (PropriedadeSelecionado != null)
                        {
                              EscoamentoParceiroController.EscoamentoParceiro.IDPropriedade = PropriedadeSelecionado.IDPropriedade;
                              EscoamentoParceiroController.EscoamentoParceiro.PropriedadeEntidade = PropriedadeSelecionado;
                        }

                        EscoamentoParceiroController.EscoamentoParceiro.IDSafra = SafraSelecionada.IDSafra;

                        EscoamentoParceiroController.EscoamentoParceiro.SafraEntidade = SafraSelecionada;

                        // Null when no channel is chosen, which is the case for direct sales
                        // because selecting Sim clears CanalSelecionado.
                        EscoamentoParceiroController.EscoamentoParceiro.IDParceiroCanal = CanalSelecionado?.IDParceiroCanal;

                        EscoamentoParceiroController.EscoamentoParceiro.ParceiroCanalEntidade = CanalSelecionado != null ? CanalSelecionado : null;

                        EscoamentoParceiroController.EscoamentoParceiro.VendaDireta = VendaDiretaSelecionado == EscoamentoProdutoVendaDireta.Sim ? true : false;

                        // DateTime.MinValue means no end date was picked in this session, so the
                        // record keeps the end date it already holds rather than a minimum date.
                        EscoamentoParceiroController.EscoamentoParceiro.DataHoraTermino = DataSelecionada == DateTime.MinValue ? EscoamentoParceiroController.EscoamentoParceiro.DataHoraTermino : DataSelecionada;

                        //Parte de baixo da tela
                        IdSafraSalva = SafraSelecionada.IDSafra;

                        EscoamentoParceiroController.EscoamentoParceiro.ObservacaoParceiro = ovTXT_ObservacaoParceiro.Text;

                        return true;
                  }
                  catch (Exception e)
                  {
                        // The message is only kept in a local variable; the caller sees only
                        // false.
                        string teste = e.Message;
                        return false;
                  }
            }

            private bool ValidarSeExistemProdutos(List<EscoamentoProduto> produtos)
            {
                  // Shows the no-products message and returns false for both a null and an empty
                  // list.
                  if (produtos == null || produtos.Count == 0)
                  {
                        DroidUtils.MostraMensagem(GetString(Resource.String.erro_msg_NenhumaProdutoInserido));
                        return false;
                  }
                  return true;
            }

            /// <summary>
            /// Checks each product by the configurator's FormaDeLancamento. A product whose period
            /// list is empty also fails, because All over no elements is true. Values not listed in
            /// the switch pass.
            /// </summary>
            private bool ValidaValoresPeriodos(List<EscoamentoProduto> listProdutos)
            {
                  var formaDeLancamento = EscoamentoParceiroController.ConfiguradorEscoamentoDeProduto.FormaDeLancamento;

                  switch (formaDeLancamento)
                  {
                        case ConfiguradorEscoamentoFormaDeLancamento.Quantidade:
                              foreach (var record in listProdutos)
                              {
                                    // Quantity mode: quantities [0, 0] with values [50, 0] fail
                                    // here, but the same periods would pass in value mode.
                                    if (record.Periodos.All(x => x.Quantidade == 0))
                                    {
                                          DroidUtils.MostraMensagem(GetString(Resource.String.atencao_msg_EscoamentoProdutoTodasQuantidadesZeradas));
                                          return false;
                                    }
                              }
                              break;
                        case ConfiguradorEscoamentoFormaDeLancamento.Valor:
                              foreach (var record in listProdutos)
                              {
                                    if (record.Periodos.All(x => x.Valor == 0))
                                    {
                                          DroidUtils.MostraMensagem(GetString(Resource.String.atencao_msg_EscoamentoProdutoTodasQuantidadesZeradas));
                                          return false;
                                    }
                              }
                              break;
                        case ConfiguradorEscoamentoFormaDeLancamento.Ambos:
                              foreach (var record in listProdutos)
                              {
                                    // In this mode a product fails only when every period has both
                                    // value and quantity at zero; one non-zero field in any period
                                    // is enough to pass.
                                    if (record.Periodos.All(x => x.Valor == 0 && x.Quantidade == 0))
                                    {
                                          DroidUtils.MostraMensagem(GetString(Resource.String.atencao_msg_EscoamentoProdutoTodasQuantidadesZeradas));
                                          return false;
                                    }
                              }
                              break;
                        case ConfiguradorEscoamentoFormaDeLancamento.QuantidadeOuValor:
                              foreach (var record in listProdutos)
                              {
                                    // Uses the same test as Ambos: any single non-zero quantity or
                                    // value in any period satisfies the product.
                                    if (record.Periodos.All(x => x.Valor == 0 && x.Quantidade == 0))
                                    {
                                          DroidUtils.MostraMensagem(GetString(Resource.String.atencao_msg_EscoamentoProdutoTodasQuantidadesZeradas));
                                          return false;
                                    }
                              }
                              break;

                  }
                  return true;
            }
            /// <summary>
            /// Deletes each product of the shared record through EscoamentoProdutoBO by its id,
            /// then empties the in-memory list so AssociaValoresCampos can reseed it for the new
            /// season.
            /// </summary>
            private static void ExcluirProdutos()
            {
                  //Limpando a lista de produtos
                  var escoamentoProdutoBO = new CRM.Regras.regras.EscoamentoProdutoBO();
                  foreach (var escoamentoProduto in EscoamentoParceiroController.EscoamentoParceiro.Produtos)
                  {
                        escoamentoProdutoBO.Excluir(escoamentoProduto.IDEscoamentoProduto);
                  }

                  EscoamentoParceiroController.EscoamentoParceiro.Produtos.Clear();

            }
            /// <summary>
            /// Async void called from OnCreate without awaiting, so the parts after each await land
            /// later. Any exception is caught at the end and the screen stays partly filled.
            /// </summary>
            private async void PreencheTela()
            {
                  try
                  {
                        //Parte de cima da tela
                        ovTXT_DataInicio.Text = EscoamentoParceiroController.EscoamentoParceiro.DataHoraInicio == DateTime.MinValue ? Contexto.Instance.DataHoraAtual.ToString() : Convert.ToString(EscoamentoParceiroController.EscoamentoParceiro.DataHoraInicio);
                        // The end date is shown only when it has a value whose date is not
                        // MinValue; otherwise the field keeps its layout text.
                        if (EscoamentoParceiroController.EscoamentoParceiro.DataHoraTermino.HasValue)
                              ovTXT_DataFim.Text = EscoamentoParceiroController.EscoamentoParceiro.DataHoraTermino.Value.Date == DateTime.MinValue ? string.Empty : Convert.ToString(EscoamentoParceiroController.EscoamentoParceiro.DataHoraTermino);
                        // Defaults to direct sale, so the channel starts disabled and not
                        // required; a loaded record may change this below.
                        VendaDiretaSelecionado = EscoamentoProdutoVendaDireta.Sim;
                        ovTXT_VendaDireta.Text = EscoamentoProdutoVendaDireta.Sim.GetEnumDescription();
                        ovTXT_Canal.Enabled = false;
                        ovTXT_Canal.attr_isRequired = false;
                        //Parte de baixo da tela
                        if (EscoamentoParceiroController.EscoamentoParceiro.IDEscoamentoParceiro != -1)
                        {
                              // The record is fetched again asynchronously and replaces the one
                              // loaded in OnCreate. If nothing is found, a message is shown and
                              // the status, notes and validation setup below are skipped.
                              EscoamentoParceiroController.EscoamentoParceiro = await EscoamentoParceiroBO.GetAsync(EscoamentoParceiroController.EscoamentoParceiro.IDEscoamentoParceiro);
                              if (EscoamentoParceiroController.EscoamentoParceiro == null)
                              {
                                    DCUtils.MostraMensagem(GetString(Resource.String.erro_msg_CodigoInexistente));
                                    return;
                              }

                              ovTXT_Parceiro.Text = EscoamentoParceiroController.EscoamentoParceiro.ParceiroEntidade?.nome;
                              // Partner, property and season are locked for an existing record,
                              // since its products were created for that season.
                              ovTXT_Parceiro.Enabled = false;
                              ParceiroSelecionado = EscoamentoParceiroController.EscoamentoParceiro.ParceiroEntidade;
                              ovTXT_Propriedade.Text = EscoamentoParceiroController.EscoamentoParceiro.PropriedadeEntidade?.descricao;
                              ovTXT_Propriedade.Enabled = false;
                              PropriedadeSelecionado = EscoamentoParceiroController.EscoamentoParceiro.PropriedadeEntidade;
                              ovTXT_Safra.Text = EscoamentoParceiroController.EscoamentoParceiro.SafraEntidade.Descricao;
                              ovTXT_Safra.Enabled = false;
                              SafraSelecionada = EscoamentoParceiroController.EscoamentoParceiro.SafraEntidade;

                              if (EscoamentoParceiroController.EscoamentoParceiro.ParceiroCanalEntidade != null)
                              {
                                    ovTXT_Canal.Text = EscoamentoParceiroController.EscoamentoParceiro.ParceiroCanalEntidade.Descricao;
                                    CanalSelecionado = EscoamentoParceiroController.EscoamentoParceiro.ParceiroCanalEntidade;
                              }

                              // The text here is a fixed literal, while the new-record path and
                              // the selector use the enum description.
                              ovTXT_VendaDireta.Text = EscoamentoParceiroController.EscoamentoParceiro.VendaDireta ? "Sim" : "Não";
                              // Not direct sale: the direct-sale choice and the channel stay
                              // editable. The channel's required flag stays false until the user
                              // picks Nao again in the selector.
                              if (EscoamentoParceiroController.EscoamentoParceiro.VendaDireta == false)
                              {
                                    VendaDiretaSelecionado = EscoamentoProdutoVendaDireta.Nao;
                                    ovTXT_VendaDireta.Enabled = true;
                                    ovTXT_Canal.Enabled = true;
                              }
                              else
                              {
                                    VendaDiretaSelecionado = EscoamentoProdutoVendaDireta.Sim;
                                    ovTXT_Canal.Enabled = false;
                                    ovTXT_Canal.attr_isRequired = false;
                              }

                              // The end date is locked for an existing record; ovTXT_DataFim_Click
                              // is still attached but the field is disabled.
                              ovTXT_DataFim.Enabled = false;
                              ovTXT_Codigo.Text = EscoamentoParceiroController.EscoamentoParceiro.Codigo.ToString();
                              // Also async void, so the property entity is replaced after this
                              // method continues.
                              InicializaSeletores(EscoamentoParceiroController.EscoamentoParceiro);
                        }
                        else
                        {
                              try
                              {
                                    // Failure to get the next code only shows a message; the rest
                                    // of the screen is still filled.
                                    ovTXT_Codigo.Text = (await EscoamentoParceiroBO.GetNextCodigoEscoamentoParceiro()).ToString();
                              }
                              catch (Exception e)
                              {
                                    DCUtils.MostraMensagem(e.Message);
                              }

                              listaSafrasDisponiveis = await new SafraBO().GetListPorGrupoEmpresarialAsync();
                              // With exactly one season it is preselected; with zero or several,
                              // the user must pick one.
                              if (listaSafrasDisponiveis.Count == 1)
                              {
                                    SafraSelecionada = listaSafrasDisponiveis[0];
                                    ovTXT_Safra.Text = SafraSelecionada.Descricao;
                              }
                        }
                        ovTXT_Status.Text = EscoamentoParceiroController.EscoamentoParceiro.Status.GetEnumDescription();
                        ovTXT_ObservacaoParceiro.Text = EscoamentoParceiroController.EscoamentoParceiro.ObservacaoParceiro;

                        // Rebuilt because this method changed the Enabled and required flags after
                        // OnCreate collected the form elements.
                        FormElements = el.ItensMenu(ovTL_Parent, false, false, false);
                        fv.PrepareValidation(FormElements, false, true);
                  }
                  catch (Exception e)
                  {
                        string message = e.Message;
                  }
            }

            private void ControlaComponentes()
            {
                  // The label uses the configured partner term, falling back to the default
                  // resource string.
                  ovLBL_Parceiro.Text = nomenclaturaParceiro;

                  // Property is required only when the configurator says Obrigatorio; every other
                  // setting makes it optional.
                  if (EscoamentoParceiroController.ConfiguradorEscoamentoDeProduto.InformaPropriedade == ConfiguradorEscoamentoPropriedade.Obrigatorio)
                        ovTXT_Propriedade.attr_isRequired = true;
                  else
                        ovTXT_Propriedade.attr_isRequired = false;

                  // Rebuilt so the validator picks up the property's required flag set just above.
                  FormElements = el.ItensMenu(ovTL_Parent, false, false, false);
                  fv.PrepareValidation(FormElements, false, true);
            }
            /// <summary>
            /// Restores the selection fields from a loaded record. The property is fetched again by
            /// id for the partner (-1 when there is none), and FirstOrDefault leaves it null if
            /// nothing comes back.
            /// </summary>
            private async void InicializaSeletores(EscoamentoParceiro EscoamentoParceiro)
            {
                  ParceiroSelecionado = EscoamentoParceiro.ParceiroEntidade;

                  if ((EscoamentoParceiro.IDPropriedade.HasValue))
                  {
                        var listaPropriedades = await new PropriedadeBO().GetListPorParceiroAsync(ParceiroSelecionado?.IDParceiro ?? -1, EscoamentoParceiro.IDPropriedade, true, true, false, true);
                        PropriedadeSelecionado = listaPropriedades.FirstOrDefault();
                  }

                  SafraSelecionada = EscoamentoParceiro.SafraEntidade;
                  CanalSelecionado = EscoamentoParceiro.ParceiroCanalEntidade;
            }

            #region Events handlers - Botoes seletores

            /// <summary>
            /// The first list is limited to the selected partner, or -1 with no partner. Typed
            /// searches build new parameters without IDParceiro, so they are not limited to that
            /// partner.
            /// </summary>
            private async void OvTXT_Canal_Click(object sender, EventArgs e)
            {
                  ContainerBuscaParceiroCanal parametrosBusca = new ContainerBuscaParceiroCanal
                  {
                        IDFilial = Contexto.Instance.IDFilial,
                        IDUsuario = Contexto.Instance.IDUsuario,
                        IDParceiro = ParceiroSelecionado?.IDParceiro ?? -1
                  };
                  // Also stored in listaCanaisDisponiveis, which OvTXT_VendasDiretas_Click checks
                  // to warn that no channels are available.
                  listaCanaisDisponiveis = await DroidUtils.EditText<ParceiroCanal>(() => new ParceiroCanalBO().BuscaParceiroCanal(parametrosBusca).ReturnListParceiroCanal, sender);

                  this.abreSeletorPopupLimitado(GetString(Resource.String.canal), listaCanaisDisponiveis, sender, (s1, e1) =>
                      {
                            CanalSelecionado = e1.Parent.GetItemAtPosition(e1.Position).Cast<ParceiroCanal>();
                            ((EditText)sender).Text = CanalSelecionado.Descricao;
                      },
                       descricao =>
                       {
                           
                             parametrosBusca = new ContainerBuscaParceiroCanal
                             {
                                   IDFilial = Contexto.Instance.IDFilial,
                                   IDUsuario = Contexto.Instance.IDUsuario,
                             };
                             return new ParceiroCanalBO().BuscaParceiroCanal(parametrosBusca).ReturnListParceiroCanal;
                       }, null, (ev, ar) =>
                       {
                             // Clearing the popup resets only the selected channel; the text is
                             // left to the selector.
                             CanalSelecionado = null;
                       }
                  );
            }
            private void ovTXT_DataFim_Click(object sender, EventArgs e)
            {
                  // Starts the picker on the date in the field, or on the current date when the
                  // text does not parse.
                  DateTime data = ((TextView)sender).Text.ParseDateTime() ?? Contexto.Instance.DataHoraAtual;

                  DatePickerDialog dataPicker = new DatePickerDialog(this, (picker, arg) =>
                  {
                        data = arg.Date;
                  }, data.Year, data.Month - 1, data.Day);
                  dataPicker.SetButton(GetString(Resource.String.yes), (s1, s2) =>
                  {
                        // The date is read from the picker at confirm time, and only the date part
                        // is shown in the field.
                        DataSelecionada = dataPicker.DatePicker.DateTime;
                        ((TextView)sender).Text = DataSelecionada.Date.ToShortDateString();
                  });
                  // The negative button clears only the text; DataSelecionada keeps any earlier
                  // pick, which AssociaValoresCampos still copies into the record.
                  dataPicker.SetButton2(GetString(Resource.String.no), (s1, s2) =>
                  {
                        (sender as TextView).Text = "";
                  });

                  dataPicker.Show();


            }

            private async void OvTXT_VendasDiretas_Click(object sender, EventArgs e)
            {
                  // The choices are built from the EscoamentoProdutoVendaDireta enum values.
                  List<EnumValues> tipos = await DroidUtils.EditText(() => CRM.ObjectExtensions.ToList<CRM.Entidades.enums.EscoamentoProdutoVendaDireta>(typeof(CRM.Entidades.enums.EscoamentoProdutoVendaDireta)), sender);

                  this.abreSeletorPopup<DBNull>(this.GetString(Resource.String.tipo_venda_direta), tipos, sender, (s1, e1) =>
                      {
                            VendaDiretaSelecionado = (EscoamentoProdutoVendaDireta)e1.Parent.GetItemAtPosition(e1.Position).Cast<CRM.Entidades.EnumDescription.EnumValues>().ID;
                            ((EditText)sender).Text = VendaDiretaSelecionado.GetEnumDescription();
                            // The channel is editable only for Nao. Sim clears the channel text
                            // and selection and makes it optional; Nao makes it required.
                            ovTXT_Canal.Enabled = VendaDiretaSelecionado == EscoamentoProdutoVendaDireta.Nao ? true : false;

                            if (VendaDiretaSelecionado == EscoamentoProdutoVendaDireta.Sim)
                            {
                                  ovTXT_Canal.Text = string.Empty;
                                  ovTXT_Canal.attr_isRequired = false;
                                  CanalSelecionado = null;
                            }
                            else
                            {
                                  ovTXT_Canal.attr_isRequired = true;

                                  // The warning is shown only while the partner is still editable
                                  // (a new record) and no channels were loaded for it.
                                  if (listaCanaisDisponiveis.Count == 0 && ovTXT_Parceiro.Enabled)
                                        DCUtils.MostraMensagem(GetString(Resource.String.canal_indisponivel_msg));
                            }

                            // Rebuilt so validation follows the channel's new required flag.
                            FormElements = el.ItensMenu(ovTL_Parent, false, false, false);
                            fv.PrepareValidation(FormElements, false, true);


                      },
                      () => DBNull.Value);
            }

            private async void OvTXT_Propriedade_Click(object sender, EventArgs e)
            {
                  // The list is loaded for the selected partner, or for -1 when no partner is
                  // chosen.
                  List<Propriedade> list = await DroidUtils.EditText(async () => await new PropriedadeBO().GetListPorParceiroAsync(ParceiroSelecionado?.IDParceiro ?? -1, null, true, true, false, true), sender);
                  await this.abreSeletorPopupLimitadoAsync(GetString(Resource.String.propriedade), list,
                  sender,
                   async (s1, e1) =>
                   {
                         PropriedadeSelecionado = e1.Parent.GetItemAtPosition(e1.Position).Cast<Propriedade>();
                         ((EditText)sender).Text = PropriedadeSelecionado.descricao;

                         // After a pick, the property is fetched again by id, and the reloaded
                         // entity replaces the one from the list; FirstOrDefault gives null if
                         // nothing is returned.
                         var listaPropriedades = await new PropriedadeBO().GetListPorParceiroAsync(ParceiroSelecionado?.IDParceiro ?? -1, PropriedadeSelecionado.IDPropriedade, true, true, false, true);
                         PropriedadeSelecionado = listaPropriedades.FirstOrDefault();
                   }, async descricao =>
                   {
                         // Typed searches reload the partner's full list and filter it here by
                         // DescricaoLocal, ignoring case through ToUpper. Example: typing "faz"
                         // matches "Fazenda Sul".
                         var retorno = new PropriedadeBO().GetListPorParceiro(ParceiroSelecionado?.IDParceiro ?? -1, null, true, true, false, true)
                        .Where(p => p.DescricaoLocal.ToUpper().Contains(descricao.ToUpper())).ToList();
                         return retorno;
                   }
                   , null,
                   async (s1, e1) =>
                   {
                         ((EditText)sender).Text = string.Empty;
                         PropriedadeSelecionado = null;
                   });
            }

            /// <summary>
            /// The first list has up to LIMITE_RESULTADOS partners from the current branch, user
            /// and business group; typed searches add IlikeNomeParceiro under the same limit.
            /// </summary>
            private async void OvTXT_Parceiro_Click(object sender, EventArgs e)
            {
                  ContainerBuscaParceiro parametrosBusca = new ContainerBuscaParceiro
                  {
                        IDFilial = Contexto.Instance.IDFilial,
                        IDUsuario = Contexto.Instance.IDUsuario,
                        IDGrupoEmpresarial = Contexto.Instance.IDGrupoEmpresarial,
                        Limit = LIMITE_RESULTADOS
                  };
                  var listParceiro = await DroidUtils.EditText<Parceiro>(() => new BuscaParceiroBO().BuscaParceiro(parametrosBusca).ReturnListParceiro, sender);

                  this.abreSeletorPopupLimitado(MobileContext.Instance.getNomenclaturaProdutor(GetString(Resource.String.default_partner_terminology)), listParceiro, sender,
                      async (s1, e1) =>
                      {
                            ParceiroSelecionado = e1.Parent.GetItemAtPosition(e1.Position).Cast<Parceiro>();
                            ((EditText)sender).Text = ParceiroSelecionado.nome;
                          // Property and channel belong to the previous partner, so both are
                          // cleared when another partner is picked.
                          ovTXT_Propriedade.Text = string.Empty;
                            PropriedadeSelecionado = null;
                          ovTXT_Canal.Text = string.Empty;
                            CanalSelecionado = null;

                            ContainerBuscaParceiroCanal parametrosBuscaCanal = new ContainerBuscaParceiroCanal
                            {
                                  IDFilial = Contexto.Instance.IDFilial,
                                  IDUsuario = Contexto.Instance.IDUsuario,
                                  IDParceiro = ParceiroSelecionado.IDParceiro != -1 ? ParceiroSelecionado.IDParceiro : -1
                            };
                            // Channels are loaded at once so the direct-sale selector can warn
                            // when the partner has none.
                            listaCanaisDisponiveis = new ParceiroCanalBO().BuscaParceiroCanal(parametrosBuscaCanal).ReturnListParceiroCanal;

                            // Warns here only if direct sale is already Nao; otherwise the warning
                            // comes when Nao is chosen.
                            if (listaCanaisDisponiveis.Count == 0 && VendaDiretaSelecionado == EscoamentoProdutoVendaDireta.Nao)
                                  DCUtils.MostraMensagem(GetString(Resource.String.canal_indisponivel_msg));
                      }, descricao =>
                      {
                            parametrosBusca = new ContainerBuscaParceiro
                            {
                                  IDFilial = Contexto.Instance.IDFilial,
                                  IDUsuario = Contexto.Instance.IDUsuario,
                                  IDGrupoEmpresarial = Contexto.Instance.IDGrupoEmpresarial,
                                  IlikeNomeParceiro = descricao,
                                  Limit = LIMITE_RESULTADOS
                            };
                            return new BuscaParceiroBO().BuscaParceiro(parametrosBusca).ReturnListParceiro;
                      }, null, (ev, ar) =>
                      {
                            ParceiroSelecionado = null;
                          ovTXT_Parceiro.Text = "";
                      }
                   );
            }
            private async void OvTXT_Safra_Click(object sender, EventArgs e)
            {
                  var listSafras = await DroidUtils.EditText(async () => await new SafraBO().GetListPorGrupoEmpresarialAsync(), sender);
                  listaSafrasDisponiveis = listSafras;
                  abreSeletorPopupLimitado(GetString(Resource.String.safra), listaSafrasDisponiveis, sender,
                      (s1, e1) =>
                      {
                            // A season different from the saved one makes the next
                            // AssociaValoresCampos delete the record's products.
                            SafraSelecionada = e1.Parent.GetItemAtPosition(e1.Position).Cast<Safra>();
                            ((EditText)sender).Text = SafraSelecionada.Descricao;

                            // Validation is rebuilt after the pick so the season field is
                            // validated with its new value.
                            FormElements = el.ItensMenu(ovTL_Parent, false, false, false);
                            fv.PrepareValidation(FormElements, false, true);
                      }, descricao =>
                      {
                            var safra = new CRM.Regras.regras.SafraBO();
                            // Typed searches are passed to GetListPorGrupoEmpresarial as the
                            // description filter.
                            return safra.GetListPorGrupoEmpresarial(descricao);
                      },
                      null, (ev, ar) =>
                      {
                            // Clearing leaves SafraSelecionada null, so form validation has to
                            // reject the empty field before AssociaValoresCampos reads IDSafra.
                            SafraSelecionada = null;
                          ovTXT_Safra.Text = "";
                      }
                   );
            }


            #endregion Events handlers - Botoes seletores
      }
}
