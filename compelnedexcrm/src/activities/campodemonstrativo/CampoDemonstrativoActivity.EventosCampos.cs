/*
 * Sets up the options menu and handles the form's field events: list pickers, date dialogs, a
 * numeric clear-on-delete key handler and focus-change checks. Nearly every handler reads
 * CampoDemonstrativoController.CampoDemonstrativo and ConfiguradorCampoDemonstrativo, which decide
 * which menu items show, which fields may be cleared, what picker titles read and whether an area
 * justification is required. Picked values are kept in the activity's selection fields
 * (SafraSelecionada, PotencialniveltecnologicoSelecionado, UnidadeMedidaSelecionada) and echoed
 * into the matching EditText. The potential-level picker depends on SafraSelecionada, so a season
 * must be chosen first, and changing the season clears the level and can reset the product list.
 * The focus handlers share valorAtual, and the date dialogs share SeletorAberto.
 */
namespace com.pelnedex.crm.activities.campodemonstrativo
{
    #region Using Directives

    #region Default Using
    using System;
    using System.Collections;
    using System.Collections.Generic;
    using System.Linq;
    using Android.App;
    using Android.Content;
    using Android.Content.PM;
    using Android.OS;
    using Android.Views;
    using Android.Widget;
    using global::com.pelnedex.crm.utils;
    using global::com.pelnedex.crm.utils.componentes;
    #endregion

    using CRM.Entidades;
    using CRM.Entidades.entidades;
    using CRM.DAO;
    using CRM.Regras.regras;
    using Java.Lang;
    using CRM.Entidades.enums;

    #endregion

    public partial class CampoDemonstrativoActivity : CRMActivity
    {
        #region Métodos

