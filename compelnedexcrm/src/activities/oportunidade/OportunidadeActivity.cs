/*
 * Validates the opportunity being edited on screen, reacts to user choices and returns the result
 * to the calling screen. ValidaOportunidade first calls PreencheObjeto to copy the form into the
 * shared oportunidade object. It then runs form validation, the configuration-driven rules for
 * products, value, non-closing reason and competitors, and finally checks the expected closing
 * date against a limit configured per funnel and stage. The two competitor checks both write the
 * ObrigarProdutoConcorrente and hasValue fields, so those fields are shared between calls. Click
 * handlers open selection popups for the non-closing reason and the reseller, or open partner
 * screens, and AjustaTelaPelaSituacao shows, hides, requires or clears fields for the chosen
 * situation.
 */
using Android.App;
using Android.Content;
using Android.Content.PM;
using Android.OS;
using Android.Runtime;
using Android.Views;
using Android.Widget;
using com.pelnedex.crm.activities.parceiro;
using com.pelnedex.crm.arquitetura.cm.geral;
using com.pelnedex.crm.arquitetura.repository.configuracao;
using com.pelnedex.crm.arquitetura.repository.parceiro;
using com.pelnedex.crm.domain.consulta;
using com.pelnedex.crm.domain.oportunidade;
using com.pelnedex.crm.domain.parceiro;
using com.pelnedex.crm.utils;
using com.pelnedex.crm.utils.componentes;
using CRM;
using CRM.DAO;
using CRM.Entidades.entidades;
using CRM.Entidades.enums;
using CRM.Regras.regras;
using SignaturePad;
using System;
using System.Collections.Generic;
using System.Linq;
using System.Text;
using System.Threading.Tasks;
using Parceiro = com.pelnedex.crm.domain.parceiro.Parceiro;
using Configuracao = com.pelnedex.crm.domain.configuracao.Configuracao;

namespace com.pelnedex.crm.activities.oportunidade
{
    public partial class OportunidadeActivity : CRMActivity, View.IOnClickListener
    {
        #region Configuração
        /// <summary>
        /// Obriga que se a oportunidade possua uma situação perdida que os produtos possuam pelo menos um concorrente
        /// </summary>
        /// <param name="oportunidade">a ser validada</param>
        /// <returns>se a validação ocorreu com sucesso</returns>
        public bool ObrigarProdutoConcorrenteConfigurador(global::com.pelnedex.crm.domain.oportunidade.Oportunidade oportunidade)
        {
            // Obter se está habilitada a validação de produto concorrente para oportunidades fechadas com situação perdida.
            try
            {
                // The result goes into the ObrigarProdutoConcorrente field, which
                // ObrigarProdutoConcorrentePorSituacao also rewrites, so the field holds whatever
                // the last of the two methods read.
                ObrigarProdutoConcorrente = configuracaoDAO.GetConfiguracaoBool(DCConfiguracao.OBRIGAR_PRODUTOCONCORRENTE_PARAOPORTUNIDADE_PERDIDA, "1");
            }
            catch
            {
                // Any exception while reading the setting turns the check off instead of stopping
                // validation.
                ObrigarProdutoConcorrente = false;
            }

            // The check applies only when the setting is on and the opportunity has at least one
            // product; an opportunity without products passes.
            if (ObrigarProdutoConcorrente && oportunidade.Produtos.Count > 0)
            {
                // Only the closed-lost situation is checked here; every other situation falls
                // through to return true.
                if (oportunidade.Situacao.Equals(DCOportunidadeSituacao.COD_OP_SITUACAO_FECHADA_PERDIDA))
                {
                    foreach (var item in oportunidade.Produtos)
                    {
                        // When Concorrentes is null, the product has no competitor.
                        hasValue = false;
                        // A competitor entry counts only if it belongs to this product line and
                        // has a nonzero competitor company and a nonzero product, with a null
                        // IDProduto counted as 0. For example, an entry with IDEmpresaConcorrente
                        // 5 and IDProduto null does not count.
                        if (item.Concorrentes != null)
                            hasValue = item.Concorrentes.Where(x => x.IDOportunidade_Produto.Equals(item.IDOportunidade_Produto) 
                            && x.IDEmpresaConcorrente != 0 && x.IDProduto.GetValueOrDefault() != 0).Select(x => x).ToList().Count > 0;

                        if (!hasValue)
                        {
                            // The loop stops at the first product without a valid competitor, so
                            // one message is shown even if several products fail.
                            DCUtils.MostraMensagem(Drarator.Commom.TZ.MSG_OPORTUNIDADEPOSSUIPRODUTOSEMCONCORRENTEEPRODUTO(), DCMessagePosition.BOTTOM);
                            return false;
                        }
                    }
                }
            }

            return true;
        }

