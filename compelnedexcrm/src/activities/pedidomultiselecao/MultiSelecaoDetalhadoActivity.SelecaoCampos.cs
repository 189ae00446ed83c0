/*
 * Handles the field-level work of the multi-selection order detail screen: it converts dp to
 * pixels, recomputes the line total from quantity and unit price, and sends refreshed per-column
 * values back to the listing through atualizaValoresListagemActivityEvent. Each TextClick handler
 * follows one pattern: it checks the shared isDialogOpen flag, casts the sender to
 * CustomFormEditText, builds or loads the option list, and calls abreSeletorPopup. The handlers
 * passed to that call store the chosen entity in a field, write its text and clear the flag again.
 * Some option lists are cached and loaded only while empty, while the filial list is queried again
 * on every tap.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Threading.Tasks;
using Android.App;
using Android.Content;
using Android.OS;
using Android.Views;
using Android.Widget;
using CRM;
using com.pelnedex.crm;
using com.pelnedex.crm.arquitetura.cm.geral;
using com.pelnedex.crm.arquitetura.regras.pedido;
using com.pelnedex.crm.arquitetura.repository.condicaopagamento;
using com.pelnedex.crm.arquitetura.repository.itemtabelapreco;
using com.pelnedex.crm.arquitetura.repository.pedido;
using com.pelnedex.crm.arquitetura.repository.usuariofilial;
using com.pelnedex.crm.arquitetura.seletores;
using com.pelnedex.crm.com.pelnedex.crm.utils.DynamicInputsCore;
using com.pelnedex.crm.domain.condicaopagamento;
using com.pelnedex.crm.domain.itemtabelapreco;
using com.pelnedex.crm.domain.local;
using com.pelnedex.crm.domain.parceiro;
using com.pelnedex.crm.domain.pedido;
using com.pelnedex.crm.domain.produto;
using com.pelnedex.crm.domain.safra;
using com.pelnedex.crm.domain.usuario;
using com.pelnedex.crm.domain.usuariofilial;
using com.pelnedex.crm.utils;
using com.pelnedex.crm.utils.componentes;
using CRM.Entidades.entidades;
using CRM.Entidades.enums;
using CRM.Regras.regras;
using Local = com.pelnedex.crm.domain.local.Local;
using Safra = com.pelnedex.crm.domain.safra.Safra;
using UsuarioFilial = com.pelnedex.crm.domain.usuariofilial.UsuarioFilial;

namespace com.pelnedex.crm.activities.pedidomultiselecao
{
#region .::MultiSelecaoDetalhado::.
    /// <summary>
    ///     .::MultiSelecaoDetalhado::.
    /// </summary>
    public partial class MultiSelecaoDetalhadoActivity : CRMActivity
    {
        /// <summary>
        /// Converts density-independent pixels to physical pixels with the display density, adding
        /// 0.5 before the int cast so the result rounds to the nearest pixel instead of truncating;
        /// for example 10 dp at density 2.75 gives 27.5 + 0.5 = 28.0, so 28 px.
        /// </summary>
        private int GetDp(int value)
        {
            var metrics = Resources.DisplayMetrics;
            return (int)((value * metrics.Density) + 0.5f);
        }

        /// <summary>
        /// Recomputes the line total as quantity times the real unit price; when isOnCreateCall is
        /// true the value is still computed but the total label is left untouched.
        /// </summary>
        private void CalcularTotal(bool isOnCreateCall = false)
        {
            // If valorUnitarioReal yields no decimal, GetValueOrDefault makes the price 0, so the
            // total becomes 0 whatever the quantity.
            decimal valorTotal = 0.0m;

            string valorMinimo = ovTXT_Quantidade.Text;
            // An empty quantity field is read as "0" so the conversion has text to parse; any
            // other text is passed to Convert.ToDecimal as typed.
            var qtd = Convert.ToDecimal(valorMinimo == "" ? "0" : valorMinimo);

            //Calcula o valor total do produto multiplicado pela quantidade
            valorTotal += qtd * valorUnitarioReal.ToDecimal().GetValueOrDefault();

            // Example: quantity 3 and unit price 12.50 give 37.50, shown after the ValorTotal
            // label and the trimmed currency symbol in parentheses, formatted with
            // configMonetaria's currency pattern.
            if (!isOnCreateCall)
                ovTXT_ValorTotal.Text = $"{GetString(Resource.String.ValorTotal)} ({simboloMonetario.Trim()}): {string.Format(configMonetaria, "{0:C}", valorTotal)}";
        }

        /// <summary>
        /// Atualiza as variáveis na Listagem a partir de eventos onKeyDown dos componentes do Detalhamento
        /// 
        /// A ordem é obrigatória a ordem das Variáveis, pois há dependencia nas atualizações:
        /// IDPedidoMultiSelecao, IDItemTabelaDePreco, IDCondicaoDePagamento, IDClasseProduto, IDProduto
        /// </summary>
        /// <param name="IDPedidoMultiSelecao"></param>
        /// <param name="IDItemTabelaDePreco"></param>
        /// <param name="IDCondicaoDePagamento"></param>
        /// <param name="IDClasseProduto"></param>
        /// <param name="IDProduto"></param>
        public async Task AtualizaVariaveisListagem(long? IDPedidoMultiSelecao = null, long? IDItemTabelaDePreco = null, long? IDCondicaoDePagamento = null, long? IDClasseProduto = null, long? IDProduto = null, int? numeroColuna = null)
        {
            // Utilizado o if, posto que MultiSelecaoDetalhadoActivity.registrosAlterados, ao ser chamado outro fragmento fora do contexto de atualizar colunas, a variável continua sendo true
            if (!registrosAlterados)
            {
                // Nothing is sent to the listing unless registrosAlterados is set, so the two
                // queries below run only after a change.
                return;
            }

            // Each id left null falls back to the current item, price-table item or payment
            // condition, so callers pass only what changed; the .Value reads below need every
            // fallback to be non-null.
            IDPedidoMultiSelecao = IDPedidoMultiSelecao ?? itemPedidoMultiSelecao.idPedidoMultiSelecao;
            IDItemTabelaDePreco = IDItemTabelaDePreco ?? itemTabelaDePreco.IDItemTabelaDePreco;
            IDCondicaoDePagamento = IDCondicaoDePagamento ?? this.idCondicaoDePagamento;
            IDClasseProduto = IDClasseProduto ?? itemPedidoMultiSelecao.idClasseProduto;
            IDProduto = IDProduto ?? itemPedidoMultiSelecao.idProduto;

            // The payment condition narrows the count only when
            // maisDeUmaTabelaVinculadaParaUsuario is true; in every other case, including null, -1
            // is passed in its place.
            var quantidadeItens = await ItemPedidoMultiSelecaoRepository.Instance.findQuantidadeItensPedidoMultiSelecaoPorPedidoMultiSelecaoETabelaPrecoAsync(IDPedidoMultiSelecao.Value, IDItemTabelaDePreco.Value, ItemPedidoMultiSelecaoRepository.maisDeUmaTabelaVinculadaParaUsuario != true ? -1 : IDCondicaoDePagamento.Value);
            // The current total is looked up by order, product class and product only, without
            // price table or payment condition.
            var valorTotal = await ItemPedidoMultiSelecaoRepository.Instance.findTotalProdutosPorIdAsync(IDPedidoMultiSelecao.Value, IDClasseProduto.Value, IDProduto.Value);
            // The value and quantity component ids are both built from the same product,
            // price-table item and payment-condition triple, so they match the ids that
            // RegraPedidoMultiSelecao.geraIDComponente produces for those cells; numeroColuna
            // falls back to the static column number.
            var valoresLista = new ValoresLista()
            {
                idProduto = IDProduto.Value,
                IDValor = RegraPedidoMultiSelecao.geraIDComponente("valor", IDProduto.Value, IDItemTabelaDePreco.Value, IDCondicaoDePagamento.Value),
                IDQuantidade = RegraPedidoMultiSelecao.geraIDComponente("quantidade", IDProduto.Value, IDItemTabelaDePreco.Value, IDCondicaoDePagamento.Value),
                quantidadeItens = quantidadeItens,
                numeroColuna = numeroColuna ?? MultiSelecaoDetalhadoActivity.numeroColuna,
                valorTotalAtual = valorTotal
            };

            atualizaValoresListagemActivityEvent(this, valoresLista);
        }

        #region Seletor Local
        /// <summary>
        /// Opens the delivery-place selector; the list is fetched for the order's service partner
        /// and reused while it still holds items.
        /// </summary>
        private async void TextClickLocal(object sender, EventArgs e)
        {
            // isDialogOpen is shared by every selector in this activity, so a tap while any popup
            // is open is ignored; the pick and close handlers below reset it so the next tap
            // works.
            if (isDialogOpen) return;
            isDialogOpen = true;

            CustomFormEditText editText = (CustomFormEditText)sender;

            if ((this.listSeletorLocaisDeEntrega?.Count ?? 0) == 0)
            {
				// pedIdParceiroAtendimento.Value requires the current multi-selection order to
				// have a service partner set before this selector is used.
				var locais = await DroidUtils.ExecuteTask(() =>
					SeletorRepository.LocalEntregaFaturamentoPorParceiro(RegraPedidoMultiSelecao.pedidoMultiSelecao.pedIdParceiroAtendimento.Value, true, true, true, false, false)
				);
				this.listSeletorLocaisDeEntrega = locais;
            }

            abreSeletorPopup(Resource.String.LocalDeEntrega, this.listSeletorLocaisDeEntrega, editText, (s1, e1) =>
            {
                // The chosen Local is read from the adapter at the clicked position and kept in
                // localDeEntrega, with its description shown in the field.
                localDeEntrega = ObjectTypeHelper.Cast<Local>(e1.Parent.GetItemAtPosition(e1.Position));
                editText.Text = localDeEntrega.descricao;

                isDialogOpen = false;
            }, () =>
            {
                // This provider returns DBNull.Value, as in every selector in this file.
                return DBNull.Value;
            },
            (s1, e1) => { isDialogOpen = false; });
        }

        #endregion

        /// <summary>
        /// Builds the options from every value of the TipoDeOrdem enum, keyed by its integer value
        /// with its description as text; this enum is not the TipoDeOrdem entity that
        /// TextClickTipoDeOrdemConf loads.
        /// </summary>
        private void TextClickTipoDeOrdem(object sender, EventArgs e)
        {
            if (isDialogOpen) return;
            isDialogOpen = true;

            CustomFormEditText editText = (CustomFormEditText)sender;

            List<CRM.Entidades.enums.TipoDeOrdem> tiposDeOrdem = Enum.GetValues(typeof(CRM.Entidades.enums.TipoDeOrdem)).Cast<CRM.Entidades.enums.TipoDeOrdem>().ToList();
            List<EntidadeGenerica> listaTipoOrdem = new List<EntidadeGenerica>();

            foreach (var item in tiposDeOrdem)
            {
                listaTipoOrdem.Add(new EntidadeGenerica()
                {
                    ChaveInt = (int)item,
                    ValorString = item.GetEnumDescription()
                });
            }

            abreSeletorPopup("Tipo de Ordem", listaTipoOrdem, editText, (s1, e1) =>
            {
                tipoDeOrdem = ObjectTypeHelper.Cast<EntidadeGenerica>(e1.Parent.GetItemAtPosition(e1.Position));
                // The choice is written to ovTXT_TipoOrdem by field reference rather than through
                // the sender.
                ovTXT_TipoOrdem.Text = tipoDeOrdem.ValorString;

                isDialogOpen = false;
            }, () =>
            {
                return DBNull.Value;
            },
            (s1, e1) => { isDialogOpen = false; });
        }

        /// <summary>
        /// Options come from the MES_ANO_ENTREGA_FERTILIZANTES configuration as a
        /// semicolon-separated list; without that configuration the popup opens with no entries.
        /// </summary>
        private void TextClickDataEntregaMesAno(object sender, EventArgs e)
        {
            if (isDialogOpen) return;
            isDialogOpen = true;

            CustomFormEditText ovTXT_DataEntregaMesAno = (CustomFormEditText)sender;

            Configuracao config = new ConfiguracoesBO().GetConfiguracao(DCConfiguracao.MES_ANO_ENTREGA_FERTILIZANTES);

            List<SeletorClass> listaMesAnoFiltro = new List<SeletorClass>();

            if (config != null)
            {
                // Sorts by the full text, then by the part after the first slash; the second
                // OrderBy replaces the first, but LINQ's sort is stable, so entries are grouped by
                // that suffix with ties kept in text order. For example "03/B;11/A;01/B" becomes
                // 11/A, 01/B, 03/B, and entries without a slash get an empty key and come first.
                var listaMesAno = config.Valor.Split(';')
                    .OrderBy(x => x)
                    .OrderBy(x => x.Split('/').Length > 1 ? x.Split('/')[1] : string.Empty)
                    .ToList();

                //Adiciona os elementos na listagem de meses de entrega
                foreach (var mesAno in listaMesAno)
                {
                    // Empty entries, such as from a trailing semicolon, are skipped; the Id is the
                    // position in the sorted list, and IndexOf returns the first match, so
                    // duplicate entries share one Id.
                    if (mesAno != string.Empty)
                        listaMesAnoFiltro.Add(new SeletorClass() { Id = listaMesAno.IndexOf(mesAno), Descricao = mesAno });
                }
            }

            abreSeletorPopup(GetString(Resource.String.MesDeEntrega), listaMesAnoFiltro, ovTXT_DataEntregaMesAno, (s1, e1) =>
            {
                SeletorClass mesAno = ObjectTypeHelper.Cast<SeletorClass>(e1.Parent.GetItemAtPosition(e1.Position));
                ovTXT_DataEntregaMesAno.Text = mesAno.Descricao;

                isDialogOpen = false;
            }, () =>
            {
                return DBNull.Value;
            },
            (s1, e1) => { isDialogOpen = false; });
        }

        /// <summary>
        /// Uses the same enum-to-EntidadeGenerica pattern for Quinzena; the choice is kept in
        /// _quinzena and shown in ovTXT_Quinzena.
        /// </summary>
        private void TextClickQuinzena(object sender, EventArgs e)
        {
            if (isDialogOpen) return;
            isDialogOpen = true;

            CustomFormEditText editText = (CustomFormEditText)sender;

            List<Quinzena> quinzenas = Enum.GetValues(typeof(Quinzena)).Cast<Quinzena>().ToList();
            List<EntidadeGenerica> listaQuinzenas = new List<EntidadeGenerica>();

            foreach (var item in quinzenas)
            {
                listaQuinzenas.Add(new EntidadeGenerica()
                {
                    ChaveInt = (int)item,
                    ValorString = item.GetEnumDescription()
                });
            }

            abreSeletorPopup(GetString(Resource.String.Quinzena), listaQuinzenas, editText, (s1, e1) =>
            {
                this._quinzena = ObjectTypeHelper.Cast<EntidadeGenerica>(e1.Parent.GetItemAtPosition(e1.Position));
                this.ovTXT_Quinzena.Text = this._quinzena.ValorString;

                isDialogOpen = false;
            }, () =>
            {
                return DBNull.Value;
            },
            (s1, e1) => { isDialogOpen = false; });
        }

        private void TextClickFormaDePagamento(object sender, EventArgs e)
        {
            if (isDialogOpen) return;
            isDialogOpen = true;

            CustomFormEditText ovTXT_TipoDocumentoCobranca = (CustomFormEditText)sender;

            // The document types are queried on every tap with an empty description filter;
            // nothing is cached.
            List<Tipodocumentocobranca> tiposDeDocumentoCobranca = new TipoDocumentoCobrancaBO().GetTipoDocumentoCobrancaPorDescricao("");

            abreSeletorPopup("Forma de Pagamento", tiposDeDocumentoCobranca, ovTXT_TipoDocumentoCobranca, (s1, e1) =>
            {
                // The chosen entry is stored in TipoDocumentoCobranca, and its Descricao is
                // written into the tapped field.
                TipoDocumentoCobranca = ObjectTypeHelper.Cast<Tipodocumentocobranca>(e1.Parent.GetItemAtPosition(e1.Position));
                ovTXT_TipoDocumentoCobranca.Text = TipoDocumentoCobranca.Descricao;

                isDialogOpen = false;

            }, () =>
            {
                return DBNull.Value;
            },
            (s1, e1) => { isDialogOpen = false; });
        }

        /// <summary>
        /// Lists every PVFreteTipo value; the choice also controls whether the route section is
        /// shown.
        /// </summary>
        private void TextClickTipoDeEntrega(object sender, EventArgs e)
        {
            if (isDialogOpen) return;
            isDialogOpen = true;

            CustomFormEditText ovTXT_TipoDeEntrega = (CustomFormEditText)sender;

            List<PVFreteTipo> tiposPVFreteTipo = Enum.GetValues(typeof(PVFreteTipo)).Cast<PVFreteTipo>().ToList();
            List<EntidadeGenerica> listaTiposPVFrete = new List<EntidadeGenerica>();

            foreach (var item in tiposPVFreteTipo)
            {
                listaTiposPVFrete.Add(new EntidadeGenerica()
                {
                    ChaveInt = (int)item,
                    ValorString = item.GetEnumDescription()
                });
            }

            abreSeletorPopup("Tipo de Entrega", listaTiposPVFrete, ovTXT_TipoDeEntrega, (s1, e1) =>
            {
                tipoDeEntrega = ObjectTypeHelper.Cast<EntidadeGenerica>(e1.Parent.GetItemAtPosition(e1.Position));
                ovTXT_TipoDeEntrega.Text = tipoDeEntrega.ValorString;

                // Only the entry whose integer value is 1 shows the route section; the route text
                // is cleared on every choice, so a route picked earlier does not stay behind when
                // the section is hidden.
                var isRoteiro = tipoDeEntrega.ChaveInt == 1;
                ovTXT_Roteiro.Text = "";

                ovLL_Roteiro.Visibility = isRoteiro
                    ? ViewStates.Visible
                    : ViewStates.Gone;

                isDialogOpen = false;
            }, () =>
            {
                return DBNull.Value;
            },
            (s1, e1) => { isDialogOpen = false; });
        }

        /// <summary>
        /// Loads the professional types once and reuses them; if the load returns an empty list,
        /// the next tap queries again.
        /// </summary>
        private async void TextClickTipoDeProfissional(object sender, EventArgs e)
        {
            if (isDialogOpen) return;
            isDialogOpen = true;

            CustomFormEditText editText = (CustomFormEditText)sender;

            if ((listSeletorTipoDeProfissional?.Count ?? 0) == 0)
            {
                listSeletorTipoDeProfissional = await new TipoDeProfissionalBO().GetListTipoDeProfissionalAsync(true);
            }

            abreSeletorPopup("Tipo de Profissional", listSeletorTipoDeProfissional, editText,
                (s1, e1) =>
                {
                    tipoDeProfissional = ObjectTypeHelper.Cast<TipoDeProfissional>(e1.Parent.GetItemAtPosition(e1.Position));
                    editText.Text = tipoDeProfissional.Descricao;

                    isDialogOpen = false;
                },
                () =>
                {
                    return DBNull.Value;
                },
                (s1, e1) => { isDialogOpen = false; });
        }

        #region Seletor Tipo de Ordem/Conf.
        /// <summary>
        /// Loads the configured order types, the TipoDeOrdem entity rather than the enum, once and
        /// caches them in listSeletorTipoDeOrdemConf; an empty result is queried again on the next
        /// tap.
        /// </summary>
        private async void TextClickTipoDeOrdemConf(object sender, EventArgs e)
        {
            if (isDialogOpen) return;
            isDialogOpen = true;

            CustomFormEditText editText = (CustomFormEditText)sender;

            if ((this.listSeletorTipoDeOrdemConf?.Count ?? 0) == 0)
            {
                this.listSeletorTipoDeOrdemConf = await new TipoDeOrdemBO().GetListTipoDeOrdemAsync(true);
            }

            this.abreSeletorPopup("Tipo de Ordem", this.listSeletorTipoDeOrdemConf, editText, (s1, e1) =>
            {
                // The full-namespace cast separates this TipoDeOrdem entity from the enum of the
                // same name that TextClickTipoDeOrdem uses.
                tipoDeOrdemConf = ObjectTypeHelper.Cast<CRM.Entidades.entidades.TipoDeOrdem>(e1.Parent.GetItemAtPosition(e1.Position));
                editText.Text = tipoDeOrdemConf.Descricao;

                isDialogOpen = false;
            }, () =>
            {
                return DBNull.Value;
            },
            (s1, e1) => { isDialogOpen = false; });
        }
        #endregion

        /// <summary>
        /// Same caching pattern as the other lazy selectors: the sale types are queried only while
        /// listSeletorTipoDeVenda is null or empty.
        /// </summary>
        private async void TextClickTipoDeVenda(object sender, EventArgs e)
        {
            if (isDialogOpen) return;
            isDialogOpen = true;

            CustomFormEditText editText = (CustomFormEditText)sender;

            if ((listSeletorTipoDeVenda?.Count ?? 0) == 0)
            {
                listSeletorTipoDeVenda = await new TipoDeVendaBO().GetListTipoDeVendaAsync();
            }

            abreSeletorPopup("Tipo de Venda", listSeletorTipoDeVenda, editText, (s1, e1) =>
                    {
                        tipoDeVenda = ObjectTypeHelper.Cast<TipoDeVenda>(e1.Parent.GetItemAtPosition(e1.Position));
                        editText.Text = tipoDeVenda.Descricao;

                        isDialogOpen = false;
                    }, () =>
                    {
                        return DBNull.Value;
                    },
                    (s1, e1) => { isDialogOpen = false; });
        }

        /// <summary>
        /// The payment types are cached in listSeletorTipoDePagamento after the first non-empty
        /// load; the choice is kept in tipoDePagamento.
        /// </summary>
        private async void TextClickTipoDePagamento(object sender, EventArgs e)
        {
            if (isDialogOpen) return;
            isDialogOpen = true;

            CustomFormEditText editText = (CustomFormEditText)sender;

            if ((listSeletorTipoDePagamento?.Count ?? 0) == 0)
            {
                listSeletorTipoDePagamento = await new TipoDePagamentoBO().GetListTipoDePagamentoAsync(true);
            }

            abreSeletorPopup("Tipo de Pagamento", listSeletorTipoDePagamento, editText, (s1, e1) =>
                    {
                        tipoDePagamento = ObjectTypeHelper.Cast<TipoDePagamento>(e1.Parent.GetItemAtPosition(e1.Position));
                        editText.Text = tipoDePagamento.Descricao;

                        isDialogOpen = false;
                    }, () =>
                    {
                        return DBNull.Value;
                    },
                    (s1, e1) => { isDialogOpen = false; });
        }

        #region seleção safra
        /// <summary>
        /// Safras are fetched once through DroidUtils.ExecuteTask and reused while the cached list
        /// has items.
        /// </summary>
        private async void TextClickSafra(object sender, EventArgs e)
        {
            if (isDialogOpen) return;
            isDialogOpen = true;

            CustomFormEditText editText = (CustomFormEditText)sender;

            if ((this.listSeletorSafras?.Count ?? 0) == 0)
            {
				var safras = await DroidUtils.ExecuteTask(() =>
					SeletorRepository.Safras()
				);
                this.listSeletorSafras = safras;
            }

            // When requerSafra is false a fourth handler is passed that clears the choice; when it
            // is true null goes in that slot, so no clear handler is given and a safra can only be
            // replaced, not removed.
            abreSeletorPopup(Resource.String.Safra, this.listSeletorSafras, editText, (s1, e1) =>
                        {
                            safra = ObjectTypeHelper.Cast<Safra>(e1.Parent.GetItemAtPosition(e1.Position));
                            editText.Text = safra.descricao;

                            isDialogOpen = false;
                        }, () =>
                        {
                            return DBNull.Value;
                        },
                        (s1, e1) => { isDialogOpen = false; },
                        requerSafra ? null : (s, args) =>
                        {
                            // Clearing sets safra to null and empties the text field.
                            safra = null;
                            editText.Text = "";
                            isDialogOpen = false;
                        });
        }
        #endregion

        /// <summary>
        /// The filial list depends on the current product and payment condition, so it is queried
        /// on every tap instead of cached; with no payment condition -1 is sent as its id.
        /// </summary>
        private async void TextClickFilial(object sender, EventArgs e, int key)
        {
            if (isDialogOpen) return;
            isDialogOpen = true;

            CustomFormEditText editText = (CustomFormEditText)sender;

            listSeletorFiliaisDeEntrega = await UsuarioFilialRepository.Instance.findFiliaisDoUsuarioPorProdutoCondicaoDePagamentoAsync(
                itemPedidoMultiSelecao.idProduto,
                condicaoDePagamento?.idCondicaoPagamento ?? -1);

            // The title fills filialDeEntregaExibir with the configured naming for filial; the
            // anchor view and the field that receives the chosen description are both the sender.
            abreSeletorPopup(string.Format(GetString(Resource.String.filialDeEntregaExibir), MobileContext.Instance.getNomenclaturaFilial(GetString(Resource.String.filial))), listSeletorFiliaisDeEntrega, (View)sender, async (s1, e1) =>
                {
                    Java.Lang.Object clickedItem = e1.Parent.GetItemAtPosition(e1.Position);
                    // The chosen UsuarioFilial is kept in filialDeEntrega, and its description is
                    // written into the sender cast to EditText.
                    filialDeEntrega = ObjectTypeHelper.Cast<UsuarioFilial>(clickedItem);
                    ((EditText)sender).Text = filialDeEntrega.descricao;
                    isDialogOpen = false;
                }, () =>
                {
                    return DBNull.Value;
                },
                (s1, e1) => { isDialogOpen = false; });
        }
    }
    #endregion
}