        /// <summary>
        /// Shows or hides each menu item from the record's read-only flag, whether
        /// IDCampoDemonstrativo is -1, and configurator options, then renames three items from the
        /// configurator's nomenclature list. Because every call goes through iMenu?., nothing
        /// happens while the menu has not been created yet.
        /// </summary>
        private void CarregaMenu()
        {
            // Every visibility rule below dereferences both objects, so the method stops early
            // when either is missing.
            if (CampoDemonstrativoController.CampoDemonstrativo == null || CampoDemonstrativoController.ConfiguradorCampoDemonstrativo == null)
            {
                return;
            }

            // The season item stays visible on a read-only record if closing-mandatory fields are
            // still editable or the record's situation allows editing.
            iMenu?.FindItem(Resource.Id.R_Menu_Safra).SetVisible(!CampoDemonstrativoController.CampoDemonstrativo.SomenteLeitura || ExisteCamposObrigatorioFechamentoEditaveis || CampoDemonstrativoController.EditarCampoDemonstrativoPorSituacao);
            // Close, save, remove and finish share one rule: the record must be editable and
            // IDCampoDemonstrativo must not be -1.
            iMenu?.FindItem(Resource.Id.R_Menu_Fechar).SetVisible(!CampoDemonstrativoController.CampoDemonstrativo.SomenteLeitura && IDCampoDemonstrativo != -1);
            iMenu?.FindItem(Resource.Id.R_Menu_Salvar).SetVisible(!CampoDemonstrativoController.CampoDemonstrativo.SomenteLeitura && IDCampoDemonstrativo != -1);
            iMenu?.FindItem(Resource.Id.RMenu_Remover).SetVisible(!CampoDemonstrativoController.CampoDemonstrativo.SomenteLeitura && IDCampoDemonstrativo != -1);
            iMenu?.FindItem(Resource.Id.R_Menu_TH_Produto).SetVisible(true);
            // The competitor item is hidden only when the configurator's
            // InformarProdutoEConcorrente is Concorrente_OBS.
            iMenu?.FindItem(Resource.Id.R_Menu_TH_Concorrente).SetVisible(CampoDemonstrativoController.ConfiguradorCampoDemonstrativo.InformarProdutoEConcorrente != InformarProdutoEConcorrenteEnum.Concorrente_OBS);
            iMenu?.FindItem(Resource.Id.R_Menu_Imagens).SetVisible(CampoDemonstrativoController.ConfiguradorCampoDemonstrativo.InsercaoImagens);
            iMenu?.FindItem(Resource.Id.R_Menu_BotaoFinalizar).SetVisible(!CampoDemonstrativoController.CampoDemonstrativo.SomenteLeitura && IDCampoDemonstrativo != -1);
            iMenu?.FindItem(Resource.Id.R_Menu_ConsultarPDFIntegrado).SetVisible(IDCampoDemonstrativo != -1);
            iMenu?.FindItem(Resource.Id.R_Menu_ConsultarPDFDesatualizado).SetVisible(IDCampoDemonstrativo != -1);

            // The configurator is known to be non-null here, so the -1 fallback id is not reached
            // from this path.
            var configuradorCampoDemonstrativoNomenclatura = new ConfiguradorCampoDemonstrativoNomenclaturaBO()
                .GetListPorConfigurador(CampoDemonstrativoController.ConfiguradorCampoDemonstrativo?.IDConfiguradorCampoDemonstrativo ?? -1);

            // With no nomenclature entries, the items keep their default titles.
            if (configuradorCampoDemonstrativoNomenclatura is null || configuradorCampoDemonstrativoNomenclatura.Count <= 0)
            {
                return;
            }

            // Each block renames an item only when an entry with that Nomenclatura exists. If
            // there are duplicates, the first matching entry's DescricaoNomenclatura wins.
            if (configuradorCampoDemonstrativoNomenclatura.Any(x => x.Nomenclatura == CRM.Entidades.enums.CampoDemonstrativoNomenclatura.ProdutoConcorrente))
            {
                var title = configuradorCampoDemonstrativoNomenclatura.Any(x => x.Nomenclatura == CRM.Entidades.enums.CampoDemonstrativoNomenclatura.ProdutoConcorrente)
                             ? configuradorCampoDemonstrativoNomenclatura
                               .Where(x => x.Nomenclatura == CRM.Entidades.enums.CampoDemonstrativoNomenclatura.ProdutoConcorrente)
                               .First()
                               .DescricaoNomenclatura
                             : Drarator.Commom.TZ.TXT_APROVACAO_PRODUTOSCONCORRENTES();

                iMenu?.FindItem(Resource.Id.R_Menu_TH_Concorrente)
                     .SetTitle(title);
            }

            if (configuradorCampoDemonstrativoNomenclatura.Any(x => x.Nomenclatura == CRM.Entidades.enums.CampoDemonstrativoNomenclatura.Produto))
            {
                var title = configuradorCampoDemonstrativoNomenclatura.Any(x => x.Nomenclatura == CRM.Entidades.enums.CampoDemonstrativoNomenclatura.Produto)
                             ? configuradorCampoDemonstrativoNomenclatura.Where(x => x.Nomenclatura == CRM.Entidades.enums.CampoDemonstrativoNomenclatura.Produto).First().DescricaoNomenclatura
                             : Drarator.Commom.TZ.TXT_PRODUTO();

                iMenu?.FindItem(Resource.Id.R_Menu_TH_Produto)
                     .SetTitle(title);
            }

            if (configuradorCampoDemonstrativoNomenclatura.Any(x => x.Nomenclatura == CRM.Entidades.enums.CampoDemonstrativoNomenclatura.CampoDemonstrativoBotaoFinalizar))
            {
                var title = configuradorCampoDemonstrativoNomenclatura.Any(x => x.Nomenclatura == CRM.Entidades.enums.CampoDemonstrativoNomenclatura.CampoDemonstrativoBotaoFinalizar)
                           ? configuradorCampoDemonstrativoNomenclatura.Where(x => x.Nomenclatura == CRM.Entidades.enums.CampoDemonstrativoNomenclatura.CampoDemonstrativoBotaoFinalizar).First().DescricaoNomenclatura
                           : Drarator.Commom.TZ.TXT_CAMPODEMONSTRATIVO_BOTAOFINALIZAR();

                iMenu?.FindItem(Resource.Id.R_Menu_BotaoFinalizar)
                     .SetTitle(title);
            }
        }

