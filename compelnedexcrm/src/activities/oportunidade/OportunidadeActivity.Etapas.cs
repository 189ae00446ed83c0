/*
 * Part of the opportunity screen that draws the funnel stages as a row of tappable labels, tracks
 * the selected stage and sets which form fields are required from the stage configurations.
 * PreencheEtapas builds the row and OnClick handles a stage tap; both load the first active
 * requirement configuration for the current stage into ConfiguradorObrigatoriedade before
 * validaObrigatoriedade reads it. ExibeAcaoObrigatoriedade offers a route to the partner's
 * registration status, using request code 97, which OnActivityResult matches to re-run the check.
 * The AlterouRegistros methods compare the form with the stored opportunity, and OnActivityResult
 * recomputes the product total and the converted value.
 */
using System;
using System.Collections.Generic;
using Android.App;
using Android.Content.PM;
using Android.Views;
using com.pelnedex.crm.arquitetura.cm.geral;
using com.pelnedex.crm.arquitetura.repository.oportunidade;
using com.pelnedex.crm.domain.oportunidade;
using CRM.Entidades.entidades;
using CRM.Regras.regras;
using System.Linq;
using Android.Content;
using Android.Runtime;
using CRM.Entidades.enums;
using CRM;
using Android.Widget;
using System.Threading;
using System.Threading.Tasks;
using System.Globalization;
using Android.Content.Res;
using static com.pelnedex.crm.utils.componentes.CustomFormEditText;
using Android.OS;
using System.Text;
using Android.Graphics;
using Oportunidade_Produto = com.pelnedex.crm.domain.oportunidade.Oportunidade_Produto;

namespace com.pelnedex.crm.activities.oportunidade
{
    public partial class OportunidadeActivity : CRMActivity, View.IOnClickListener
    {
        /// <summary>
        /// Walks the stages from the first up to posAtual and finds the first one whose active
        /// configuration reports a pending partner registration, then shows a single action
        /// offering to open the partner's registration status screen.
        /// </summary>
        private async void ExibeAcaoObrigatoriedade()
        {
            List<OportunidadeConfiguradorObrigatoriedadePorEtapa> ConfiguradorObrigatoriedadePorEtapas;

            var obrigatoriedadeBO = new OportunidadeConfiguradorObrigatoriedadePorEtapaBO();

            // The bound is inclusive, so the selected stage itself is checked. With posAtual = 2,
            // stages 0, 1 and 2 are checked in that order.
            for (int indice = 0; indice <= posAtual; indice++)
            {               
                if (etapas.Count == 0)
                {
                    break;
                }

                // Each stage gets its own configuration query, so this loop makes up to posAtual +
                // 1 awaited calls.
                ConfiguradorObrigatoriedadePorEtapas = await obrigatoriedadeBO.GetListAsync(etapas[indice].IDOportunidade_Funil_Etapa);

                // Only the first configuration with Ativo == 1 counts; with none, the value is
                // null and the stage is skipped.
                var ObrigatoriedadeEtapa = ConfiguradorObrigatoriedadePorEtapas.Where(x => x.Ativo == 1).FirstOrDefault();

                if (ObrigatoriedadeEtapa != null && await obrigatoriedadeBO.ParceiroPossuiCadastroPendente(ObrigatoriedadeEtapa, oportunidade.IDParceiro, oportunidade.IDLocal))
                {
                    // Stores the name of the earliest blocking stage, and the break keeps later
                    // stages from overwriting it.
                    EtapaBloqueada = etapas[indice].Nome;
                    break;
                }
            }


            // The message uses EtapaBloqueada as it stands after the loop.
            ItemSeletorAcao acao = new ItemSeletorAcao
            {
                requestCode = 97,
                icone = Resource.Drawable.ic_sync_problem_gray_24dp,
                texto = $"Parceiro Possui cadastros pendentes na etapa {EtapaBloqueada}. Deseja acessar a Situação Cadastral do Parceiro?",
                acao = (requestCode) =>
                {
                    Intent activity = new Intent(this, typeof(SituacaoCadastralParceiroActivity));
                    activity.PutExtra("idParceiro", oportunidade.IDParceiro);
                    // idEtapa is the opportunity's current stage id, not the stage found by the
                    // loop.
                    activity.PutExtra("idEtapa", oportunidade.IDOportunidade_Funil_Etapa);

                    // idLocal is sent only when the opportunity has a location, so the receiving
                    // screen must handle its absence.
                    if (oportunidade.IDLocal.HasValue) activity.PutExtra("idLocal", oportunidade.IDLocal.Value);

                    StartActivityForResult(activity, requestCode);
                }
            };

            // Runs when the selector closes, so the save is tried again with the block state
            // recomputed.
            Action action = () =>
            {
                ValidaSalvamento();
            };

            ExibeAcao(acao, action);
        }

