/*
 * Sets which widgets of the field-demonstration form are enabled, visible or required, using
 * shared state on CampoDemonstrativoController: the current record, its read-only flag and the
 * configurator. It also loads the entities behind the selectors and decides what happens when the
 * user leaves the screen. ControlaComponentes applies the read-only and configurator rules and
 * ends by calling VerificarRegiao. OnBackPressed combines AssociaValoresCampos with
 * AlterouRegistro, which compares the in-memory record against the stored one, to decide whether
 * to ask about saving before the base back navigation runs. OnActivityResult can undo the
 * technological-level lock and rebuilds FormElements from the view tree.
 */
using System.Linq;
using Android.Text;
using System.Threading.Tasks;
using System.Collections.Generic;
using CRM.Entidades.entidades;
using com.pelnedex.crm.activities.parceiro;
using Android.Graphics;
using Android.Views;
using Android.Widget;
using CRM.Regras.regras;
using CRM.Entidades.enums;

using com.pelnedex.crm.arquitetura.cm.geral;
using System;
using com.pelnedex.crm.utils;
using com.pelnedex.crm.utils.componentes;
using Drarator.Commom;
using Android.App;
using Android.Content;
using Android.Runtime;
using CRM;

namespace com.pelnedex.crm.activities.campodemonstrativo
{
    public partial class CampoDemonstrativoActivity : CRMActivity
    {
        /// <summary>
        /// When the record is read-only, the contact buttons start disabled. One of two things then
        /// happens: if the situation forbids editing, every form item goes to the final
        /// PrepareValidation call with the true flag; otherwise the configurator's editable fields
        /// are re-enabled and split into their own list. The correction, technological-level and
        /// region rules apply in both modes.
        /// </summary>
        private void ControlaComponentes()
        {
            ovLBL_Parceiro.Text = nomenclaturaParceiro;
            // Não habilita se tiver algum produto adicionado na lista
            ovTXT_Safra.Enabled = (CampoDemonstrativoController.CampoDemonstrativo.ListaProduto.Count == 0 && CampoDemonstrativoController.CampoDemonstrativo.ListaProdutoConcorrente.Count == 0) ? true : false;

            // se estiver em modo SOMENTE LEITURA
            if (CampoDemonstrativoController.CampoDemonstrativo.SomenteLeitura)
            {
                // FormElements is rebuilt from ovTL_Parent first, because both branches below read
                // it to build their lists.
                FormElements = el.ItensMenu(ovTL_Parent, false, false, false);
                ovBTN_LimparContato.Enabled = false;
                ovBTN_SelecionarContato.Enabled = false;

                // Both branches assign this list, and it is passed with the true flag after the
                // branch.
                List<ItemForm> formElementsHabilita = new List<ItemForm>();

                if (!CampoDemonstrativoController.EditarCampoDemonstrativoPorSituacao)
                {
                    // Shows the record's code and situation description at the bottom, then hands
                    // every form item to the true-flag call.
                    DCUtils.MostraMensagem(TZ.MSG_CAMPODEMONSTRATIVO_AVISO_EDICAO(
                        CampoDemonstrativoController.CampoDemonstrativo.Codigo,
                        // Se a mensagem a baixo está diferente do banco, significa que a descrição no CONFIGURADOR DE STATUS está diferente do CampoDemonstrativoEnum.cs
                        CampoDemonstrativoController.CampoDemonstrativo.Situacao.GetEnumDescription()
                    ).TraduzirNomenclatura(), DCMessagePosition.Bottom);

                    formElementsHabilita = FormElements;
                }
                else
                {
                    // Each configurator entry found here adds its widget to listInputs and enables
                    // it. A field with no entry keeps the Enabled state it already had.
                    List<ConfiguradorCampoDemonstrativoCamposEditaveis> listConfiguradorCampoDemonstrativoCamposEditaveis = CampoDemonstrativoController.ConfiguradorCampoDemonstrativo.ListConfiguradorCampoDemonstrativoCamposEditaveis;
                    List<View> listInputs = new List<View>();

                    // Propriedade - int: 2
                    if (listConfiguradorCampoDemonstrativoCamposEditaveis.Find(c => c.CampoEditavel == ConfiguradorCampoDemonstrativoCampoEditavelEnum.Propriedade) != null)
                    {
                        listInputs.Add(ovTXT_Propriedade);
                        ovTXT_Propriedade.Enabled = true;
                    }

                    // Contato - int: 3
                    if (listConfiguradorCampoDemonstrativoCamposEditaveis.Find(c => c.CampoEditavel == ConfiguradorCampoDemonstrativoCampoEditavelEnum.Contato) != null)
                    {
                        // One Contato entry brings the text field and both buttons, so it
                        // re-enables the buttons disabled just above.
                        listInputs.Add(ovTXT_Contato);
                        listInputs.Add(ovBTN_SelecionarContato);
                        listInputs.Add(ovBTN_LimparContato);

                        ovBTN_LimparContato.Enabled = true;
                        ovBTN_SelecionarContato.Enabled = true;
                        ovTXT_Contato.Enabled = true;
                    }

                    // Endereco - int: 4
                    if (listConfiguradorCampoDemonstrativoCamposEditaveis.Find(c => c.CampoEditavel == ConfiguradorCampoDemonstrativoCampoEditavelEnum.Endereco) != null)
                    {
                        listInputs.Add(ovTXT_Endereco);
                        ovTXT_Endereco.Enabled = true;
                    }

                    // Cidade - int: 5
                    if (listConfiguradorCampoDemonstrativoCamposEditaveis.Find(c => c.CampoEditavel == ConfiguradorCampoDemonstrativoCampoEditavelEnum.Cidade) != null)
                    {
                        listInputs.Add(ovTXT_Cidade);
                        ovTXT_Cidade.Enabled = true;
                    }

                    // Email - int: 6
                    if (listConfiguradorCampoDemonstrativoCamposEditaveis.Find(c => c.CampoEditavel == ConfiguradorCampoDemonstrativoCampoEditavelEnum.Email) != null)
                    {
                        listInputs.Add(ovTXT_Email);
                        ovTXT_Email.Enabled = true;
                    }

                    // Telefone - int: 7
                    if (listConfiguradorCampoDemonstrativoCamposEditaveis.Find(c => c.CampoEditavel == ConfiguradorCampoDemonstrativoCampoEditavelEnum.Telefone) != null)
                    {
                        listInputs.Add(ovTXT_Telefone);
                        ovTXT_Telefone.Enabled = true;
                    }

                    // Canal - int: 8
                    if (listConfiguradorCampoDemonstrativoCamposEditaveis.Find(c => c.CampoEditavel == ConfiguradorCampoDemonstrativoCampoEditavelEnum.Canal) != null)
                    {
                        listInputs.Add(ovTXT_Canal);
                        ovTXT_Canal.Enabled = true;
                    }

                    // TipoPlantio - int: 9
                    if (listConfiguradorCampoDemonstrativoCamposEditaveis.Find(c => c.CampoEditavel == ConfiguradorCampoDemonstrativoCampoEditavelEnum.TipoPlantio) != null)
                    {
                        listInputs.Add(ovTXT_TipoPlantio);
                        ovTXT_TipoPlantio.Enabled = true;
                    }

                    // formElementsHabilita gets the items whose Input is not among listInputs, and
                    // formElementsDesabilita gets those that are. Example: if only Email is
                    // configured, ovTXT_Email's item goes to the second list and all other items
                    // go to the first.
                    formElementsHabilita = FormElements.Where(f => listInputs.FirstOrDefault(i => f.Input.Equals(i)) == null).ToList();
                    List<ItemForm> formElementsDesabilita = FormElements.Where(f => listInputs.FirstOrDefault(i => f.Input.Equals(i)) != null).ToList();

                    // The configured editable items are prepared without the flag, and the
                    // remaining items are prepared with true right after the branch.
                    fv.PrepareValidation(formElementsDesabilita);
                }

                fv.PrepareValidation(formElementsHabilita, true);
            }

            //Inicializando o componente
            ovBT_CorrecaoDesejada.Text = FAUtil.GetCheatSheet("info-circle");
            // The info-circle cheat-sheet text only renders as an icon once the Font Awesome
            // typeface is set on the button.
            ovBT_CorrecaoDesejada.SetTypeface(Typefaces.get(this, "fonts/fontawesome-webfont.ttf"), Android.Graphics.TypefaceStyle.Normal);

            // The correction panel and button are made visible only for RealizadoComRevisao. In
            // any other situation the button is only disabled, and its visibility stays as the
            // layout defines it.
            if (CampoDemonstrativoController.CampoDemonstrativo.Situacao == CampoDemonstrativoStatus.RealizadoComRevisao)
            {
                ovLL_CorrecaoDesejada.Visibility = ViewStates.Visible;
                ovBT_CorrecaoDesejada.Visibility = ViewStates.Visible;
            }
            else
            {
                ovBT_CorrecaoDesejada.Enabled = false;
            }

            // Cleared here; OnActivityResult reads this flag to decide whether to reopen the
            // technological-level field after products were removed.
            CampoDemonstrativoController.RemoveuTodosProdutosEditando = false;

            // 350723 esconde o nivel tecnologico quando o campo esta em branco nas configurações
            if (CampoDemonstrativoController.ConfiguradorCampoDemonstrativo != null &&
                CampoDemonstrativoController.ConfiguradorCampoDemonstrativo.PacoteInsumosNivelTecnologico == ConfiguradorCampoDemonstrativoPacoteInsumosNivelTecnologicoEnum.Variedade)
            {
                // In Variedade mode the whole technological-level row is hidden.
                ovLL_PotencialNivelTecnologico.Visibility = ViewStates.Gone;
            }
            else if (CampoDemonstrativoController.ConfiguradorCampoDemonstrativo != null &&
                     CampoDemonstrativoController.ConfiguradorCampoDemonstrativo.PacoteInsumosNivelTecnologico == ConfiguradorCampoDemonstrativoPacoteInsumosNivelTecnologicoEnum.Opcional &&
                     CampoDemonstrativoController.CampoDemonstrativo.IDPotencialNivelTecnologico != null &&
                     CampoDemonstrativoController.CampoDemonstrativo.IDPotencialNivelTecnologico != -1 &&
                     CampoDemonstrativoController.CampoDemonstrativo.ListaProduto.Count > 0)
            {
                // In Opcional mode, a record that already has a level (not null and not -1) and at
                // least one product keeps the row visible but locks the field.
                ovTXT_PotencialNivelTecnologico.Enabled = false;
            }

            // *** BLOQUEIO ***
            // [ PROD ] 350779, [ DEV ] 350818 ( 2022-06-15 ) TRUE
            if (CampoDemonstrativoController.ConfiguradorCampoDemonstrativo != null &&
                CampoDemonstrativoController.ConfiguradorCampoDemonstrativo?.PacoteInsumosNivelTecnologico == ConfiguradorCampoDemonstrativoPacoteInsumosNivelTecnologicoEnum.SemPacoteTecnologico)
            {
                // Without a technological package the field is not required, so validation does
                // not demand it.
                ovTXT_PotencialNivelTecnologico.attr_isRequired = false;
            }

            // The row is also hidden in two cases. The first is an Opcional configurator with a
            // saved record that has products but a null level. The second applies whatever the
            // configurator is: any record whose level ID is -1. Example: a new record with
            // IDPotencialNivelTecnologico = -1 hides the row even when the configurator is null.
            if ((CampoDemonstrativoController.ConfiguradorCampoDemonstrativo != null &&
                CampoDemonstrativoController.ConfiguradorCampoDemonstrativo?.PacoteInsumosNivelTecnologico == ConfiguradorCampoDemonstrativoPacoteInsumosNivelTecnologicoEnum.Opcional &&
                CampoDemonstrativoController.CampoDemonstrativo.IDCampoDemonstrativo != -1 && CampoDemonstrativoController.CampoDemonstrativo.ListaProduto.Count > 0 &&
                CampoDemonstrativoController.CampoDemonstrativo.IDPotencialNivelTecnologico == null) ||
                CampoDemonstrativoController.CampoDemonstrativo.IDPotencialNivelTecnologico == -1)
            {
                ovLL_PotencialNivelTecnologico.Visibility = ViewStates.Gone;
            }

            VerificarRegiao();
        }