        /// <summary>
        /// Applies the same competitor rule as ObrigarProdutoConcorrenteConfigurador, but tests the
        /// closed-lost situation only after finding a product without a valid competitor.
        /// </summary>
        public bool ObrigarProdutoConcorrentePorSituacao(global::com.pelnedex.crm.domain.oportunidade.Oportunidade oportunidade)
        {
            // Obter se está habilitada a validação de produto concorrente para oportunidades fechadas com situação perdida.
            try
            {
                ObrigarProdutoConcorrente = configuracaoDAO.GetConfiguracaoBool(DCConfiguracao.OBRIGAR_PRODUTOCONCORRENTE_PARAOPORTUNIDADE_PERDIDA, "1");
            }
            catch
            {
                ObrigarProdutoConcorrente = false;
            }
            // An opportunity whose ID equals DCOportunidade.OPORTUNIDADE_INCLUSAO, or that has no
            // products, passes without any check.
            if (oportunidade.IDOportunidade != DCOportunidade.OPORTUNIDADE_INCLUSAO && oportunidade.Produtos.Count > 0)
            {
                if (ObrigarProdutoConcorrente)
                {
                    foreach (var item in oportunidade.Produtos)
                    {
                        if (item.Concorrentes != null)
                        {
                            // hasValue is recomputed only for product lines that have a non-null
                            // competitor list and a nonzero IDOportunidade_Produto.
                            if (item.IDOportunidade_Produto != 0)
                                hasValue = item.Concorrentes.Where(x => x.IDOportunidade_Produto.Equals(item.IDOportunidade_Produto) 
                                && x.IDEmpresaConcorrente != 0 && x.IDProduto.GetValueOrDefault() != 0).Select(x => x).ToList().Count > 0;
                        }

                        if (!hasValue)
                        {
                            // A missing competitor is reported only for the closed-lost situation;
                            // in any other situation the loop goes on and the method returns true.
                            if (oportunidade.Situacao.Equals(DCOportunidadeSituacao.COD_OP_SITUACAO_FECHADA_PERDIDA))
                            {
                                DCUtils.MostraMensagem(Drarator.Commom.TZ.MSG_OPORTUNIDADEPOSSUIPRODUTOSEMCONCORRENTEEPRODUTO(), DCMessagePosition.BOTTOM);
                                return false;
                            }
                        }
                    }
                }
            }
            return true;
        }
        #endregion

        /// <summary>
        /// Obtém e monta a menagem de erro oriunda do processo de validação dos dados referentes a uma oportunidade perdida.
        /// </summary>
        /// <param name="label">label do campo validado</param>
        /// <param name="nomenclatura">nomenclatura do campo vindo do banco de dados</param>
        /// <param name="campo">campo propriamente dito</param>
        private static void ObtemMensagemDadosNaoFechamento(string label, string nomenclatura, object campo, ref StringBuilder mensagemDadosNaoFechamento)
        {
            // The database nomenclatura takes precedence over the label when it is non-empty. For
            // example, label "Motivo", nomenclatura null and campo "Preço" append "Motivo:
            // Preço<br />" followed by a line terminator.
            if (!string.IsNullOrEmpty(nomenclatura))
            {
                mensagemDadosNaoFechamento.Append(nomenclatura + ": ");
            }
            else
            {
                mensagemDadosNaoFechamento.Append(label + ": ");
            }
            if (campo != null)
            {
                mensagemDadosNaoFechamento.Append(string.Format("{0}<br />", campo));
            }
            else
            {
                // A null field is shown as "N/D", so each call appends exactly one "name: value"
                // entry.
                mensagemDadosNaoFechamento.Append("N/D<br />");
            }

            mensagemDadosNaoFechamento.AppendLine();
        }

