/*
 * Prepares and drives the opportunity edit screen. PreparaTela reads the launching Intent's extras
 * and reloads a saved opportunity unless the screen is for a new one. It then fills the client,
 * location, contact and reseller fields, rebuilds the form and applies funnel- and stage-level
 * configuration. The click handlers open selection popups whose callbacks write both the visible
 * field and the matching property of the shared oportunidade object, keeping the two in step. The
 * Verifica* methods toggle row visibility and attr_isRequired flags, then call
 * fv.PrepareValidation so the validator sees the new required set; the stage-level ones read
 * funnel flags set earlier as their fallback.
 */
using System;
using System.Diagnostics;
using System.Threading.Tasks;
using Android.App;
using Android.Content;
using Android.Content.PM;
using Android.OS;
using Android.Views;
using Android.Widget;
using com.pelnedex.crm.domain.contato;
using com.pelnedex.crm.domain.local;
using com.pelnedex.crm.domain.oportunidade;
using com.pelnedex.crm.domain.parceiro;
using com.pelnedex.crm.services;
using com.pelnedex.crm.utils;
using Java.Lang;
using System.Linq;
using System.Collections.Generic;
using com.pelnedex.crm.domain.consulta;
using Android.Media;
using Plugin.Clipboard;
using Java.Util;
using AlertDialog = Android.App.AlertDialog;
using CustomView = Android.Views.View;
using com.pelnedex.crm.arquitetura.cm.geral;
using CRM.DAO;
using CRM.Entidades.entidades;
using CRM.Entidades.enums;
using CRM.Regras.regras;
using Parceiro = com.pelnedex.crm.domain.parceiro.Parceiro;
using Configuracao = com.pelnedex.crm.domain.configuracao.Configuracao;
using Local = com.pelnedex.crm.domain.local.Local;
using Contato = com.pelnedex.crm.domain.contato.Contato;

namespace com.pelnedex.crm.activities.oportunidade
{
    public partial class OportunidadeActivity : CRMActivity, View.IOnClickListener
    {
        /// <summary>
        /// Handles a tap on the situation field. It opens a popup of the fixed situations from
        /// SituacaoAndroidOportunidade and applies the chosen one. When the recorded previous
        /// situation is 1 (suspended), the change is applied only with permission or when 1 is
        /// picked again.
        /// </summary>
        private void ovTXT_Situacao_Click(object sender, EventArgs e)
        {           
            abreSeletorPopup<DBNull>
            (
                Resource.Layout.selecionarItemListaSimples, SituacaoAndroidOportunidade(), (View)sender,
                delegate(object s1, AdapterView.ItemClickEventArgs e1)
                {
                    ovTXT_Situacao.SetBackgroundResource(Resource.Drawable.edittext);
                    // The field text and oportunidade.Situacao are set right away; the suspended
                    // branch below may put both back to the previous values.
                    var selectedItem = ObjectTypeHelper.Cast<SituacaoOportunidade>(e1.Parent.GetItemAtPosition(e1.Position));
                    ovTXT_Situacao.Text = selectedItem.descricao;
                    oportunidade.Situacao = Convert.ToInt32(selectedItem.idSituacaoOportunidade);

                    // Salvar a situação anterior antes de alterar
                    if (idSituacaoOportunidadeAnterior == null)
                    {
                        // When no previous situation has been recorded yet, the selection itself
                        // becomes the baseline, so a first pick of 1 is treated as coming from 1
                        // and is applied.
                        idSituacaoOportunidadeAnterior = selectedItem.idSituacaoOportunidade;
                        descSituacaoOportunidadeAnterior = selectedItem.descricao;
                    }

                    // Verificar se PermiteAlterarSituacaoOG ainda não foi preenchido
                    if (PermiteAlterarSituacaoOG == null)
                    {
                        // Atribuir o valor de GetPermiteAlterarSituacaoOG() a PermiteAlterarSituacaoOG
                        PermiteAlterarSituacaoOG = GetPermiteAlterarSituacaoOG();
                    }

                    // Verificar se a situação anterior é 1 (suspenso)
                    if (idSituacaoOportunidadeAnterior == 1)
                    {
                        // Se PermiteAlterarSituacaoOG ainda não foi preenchido
                        if (PermiteAlterarSituacaoOG == null)
                        {
                            AjustaTelaPelaSituacao(selectedItem.idSituacaoOportunidade);
                            // Atualizar a situação anterior para o valor selecionado
                            idSituacaoOportunidadeAnterior = selectedItem.idSituacaoOportunidade;
                            descSituacaoOportunidadeAnterior = selectedItem.descricao;
                        }
                        // Se PermiteAlterarSituacaoOG for true ou a situação nova for 1 (suspenso)
                        if (PermiteAlterarSituacaoOG == true || selectedItem.idSituacaoOportunidade == 1)
                        {
                            // PermiteAlterarSituacaoOG is filled from GetPermiteAlterarSituacaoOG
                            // only while it is still null, so the permission lookup runs on the
                            // first selection and is reused afterwards. Leaving 1 is applied when
                            // permission is true or the new pick is 1 again, and the pick becomes
                            // the new baseline.
                            AjustaTelaPelaSituacao(selectedItem.idSituacaoOportunidade);
                            // Atualizar a situação anterior para o valor selecionado
                            idSituacaoOportunidadeAnterior = selectedItem.idSituacaoOportunidade;
                            descSituacaoOportunidadeAnterior = selectedItem.descricao;
                        }
                        else
                        {
                            // Example: baseline 1, the user picks 3 without permission. The field
                            // gets the baseline description back, Situacao returns to 1, a message
                            // is shown and the baseline stays 1.
                            ovTXT_Situacao.Text = descSituacaoOportunidadeAnterior;
                            oportunidade.Situacao = Convert.ToInt32(idSituacaoOportunidadeAnterior);
                            DCUtils.MostraMensagem(Drarator.Commom.TZ.MSG_USUARIO_SEM_PERMISAO_ALTERAR_SITUACAO_GANHA(), DCMessagePosition.Bottom);
                        }
                    }
                    else
                    {
                        // Moves from any situation other than 1 are applied without a permission
                        // check and become the new baseline.
                        AjustaTelaPelaSituacao(selectedItem.idSituacaoOportunidade);
                        // Atualizar a situação anterior para o valor selecionado
                        idSituacaoOportunidadeAnterior = selectedItem.idSituacaoOportunidade;
                        descSituacaoOportunidadeAnterior = selectedItem.descricao;
                    }
                    // Validation setup is redone after every selection, including a reverted one.
                    fv.PrepareValidation(FormElements, false, true);
                },
                () => DBNull.Value
            );
        }



