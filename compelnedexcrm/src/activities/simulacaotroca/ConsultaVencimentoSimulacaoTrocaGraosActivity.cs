/*
 * Shows the payment installments of one exchange simulation, lets the user rebuild or delete them,
 * and writes the changes back to the repository. OnCreate loads the simulation, its campaign,
 * items and stored installments, then fills the list. When no installments are stored,
 * RedefinirVencimentos builds them from the campaign's terms by splitting the items' total evenly.
 * Changes are kept in memory through the Novo, Removido and Atualizado flags and are only
 * persisted by SalvarVencimentos, which runs on the save button and on Back. The campaign must be
 * assigned before any amount is computed, because its setter configures the currency formatters
 * and its CasasDecimais drives all rounding.
 */
using System;
using System.Collections.Generic;
using System.Linq;

using Android.App;
using Android.Content;
using Android.OS;
using Android.Runtime;
using Android.Views;
using Android.Widget;
using Android.Support.V7.App;
using com.pelnedex.crm.adapters;
using com.pelnedex.crm.adapters.simulacaotroca;
using com.pelnedex.crm.arquitetura.repository.configuracao;
using com.pelnedex.crm.arquitetura.repository.simulacaotroca;
using com.pelnedex.crm.domain.simulacaotroca;
using com.pelnedex.crm.arquitetura.cm.geral;
using CRM_Mobile.Domain.com.pelnedex.cm.domain.simulacaotroca;
using CRM_Mobile.Data.com.pelnedex.arquitetura.repository.simulacaotroca;
using CRM_Mobile.Domain.com.pelnedex.cm.domain.campanhatroca;
using Android.Views.InputMethods;
using System.Globalization;
using com.pelnedex.crm.arquitetura.repository.campanhatroca;
using com.pelnedex.crm.domain.campanhatroca;
using CRM.DAO;

namespace com.pelnedex.crm.activities.simulacaotroca
{
    /// <summary>
    /// Orientation and screen size changes are handled without recreating the activity, so the
    /// in-memory installment list and its pending flags survive rotation.
    /// </summary>
    [Activity(Label = "ConsultaVencimentoSimulacaoTrocaActivity", ConfigurationChanges = Android.Content.PM.ConfigChanges.Orientation | Android.Content.PM.ConfigChanges.ScreenSize)]
    public class ConsultaVencimentoSimulacaoTrocaGraosActivity : CRMActivity
    {
        #region PROPRIEDADES
        /// <summary>
        /// These view properties call FindViewById on every access, so they are only valid after
        /// SetContentView in OnCreate.
        /// </summary>
        private LinearLayout ovLL_empty => FindViewById<LinearLayout>(Resource.Id.ConsultaTabelaPrecos_llSemDados);
        private ListView ovLV_VencimentoSimulacaoTroca => FindViewById<ListView>(Resource.Id.PreenchimentoSimulacaoTroca_lvListaVencimentoSimulacaoTroca);
        private LinearLayout ovLL_TotalComercial => FindViewById<LinearLayout>(Resource.Id.PreenchimentoSimulacaoTroca_llTotalComercial);
        private TextView ovLB_Valor => FindViewById<TextView>(Resource.Id.PreenchimentoSimulacaoTroca_lbValor);
        private EditText ovTXT_Valor => FindViewById<EditText>(Resource.Id.PreenchimentoSimulacaoTroca_txtValor);
        private SimulacaoTrocaRepository simulacaoTrocaDAO => SimulacaoTrocaRepository.Instance;
        private VencimentoSimulacaoTrocaRepository vencimentoSimulacaoTrocaRepositoryDAO => VencimentoSimulacaoTrocaRepository.Instance;
        private ItemSimulacaoTrocaRepository itemSimulacaoTrocaDAO => ItemSimulacaoTrocaRepository.Instance;
        private CampanhaTrocaRepository campanhaTrocaDAO => CampanhaTrocaRepository.Instance;
        private long IDSimulacaoTroca { get; set; }

        #endregion

        #region CONSTRUTOR
        public ConsultaVencimentoSimulacaoTrocaGraosActivity() : base(Resource.Layout.toolbar, "", true, false) { }