        /// <summary>
        /// Método responsável por exibir mensagem de sucesso no ato do salvamento do registro e atualizar as informações da tela atual.
        /// </summary>
        private void MostraMsgSalvoEAtualizaTela()
        {
            DCUtils.MostraMensagem(GetString(Resource.String.bl_error_attention), GetString(Resource.String.msg_salvo_com_sucesso), DCMessagePosition.BOTTOM);

            // The result intent tells the calling screen which list position was edited
            // (posAtual), that the record was not removed, and that it should reload. Reload is
            // sent as the string "true", not as a boolean.
            Intent returnIntent = new Intent();
            returnIntent.PutExtra("posicaoAtual", posAtual);
            returnIntent.PutExtra("Removido", false);
            returnIntent.PutExtra("Reload", "true");
            SetResult(Result.Ok, returnIntent);
            // oportunidade is reached through the class name because it is static, so its product
            // list is cleared here before the screen closes instead of being left on the shared
            // object.
            OportunidadeActivity.oportunidade.Produtos = null;
            Finish();
        }

        /// <summary>
        /// Returns false when the entered closing date is in the past, and otherwise writes it to
        /// DataFechamentoEsperada. The full date field wins over the month/year field when both
        /// have text.
        /// </summary>
        private bool DataFechamentoValida()
        {
            if (ovTXT_Data.Text != "")
            {
                // The comparison is strict, so a date equal to today is accepted.
                if (DateTime.Parse(ovTXT_Data.Text) < DateTime.Today)
                {
                    return false;
                }
                else
                {
                    oportunidade.DataFechamentoEsperada = DateTime.Parse(ovTXT_Data.Text);
                }
            }
            else if (!string.IsNullOrEmpty(ovTXT_DataMesAno.Text))
            {
                // The text is split at the slash into a month part and a year part.
                string[] data = ovTXT_DataMesAno.Text.Split('/');
                int? mes = data[0].ToInt();
                int? ano = data[1].ToInt();
                // Example: in month 5 of year Y, "04/Y" fails here. "04/Y+1" passes both checks
                // and becomes the first day of April of Y+1. "06/Y-1" fails the year check below.
                if (mes < DateTime.Today.Month && ano <= DateTime.Today.Year)
                {
                    return false;
                }
                if (ano < DateTime.Today.Year)
                {
                    return false;
                }
                // The day is always 1, so a month/year entry stands for the first day of that
                // month.
                oportunidade.DataFechamentoEsperada = new DateTime(ano.Value, mes.Value, 1);
            }
            return true;
        }