        /// <summary>
        /// Builds the fixed list of situations: ids 0 to 3 with localized labels for new,
        /// suspended, lost and won. These ids are what oportunidade.Situacao stores, which is why
        /// this class tests 1 as suspended and 2 as lost.
        /// </summary>
        public List<SituacaoOportunidade> SituacaoAndroidOportunidade()
        {
            List<SituacaoOportunidade> listaCadastro = new List<SituacaoOportunidade>
            {
                new SituacaoOportunidade() { idSituacaoOportunidade = 0, descricao = GetString(Resource.String.oportunidade_situacao_novo) },
                new SituacaoOportunidade() { idSituacaoOportunidade = 1, descricao = GetString(Resource.String.oportunidade_situacao_suspenso) },
                new SituacaoOportunidade() { idSituacaoOportunidade = 2, descricao = GetString(Resource.String.oportunidade_situacao_perdido) },
                new SituacaoOportunidade() { idSituacaoOportunidade = 3, descricao = GetString(Resource.String.oportunidade_situacao_ganhou) }
            };
            return listaCadastro;
        }

        /// <summary>
        /// Handles a tap on the client field. It lists the user's partners and, on selection, makes
        /// the chosen partner the opportunity's client. It also resets everything that depends on
        /// the partner.
        /// </summary>
        private async void ovTXT_Cliente_Click(object sender, EventArgs e)
        {          
            // The first query passes string.Empty as the name. The search callback given last to
            // the popup repeats the same query with the text the user types.
            var list = await DroidUtils.EditTextTask<Parceiro>(() => parceiroDAO.FindParceirosDoUsuarioSuperiorAsync(null, string.Empty), (EditText)sender);

            await abreSeletorPopupLimitadoAsync
            (
                nomenclaturaParceiro, list, (View)sender,
                delegate(object s1, AdapterView.ItemClickEventArgs e1)
                {
                    // Parceiro.Revenda value that marks a partner as a reseller.
                    const int valorPermitidoRevendaParceiro = 1;
                    var selectedItem = ObjectTypeHelper.Cast<Parceiro>(e1.Parent.GetItemAtPosition(e1.Position));
                    ovTXT_Cliente.Text = selectedItem.nome;
                    // Location and contact belong to the previous partner, so both fields and
                    // their ids and names are cleared. The user must pick them again through
                    // ovTXT_Local_Click and ovTXT_Contato_Click.
                    ovTXT_Local.Text = "";
                    ovTXT_Contato.Text = "";
                   
                    oportunidade.IDParceiro = selectedItem.idParceiro;
                    oportunidade.NomeParceiro = selectedItem.nome;
                    oportunidade.IDLocal = null;
                    oportunidade.NomeLocal = "";
                    oportunidade.IDContato = null;
                    oportunidade.NomeContato = "";
                    // Recomputed because the pending-registration check depends on IDParceiro. The
                    // method is async void, so it is not awaited and the icon may update after
                    // this callback returns.
                    ExibicaoIconeSituacaoCadastral();
                    var configorOportunidadeRevenda = oportunidadeDAO.GetConfiguradorOportunidadeRevenda();
                    // The property pattern is false for a null configurator. With no configurator,
                    // or with ExibirDadosRevenda false, the reseller fields are left untouched.
                    if (configorOportunidadeRevenda is { ExibirDadosRevenda: true })
                    {
                        // A partner that is itself a reseller also becomes the reseller. The
                        // return skips the clearing below.
                        if (selectedItem.Revenda == valorPermitidoRevendaParceiro)
                        {
                            oportunidade.IDRevenda = selectedItem.idParceiro;
                            oportunidade.NomeRevenda = selectedItem.nome;
                            ovTXT_Revenda.Text = selectedItem.nome;
                            return;
                        }
                    }
                    // Reached when reseller data is shown but the new partner is not a reseller.
                    // Example: the previous partner was a reseller and filled IDRevenda; the new
                    // partner has Revenda 0, so IDRevenda becomes null and both names become
                    // empty.
                    if (configorOportunidadeRevenda is { ExibirDadosRevenda: true })
                    {
                        oportunidade.IDRevenda = null;
                        oportunidade.NomeRevenda = string.Empty;
                        ovTXT_Revenda.Text = string.Empty;
                    }
                },
                async nome => await DroidUtils.EditTextTask<Parceiro>(() => parceiroDAO.FindParceirosDoUsuarioSuperiorAsync(null, nome), (EditText)sender)
            );
            
        }