        #endregion

        #region INIT COMPONENTS
        protected override void OnCreate(Bundle savedInstanceState)
        {
            base.OnCreate(savedInstanceState);
            // When FechandoActivity returns true, setup stops before the layout is set, so no view
            // or repository access happens.
            if (FechandoActivity())
                return;
            SetContentView(Resource.Layout.simulacaotroca_consultavencimento);
            // The simulation ID arrives as a string extra and is parsed to long. It is kept for
            // the later reloads of items and installments.
            IDSimulacaoTroca = Convert.ToInt64(Intent.GetStringExtra("IDSimulacaoTroca"));

            simulacaoTroca = simulacaoTrocaDAO.GetPorID(IDSimulacaoTroca);

            // The silo is optional. A missing or empty extra leaves IDSilo null, and the term
            // lookups then go straight to the campaign-wide terms.
            if (!string.IsNullOrEmpty(Intent.GetStringExtra("IDSilo"))) IDSilo = (Convert.ToInt64(Intent.GetStringExtra("IDSilo")));
            else IDSilo = null;

            listVencimentoSimulacaoTroca = VencimentoSimulacaoTrocaRepository.Instance.GetVencimentosPorSimulacaoTroca(simulacaoTroca.IDSimulacaoTroca);
            // The campaign must be assigned here, before the list is filled, because its setter
            // builds the formatters and the rounding code reads campanhaTroca.CasasDecimais.
            campanhaTroca = campanhaTrocaDAO.GetPorID(simulacaoTroca.IDCampanhaTroca);
            listItemSimulacaoTroca = itemSimulacaoTrocaDAO.GetItemSimulacaoTrocaPorIDSimulacaoTroca(IDSimulacaoTroca);

            ovLV_VencimentoSimulacaoTroca.ItemLongClick += OvLV_VencimentoSimulacaoTroca_ItemLongClick;
            // With Banco set to true, the repository is queried again only when the list loaded
            // above is empty, and in that case RedefinirVencimentos generates the installments.
            PreencheListVencimentoSimulacaoTroca(true);

            // This runs after the campaign setter, so the label's format placeholder receives the
            // campaign currency's symbol rather than the default REAL one.
            ovLB_Valor.Text = string.Format(ovLB_Valor.Text, configMonetariaComPrefixo.CurrencySymbol.Trim());
        }
        #endregion

        #region PRIVADOS

        private Android.App.AlertDialog.Builder builder;
        List<ItemSimulacaoTroca> listItemSimulacaoTroca;
        List<VencimentoSimulacaoTroca> listVencimentoSimulacaoTroca;
        List<PrazoCampanhaTroca> Prazos;
        long? IDSilo { get; set; }
        SimulacaoTroca simulacaoTroca { get; set; }
        private CampanhaTroca _campanhaTroca;
        /// <summary>
        /// Setting the campaign fills a missing Moeda from the configuration. It then picks that
        /// currency, or REAL when none is set, and rebuilds both formatters with the campaign's
        /// decimal places for currency and plain numbers.
        /// </summary>
        private CampanhaTroca campanhaTroca
        {
            get { return _campanhaTroca; }
            set
            {
                _campanhaTroca = value;
                if (_campanhaTroca != null)
                {
                    if (_campanhaTroca.Moeda == null) _campanhaTroca.Moeda = ConfiguracaoRepository.Instance.GetConfiguracao(DCConfiguracao.CONFIG_MONETARIA_MOEDA_CAMPANHASIMULACAOTROCA)?.valor;
                    Moeda moedaPadrao = DCConfiguracoesMonetarias.GetMoedaPadrao(EnumMoedaPadrao.REAL);
                    if (!string.IsNullOrEmpty(_campanhaTroca.Moeda))
                        moedaPadrao = DCConfiguracoesMonetarias.GetMoeda(Convert.ToInt64(MobileContext.Instance.TratarConfiguracaoMonetaria(_campanhaTroca.Moeda)));
                    configMonetariaComPrefixo = DCConfiguracoesMonetarias.GetNumberFormatter(moedaPadrao, true);
                    configMonetariaComPrefixo.CurrencyDecimalDigits = _campanhaTroca.CasasDecimais;
                    configMonetariaComPrefixo.NumberDecimalDigits = _campanhaTroca.CasasDecimais;
                    configMonetariaSemPrefixo = DCConfiguracoesMonetarias.GetNumberFormatter(moedaPadrao, false);
                    configMonetariaSemPrefixo.CurrencyDecimalDigits = _campanhaTroca.CasasDecimais;
                    configMonetariaSemPrefixo.NumberDecimalDigits = _campanhaTroca.CasasDecimais;

                }
            }
        }