        /// <summary>
        /// Copies the record's linked entities into the selector fields. The property and, when
        /// there is only one, the region are then replaced by lookups.
        /// </summary>
        private async Task InicializaSeletores(CampoDemonstrativo CampoDemonstrativo)
        {
            //Parceiro
            ParceiroSelecionado = CampoDemonstrativo.ParceiroEntidade;
            //Contato
            ContatoSelecionado = CampoDemonstrativo.ContatoEntidade;
            //Propriedade
            PropriedadeSelecionado = CampoDemonstrativo.PropriedadeEntidade;

            // Reloads the property through PropriedadeBO, filtered by the partner's ID (-1 with no
            // partner) and the property's ID. It keeps the first result, or null when none
            // matches.
            var ps = await new PropriedadeBO().GetListPorParceiroAsync(ParceiroSelecionado?.IDParceiro ?? -1, PropriedadeSelecionado.IDPropriedade);
            PropriedadeSelecionado = ps.FirstOrDefault();

            //Cidade
            CidadeSelecionada = CampoDemonstrativo.CidadeEntidade;
            //Regiao
            SafraSelecionada = CampoDemonstrativo.SafraEntidade;
            RegiaoSelecionada = CampoDemonstrativo.RegiaoEntidade;
            PotencialniveltecnologicoSelecionado = CampoDemonstrativo.PotencialNivelTecnologicoEntidade;

            ListaRegiao = await new CampoDemonstrativoBO().GetRegiaoSmartAsync(ParceiroSelecionado.IDParceiro, "");

            // With exactly one region, that region is selected, written into the field and locked.
            // With zero or several, the record's own region stays selected and the field is left
            // untouched.
            if (ListaRegiao.Count() == 1)
            {
                RegiaoSelecionada = ListaRegiao.First();
                ovTXT_Regiao.Text = RegiaoSelecionada.Nome;
                ovTXT_Regiao.Enabled = false;
            }

            //Canal
            CanalSelecionado = CampoDemonstrativo.ParceiroCanalEntidade;
            TipoDePlantioSelecionado = CampoDemonstrativo.TipoDePlantioEntidade;
        }

