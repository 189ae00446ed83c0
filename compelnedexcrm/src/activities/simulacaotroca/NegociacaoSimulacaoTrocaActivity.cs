/*
 * Lets the user change the negotiated commodity value of one instalment of an exchange simulation,
 * then recomputes every item's totals and every active instalment's per-unit values from that
 * change. OnCreate reads the simulation id, status and silo id from Intent extras, loads the
 * simulation and its campaign, and calls PreencheTela. PreencheTela takes the campaign and the
 * instalment being edited from static fields of SimulacaoTrocaActivity and
 * ConsultaNegociacaoSimulacaoTrocaActivity when set. Salvar runs from the save menu item: it
 * converts the typed value back to stored units, rebuilds item totals through RecalculaItens,
 * redistributes them over the shared static instalment list, balances rounding with
 * CorrigirArredondamento and saves the items.
 */
using Android.App;
using Android.Content;
using Android.OS;
using com.pelnedex.crm.arquitetura.cm.geral;
using com.pelnedex.crm.arquitetura.repository.campanhatroca;
using com.pelnedex.crm.arquitetura.repository.configuracao;
using com.pelnedex.crm.arquitetura.repository.produto;
using com.pelnedex.crm.arquitetura.repository.simulacaotroca;
using global::Android.Views;
using global::Android.Webkit;
using global::Android.Widget;
using com.pelnedex.crm.domain.campanhatroca;
using com.pelnedex.crm.domain.configuracao;
using com.pelnedex.crm.domain.produto;
using com.pelnedex.crm.domain.simulacaotroca;
using Newtonsoft.Json;
using System;
using System.Collections.Generic;
using System.Linq;
using com.pelnedex.crm.utils.componentes;
using CRM_Mobile.Domain.com.pelnedex.cm.domain.simulacaotroca;
using CRM_Mobile.Data.com.pelnedex.arquitetura.repository.simulacaotroca;
using System.Diagnostics;

namespace com.pelnedex.crm.activities.simulacaotroca
{
    /// <summary>
    /// Form for the value of a single instalment; Salvar can only validate after
    /// OnCreateOptionsMenu has filled FormElements and prepared the validator.
    /// </summary>
    [Activity(Label = "NegociacaoSimulacaoTrocaActivity")]
    public class NegociacaoSimulacaoTrocaActivity : CRMActivity
    {
        #region Views
        /// <summary>
        /// Each view property calls FindViewById on every access, so it resolves against whichever
        /// layout is set at that moment.
        /// </summary>
        private TableLayout ovTL_Parent => FindViewById<TableLayout>(Resource.Id.TL_Parent);
        private TextView ovTXT_Parcela => FindViewById<TextView>(Resource.Id.TXT_Parcela);
        private CustomFormEditText ovTXT_ValorCommodity => FindViewById<CustomFormEditText>(Resource.Id.TXT_ValorCommodity);
        private CustomFormEditText ovTXT_ValorCommodityNegociado => FindViewById<CustomFormEditText>(Resource.Id.TXT_ValorCommodityNegociado);
        private TextView ovTXT_Vencimento => FindViewById<TextView>(Resource.Id.TXT_Vencimento);

        #region NegociacaoDaTroca
        private TextView ovLBL_NegociacaoDaTroca_ValorCommodityNegociada => FindViewById<TextView>(Resource.Id.LBL_NegociacaoDaTroca_ValorCommodityNegociada);
        private TextView ovLBL_NegociacaoDaTroca_ValorCommodity => FindViewById<TextView>(Resource.Id.LBL_NegociacaoDaTroca_ValorCommodity);
        #endregion

        #endregion