        /// <summary>
        /// These defaults use REAL and apply only until the campaign setter replaces them in
        /// OnCreate.
        /// </summary>
        NumberFormatInfo configMonetariaComPrefixo = DCConfiguracoesMonetarias.GetNumberFormatter(true, DCConfiguracoesMonetarias.GetMoedaPadrao(EnumMoedaPadrao.REAL));
        NumberFormatInfo configMonetariaSemPrefixo = DCConfiguracoesMonetarias.GetNumberFormatter(false, DCConfiguracoesMonetarias.GetMoedaPadrao(EnumMoedaPadrao.REAL));
        bool habilitarPrazos = "1".Equals(ConfiguracaoRepository.Instance.GetConfiguracao(DCConfiguracao.SIMULACAOTROCA_HABILITARPRAZOS)?.valor);

        private void OvLV_VencimentoSimulacaoTroca_ItemLongClick(object sender, AdapterView.ItemLongClickEventArgs e)
        {
            if (!SimulacaoTrocaActivity.PermiteEditarSimulacaoTroca) return;
            // Deletion is refused when exactly one active installment remains, so a simulation
            // never ends up with no installments through this path.
            if (listVencimentoSimulacaoTroca.Where(o => o.Removido == 0).ToList().Count == 1)
            {
                Toast.MakeText(this, Resource.String.simulacaotroca_aindanaoexluirparcela, ToastLength.Long).Show();
                return;
            }

            try
            {
                this.abreConfirmacao(ref builder, Resource.String.sim, Resource.String.simulacaotroca_desejaexcluirparcela, delegate (object s1, DialogClickEventArgs e1)
                {
                    // e.Position indexes the list of non-removed installments, which is the same
                    // filtered list the adapter was built from, so the position maps to the tapped
                    // entry. The term ID to delete is taken from either the campaign term or the
                    // silo term, depending on which kind the first installment carries.
                    if (listVencimentoSimulacaoTroca[0]?.IDPrazoCampanhaTroca != null && listVencimentoSimulacaoTroca[0]?.IDPrazoCampanhaTroca != 0)
                        ExcluirParcela((listVencimentoSimulacaoTroca.Where(o => o.Removido == 0).ToList())[e.Position].IDPrazoCampanhaTroca.Value);

                    if (listVencimentoSimulacaoTroca[0]?.IDSiloPrazoCampanhaTroca != null)
                        if (listVencimentoSimulacaoTroca[0]?.IDSiloPrazoCampanhaTroca != null)
                            ExcluirParcela((listVencimentoSimulacaoTroca.Where(o => o.Removido == 0).ToList())[e.Position].IDSiloPrazoCampanhaTroca.Value);

                    // Banco is false here, so the adapter and total are rebuilt from the in-memory
                    // list without going back to the repository.
                    PreencheListVencimentoSimulacaoTroca(false);
                },
                delegate (object s1, DialogClickEventArgs e1) { });
            }
            catch (Exception ex)
            {
                Toast.MakeText(this, ex.Message, ToastLength.Long).Show();
            }
        }

