/*
 * Drives the demonstration-field form's toolbar menu, contact picking and saving.
 * OnOptionsItemSelected routes each menu item, and most routes first call Salvar. Salvar uses
 * AssociaValoresCampos to validate the screen and copy its values into the shared
 * CampoDemonstrativoController.CampoDemonstrativo. When asked, Salvar also persists that record on
 * a background task, then reports success through a callback. Each follow-up action runs only
 * inside a callback that received true. ContatoSelecionado is shared by the contact picker, the
 * clear button and AssociaValoresCampos, and iMenu, captured in OnCreateOptionsMenu, is what
 * ControlesDaTela uses to toggle the save item.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using System.Threading;
using System.Threading.Tasks;
using Android.App;
using Android.Content;
using Android.Content.PM;
using Android.Locations;
using Android.OS;
using Android.Runtime;
using Android.Util;
using Android.Views;
using Android.Widget;
using com.pelnedex.arquitetura.regras.campodemonstrativo;
using com.pelnedex.crm.com.pelnedex.crm.activities.campodemonstrativo;
using com.pelnedex.crm.utils;
using com.pelnedex.crm.utils.componentes;
using CRM.Entidades;
using CRM.Entidades.entidades;
using CRM.Entidades.enums;
using CRM.Regras.regras;
using Java.Net;
using Drarator.Commom;
using Xamarin.Essentials;
using ConfiguradorCampoDemonstrativoRegiaoEnum = CRM.Entidades.enums.ConfiguradorCampoDemonstrativoRegiaoEnum;
using Environment = Android.OS.Environment;
using DCUtils = global::com.pelnedex.crm.arquitetura.cm.geral.DCUtils;

namespace com.pelnedex.crm.activities.campodemonstrativo
{
    public partial class CampoDemonstrativoActivity : CRMActivity
    {
        /// <summary>
        /// Looks up a correction justification for the current record and opens the
        /// correction-details screen only when one exists; with none, the click does nothing.
        /// </summary>
        private async void ovBT_CorrecaoDesejada_Click(object sender, EventArgs e)
        {
            // verifica se existe alguma justificativa de correcao
            var justificativa = await new CampoDemonstrativoBloqueioEtapaAprovacaoBO().GetJustificativaCorrecao(CampoDemonstrativoController.CampoDemonstrativo.IDCampoDemonstrativo);
            if (justificativa != null)
                DroidUtils.AbreActivity(new Intent(this, typeof(ConsultaDadosCorrecaoCampoDemonstrativoActivity)));
        }

        /// <summary>
        /// Requires ParceiroSelecionado, whose ID is passed to the loader under the key
        /// "sIDParceiro" and is also used by FiltrarContatos.
        /// </summary>
        private async void OvBTN_SelecionarContato_Click(object sender, EventArgs e)
        {
            // The contact load goes through DroidUtils.EditText together with ovTXT_Contato, and
            // the resulting list seeds the popup picker.
            var contatos = await DroidUtils.EditText(async () =>
            {
                return await ContatoPopUpRegra.CarregaDadosContato(new Hashtable { { "sIDParceiro", ParceiroSelecionado.IDParceiro } });
            }, (object)ovTXT_Contato, true);

            // The popup receives a row-click handler, FiltrarContatos as its search function and a
            // clear handler. Picking a contact locks the text box, and clearing unlocks it for
            // free typing.
            abreSeletorPopupLimitado(GetString(Resource.String.lbl_contato), contatos, (View)sender, (object s1, AdapterView.ItemClickEventArgs e1) =>
            {
                // The clicked row is cast to Contato; AssociaValoresCampos later stores both its
                // ID and its name from this field.
                ContatoSelecionado = ObjectTypeHelper.Cast<Contato>(e1.Parent.GetItemAtPosition(e1.Position));
                ovTXT_Contato.Text = ContatoSelecionado.nome;
                ovTXT_Contato.Enabled = false;
            }, FiltrarContatos, null,
            (object ev, DialogClickEventArgs ar) =>
            {
                // Unlike OvBTN_LimparContato_Click, this does not touch
                // CampoDemonstrativo.IDContato directly. The next AssociaValoresCampos call still
                // writes null there, because ContatoSelecionado is null by then.
                ContatoSelecionado = null;
                ovTXT_Contato.Text = "";
                ovTXT_Contato.Enabled = true;
            }, null);
        }

        /// <summary>
        /// The contact picker's search: the selected partner's active contacts whose name
        /// contains the typed text.
        /// </summary>
        private IList FiltrarContatos(string texto)
        {
            // A null search text is sent as an empty string, so the DAO never receives null as its
            // filter.
            return new CRM.DAO.dao.ContatoDAO().GetListByParceiro(ParceiroSelecionado.IDParceiro, true, texto ?? "");
        }

        /// <summary>
        /// Clears the stored ID at once as well as the picker state. It then re-enables the box, so
        /// a typed name is later saved as Contato with a null IDContato.
        /// </summary>
        private void OvBTN_LimparContato_Click(object sender, EventArgs e)
        {
            CampoDemonstrativoController.CampoDemonstrativo.IDContato = null;
            ContatoSelecionado = null;
            ovTXT_Contato.Text = null;
            ovTXT_Contato.Enabled = true;
        }

        public override bool OnCreateOptionsMenu(IMenu menu)
        {
            // While the activity is closing, no menu is inflated, and returning false keeps the
            // menu from being shown.
            if (FechandoActivity())
            {
                return false;
            }

            // Only the first menu instance is kept; ControlesDaTela reaches the save item through
            // iMenu, and before this runs it has no menu to toggle.
            if (iMenu == null)
                iMenu = menu;

            MenuInflater.Inflate(Resource.Menu.activity_campodemonstrativo, menu);

            // The product and competitor items are forced visible right after inflation, before
            // CarregaMenu runs.
            menu.FindItem(Resource.Id.m_Produto).SetVisible(true);
            menu.FindItem(Resource.Id.m_Concorrente).SetVisible(true);

            CarregaMenu();
            return base.OnCreateOptionsMenu(menu);
        }

        /// <summary>
        /// Sub-screens are opened with SalvarNoBanco false, which only validates and copies the
        /// form into the shared entity, so the child screen sees the current values without a
        /// database write.
        /// </summary>
        public override bool OnOptionsItemSelected(IMenuItem item)
        {
            Intent intent = null;

            //pego qual foi instrução do botão e executo a mesma, chamando uma das funções
            //esta função executa ações específicas da tela
            switch (item.ItemId)
            {
                case Resource.Id.m_Salvar:
                    // Persists the record and closes the screen only on success; on failure Salvar
                    // has already shown the error and the form stays open.
                    Salvar(true, false, (salvou) =>
                    {
                        if (salvou)
                            this.Finish();
                    });
                    break;
                case Resource.Id.m_Finalizar:
                    // The confirmation text includes the record's Codigo. Confirming saves with
                    // Finalizar set to true, and the second handler does nothing.
                    abreConfirmacao(Resource.Style.SweetAlertTheme, DralaLinExtensions.TraduzirNomenclatura(Drarator.Commom.TZ.MSG_CAMPODEMONSTRATIVO_CONFIRMACAO_FINALIZAR(new String[] { CampoDemonstrativoController.CampoDemonstrativo.Codigo })), (s1, e1) =>
                    {
                        Salvar(true, true, (salvou) =>
                        {
                            if (salvou)
                                this.Finish();
                        });
                    }, (s1, e1) =>
                    {
                    });
                    break;
                case Resource.Id.m_Excluir:
                    // The progress dialog is dismissed in finally, so it closes whether
                    // ExcluirAsync succeeds or throws. The screen closes only after a successful
                    // delete; otherwise the exception message is shown.
                    abreConfirmacao(Resource.Style.SweetAlertTheme, Resource.String.MSG_COMUM_CONFIRMACAO_EXCLUIR, async (s1, e1) =>
                    {
                        var tpd = new TransparentProgressDialog(this, Resource.Style.Theme_AppCompat_Dialog);
                        tpd.Show();
                        try
                        {
                            await new CampoDemonstrativoBO().ExcluirAsync(CampoDemonstrativoController.CampoDemonstrativo.IDCampoDemonstrativo);
                            this.Finish();
                        }
                        catch (Exception ex)
                        {
                            DroidUtils.MostraMensagem(ex.Message);
                        }
                        finally
                        {
                            tpd.Dismiss();
                        }
                    }, (s1, e1) =>
                    {
                    });
                    break;
                case Resource.Id.m_Cancelar:
                    // The cancel flow runs in this order: confirm, ask for a reason, save pending
                    // edits, then cancel. CancelarAsync runs only if that save succeeded.
                    abreConfirmacao(Resource.Style.SweetAlertTheme, DralaLinExtensions.TraduzirNomenclatura(Drarator.Commom.TZ.MSG_CAMPODEMONSTRATIVO_CONFIRMACAO_CANCELAR(new String[] { CampoDemonstrativoController.CampoDemonstrativo.Codigo })), async (s1, e1) =>
                     {
                         var result = await Show_Dialog.AbreTelaTextAreaAsync(this.GetString(Resource.String.lbl_comum_cancelar));
                         // If the reason dialog is dismissed, nothing is saved or cancelled.
                         if (result.Cancelou)
                             return;
                         Salvar(true, false, async (salvou) =>
                         {
                             if (salvou)
                             {
                                 // result.Valor, the text typed into the reason dialog, is sent
                                 // along with the record ID.
                                 await new CampoDemonstrativoBO().CancelarAsync(CampoDemonstrativoController.CampoDemonstrativo.IDCampoDemonstrativo, result.Valor);
                                 DCUtils.MostraMensagem(DralaLinExtensions.TraduzirNomenclatura(Drarator.Commom.TZ.MSG_CAMPODEMONSTRATIVO_CANCELAR_SUCESSO()));
                                 this.Finish();
                             }
                         });
                     }, (s1, e1) =>
                     {
                     });
                    break;
                case Resource.Id.m_Produto:
                    // No database write here; the product screen opens only if validation and
                    // field copying succeed.
                    if (AssociaValoresCampos())
                    {
                        intent = new Intent(this, typeof(ConsultaCampoDemonstrativoProdutoActivity));
                        this.StartActivityForResult(intent, 0);
                    }

                    break;
                case Resource.Id.m_Concorrente:
                    // Like the image, report and signature items, this only validates and copies
                    // in memory before acting.
                    Salvar(false, false, (salvou) =>
                    {
                        if (!salvou)
                            return;
                        intent = new Intent(this, typeof(ConsultaCampoDemonstrativoProdutoConcorrenteActivity));
                        this.StartActivityForResult(intent, 0);
                    });
                    break;
                case Resource.Id.m_Imagem:
                    Salvar(false, false, (salvou) =>
                    {
                        if (!salvou)
                            return;
                        intent = new Intent(this, typeof(ConsultaCampoDemonstrativoImagemActivity));
                        this.StartActivityForResult(intent, 0);
                    });
                    break;
                case Resource.Id.m_Croqui:
                    Salvar(false, false, (salvou) =>
                    {
                        if (!salvou)
                            return;
                        // Because this Salvar call does not write to the database, a record that
                        // was never persisted still has an ID of -1 and stops here with a message.
                        if (CampoDemonstrativoController.CampoDemonstrativo.IDCampoDemonstrativo == -1)
                        {
                            DCUtils.MostraMensagem("É Necessário salvar o campo demonstrativo para acessar o Croqui.");
                            return;
                        }

                        // croqui holds sketch points stored for the partner's property, and
                        // croquiList holds the points already linked to this demonstration field.
                        var croqui = new List<domain.croquiponto.CroquiPonto>();
                        croqui = new RegraCampoDemonstrativo().GetPointCroquiPorPropriedade(ParceiroSelecionado.IDParceiro, PropriedadeSelecionado.IDPropriedade);

                        var croquiList = new List<CampoDemonstrativoPonto>();
                        croquiList = new CampoDemonstrativoPontoBO().GetCroquPorCampoDemonstrativo(CampoDemonstrativoController.CampoDemonstrativo.IDCampoDemonstrativo);

                        // There are three cases. If the property has a sketch but the field has
                        // none, the first handler collects new points and the second opens the
                        // property sketch map in area mode. If the field already has points, the
                        // first handler collects new points and the second views the field's
                        // sketch. If neither has a sketch, only collection is offered.
                        if ((croqui is not null && croqui.Count > 0) && (croquiList is null || croquiList.Count == 0))
                        {
                            this.abreConfirmacao(Resource.Style.SweetAlertTheme, Drarator.Commom.TZ.MSG_CAMPODEMONSTRATIVO_NOVOCROQUI(), (s1, e1) =>
                            {
                                intent = new Intent(this, typeof(CampoDemonstrativoColetaPontoCroquiActivity));
                                intent.PutExtra("IDCampoDemonstrativo", CampoDemonstrativoController.CampoDemonstrativo.IDCampoDemonstrativo.ToString());
                                this.StartActivity(intent);
                            }, (s1, e1) =>
                            {
                                intent = new Intent(this, typeof(activities.croqui.VisualizarCroquiMapsActivity));
                                intent.PutExtra("idCroqui", this.PropriedadeSelecionado.IDPropriedade.ToString());
                                // In this branch croqui holds at least one item, so FirstOrDefault
                                // returns the first sketch, whose table names are passed on.
                                intent.PutExtra("tableCroqui", croqui.FirstOrDefault().tableCroqui);
                                intent.PutExtra("tableCroquiPonto", croqui.FirstOrDefault().tableCroquiPonto);
                                intent.PutExtra("croquiArea", true.ToString());
                                intent.PutExtra("idcampodemonstrativo", this.IDCampoDemonstrativo.ToString());
                                this.StartActivity(intent);
                            });
                        }
                        else
                        {
                            if (croquiList is not null && croquiList.Count > 0)
                            {
                                this.abreConfirmacao(Resource.Style.SweetAlertTheme, Drarator.Commom.TZ.MSG_CAMPODEMONSTRATIVO_NOVOCROQUI(), (s1, e1) =>
                                {
                                    intent = new Intent(this, typeof(CampoDemonstrativoColetaPontoCroquiActivity));
                                    intent.PutExtra("IDCampoDemonstrativo", CampoDemonstrativoController.CampoDemonstrativo.IDCampoDemonstrativo.ToString());
                                    this.StartActivity(intent);
                                }, (s1, e1) =>
                                {
                                    intent = new Intent(this, typeof(CampoDemonstrativoVisualizarCroquiActivity));
                                    intent.PutExtra("IDCampoDemonstrativo", CampoDemonstrativoController.CampoDemonstrativo.IDCampoDemonstrativo.ToString());
                                    this.StartActivity(intent);
                                });
                            }
                            else
                            {
                                this.abreConfirmacao(Resource.Style.SweetAlertTheme, Drarator.Commom.TZ.MSG_CAMPODEMONSTRATIVO_NAOEXISTECROQUI(), (s1, e1) =>
                                {
                                    intent = new Intent(this, typeof(CampoDemonstrativoColetaPontoCroquiActivity));
                                    intent.PutExtra("IDCampoDemonstrativo", CampoDemonstrativoController.CampoDemonstrativo.IDCampoDemonstrativo.ToString());
                                    this.StartActivity(intent);
                                }, (s1, e1) =>
                                {
                                });
                            }
                        }
                    });
                    break;
                case Resource.Id.m_Relatorio:
                    Salvar(false, false, (salvou) =>
                    {
                        if (!salvou)
                            return;
                        // Only one report thread runs at a time. While the previous thread is
                        // alive, a message is shown and no new thread is started.
                        if (ThreadRelatorio != null)
                            if (ThreadRelatorio.IsAlive)
                            {
                                DCUtils.MostraMensagem(string.Empty, GetString(Resource.String.MSG_CAMPODEMONSTRATIVO_RELATORIO));
                                return;
                            }

                        // CriaRelatorio runs on a separate plain thread, not on the UI thread.
                        ThreadRelatorio = new Thread(CriaRelatorio);
                        ThreadRelatorio.Start();
                    });
                    break;
                case Resource.Id.m_Assinatura:
                    Salvar(false, false, (salvou) =>
                    {
                        if (!salvou)
                            return;
                        //Chama a activity de assinatura
                        intent = new Intent(this, typeof(CampoDemonstrativoAssinaturaActivity));
                        this.StartActivityForResult(intent, 0);
                    });
                    break;
            }

            // The base result is returned for every item, including the ones handled above.
            return base.OnOptionsItemSelected(item);
        }

        /// <summary>
        /// Salvar first validates and copies the form, reporting false on failure. With
        /// SalvarNoBanco false it then reports true without persisting. Otherwise it locks the
        /// controls and persists through SalvarAsync off the UI thread. If saving throws, the
        /// message is shown and the callback is never invoked, so callers waiting for true take no
        /// action.
        /// </summary>
        private async void Salvar(bool SalvarNoBanco = true, bool Finalizar = false, System.Action<bool> callback = null)
        {
            if (!AssociaValoresCampos())
            {
                callback?.Invoke(false);
                return;
            }
            if (!SalvarNoBanco)
            {
                callback?.Invoke(true);
                return;
            }

            // Disabling the save item while the write is pending blocks a second save from the
            // menu.
            ControlesDaTela(false);
            var tdp = new TransparentProgressDialog(this, Resource.Style.Theme_AppCompat_Dialog);
            tdp.Show();
            try
            {
                // Task.Run moves the business-object save off the UI thread. The await then
                // resumes on the UI thread, where the callback and the finally block run.
                await Task.Run(async () =>
                {
                    await new CampoDemonstrativoBO().SalvarAsync(CampoDemonstrativoController.CampoDemonstrativo, Finalizar);
                });
                // The callback runs inside the try block, so an exception it throws is shown as a
                // message, and the controls are re-enabled only after it returns.
                callback?.Invoke(true);
            }
            catch (Exception ex)
            {
                DCUtils.MostraMensagem(ex.Message);
            }
            finally
            {
                ControlesDaTela(true);
                tdp.Dismiss();
            }
        }
        /// <summary>
        /// Passing true hides the indeterminate progress indicator and enables the save item;
        /// passing false does the reverse. With iMenu null, only the progress indicator changes.
        /// </summary>
        private void ControlesDaTela(bool liberarControles)
        {
            SetProgressBarIndeterminateVisibility(!liberarControles);

            iMenu?.FindItem(Resource.Id.m_Salvar).SetEnabled(liberarControles);
        }

        private bool AssociaValoresCampos()
        {
            // Focus is moved to ovTL_Parent and away from the field being edited before the values
            // are read.
            ovTL_Parent.RequestFocus();

            // ListaRegiao?.Count() == 0 is false when ListaRegiao is null. So only an empty list,
            // not a null one, blocks saving when the configurator marks the region as Obrigatorio.
            if (this.ListaRegiao?.Count() == 0 && CampoDemonstrativoController.ConfiguradorCampoDemonstrativo.Regiao == ConfiguradorCampoDemonstrativoRegiaoEnum.Obrigatorio)
            {
                DCUtils.MostraMensagem(this.GetString(Resource.String.MSG_CAMPODEMONSTRATIVO_OBRIGATORIEDADE_REGIAO));
                return false;
            }
            // If form validation fails, the controls are re-enabled before false is returned.
            if (!CRMActivity.fv.Validate(CRMActivity.FormElements))
            {
                ControlesDaTela(true);
                return false;
            }

            try
            {
                // ParceiroSelecionado and PropriedadeSelecionado are dereferenced directly; if
                // either is null, the exception is caught below, shown, and false is returned.
                CampoDemonstrativoController.CampoDemonstrativo.IDParceiro = ParceiroSelecionado.IDParceiro;
                CampoDemonstrativoController.CampoDemonstrativo.ParceiroEntidade = ParceiroSelecionado;
                CampoDemonstrativoController.CampoDemonstrativo.IDContato = ContatoSelecionado?.IDContato;
                // When no contact was picked, the typed text is stored as the contact name; for
                // example, typing "Ana" saves Contato "Ana" with IDContato null.
                CampoDemonstrativoController.CampoDemonstrativo.Contato = ContatoSelecionado?.nome ?? ovTXT_Contato.Text;
                CampoDemonstrativoController.CampoDemonstrativo.ContatoEntidade = ContatoSelecionado;
                CampoDemonstrativoController.CampoDemonstrativo.IDPropriedade = PropriedadeSelecionado.IDPropriedade;
                CampoDemonstrativoController.CampoDemonstrativo.PropriedadeEntidade = PropriedadeSelecionado;
                CampoDemonstrativoController.CampoDemonstrativo.Endereco = ovTXT_Endereco.Text;
                CampoDemonstrativoController.CampoDemonstrativo.IDCidade = CidadeSelecionada?.IDCidade;
                CampoDemonstrativoController.CampoDemonstrativo.CidadeEntidade = CidadeSelecionada;
                CampoDemonstrativoController.CampoDemonstrativo.IDRegiao = RegiaoSelecionada?.IDRegiao;
                CampoDemonstrativoController.CampoDemonstrativo.RegiaoEntidade = RegiaoSelecionada;
                CampoDemonstrativoController.CampoDemonstrativo.Email = ovTXT_Email.Text;
                CampoDemonstrativoController.CampoDemonstrativo.Telefone = ovTXT_Telefone.Text;
                CampoDemonstrativoController.CampoDemonstrativo.IDSafra = SafraSelecionada?.IDSafra;
                CampoDemonstrativoController.CampoDemonstrativo.SafraEntidade = SafraSelecionada;
                CampoDemonstrativoController.CampoDemonstrativo.Observacao = ovTXT_Observacao.Text;
                CampoDemonstrativoController.CampoDemonstrativo.Cultivar = ovTXT_Cultivar.Text;
                // If the area text does not parse and ToDecimal yields null, .Value throws and the
                // catch returns false. Ciclo instead uses GetValueOrDefault, so a blank cycle is
                // stored as 0.
                CampoDemonstrativoController.CampoDemonstrativo.AreaCampoDemonstrativo = ovTXT_AreaCampoDemonstrativo.Text.ToDecimal().Value;
                CampoDemonstrativoController.CampoDemonstrativo.IDParceiroCanal = CanalSelecionado?.IDParceiroCanal;
                CampoDemonstrativoController.CampoDemonstrativo.ParceiroCanalEntidade = CanalSelecionado;
                CampoDemonstrativoController.CampoDemonstrativo.IDTipoDePlantio = TipoDePlantioSelecionado?.idtipodeplantio;
                CampoDemonstrativoController.CampoDemonstrativo.TipoDePlantioEntidade = TipoDePlantioSelecionado;
                CampoDemonstrativoController.CampoDemonstrativo.JustificativaArea = ovTXT_JustificativaAreaCampoDemonstrativo.Text;
                CampoDemonstrativoController.CampoDemonstrativo.Ciclo = ovTXT_Ciclo.Text.ToDecimal().GetValueOrDefault();
                CampoDemonstrativoController.CampoDemonstrativo.Espacamento = ovTXT_Espacamento.Text;
                CampoDemonstrativoController.CampoDemonstrativo.PotencialNivelTecnologicoEntidade = PotencialniveltecnologicoSelecionado;
                CampoDemonstrativoController.CampoDemonstrativo.IDPotencialNivelTecnologico = PotencialniveltecnologicoSelecionado?.idpotencialniveltecnologico;

                // Each additional field is copied only when the configurator defines it
                // (non-null). Otherwise the entity keeps whatever value it already had.
                if (CampoDemonstrativoController.ConfiguradorCampoDemonstrativo.CampoAdicionalDataPlantio is not null)
                {
                    CampoDemonstrativoController.CampoDemonstrativo.DataPlantio = ovTXT_DataPlantio.Text.ParseDateTime();
                }
                if (CampoDemonstrativoController.ConfiguradorCampoDemonstrativo.CampoAdicionalDataColheita is not null)
                {
                    CampoDemonstrativoController.CampoDemonstrativo.DataColheita = ovTXT_DataColheita.Text.ParseDateTime();
                }
                if (CampoDemonstrativoController.ConfiguradorCampoDemonstrativo.CampoAdicionalDataInicioTratamento is not null)
                {
                    CampoDemonstrativoController.CampoDemonstrativo.DataInicioTratamento = ovTXT_DataInicioTratamento.Text.ParseDateTime();
                }
                if (CampoDemonstrativoController.ConfiguradorCampoDemonstrativo.CampoAdicionalProdutividadeProdutos is not null)
                {
                    // The productivity values stay nullable, so an empty box can be stored as null
                    // rather than 0.
                    CampoDemonstrativoController.CampoDemonstrativo.ProdutividadeProdutos = ovTXT_ProdutividadeProdutos.Text.ToDecimal();
                }
                if (CampoDemonstrativoController.ConfiguradorCampoDemonstrativo.CampoAdicionalProdutividadeConcorrente is not null)
                {
                    CampoDemonstrativoController.CampoDemonstrativo.ProdutividadeConcorrente = ovTXT_ProdutividadeConcorrente.Text.ToDecimal();
                }
                if (CampoDemonstrativoController.ConfiguradorCampoDemonstrativo.CampoAdicionalUnidadeMedida is not null)
                {
                    CampoDemonstrativoController.CampoDemonstrativo.UnidadeMedidaEntidade = this.UnidadeMedidaSelecionada;
                    CampoDemonstrativoController.CampoDemonstrativo.IDUnidadeMedida = this.UnidadeMedidaSelecionada?.IDUnidadeDeMedida;
                }
                if (CampoDemonstrativoController.ConfiguradorCampoDemonstrativo.CampoAdicionalResultadoFinal is not null)
                {
                    CampoDemonstrativoController.CampoDemonstrativo.ResultadoFinal = this.ResultadoFinalSelecionado;
                }
                if (CampoDemonstrativoController.ConfiguradorCampoDemonstrativo.CampoAdicionalObservacaoResultado is not null)
                {
                    CampoDemonstrativoController.CampoDemonstrativo.ObservacaoResultado = ovTXT_ObservacaoResultado.Text;
                }
                return true;
            }
            catch (Exception ex)
            {
                // Assignments made before the failing line stay on the shared entity, so after a
                // failure it may be partly updated.
                DroidUtils.MostraMensagem(ex.Message);
                return false;
            }
        }

    }
}