        #region Locais
        public CampanhaTroca campanhaTroca { get; set; }
        long IDSimulacaoTroca { get; set; }
        long? IDSilo { get; set; }
        SimulacaoTroca simulacaoTroca { get; set; }
        SimulacaoTrocaRepository simulacaoTrocaDAO => SimulacaoTrocaRepository.Instance;
        CampanhaTrocaRepository campanhaTrocaDAO => CampanhaTrocaRepository.Instance;
        ItemSimulacaoTrocaRepository itemSimulacaoTrocaDAO => ItemSimulacaoTrocaRepository.Instance;
        VencimentoSimulacaoTroca vencimentoSimulacaoTroca { get; set; }
        int Status { get; set; }
        /// <summary>
        /// Read once when the activity is constructed; true only when the configuration value is
        /// exactly "1", so a missing configuration or a null value leaves it false. When false,
        /// instalment sums divide by the campaign's ValorTroca instead of each instalment's
        /// ValorPrazo.
        /// </summary>
        private bool habilitarPrazos = "1".Equals(ConfiguracaoRepository.Instance.GetConfiguracao(DCConfiguracao.SIMULACAOTROCA_HABILITARPRAZOS)?.valor);

        #endregion

        #region Construtor
        /// <summary>
        /// The base receives one layout, while OnCreate sets the _campos layout after base.OnCreate
        /// returns.
        /// </summary>
        public NegociacaoSimulacaoTrocaActivity() : base(Resource.Layout.tela_negociacaotrocasimulacao, string.Empty, false, false) { }

        #endregion

        #region Activity


        /// <summary>
        /// Order matters here: the simulation must be loaded before the campaign, because the
        /// campaign id comes from the simulation, and both must exist before PreencheTela runs.
        /// </summary>
        protected override void OnCreate(Bundle savedInstanceState)
        {
            base.OnCreate(savedInstanceState);
            // When the base is already closing the activity, nothing is loaded and the screen
            // stays empty.
            if (FechandoActivity())
                return;

            SetContentView(Resource.Layout.tela_negociacaotrocasimulacao_campos);

            // Convert.ToInt64 on a null string returns 0, so a missing extra looks up simulation
            // id 0.
            IDSimulacaoTroca = Convert.ToInt64(Intent.GetStringExtra("IDSimulacaoTroca"));
            simulacaoTroca = simulacaoTrocaDAO.GetPorID(IDSimulacaoTroca);

            // Without a Status extra, Status stays 0, and PreencheTela enables editing only when
            // that equals StatusSimulacaoTroca.Simulada.
            if (!Intent.GetStringExtra("Status").IsNullOrEmpty())
            {
                Status = Convert.ToInt32(Intent.GetStringExtra("Status"));
            }

            // An empty or missing extra leaves IDSilo null instead of failing in Convert.
            if (!string.IsNullOrEmpty(Intent.GetStringExtra("IDSilo")))
            {
                IDSilo = Convert.ToInt64(Intent.GetStringExtra("IDSilo"));
            }
            else
                IDSilo = null;

            campanhaTroca = campanhaTrocaDAO.GetPorID(simulacaoTroca.IDCampanhaTroca);

            PreencheTela();
        }

        public override bool OnCreateOptionsMenu(IMenu menu)
        {
            if (FechandoActivity())
                return false;

            MenuInflater.Inflate(Resource.Menu.menu_save_cancel, menu);

            // Users without edit permission still see the values, but the save item is hidden, so
            // Salvar cannot be reached from the menu.
            if (!SimulacaoTrocaActivity.PermiteEditarSimulacaoTroca)
                menu.FindItem(Resource.Id.item_salvar).SetVisible(false);

            // FormElements is collected from the table layout here and not in OnCreate, so
            // validation is prepared only once the menu exists.
            FormElements = el.ItensMenu(ovTL_Parent);
            fv.PrepareValidation(FormElements);

            return base.OnCreateOptionsMenu(menu);
        }


        #endregion

        #region Preencher UI