        /// <summary>
        /// Stored installments (Novo == 0) are deleted from the repository immediately, not at save
        /// time, and the list is then emptied. If there are no items or no active terms, the method
        /// returns with the list left empty.
        /// </summary>
        private void RedefinirVencimentos()
        {
            if (!SimulacaoTrocaActivity.PermiteEditarSimulacaoTroca) return;

            //Excluindo as parcelas antigas
            foreach (VencimentoSimulacaoTroca item in listVencimentoSimulacaoTroca)
                if (item.Novo == 0) VencimentoSimulacaoTrocaRepository.Instance.Excluir(item.IDVencimentoSimulacaoTroca);
            listVencimentoSimulacaoTroca.Clear();

            //Atualizando as parcelas com as novas



            if (listItemSimulacaoTroca == null || listItemSimulacaoTroca.Count == 0) return;
            // Silo-specific terms take priority. When none are found, or no silo is set and no
            // terms are already held, the campaign-wide terms are used.
            if (IDSilo != null)
                Prazos = vencimentoSimulacaoTrocaRepositoryDAO.GetPrazosPorCampanhaESilo(campanhaTroca.IDCampanhaTroca, IDSilo.Value);
            if (Prazos == null || Prazos.Count == 0)
                Prazos = vencimentoSimulacaoTrocaRepositoryDAO.GetPrazosPorCampanha(campanhaTroca.IDCampanhaTroca);
            if (Prazos.AsEnumerable().Where(o => o.Removido == 0).Count() == 0) return;

            decimal valorTotal = listItemSimulacaoTroca.Sum(x => x.Valor);

            foreach (PrazoCampanhaTroca Prazo in Prazos)
            {
                VencimentoSimulacaoTroca VencimentoSimulacaoTroca = new VencimentoSimulacaoTroca();
                VencimentoSimulacaoTroca.Novo = 1;
                VencimentoSimulacaoTroca.Removido = 0;
                // Each generated installment gets a fresh ID from the ID generator and is flagged
                // Novo, so SalvarVencimentos inserts it.
                VencimentoSimulacaoTroca.IDVencimentoSimulacaoTroca = DralaTra.getInstance().getNextID("VENCIMENTOSIMULACAOTROCA");
                VencimentoSimulacaoTroca.IDSimulacaoTroca = simulacaoTroca.IDSimulacaoTroca;
                VencimentoSimulacaoTroca.Parcela = Prazo.Parcela;

                int VencimentoDays = 0;

                var varDataVencimento = Contexto.Instance.DataHoraAtual.Date;

                if (Prazo.DiasVencimento != null)
                {
                    VencimentoDays = (int)Prazo.DiasVencimento.Value;
                    varDataVencimento = Contexto.Instance.DataHoraAtual.Date.AddDays(VencimentoDays);
                }
                // An explicit due date overrides DiasVencimento when both are set, and the day
                // count is recomputed from today. Example: today plus 30 days from DiasVencimento,
                // but a DataVencimento 45 days out, gives Prazo 45.
                if (Prazo.DataVencimento != null)
                {
                    varDataVencimento = Prazo.DataVencimento.Value;
                    VencimentoDays = (int)(varDataVencimento - Contexto.Instance.DataHoraAtual.Date).TotalDays;
                }

                VencimentoSimulacaoTroca.Prazo = VencimentoDays;
                VencimentoSimulacaoTroca.DataVencimento = varDataVencimento;
                VencimentoSimulacaoTroca.IDPrazoCampanhaTroca = Prazo.IDPrazoCampanhaTroca;
                VencimentoSimulacaoTroca.IDSiloPrazoCampanhaTroca = Prazo.IDSiloPrazoCampanhaTroca;
                VencimentoSimulacaoTroca.IDUnidadeDeMedidaBase = null;
                VencimentoSimulacaoTroca.UnidadeDeMedidaBase = "";
                VencimentoSimulacaoTroca.IDUnidadeDeMedidaComercial = null;
                VencimentoSimulacaoTroca.UnidadeDeMedidaComercial = "";
                VencimentoSimulacaoTroca.PercentualAcrescimoPostergacao = Prazo.PercentualAcrescimoPostergacao;
                VencimentoSimulacaoTroca.ValorPrazo = Prazo.Valor;
                VencimentoSimulacaoTroca.ValorPrazoOriginal = Prazo.Valor;
                // The items' total is split evenly and rounded to the campaign's decimals.
                // Example: 100.00 over 3 terms with 2 decimals gives 33.33 each.
                // CorrigirArredondamento may then move the remaining 0.01 onto the last
                // installment.
                VencimentoSimulacaoTroca.Valor = Math.Round((valorTotal / Prazos.Count), campanhaTroca.CasasDecimais);

                listVencimentoSimulacaoTroca.Add(VencimentoSimulacaoTroca);
            }
            listVencimentoSimulacaoTroca = CorrigirArredondamento(listVencimentoSimulacaoTroca, listItemSimulacaoTroca);
            PreencheListVencimentoSimulacaoTroca(false);
        }