        /// <summary>
        /// Returns false at the first rule that fails, after showing its message. PreencheObjeto
        /// has to run first so that every later check reads what is currently on screen.
        /// </summary>
        private async Task<bool> ValidaOportunidade()
        {
            PreencheObjeto();

            if (!fv.Validate(FormElements))
            {
                return false;
            }

            Configuracao configuracao = await configuracaoDAO.GetConfiguracaoAsync(DCConfiguracao.OPORTUNIDADE_REQUER_PRODUTO);
            // A missing setting is treated as "0", so products are required only when the setting
            // exists with the value "1".
            String valor = configuracao?.valor??"0";

            if (valor.Equals("1") && oportunidade.Produtos.Count == 0)
            {
                bool enviarMsgErroObrigatoriedadeProduto = true;

                // A loaded configurator overrides the product requirement: any value other than
                // Obrigatorio suppresses the error. With no configurator, the setting alone
                // decides.
                if(ConfiguradorObrigatoriedade != null && ConfiguradorObrigatoriedade.OportunidadeProduto != OportunidadeConfiguradorObrigatoriedadeValorEnum.Obrigatorio)
                {
                    enviarMsgErroObrigatoriedadeProduto = false;
                }

                if (enviarMsgErroObrigatoriedadeProduto)
                {
                    DCUtils.MostraMensagem(GetString(Resource.String.bl_error_attention), GetString(Resource.String.msg_produto_obrigatorio_oportunidade), DCMessagePosition.BOTTOM);
                    return false;
                }
            }

            // Situation 2 with an empty description is blocked only when
            // _ObrigaMotivoNaoFechamento is set; the configured field name is inserted into the
            // message text.
            if (oportunidade.Situacao == 2 && ovTXT_DescricaoMotivoNaoFechamento.Text.Length == 0)
            {
                if (_ObrigaMotivoNaoFechamento)
                {
                    DCUtils.MostraMensagem(GetString(Resource.String.bl_error_attention), string.Format(GetString(Resource.String.bl_descricao_nao_fechamento), _MotivoNaoFehcamentoDescricaoNomenclatura), DCMessagePosition.BOTTOM);
                    return false;
                }
            }

            // A null or zero value is rejected unless a loaded configurator marks the value as not
            // mandatory, the same override used for products.
            if (!oportunidade.Valor.HasValue || oportunidade.Valor.Value == 0)
            {
                bool enviarMsgErroValor = true;
                if (ConfiguradorObrigatoriedade != null && ConfiguradorObrigatoriedade.OportunidadeValor != OportunidadeConfiguradorObrigatoriedadeValorEnum.Obrigatorio)
                {
                    enviarMsgErroValor = false;
                }

                if (enviarMsgErroValor)
                {
                    DCUtils.MostraMensagem(GetString(Resource.String.bl_error_attention), GetString(Resource.String.ov_ObrigarInformarValor), DCMessagePosition.BOTTOM);
                    return false;
                }
            }

            // Both competitor checks run in turn; either one can stop validation with its own
            // message.
            if (!ObrigarProdutoConcorrenteConfigurador(oportunidade))
            {
                return false;
            }
            if (!ObrigarProdutoConcorrentePorSituacao(oportunidade))
            {
                return false;
            }

            oportunidade.Descricao = ovTXT_Descricao.Text;

            // The current stage is looked up in etapas by the opportunity's stage ID to get the ID
            // used for the date configuration.
            Oportunidade_Funil_Etapa etapa = etapas.Where(x => x.IDOportunidade_Funil_Etapa == oportunidade.IDOportunidade_Funil_Etapa).FirstOrDefault();
            int pos = etapas.IndexOf(etapa);
            long idEtapa = etapa.IDOportunidade_Funil_Etapa;
            // busca supplies PrazoMaximoCadastro, a number of months, and the Nomenclatura used in
            // the message; when busca or its limit is null, neither branch below applies a limit.
            var busca = await new ConfiguradorGestaoOportunidadesDataFechamentoBO().GetConfiguradorGestaoOportunidadesNomenclaturaEDataPorIDFunilEEtapaAsync(idFunil, idEtapa);

            // Here the month/year field takes precedence over the full date field, the reverse of
            // the order used in DataFechamentoValida.
            if (!string.IsNullOrEmpty(ovTXT_DataMesAno.Text))
            {
                string[] data = ovTXT_DataMesAno.Text.Split('/');
                int? mes = data[0].ToInt();
                // The year part is checked for length before it is converted. The ranges below
                // then keep it within 1900–2999, and the month within 1–12.
                if (data[1].Length > 4)
                {
                    DCUtils.MostraMensagem(GetString(Resource.String.bl_error_attention), GetString(Resource.String.msg_data_invalida), DCMessagePosition.BOTTOM);
                    return false;
                }
                int? ano = data[1].ToInt();
                // Months outside 1–12 are rejected before reaching the DateTime constructor.
                if (mes < 1 || mes > 12)
                {
                    DCUtils.MostraMensagem(GetString(Resource.String.bl_error_attention), GetString(Resource.String.msg_data_opor_menor_atual), DCMessagePosition.BOTTOM);
                    return false;
                }
                if (ano < 1900 || ano > 2999)
                {
                    DCUtils.MostraMensagem(GetString(Resource.String.bl_error_attention), GetString(Resource.String.msg_data_invalida), DCMessagePosition.BOTTOM);
                    return false;
                }
                if (busca != null && busca.PrazoMaximoCadastro != null)
                {
                    // Example: with PrazoMaximoCadastro 3 and today on the 10th of month 1,
                    // dataTeste is the 10th of month 4. An entry for month 4 (its first day)
                    // passes and month 5 fails.
                    DateTime dataTeste = DateTime.Today.AddMonths((int)busca.PrazoMaximoCadastro);
                    if (new DateTime((int)ano, (int)mes, 1) > dataTeste)
                    {
                        // A limit of exactly 1 selects the bl_error_invalid_form_data2 resource;
                        // both formats receive the nomenclature and the month count.
                        if (busca.PrazoMaximoCadastro == 1)
                        {
                            DCUtils.MostraMensagem(string.Format(GetString(Resource.String.bl_error_invalid_form_data2), busca.Nomenclatura, busca.PrazoMaximoCadastro), DCMessagePosition.BOTTOM);
                        }
                        else
                        {
                            DCUtils.MostraMensagem(string.Format(GetString(Resource.String.bl_error_invalid_form_data), busca.Nomenclatura, busca.PrazoMaximoCadastro), DCMessagePosition.BOTTOM);
                        }
                        return false;
                    }
                }
            }
            else
            {
                if (busca != null && busca.PrazoMaximoCadastro != null)
                {
                    DateTime dataTeste = DateTime.Today.AddMonths((int)busca.PrazoMaximoCadastro);
                    // The full date is compared including its day. With a limit of 3 months and
                    // today on the 10th, the 11th of the third month ahead fails.
                    if (ovTXT_Data.Text != null && ovTXT_Data.Text != "" && Convert.ToDateTime(ovTXT_Data.Text) > dataTeste)
                    {
                        if (busca.PrazoMaximoCadastro == 1)
                        {
                            DCUtils.MostraMensagem(string.Format(GetString(Resource.String.bl_error_invalid_form_data2), busca.Nomenclatura, busca.PrazoMaximoCadastro), DCMessagePosition.BOTTOM);
                        }
                        else
                        {
                            DCUtils.MostraMensagem(string.Format(GetString(Resource.String.bl_error_invalid_form_data), busca.Nomenclatura, busca.PrazoMaximoCadastro), DCMessagePosition.BOTTOM);
                        }
                        return false;
                    }
                }
            }
            return true;
        }