        private async void ovTXT_Contato_Click(object sender, EventArgs e)
        {         
            // Contacts are listed per partner. With IDParceiro 0 a message naming the partner term
            // from getNomenclaturaProdutor is shown and no popup opens.
            if (oportunidade.IDParceiro == 0)
            {
                DCUtils.MostraMensagem(GetString(Resource.String.oportunidade_tlb_msg_selecione_parceiro), string.Format(GetString(Resource.String.oportunidade_parceiro_nao_informado), MobileContext.Instance.getNomenclaturaProdutor("Parceiro")),DCMessagePosition.Bottom);
                return;
            }
            var lista = await DroidUtils.EditTextTask<Contato>(() => contatoDAO.findContatos_CadastroOportunidadeAsync(oportunidade.IDParceiro), (EditText)sender);

            // Appends the influence degree to every contact name before display. The suffixed text
            // is what NomeContato stores: a contact "Ana" with degree "Alta" is saved as "Ana |
            // Alta".
            lista.ForEach(x => x.nome = x.nome  + " | " + x.grauinfluencia_descricao);
            abreSeletorPopup<DBNull>
            (
                Resource.Layout.selecionarItemList, lista, (View)sender,
                delegate(object s1, AdapterView.ItemClickEventArgs e1)
                {
                    var selectedItem = ObjectTypeHelper.Cast<Contato>(e1.Parent.GetItemAtPosition(e1.Position));
                    ovTXT_Contato.Text = selectedItem.nome;
                    oportunidade.IDContato = selectedItem.idContato;
                    oportunidade.NomeContato = selectedItem.nome;
                },
                () => DBNull.Value
            );
        }

        private async void ovTXT_Local_Click(object sender, EventArgs e)
        {  
            // Same partner guard as the contact field, since locations are also listed per
            // partner.
            if (oportunidade.IDParceiro == 0)
            {
                DCUtils.MostraMensagem(GetString(Resource.String.oportunidade_tlb_msg_selecione_parceiro), string.Format(GetString(Resource.String.oportunidade_parceiro_nao_informado), MobileContext.Instance.getNomenclaturaProdutor("Parceiro")), DCMessagePosition.Bottom);
                return;
            }
            var lista = await DroidUtils.EditTextTask<Local>(() => localDAO.findLocaisPorParceiro_CadastroOportunidadeAsync(oportunidade.IDParceiro), (EditText)sender);
            abreSeletorPopup<DBNull>
            (
                "Local", lista, (View)sender,
                delegate(object s1, AdapterView.ItemClickEventArgs e1)
                {
                    var selectedItem = ObjectTypeHelper.Cast<Local>(e1.Parent.GetItemAtPosition(e1.Position));
                    // The field shows descLocal while NomeLocal stores descricao, so the displayed
                    // and stored texts can differ.
                    ovTXT_Local.Text = selectedItem.descLocal;
                    oportunidade.NomeLocal = selectedItem.descricao;
                    oportunidade.IDLocal = selectedItem.idLocal;
                    // Recomputed because ParceiroPossuiCadastroPendente also receives IDLocal.
                    ExibicaoIconeSituacaoCadastral();
                },
                () => DBNull.Value
            );
        }