        /// <summary>
        /// Recomputes bloqueiaSalvamento before calling Salvar, so the save sees the current block
        /// state and not an older value.
        /// </summary>
        private async void ValidaSalvamento()
        {
            bloqueiaSalvamento = await DeveBloquearSalvamentoOportunidade();

            Salvar();
        }

        /// <summary>
        /// Replaces the acoes list with just this one item on each call, then opens the selector
        /// under the creation title, anchored to the client field. eventoFecharSeletor is passed on
        /// unchanged and may be null.
        /// </summary>
        public void ExibeAcao(ItemSeletorAcao acao, Action eventoFecharSeletor = null)
        {
            acoes = new List<ItemSeletorAcao>();

            acoes.Add(acao);

            abreSeletorAcao(GetString(Resource.String.oportunidade_criar_label_titulo), ovTXT_Cliente, acoes, eventoFecharSeletor);
        }
        /// <summary>
        /// Rebuilds the stage row from etapas, colours each label by its position relative to
        /// posicaoAtual, then loads the active configuration for the opportunity's stored stage and
        /// applies the field requirements.
        /// </summary>
        private async Task PreencheEtapas(int posicaoAtual)
        {
            // Clearing first means that calling this again does not add duplicate labels.
            lvEtapas.RemoveAllViews();
            foreach (Oportunidade_Funil_Etapa opoFunilEtapa in etapas)
            {
                TextView tv = new TextView(this);
                // The tag holds the stage's index in etapas; OnClick converts it back to select
                // the stage.
                tv.Tag = etapas.IndexOf(opoFunilEtapa);
                tv.Text = opoFunilEtapa.Nome;
                tv.SetPadding(55, 0, 20, 0);
                tv.SetMaxWidth(350);
                tv.Gravity = GravityFlags.Center;
                // The activity itself is the click listener, so each tap on a stage goes to
                // OnClick.
                tv.SetOnClickListener(this);
                var param = new LinearLayout.LayoutParams(ViewGroup.LayoutParams.WrapContent, ViewGroup.LayoutParams.MatchParent);
                param.Gravity = GravityFlags.Center;
                param.Gravity = GravityFlags.CenterVertical;
                tv.LayoutParameters = param;
                tv.Background = null;
                lvEtapas.AddView(tv);
                // The index is taken from the child count just after the add, so it matches the
                // label's position in the row.
                var indice = lvEtapas.ChildCount - 1;
                // Labels up to and including the current stage show as completed, the very first
                // with its own background. The next stage gets a distinct style, and all later
                // ones a neutral style.
                if (indice <= posicaoAtual)
                {
                    if (indice == 0)
                    {
                        tv.SetBackgroundResource(Resource.Drawable.funil_detalhe_primeiro_backgorund);
                    }
                    else
                    {
                        tv.SetBackgroundResource(Resource.Drawable.funil_detalhe_etapa_anterior_backgorund);
                    }
                }
                else if (indice == posicaoAtual + 1)
                {
                    tv.SetBackgroundResource(Resource.Drawable.funil_detalhe_proxima_etapa_backgorund);
                }
                else
                {
                    tv.SetBackgroundResource(Resource.Drawable.funil_detalhe_outras_etapas_backgorund);
                }
                // Awaits a 1 ms background sleep after each label, so the loop gives up control
                // between labels and then resumes on the captured context.
                await Task.Run(() => { Thread.Sleep(1); });
            }

            List<OportunidadeConfiguradorObrigatoriedadePorEtapa> ConfiguradorObrigatoriedadePorEtapas;

            var obrigatoriedadeBO = new OportunidadeConfiguradorObrigatoriedadePorEtapaBO();

            // The configuration is looked up by the opportunity's stored stage id, not by
            // posicaoAtual.
            ConfiguradorObrigatoriedadePorEtapas = await obrigatoriedadeBO.GetListAsync(oportunidade.IDOportunidade_Funil_Etapa);

            var Obrigatoriedade = ConfiguradorObrigatoriedadePorEtapas.Where(x => x.Ativo == 1).FirstOrDefault();

            // Must be set before validaObrigatoriedade runs, because that method reads this field
            // for the current stage's rules.
            ConfiguradorObrigatoriedade = Obrigatoriedade;

            try
            {
                validaObrigatoriedade(posicaoAtual);
            }
            catch (Exception ex)
            {
            }
        }