        /// <summary>
        /// Configures both value fields and fills them from the instalment being edited; it returns
        /// early without touching any view when no campaign was loaded.
        /// </summary>
        private void PreencheTela()
        {
            if (campanhaTroca == null)
            {
                return;
            }
            else
            {
                // A campaign kept statically by SimulacaoTrocaActivity replaces the one loaded
                // from the repository, so on-screen settings follow the in-memory campaign. The
                // instalment always comes from ConsultaNegociacaoSimulacaoTrocaActivity.
                if (SimulacaoTrocaActivity.CampanhaTrocaEstatica != null)
                {
                    campanhaTroca = SimulacaoTrocaActivity.CampanhaTrocaEstatica;
                    vencimentoSimulacaoTroca = ConsultaNegociacaoSimulacaoTrocaActivity.vencimentoSimulacaoTroca;
                }
                else
                    vencimentoSimulacaoTroca = ConsultaNegociacaoSimulacaoTrocaActivity.vencimentoSimulacaoTroca;
            }

            // The default currency is used unless the campaign names its own, which is converted
            // through TratarConfiguracaoMonetaria into a currency id.
            Moeda moeda = DCConfiguracoesMonetarias.GetMoedaPadrao(EnumMoedaPadrao.ISO_Simbolo);
            if (!string.IsNullOrEmpty(campanhaTroca.Moeda))
                moeda = DCConfiguracoesMonetarias.GetMoeda(Convert.ToInt64(MobileContext.Instance.TratarConfiguracaoMonetaria(campanhaTroca.Moeda)));

            ovTXT_ValorCommodityNegociado.attr_isMonetario = true;
            ovTXT_ValorCommodityNegociado.attr_monetarioMoeda = moeda;
            ovTXT_ValorCommodityNegociado.attr_monetarioExibirSimbolo = false;
            ovTXT_ValorCommodityNegociado.attr_casasDecimais = campanhaTroca.CasasDecimais.ToString();
            // Commit applies the monetary, currency and decimal-place attributes set above; both
            // fields use the campaign's CasasDecimais and show no currency symbol.
            ovTXT_ValorCommodityNegociado.Commit();

            ovTXT_ValorCommodity.attr_isMonetario = true;
            ovTXT_ValorCommodity.attr_monetarioMoeda = moeda;
            ovTXT_ValorCommodity.attr_monetarioExibirSimbolo = false;
            ovTXT_ValorCommodity.attr_casasDecimais = campanhaTroca.CasasDecimais.ToString();
            ovTXT_ValorCommodity.Commit();


            // Stored values are multiplied by FatorConversao for display, and Salvar divides by it
            // again: ValorPrazo 2.5 with factor 60 shows 150, and saving 150 stores 2.5.
            decimal valorPrazoOriginal = vencimentoSimulacaoTroca.ValorPrazoOriginal * campanhaTroca.FatorConversao;
            decimal valorPrazo = vencimentoSimulacaoTroca.ValorPrazo * campanhaTroca.FatorConversao;

            ovTXT_Parcela.Text = vencimentoSimulacaoTroca.Parcela.ToString();
            // Shows the due date as dd/MM/yyyy when present, otherwise the numeric Prazo.
            ovTXT_Vencimento.Text = vencimentoSimulacaoTroca.DataVencimento != null ? vencimentoSimulacaoTroca.DataVencimento.Value.ToString("dd/MM/yyyy") : vencimentoSimulacaoTroca.Prazo.ToString();
            ovTXT_ValorCommodity.Text = valorPrazoOriginal.ToNumero(campanhaTroca.CasasDecimais);
            ovTXT_ValorCommodityNegociado.Text = valorPrazo.ToNumero(campanhaTroca.CasasDecimais);

            // Only a simulation in the Simulada status can have its negotiated value edited; the
            // original value field is left as it is.
            if (Status != (int)StatusSimulacaoTroca.Simulada)
            {
                ovTXT_ValorCommodityNegociado.Enabled = false;
            }
            else
            {
                ovTXT_ValorCommodityNegociado.Enabled = true;
            }

        }