        /// <summary>
        /// Fills the season, potential-level and unit selections from the ids stored on the current
        /// record and writes the season and level names into their fields. The three lookups run
        /// one after another, each awaited.
        /// </summary>
        private async void ValidarCamposObrigatorios()
        {
            // Each lookup has its own try, so one that throws does not stop the next. A failed
            // lookup leaves that selection field with whatever value it already had.
            try
            {
                SafraSelecionada = await new SafraBO().GetAsync(CampoDemonstrativoController.CampoDemonstrativo.Safra) as Safra;
            }
            catch
            {
            }

            // When the season lookup yields nothing, an empty string is shown rather than a stale
            // name.
            ovTXT_Safra.Text = SafraSelecionada != null ? SafraSelecionada.Nome : "";

            try
            {
                PotencialniveltecnologicoSelecionado = await new PotencialniveltecnologicoBO().GetAsync(CampoDemonstrativoController.CampoDemonstrativo.Potencialniveltecnologico) as Potencialniveltecnologico;
            }
            catch
            {
            }

            ovTXT_PotencialNivelTecnologico.Text = PotencialniveltecnologicoSelecionado != null ? PotencialniveltecnologicoSelecionado.Nome : "";

            try
            {
                // Only the selection is set for the unit; no text field is written here.
                UnidadeMedidaSelecionada = await new UnidadeDeMedidaBO().GetAsync(CampoDemonstrativoController.CampoDemonstrativo.UnidadeDeMedida) as UnidadeDeMedida;
            }
            catch
            {
            }
        }

        /// <summary>
        /// Opens the unit-of-measure picker over all units. A chosen item is stored in
        /// UnidadeMedidaSelecionada and its Descricao is shown in the clicked field.
        /// </summary>
        private async void ovTXT_UnidadeMedida_Click(object sender, EventArgs e)
        {
            var listaUM = await new UnidadeDeMedidaBO().GetAllAsync() as List<UnidadeDeMedida>;
            // The clear action stays null, so no clearing is offered, when there is no
            // configurator or the unit field is mandatory.
            EventHandler<DialogClickEventArgs>? cancelDialog = null;
            if (CampoDemonstrativoController.ConfiguradorCampoDemonstrativo != null &&
                CampoDemonstrativoController.ConfiguradorCampoDemonstrativo.CampoAdicionalUnidadeMedida.Obrigatoriedade != ConfiguradorCampoDemonstrativoObrigatoriedade.Obrigatorio)
            {
                cancelDialog = delegate
                {
                    // Clearing resets both the selection and the visible text, so later reads of
                    // UnidadeMedidaSelecionada match the empty field.
                    UnidadeMedidaSelecionada = null;
                    ((EditText)sender).Text = "";
                };
            }

            // With no configurator the default title is used.
            abreSeletorPopupLimitado(
                !string.IsNullOrEmpty(CampoDemonstrativoController.ConfiguradorCampoDemonstrativo?.CampoAdicionalUnidadeMedida.NomenclaturaCampo) ?
                    CampoDemonstrativoController.ConfiguradorCampoDemonstrativo.CampoAdicionalUnidadeMedida.NomenclaturaCampo
                    : Drarator.Commom.TZ.MENU_UNIDADE_DE_MEDIDA()
                    , listaUM
                    , (View)sender
                , new EventHandler<AdapterView.ItemClickEventArgs>(async (s1, e1) =>
                {
                    // The item is read back from the picker's adapter by position, which keeps it
                    // right even when the list shown is a filtered one.
                    UnidadeMedidaSelecionada = e1.Parent.GetItemAtPosition(e1.Position).Cast<UnidadeDeMedida>();
                    ((EditText)sender).Text = UnidadeMedidaSelecionada.Descricao;
                })
                , descricao => new UnidadeDeMedidaBO().GetAll().Where(s => s.Descricao.ToUpper().Contains(descricao.ToUpper())).ToList()
                , eventoLimpar: cancelDialog
                );
        }