        /// <summary>
        /// Sets each field's required flag in three passes: defaults, relaxations from the current
        /// stage's configuration, then requirements carried over from every stage up to posicao.
        /// </summary>
        public async void validaObrigatoriedade(int posicao)
        {
            // Defaults: contact and origin optional; value, date, location and probability
            // required.
            ovTXT_Contato.attr_isRequired = false;
            ovTXT_Origem.attr_isRequired = false;
            ovTXT_Valor.attr_isRequired = true;
            ovTXT_Data.attr_isRequired = true;
            ovTXT_Local.attr_isRequired = true;
            ovTXT_Probabilidade.attr_isRequired = true;

            // With no active configuration for the current stage, the defaults above stay in place
            // for this pass.
            if (ConfiguradorObrigatoriedade != null)
            {
                // Any setting other than Aparece_Em_Branco_E_Obrigatorio makes the field optional
                // for the current stage.
                if (ConfiguradorObrigatoriedade.OportunidadeValor != OportunidadeConfiguradorObrigatoriedadeValorEnum.Aparece_Em_Branco_E_Obrigatorio)
                {
                    ovTXT_Valor.attr_isRequired = false;
                }

                if (ConfiguradorObrigatoriedade.OportunidadeContato != OportunidadeConfiguradorObrigatoriedadeValorEnum.Aparece_Em_Branco_E_Obrigatorio)
                {
                    ovTXT_Contato.attr_isRequired = false;
                }

                if (ConfiguradorObrigatoriedade.OportunidadeLocal != OportunidadeConfiguradorObrigatoriedadeValorEnum.Aparece_Em_Branco_E_Obrigatorio)
                {
                    ovTXT_Local.attr_isRequired = false;
                }

                if (ConfiguradorObrigatoriedade.OportunidadeOrigem != OportunidadeConfiguradorObrigatoriedadeValorEnum.Aparece_Em_Branco_E_Obrigatorio)
                {
                    ovTXT_Origem.attr_isRequired = false;
                }

                if (ConfiguradorObrigatoriedade.OportunidadeProbabilidadeDeFechamento != OportunidadeConfiguradorObrigatoriedadeValorEnum.Aparece_Em_Branco_E_Obrigatorio)
                {
                    ovTXT_Probabilidade.attr_isRequired = false;
                }

                // Reseller fields also become optional when their row is hidden. These three
                // fields are only ever set to false here, so if neither condition holds their flag
                // keeps its earlier value.
                if (ConfiguradorObrigatoriedade.Revenda != OportunidadeConfiguradorObrigatoriedadeValorEnum.Aparece_Em_Branco_E_Obrigatorio || ovTR_Revenda.Visibility == ViewStates.Gone)
                {
                    ovTXT_Revenda.attr_isRequired = false;
                }

                if (ConfiguradorObrigatoriedade.VendedorRevenda != OportunidadeConfiguradorObrigatoriedadeValorEnum.Aparece_Em_Branco_E_Obrigatorio || ovTR_VendedorRevenda.Visibility == ViewStates.Gone)
                {
                    ovTXT_VendedorRevenda.attr_isRequired = false;
                }

                if (ConfiguradorObrigatoriedade.TelefoneVendedorRevenda != OportunidadeConfiguradorObrigatoriedadeValorEnum.Aparece_Em_Branco_E_Obrigatorio || ovTR_TelefoneVendedorRevenda.Visibility == ViewStates.Gone)
                {
                    ovTXT_TelefoneVendedorRevenda.attr_isRequired = false;
                }

                // Expected closing date is the only field set both ways from the current stage's
                // configuration. The loop below does not touch it.
                if (ConfiguradorObrigatoriedade.OportunidadeDataFechamentoEsperada != OportunidadeConfiguradorObrigatoriedadeValorEnum.Aparece_Em_Branco_E_Obrigatorio)
                {
                    ovTXT_Data.attr_isRequired = false;
                }
                else
                {
                    ovTXT_Data.attr_isRequired = true;
                }
            }
            await BlouqearLiberarValorUnitario();
            // Cleared here so that a later save check starts from an unblocked state.
            bloqueiaSalvamento = false;

            // Goes back from the selected stage to the first one. A field is required if any of
            // those stages marks it Aparece_Em_Branco_E_Obrigatorio, so requirements add up across
            // stages. For example, contact required at stage 0 stays required at stage 3 even if
            // stage 3 relaxes it.
            for (int indice = posicao; indice >= 0; indice--)
            {
                List<OportunidadeConfiguradorObrigatoriedadePorEtapa> configuradorObrigatoriedades = await new OportunidadeConfiguradorObrigatoriedadePorEtapaBO().GetListAsync(etapas[indice].IDOportunidade_Funil_Etapa);

                // This local shadows the field of the same name, so the loop never changes the
                // stored current-stage configuration.
                OportunidadeConfiguradorObrigatoriedadePorEtapa ConfiguradorObrigatoriedade = configuradorObrigatoriedades.Where(x => x.Ativo == 1).FirstOrDefault();

                if (ConfiguradorObrigatoriedade != null)
                {
                    if (ConfiguradorObrigatoriedade.OportunidadeContato == OportunidadeConfiguradorObrigatoriedadeValorEnum.Aparece_Em_Branco_E_Obrigatorio)
                    {
                        ovTXT_Contato.attr_isRequired = true;
                    }

                    if (ConfiguradorObrigatoriedade.OportunidadeLocal == OportunidadeConfiguradorObrigatoriedadeValorEnum.Aparece_Em_Branco_E_Obrigatorio)
                    {
                        ovTXT_Local.attr_isRequired = true;
                    }

                    if (ConfiguradorObrigatoriedade.OportunidadeOrigem == OportunidadeConfiguradorObrigatoriedadeValorEnum.Aparece_Em_Branco_E_Obrigatorio)
                    {
                        ovTXT_Origem.attr_isRequired = true;
                    }

                    if (ConfiguradorObrigatoriedade.OportunidadeProbabilidadeDeFechamento == OportunidadeConfiguradorObrigatoriedadeValorEnum.Aparece_Em_Branco_E_Obrigatorio)
                    {
                        ovTXT_Probabilidade.attr_isRequired = true;
                    }

                    if (ConfiguradorObrigatoriedade.OportunidadeValor == OportunidadeConfiguradorObrigatoriedadeValorEnum.Aparece_Em_Branco_E_Obrigatorio)
                    {
                        ovTXT_Valor.attr_isRequired = true;
                    }
                }
            }

            try
            {
                // Re-applies validation to the registered form elements so the new required flags
                // take effect. Nothing is done when no elements are registered.
                if (CRMActivity.FormElements != null)
                {
                    CRMActivity.fv.PrepareValidation(CRMActivity.FormElements, false, true);
                }
            }
            catch(Exception ex)
            {

            }
        }