        public override async void OnBackPressed()
        {
            // With no record, or in read-only mode, the screen closes at once without any save
            // prompt.
            if (CampoDemonstrativoController.CampoDemonstrativo == null || CampoDemonstrativoController.CampoDemonstrativo.SomenteLeitura)
            {
                base.OnBackPressed();
                return;
            }

            // For a saved record, controls are disabled while ValidarCampoDemonstrativo runs and
            // are re-enabled only when it fails. On success they stay disabled while the prompt is
            // handled.
            if (CampoDemonstrativoJaFoiSalvo())
            {
                ControlesDaTela(false);

                if (!ValidarCampoDemonstrativo(CampoDemonstrativoController.CampoDemonstrativo))
                {
                    ControlesDaTela(true);
                    return;
                }
            }

            // Verifica se tem modificação no form
            bool temAlteracoes = !AssociaValoresCampos();

            // Verifica se a alteração é do campo de observação, pois essa validação esta no componente de editText.
            if (!temAlteracoes) temAlteracoes = await AlterouRegistro(CampoDemonstrativoController.CampoDemonstrativo);

            // caso houve alteração, pergunta se vai salvar
            if (temAlteracoes)
            {
                // A positive answer calls Salvar and navigates back only if the save succeeded, so
                // a failed save keeps the user on the screen. A negative answer leaves without
                // saving.
                abreConfirmacao(Resource.String.WARNING, Resource.String.CAMPODEMONSTRATIVO_SALVAR_ALTERACAO, (object s, DialogClickEventArgs a) =>
                {
                    Salvar(true, false, (salvou) =>
                    {
                        if (salvou)
                        {
                            base.OnBackPressed();
                        }
                    });
                }, (object s, DialogClickEventArgs a) => { base.OnBackPressed(); });
            }
            else if (CampoDemonstrativoController.CampoDemonstrativo.IDCampoDemonstrativo != -1)
            {
                // só mostra aviso de salvar o registro caso já tenha sido salvo ANTERIORMENTE
                try
                {
                    // A previously saved record gets the same prompt even when no change was
                    // detected. Errors raised while opening the dialog are shown and controls are
                    // re-enabled; the Salvar callback runs later, outside this try.
                    abreConfirmacao(Resource.String.WARNING, Resource.String.CAMPODEMONSTRATIVO_SALVAR_ALTERACAO, (object s, DialogClickEventArgs a) =>
                    {
                        Salvar(true, false, (salvou) =>
                        {
                            if (salvou)
                            {
                                base.OnBackPressed();
                            }
                        });
                    }, (object s, DialogClickEventArgs a) => { base.OnBackPressed(); });
                }
                catch (Exception ex)
                {
                    DCUtils.MostraMensagem(ex.Message, DCMessagePosition.Bottom);
                    ControlesDaTela(true);
                }
            }
            else
            {
                // A new record with no changes closes without asking.
                base.OnBackPressed();
            }
        }