        /// <summary>
        /// Copies the form into the shared oportunidade object. On every call DataCriacao is
        /// overwritten with the context's current date and IDUsuario with the logged-in user.
        /// </summary>
        private void PreencheObjeto()
        {
            oportunidade.DataCriacao = Contexto.Instance.DataHoraAtual.Date;
            // Empty text leaves the previous closing date and probability in place instead of
            // clearing them.
            if (ovTXT_Data.Text != null && ovTXT_Data.Text != "")
                oportunidade.DataFechamentoEsperada = DateTime.Parse(ovTXT_Data.Text);
            if (ovTXT_Probabilidade.Text != null && ovTXT_Probabilidade.Text != "")
                oportunidade.ProbabilidadeDeFechamento = ovTXT_Probabilidade.Text.ToInt();
            oportunidade.Descricao = ovTXT_Descricao.Text;
            oportunidade.IDUsuario = Contexto.Instance.IDUsuario;
            // An empty value field becomes 0; otherwise the text is parsed with the monetary
            // settings in configMonetaria.
            oportunidade.Valor = string.IsNullOrEmpty(ovTXT_Valor.Text) ? 0 : DCConfiguracoesMonetarias.ParseCurrency(ovTXT_Valor.Text, this.configMonetaria);
            oportunidade.DescricaoMotivoNaoFechamento = ovTXT_DescricaoMotivoNaoFechamento.Text;
            oportunidade.NomeMotivoNaoFechamento = ovTXT_MotivoNaoFechamento.Text;
            // Stores the selected machine type, or 0 when none was selected.
            oportunidade.TipoDeMaquina = tipoDeMaquinaSelecionado.HasValue ? Convert.ToInt64(tipoDeMaquinaSelecionado.Value) : 0;
            // With no purchase reason selected, IDMotivoCompraObjecao becomes null.
            oportunidade.IDMotivoCompraObjecao = MotivoCompraObjecaoSelecionado?.IDMotivoCompraObjecao;
            oportunidade.TelefoneVendedorRevenda = ovTXT_TelefoneVendedorRevenda.Text;
            oportunidade.VendedorRevenda = ovTXT_VendedorRevenda.Text;

            // The async check runs on a thread-pool thread and the caller blocks with Wait until
            // it ends. Its continuations are therefore not queued on the blocked calling thread's
            // context, and the check has finished when PreencheObjeto returns.
            Task.Run(async () =>
            {
                await VerificaSeFunilEEtapaPossuemConfiguracaoTermometro(oportunidade.IDOportunidade_Funil_Etapa, idFunil);
            }).Wait();
        }