        /// <summary>
        /// Loads everything the screen shows. The model is filled before CreateElements rebuilds
        /// the form, and the funnel-level flags are set before the stage-level checks that read
        /// them. RemoveProgress runs only after the configuration lookups have been awaited.
        /// </summary>
        protected async Task PreparaTela()
        {
            await base.PreparaTela();

            // Shows the loading state, which RemoveProgress clears near the end.
            montaTelaCarregando();
            bool newOportunidade = false;

            // Without extras, newOportunidade stays false, so the opportunity is reloaded by
            // IDOportunidade below.
            if (Intent.Extras != null)
            {
                newOportunidade =  Intent.Extras.GetBoolean("newOportunidade", false);
                if (Intent.Extras.ContainsKey("idFunil"))
                {
                    // Funnel, stage and expected close date from the caller preset the model. Each
                    // is read only when its key exists, otherwise the model's own value is kept.
                    oportunidade.IDOportunidade_Funil = Intent.Extras.GetLong("idFunil");
                }
                if (Intent.Extras.ContainsKey("idFunilEtapa"))
                {
                    oportunidade.IDOportunidade_Funil_Etapa = Intent.Extras.GetLong("idFunilEtapa");
                }
                if (Intent.Extras.ContainsKey("dataFechamentoEsperada"))
                {
                    oportunidade.DataFechamentoEsperada = oportunidade.DataFechamentoEsperada = new DCDate(Intent.Extras.GetString("dataFechamentoEsperada"));
                }
                // Partner, location and contact are resolved the same way. A loaded object with a
                // name wins; otherwise a non-zero id is looked up; otherwise the plain name field
                // is copied into the object so object and name agree.
                if (!string.IsNullOrEmpty(oportunidade.Parceiro.nome))
                {
                    oportunidade.IDParceiro = oportunidade.Parceiro.idParceiro;
                    ((TextView)oportunidade_Cliente).Text = oportunidade.Parceiro.nome;
                }
                else if(oportunidade.IDParceiro != 0)
                {
                    oportunidade.Parceiro = await parceiroDAO.GetParceiroPorId(oportunidade.IDParceiro);
                    ((TextView)oportunidade_Cliente).Text = oportunidade.Parceiro.nome;
                }
                else if(oportunidade.NomeParceiro != "" && oportunidade.NomeParceiro != null)
                {
                    ((TextView)oportunidade_Cliente).Text = oportunidade.NomeParceiro;
                    // This branch relies on oportunidade.Parceiro being non-null, as the
                    // IsNullOrEmpty test above already does.
                    oportunidade.Parceiro.nome = oportunidade.NomeParceiro;
                }
                if (!string.IsNullOrEmpty(oportunidade.Local.descLocal))
                {
                    oportunidade.IDLocal = oportunidade.Local.idLocal;                   
                    ((TextView)oportunidade_Local).Text = oportunidade.Local.descLocal;
                }
                else if(oportunidade.IDLocal != 0 && oportunidade.IDLocal != null)
                {
                    // IDLocal is nullable, so both 0 and null count as no location; IDContato
                    // below is handled the same way.
                    oportunidade.Local = await localDAO.GetLocalPorIdAsync(Convert.ToInt64(oportunidade.IDLocal));
                    ((TextView)oportunidade_Local).Text = oportunidade.Local.descLocal;
                }
                else
                {
                    ((TextView)oportunidade_Local).Text = oportunidade.NomeLocal;
                    oportunidade.Local.descLocal = oportunidade.NomeLocal;
                }
                if (!string.IsNullOrEmpty(oportunidade.Contato.nome))
                {
                    oportunidade.IDContato = oportunidade.Contato.idContato;
                    ((TextView)oportunidade_Contato).Text = oportunidade.Contato.nome;
                }
                else if(oportunidade.IDContato != 0 && oportunidade.IDContato != null)
                {
                    oportunidade.Contato = await contatoDAO.getContatoPorIdAsync((long)oportunidade.IDContato);
                    ((TextView)oportunidade_Contato).Text = oportunidade.Contato.nome;
                }
                else
                {
                    ((TextView)oportunidade_Contato).Text = oportunidade.NomeContato;
                    oportunidade.Contato.nome = oportunidade.NomeContato;
                }
                // The reseller has no loaded-object branch. A non-zero id is looked up; otherwise
                // a name-only Parceiro is built, or null when NomeRevenda is null.
                if (oportunidade.IDRevenda != 0 && oportunidade.IDRevenda != null)
                {
                    oportunidade.Revenda = await parceiroDAO.GetParceiroPorId((long)oportunidade.IDRevenda);
                    ((TextView)oportunidade_Revenda).Text = oportunidade.Revenda.nome;
                }
                else
                {
                    ((TextView)oportunidade_Revenda).Text = oportunidade.NomeRevenda;
                    oportunidade.Revenda = oportunidade.NomeRevenda == null ? null : new Parceiro() { nome = oportunidade.NomeRevenda };
                }
                // A reseller given only by CPF/CNPJ takes precedence: IDRevenda becomes 0 and the
                // document is shown instead of a name.
                if (!string.IsNullOrEmpty(oportunidade.RevendaCPFCNPJ))
                {
                    oportunidade.IDRevenda = 0;
                    ovTXT_Revenda.Text = oportunidade.RevendaCPFCNPJ;
                }
                else              
                {
                    ((TextView)oportunidade_Revenda).Text = oportunidade.NomeRevenda;
                    oportunidade.Revenda = oportunidade.NomeRevenda == null ? null : new Parceiro() { nome = oportunidade.NomeRevenda };
                }              
            }
            
            if (!newOportunidade)
            {
                // Existing opportunities are reloaded from storage, and the new instance replaces
                // the one filled from the extras above.
                oportunidade = await oportunidadeDAO.getById(oportunidade.IDOportunidade);
                // Records whether the stored situation is 2 (lost) before the user can change it.
                situacaoOriginalPerdida = oportunidade.Situacao == 2;

                // A missing setting counts as "0", which keeps the CPF/CNPJ search features off.
                var isCPFCNPJ = await configuracaoDAO.GetConfiguracaoAsync(DCConfiguracao.ATIVAR_PESQUISA_POR_CPF_CNPJ_NOS_ATENDIMENTOS, null) ?? new Configuracao() { valor = "0" };
                if (isCPFCNPJ.valor.Equals("1"))
                {
                    // With the setting on, the client field becomes clickable and the add-partner
                    // button is shown. Click and long click share one handler.
                    ovTXT_Cliente.Clickable = true;
                    ((Button)ovBTN_ADICIONAR_PARCEIRO).Visibility = ViewStates.Visible;
                    ((Button)ovBTN_ADICIONAR_PARCEIRO).Click += btnIncluirParceiro_Click;
                    ((Button)ovBTN_ADICIONAR_PARCEIRO).LongClick += btnIncluirParceiro_Click;
                }

                if (oportunidade.Parceiro != null)
                {
                    ((TextView)oportunidade_Cliente).Text = oportunidade.Parceiro.nome;

                }

                if (oportunidade.Local != null)
                {
                    // LOCAL_INCONSISTENTE and empty descriptions are shown as a blank field.
                    if (oportunidade.Local.descLocal != "LOCAL_INCONSISTENTE" && oportunidade.Local.descLocal != "")
                    {
                        ((TextView)oportunidade_Local).Text = oportunidade.Local.descLocal;
                    }
                    else
                    {
                        ((TextView)oportunidade_Local).Text = string.Empty;
                    }
                }

                if (oportunidade.Contato != null)
                {
                    ((TextView)oportunidade_Contato).Text = oportunidade.Contato.nome;
                }


                if (oportunidade.Extensoes != null && oportunidade.Extensoes.Count > 0)
                {
                    oportunidade.Extensoes.ForEach(item =>
                    {
                        // Each extension is matched to its EditText by the tag
                        // idNomenclaturaExtensao, so every stored extension needs a view carrying
                        // that tag.
                        var sel = ExtensoesLayout.FindViewWithTag(item.idNomenclaturaExtensao) as EditText;
                        sel.Text = item.NomeExtensao;
                    });
                }

                if (oportunidade.CamposCustomizaveis != null && oportunidade.CamposCustomizaveis.Count > 0)
                {
                    oportunidade.CamposCustomizaveis.ForEach(item =>
                    {
                        // Custom fields are matched by the tag AliasField. A null Valor is turned
                        // into an empty string in the model as well as on screen.
                        var sel = CamposCustomizaveisLayout.FindViewWithTag(item.AliasField) as EditText;
                        if (item.Valor == null)
                        {
                            item.Valor = "";
                        }
                        sel.Text = item.Valor;
                    });
                }

                // Reseller display priority: lookup by a non-zero id, then the stored name, then a
                // CPF/CNPJ document; otherwise the field is blanked.
                if (oportunidade.IDRevenda != 0 && oportunidade.IDRevenda != null)
                {
                    var parceiroRevenda = await parceiroDAO.GetParceiroPorId((long)oportunidade.IDRevenda);
                    ((TextView)oportunidade_Revenda).Text = parceiroRevenda.nome;
                }
                else if (!string.IsNullOrEmpty(oportunidade.NomeRevenda))
                {
                    ((TextView)oportunidade_Revenda).Text = oportunidade.NomeRevenda;
                }
                else if (isCPFCNPJ.valor.Equals("1") && (oportunidade.Revenda?.documento.Length is 11 or 14))
                {
                    // The document branch needs a length of 11 or 14, the digit counts of CPF and
                    // CNPJ. A stored name of null or "Cliente não encontrado" skips the lookup and
                    // leaves the field unchanged.
                    if (oportunidade.Revenda.nome is not ("Cliente não encontrado" or null))
                    {
                        // RevendaPessoaFisica returns a pair. When Item1 is true the document
                        // itself is shown, otherwise Item2 is.
                        var result = await RevendaPessoaFisica(oportunidade.Revenda.documento);

                        if (result.Item1 == true)
                        {
                            SetValorCampoRevendaCPFCNPJNome(oportunidade.Revenda.documento);
                        }
                        else
                        {
                            SetValorCampoRevendaCPFCNPJNome(result.Item2);
                        }
                    }
                }
                else
                {
                    ((TextView)oportunidade_Revenda).Text = "";
                }

                // The reseller salesperson's phone and email are copied only when present, so a
                // null leaves the field's current text.
                if (oportunidade.TelefoneVendedorRevenda != null)
                {
                    ovTXT_TelefoneVendedorRevenda.Text = oportunidade.TelefoneVendedorRevenda;
                }

                if (oportunidade.EmailVendedorRevenda != null)
                {
                    ovTXT_EmailVendedorRevenda.Text = oportunidade.EmailVendedorRevenda;
                }
            }
            
            await levantamentoCampanha();

            // The form is rebuilt from scratch: old views are removed before CreateElements, and
            // postViewCreation runs once the new views exist.
            scrollView.RemoveAllViews();
            CreateElements();
            postViewCreation();

            // ValorUnitario is overwritten with the total computed for this opportunity id.
            oportunidade.ValorUnitario = ValorTotalOportunidade(oportunidade.IDOportunidade);

            await DefinirNomenclaturaVendaDiretaFabrica(oportunidade.IDOportunidade_Funil);

            // These funnel-level lookups set the Existe* flags that the stage-level Verifica*
            // methods use as their middle case.
            await VerificaSeFunilPossuiConfiguracaoNomenclatruaEData(oportunidade.IDOportunidade_Funil);            

            await VerificaSeFunilPossuiConfiguracaoTermometro(oportunidade.IDOportunidade_Funil);

            CustomView probabilidade = FormElements.Find(x => x.AttributeName.ToLower() == "probabilidade").View;

            // Probability and thermometer text passed by the caller override what the form loaded;
            // missing keys and empty strings are ignored.
            if (Intent.Extras != null && Intent.Extras.ContainsKey("probabilidade") && !string.IsNullOrEmpty(Intent.Extras.GetString("probabilidade")))
                ovTXT_Probabilidade.Text = Intent.Extras.GetString("probabilidade");


            if (Intent.Extras != null && Intent.Extras.ContainsKey("termometro") && !string.IsNullOrEmpty(Intent.Extras.GetString("termometro")))
            {
                // Example: temperature text "70" and extra "Quente" give "70%    Quente".
                ovTXT_TermometroText.Text = $"{ovTXT_Temperatura.Text}%    {Intent.Extras.GetString("termometro")}";
            }


            // The stage-level direct-sale checks need both ids. An id of 0 means no funnel or
            // stage, and then the direct-sale row keeps its current state.
            if (oportunidade.IDOportunidade_Funil != 0 && oportunidade.IDOportunidade_Funil_Etapa != 0)
            {
                await VerificaSeFunilEEtapaPossuemConfiguracaoVendaDiretaFabrica(oportunidade.IDOportunidade_Funil_Etapa, oportunidade.IDOportunidade_Funil);

                await VerificaSeFunilEBolPossuemConfiguracaoVendaDiretaFabrica(oportunidade.VendaDiretaFabrica, oportunidade.IDOportunidade_Funil);
            }               

            RemoveProgress();

            VerificaExibicaoCamposRevenda();
            await VerificaExibicaoCamposNFSeRPS();
        }