        /// <summary>
        /// Handles a tap on a stage label: makes that stage current on the opportunity, reloads its
        /// configuration and requirements, recolours the row and refreshes the stage-dependent
        /// sections.
        /// </summary>
        public async void OnClick(View v)
        {
            // The tag was set to the stage index in PreencheEtapas.
            posAtual = Convert.ToInt32(v.Tag);
            oportunidade.IDOportunidade_Funil_Etapa = etapas[posAtual].IDOportunidade_Funil_Etapa;
            oportunidade.NomeEtapa = etapas[posAtual].Nome;

            List<OportunidadeConfiguradorObrigatoriedadePorEtapa> configuradorObrigatoriedades = await new OportunidadeConfiguradorObrigatoriedadePorEtapaBO().GetListAsync(oportunidade.IDOportunidade_Funil_Etapa);

            OportunidadeConfiguradorObrigatoriedadePorEtapa ConfiguradorObrigatoriedade = configuradorObrigatoriedades.Where(x => x.Ativo == 1).FirstOrDefault();

            // Stored before validaObrigatoriedade, which reads the field.
            this.ConfiguradorObrigatoriedade = ConfiguradorObrigatoriedade;

            // This method is async void and is not awaited, so the code below can run before its
            // requirement loop finishes.
            validaObrigatoriedade(posAtual);
            ExibicaoIconeSituacaoCadastral();

            // Same colouring rule as PreencheEtapas. With posAtual = 2 and five stages: 0 first
            // style, 1 and 2 previous style, 3 next style, 4 other style.
            for (int indice = 0; indice < lvEtapas.ChildCount; indice++)
            {
                TextView tView = (TextView)lvEtapas.GetChildAt(indice);
                if (indice <= posAtual)
                {
                    if (indice == 0)
                    {
                        tView.SetBackgroundResource(Resource.Drawable.funil_detalhe_primeiro_backgorund);
                    }
                    else
                    {
                        tView.SetBackgroundResource(Resource.Drawable.funil_detalhe_etapa_anterior_backgorund);
                    }
                }
                else if (indice == posAtual + 1)
                {
                    tView.SetBackgroundResource(Resource.Drawable.funil_detalhe_proxima_etapa_backgorund);
                }
                else
                {
                    tView.SetBackgroundResource(Resource.Drawable.funil_detalhe_outras_etapas_backgorund);
                }
            }
            // These checks are awaited one after another, each with the newly selected stage and
            // the current funnel.
            await VerificaSeFunilEEtapaPossuemConfiguracaoTermometro(oportunidade.IDOportunidade_Funil_Etapa, idFunil);
            await VerificaSeFunilEEtapaPossuemConfiguracaoNomenclatura(oportunidade.IDOportunidade_Funil_Etapa, idFunil);
            await VerificaSeFunilEEtapaPossuemConfiguracaoVendaDiretaFabrica(oportunidade.IDOportunidade_Funil_Etapa, idFunil);
            await VerificaSeMostraDataPrevisaoFaturamento(oportunidade.Situacao);
            await VerificaSeMostraMotivoCompraObjecao(oportunidade.IDOportunidade_Funil_Etapa, idFunil);
        }