        /// <summary>
        /// Lets a numeric field that holds zero be emptied with a single Delete press instead of
        /// deleting one character at a time.
        /// </summary>
        private async void CamposNumericosQuePermitemLimpar_KeyPressed(object sender, View.KeyEventArgs e)
        {
            // By default the key passes through, so normal editing keeps working.
            e.Handled = false;
            // ToDecimal returns a nullable value. For text "0,00" it gives 0, the field is emptied
            // and the key is consumed. For empty text it gives null, null == 0 is false, and
            // Delete behaves normally.
            if (((EditText)sender).Text.ToDecimal() == 0 && e.KeyCode == Keycode.Del && e.Event.Action == KeyEventActions.Down)
            {
                ((EditText)sender).Text = "";
                e.Handled = true;
            }
        }

        /// <summary>
        /// Offers the CampoDemonstrativoResultadoFinal enum values as a picker list and writes the
        /// chosen Nome into the clicked field. No selection field is stored.
        /// </summary>
        private async void ovTXT_ResultadoFinal_Click(object sender, EventArgs e)
        {
            List<EntidadeGenerica> LstUnidadesDeMedida =
                ((IEnumerable<EntidadeGenerica>)DCUtils.GetListEnum<CampoDemonstrativoResultadoFinal>(true)).ToList();

            // Sorting by Nome puts the list in alphabetical order, so list positions no longer
            // follow enum order. The click handler therefore matches by ID.
            LstUnidadesDeMedida.Sort((a1, a2) => a1.Nome.CompareTo(a2.Nome));
            EventHandler<DialogClickEventArgs>? cancelDialog = null;
            if (CampoDemonstrativoController.ConfiguradorCampoDemonstrativo != null &&
                CampoDemonstrativoController.ConfiguradorCampoDemonstrativo.CampoAdicionalResultadoFinal.Obrigatoriedade != ConfiguradorCampoDemonstrativoObrigatoriedade.Obrigatorio)
            {
                // Clearing is offered only when a configurator exists and the final-result field
                // is not mandatory.
                cancelDialog = delegate
                {
                    ((EditText)sender).Text = "";
                };
            }
            abreSeletorPopupLimitado(
                    !string.IsNullOrEmpty(CampoDemonstrativoController.ConfiguradorCampoDemonstrativo?.CampoAdicionalResultadoFinal.NomenclaturaCampo) ?
                        CampoDemonstrativoController.ConfiguradorCampoDemonstrativo.CampoAdicionalResultadoFinal.NomenclaturaCampo
                        : Drarator.Commom.TZ.MENU_UNIDADE_DE_MEDIDA()
                        , LstUnidadesDeMedida
                        , (View)sender
                        , new EventHandler<AdapterView.ItemClickEventArgs>(async (s1, e1) =>
                        {
                            // e1.Id is matched against EntidadeGenerica.ID rather than the
                            // position, because the sorted or filtered list order differs from the
                            // ids.
                            var TipoSelecionado = LstUnidadesDeMedida.FirstOrDefault(x => x.ID == long.Parse(e1.Id.ToString()));

                            ((EditText)sender).Text = TipoSelecionado.Nome;
                        })
                        , descricao =>
                        {
                            // The filter rebuilds the enum list on each search, so filtered
                            // results come back in enum order, not sorted.
                            return ((IEnumerable<EntidadeGenerica>)DCUtils.GetListEnum<CampoDemonstrativoResultadoFinal>(true)).
                            Where(x => x.Nome.ToUpper().Contains(descricao.ToUpper())).ToList();
                        }
                        , cancelDialog: cancelDialog
                        );
        }