        /// <summary>
        /// Decides whether the current user may move an opportunity out of situation 1. The result
        /// is true when the global configurator allows it for everyone. Otherwise it is true only
        /// when a per-user row exists whose IDUsuarioPermitido equals Contexto.Instance.IDUsuario;
        /// a missing row gives false.
        /// </summary>
        public bool GetPermiteAlterarSituacaoOG()
        {
            var test = new ConfiguradorGestaoOportunidadesSituacaoBO().GetConfiguradorGestaoOportunidadesSituacao();
            if (test.PermiteAlterarSituacaoOG == true)
            {
                return true;
            }
            else
            {
                long UsuarioLogado = Contexto.Instance.IDUsuario;
                var Usuario = new ConfiguradorGestaoOportunidadesSituacaoUsuariosBO().GetByIDUsuarioPermitido(UsuarioLogado);
                if (Usuario != null)
                {
                    if (Usuario.IDUsuarioPermitido == UsuarioLogado)
                    {
                        return true;
                    }
                    else
                    { 
                        return false;
                    }
                }
                else
                {
                    return false;
                } 
            }
        }

        /// <summary>
        /// Sets ExisteConfiguradorTermometroParaFunil from whether any thermometer configuration
        /// exists for the funnel. VerificaSeFunilEEtapaPossuemConfiguracaoTermometro reads the
        /// flag.
        /// </summary>
        private async Task VerificaSeFunilPossuiConfiguracaoTermometro(long idFunil)
        {   
            if (await new OportunidadeBO().GetConfigTermometrotapaFunilAsync(idFunil) != null)
            {
                ExisteConfiguradorTermometroParaFunil = true;            
            }
            else
            {
                ExisteConfiguradorTermometroParaFunil = false;
            }
        }