        /// <summary>
        /// Sets the billing-forecast label text, then its visibility and required flag, from the
        /// situation and the funnel and stage configuration.
        /// </summary>
        private async Task VerificaSeMostraDataPrevisaoFaturamento(long idSituacao)
        {
            var ConfigExisteNomenclatura = await new ConfiguradorGestaoOportunidadesDataPrevisaoFechamentoBO().GetConfigExisteNomenclaturaFaturamentoAsync();
            var Nomenclatura = Resources.GetString(Resource.String.oportunidade_label_previsao_faturamento);

            // A configured nomenclature replaces the default label from resources.
            if (ConfigExisteNomenclatura != null)
            {
                Nomenclatura = ConfigExisteNomenclatura.Nomenclatura;
            }

            ovLBL_DataFaturamento.Text = Nomenclatura;


            // Situation 1 always shows the billing date and makes it required. Any other situation
            // shows it only if the funnel has a configuration and the stage has a billing
            // nomenclature configured.
            if (idSituacao != 1)
            {
                var ConfigExiste = await new ConfiguradorGestaoOportunidadesDataPrevisaoFechamentoBO().GetConfiguradorGestaoOportunidadesNomenclaturaEDataPrevisaoPorIDFunilAsync(idFunil);

                if (ConfigExiste !=  null)
                {
                    var possuiNomenclatura = await VerificaSeFunilEEtapaPossuemConfiguracaoNomenclaturaFaturamento(oportunidade.IDOportunidade_Funil_Etapa, idFunil);

                    if (possuiNomenclatura == true)
                    {
                        ovLBL_DataFaturamento.Visibility = ViewStates.Visible;
                        ovTXT_DataFaturamento.Visibility = ViewStates.Visible;
                        ovTXT_DataFaturamento.attr_isRequired = true;
                    }
                    else
                    {
                        ovLBL_DataFaturamento.Visibility = ViewStates.Gone;
                        ovTXT_DataFaturamento.Visibility = ViewStates.Gone;
                        ovTXT_DataFaturamento.attr_isRequired = false;
                    }
                }
                else
                {
                    ovLBL_DataFaturamento.Visibility = ViewStates.Gone;
                    ovTXT_DataFaturamento.Visibility = ViewStates.Gone;
                    ovTXT_DataFaturamento.attr_isRequired = false;
                }
            }
            else
            {
                ovLBL_DataFaturamento.Visibility = ViewStates.Visible;
                ovTXT_DataFaturamento.Visibility = ViewStates.Visible;
                ovTXT_DataFaturamento.attr_isRequired = true;
            }

            // Refreshes validation so a date field that was hidden is no longer enforced and a
            // shown one is.
            if (CRMActivity.FormElements != null)
            {
                CRMActivity.fv.PrepareValidation(CRMActivity.FormElements, false, true);
            }
        }