        /// <summary>
        /// Opens a date dialog for the planting date, seeded from the field's current text. If the
        /// text does not parse, the dialog starts from Contexto.Instance.DataHoraAtual.
        /// </summary>
        private void ovTXT_DataPlantio_Click(object sender, EventArgs e)
        {
            var data = (sender as EditText).Text.ParseDateTime() ?? Contexto.Instance.DataHoraAtual;

            DatePickerDialog datePicker = new DatePickerDialog(
                this,
                delegate (object picker, DatePickerDialog.DateSetEventArgs arg)
                {
                    data = arg.Date;
                },
                data.Year, data.Month - 1, data.Day);
            // OK writes the picker's current date as a short date string into the field,
            // independent of the local data variable.
            datePicker.SetButton(GetString(Resource.String.Alert_Btn_Ok), delegate
            {
                ((EditText)sender).Text = datePicker.DatePicker.DateTime.ToShortDateString();
            });
            // A Cancel button that empties the field exists only when a configurator is present
            // and the date is not mandatory. Otherwise the dialog has no clear option.
            if (CampoDemonstrativoController.ConfiguradorCampoDemonstrativo != null && CampoDemonstrativoController.ConfiguradorCampoDemonstrativo.CampoAdicionalDataPlantio.Obrigatoriedade != ConfiguradorCampoDemonstrativoObrigatoriedade.Obrigatorio)
            {
                datePicker.SetButton2(GetString(Resource.String.Alert_Btn_Cancel), delegate
                {
                    ((EditText)sender).Text = "";
                });
            }
            // The handler is attached before Show so that closing the dialog in any way frees
            // SeletorAberto for the next click.
            datePicker.DismissEvent += delegate
            {
                SeletorAberto = false;
            };
            // SeletorAberto prevents a second dialog from stacking on quick repeated taps. The
            // same flag guards the other date fields, so only one date dialog can be open at a
            // time.
            if (!SeletorAberto)
            {
                SeletorAberto = true;
                datePicker.Show();
            }
        }

        /// <summary>
        /// Same flow as the planting date, but for the harvest date, using
        /// CampoAdicionalDataColheita to decide whether clearing is allowed.
        /// </summary>
        private void ovTXT_DataColheita_Click(object sender, EventArgs e)
        {
            var data = (sender as EditText).Text.ParseDateTime() ?? Contexto.Instance.DataHoraAtual;

            DatePickerDialog datePicker = new DatePickerDialog(
                this,
                delegate (object picker, DatePickerDialog.DateSetEventArgs arg)
                {
                    data = arg.Date;
                },
                data.Year, data.Month - 1, data.Day);
            datePicker.SetButton(GetString(Resource.String.Alert_Btn_Ok), delegate
            {
                ((EditText)sender).Text = datePicker.DatePicker.DateTime.ToShortDateString();
            });

            if (CampoDemonstrativoController.ConfiguradorCampoDemonstrativo != null && CampoDemonstrativoController.ConfiguradorCampoDemonstrativo.CampoAdicionalDataColheita.Obrigatoriedade != ConfiguradorCampoDemonstrativoObrigatoriedade.Obrigatorio)
            {
                datePicker.SetButton2(GetString(Resource.String.Alert_Btn_Cancel), delegate
                {
                    ((EditText)sender).Text = "";
                });
            }
            datePicker.DismissEvent += delegate
            {
                SeletorAberto = false;
            };
            // Shares the SeletorAberto guard with the other date dialogs.
            if (!SeletorAberto)
            {
                SeletorAberto = true;
                datePicker.Show();
            }
        }

