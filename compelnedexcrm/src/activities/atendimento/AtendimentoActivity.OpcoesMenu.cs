/*
 * Handles the attendance screen's options-menu choices, using the enabled state of the save item
 * as a gate for every item handled here. Most items follow one pipeline:
 * `fv.Validate(FormElements)` checks the form, `AssociaValoresCampos` copies the field values, and
 * optional guards run (`ValidarQuantidadeAtendimentosAberto`, the shared `obrigatorio` tuple from
 * `RegraAtendimento.ExistemDadosObrigatorios`). Then a child screen is started with request code
 * 0, often inside a `SalvarAntecipado` callback. Other branches sync, save, delete after a
 * confirmation dialog, request a credit token or generate an order. The branches share state:
 * `idAtendimento`, `parceiroSelecionado`, `RegraAtendimento.atendimento` and the `obrigatorio`
 * field.
 */
using System;
using Android.App;
using Android.Content;
using Android.Views;
using com.pelnedex.crm.activities.agenda;
using com.pelnedex.crm.activities.assinaturaatendimento;
using com.pelnedex.crm.activities.colheita;
using com.pelnedex.crm.activities.consultas;
using com.pelnedex.crm.activities.controlesanitario;
using com.pelnedex.crm.activities.insumoaplicado;
using com.pelnedex.crm.activities.leite;
using com.pelnedex.crm.activities.local;
using com.pelnedex.crm.activities.oportunidade;
using com.pelnedex.crm.activities.pedido;
using com.pelnedex.crm.activities.pedidovenda;
using com.pelnedex.crm.activities.planodecultivo;
using com.pelnedex.crm.activities.planoinsumos;
using com.pelnedex.crm.activities.planosafra;
using com.pelnedex.crm.activities.plantio;
using com.pelnedex.crm.activities.preplantio;
using com.pelnedex.crm.activities.questionario;
using com.pelnedex.crm.activities.rebanholeiteiro;
using com.pelnedex.crm.activities.recomendacao;
using com.pelnedex.crm.activities.sincronizacao.solicitacao;
using com.pelnedex.crm.activities.vistoria;
using com.pelnedex.crm.arquitetura.cm.geral;
using com.pelnedex.crm.arquitetura.regras.atendimento;
using com.pelnedex.crm.com.pelnedex.crm.activities.consultas;
using global::com.pelnedex.crm.activities.pedidomultiselecao;
using com.pelnedex.crm.com.pelnedex.crm.activities.pulverizacao;
using com.pelnedex.crm.utils;
using com.pelnedex.crm.activities.credito;
using com.pelnedex.crm.activities.ocorrenciaidentificada;

namespace com.pelnedex.crm.activities.atendimento
{
    public partial class AtendimentoActivity : CRMActivity
    {
        #region Methods