        /// <summary>
        /// Returns true, meaning changed, when the record is null, when no stored copy is found,
        /// when any compared field differs or when the lookup throws. It returns false only when
        /// every compared field matches. Fields not listed, such as the product lists, never affect
        /// the result.
        /// </summary>
        public static async Task<bool> AlterouRegistro(CampoDemonstrativo CampoDemonstrativo)
        {
            try
            {
                if (CampoDemonstrativo == null) return true;

                CampoDemonstrativo campoDemoEntidade = await new CampoDemonstrativoBO().GetAsync(CampoDemonstrativo.IDCampoDemonstrativo);
                if (campoDemoEntidade == null) return true;

                if (campoDemoEntidade.IDParceiro != CampoDemonstrativo.IDParceiro) return true;
                // Null nullable IDs are replaced by -1 and null strings by "", so null and empty
                // count as equal. Example: a stored Email of null against an in-memory "" is not a
                // change.
                if ((campoDemoEntidade.IDContato ?? -1) != (CampoDemonstrativo.IDContato ?? -1)) return true;
                if ((campoDemoEntidade.Contato ?? "") != (CampoDemonstrativo.Contato ?? "")) return true;
                if (campoDemoEntidade.IDPropriedade != CampoDemonstrativo.IDPropriedade) return true;
                if ((campoDemoEntidade.Endereco ?? "") != (CampoDemonstrativo.Endereco ?? "")) return true;
                if ((campoDemoEntidade.IDCidade ?? -1) != (CampoDemonstrativo.IDCidade ?? -1)) return true;
                if ((campoDemoEntidade.IDRegiao ?? -1) != (CampoDemonstrativo.IDRegiao ?? -1)) return true;
                if ((campoDemoEntidade.Email ?? "") != (CampoDemonstrativo.Email ?? "")) return true;
                if ((campoDemoEntidade.Telefone ?? "") != (CampoDemonstrativo.Telefone ?? "")) return true;
                if ((campoDemoEntidade.IDSafra ?? -1) != (CampoDemonstrativo.IDSafra ?? -1)) return true;
                if ((campoDemoEntidade.Observacao ?? "") != (CampoDemonstrativo.Observacao ?? "")) return true;
                // Only zero versus non-zero is compared. Example: an area of 10 against 25 counts
                // as unchanged, while 0 against 10 counts as changed.
                if ((campoDemoEntidade.AreaCampoDemonstrativo != 0) != (CampoDemonstrativo.AreaCampoDemonstrativo != 0)) return true;
                if ((campoDemoEntidade.IDParceiroCanal ?? -1) != (CampoDemonstrativo.IDParceiroCanal ?? -1)) return true;
                if ((campoDemoEntidade.IDTipoDePlantio ?? -1) != (CampoDemonstrativo.IDTipoDePlantio ?? -1)) return true;

                return false;
            }
            catch (Exception ex)
            {
                // The exception is discarded. Any failure counts as a change, so the user still
                // gets the save prompt.
                _ = ex.Message;
                return true;
            }
        }