        /// <summary>
        /// Same flow for the treatment start date, with CampoAdicionalDataInicioTratamento deciding
        /// whether the Cancel-to-clear button appears.
        /// </summary>
        private void ovTXT_DataInicioTratamento_Click(object sender, EventArgs e)
        {
            var data = (sender as EditText).Text.ParseDateTime() ?? Contexto.Instance.DataHoraAtual;

            DatePickerDialog datePicker = new DatePickerDialog(
                this,
                delegate (object picker, DatePickerDialog.DateSetEventArgs arg)
                {
                    data = arg.Date;
                },
                data.Year, data.Month - 1, data.Day);
            datePicker.SetButton(GetString(Resource.String.Alert_Btn_Ok), delegate
            {
                ((EditText)sender).Text = datePicker.DatePicker.DateTime.ToShortDateString();
            });
            if (CampoDemonstrativoController.ConfiguradorCampoDemonstrativo != null && CampoDemonstrativoController.ConfiguradorCampoDemonstrativo.CampoAdicionalDataInicioTratamento.Obrigatoriedade != ConfiguradorCampoDemonstrativoObrigatoriedade.Obrigatorio)
            {
                datePicker.SetButton2(GetString(Resource.String.Alert_Btn_Cancel), delegate
                {
                    ((EditText)sender).Text = "";
                });
            }
            datePicker.DismissEvent += delegate
            {
                SeletorAberto = false;
            };
            if (!SeletorAberto)
            {
                SeletorAberto = true;
                datePicker.Show();
            }
        }

        /// <summary>
        /// On leaving the area field with changed text, shows the justification row and makes it
        /// required when the area exceeds the configurator's AreaMaxima, and hides it otherwise.
        /// With an AreaMaxima of 10, a value of 12 shows the row, and 10 hides it because the
        /// comparison is strictly greater.
        /// </summary>
        private void OvTXT_AreaCampoDemonstrativo_FocusChange(object sender, View.FocusChangeEventArgs e)
        {
            // valorAtual is shared with the season and cultivar handlers. This works because a
            // field gains focus before it loses it, so the saved text always belongs to the field
            // being left.
            if (e.HasFocus)
            {
                //Guarda texto antes de alterar
                valorAtual = ((TextView)(EditText)sender).Text;
            }
            else
            {
                //Verifica se valor foi alterado
                if (!valorAtual.Equals(((TextView)(EditText)sender).Text))
                {
                    // The check runs only when the configurator enables JustificativaDaArea.
                    // Otherwise the row is left as it is.
                    if (CampoDemonstrativoController.ConfiguradorCampoDemonstrativo != null && CampoDemonstrativoController.ConfiguradorCampoDemonstrativo.JustificativaDaArea)
                    {
                        var AreaMaxima = CampoDemonstrativoController.ConfiguradorCampoDemonstrativo.AreaMaxima;
                        if (((EditText)sender).Text.ToDecimal().Value > AreaMaxima)
                        {
                            ovTR_JustificativaAreaCampoDemonstrativo.Visibility = ViewStates.Visible;
                            ovTXT_JustificativaAreaCampoDemonstrativo.attr_isRequired = true;
                            // Both branches recompute FormElements and call PrepareValidation
                            // after changing attr_isRequired, so the new required flag is picked
                            // up. The flag must be set before this step.
                            FormElements = el.ItensMenu(ovTL_Parent, false, false, false);
                            fv.PrepareValidation(FormElements, false, true);
                        }
                        else
                        {
                            ovTR_JustificativaAreaCampoDemonstrativo.Visibility = ViewStates.Gone;
                            ovTXT_JustificativaAreaCampoDemonstrativo.attr_isRequired = false;
                            FormElements = el.ItensMenu(ovTL_Parent, false, false, false);
                            fv.PrepareValidation(FormElements, false, true);
                        }
                    }
                }
            }
        }
        /// <summary>
        /// Calls VerificarCultivar when the season text changed on leaving the field. On every
        /// focus change, gained or lost, it also clears the potential level and may reset the
        /// product list.
        /// </summary>
        private void OvTXT_Safra_FocusChange(object sender, View.FocusChangeEventArgs e)
        {
            if (e.HasFocus)
            {
                //Guarda texto antes de alterar
                valorAtual = ((TextView)(EditText)sender).Text;
            }
            else
            {
                //Verifica se valor foi alterado
                if (!valorAtual.Equals(((TextView)(EditText)sender).Text))
                {
                    VerificarCultivar(sender, e);
                }
            }

            // The potential-level list is loaded per season, so any previously chosen level is
            // dropped whenever this handler fires.
            PotencialniveltecnologicoSelecionado = null;
            ovTXT_PotencialNivelTecnologico.Text = string.Empty;

            // The product list is reset only when the configurator links input packages to the
            // technology level, meaning any value other than SemPreenchimento.
            if (CampoDemonstrativoController.ConfiguradorCampoDemonstrativo != null &&
                CampoDemonstrativoController.ConfiguradorCampoDemonstrativo.PacoteInsumosNivelTecnologico
                != CRM.Entidades.enums.ConfiguradorCampoDemonstrativoPacoteInsumosNivelTecnologicoEnum.SemPreenchimento)
            {
                CampoDemonstrativoController.CampoDemonstrativo.ListaProduto = new List<CampoDemonstrativoProduto>();
            }
        }

