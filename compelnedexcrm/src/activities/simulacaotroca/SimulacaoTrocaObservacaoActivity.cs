/*
 * Edits the observation text of one exchange simulation and returns the new text to the caller.
 * OnCreate loads the simulation by the ID in the Intent, then its campaign. The screen shows the
 * stored observation first. SetConfigs may then replace it with generated text that depends on the
 * campaign type. Saving and leaving with Back both compare the trimmed text with the stored
 * observation, and a result Intent is only set when the two differ.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using Android.App;
using Android.Content;
using Android.OS;
using Android.Views;
using Android.Widget;
using com.pelnedex.crm.arquitetura.cm.geral;
using com.pelnedex.crm.arquitetura.repository.campanhatroca;
using com.pelnedex.crm.arquitetura.repository.simulacaotroca;
using com.pelnedex.crm.domain.campanhatroca;
using com.pelnedex.crm.domain.simulacaotroca;
using CRM.DAO.dao;
using CRM.Entidades.entidades;
using CRM_Mobile.Data.com.pelnedex.arquitetura.repository.simulacaotroca;
using CRM_Mobile.Domain.com.pelnedex.cm.domain.simulacaotroca;
using Drarator.Commom;
using CampanhaTroca = com.pelnedex.crm.domain.campanhatroca.CampanhaTroca;
using Environment = System.Environment;

namespace com.pelnedex.crm.activities.simulacaotroca
{
    [Activity(
        Label = nameof(SimulacaoTrocaObservacaoActivity),
        ConfigurationChanges =
            Android.Content.PM.ConfigChanges.KeyboardHidden
            | Android.Content.PM.ConfigChanges.Orientation
            | Android.Content.PM.ConfigChanges.ScreenSize
    )]
    public class SimulacaoTrocaObservacaoActivity : CRMActivity
    {
        private long IDSimulacaoTroca { get; set; }
        private SimulacaoTroca simulacaoTroca { get; set; }
        private CampanhaTroca campanhaTroca { get; set; }
        private SimulacaoTrocaRepository simulacaoTrocaDAO { get; set; } = SimulacaoTrocaRepository.Instance;
        private CampanhaTrocaRepository campanhaTrocaDAO { get; set; } = CampanhaTrocaRepository.Instance;
        private ItemSimulacaoTrocaRepository itemSimulacaoTrocaDAO { get; set; } = ItemSimulacaoTrocaRepository.Instance;
        private VencimentoSimulacaoTrocaRepository vencimentoSimulacaoTrocaDAO { get; set; } = VencimentoSimulacaoTrocaRepository.Instance;
        private IMenu iMenu;
        /// <summary>
        /// Looks the view up on every access, so it is only valid after SetContentView.
        /// </summary>
        private EditText ovTXT_Observacao => FindViewById<EditText>(Resource.Id.ovTXT_Observacao);
        public SimulacaoTrocaObservacaoActivity() : base(Resource.String.title_activity_simulacaotrocaobservacao, string.Empty, false, false)
        {
        }
        protected override void OnCreate(Bundle bundle)
        {
            base.OnCreate(bundle);
            if (FechandoActivity())
            {
                return;
            }
            IDSimulacaoTroca = Convert.ToInt64(Intent.GetStringExtra("IDSimulacaoTroca"));
            simulacaoTroca = simulacaoTrocaDAO.GetPorID(IDSimulacaoTroca);
            // The campaign drives which text is generated, so it has to be loaded before
            // SetConfigs.
            campanhaTroca = campanhaTrocaDAO.GetPorID(simulacaoTroca.IDCampanhaTroca);
            SetContentView(Resource.Layout.layout_acitivty_simulacaotroca_observacao);
            // PreencheTela runs before SetConfigs, so the stored observation only stays on screen
            // when TipoCampanhaInsumo is neither 0 nor 1.
            PreencheTela();
            SetConfigs();
        }
        private void SetConfigs()
        {
            switch (campanhaTroca.TipoCampanhaInsumo)
            {
                // Type 0 shows read-only text built from the items and due dates. Type 1 shows an
                // editable total of the installment values.
                case 0:
                    ovTXT_Observacao.Enabled = false;
                    ovTXT_Observacao.Text = GetObervacaoPadrao();
                break;
                case 1:
                    ovTXT_Observacao.Enabled = true;
                    ovTXT_Observacao.Text = GetObservacao_CampanhaInsumo();
                break;
            }
        }
        /// <summary>
        /// Builds one line per simulation item with its ERP key and two prices, each preceded by
        /// the campaign currency's symbol. Prices use "n2", and a null price adds nothing. A line
        /// of installments follows, joined by " - ".
        /// </summary>
        private string GetObervacaoPadrao()
        {
            var moeda = new PVMoedaDAO(null, null).Get(Convert.ToInt64(campanhaTroca.Moeda));
            var list = itemSimulacaoTrocaDAO.GetItemSimulacaoTrocaPorIDSimulacaoTroca(simulacaoTroca.IDSimulacaoTroca);
            var obs = TZ.TXT_ITENS() ;

            foreach (var ist in list)
            {
                obs += Environment.NewLine + " "
                                          + ist.Produto_ChaveERP + " | "
                                          + TZ.TXT_PRECOPARTIDA() + " " + moeda.Simbolo + " "
                                          + ist.ValorUnitarioProduto?.ToString("n2") + " | " + " " + TZ.TXT_PRECODEFATURAMENTO() + " " + moeda.Simbolo + " "
                                          + ist.ValorProdutoPostergacao?.ToString("n2");
            }

            List<string> vencimentos = new List<string>();
            var listVencimentos = vencimentoSimulacaoTrocaDAO.GetVencimentosPorSimulacaoTroca(simulacaoTroca.IDSimulacaoTroca);
            obs += Environment.NewLine + Environment.NewLine  + TZ.TXT_VENCIMENTOS();
            foreach (var v in listVencimentos)
            {
                // Each installment becomes "parcela | date | value unit", with the date written as
                // dd/MM/yyyy. A null date leaves that field empty.
                vencimentos.Add(string.Format("{0} | {1} | {2} {3}", v.Parcela, v.DataVencimento?.ToString("dd/MM/yyyy"), v.ValorUndComercial, v.UnidadeDeMedidaComercial));
            }
            obs +=  Environment.NewLine + "  " + string.Join(" - ", vencimentos.ToArray());

            return obs;
        }
        /// <summary>
        /// Sums ValorUndComercial over all installments, counting null as 0, and takes the unit
        /// from the last installment. Example: 10.5 and 4.25 with two decimals give "14.75 unit".
        /// With no installments the text is "0.00" and no unit.
        /// </summary>
        private string GetObservacao_CampanhaInsumo()
        {
            var obs = TZ.MSG_SIMULACAOTROCA_PEDIDOEMITIDOPELOSIMULADORDETROCA();
            obs += Environment.NewLine;

            decimal total = 0;
            String unidadeMedida = "";
            var listVencimentos = vencimentoSimulacaoTrocaDAO.GetVencimentosPorSimulacaoTroca(simulacaoTroca.IDSimulacaoTroca);
            foreach (var v in listVencimentos)
            {
                unidadeMedida = v.UnidadeDeMedidaComercial;
                total += v.ValorUndComercial.GetValueOrDefault();
            }
            // The campaign's decimal places set the format, with 2 used when the value is null.
            // The "n" format uses the current culture's separators.
            obs += total.ToString($"n{campanhaTroca?.CasasDecimais_ValorComercial ?? 2}") + " " + unidadeMedida;

            return obs;
        }
        private void PreencheTela()
        {
            ovTXT_Observacao.Text = simulacaoTroca.Observacao;
        }
        public override bool OnCreateOptionsMenu(IMenu menu)
        {
            if (FechandoActivity())
            {
                return false;
            }
            iMenu = menu;
            this.MenuInflater.Inflate(Resource.Menu.confirm_menu, menu);
            return base.OnCreateOptionsMenu(menu);
        }
        public override bool OnOptionsItemSelected(IMenuItem item)
        {
            if (item.ItemId == Resource.Id.action_save)
            {
                // The screen only closes when Salvar reports a change. The base handler runs
                // either way.
                if (Salvar())
                {
                    Finish();
                }
            }
            return base.OnOptionsItemSelected(item);
        }
        /// <summary>
        /// Returns false and sets no result when the trimmed text equals the stored observation.
        /// Otherwise it puts the untrimmed text under "observacao" with Result.Ok.
        /// </summary>
        public bool Salvar()
        {
            if (ovTXT_Observacao.Text.Trim().Equals(simulacaoTroca.Observacao))
            {
                return false;
            }

            Intent i = new Intent();
            i.PutExtra("observacao", ovTXT_Observacao.Text);
            SetResult(Result.Ok, i);
            return true;
        }
        public override void OnBackPressed()
        {
            // A changed text prompts a confirmation. The positive choice saves and then goes back.
            // The negative choice goes back without setting a result.
            if (!ovTXT_Observacao.Text.Trim().Equals(simulacaoTroca.Observacao))
            {
                abreConfirmacao(Resource.String.title_activity_avisoobrigatorio, string.Format(GetString(Resource.String.save_msm_activity_itemavaria), GetString(Resource.String.txt_observacao)), (s, a) =>
                {
                    if (Salvar())
                    {
                        base.OnBackPressed();
                    }
                }, (s, a) =>
                {
                    base.OnBackPressed();
                });
                // Returning here keeps the activity open until the user answers the dialog.
                return;
            }

            base.OnBackPressed();
        }
    }
}