        /// <summary>
        /// Returns the configured direct-sale label, falling back to the generico_vendadireta
        /// string when no configuration exists.
        /// </summary>
        async Task<string> ObtemNomenclaturaVendaDiretaFabrica()
        {
            var resultConfigVendaDiretaFabrica = await new ConfiguradorGestaoOportunidadesVendaDiretaFabricaBO().GetConfigExisteNomenclaturaVendaDiretaFabricaAsync();

            if (resultConfigVendaDiretaFabrica != null)
            {
                return resultConfigVendaDiretaFabrica.Nomenclatura;
            }
            else
            {
                return GetString(Resource.String.generico_vendadireta);
            }
        }

        /// <summary>
        /// Sets the funnel-wide direct-sale flag read by
        /// VerificaSeFunilEEtapaPossuemConfiguracaoVendaDiretaFabrica when the stage has no
        /// configuration of its own.
        /// </summary>
        private async Task VerificaSeFunilPossuiConfiguracaoVendaDiretaFabrica(long idFunil)
        {
            if (await new ConfiguradorGestaoOportunidadesVendaDiretaFabricaBO().GetConfiguradorGestaoOportunidadesNomenclaturaVendaDiretaFabricaPorIDFunilAsync(idFunil) != null)
            {
                ExisteConfiguradorNomenclaturaVendaDiretaFabricaParaFunil = true;
            }
            else
            {
                ExisteConfiguradorNomenclaturaVendaDiretaFabricaParaFunil = false;
            }
        }
        /// <summary>
        /// Sets the funnel-wide close-date flag read by
        /// VerificaSeFunilEEtapaPossuemConfiguracaoNomenclatura.
        /// </summary>
        private async Task VerificaSeFunilPossuiConfiguracaoNomenclatruaEData(long idFunil)
        {
            if (await new ConfiguradorGestaoOportunidadesDataFechamentoBO().GetConfiguradorGestaoOportunidadesNomenclaturaEDataPorIDFunilAsync(idFunil) != null)
            {
                ExisteConfiguradorNomenclaturaParaFunil = true;
            }
            else
            {
                ExisteConfiguradorNomenclaturaParaFunil = false;
            }
        }

        /// <summary>
        /// Chooses between thermometer and numeric probability for the selected stage. There are
        /// three cases: a stage configuration, a funnel configuration without one for this stage,
        /// and no configuration at all.
        /// </summary>
        private async Task VerificaSeFunilEEtapaPossuemConfiguracaoTermometro(long idEtapaSelecionada, long idFunil)
        {
            
            // With a stage configuration, the thermometer row and the probability text row are
            // shown and the thermometer becomes required, replacing the numeric probability.
            if (await VerificaSePossuiConfiguracaoTermometroParaEtapa(idEtapaSelecionada,idFunil) == true)
            {
                ((TableRow)ovTBL_ProbabilidadeFechamento).Visibility = ViewStates.Gone;
                ((TableRow)ovTBL_ProbabilidadeFechamentoText).Visibility = ViewStates.Visible;
                ((TableRow)ovTBL_Termometro).Visibility = ViewStates.Visible;
                ovTXT_Termometro.attr_isRequired = true;
                ovTXT_Probabilidade.attr_isRequired = false;
                ovTXT_ProbabilidadeText.Visibility = ViewStates.Visible;
            }
            else if (ExisteConfiguradorTermometroParaFunil)
            {
                ((TableRow)ovTBL_ProbabilidadeFechamento).Visibility = ViewStates.Gone;
                ((TableRow)ovTBL_ProbabilidadeFechamentoText).Visibility = ViewStates.Gone;
                ((TableRow)ovTBL_Termometro).Visibility = ViewStates.Gone;
                // The funnel uses the thermometer but not for this stage, so all three rows are
                // hidden and neither field is required.
                ovTXT_Termometro.attr_isRequired = false;
                ovTXT_Probabilidade.attr_isRequired = false;
            }
            else
            {
                ((TableRow)ovTBL_ProbabilidadeFechamento).Visibility = ViewStates.Visible;
                ((TableRow)ovTBL_ProbabilidadeFechamentoText).Visibility = ViewStates.Gone;
                ((TableRow)ovTBL_Termometro).Visibility = ViewStates.Gone;
                // No thermometer configuration: only the numeric probability row is shown, and it
                // is required.
                ovTXT_Probabilidade.attr_isRequired = true;
                ovTXT_Probabilidade.Visibility = ViewStates.Visible;
            }

            // Re-prepares validation so the changed attr_isRequired flags take effect.
            fv.PrepareValidation(FormElements, false, true);
        }

        /// <summary>
        /// Returns true only when a thermometer configuration exists for this stage of this funnel.
        /// </summary>
        private async Task<bool> VerificaSePossuiConfiguracaoTermometroParaEtapa(long idEtapaSelecionada, long idFunil)
        {
            if (await new OportunidadeBO().GetConfigTermometroFunilEtapaAsync(idEtapaSelecionada, idFunil) != null)
            {
                return true;               
            }
            return false;
        }

        /// <summary>
        /// Returns whether a forecast-date configuration exists for the stage. The BO takes the
        /// funnel id first and the stage id second, the reverse of this method's parameters.
        /// </summary>
        private async Task<bool> VerificaSeFunilEEtapaPossuemConfiguracaoNomenclaturaFaturamento(long idEtapaSelecionada,long idFunil)
        {
            if (await new ConfiguradorGestaoOportunidadesDataPrevisaoFechamentoBO().GetConfiguradorGestaoOportunidadesNomenclaturaEDataPrevisaoPorIDFunilEEtapaAsync(idFunil,idEtapaSelecionada) != null)
            {
                return true;
            }
            return false;
        }