        private async void ovLBL_MotivoNaoFechamento_Click(object sender, EventArgs e)
        {
            long? IDUsuario = oportunidade.IDUsuario;
            // An IDUsuario of 0 or -1 is replaced by the logged-in user before loading the
            // reasons.
            if (IDUsuario == 0 || IDUsuario == -1)
                IDUsuario = Contexto.Instance.IDUsuario;

            // The repository query runs through DroidUtils.EditTextTask together with the tapped
            // EditText.
            var lista = await DroidUtils.EditTextTask(async () =>
            {
                var repository = new CRM.Arquitetura.Repository.MotivoNaoFechamentoRepository();
                return await repository.FindAllMotivoNaoFechamentoPorUsuario((long)IDUsuario);
            }, (EditText)sender);

            abreSeletorPopup(Resource.String.bl_seletor_motivoNaoFechamento, lista, (View)sender, (object s1, AdapterView.ItemClickEventArgs e1) =>
            {
                // PreencheObjeto later overwrites NomeMotivoNaoFechamento from
                // ovTXT_MotivoNaoFechamento.Text, so the name saved is the one that field shows at
                // validation time.
                var item = ObjectTypeHelper.Cast<MotivoNaoFechamento>(e1.Parent.GetItemAtPosition(e1.Position));
                oportunidade.NomeMotivoNaoFechamento = item.NomeMotivoNaoFechamento;
                oportunidade.IDOportunidade_Motivo = item.IDOportunidade_Motivo;
            }, () => DBNull.Value);


        }

        #region Parceiro

        /// <summary>
        /// An IDParceiro of 0 means no partner is linked, so only a message is shown. Otherwise the
        /// ID is handed over through the static ParceiroActivity.SetIdParceiro before
        /// StartActivity, not through the intent.
        /// </summary>
        private void ovBL_Parceiro_Ic_Click(object sender, EventArgs e)
        {
            if (oportunidade.IDParceiro == 0)
            {
                DCUtils.MostraMensagem("", GetString(Resource.String.bl_error_invalid_select_saveTheProposal, nomenclaturaParceiro), DCMessagePosition.BOTTOM);
            }
            else
            {
                Intent intent = new Intent(this, typeof(ParceiroActivity));
                ParceiroActivity.SetIdParceiro(oportunidade.IDParceiro);
                StartActivity(intent);
            }
        }

        private void ovBL_ParceiroInfo_Ic_Click(object sender, EventArgs e)
        {
            if (oportunidade.IDParceiro == 0)
            {
                DCUtils.MostraMensagem("", GetString(Resource.String.bl_error_invalid_select_saveTheProposal, nomenclaturaParceiro), DCMessagePosition.BOTTOM);
            }
            else
            {
                // This screen gets its IDs as intent extras; idLocal is added only when the
                // opportunity has a location, so the receiving screen may not get it.
                Intent intent = new Intent(this, typeof(SituacaoCadastralParceiroActivity));
                intent.PutExtra("idParceiro", oportunidade.IDParceiro);
                intent.PutExtra("idEtapa", oportunidade.IDOportunidade_Funil_Etapa);
                if (oportunidade.IDLocal.HasValue)
                {
                    intent.PutExtra("idLocal", oportunidade.IDLocal.Value);
                }
                StartActivity(intent);
            }
        }

        #endregion Parceiro

        /// <summary>
        /// mostra um popup com a lista de parceiros para realizar a troca da revenda
        /// </summary>
        private async void OvTXT_Revenda_Click(object sender, EventArgs e)
        {
            // The reseller list comes from parceiroDAO.findParceiroRevenda, run through
            // DroidUtils.EditTextTask with the tapped field.
            var lista = await DroidUtils.EditTextTask(async () => parceiroDAO.findParceiroRevenda(), (EditText)sender);

            // Picking an item sets the field text, IDRevenda and NomeRevenda together. The
            // dialog-button callback passed last clears only IDRevenda and leaves the text and
            // NomeRevenda unchanged.
            abreSeletorPopup("Revenda", lista, (View)sender, (object s1, AdapterView.ItemClickEventArgs e1) =>
            {
                var item = ObjectTypeHelper.Cast<Parceiro>(e1.Parent.GetItemAtPosition(e1.Position));
                ovTXT_Revenda.Text = item.nome;
                oportunidade.IDRevenda = item.idParceiro;
                oportunidade.NomeRevenda = item.nome;
            }, () => DBNull.Value, null, (object s1, DialogClickEventArgs e1) =>
            {
                oportunidade.IDRevenda = null;
            });

        }