        /// <summary>
        /// The ID is matched against both the campaign-term ID and the silo-term ID on each
        /// installment and each term. Matching entries are only flagged Removido = 1 and are
        /// deleted from the repository later, in SalvarVencimentos.
        /// </summary>
        private void ExcluirParcela(long IDPrazoCampanhaTrocaExcluir)
        {
            //Atualiza os itens para pegar os valores dos itens editados e nao salvos no banco
            listItemSimulacaoTroca = itemSimulacaoTrocaDAO.GetItemSimulacaoTrocaPorIDSimulacaoTroca(IDSimulacaoTroca);

            if (listItemSimulacaoTroca == null || listItemSimulacaoTroca.Count == 0) return;

            foreach (VencimentoSimulacaoTroca vencimento in listVencimentoSimulacaoTroca)
            {
                if (vencimento.IDPrazoCampanhaTroca == IDPrazoCampanhaTrocaExcluir) vencimento.Removido = 1;
                if (vencimento.IDSiloPrazoCampanhaTroca != null)
                    if (vencimento.IDSiloPrazoCampanhaTroca == IDPrazoCampanhaTrocaExcluir) vencimento.Removido = 1;
            }

            // Terms are fetched only if this activity has not loaded them yet, using the same
            // silo-then-campaign fallback as RedefinirVencimentos.
            if (Prazos == null)
            {
                if (IDSilo != null)
                    Prazos = vencimentoSimulacaoTrocaRepositoryDAO.GetPrazosPorCampanhaESilo(campanhaTroca.IDCampanhaTroca, IDSilo.Value);
                if (Prazos == null || Prazos.Count == 0)
                    Prazos = vencimentoSimulacaoTrocaRepositoryDAO.GetPrazosPorCampanha(campanhaTroca.IDCampanhaTroca);
            }

            foreach (PrazoCampanhaTroca prazo in Prazos)
            {
                if (prazo.IDPrazoCampanhaTroca == IDPrazoCampanhaTrocaExcluir) prazo.Removido = 1;
                if (prazo.IDSiloPrazoCampanhaTroca != null) if (prazo.IDSiloPrazoCampanhaTroca == IDPrazoCampanhaTrocaExcluir) prazo.Removido = 1;
            }

            // When the last active term has just been flagged, the method stops without
            // redistributing the amounts.
            if (Prazos.AsEnumerable().Where(o => o.Removido == 0).Count() == 0) return;

            decimal valorTotal = listItemSimulacaoTroca.Sum(x => x.Valor);

            foreach (VencimentoSimulacaoTroca vencimento in listVencimentoSimulacaoTroca.Where(s => s.Removido == 0))
            {
                PrazoCampanhaTroca Prazo = Prazos.Where(o => o.Removido == 0 && o.Parcela == vencimento.Parcela).FirstOrDefault();
                int VencimentoDays = 0;

                var varDataVencimento = Contexto.Instance.DataHoraAtual.Date;

                if (Prazo?.DiasVencimento != null)
                {
                    VencimentoDays = (int)Prazo.DiasVencimento.Value;
                    varDataVencimento = Contexto.Instance.DataHoraAtual.Date.AddDays(VencimentoDays);
                }
                if (Prazo?.DataVencimento != null)
                {
                    varDataVencimento = Prazo.DataVencimento.Value;
                    VencimentoDays = (int)(varDataVencimento - Contexto.Instance.DataHoraAtual.Date).TotalDays;
                }

                // The total is divided by the number of installments still active. Example: 90.00
                // over 2 remaining installments gives 45.00 each. Atualizado = 1 marks them for an
                // update on save.
                decimal valor = Math.Round((valorTotal / (listVencimentoSimulacaoTroca.Where(s => s.Removido == 0).Count())), campanhaTroca.CasasDecimais);

                vencimento.Atualizado = 1;
                vencimento.Valor = valor;
            }
            listVencimentoSimulacaoTroca = CorrigirArredondamento(listVencimentoSimulacaoTroca, listItemSimulacaoTroca);
        }