        public override bool OnOptionsItemSelected(IMenuItem item)
        {
            switch (item.ItemId)
            {
                case Resource.Id.item_salvar:
                    // The screen closes only when Salvar returns true, so a failed validation
                    // keeps the user on the form.
                    if (Salvar())
                        Finish();
                    break;
            }
            return base.OnOptionsItemSelected(item);
        }

        /// <summary>
        /// Returns false only when validation fails; otherwise it updates the instalment,
        /// recomputes items and instalments, saves the items and returns true.
        /// </summary>
        public bool Salvar()
        {
            if (!fv.Validate(FormElements))
                return false;
            VencimentoSimulacaoTroca vencAux = vencimentoSimulacaoTroca;
            // The parsed value is divided by FatorConversao to return to stored units; Value is
            // read directly, relying on validation having accepted the text.
            decimal? valorPrazo = ovTXT_ValorCommodityNegociado.Text.ToDecimal();
            vencAux.ValorPrazo = valorPrazo.Value / campanhaTroca.FatorConversao;

            // ValorUndBase is Valor divided by the new ValorPrazo, forced to 0 when ValorPrazo is
            // 0 to avoid dividing by zero. Example: Valor 1000 and ValorPrazo 30 give 33.333…, or
            // 34 when the campaign rounds the base unit up.
            if (vencimentoSimulacaoTroca.ValorPrazo == 0)
            {
                vencimentoSimulacaoTroca.ValorUndBase = 0;
            }
            else if (campanhaTroca.ArredondarUnidadeMedidaBase == true)
            {
                vencimentoSimulacaoTroca.ValorUndBase = Math.Ceiling((vencimentoSimulacaoTroca.Valor) / vencimentoSimulacaoTroca.ValorPrazo);
            }
            else
            {
                vencimentoSimulacaoTroca.ValorUndBase = (vencimentoSimulacaoTroca.Valor) / vencimentoSimulacaoTroca.ValorPrazo;
            }

            // Publishes the edited instalment back to the static field that PreencheTela reads, so
            // the calling screen sees the new values.
            ConsultaNegociacaoSimulacaoTrocaActivity.vencimentoSimulacaoTroca = vencimentoSimulacaoTroca;

            List<ItemSimulacaoTroca> itensSimulacaoTroca = RecalculaItens();

            if (vencimentoSimulacaoTroca != null)
            {
                // Only instalments not marked Removido take part; the count of this filtered list
                // is also the number of equal shares each item's unit price is split into.
                List<VencimentoSimulacaoTroca> listaVencimentos = SimulacaoTrocaActivity.listVencimentoSimulacaoTrocaEstatico.Where(s => s.Removido != 1).ToList();
                foreach (VencimentoSimulacaoTroca itemVencimento in listaVencimentos)
                {
                    if (itemVencimento.IDVencimentoSimulacaoTroca == vencimentoSimulacaoTroca.IDVencimentoSimulacaoTroca)
                    {
                        itemVencimento.ValorPrazo = vencimentoSimulacaoTroca.ValorPrazo;
                    }
                    // Every active instalment's ValorUndBase is rebuilt from zero as the sum of
                    // its share of each item.
                    itemVencimento.ValorUndBase = 0;
                    decimal? percentualPostergacao = itemVencimento.PercentualAcrescimoPostergacao;

                    if (percentualPostergacao > 0)
                    {
                        // Postergation factor is (1 + percent/100) raised to Prazo/30. Example: 2
                        // percent with Prazo 60 gives 1.02² = 1.0404, so that instalment's share
                        // of each item grows by 4.04 percent.
                        decimal percAcrescPostergacao = 1 + (percentualPostergacao.Value / 100);

                        decimal? prazo = itemVencimento.Prazo;

                        decimal valorComPostergacao = ((decimal)Math.Pow((double)percAcrescPostergacao, Convert.ToDouble(prazo ?? 0) / 30));

                        foreach (ItemSimulacaoTroca itemSimulacaoTroca in itensSimulacaoTroca)
                        {
                            decimal? itemvalorUnitarioProduto = itemSimulacaoTroca.ValorUnitarioProduto;

                            // Share of one item = unit price / instalment count × factor ×
                            // quantity, using QuantidadeCalculada when Quantidade is null and 0
                            // when both are. Price 300, 3 instalments, quantity 10 and factor
                            // 1.0404 give 100 × 1.0404 × 10 = 1040.4.
                            decimal? valorIten = (((decimal?)(itemvalorUnitarioProduto.GetValueOrDefault() / listaVencimentos.Count) * valorComPostergacao) * (itemSimulacaoTroca.Quantidade ?? (itemSimulacaoTroca.QuantidadeCalculada ?? 0)));
                            if (itemVencimento.ValorPrazo != 0)
                                itemVencimento.ValorUndBase += Math.Round(((decimal)valorIten / (habilitarPrazos == false ? campanhaTroca.ValorTroca : itemVencimento.ValorPrazo)), 6);
                        }
                    }
                    else
                    {
                        foreach (ItemSimulacaoTroca itemSimulacaoTroca in itensSimulacaoTroca)
                        {
                            decimal? itemvalorUnitarioProduto = itemSimulacaoTroca.ValorUnitarioProduto;
                            decimal? valorIten = ((decimal?)(itemvalorUnitarioProduto.GetValueOrDefault() / listaVencimentos.Count) * (itemSimulacaoTroca.Quantidade ?? (itemSimulacaoTroca.QuantidadeCalculada ?? 0)));
                            if (itemVencimento.ValorPrazo != 0)
                                itemVencimento.ValorUndBase += Math.Round(((decimal)valorIten / (habilitarPrazos == false ? campanhaTroca.ValorTroca : itemVencimento.ValorPrazo)), 6);
                        }
                    }


                    // ValorUndComercial is the base value divided by FatorConversao, or equal to
                    // it when the factor is 0. It is derived before either rounding below, so the
                    // two ceilings are applied independently.
                    if (campanhaTroca.FatorConversao != 0)
                    {
                        itemVencimento.ValorUndComercial = itemVencimento.ValorUndBase / campanhaTroca.FatorConversao;
                    }
                    else
                    {
                        itemVencimento.ValorUndComercial = itemVencimento.ValorUndBase;
                    }

                    if (campanhaTroca.ArredondarUnidadeMedidaBase == true)
                    {
                        itemVencimento.ValorUndBase = Math.Ceiling(itemVencimento.ValorUndBase.GetValueOrDefault());
                    }

                    if (campanhaTroca.ArredondarTotal == true)
                    {
                        itemVencimento.ValorUndComercial = Math.Ceiling(itemVencimento.ValorUndComercial.GetValueOrDefault());
                    }

                    // An instalment is flagged Atualizado when it has no stored copy, or when the
                    // stored ValorPrazo differs from the value just entered for the edited
                    // instalment.
                    VencimentoSimulacaoTroca vencimentoOrigem = VencimentoSimulacaoTrocaRepository.Instance.GetPorID(itemVencimento.IDVencimentoSimulacaoTroca);
                    if (vencimentoOrigem != null)
                    {
                        if (vencimentoOrigem.ValorPrazo != vencimentoSimulacaoTroca.ValorPrazo)
                            itemVencimento.Atualizado = 1;
                    }
                    else
                    {
                        itemVencimento.Atualizado = 1;
                    }
                }

                // Pushes any gap between the rounded item totals and the rounded instalment sums
                // onto the first active instalment.
                listaVencimentos = CorrigirArredondamento(listaVencimentos, itensSimulacaoTroca);
            }

            // Only the items are written through the repository here; the instalment changes are
            // made on the objects from the static list.
            if (itensSimulacaoTroca != null)
                foreach (ItemSimulacaoTroca itemSimulacaoTroca in itensSimulacaoTroca)
                {
                   itemSimulacaoTrocaDAO.Salvar(itemSimulacaoTroca);
                }

            return true;
        }