        /// <summary>
        /// An ID of -1 marks a record not yet stored. This reads CampoDemonstrativo directly, and
        /// OnBackPressed checks it for null before calling.
        /// </summary>
        public bool CampoDemonstrativoJaFoiSalvo()
        {
            return CampoDemonstrativoController.CampoDemonstrativo.IDCampoDemonstrativo != -1;
        }

        /// <summary>
        /// Accepts every record, so OnBackPressed's validation-failure branch is never taken with
        /// this body.
        /// </summary>
        public bool ValidarCampoDemonstrativo(CampoDemonstrativo CampoDemonstrativo)
        {
            return true;
        }

        /// <summary>
        /// After the started activity returns, the technological-level row is shown and enabled
        /// again if the configurator is Opcional and every product was removed while editing. This
        /// undoes the hide or lock applied by ControlaComponentes.
        /// </summary>
        protected override async void OnActivityResult(int requestCode, [GeneratedEnum] Result resultCode, Intent data)
        {
            base.OnActivityResult(requestCode, resultCode, data);
            if (CampoDemonstrativoController.ConfiguradorCampoDemonstrativo != null && 
                CampoDemonstrativoController.ConfiguradorCampoDemonstrativo.PacoteInsumosNivelTecnologico == ConfiguradorCampoDemonstrativoPacoteInsumosNivelTecnologicoEnum.Opcional &&
                CampoDemonstrativoController.RemoveuTodosProdutosEditando)
            {
                ovLL_PotencialNivelTecnologico.Visibility = ViewStates.Visible;
                ovTXT_PotencialNivelTecnologico.Enabled = true;
            }

            // FormElements is rebuilt so it reflects the widgets' current state after the return.
            FormElements = el.ItensMenu(ovTL_Parent, false, false, false);
        }