        /// <summary>
        /// Three independent checks run in order: closed-lost, closed-won, in progress. The
        /// closed-won check must come after the first one, because the first block's else branch
        /// hides the billing-date field for every situation that is not closed-lost, and the
        /// closed-won block then shows it again.
        /// </summary>
        private async Task AjustaTelaPelaSituacao(long idSituacaoOportunidade)
        {
            if (idSituacaoOportunidade == DCOportunidadeSituacao.COD_OP_SITUACAO_FECHADA_PERDIDA)
            {
                ovTBR_MotivoNaoFechamentoTitle.Visibility = ViewStates.Visible;
                ovLBL_MotivoNaoFechamento.Visibility = ViewStates.Visible;
                ovLBL_DescricaoMotivoNaoFechamento.Visibility = ViewStates.Visible;

                ovTXT_MotivoNaoFechamento.attr_isRequired = true;
                ovTXT_DescricaoMotivoNaoFechamento.attr_isRequired = true;
                // The expected closing date is locked for closed situations. Only the in-progress
                // situation turns it back on; any other situation leaves its enabled state
                // unchanged.
                ovTXT_Data.Enabled = false;

            }
            else
            {
                ovLBL_DataFaturamento.Visibility = ViewStates.Gone;
                ovTXT_DataFaturamento.Visibility = ViewStates.Gone;
                ovTXT_DataFaturamento.attr_isRequired = false;
                ovTXT_DataFaturamento.Text = string.Empty;

                ovTBR_MotivoNaoFechamentoTitle.Visibility = ViewStates.Gone;
                ovLBL_MotivoNaoFechamento.Visibility = ViewStates.Gone;
                ovLBL_DescricaoMotivoNaoFechamento.Visibility = ViewStates.Gone;

                ovTXT_DescricaoMotivoNaoFechamento.attr_isRequired = false;
                ovTXT_MotivoNaoFechamento.attr_isRequired = false;
                // Leaving the closed-lost situation clears the reason both on screen and on the
                // object, so an old reason is not saved with another situation.
                ovTXT_MotivoNaoFechamento.Text = null;

                oportunidade.NomeMotivoNaoFechamento = null;
                oportunidade.IDOportunidade_Motivo = null;
                oportunidade.DescricaoMotivoNaoFechamento = string.Empty;
            }

            if (idSituacaoOportunidade == DCOportunidadeSituacao.COD_OP_SITUACAO_FECHADA_GANHA)
            {
                // The billing-date label uses the configured nomenclature when a configuration
                // exists, and the bl_met_closing_date string otherwise. The closed-won changes
                // below are applied only after this lookup completes.
                var config = await new ConfiguradorGestaoOportunidadesDataPrevisaoFechamentoBO().GetConfigExisteNomenclaturaFaturamentoAsync();

                string nomenclatura = GetString(Resource.String.bl_met_closing_date);
                if (config != null)
                {
                    nomenclatura = config.Nomenclatura;
                }
                ovLBL_DataFaturamento.Text = nomenclatura;
                ovLBL_DataFaturamento.Visibility = ViewStates.Visible;
                ovTXT_DataFaturamento.Visibility = ViewStates.Visible;
                ovTXT_DataFaturamento.attr_isRequired = true;
                ovLBL_Tipo_Status.Visibility = ViewStates.Visible;
                ovLBL_Data_Status.Visibility = ViewStates.Visible;
                ovTXT_Data.Enabled = false;
            }
            else
            {
                ovLBL_DataFaturamento.Visibility = ViewStates.Gone;
                ovTXT_DataFaturamento.Visibility = ViewStates.Gone;
                ovTXT_DataFaturamento.attr_isRequired = false;
                ovTXT_DataFaturamento.Text = string.Empty;
                ovTXT_Tipo_Status.Text = null;
                ovTXT_Data_Status.Text = null;

                ovLBL_Tipo_Status.Visibility = ViewStates.Gone;
                ovLBL_Data_Status.Visibility = ViewStates.Gone;

                // Any situation other than closed-won drops the status type and status date from
                // the object as well as from the screen.
                oportunidade.IDOportunidade_Tipo_Status = null;
                oportunidade.DataTipoStatus = null;
            }

            if (idSituacaoOportunidade == DCOportunidadeSituacao.COD_OP_SITUACAO_EMANDAMENTO)
            {
                ovTXT_Data.Enabled = true;
            }
        }
    }
}