        /// <summary>
        /// Shows and requires the direct-sale field according to the stage configuration, then the
        /// funnel flag, then the global configuration.
        /// </summary>
        private async Task VerificaSeFunilEEtapaPossuemConfiguracaoVendaDiretaFabrica(long idEtapaSelecionada, long idFunil)
        {

            var resultConfigNomenclaturaVendaDiretaFabrica = await new ConfiguradorGestaoOportunidadesVendaDiretaFabricaBO().GetConfiguradorGestaoOportunidadesNomenclaturaVendaDiretaFabricaPorIDFunilEEtapaAsync(idFunil, idEtapaSelecionada);

            if (resultConfigNomenclaturaVendaDiretaFabrica != null)
            {
                ((TableRow)ovTBL_VendaDiretaFabrica).Visibility = ViewStates.Visible;
                // A stage configuration shows the row, makes the field required and uses its
                // label.
                ovTXT_VendaDiretaFabrica.attr_isRequired = true;
                ovLBL_VendaDiretaFabrica.Text = resultConfigNomenclaturaVendaDiretaFabrica.Nomenclatura;
            }
            else if (ExisteConfiguradorNomenclaturaVendaDiretaFabricaParaFunil)
            {
                ((TableRow)ovTBL_VendaDiretaFabrica).Visibility = ViewStates.Gone;
                // The funnel has direct-sale configuration, but not for this stage, so the field
                // is hidden and optional.
                ovTXT_VendaDiretaFabrica.attr_isRequired = false;
            }
            else
            {
                // With no funnel configuration, the row is shown and required in every case. The
                // global label is used only when one exists; otherwise the label keeps its current
                // text.
                var resultConfigVendaDiretaFabrica = await new ConfiguradorGestaoOportunidadesVendaDiretaFabricaBO().GetConfigExisteNomenclaturaVendaDiretaFabricaAsync();

                ((TableRow)ovTBL_VendaDiretaFabrica).Visibility = ViewStates.Visible;
                ovTXT_VendaDiretaFabrica.attr_isRequired = true;

                if (resultConfigVendaDiretaFabrica != null)
                {                    
                    ovLBL_VendaDiretaFabrica.Text = resultConfigVendaDiretaFabrica.Nomenclatura;
                }
            }

            if (FormElements != null)
            {
                // FormElements is tested because these checks can run before the form elements
                // exist.
                fv.PrepareValidation(FormElements, false, true);
            }         
        }

        private void VerificaExibicaoCamposRevenda()
        {
            var arquivoPapel = oportunidadeDAO.GetConfiguradorOportunidadeRevenda();
            // Hides the reseller rows only when a configurator exists with ExibirDadosRevenda
            // false. A null configurator leaves them visible.
            if (arquivoPapel is { ExibirDadosRevenda: false })
            {
                ((TableRow)ovTR_Revenda).Visibility = ViewStates.Gone;
                ((TableRow)ovTR_VendedorRevenda).Visibility = ViewStates.Gone;
                ((TableRow)ovTR_TelefoneVendedorRevenda).Visibility = ViewStates.Gone;
            }

            if (FormElements != null)
            {
                fv.PrepareValidation(FormElements, false, true);
            }
        }

        private async Task VerificaSeMostraMotivoCompraObjecao(long idEtapaSelecionada, long idFunil)
        {
            // Shows the purchase reason/objection field, and makes it required, only when the
            // funnel and stage have a configuration for it.
            if (await new ConfiguradorGestaoOportunidadesMotivoCompraObjecaoBO().GetByIDFunilEIDEtapaAsync(idFunil, idEtapaSelecionada) != null)
            {
                // Já possui configuração, então exibe o campo Motivo compra/objeção
                ((TableRow)ovTBL_MotivoCompraObjecao).Visibility = ViewStates.Visible;
                // E tbm deixar o campo daquela tela como obrigatório

                ovTXT_MotivoCompraObjecao.attr_isRequired = true;

            }
            else
            {
                ((TableRow)ovTBL_MotivoCompraObjecao).Visibility = ViewStates.Gone;
                // When hidden, the field is made optional and its selection and text are cleared,
                // so no value from an earlier stage remains.
                ovTXT_MotivoCompraObjecao.attr_isRequired = false;
                MotivoCompraObjecaoSelecionado = null;
                ovTXT_MotivoCompraObjecao.Text = string.Empty;
            }

            if (FormElements != null)
            {
                fv.PrepareValidation(FormElements, false, true);
            }               
        }

        /// <summary>
        /// Chooses the expected close-date rows and label. The stage configuration comes first;
        /// then a funnel configuration that excludes this stage hides both rows; then the global
        /// configuration; then a plain day/month/year date.
        /// </summary>
        private async Task VerificaSeFunilEEtapaPossuemConfiguracaoNomenclatura(long idEtapaSelecionada, long idFunil)
        {

            var resultConfigNomenclatura = await new ConfiguradorGestaoOportunidadesDataFechamentoBO().GetConfiguradorGestaoOportunidadesNomenclaturaEDataPorIDFunilEEtapaAsync(idFunil,idEtapaSelecionada);

            if (resultConfigNomenclatura != null)
            {
                // Applies the stage's format and label.
                VerificaConfiguracaoEAtribuiDados(resultConfigNomenclatura);
            }
            else if (ExisteConfiguradorNomenclaturaParaFunil)
            {
                ((TableRow)ovTR_DataMesAno).Visibility = ViewStates.Gone;
                ((TableRow)ovTR_DataDiaMesAno).Visibility = ViewStates.Gone;
                // The funnel has date configuration, but not for this stage, so both date rows are
                // hidden and the month/year field is optional.
                ovTXT_DataMesAno.attr_isRequired = false;
            }
            else
            {
                // Falls back to the global configuration; without one, the default full-date row
                // is shown.
                var resultConfigData = await new ConfiguradorGestaoOportunidadesDataFechamentoBO().GetConfigExisteNomenclaturaAsync();

                if (resultConfigData != null)
                {
                    VerificaConfiguracaoEAtribuiDados(resultConfigData);
                }
                else
                {
                    ((TableRow)ovTR_DataMesAno).Visibility = ViewStates.Gone;
                    ((TableRow)ovTR_DataDiaMesAno).Visibility = ViewStates.Visible;
                    ovTXT_DataMesAno.attr_isRequired = false;                  
                    // Only saved opportunities (id not 0) get the stored date, and a missing date
                    // shows as empty.
                    if (oportunidade.IDOportunidade != 0)
                    {
                        ovTXT_Data.Text = !oportunidade.DataFechamentoEsperada.HasValue ? "" : oportunidade.DataFechamentoEsperada.Value.ToShortDateString();
                    }
                }
            }

            if (FormElements != null)
            {
                fv.PrepareValidation(FormElements, false, true);
            }
        }