        /// <summary>
        /// Rounding is corrected only for campaigns whose TipoCampanhaInsumo is not 0. A null or
        /// fully removed list, or an empty item list, is returned unchanged.
        /// </summary>
        public List<VencimentoSimulacaoTroca> CorrigirArredondamento(List<VencimentoSimulacaoTroca> listVencimentoSimulacaoTroca, List<ItemSimulacaoTroca> ItensSimulacaoTroca)
        {
            if (campanhaTroca.TipoCampanhaInsumo == 0) return listVencimentoSimulacaoTroca;
            if (listVencimentoSimulacaoTroca == null || listVencimentoSimulacaoTroca.Where(o => o.Removido == 0).ToList().Count == 0) return listVencimentoSimulacaoTroca;
            else if (ItensSimulacaoTroca == null || ItensSimulacaoTroca.Count == 0) return listVencimentoSimulacaoTroca;
            else
            {
                // Each item is rounded before summing, and the result is compared with the sum of
                // the rounded active installments.
                decimal valorTotal = ItensSimulacaoTroca.Sum(o => Math.Round(Convert.ToDecimal(o.Valor), campanhaTroca.CasasDecimais));
                decimal valorCalculado = listVencimentoSimulacaoTroca.Where(o => o.Removido == 0).ToList().Sum(x => Math.Round(x.Valor, campanhaTroca.CasasDecimais));
                // The difference is added in place to the last active installment. Example: a
                // total of 100.00 against 3 × 33.33 = 99.99 adds 0.01, giving 33.34.
                if (valorTotal != valorCalculado) listVencimentoSimulacaoTroca.Where(o => o.Removido == 0).ToList().Last().Valor += valorTotal - valorCalculado;
                return listVencimentoSimulacaoTroca;
            }
        }

        #endregion

        #region PROTEGIDOS
        private void PreencheListVencimentoSimulacaoTroca(bool Banco)
        {
            // The data is reloaded only when the list is still null or empty. OnCreate has normally loaded
            // it already, so an empty result here triggers RedefinirVencimentos to build the
            // installments from the campaign terms.
            if (Banco && (listVencimentoSimulacaoTroca == null || listVencimentoSimulacaoTroca.Count == 0))
            {
                listVencimentoSimulacaoTroca = VencimentoSimulacaoTrocaRepository.Instance.GetVencimentosPorSimulacaoTroca(IDSimulacaoTroca);
                if (listVencimentoSimulacaoTroca.Count == 0)
                {
                    RedefinirVencimentos();
                }
            }

            // Only non-removed installments are shown. The long-click handler relies on this same
            // filtered order.
            ovLV_VencimentoSimulacaoTroca.Adapter = new VencimentoSimulacaoTrocaGraosAdapter(this, listVencimentoSimulacaoTroca.Where(o => o.Removido == 0).ToList());

            ovLL_empty.Visibility = ovLV_VencimentoSimulacaoTroca.Adapter.Count > 0 ? ViewStates.Gone : ViewStates.Visible;

            // The displayed total sums each active installment rounded to the formatter's
            // decimals, formatted with "C" through the formatter built without a prefix.
            decimal total = listVencimentoSimulacaoTroca.Where(o => o.Removido == 0).ToList().Sum(ist => Math.Round(ist.Valor, configMonetariaSemPrefixo.CurrencyDecimalDigits));
            ovTXT_Valor.Text = total.ToString("C", configMonetariaSemPrefixo);
        }