        /// <summary>
        /// Dispatches one menu item by its id. Apart from the producer-missing branch, which
        /// returns false, every path ends by returning the base implementation's result for the
        /// same item, whether or not a branch handled it.
        /// </summary>
        public override bool OnOptionsItemSelected(IMenuItem item)
        {
            // Reads the enabled state of the save item in the `menu` field. This requires `menu`
            // to hold the options menu and to contain `menu_salvar`: `FindItem` returns null for
            // an absent id, and reading `IsEnabled` on null would throw.
            var sincIcon = menu.FindItem(Resource.Id.menu_salvar).IsEnabled;

            // While the save item is disabled, no item is handled here, including delete, credit
            // and order generation; control goes straight to the base call at the end.
            if (sincIcon)
            {
                // Each `break` in the cases below, even one nested in an `if`, `try` or braced
                // block, leaves the whole switch and continues at the base call.
                switch (item.ItemId)
                {
                    // Sync runs with no form validation and no other guard.
                    case Resource.Id.menu_sincronizacao:
                        AtualizaPontoAtendimento();
                        break;

                    // Save also runs unguarded here; any validation is left to `Salvar` itself.
                    case Resource.Id.menu_salvar:
                        Salvar();
                        break;

                    // Delete works only on an attendance that already has an id. When
                    // `idAtendimento` is null, the case does nothing and falls through to the base
                    // call.
                    case Resource.Id.menu_excluir:
                        // A null `idAtendimento` means there is no stored record to delete.
                        if (idAtendimento.HasValue)
                        {
                            try
                            {
                                // `ValidaExclusao` returns a pair: `Item1` says whether deletion
                                // is allowed, and `Item2` holds the message to show when it is
                                // not.
                                var exclusao = RegraAtendimento.ValidaExclusao();

                                // When deletion is refused, the reason is shown and the `break`
                                // leaves the switch, so no confirmation dialog opens.
                                if (!exclusao.Item1)
                                {
                                    DCUtils.MostraMensagem(string.Empty, exclusao.Item2, DCMessagePosition.Bottom);
                                    break;
                                }

                                // Shows a confirmation built from the delete icon and message. The
                                // first callback runs on confirm and the second, which does
                                // nothing, on cancel. The lambda runs later, after this outer
                                // `try` has finished, so it needs its own `try`/`catch`; the outer
                                // handler cannot catch its exceptions.
                                abreConfirmacao(ref builder, Resource.Drawable.ic_Action_del, Resource.String.lb_confirm_del, (s1, e1) =>
                                {
                                    try
                                    {
                                        // If `Excluir` reports failure, the screen stays open with
                                        // its state untouched and nothing further happens.
                                        if (!RegraAtendimento.Excluir()) return;
                                        // After a successful delete, the linked agenda entry, if
                                        // there is one, is set back to pending through
                                        // `agendaDAO`.
                                        if (idAgenda.HasValue) agendaDAO.updateStatusAgendaPendente(idAgenda.Value);
                                        // Clears the id before finishing, so nothing on this
                                        // instance still refers to the deleted record. `Result.Ok`
                                        // tells the caller a change was made.
                                        idAtendimento = null;
                                        SetResult(Result.Ok);
                                        Finish();
                                    }
                                    catch (Exception ex)
                                    {
                                        // Errors raised after confirmation are reported via
                                        // `EnviaInsights`, logged with a fixed tag, and shown with
                                        // the exception message prefixed by "ex.Message: ".
                                        DCUtils.EnviaInsights(ex); Log("CATCH| OnOptionsItemSelected() Excluir");
                                        DCUtils.MostraMensagem(String.Empty, "ex.Message: " + ex.Message, DCMessagePosition.Bottom);
                                    }
                                }, (s1, e1) => { return; }, false
                                );


                            }
                            catch (Exception ex)
                            {
                                // Catches failures from `ValidaExclusao` or while opening the
                                // dialog. The raw exception message is shown without a prefix.
                                DCUtils.EnviaInsights(ex);
                                DCUtils.MostraMensagem(String.Empty, ex.Message, DCMessagePosition.Bottom);
                            }
                        }
                        break;

                    // Opens a financial summary for the selected partner after the form validates.
                    case Resource.Id.menu_abrir_consulta:
                        // Form validation comes first. `AssociaValoresCampos` only copies values
                        // once the fields are known to be valid.
                        if (fv.Validate(FormElements))
                        {
                            AssociaValoresCampos();

                            Intent intent;
                            // Only a configuration value of exactly "0" picks the simplified
                            // screen. Any other result, including an empty string or null, opens
                            // `ResumoFinanceiroActivity`.
                            if (GetConfiguracaoResumoFinanceiro() == "0")
                                intent = new Intent(this, typeof(ResumoFinanceiroSimplificadoActivity));
                            else
                                intent = new Intent(this, typeof(ResumoFinanceiroActivity));

                            // The partner id is sent as a string under "idParceiro". Every screen
                            // opened in this method gets its ids as strings, except the
                            // multi-selection order screen.
                            intent.PutExtra("idParceiro", (parceiroSelecionado.idParceiro).ToString());
                            StartActivityForResult(intent, 0);
                        }
                        break;

                    // Unlike the other screens, this one checks only that the producer text box is
                    // non-empty, not the full form.
                    case Resource.Id.menu_area_produtor:
                        // An empty producer field shows a validation message. The partner label in
                        // it comes from `MobileContext` under the key "Parceiro".
                        if (string.IsNullOrEmpty(ovTXT_Produtor.Text))
                        {
                            DCUtils.MostraMensagem(String.Empty,
                                                   string.Format(GetString(Resource.String.msg_validacao_produtorNaoSelecionado), MobileContext.Instance.getNomenclaturaProdutor("Parceiro"))
                                                   , DCMessagePosition.Bottom);

                            // Returns false directly, skipping the base call; this is the only
                            // branch that does so.
                            return false;
                        }
                        else
                        {
                            // Opens the business-area lookup for the selected partner with no
                            // early save.
                            var intent = new Intent(this, typeof(ConsultaAreaNegocio_Atendimento_Activity));
                            intent.PutExtra("idParceiro", (parceiroSelecionado.idParceiro).ToString());
                            StartActivityForResult(intent, 0);
                        }

                        break;

                    // Producer details follow the usual pattern of validate, lock, copy values,
                    // open, but without `SalvarAntecipado`, so nothing is saved first.
                    case Resource.Id.menu_detalhes_produtor:
                        if (fv.Validate(FormElements))
                        {
                            // Disables the city and producer inputs in one chained assignment, so
                            // the partner cannot be edited while child screens work with it. Focus
                            // moves to the parent layout so neither disabled field keeps it.
                            ovTXT_Cidade.Enabled = ovTXT_Produtor.Enabled = false;
                            // Without moving focus, the disabled field that had focus would still
                            // be the focused view.
                            ovTL_Parent.RequestFocus();

                            AssociaValoresCampos();
                            var intent = new Intent(this, typeof(DetalhesProdutorActivity));
                            intent.PutExtra("idParceiro", (parceiroSelecionado.idParceiro).ToString());
                            StartActivityForResult(intent, 0);
                        }

                        break;

                    // This id comes from a button resource rather than a `menu_` item, but it is
                    // dispatched here the same way: validate, lock fields, copy values, open the
                    // crop-plan lookup with the partner id.
                    case Resource.Id.atendimento_btn_planoSafraTel:
                        if (fv.Validate(FormElements))
                        {
                            ovTXT_Cidade.Enabled = ovTXT_Produtor.Enabled = false;
                            ovTL_Parent.RequestFocus();

                            AssociaValoresCampos();
                            var intent = new Intent(this, typeof(ConsultaPlanoSafraActivity));
                            intent.PutExtra("idParceiro", (parceiroSelecionado.idParceiro).ToString());
                            StartActivityForResult(intent, 0);
                        }
                        break;

                    // Opens the partner's locations after validation, without an early save.
                    case Resource.Id.menu_locais_parceiro:
                        if (fv.Validate(FormElements))
                        {
                            ovTXT_Cidade.Enabled = ovTXT_Produtor.Enabled = false;
                            ovTL_Parent.RequestFocus();

                            AssociaValoresCampos();
                            var intent = new Intent(this, typeof(ConsultaLocalActivity));
                            intent.PutExtra("idParceiro", (parceiroSelecionado.idParceiro).ToString());
                            StartActivityForResult(intent, 0);
                        }
                        break;

                    // Delegates to `ChamaItemServico` with argument 0 and no validation in this
                    // method.
                    case Resource.Id.menu_item_servico:
                        ChamaItemServico(0);
                        break;

                    // Questionnaires get the partner id, the attendance id and the attendance
                    // start date.
                    case Resource.Id.menu_questionarios:
                        if (fv.Validate(FormElements))
                        {
                            ovTXT_Cidade.Enabled = ovTXT_Produtor.Enabled = false;
                            ovTL_Parent.RequestFocus();

                            AssociaValoresCampos();
                            var intent = new Intent(this, typeof(ConsultaQuestionarioActivity));
                            intent.PutExtra("idParceiro", (parceiroSelecionado.idParceiro).ToString());
                            // `GetValueOrDefault` sends "0" when the attendance has no id yet,
                            // since this branch does not save first.
                            intent.PutExtra("idAtendimento", idAtendimento.GetValueOrDefault().ToString());

                            // The date goes through `ToString()` with the current culture's
                            // default format. The receiving screen has to parse it with the same
                            // format.
                            intent.PutExtra("dataAtendimento", RegraAtendimento.atendimento.dataInicio.ToString());

                            StartActivityForResult(intent, 0);
                        }
                        break;

                    // Crop plans need a stored attendance, so the navigation is wrapped in
                    // `SalvarAntecipado`.
                    case Resource.Id.menu_planos_cultivo:
                        if (fv.Validate(FormElements))
                        {
                            ovTXT_Cidade.Enabled = ovTXT_Produtor.Enabled = false;
                            ovTL_Parent.RequestFocus();

                            AssociaValoresCampos();

                            // The lambda is only a callback: the intent is built, and
                            // `idAtendimento` read, only when `SalvarAntecipado` invokes it. That
                            // is after the save has had the chance to assign an id.
                            SalvarAntecipado(() =>
                            {
                                var intent = new Intent(this, typeof(ConsultaPlanoCultivoActivity));
                                intent.PutExtra("idParceiro", (parceiroSelecionado.idParceiro).ToString());
                                intent.PutExtra("idAtendimento", idAtendimento.GetValueOrDefault().ToString());
                                StartActivityForResult(intent, 0);
                            });
                        }
                        break;

                    // From here on, several branches add `ValidarQuantidadeAtendimentosAberto` as
                    // a second guard.
                    case Resource.Id.menu_plantio:
                        // `&&` short-circuits, so the open-attendance check only runs when the
                        // form is valid.
                        if (fv.Validate(FormElements) && ValidarQuantidadeAtendimentosAberto())
                        {
                            AssociaValoresCampos();

                            // Here the fields are locked inside the callback, so they stay
                            // editable if `SalvarAntecipado` never invokes it. The colheita branch
                            // below locks them before saving.
                            SalvarAntecipado(() =>
                            {
                                ovTXT_Cidade.Enabled = ovTXT_Produtor.Enabled = false;
                                ovTL_Parent.RequestFocus();

                                var intent = new Intent(this, typeof(ConsultaPlantioActivity));
                                this.StartActivityForResult(intent, 0);
                            });
                        }
                        break;

                    // Harvest locks the fields before the early save, then passes both the partner
                    // id and the attendance id.
                    case Resource.Id.menu_colheita:
                        if (fv.Validate(FormElements) && ValidarQuantidadeAtendimentosAberto())
                        {
                            ovTXT_Cidade.Enabled = ovTXT_Produtor.Enabled = false;
                            ovTL_Parent.RequestFocus();

                            AssociaValoresCampos();
                            SalvarAntecipado(() =>
                            {
                                var intent = new Intent(this, typeof(ConsultaColheitaActivity));
                                intent.PutExtra("idParceiro", (parceiroSelecionado.idParceiro).ToString());
                                intent.PutExtra("idAtendimento", idAtendimento.GetValueOrDefault().ToString());
                                StartActivityForResult(intent, 0);
                            });
                        }
                        break;

                    // Recommendations add the mandatory-data check before the early save.
                    case Resource.Id.menu_recomendacao:
                        if (fv.Validate(FormElements) && ValidarQuantidadeAtendimentosAberto())
                        {
                            ovTXT_Cidade.Enabled = ovTXT_Produtor.Enabled = false;
                            ovTL_Parent.RequestFocus();


                            AssociaValoresCampos();
                            // `obrigatorio` is refreshed only when the attendance object exists,
                            // its `idAtendimento` is not zero and its `idViagem` is not equal to
                            // the boxed 0. Otherwise the check below reads the field as it already
                            // stands.
                            if (RegraAtendimento.atendimento != null
                                && !Decimal.Equals(RegraAtendimento.atendimento.idAtendimento, Decimal.Zero)
                                && !object.Equals(RegraAtendimento.atendimento.idViagem, 0))
                            {
                                // `ExistemDadosObrigatorios` returns a pair: `Item1` true means
                                // required data blocks going on, and `Item2` is the message to
                                // show.
                                obrigatorio = RegraAtendimento.ExistemDadosObrigatorios(RegraAtendimento.atendimento.idAtendimento, RegraAtendimento.atendimento.idViagem);
                            }


                            // A blocking result shows its message and leaves the switch, so no
                            // save is attempted and no screen opens.
                            if (obrigatorio.Item1)
                            {
                                DCUtils.MostraMensagem(String.Empty, obrigatorio.Item2, DCMessagePosition.Bottom);
                                break;
                            }


                            // Only after every guard passes is the attendance saved early and the
                            // recommendation lookup opened with both ids.
                            SalvarAntecipado(() =>
                            {
                                ovTXT_Cidade.Enabled = ovTXT_Produtor.Enabled = false;
                                ovTL_Parent.RequestFocus();

                                var intent = new Intent(this, typeof(ConsultaRecomendacaoActivity));
                                intent.PutExtra("idParceiro", (parceiroSelecionado.idParceiro).ToString());
                                intent.PutExtra("idAtendimento", idAtendimento.GetValueOrDefault().ToString());
                                StartActivityForResult(intent, 0);
                            });
                        }
                        break;
                    // Applied inputs use both guards but open directly, with no early save and no
                    // mandatory-data check. If the attendance has no id yet, "0" is sent.
                    case Resource.Id.menu_insumo_aplicado:
                        if (fv.Validate(FormElements) && ValidarQuantidadeAtendimentosAberto())
                        {
                            ovTXT_Cidade.Enabled = ovTXT_Produtor.Enabled = false;
                            ovTL_Parent.RequestFocus();

                            AssociaValoresCampos();
                            var intent = new Intent(this, typeof(ConsultaInsumoAplicadoActivity));
                            intent.PutExtra("idParceiro", (parceiroSelecionado.idParceiro).ToString());
                            intent.PutExtra("idAtendimento", idAtendimento.GetValueOrDefault().ToString());
                            StartActivityForResult(intent, 0);
                        }
                        break;
                    // Inspections are saved early and opened with no extras. The target screen
                    // gets no ids through the intent.
                    case Resource.Id.menu_vistoria:
                        if (fv.Validate(FormElements) && ValidarQuantidadeAtendimentosAberto())
                        {
                            ovTXT_Cidade.Enabled = ovTXT_Produtor.Enabled = false;
                            ovTL_Parent.RequestFocus();

                            AssociaValoresCampos();
                            SalvarAntecipado(() =>
                            {
                                var intent = new Intent(this, typeof(ConsultaVistoriaActivity));
                                StartActivityForResult(intent, 0);
                            });
                        }
                        break;

                    // Orders run three checks in order: refresh `obrigatorio`, check the partner's
                    // ERP key, then test `obrigatorio`.
                    case Resource.Id.menu_pedido:
                        if (fv.Validate(FormElements))
                        {
                            AssociaValoresCampos();

                            if (RegraAtendimento.atendimento != null
                                && !Decimal.Equals(RegraAtendimento.atendimento.idAtendimento, Decimal.Zero)
                                && !object.Equals(RegraAtendimento.atendimento.idViagem, 0))
                            {
                                obrigatorio = RegraAtendimento.ExistemDadosObrigatorios(RegraAtendimento.atendimento.idAtendimento, RegraAtendimento.atendimento.idViagem);
                            }

                            // The ERP-key check comes before the mandatory-data test, so a partner
                            // without an ERP key gets this message even when required data is also
                            // missing.
                            if (!ValidaChaveErpParceiro())
                            {
                                DCUtils.MostraMensagem(Resource.String.menu_imp_sincronizar
                                                      , string.Format(GetString(Resource.String.msg_existeParceiroSemChaveErp), GetString(Resource.String.lb_beneficiado_rural))
                                                      , DCMessagePosition.Bottom
                                                      );
                                break;
                            }

                            // Same blocking rule as in the other branches: `Item1` true shows
                            // `Item2` and stops.
                            if (obrigatorio.Item1)
                            {
                                DCUtils.MostraMensagem(String.Empty, obrigatorio.Item2, DCMessagePosition.Bottom);
                                break;
                            }

                            // The order lookup opens only after the early save, with no extras.
                            SalvarAntecipado(() =>
                            {
                                ovTXT_Cidade.Enabled = ovTXT_Produtor.Enabled = false;
                                ovTL_Parent.RequestFocus();

                                var intent = new Intent(this, typeof(ConsultaPedidoActivity));
                                StartActivityForResult(intent, 0);
                            });
                        }
                        break;

                    // Sanitary control follows the guarded pattern: validate, copy values, refresh
                    // and test `obrigatorio`, save early, open without extras.
                    case Resource.Id.menu_controlesanitario:
                        if (fv.Validate(FormElements))
                        {
                            AssociaValoresCampos();

                            if (RegraAtendimento.atendimento != null
                                && !Decimal.Equals(RegraAtendimento.atendimento.idAtendimento, Decimal.Zero)
                                && !object.Equals(RegraAtendimento.atendimento.idViagem, 0))
                            {
                                obrigatorio = RegraAtendimento.ExistemDadosObrigatorios(RegraAtendimento.atendimento.idAtendimento, RegraAtendimento.atendimento.idViagem);
                            }

                            if (obrigatorio.Item1)
                            {
                                DCUtils.MostraMensagem(String.Empty, obrigatorio.Item2, DCMessagePosition.Bottom);
                                break;
                            }

                            SalvarAntecipado(() =>
                            {
                                ovTXT_Cidade.Enabled = ovTXT_Produtor.Enabled = false;
                                ovTL_Parent.RequestFocus();

                                var intent = new Intent(this, typeof(ConsultaControleSanitarioActivity));
                                StartActivityForResult(intent, 0);
                            });
                        }
                        break;

                    // Dairy-herd inspection uses the same guarded pattern as sanitary control.
                    case Resource.Id.menu_rebanholeiteiro:
                        if (fv.Validate(FormElements))
                        {
                            AssociaValoresCampos();

                            if (RegraAtendimento.atendimento != null
                                && !Decimal.Equals(RegraAtendimento.atendimento.idAtendimento, Decimal.Zero)
                                && !object.Equals(RegraAtendimento.atendimento.idViagem, 0))
                            {
                                obrigatorio = RegraAtendimento.ExistemDadosObrigatorios(RegraAtendimento.atendimento.idAtendimento, RegraAtendimento.atendimento.idViagem);
                            }

                            if (obrigatorio.Item1)
                            {
                                DCUtils.MostraMensagem(String.Empty, obrigatorio.Item2, DCMessagePosition.Bottom);
                                break;
                            }

                            SalvarAntecipado(() =>
                            {
                                ovTXT_Cidade.Enabled = ovTXT_Produtor.Enabled = false;
                                ovTL_Parent.RequestFocus();

                                var intent = new Intent(this, typeof(ConsultaVistoriaRebanhoLeiteiroActivity));
                                StartActivityForResult(intent, 0);
                            });
                        }
                        break;

                    // Milk analysis opens with validation only, with no early save and no
                    // mandatory-data check.
                    case Resource.Id.menu_analiseLeite:
                        if (fv.Validate(FormElements))
                        {
                            AssociaValoresCampos();

                            // Fields are locked after copying values here, the reverse of several
                            // branches above. Both orders leave the copied values the same.
                            ovTXT_Cidade.Enabled = ovTXT_Produtor.Enabled = false;
                            ovTL_Parent.RequestFocus();

                            var intent = new Intent(this, typeof(ConsultaAnaliseLeiteActivity));
                            this.StartActivityForResult(intent, 0);
                        }
                        break;

                    // Justifications follow the guarded pattern and open
                    // `ConsultaJustificativaActivity` with no extras.
                    case Resource.Id.menu_justificativa:
                        if (fv.Validate(FormElements))
                        {
                            AssociaValoresCampos();

                            if (RegraAtendimento.atendimento != null
                                && !Decimal.Equals(RegraAtendimento.atendimento.idAtendimento, Decimal.Zero)
                                && !object.Equals(RegraAtendimento.atendimento.idViagem, 0))
                            {
                                obrigatorio = RegraAtendimento.ExistemDadosObrigatorios(RegraAtendimento.atendimento.idAtendimento, RegraAtendimento.atendimento.idViagem);
                            }

                            if (obrigatorio.Item1)
                            {
                                DCUtils.MostraMensagem(String.Empty, obrigatorio.Item2, DCMessagePosition.Bottom);
                                break;
                            }

                            SalvarAntecipado(() =>
                            {
                                ovTXT_Cidade.Enabled = ovTXT_Produtor.Enabled = false;
                                ovTL_Parent.RequestFocus();

                                var intent = new Intent(this, typeof(ConsultaJustificativaActivity));
                                StartActivityForResult(intent, 0);
                            });
                        }
                        break;

                    // `menu_plano_insumos` opens `ConsultaPedidoPlanoInsumosActivity` after an
                    // early save without the mandatory-data check. It is a different id and screen
                    // from `menu_planoinsumos` below.
                    case Resource.Id.menu_plano_insumos:
                        if (fv.Validate(FormElements))
                        {
                            AssociaValoresCampos();

                            SalvarAntecipado(() =>
                            {
                                ovTXT_Cidade.Enabled = ovTXT_Produtor.Enabled = false;
                                ovTL_Parent.RequestFocus();

                                var intent = new Intent(this, typeof(ConsultaPedidoPlanoInsumosActivity));
                                StartActivityForResult(intent, 0);
                            });
                        }
                        break;

                    // This id comes from a button resource; after validation it opens the
                    // milk-quality lookup directly.
                    case Resource.Id.ovBTN_Qualidade_Leite:
                        if (fv.Validate(FormElements))
                        {
                            AssociaValoresCampos();

                            ovTXT_Cidade.Enabled = ovTXT_Produtor.Enabled = false;
                            ovTL_Parent.RequestFocus();

                            var intent = new Intent(this, typeof(ConsultaQualidadeLeiteActivity));
                            this.StartActivityForResult(intent, 0);
                        }
                        break;
                    // Multi-selection orders follow the guarded pattern but pass the attendance id
                    // differently from the other branches.
                    case Resource.Id.menu_pedido_multiselecao:
                        if (fv.Validate(FormElements))
                        {
                            AssociaValoresCampos();

                            if (RegraAtendimento.atendimento != null
                                                    && !Decimal.Equals(RegraAtendimento.atendimento.idAtendimento, Decimal.Zero)
                                                    && !object.Equals(RegraAtendimento.atendimento.idViagem, 0))
                            {
                                obrigatorio = RegraAtendimento.ExistemDadosObrigatorios(RegraAtendimento.atendimento.idAtendimento, RegraAtendimento.atendimento.idViagem);
                            }

                            if (obrigatorio.Item1)
                            {
                                DCUtils.MostraMensagem(String.Empty, obrigatorio.Item2, DCMessagePosition.Bottom);
                                break;
                            }


                            SalvarAntecipado(() =>
                            {
                                ovTXT_Cidade.Enabled = ovTXT_Produtor.Enabled = false;
                                ovTL_Parent.RequestFocus();

                                var intent = new Intent(this, typeof(ConsultaMultiSelecaoSalvoActivity));

                                // The key is "IDAtendimento", with different capitalization from
                                // the "idAtendimento" used elsewhere. The value is passed without
                                // `ToString()`, so the receiver must read it under this key with
                                // the matching type. It reads the id from
                                // `RegraAtendimento.atendimento`, not from `idAtendimento`.
                                intent.PutExtra("IDAtendimento", RegraAtendimento.atendimento.idAtendimento);

                                StartActivityForResult(intent, 0);
                            });
                        }
                        break;
                    // Document signature opens after validation only, with no save and no extras.
                    case Resource.Id.menu_assinatura_documento:
                        if (fv.Validate(FormElements))
                        {
                            AssociaValoresCampos();

                            ovTXT_Cidade.Enabled = ovTXT_Produtor.Enabled = false;
                            ovTL_Parent.RequestFocus();

                            var intent = new Intent(this, typeof(AssinaturaActivity));
                            this.StartActivityForResult(intent, 0);
                        }
                        break;

                    // Identified occurrences combine both guards with the mandatory-data check and
                    // an early save.
                    case Resource.Id.menu_flag_ocorrencia:
                        if (fv.Validate(FormElements) && ValidarQuantidadeAtendimentosAberto())
                        {
                            AssociaValoresCampos();

                            if (RegraAtendimento.atendimento != null
                                && !Decimal.Equals(RegraAtendimento.atendimento.idAtendimento, Decimal.Zero)
                                && !object.Equals(RegraAtendimento.atendimento.idViagem, 0))
                            {
                                obrigatorio = RegraAtendimento.ExistemDadosObrigatorios(RegraAtendimento.atendimento.idAtendimento, RegraAtendimento.atendimento.idViagem);
                            }


                            if (obrigatorio.Item1)
                            {
                                DCUtils.MostraMensagem(String.Empty, obrigatorio.Item2, DCMessagePosition.Bottom);
                                break;
                            }

                            SalvarAntecipado(() =>
                            {
                                ovTXT_Cidade.Enabled = ovTXT_Produtor.Enabled = false;
                                ovTL_Parent.RequestFocus();

                                var intent = new Intent(this, typeof(ConsultaOcorrenciaIdentificadaActivity));
                                StartActivityForResult(intent, 0);
                            });
                        }
                        break;

                    // Pre-planting uses both guards and an early save, but skips the
                    // mandatory-data check.
                    case Resource.Id.menu_prePlantio:
                        if (fv.Validate(FormElements) && ValidarQuantidadeAtendimentosAberto())
                        {
                            AssociaValoresCampos();

                            SalvarAntecipado(() =>
                            {
                                ovTXT_Cidade.Enabled = ovTXT_Produtor.Enabled = false;
                                ovTL_Parent.RequestFocus();

                                var intent = new Intent(this, typeof(ConsultaPrePlantioActivity));
                                StartActivityForResult(intent, 0);
                            });
                        }
                        break;

                    // `menu_planoinsumos` runs the mandatory-data check before opening
                    // `ConsultaPlanoInsumosActivity`. This is unlike `menu_plano_insumos` above.
                    case Resource.Id.menu_planoinsumos:
                        if (fv.Validate(FormElements))
                        {
                            AssociaValoresCampos();

                            if (RegraAtendimento.atendimento != null
                                && !Decimal.Equals(RegraAtendimento.atendimento.idAtendimento, Decimal.Zero)
                                && !object.Equals(RegraAtendimento.atendimento.idViagem, 0))
                            {
                                obrigatorio = RegraAtendimento.ExistemDadosObrigatorios(RegraAtendimento.atendimento.idAtendimento, RegraAtendimento.atendimento.idViagem);
                            }

                            if (obrigatorio.Item1)
                            {
                                DCUtils.MostraMensagem(String.Empty, obrigatorio.Item2, DCMessagePosition.Bottom);
                                break;
                            }

                            SalvarAntecipado(() =>
                            {
                                ovTXT_Cidade.Enabled = ovTXT_Produtor.Enabled = false;
                                ovTL_Parent.RequestFocus();

                                var intent = new Intent(this, typeof(ConsultaPlanoInsumosActivity));
                                StartActivityForResult(intent, 0);
                            });
                        }
                        break;

                    // The sales-order negotiation screen follows the guarded pattern with no
                    // extras.
                    case Resource.Id.menu_pedido_pv:
                        if (fv.Validate(FormElements))
                        {
                            AssociaValoresCampos();

                            if (RegraAtendimento.atendimento != null
                                && !Decimal.Equals(RegraAtendimento.atendimento.idAtendimento, Decimal.Zero)
                                && !object.Equals(RegraAtendimento.atendimento.idViagem, 0))
                            {
                                obrigatorio = RegraAtendimento.ExistemDadosObrigatorios(RegraAtendimento.atendimento.idAtendimento, RegraAtendimento.atendimento.idViagem);
                            }

                            if (obrigatorio.Item1)
                            {
                                DCUtils.MostraMensagem(String.Empty, obrigatorio.Item2, DCMessagePosition.Bottom);
                                break;
                            }

                            SalvarAntecipado(() =>
                            {
                                ovTXT_Cidade.Enabled = ovTXT_Produtor.Enabled = false;
                                ovTL_Parent.RequestFocus();

                                var intent = new Intent(this, typeof(ConsultaPedidoVendaNegociacaoActivity));
                                StartActivityForResult(intent, 0);
                            });
                        }
                        break;

                    // Credit skips form validation entirely and depends only on network state.
                    case Resource.Id.menu_credito:
                        // Connectivity is read at the moment of the tap. No retry is made if it is
                        // missing.
                        bool internetConectada = DroidUtils.IsNetworkConnected(this);
                        if (internetConectada)
                        {
                            // Calls the static `GetToken` on `CreditoActivity`. No intent is
                            // started from this branch.
                            CreditoActivity.GetToken();
                        }
                        else
                        {
                            DroidUtils.MostraMensagem(GetString(Resource.String.msg_creditoSemInternet), GravityFlags.Center);
                        }
                        break;

                    // The braces only scope this case. The `break` inside them still leaves the
                    // switch.
                    case Resource.Id.menu_pulverizacao:
                        {

                            if (fv.Validate(FormElements) && ValidarQuantidadeAtendimentosAberto())
                            {
                                AssociaValoresCampos();

                                if (RegraAtendimento.atendimento != null
                                && !Decimal.Equals(RegraAtendimento.atendimento.idAtendimento, Decimal.Zero)
                                && !object.Equals(RegraAtendimento.atendimento.idViagem, 0))
                                {
                                    obrigatorio = RegraAtendimento.ExistemDadosObrigatorios(RegraAtendimento.atendimento.idAtendimento, RegraAtendimento.atendimento.idViagem);
                                }

                                if (obrigatorio.Item1)
                                {
                                    DCUtils.MostraMensagem(String.Empty, obrigatorio.Item2, DCMessagePosition.Bottom);
                                    break;
                                }

                                SalvarAntecipado(() =>
                                {
                                    ovTXT_Cidade.Enabled = ovTXT_Produtor.Enabled = false;
                                    ovTL_Parent.RequestFocus();

                                    var intent = new Intent(this, typeof(ConsultaPulverizacaoActivity));
                                    StartActivityForResult(intent, 0);
                                });
                            }

                        }
                        break;

                    // Opportunities follow the guarded pattern with both checks and open
                    // `ConsultaFunil`, a type without the Activity suffix, with no extras.
                    case Resource.Id.menu_oportunidade:
                        {
                            if (fv.Validate(FormElements) && ValidarQuantidadeAtendimentosAberto())
                            {
                                AssociaValoresCampos();

                                if (RegraAtendimento.atendimento != null
                                && !Decimal.Equals(RegraAtendimento.atendimento.idAtendimento, Decimal.Zero)
                                && !object.Equals(RegraAtendimento.atendimento.idViagem, 0))
                                {
                                    obrigatorio = RegraAtendimento.ExistemDadosObrigatorios(RegraAtendimento.atendimento.idAtendimento, RegraAtendimento.atendimento.idViagem);
                                }

                                if (obrigatorio.Item1)
                                {
                                    DCUtils.MostraMensagem(String.Empty, obrigatorio.Item2, DCMessagePosition.Bottom);
                                    break;
                                }


                                SalvarAntecipado(() =>
                                {
                                    ovTXT_Cidade.Enabled = ovTXT_Produtor.Enabled = false;
                                    ovTL_Parent.RequestFocus();

                                    // Started like the other screens with request code 0, which
                                    // every branch in this method uses.
                                    var intent = new Intent(this, typeof(ConsultaFunil));

                                    StartActivityForResult(intent, 0);
                                });
                            }
                        }
                        break;

                    // Requests follow the same guarded pattern as opportunities and open
                    // `ConsultaSolicitacaoActivity`.
                    case Resource.Id.menu_solicitacao:
                        {

                            if (fv.Validate(FormElements) && ValidarQuantidadeAtendimentosAberto())
                            {

                                AssociaValoresCampos();

                                if (RegraAtendimento.atendimento != null
                                && !Decimal.Equals(RegraAtendimento.atendimento.idAtendimento, Decimal.Zero)
                                && !object.Equals(RegraAtendimento.atendimento.idViagem, 0))
                                {
                                    obrigatorio = RegraAtendimento.ExistemDadosObrigatorios(RegraAtendimento.atendimento.idAtendimento, RegraAtendimento.atendimento.idViagem);
                                }

                                if (obrigatorio.Item1)
                                {
                                    DCUtils.MostraMensagem(String.Empty, obrigatorio.Item2, DCMessagePosition.Bottom);
                                    break;
                                }

                                SalvarAntecipado(() =>
                                {
                                    ovTXT_Cidade.Enabled = ovTXT_Produtor.Enabled = false;
                                    ovTL_Parent.RequestFocus();

                                    var intent = new Intent(this, typeof(ConsultaSolicitacaoActivity));

                                    StartActivityForResult(intent, 0);
                                });
                            }
                        }
                        break;

                    // Order generation has no form validation here. Any exception from
                    // `GerarPedido` becomes a centered message instead of propagating.
                    case Resource.Id.menu_gerar_pedido:
                        // Only this call is protected. An exception here still lets the method
                        // reach the base call.
                        try
                        {
                            GerarPedido();
                        }
                        catch (Exception ex)
                        {
                            DroidUtils.MostraMensagem(ex.Message, GravityFlags.Center);
                        }
                        break;
                    // Ids with no case here are left to the base implementation below.
                    default:
                        break;
                }
            }
            // Reached after every handled or unhandled item except the producer-missing branch.
            // The base result is returned even when a case above fully handled the item.
            return base.OnOptionsItemSelected(item);
        }

        #endregion
    }
}