        /// <summary>
        /// Reloads the simulation's items, ordered by product description, and sets each one's
        /// TotalBase and TotalComercial to the sum of its shares across all active instalments.
        /// With no instalment being edited, both totals stay 0.
        /// </summary>
        List<ItemSimulacaoTroca> RecalculaItens()
        {
            List<ItemSimulacaoTroca> itensSimulacaoTroca = itemSimulacaoTrocaDAO.GetItemSimulacaoTrocaPorIDSimulacaoTroca(IDSimulacaoTroca);
            itensSimulacaoTroca = itensSimulacaoTroca.OrderBy(p => p.Produto_Descricao).ToList();

            foreach (ItemSimulacaoTroca itemSimulacaoTroca in itensSimulacaoTroca)
            {
                decimal totalBase = 0;
                decimal totalCommodity = 0;

                if (vencimentoSimulacaoTroca != null)
                {
                    List<VencimentoSimulacaoTroca> listaVencimentos = SimulacaoTrocaActivity.listVencimentoSimulacaoTrocaEstatico.Where(s => s.Removido != 1).ToList();
                    foreach (VencimentoSimulacaoTroca vencimento in listaVencimentos)
                    {
                        decimal? percentualAcrescimoPostergacao = vencimento.PercentualAcrescimoPostergacao;

                        if (percentualAcrescimoPostergacao > 0)
                        {
                            decimal percAcrescPostergacao = 1 + ((decimal)percentualAcrescimoPostergacao / 100);

                            decimal? prazo = vencimento.Prazo;

                            decimal valorComPostergado = ((decimal)Math.Pow((double)percAcrescPostergacao, Convert.ToDouble(prazo ?? 0) / 30));

                            decimal? itemvalorUnitarioProduto = itemSimulacaoTroca.ValorUnitarioProduto;
                            decimal? valorIten = (((decimal?)(itemvalorUnitarioProduto.GetValueOrDefault() / listaVencimentos.Count) * valorComPostergado) * (itemSimulacaoTroca.Quantidade ?? (itemSimulacaoTroca.QuantidadeCalculada ?? 0)));

                            // This mirrors the per-instalment sum in Salvar, so an item's
                            // TotalBase matches what the instalments accumulate for it, with the
                            // same zero check on ValorPrazo.
                            if (vencimento.ValorPrazo != 0)
                                totalCommodity += Math.Round(((decimal)valorIten / (habilitarPrazos == false ? campanhaTroca.ValorTroca : vencimento.ValorPrazo)), 6);
                        }
                        else
                        {
                            decimal? itemvalorUnitarioProduto = itemSimulacaoTroca.ValorUnitarioProduto;
                            decimal? valorIten = ((decimal?)(itemvalorUnitarioProduto.GetValueOrDefault() / listaVencimentos.Count) * (itemSimulacaoTroca.Quantidade ?? (itemSimulacaoTroca.QuantidadeCalculada ?? 0)));
                            if (vencimento.ValorPrazo != 0)
                                totalCommodity += Math.Round(((decimal)valorIten / (habilitarPrazos == false ? campanhaTroca.ValorTroca : vencimento.ValorPrazo)), 6);
                        }

                    }

                }
                // TotalBase receives totalCommodity and TotalComercial receives totalBase.
                // Example: shares 20, 20 and 20 give totalCommodity 60, and with FatorConversao 60
                // totalBase is 1.
                if (campanhaTroca != null && campanhaTroca.ArredondarUnidadeMedidaBase == true)
                {
                    totalCommodity = Math.Ceiling(totalCommodity);
                }

                totalBase = totalCommodity / campanhaTroca.FatorConversao;

                // With ArredondarTotal, the commercial total is first rounded to
                // CasasDecimais_ValorComercial and then raised to the next whole number, so 1.004
                // with two places becomes 1.00 and stays 1, while 1.006 becomes 1.01 and then 2.
                if (campanhaTroca != null && campanhaTroca.ArredondarTotal == true)
                {
                    totalBase = Math.Round(totalCommodity / campanhaTroca.FatorConversao, campanhaTroca.CasasDecimais_ValorComercial);
                    totalBase = Math.Ceiling(totalBase);
                }

                itemSimulacaoTroca.TotalComercial = totalBase;
                itemSimulacaoTroca.TotalBase = totalCommodity;
            }

            return itensSimulacaoTroca;
        }