        /// <summary>
        /// The signature fits a focus-change handler; only PreenchendoTela is read. A null
        /// configurator matches no branch, and the field is left unchanged.
        /// </summary>
        private void VerificarCultivar(object sender = null, Android.Views.View.FocusChangeEventArgs e = null, bool PreenchendoTela = false)
        {
            if (CampoDemonstrativoController.ConfiguradorCampoDemonstrativo?.ExibicaoCultivar == ConfiguradorCampoDemonstrativoExibicaoCultivarEnum.DesabilitaCultivar)
            {
                ovTXT_Cultivar.Enabled = false;
            }
            else if (CampoDemonstrativoController.ConfiguradorCampoDemonstrativo?.ExibicaoCultivar == ConfiguradorCampoDemonstrativoExibicaoCultivarEnum.HabilitaComPadraoDaVariedade)
            {
                ovTXT_Cultivar.Enabled = false;
                // With no harvest selected, the field is locked but its text is left as it was.
                if (SafraSelecionada != null)
                {
                    // The default variety's IDVariedade is looked up as a product to get the text
                    // to show. If that product is missing, the text becomes null.
                    Variedade objVariedade = new VariedadeBO().GetPadraoPorCultura(SafraSelecionada.IDCultura);
                    if (objVariedade != null)
                    {
                        Produto varietade = new ProdutoBO().Get(objVariedade.IDVariedade);
                        ovTXT_Cultivar.Text = varietade?.Descricao;
                    }
                    else ovTXT_Cultivar.Text = "";
                }
            }
            else if (CampoDemonstrativoController.ConfiguradorCampoDemonstrativo?.ExibicaoCultivar == ConfiguradorCampoDemonstrativoExibicaoCultivarEnum.HabilitaDigitando)
            {
                ovTXT_Cultivar.Enabled = true;

                // The stored cultivar is copied in only while the screen is being filled, so later
                // calls do not overwrite what the user typed.
                if (PreenchendoTela) ovTXT_Cultivar.Text = CampoDemonstrativoController.CampoDemonstrativo.Cultivar;
            }
        }

        private void VerificarCicloEspacamento()
        {
            // A null configurator disables both the cycle field and the spacing field; each is
            // enabled only when its own permission flag is set.
            if (CampoDemonstrativoController.ConfiguradorCampoDemonstrativo != null && CampoDemonstrativoController.ConfiguradorCampoDemonstrativo.PermitirEditarCiclo)
                ovTXT_Ciclo.Enabled = true;
            else
                ovTXT_Ciclo.Enabled = false;

            if (CampoDemonstrativoController.ConfiguradorCampoDemonstrativo != null && CampoDemonstrativoController.ConfiguradorCampoDemonstrativo.PermiteEditarEspacamentoPopulacao)
                ovTXT_Espacamento.Enabled = true;
            else
                ovTXT_Espacamento.Enabled = false;
        }

        /// <summary>
        /// Prefers the status description configured for this situation. It falls back to the enum
        /// description when no configuration is found or the lookup throws. A configuration that
        /// exists but has a null DescricaoStatus returns null.
        /// </summary>
        public async Task<string> GetSituacaoDescricaoCampoDemo(CampoDemonstrativoStatus Situacao)
        {
            try
            {
                var configuradorCampoDemonstrativoStatus = await new ConfiguradorCampoDemonstrativoStatusBO().GetListPorStatusAsync(Situacao);
                if (configuradorCampoDemonstrativoStatus != null) return configuradorCampoDemonstrativoStatus.DescricaoStatus;
            }
            catch (Exception)
            {
                return Situacao.GetEnumDescription();
            }
            return Situacao.GetEnumDescription();
        }
    }
}