        public override bool OnCreateOptionsMenu(IMenu menu)
        {
            if (FechandoActivity())
                return false;

            this.MenuInflater.Inflate(Resource.Menu.simulacaotroca_consultavencimento, menu);
            // When editing is not allowed, the redefine and save actions are hidden. The
            // long-click handler and RedefinirVencimentos check the same static flag on their own.
            if (!SimulacaoTrocaActivity.PermiteEditarSimulacaoTroca)
            {
                menu.FindItem(Resource.Id.simulacaotroca_ConsultaVencimento_btnredefinir).SetVisible(false);
                menu.FindItem(Resource.Id.simulacaotroca_ConsultaVencimento_btnsalvar).SetVisible(false);
            }
            return base.OnCreateOptionsMenu(menu);
        }

        public override bool OnOptionsItemSelected(IMenuItem item)
        {
            switch (item.ItemId)
            {
                case Resource.Id.simulacaotroca_ConsultaVencimento_btnredefinir:
                    try
                    {
                        // Redefining runs only after confirmation. A confirmed redefine deletes
                        // stored installments at once, even if the user never saves.
                        this.abreConfirmacao(ref builder, Resource.String.sim, Resource.String.simulacaotroca_desejaredefinirprazos, delegate (object s1, DialogClickEventArgs e1)
                        {
                            RedefinirVencimentos();
                        },
                        delegate (object s1, DialogClickEventArgs e1) { }
                        );
                    }
                    catch (Exception ex)
                    {
                        Toast.MakeText(this, ex.Message, ToastLength.Long).Show();
                    }
                    break;
                case Resource.Id.simulacaotroca_ConsultaVencimento_btnsalvar:
                    SalvarVencimentos();
                    break;
            }
            // The base handler is still called after either action, so items handled elsewhere,
            // such as toolbar navigation, keep working.
            return base.OnOptionsItemSelected(item);
        }

        /// <summary>
        /// Each installment is processed in list order by flag: Novo ones are inserted, Removido
        /// ones are deleted, and Atualizado ones are updated. An entry that is both new and removed
        /// is first inserted and then deleted. The first false result throws, which shows a toast
        /// and keeps the activity open; entries already processed keep their cleared flags.
        /// </summary>
        private void SalvarVencimentos()
        {
            try
            {
                foreach (VencimentoSimulacaoTroca vencimento in listVencimentoSimulacaoTroca)
                {
                    if (vencimento.Novo == 1)
                    {
                        var retornoSalvar = vencimentoSimulacaoTrocaRepositoryDAO.Salvar(vencimento);
                        if (!retornoSalvar)
                            throw new Exception(GetString(Resource.String.simulacaotroca_operacaofalhou));
                        vencimento.Novo = 0;
                    }
                    if (vencimento.Removido == 1)
                    {
                        var retornoSalvar = vencimentoSimulacaoTrocaRepositoryDAO.Excluir(vencimento.IDVencimentoSimulacaoTroca);
                        if (!retornoSalvar)
                            throw new Exception(GetString(Resource.String.simulacaotroca_operacaofalhou));
                    }
                    if (vencimento.Atualizado == 1)
                    {
                        var retornoSalvar = vencimentoSimulacaoTrocaRepositoryDAO.Atualizar(vencimento);
                        if (!retornoSalvar)
                            throw new Exception(GetString(Resource.String.simulacaotroca_operacaofalhou));
                        vencimento.Atualizado = 0;
                    }

                }
                // After a successful save, the stored installments are reloaded into
                // SimulacaoTrocaActivity's static list so the calling screen sees the persisted
                // state before this activity finishes.
                SimulacaoTrocaActivity.listVencimentoSimulacaoTrocaEstatico = VencimentoSimulacaoTrocaRepository.Instance.GetVencimentosPorSimulacaoTroca(simulacaoTroca.IDSimulacaoTroca);
                Finish();
            }
            catch (Exception ex)
            {
                Toast.MakeText(this, ex.Message, ToastLength.Long).Show();
            }
        }

        /// <summary>
        /// Back does not call the base handler. The activity closes only when SalvarVencimentos
        /// succeeds and calls Finish, and a failed save leaves the user on this screen with a
        /// toast.
        /// </summary>
        public override void OnBackPressed()
        {
            SalvarVencimentos();
        }
        #endregion
    }
}