        /// <summary>
        /// Applies a date configuration. Both labels always get its Nomenclatura; the format
        /// decides which row is visible.
        /// </summary>
        private void VerificaConfiguracaoEAtribuiDados(ConfiguradorGestaoOportunidadesDataFechamento config)
        {
            // DIA_MES_ANO shows the full-date row and leaves month/year optional. Every other
            // format shows the month/year row and makes it required.
            if (config.FormatoData == FormatoData.DIA_MES_ANO)
            {
                ((TableRow)ovTR_DataMesAno).Visibility = ViewStates.Gone;
                ((TableRow)ovTR_DataDiaMesAno).Visibility = ViewStates.Visible;
                ovTXT_DataMesAno.attr_isRequired = false;
                ovLBL_DataMesAno.Text = config.Nomenclatura;
                ovLBL_DataFechamento.Text = config.Nomenclatura;
            }
            else
            {
                ((TableRow)ovTR_DataMesAno).Visibility = ViewStates.Visible;
                ((TableRow)ovTR_DataDiaMesAno).Visibility = ViewStates.Gone;
                ovTXT_DataMesAno.attr_isRequired = true;
                ovLBL_DataMesAno.Text = config.Nomenclatura;
                ovLBL_DataFechamento.Text = config.Nomenclatura;
            }
           
        }

        /// <summary>
        /// Decides whether the value field can be edited. The field starts enabled, and the global
        /// setting and the obligation configurator can then change that.
        /// </summary>
        private async Task BlouqearLiberarValorUnitario()
        {          
            ovTXT_Valor.FocusableInTouchMode = true;
            ovTXT_Valor.Focusable = true;
            ovTXT_Valor.Enabled = true;

            // OPORTUNIDADE_REQUER_PRODUTO set to "1" disables the field. A missing setting counts
            // as "0".
            if (((await configuracaoDAO.GetConfiguracaoAsync(DCConfiguracao.OPORTUNIDADE_REQUER_PRODUTO))?.valor ?? "0").Equals("1"))
            {
                ovTXT_Valor.Focusable = false;
                ovTXT_Valor.Enabled = false;
            }

            // When present, the obligation configurator overrides the global setting either way:
            // HabilitaValorOportunidade re-enables the field, and any other value disables it.
            if (ConfiguradorObrigatoriedade != null)
            {
                if (ConfiguradorObrigatoriedade.OportunidadeProduto == OportunidadeConfiguradorObrigatoriedadeValorEnum.HabilitaValorOportunidade)
                {
                    ovTXT_Valor.FocusableInTouchMode = true;
                    ovTXT_Valor.Focusable = true;
                    ovTXT_Valor.Enabled = true;
                }
                else
                {
                    ovTXT_Valor.Focusable = false;
                    ovTXT_Valor.Enabled = false;
                }
            }
        }

        /// <summary>
        /// Shows the partner info icon when the partner has a pending registration for the current
        /// stage or any earlier one. Stages are checked from index 0 through posAtual, so posAtual
        /// must be a valid index into etapas.
        /// </summary>
        private async void ExibicaoIconeSituacaoCadastral()
        {
            bool ExibirObr = false;

            // Instanciar a BO
            var obrigatoriedadeBO = new OportunidadeConfiguradorObrigatoriedadePorEtapaBO();

            // Iterar sobre as etapas passando pela atual e todas anteriores
            for (int indice = 0; indice <= posAtual; indice++)
            {
                // An empty stage list ends the loop at once, which leaves the icon hidden.
                if (etapas.Count == 0)
                {
                    break;
                }
                // Acessar a etapa pelo índice
                var Etapa = etapas[indice];

                // Buscar o OportunidadeConfiguradorObrigatoriedadorPorEtapa ativo da etapa
                var configuracao = (await obrigatoriedadeBO.GetListAsync(Etapa.IDOportunidade_Funil_Etapa))
                           .Where(x => x.Ativo == 1)
                           .FirstOrDefault();

                // Verificar se encontrou a configuração e se o parceiro tem cadastro pendente
                if (configuracao != null && oportunidade.IDParceiro != 0 && oportunidade.IDParceiro != -1)
                {
                    // Checked only for the first active configuration of a stage, and only when a
                    // partner is set (id not 0 or -1). IDLocal is passed along, so the location
                    // can affect the result.
                    var parceiroCadastroPendente = await obrigatoriedadeBO.ParceiroPossuiCadastroPendente(configuracao, oportunidade.IDParceiro, oportunidade.IDLocal);
                    if (parceiroCadastroPendente)
                    {
                        // The first blocking stage is recorded in EtapaBloqueada, and the loop
                        // stops there without checking later stages.
                        EtapaBloqueada = Etapa.Nome;
                        ExibirObr = true;
                        break;
                    }
                }
            }

            // Alterar visibilidade do ImageView com base no resultado
            if (ExibirObr)
            {
                ((ImageView)ovBL_ParceiroInfo_Ic).Visibility = ViewStates.Visible;

            }
            else
            {
                ((ImageView)ovBL_ParceiroInfo_Ic).Visibility = ViewStates.Gone;
            }
        }
    }
}
