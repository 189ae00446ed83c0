/*
 * Part of the service screen. It keeps the shared GPS helper bound to the activity on resume, and
 * it opens the partner and sanitary-control screens. It also fills the location and address fields
 * for the selected partner, from the agenda location or from a chain of fallbacks. The rest checks
 * the partner's registration items against day limits read from pipe-separated configuration
 * values, and builds up to two messages, expired and about to expire. These are shown through
 * abreConfirmacao. Most members read the shared fields parceiroSelecionado, parceiroDAO and
 * localDAO, so a partner must be selected before they run.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Threading.Tasks;
using Android.App;
using Android.Content;
using Android.Content.PM;
using Android.OS;
using Android.Util;
using Android.Views;
using Android.Widget;
using CRM.Entidades.entidades;
using CRM.Regras.regras;
using com.pelnedex.crm.arquitetura.cm.geral;
using com.pelnedex.crm.arquitetura.regras.atendimento;
using com.pelnedex.crm.arquitetura.repository.configuracao;
using com.pelnedex.crm.domain.atendimento;
using com.pelnedex.crm.utils;
using com.pelnedex.crm.utils.componentes;
using com.pelnedex.crm.domain.local;
using com.pelnedex.crm.arquitetura.repository.atendimento;
using com.pelnedex.crm.domain.pedido;
using com.pelnedex.crm.arquitetura.repository.pedido;
using com.pelnedex.crm.services;
using CRM.DAO;
using com.pelnedex.crm.adapters.atendimento;
using com.pelnedex.crm.arquitetura.repository.parceiro;
using com.pelnedex.crm.services.location;
using com.pelnedex.crm.domain.parceiro;
using Xamarin.Essentials;
using com.pelnedex.crm.domain.configuracao;
using Parceiro = com.pelnedex.crm.domain.parceiro.Parceiro;
using Local = com.pelnedex.crm.domain.local.Local;
using Configuracao = com.pelnedex.crm.domain.configuracao.Configuracao;

namespace com.pelnedex.crm.activities.atendimento
{
    public partial class AtendimentoActivity : CRMActivity
    {

        #region Metodos da classe
        /// <summary>
        /// Resume stops after base.OnResume when FechandoActivity returns true. Otherwise the GPS
        /// helper kept in the static DroidUtils.crm_Gps is created and started once, with this
        /// activity. On later resumes only SetControles(this) runs, which points the existing
        /// helper at the current activity instead of starting a second one.
        /// </summary>
        protected override void OnResume()
        {
            base.OnResume();

            if (this.FechandoActivity()) return;

            if (DroidUtils.crm_Gps == null)
            {
                DroidUtils.crm_Gps = new CRM_GPS();
                DroidUtils.crm_Gps.Start(this);
            }
            else
            {
                CRM_GPS.SetControles(this);
            }
        }

        protected override void OnPause()
        {
            base.OnPause();
            // FechandoActivity is called here only for what it does; its return value is not used
            // on pause.
            this.FechandoActivity();
        }

        private void ovLL_ControleSanitarioPendente_Click(object sender, EventArgs e)
        {
            // The sanitary-controls menu action runs only while the skip-step menu item is
            // enabled. It is sent through OnOptionsItemSelected so that it takes the same path as
            // picking the item from the menu. The menu field must already be assigned when this
            // runs.
            if (menu.FindItem(Resource.Id.ovMI_AtendimentoPularEtapa).IsEnabled)
            {
                this.OnOptionsItemSelected(menu.FindItem(Resource.Id.ovMI_ControlesSanitarios));

            }

        }

        private void ovBL_Parceiro_Ic_Click(object sender, EventArgs e)
        {
            // With no partner selected, a message is shown at the bottom of the screen and nothing
            // opens.
            if (parceiroSelecionado == null)
            {
                //ALERTAR O USUARIO E SAIR DA ATIVIDADE
                DCUtils.MostraMensagem(String.Empty, this.GetString(Resource.String.atendimento_erro_nenhum_parceiro_selecionado, nomenclaturaParceiro), DCMessagePosition.BOTTOM);
                return;
            }

            Intent i = null;
            i = new Intent(this, typeof(activities.parceiro.ParceiroActivity));
            // The partner id goes to the partner screen through a static setter, not through
            // intent extras, so it has to be set before StartActivity.
            activities.parceiro.ParceiroActivity.SetIdParceiro(this.parceiroSelecionado.idParceiro);
            this.StartActivity(i);
        }

        /// <summary>
        /// Picks the service location in a fixed order. If the service came from the agenda with an
        /// idLocal, that location is used. If not, the result of RetornaLocalMaisProximo is used
        /// when it is not null. Failing that, the partner's only listed location is used, and if
        /// the list does not hold exactly one, the entry matching idLocalPadrao. Returns at once
        /// when no partner is selected.
        /// </summary>
        private async Task CarregaLocalParceiro()
        {
            if (parceiroSelecionado == null) return;

            //Se o atendimento foi originado pela agenda
            if (_fromAgenda && idLocal != null)
            {
                localSelecionado = await localDAO.GetPorIDAsync(idLocal.Value);
                // If the agenda location is not found, localSelecionado becomes null and the two
                // text fields keep whatever they held before.
                if (localSelecionado != null)
                {
                    ovTXT_Local.Text = localSelecionado.descLocal;
                    ovTXT_Endereco.Text = localSelecionado.endereco;
                }
            }
            else
            {
                Local localMaisProximo = RetornaLocalMaisProximo();
                // Both fields are cleared first, so text from an earlier partner does not stay
                // when no location is found below.
                ovTXT_Endereco.Text = String.Empty;
                ovTXT_Local.Text = String.Empty;
                //Verificando o local mais proximo
                //Se o local mais próximo existir
                if (localMaisProximo != null)
                {
                    ovTXT_Local.Text = localMaisProximo.descLocal;
                    ovTXT_Endereco.Text = localMaisProximo.endereco;
                    localSelecionado = localMaisProximo;
                }
                else
                {
                    List<Local> locaisParceiroContemLatLng = await localDAO.GetLocalPadraoParceiroAtendimentoAsync(parceiroSelecionado.idParceiro, false, false);
                    //Verfica se o parceiro possui outros locais que estejam marcados como utilizar no atendimento
                    Local locaisUtilizadosNoAtendimento = new Local();
                    // A single listed location wins even when idLocalPadrao points elsewhere. With
                    // two or more entries and idLocalPadrao set, FirstOrDefault can return null
                    // when no entry matches, and the null check below covers that case.
                    if (locaisParceiroContemLatLng.Count == 1)
                    {
                        locaisUtilizadosNoAtendimento = locaisParceiroContemLatLng[0];
                    }
                    else if (parceiroSelecionado.idLocalPadrao != null)
                    {
                        //Senão, utiliza o local padrão do parceiro
                        locaisUtilizadosNoAtendimento = locaisParceiroContemLatLng.Where(c => c.idLocal == parceiroSelecionado.idLocalPadrao).FirstOrDefault();
                    }
                    if (locaisUtilizadosNoAtendimento != null && locaisUtilizadosNoAtendimento.idLocal != 0)
                    {
                        ovTXT_Local.Text = locaisUtilizadosNoAtendimento.descLocal;
                        ovTXT_Endereco.Text = locaisUtilizadosNoAtendimento.endereco;
                        // Only the id is kept on this path, so localSelecionado does not carry the
                        // description or address the way it does on the other two paths.
                        localSelecionado = new Local { idLocal = locaisUtilizadosNoAtendimento.idLocal };
                    }
                }
            }
        }

        //Método para buscar os dias de prevenção
        private static int GetQuantidadeDiasPrevencimento(List<Configuracao> Configs, string Chave)
        {
            // Finds the configuration whose chave equals Chave and returns the first
            // pipe-separated field of its valor as an int. For example, a valor of "30|10|1" gives
            // 30. First() throws when no entry has that key, and Convert.ToInt32 throws when the
            // field is not numeric.
            return Configs.AsEnumerable().Where(o => Chave.Equals(o.chave.ToString())).Select
            (o => Convert.ToInt32(o.valor.ToString().Split('|')[0])).First();
        }

        //Método para buscar os dias antes do vencimento
        private static int GetQuantidadeAntesDiasVencimento(List<Configuracao> Configs, string Chave)
        {
            // Same lookup as the method above, but it returns the second pipe-separated field, so
            // "30|10|1" gives 10. The valor must have at least two fields.
            return Configs.AsEnumerable().Where(o => Chave.Equals(o.chave.ToString())).Select
            (o => Convert.ToInt32(o.valor.ToString().Split('|')[1])).First();
        }

        /// <summary>
        /// Builds the expired message and the about-to-expire message for the selected partner's
        /// registration items, then shows them. parceiroSelecionado must not be null. When the
        /// partner has no items at all, only the supplier rule in
        /// VerificarFlagValidarNenhumRegistro is checked.
        /// </summary>
        protected void ValidaCadastrosProdutor()
        {
            string mensagemVencimento = null;
            string mensagemPrevencimento = null;

            List<Parceiro.ConfiguracoesParceiroAtualizado> listaSituacaoCadastro = this.parceiroDAO.GetProdutoresSituacaoCadastro(parceiroSelecionado.idParceiro);
            string nome = parceiroSelecionado.nome;
            List<Configuracao> Configuracoes = this.parceiroDAO.GetAdicionarParametroProdutor();
            // The key of the first configuration entry is used for every day lookup in the loop,
            // whatever the item type is.
            string chave = Configuracoes.Select(x => x.chave.ToString()).FirstOrDefault();
            // The final dialogs are shown only when at least one configuration entry exists.
            int tamanhoConfiguracoes = Configuracoes.Count;

            if (listaSituacaoCadastro != null)
            {
                // If any item has Situacao "VENCIMENTO", the expired message starts with its
                // header and the partner name. The per-item lines are appended to it in the switch
                // below.
                if (listaSituacaoCadastro.AsEnumerable().Where(o => "VENCIMENTO".Equals(o.Situacao.ToString())).Count() > 0)
                {
                    mensagemVencimento = string.Format(GetString(Resource.String.msg_cadastro_vencimento)) + (nome != null ? nome : "") + string.Format(GetString(Resource.String.msg_cadastro_pendente));
                }
            }
            int diasParaVencer = 0;
            bool haPrevencimento = false;

            if (listaSituacaoCadastro != null && listaSituacaoCadastro.Count == 0)
            {
                if (VerificarFlagValidarNenhumRegistro(parceiroSelecionado.idParceiro))
                {
                    mensagemPrevencimento = string.Format(GetString(Resource.String.msg_cadastro_vencimento)) + (nome != null ? nome : "") + string.Format(GetString(Resource.String.msg_cadastro_pendente));
                    mensagemPrevencimento += "FORNECEDOR: NÃO HÁ FORNECEDORES CADASTRADOS \n";
                    mensagemPrevencimento += "\n" + string.Format(GetString(Resource.String.msg_observacao_atendimento));

                    this.abreConfirmacao(Resource.String.atencao, mensagemPrevencimento, null, null, false);
                }
            }
            else
            {
                if (listaSituacaoCadastro != null && listaSituacaoCadastro.Count > 0)
                {
                    //Verificando os dias de prevenção
                    foreach (var resultado in listaSituacaoCadastro)
                    {
                        // Both day limits are read again on each iteration from the same shared
                        // key, so they are the same for every item.
                        long QuantidadeDiasPrevencimento = GetQuantidadeDiasPrevencimento(Configuracoes, chave);
                        long? QuantidadeAntesDiasVencimento = null;

                        // A second-field value of 0 leaves QuantidadeAntesDiasVencimento null. The
                        // lifted comparisons with null below are then always false, so no item
                        // enters the warning or BENS branches.
                        if (GetQuantidadeAntesDiasVencimento(Configuracoes, chave) != 0)
                        {
                            QuantidadeAntesDiasVencimento = GetQuantidadeAntesDiasVencimento(Configuracoes, chave);
                        }

                        DateTime dataUltimaAlteracao = Convert.ToDateTime(resultado.DataAlteracao);
                        DateTime dataAtual = Contexto.Instance.DataHoraAtual;
                        // Expiry is the last change date plus the first-field days. Example: last
                        // change 80 days ago and a limit of 90 give an expiry 10 days ahead, so
                        // diasParaVencer is 10.
                        DateTime dataFutura = dataUltimaAlteracao.AddDays(QuantidadeDiasPrevencimento);
                        int diasCadastroAdicionado;

                        // When the limit is null, diasParaVencer is not recomputed and keeps the
                        // value from the previous item, or 0 for the first item.
                        if (QuantidadeAntesDiasVencimento != null)
                        {
                            diasCadastroAdicionado = (int)(dataFutura.Date.Subtract(dataAtual.Date).TotalDays); // Número de dias entre o dia Atual e o dia futuro que o cadastro irá vencer.
                            diasParaVencer = diasCadastroAdicionado; // Fazendo com que a variável diasParaVencer receba o valor da variável diasCadastroAdicionado, para ser utilizado no método

                        }

                        // With a before-expiry limit of 15, a value of 10 falls inside the window
                        // and creates the header. Values of 0 or below also create the header but
                        // do not set haPrevencimento, so that header alone never reaches the
                        // dialog.
                        if (diasParaVencer <= QuantidadeAntesDiasVencimento)
                        {
                            if (mensagemPrevencimento == null)
                                mensagemPrevencimento = string.Format(GetString(Resource.String.msg_cadastro_vencimento)) + (nome != null ? nome : "") + string.Format(GetString(Resource.String.msg_cadastro_pendente));
                            if (diasParaVencer >= 1)
                                haPrevencimento = true;
                        }
                        // Item types not listed here add nothing. In every case, a warning line
                        // needs a day count from 1 up to the limit. The days shown in it are
                        // recomputed from DateTime.Now with the case's own key, and that key must
                        // exist in Configuracoes or First() throws.
                        switch (resultado.ItemCadastro.ToString())
                        {
                            case "SOCIO":
                                if (diasParaVencer <= QuantidadeAntesDiasVencimento && diasParaVencer >= 1)
                                {
                                    int UltimaAlteracao = (int)(Convert.ToDateTime(resultado.DataAlteracao).AddDays(GetQuantidadeDiasPrevencimento(Configuracoes, "SOCIO")).Date.Subtract(DateTime.Now.Date).TotalDays);
                                    mensagemPrevencimento += "SOCIO: " + string.Format(GetString(Resource.String.msg_dias_vencimento), UltimaAlteracao) + "\n";
                                }
                                else
                                {
                                    if ("VENCIMENTO".Equals(resultado.Situacao.ToString()))
                                    {
                                        // The date printed is DataAlteracao, the last change date,
                                        // not the computed expiry date.
                                        mensagemVencimento += "SOCIO: " + string.Format(GetString(Resource.String.msg_cadastro_vencido)) + string.Format("{0:dd/MM/yyyy}", resultado.DataAlteracao) + "\n";
                                    }
                                }
                                break;
                            case "BENS":
                                if (diasParaVencer <= QuantidadeAntesDiasVencimento && diasParaVencer >= 1)
                                {
                                    int UltimaAlteracao = (int)(Convert.ToDateTime(resultado.DataAlteracao).AddDays(GetQuantidadeDiasPrevencimento(Configuracoes, "BENS")).Date.Subtract(DateTime.Now.Date).TotalDays);
                                    mensagemPrevencimento += "BENS:" + string.Format(GetString(Resource.String.msg_dias_vencimento), UltimaAlteracao) + "\n";
                                }
                                else
                                {
                                    // Unlike the other cases, BENS adds its expired line based on
                                    // the day count, not on Situacao. Reaching this else with a
                                    // count below the limit means the count is 0 or less. The line
                                    // can be appended when no header was built above;
                                    // concatenating onto null simply starts the string.
                                    if (diasParaVencer < QuantidadeAntesDiasVencimento)
                                    {
                                        mensagemVencimento += "BENS:" + string.Format(GetString(Resource.String.msg_cadastro_vencido_BENS)) + string.Format("{0:dd/MM/yyyy}", resultado.DataAlteracao) + "\n";
                                    }
                                }
                                break;
                            case "RECEITAS":
                                if (diasParaVencer <= QuantidadeAntesDiasVencimento && diasParaVencer >= 1)
                                {
                                    // The days shown for RECEITAS are computed with the SOCIO
                                    // configuration key.
                                    int UltimaAlteracao = (int)(Convert.ToDateTime(resultado.DataAlteracao).AddDays(GetQuantidadeDiasPrevencimento(Configuracoes, "SOCIO")).Date.Subtract(DateTime.Now.Date).TotalDays);
                                    mensagemPrevencimento += "RECEITAS:" + string.Format(GetString(Resource.String.msg_dias_vencimento), UltimaAlteracao) + "\n";
                                }
                                else
                                {
                                    if ("VENCIMENTO".Equals(resultado.Situacao.ToString()))
                                    {
                                        mensagemVencimento += "RECEITAS:" + string.Format(GetString(Resource.String.msg_cadastro_vencido_RECEITA)) + string.Format("{0:dd/MM/yyyy}", resultado.DataAlteracao) + "\n";
                                    }
                                }
                                break;
                            case "REFERENCIAS":
                                if (diasParaVencer <= QuantidadeAntesDiasVencimento && diasParaVencer >= 1)
                                {
                                    int UltimaAlteracao = (int)(Convert.ToDateTime(resultado.DataAlteracao).AddDays(GetQuantidadeDiasPrevencimento(Configuracoes, "REFERENCIAS")).Date.Subtract(DateTime.Now.Date).TotalDays);
                                    mensagemPrevencimento += "REFERENCIAS:" + string.Format(GetString(Resource.String.msg_dias_vencimento), UltimaAlteracao) + "\n";
                                }
                                else
                                {
                                    if ("VENCIMENTO".Equals(resultado.Situacao.ToString()))
                                    {
                                        mensagemVencimento += "REFERENCIAS:" + string.Format(GetString(Resource.String.msg_cadastro_vencido_referencia)) + string.Format("{0:dd/MM/yyyy}", resultado.DataAlteracao) + "\n";
                                    }
                                }
                                break;
                            case "GARANTIAS":
                                if (diasParaVencer <= QuantidadeAntesDiasVencimento && diasParaVencer >= 1)
                                {
                                    int UltimaAlteracao = (int)(Convert.ToDateTime(resultado.DataAlteracao).AddDays(GetQuantidadeDiasPrevencimento(Configuracoes, "GARANTIAS")).Date.Subtract(DateTime.Now.Date).TotalDays);
                                    mensagemPrevencimento += "GARANTIAS:" + string.Format(GetString(Resource.String.msg_dias_vencimento), UltimaAlteracao) + "\n";
                                }
                                else
                                {
                                    if ("VENCIMENTO".Equals(resultado.Situacao.ToString()))
                                    {
                                        mensagemVencimento += "GARANTIAS:" + string.Format(GetString(Resource.String.msg_cadastro_vencido_GARANTIA)) + string.Format("{0:dd/MM/yyyy}", resultado.DataAlteracao) + "\n";
                                    }
                                }
                                break;
                            case "CONTATOS":
                                if (diasParaVencer <= QuantidadeAntesDiasVencimento && diasParaVencer >= 1)
                                {
                                    int UltimaAlteracao = (int)(Convert.ToDateTime(resultado.DataAlteracao).AddDays(GetQuantidadeDiasPrevencimento(Configuracoes, "CONTATOS")).Date.Subtract(DateTime.Now.Date).TotalDays);
                                    mensagemPrevencimento += "CONTATOS:" + string.Format(GetString(Resource.String.msg_dias_vencimento), UltimaAlteracao) + "\n";
                                }
                                else
                                {
                                    if ("VENCIMENTO".Equals(resultado.Situacao.ToString()))
                                    {
                                        mensagemVencimento += "CONTATOS:" + string.Format(GetString(Resource.String.msg_cadastro_vencido_contato)) + string.Format("{0:dd/MM/yyyy}", resultado.DataAlteracao) + "\n";
                                    }
                                }
                                break;
                            case "MAQUINARIO":
                                if (diasParaVencer <= QuantidadeAntesDiasVencimento && diasParaVencer >= 1)
                                {
                                    int UltimaAlteracao = (int)(Convert.ToDateTime(resultado.DataAlteracao).AddDays(GetQuantidadeDiasPrevencimento(Configuracoes, "MAQUINARIO")).Date.Subtract(DateTime.Now.Date).TotalDays);
                                    mensagemPrevencimento += "MAQUINARIO:" + string.Format(GetString(Resource.String.msg_dias_vencimento), UltimaAlteracao) + "\n";
                                }
                                else
                                {
                                    if ("VENCIMENTO".Equals(resultado.Situacao.ToString()))
                                    {
                                        mensagemVencimento += "MAQUINARIO:" + string.Format(GetString(Resource.String.msg_cadastro_vencido_maquinario)) + string.Format("{0:dd/MM/yyyy}", resultado.DataAlteracao) + "\n";
                                    }
                                }
                                break;
                            case "OBRAS":
                                if (diasParaVencer <= QuantidadeAntesDiasVencimento && diasParaVencer >= 1)
                                {
                                    // The days shown for OBRAS are computed with the MAQUINARIO
                                    // configuration key.
                                    int UltimaAlteracao = (int)(Convert.ToDateTime(resultado.DataAlteracao).AddDays(GetQuantidadeDiasPrevencimento(Configuracoes, "MAQUINARIO")).Date.Subtract(DateTime.Now.Date).TotalDays);
                                    mensagemPrevencimento += "OBRAS:" + string.Format(GetString(Resource.String.msg_dias_vencimento), UltimaAlteracao) + "\n";
                                }
                                else
                                {
                                    if ("VENCIMENTO".Equals(resultado.Situacao.ToString()))
                                    {
                                        mensagemVencimento += "OBRAS:" + string.Format(GetString(Resource.String.msg_cadastro_vencido_obra)) + string.Format("{0:dd/MM/yyyy}", resultado.DataAlteracao) + "\n";
                                    }
                                }
                                break;
                            case "PROPRIEDADE":
                                if (diasParaVencer <= QuantidadeAntesDiasVencimento && diasParaVencer >= 1)
                                {
                                    int UltimaAlteracao = (int)(Convert.ToDateTime(resultado.DataAlteracao).AddDays(GetQuantidadeDiasPrevencimento(Configuracoes, "PROPRIEDADE")).Date.Subtract(DateTime.Now.Date).TotalDays);
                                    mensagemPrevencimento += "PROPRIEDADE:" + string.Format(GetString(Resource.String.msg_dias_vencimento), UltimaAlteracao) + "\n";
                                }
                                else
                                {
                                    if ("VENCIMENTO".Equals(resultado.Situacao.ToString()))
                                    {
                                        mensagemVencimento += "PROPRIEDADE:" + string.Format(GetString(Resource.String.msg_cadastro_vencido_propriedade)) + string.Format("{0:dd/MM/yyyy}", resultado.DataAlteracao) + "\n";
                                    }
                                }
                                break;
                            case "REBANHO":
                                if (diasParaVencer <= QuantidadeAntesDiasVencimento && diasParaVencer >= 1)
                                {
                                    int UltimaAlteracao = (int)(Convert.ToDateTime(resultado.DataAlteracao).AddDays(GetQuantidadeDiasPrevencimento(Configuracoes, "REBANHO")).Date.Subtract(DateTime.Now.Date).TotalDays);
                                    mensagemPrevencimento += "REBANHO:" + string.Format(GetString(Resource.String.msg_dias_vencimento), UltimaAlteracao) + "\n";
                                }
                                else
                                {
                                    if ("VENCIMENTO".Equals(resultado.Situacao.ToString()))
                                    {
                                        mensagemVencimento += "REBANHO:" + string.Format(GetString(Resource.String.msg_cadastro_vencido_rebanho)) + string.Format("{0:dd/MM/yyyy}", resultado.DataAlteracao) + "\n";
                                    }
                                }
                                break;
                            case "FLORESTA":
                                if (diasParaVencer <= QuantidadeAntesDiasVencimento && diasParaVencer >= 1)
                                {
                                    int UltimaAlteracao = (int)(Convert.ToDateTime(resultado.DataAlteracao).AddDays(GetQuantidadeDiasPrevencimento(Configuracoes, "FLORESTA")).Date.Subtract(DateTime.Now.Date).TotalDays);
                                    mensagemPrevencimento += "FLORESTA:" + string.Format(GetString(Resource.String.msg_dias_vencimento), UltimaAlteracao) + "\n";
                                }
                                else
                                {
                                    if ("VENCIMENTO".Equals(resultado.Situacao.ToString()))
                                    {


                                        mensagemVencimento += "FLORESTA:" + string.Format(GetString(Resource.String.msg_cadastro_vencido_floresta)) + string.Format("{0:dd/MM/yyyy}", resultado.DataAlteracao) + "\n";
                                    }
                                }
                                break;
                            case "FORNECEDOR":
                                if (diasParaVencer <= QuantidadeAntesDiasVencimento && diasParaVencer >= 1)
                                {
                                    int UltimaAlteracao = (int)(Convert.ToDateTime(resultado.DataAlteracao).AddDays(GetQuantidadeDiasPrevencimento(Configuracoes, "FORNECEDOR")).Date.Subtract(DateTime.Now.Date).TotalDays);
                                    mensagemPrevencimento += "FORNECEDOR:" + string.Format(GetString(Resource.String.msg_dias_vencimento), UltimaAlteracao) + "\n";
                                }
                                else
                                {
                                    if ("VENCIMENTO".Equals(resultado.Situacao.ToString()))
                                    {
                                        mensagemVencimento += "FORNECEDOR:" + string.Format(GetString(Resource.String.msg_cadastro_vencido_fornecedor)) + string.Format("{0:dd/MM/yyyy}", resultado.DataAlteracao) + "\n";
                                    }
                                }
                                break;
                        }
                    }
                }
            }
            // The closing observation is appended only to messages that have content.
            if (!string.IsNullOrEmpty(mensagemVencimento))
            {
                mensagemVencimento += "\n" + string.Format(GetString(Resource.String.msg_observacao_atendimento));
            }
            if (!string.IsNullOrEmpty(mensagemPrevencimento))
            {

                mensagemPrevencimento += "\n" + string.Format(GetString(Resource.String.msg_observacao_atendimento));
            }
            // The expired dialog opens before the warning dialog, and both need at least one
            // configuration entry.
            if (tamanhoConfiguracoes > 0 && mensagemVencimento != null)
            {
                this.abreConfirmacao(Resource.String.atencao, mensagemVencimento, null, null, false);
            }

            // Depends on whether any item processed had days left in the warning window. It stays
            // false on the no-records path, so the supplier message opened above is not shown a
            // second time.
            if (tamanhoConfiguracoes > 0 && mensagemPrevencimento != null && haPrevencimento)
            {
                this.abreConfirmacao(Resource.String.atencao, mensagemPrevencimento, null, null, false);
            }

        }

        /// <summary>
        /// Returns true when at least one configuration entry has "1" in its third pipe-separated
        /// field and the partner has no suppliers. Every matching entry runs the same supplier
        /// query and reaches the same result, so the order of entries does not change the outcome.
        /// Each valor must have at least three fields.
        /// </summary>
        private bool VerificarFlagValidarNenhumRegistro(long idParceiro)
        {
            //Buscando as configurações com o nome da chave.
            List<Configuracao> configuracoes = parceiroDAO.GetValidarNenhumRegistroFornecedor();
            //Flag para ver se o fornecedor deve ser assitido.
            bool isValido = false;
            //Variável criada para fornecedor
            ParceiroFornecedorBO fornecedorBO = new ParceiroFornecedorBO();
            foreach (var configuracao in configuracoes)
            {
                if (configuracao.valor.Split('|')[2].Equals("1"))
                {
                    isValido = true;

                    // Any supplier at all turns the flag back off for this entry.
                    if (fornecedorBO.GetListPorParceiro(idParceiro).Any())
                    {
                        isValido = false;
                    }
                }
            }

            return isValido;
        }

        /// <summary>
        /// Warns when the partner's registration expires within the configured number of days. When
        /// the setting is missing, the ?. gives null, Convert.ToUInt32 turns it into 0, and only an
        /// expiry due today qualifies.
        /// </summary>
        public void GetDiasPrevencimentoAtendimentoParceiro()
        {
            // The partner returned here is dereferenced below without a null check.
            Parceiro parceiro = parceiroDAO.findParceiroDoUsuario(parceiroSelecionado.idParceiro);
            string nome = parceiroSelecionado.nome;

            //Pegando o dias de pre vencimento da tabela de configurações
            uint QtdDiasPre = Convert.ToUInt32(configuracaoDAO.GetConfiguracao(DCConfiguracao.DIAS_ALERTA_PRE_VENCIMENTO_CADASTRO)?.valor);

            //Buscando qunatos dias fora para o cadastro do parceiro vencer
            double vencimento = (double)Convert.ToDateTime(parceiro.dataVencimento).Subtract(DateTime.Now.Date).TotalDays;
            //Validando se o parceiro não está vencido e o campo está vazio
            //Mensagem trazida ao escolher o parceirp

            string mensagem = "";
            try
            {
                // vencimento can have a fractional part, because dataVencimento keeps its time of
                // day while today is taken at midnight. Example: an expiry 5 days ahead with a
                // limit of 7 shows the dialog, and 5 is the value formatted into the text. The day
                // calculation sits outside the try, so a conversion error there propagates
                // unchanged.
                if (vencimento >= 0 && vencimento <= QtdDiasPre)
                {
                    mensagem = string.Format(GetString(Resource.String.msg_cadastro_vencimento).ToUpper()) + (nome != null ? nome : "") + "\t\t";

                    mensagem += string.Format(GetString(Resource.String.assinatura_pre_vencimento), vencimento) + "\n";

                    // This goes through the static CRMActivity.abreConfirmacao, with the
                    // error-status title.
                    CRMActivity.abreConfirmacao(GetString(Resource.String.status_erro), mensagem, null, null, false);
                }
            }
            catch(Exception ex)
            {
                throw new Exception();
            }
        }

        protected void AtualizaAgenda()
        {

        }

        protected override void OnDestroy()
        {
            if (RegraAtendimento.atendimento != null)
            {
                // GetValueOrDefault treats a null agenda id as 0, so AtualizaAgenda runs only for
                // services with a non-zero agenda id.
                if (RegraAtendimento.atendimento.idAgenda.GetValueOrDefault() != 0)
                {
                    AtualizaAgenda();
                }
            }
            base.OnDestroy();
            // Reset after base.OnDestroy. CarregaLocalParceiro reads this flag to choose the
            // agenda path.
            _fromAgenda = false;
        }
        #endregion
    }
}