        /// <summary>
        /// Opens the potential-level picker for the selected season. If no season is chosen yet, it
        /// shows a "fill in the field" message naming the season instead.
        /// </summary>
        private async void OvTXT_PotencialNivelTecnologico_Click(object sender, System.EventArgs e)
        {
            if (SafraSelecionada != null)
            {
                // The list is fetched with the season's IDSafra, falling back to -1, and an empty
                // second argument.
                var lst = await DroidUtils.EditText<List<Potencialniveltecnologico>>(
                    async () => await new PotencialniveltecnologicoBO().GetListPorSafraParaCampoDemonstrativoAsync(SafraSelecionada?.IDSafra ?? -1, "")
                    , sender
                    , true);

                abreSeletorPopupLimitado(
                    GetString(Resource.String.Menu_Lab_NivelTecnologico)
                    , lst
                    , (View)sender
                    , ovTXT_PotencialNivelTecnologico_ItemClick
                    , descricao =>
                    {
                        // The search reloads the season's list synchronously and keeps names
                        // containing the typed text, ignoring case.
                        return new PotencialniveltecnologicoBO()
                        .GetListPorSafraParaCampoDemonstrativo(SafraSelecionada?.IDSafra ?? -1, "")
                        .Where(c => c.Nome.ToUpper().Contains(descricao.ToUpper())).ToList();
                    }
                    , eventoLimpar: delegate
                    {
                        // Clearing the level also empties the product list, the same reset a
                        // season change performs.
                        PotencialniveltecnologicoSelecionado = null;
                        ovTXT_PotencialNivelTecnologico.Text = null;
                        CampoDemonstrativoController.CampoDemonstrativo.ListaProduto = new List<CampoDemonstrativoProduto>();
                    }
                    );
            }
            else
            {
                // The message joins the fill-in prompt with the season label so the user knows
                // which field blocks this one.
                global::com.pelnedex.crm.arquitetura.cm.geral.DCUtils.MostraMensagem(string.Empty, Drarator.Commom.TZ.MSG_PREENCHAOCAMPO() + " " + Drarator.Commom.TZ.MENU_SAFRA(), global::com.pelnedex.crm.arquitetura.cm.geral.DCMessagePosition.bottom);
            }
        }

        /// <summary>
        /// Uses the same valorAtual save-and-compare pattern as the season field, and calls
        /// VerificarCultivar only when the cultivar text actually changed on leaving the field.
        /// </summary>
        private void OvTXT_Cultivar_FocusChange(object sender, View.FocusChangeEventArgs e)
        {
            if (e.HasFocus)
            {
                //Guarda texto antes de alterar
                valorAtual = ((TextView)(EditText)sender).Text;
            }
            else
            {
                //Verifica se valor foi alterado
                if (!valorAtual.Equals(((TextView)(EditText)sender).Text))
                {
                    VerificarCultivar(sender, e);
                }
            }
        }

        #endregion
    }
}