        /// <summary>
        /// True when the query for this funnel and opportunity id returns at least one record. The
        /// -1 argument is passed as it stands.
        /// </summary>
        private async Task<bool> PossuiOportunidade()
        {
            List<global::com.pelnedex.crm.domain.oportunidade.Oportunidade> retorno = await oportunidadeDAO.GetOportunidadesSync(idFunil, -1, idOportunidade, true);

            return retorno.FirstOrDefault() != null;
        }

        /// <summary>
        /// Compares the stored opportunity with the form field by field and returns true at the
        /// first difference. It also returns true when nothing is stored yet, so a new opportunity
        /// counts as changed.
        /// </summary>
        private async Task<bool> AlterouRegistros()
        {
            // Verifica se já existe algum registro gravado para a Oportunidade
            List<global::com.pelnedex.crm.domain.oportunidade.Oportunidade> oportunidadeEncontrada = await oportunidadeDAO.GetOportunidadesSync(idFunil, -1, idOportunidade, true);
            var opor = oportunidadeEncontrada.FirstOrDefault();
            
            // With no stored record, every field counts as new.
            if (opor == null)
                return true;

            // Verifica se foi alterado o campo Descricao
            if ((opor.Descricao ?? string.Empty).Equals(ovTXT_Descricao.Text) == false)
                return true;

            // Verifica se foi alterado o campo Valor
            NumberFormatInfo formatoMonetario = DCConfiguracoesMonetarias.GetNumberFormatter();

            // The value is compared against valorTotalProdutos, not the stored record, and only
            // when the field has text. An empty value field never counts as a change.
            if (string.IsNullOrEmpty(ovTXT_Valor.Text) == false && valorTotalProdutos.Equals(DCConfiguracoesMonetarias.ParseCurrency(ovTXT_Valor.Text, formatoMonetario)) == false)
                return true;

            // Verifica se foi alterado o campo NomeParceiro
            if ((opor.NomeParceiro ?? string.Empty).Equals(ovTXT_Cliente.Text) == false)
                return true;

            // Verifica se foi alterado o campo NomeContato
            if ((opor.NomeContato ?? string.Empty).Equals(ovTXT_Contato.Text) == false)
                return true;

            // Verifica se foi alterado o campo NomeLocal
            if ((opor.NomeLocal ?? string.Empty).Equals(ovTXT_Local.Text) == false)
                return true;

            // Verifica se foi alterado o campo MotivoNaoFechamento
            if ((opor.NomeMotivoNaoFechamento ?? string.Empty).Equals(ovTXT_MotivoNaoFechamento.Text) == false)
                return true;

            // Verifica se foi alterado o campo DescricaoMotivoNaoFechamento
            if ((opor.DescricaoMotivoNaoFechamento ?? string.Empty).Equals(ovTXT_DescricaoMotivoNaoFechamento.Text) == false)
                return true;

            // Verifica se foi alterado o campo Situacao
            var possivelSituacoes = SituacaoAndroidOportunidade().Where(x => x.idSituacaoOportunidade == Convert.ToDecimal(oportunidade.Situacao)).Select(s => s.descricao);

            // The situation description is found from the in-memory opportunity's Situacao and
            // compared with the displayed text. An unknown situation gives an empty string.
            if ((possivelSituacoes.FirstOrDefault() ?? string.Empty).Equals(ovTXT_Situacao.Text) == false)
                return true;

            // Verifica se foi alterado o campo DataFechamentoEsperada
            if (opor.DataFechamentoEsperada.Equals(ovTXT_Data.Text.ParseDateTime()) == false)
                return true;

            // Verifica se foi alterado o campo DataPrevisaoFaturamento
            if (opor.DataPrevisaoFaturamento.Equals(ovTXT_DataFaturamento.Text.ParseDateTime()) == false)
                return true;

            // Verifica se foi alterado o campo ProbabilidadeDeFechamento
            if (opor.ProbabilidadeDeFechamento.Equals(ovTXT_Probabilidade.Text.ToInt()) == false)
                return true;

            // Reached only when every compared field matches, with null stored strings counting as
            // equal to empty text.
            return false;
        }