        /// <summary>
        /// Only applies to campaigns whose TipoCampanhaInsumo is not 0, and returns the list
        /// untouched when there are no instalments or no items.
        /// </summary>
        public List<VencimentoSimulacaoTroca> CorrigirArredondamento(List<VencimentoSimulacaoTroca> listVencimentoSimulacaoTroca, List<ItemSimulacaoTroca> ItensSimulacaoTroca)
        {
            if (campanhaTroca.TipoCampanhaInsumo == 0) return listVencimentoSimulacaoTroca;
            if (listVencimentoSimulacaoTroca == null || listVencimentoSimulacaoTroca.Count == 0) return listVencimentoSimulacaoTroca;
            if (ItensSimulacaoTroca == null || ItensSimulacaoTroca.Count == 0) return listVencimentoSimulacaoTroca;

            // Each side is summed after rounding its own entries: postergation value to
            // CasasDecimais, base value to 2 places, and commercial value to
            // CasasDecimais_ValorComercial.
            decimal totalValorPostergacaoArredondado = ItensSimulacaoTroca.Sum(o => Math.Round(Convert.ToDecimal(o.ValorTotalPostergacao), campanhaTroca.CasasDecimais));
            decimal totalValorBaseArredondado = ItensSimulacaoTroca.Sum(ist => Math.Round(ist.TotalBase.GetValueOrDefault(), 2));
            decimal totalValorComercialArredondado = ItensSimulacaoTroca.Sum(ist => Math.Round(ist.TotalComercial.GetValueOrDefault(), campanhaTroca.CasasDecimais_ValorComercial));

            decimal totalDeValorPostergado = listVencimentoSimulacaoTroca.Where(x => x.Removido != 1).Sum(x => Math.Round(x.Valor, campanhaTroca.CasasDecimais));
            decimal totalDeValorBase = listVencimentoSimulacaoTroca.Where(x => x.Removido != 1).Sum(x => Math.Round(x.ValorUndBase.GetValueOrDefault(), 2));
            decimal totalDeValorComercial = listVencimentoSimulacaoTroca.Where(x => x.Removido != 1).Sum(x => Math.Round(x.ValorUndComercial.GetValueOrDefault(), campanhaTroca.CasasDecimais_ValorComercial));

            // If any of the three pairs differs, all three differences are added to the first
            // active instalment; a pair that already matches adds 0. Example: items totalling
            // 60.00 against instalments 19.99, 20 and 20 add 0.01 to the first.
            if (totalValorPostergacaoArredondado != totalDeValorPostergado || totalValorBaseArredondado != totalDeValorBase || totalValorComercialArredondado != totalDeValorComercial)
            {
                listVencimentoSimulacaoTroca.Where(x => x.Removido != 1).First().Valor += totalValorPostergacaoArredondado - totalDeValorPostergado;
                listVencimentoSimulacaoTroca.Where(x => x.Removido != 1).First().ValorUndBase += totalValorBaseArredondado - totalDeValorBase;
                listVencimentoSimulacaoTroca.Where(x => x.Removido != 1).First().ValorUndComercial += totalValorComercialArredondado - totalDeValorComercial;
            }

            return listVencimentoSimulacaoTroca;

        }

        #endregion
    }

}