        /// <summary>
        /// Synchronous version of AlterouRegistros. It reads through GetOportunidades2 and finds
        /// the situation from the stored record's Situacao.
        /// </summary>
        private bool AlterouRegistrosNSync()
        {
            // Verifica se já existe algum registro gravado para a Oportunidade
            global::com.pelnedex.crm.domain.oportunidade.Oportunidade opor = oportunidadeDAO.GetOportunidades2(idFunil, -1, idOportunidade, true).FirstOrDefault();
            
            // Unlike AlterouRegistros, a missing stored record here gives false, meaning no
            // change.
            if (opor == null)
                return false;

            // Verifica se foi alterado o campo Descricao
            if ((opor.Descricao ?? string.Empty).Equals(ovTXT_Descricao.Text) == false)
                return true;

            // Verifica se foi alterado o campo Valor
            NumberFormatInfo formatoMonetario = DCConfiguracoesMonetarias.GetNumberFormatter();

            // Same rule as in AlterouRegistros: compared with the product total and skipped when
            // the field is empty.
            if (string.IsNullOrEmpty(ovTXT_Valor.Text) == false && valorTotalProdutos.Equals(DCConfiguracoesMonetarias.ParseCurrency(ovTXT_Valor.Text, formatoMonetario)) == false)
                return true;

            // Verifica se foi alterado o campo NomeParceiro
            if ((opor.NomeParceiro ?? string.Empty).Equals(ovTXT_Cliente.Text) == false)
                return true;

            // Verifica se foi alterado o campo NomeContato
            if ((opor.NomeContato ?? string.Empty).Equals(ovTXT_Contato.Text) == false)
                return true;

            // Verifica se foi alterado o campo NomeLocal
            if ((opor.NomeLocal ?? string.Empty).Equals(ovTXT_Local.Text) == false)
                return true;

            // Verifica se foi alterado o campo MotivoNaoFechamento
            if ((opor.NomeMotivoNaoFechamento ?? string.Empty).Equals(ovTXT_MotivoNaoFechamento.Text) == false)
                return true;

            // Verifica se foi alterado o campo DescricaoMotivoNaoFechamento
            if ((opor.DescricaoMotivoNaoFechamento ?? string.Empty).Equals(ovTXT_DescricaoMotivoNaoFechamento.Text) == false)
                return true;

            // Verifica se foi alterado o campo Situacao
            var possivelSituacoes = SituacaoAndroidOportunidade().Where(x => x.idSituacaoOportunidade == Convert.ToDecimal(opor.Situacao)).Select(s => s.descricao);

            // Uses opor.Situacao, so a situation changed only in memory shows up here as a
            // mismatch with the stored description.
            if ((possivelSituacoes.FirstOrDefault() ?? string.Empty).Equals(ovTXT_Situacao.Text) == false)
                return true;

            // Verifica se foi alterado o campo DataFechamentoEsperada
            if (opor.DataFechamentoEsperada.Equals(ovTXT_Data.Text.ParseDateTime()) == false)
                return true;

            // Verifica se foi alterado o campo DataPrevisaoFaturamento
            if (opor.DataPrevisaoFaturamento.Equals(ovTXT_DataFaturamento.Text.ParseDateTime()) == false)
                return true;

            // Verifica se foi alterado o campo ProbabilidadeDeFechamento
            if (opor.ProbabilidadeDeFechamento.Equals(ovTXT_Probabilidade.Text.ToInt()) == false)
                return true;

            var possivelSituacoFechamento = SituacaoAndroidOportunidade().Where(x => x.idSituacaoOportunidade == Convert.ToDecimal(opor.Situacao)).Select(s => s.descricao).FirstOrDefault();

            // Reached only when every compared field matches the stored record.
            return false;
        }

        /// <summary>
        /// Calls base.OnBackPressed first and then sets the Canceled result.
        /// </summary>
        public override void OnBackPressed()
        {
            base.OnBackPressed();
            SetResult(Result.Canceled);
        }

        /// <summary>
        /// Handles every returning child screen. Request code 97 repeats the pending-registration
        /// check. In all cases it then rebuilds the form validation and recomputes the product
        /// total and the converted value.
        /// </summary>
        protected override void OnActivityResult(int requestCode, [GeneratedEnum] Result resultCode, Intent data)
        {
            if (requestCode == 97)
            {
                // Clears the window before ExibeAcaoObrigatoriedade runs again, which can show the
                // action once more if registrations are still pending.
                limpaJanela();
                ExibeAcaoObrigatoriedade();
            }

            // Form elements are collected again from the page scroll view, so fields changed by
            // the child screen are validated.
            CRMActivity.FormElements = CRMActivity.el.ItensMenu(ovSCV_Page, false);
            CRMActivity.fv.PrepareValidation(CRMActivity.FormElements, false, true);

            // Reset before summing so totals do not add up across calls. With no products it stays
            // 0 and the value field is left unchanged.
            valorTotalProdutos = 0;
            var produtos = oportunidade.Produtos.ToList();

            if (oportunidade.Produtos.Count > 0)
            {
                foreach (Oportunidade_Produto produto in produtos)
                {
                    // For example, products with totals 100 and 50.5 give 150.5, shown in the
                    // configured currency format.
                    valorTotalProdutos += produto.Total;
                }

                ovTXT_Valor.Text = String.Format(configMonetaria, "{0:C}", valorTotalProdutos.ValueOuZero());
                // With products present, the value comes from their sum, so manual entry is turned
                // off.
                ovTXT_Valor.Focusable = false;
            }

            RecalculaValorAtualizado();
            base.OnActivityResult(requestCode, resultCode, data);
        }

        /// <summary>
        /// Sets the updated value to the value field times the exchange rate, both read with
        /// configMonetaria. For example, a value of 200 and a rate of 5 show 1000 in the currency
        /// format.
        /// </summary>
        private void RecalculaValorAtualizado()
        {
            decimal cambioAtual = DCConfiguracoesMonetarias.ParseCurrency(ovTXT_Cambio.Text, configMonetaria);
            decimal valorString = DCConfiguracoesMonetarias.ParseCurrency(ovTXT_Valor.Text, configMonetaria);
            string valorAtualizado = String.Format(configMonetaria, "{0:C}", valorString * cambioAtual);
            ovTXT_ValorAtualizado.Text = valorAtualizado;
        }
    }
}
