using System;
using System.Collections.Generic;
using System.Linq;

using Android.App;
using Android.Content;
using Android.OS;
using Android.Views;
using Android.Widget;

using com.pelnedex.crm.arquitetura.repository.campanhatroca;
using com.pelnedex.crm.arquitetura.repository.simulacaotroca;
using com.pelnedex.crm.domain.campanhatroca;
using com.pelnedex.crm.domain.simulacaotroca;
using CRM_Mobile.Data.com.pelnedex.arquitetura.repository.simulacaotroca;
using CRM_Mobile.Domain.com.pelnedex.cm.domain.simulacaotroca;

namespace com.pelnedex.crm.activities.simulacaotroca
{
    /// <summary>
    /// One barter simulation: its header (partner, campaign, product, area, status and totals) and
    /// the entries to its items, due dates, negotiation, note and trade details. The screens it
    /// opens read the simulation's state from the statics below: whether it may still be edited,
    /// its campaign and its due dates.
    /// </summary>
    [Activity(Label = "SimulacaoTrocaActivity", ConfigurationChanges = Android.Content.PM.ConfigChanges.KeyboardHidden | Android.Content.PM.ConfigChanges.Orientation | Android.Content.PM.ConfigChanges.ScreenSize)]
    public class SimulacaoTrocaActivity : CRMActivity
    {
        #region Estaticos lidos pelas telas da simulacao
        /// <summary>The simulation is still open (simulated, not integrated, closed or cancelled).</summary>
        public static bool PermiteEditarSimulacaoTroca { get; set; }
        /// <summary>The simulation's campaign.</summary>
        public static CampanhaTroca CampanhaTrocaEstatica { get; set; }
        /// <summary>The simulation's due dates, shared by the item, due date and negotiation screens.</summary>
        public static List<VencimentoSimulacaoTroca> listVencimentoSimulacaoTrocaEstatico { get; set; }
        #endregion

        private const int REQUEST_OBSERVACAO = 1;
        private const int REQUEST_TELAS = 2;

        private TextView ovTXT_Parceiro => FindViewById<TextView>(Resource.Id.ovTXT_SimulacaoTroca_Parceiro);
        private TextView ovTXT_Campanha => FindViewById<TextView>(Resource.Id.ovTXT_SimulacaoTroca_Campanha);
        private TextView ovTXT_Produto => FindViewById<TextView>(Resource.Id.ovTXT_SimulacaoTroca_Produto);
        private TextView ovTXT_Area => FindViewById<TextView>(Resource.Id.ovTXT_SimulacaoTroca_Area);
        private TextView ovTXT_Status => FindViewById<TextView>(Resource.Id.ovTXT_SimulacaoTroca_Status);
        private TextView ovTXT_Valor => FindViewById<TextView>(Resource.Id.ovTXT_SimulacaoTroca_Valor);
        private TextView ovTXT_Quantidade => FindViewById<TextView>(Resource.Id.ovTXT_SimulacaoTroca_Quantidade);
        private TextView ovTXT_Observacao => FindViewById<TextView>(Resource.Id.ovTXT_SimulacaoTroca_Observacao);

        private SimulacaoTrocaRepository simulacaoTrocaDAO => SimulacaoTrocaRepository.Instance;
        private CampanhaTrocaRepository campanhaTrocaDAO => CampanhaTrocaRepository.Instance;
        private VencimentoSimulacaoTrocaRepository vencimentoSimulacaoTrocaDAO => VencimentoSimulacaoTrocaRepository.Instance;

        private long IDSimulacaoTroca { get; set; }
        private SimulacaoTroca simulacaoTroca { get; set; }
        private CampanhaTroca campanhaTroca { get; set; }

        public SimulacaoTrocaActivity() : base(Resource.String.simulacao, string.Empty, false, false)
        {
        }

        protected override void OnCreate(Bundle savedInstanceState)
        {
            base.OnCreate(savedInstanceState);
            if (FechandoActivity())
                return;

            SetContentView(Resource.Layout.tela_simulacaotroca);
            IDSimulacaoTroca = Convert.ToInt64(Intent.GetStringExtra("IDSimulacaoTroca"));
            CarregaSimulacao();
            PreencheTela();
        }

        /// <summary>Loads the simulation, its campaign and due dates and sets the shared statics.</summary>
        private void CarregaSimulacao()
        {
            simulacaoTroca = simulacaoTrocaDAO.GetPorID(IDSimulacaoTroca);
            campanhaTroca = campanhaTrocaDAO.GetPorID(simulacaoTroca.IDCampanhaTroca);
            CampanhaTrocaEstatica = campanhaTroca;
            listVencimentoSimulacaoTrocaEstatico = vencimentoSimulacaoTrocaDAO.GetVencimentosPorSimulacaoTroca(IDSimulacaoTroca);
            PermiteEditarSimulacaoTroca = simulacaoTroca.Status == (int)StatusSimulacaoTroca.Simulada
                && simulacaoTroca.DataHoraIntegrado == null
                && !simulacaoTroca.Finalizada
                && !simulacaoTroca.Cancelada
                && !simulacaoTroca.Vencida;
        }

        private void PreencheTela()
        {
            ovTXT_Parceiro.Text = simulacaoTroca.Parceiro_Nome;
            ovTXT_Campanha.Text = campanhaTroca?.DescricaoApresentacao ?? simulacaoTroca.CampanhaTroca_Descricao;
            ovTXT_Produto.Text = simulacaoTroca.Produto_Descricao;
            ovTXT_Area.Text = simulacaoTroca.Area.ToNumero(2);
            ovTXT_Status.Text = DescricaoStatus(simulacaoTroca);
            ovTXT_Quantidade.Text = simulacaoTroca.Quantidade?.ToNumero(3) + " " + simulacaoTroca.UnidadeMedidaQuantidade;
            ovTXT_Observacao.Text = simulacaoTroca.Observacao;

            // The campaign may hide the simulation's values, as the list of simulations does.
            if (campanhaTroca != null && campanhaTroca.OcultarValoresSimulacaoTroca == 1)
            {
                ovTXT_Valor.Visibility = ViewStates.Gone;
            }
            else
            {
                ovTXT_Valor.Visibility = ViewStates.Visible;
                ovTXT_Valor.Text = simulacaoTroca.Valor?.ToNumero(simulacaoTroca.CasasDecimais) + " " + simulacaoTroca.Moeda;
            }
        }

        /// <summary>The status text the list of simulations shows, with "Finalizado" once integrated.</summary>
        private string DescricaoStatus(SimulacaoTroca simulacao)
        {
            string texto = string.Empty;
            switch (simulacao.Status)
            {
                case (int)StatusSimulacaoTroca.Fechada:
                    texto = GetString(Resource.String.Fechada);
                    break;
                case (int)StatusSimulacaoTroca.Simulada:
                    texto = GetString(Resource.String.Aberta);
                    break;
                case (int)StatusSimulacaoTroca.PreAprovada:
                    texto = GetString(Resource.String.PreAprovada);
                    break;
                case (int)StatusSimulacaoTroca.Aprovada:
                    texto = GetString(Resource.String.Aprovada);
                    break;
            }
            if (simulacao.DataHoraIntegrado != null)
                texto = texto + " - " + GetString(Resource.String.Finalizado);
            return texto.ToUpper();
        }

        public override bool OnCreateOptionsMenu(IMenu menu)
        {
            if (FechandoActivity())
                return false;

            MenuInflater.Inflate(Resource.Menu.menu_simulacaotroca, menu);
            // Grain campaigns are negotiated per due date, so the due date and negotiation entries
            // only show for them.
            bool campanhaDeGraos = campanhaTroca != null && campanhaTroca.CampanhaDeGraos == 1;
            menu.FindItem(Resource.Id.itemMenuVencimentosSimulacaoTroca).SetVisible(campanhaDeGraos);
            menu.FindItem(Resource.Id.itemMenuNegociacaoSimulacaoTroca).SetVisible(campanhaDeGraos);
            return base.OnCreateOptionsMenu(menu);
        }

        public override bool OnOptionsItemSelected(IMenuItem item)
        {
            bool campanhaDeGraos = campanhaTroca != null && campanhaTroca.CampanhaDeGraos == 1;
            Intent intent = null;
            switch (item.ItemId)
            {
                case Resource.Id.itemMenuItensSimulacaoTroca:
                    intent = new Intent(this, campanhaDeGraos ? typeof(ConsultaItemSimulacaoTrocaGraosActivity) : typeof(ConsultaItemSimulacaoTrocaActivity));
                    intent.PutExtra("Area", simulacaoTroca.Area.ToString());
                    break;
                case Resource.Id.itemMenuVencimentosSimulacaoTroca:
                    intent = new Intent(this, typeof(ConsultaVencimentoSimulacaoTrocaGraosActivity));
                    break;
                case Resource.Id.itemMenuNegociacaoSimulacaoTroca:
                    intent = new Intent(this, typeof(ConsultaNegociacaoSimulacaoTrocaActivity));
                    intent.PutExtra("Status", simulacaoTroca.Status.ToString());
                    break;
                case Resource.Id.itemMenuDetalhesSimulacaoTroca:
                    intent = new Intent(this, typeof(DetalhesDaTrocaPedidoSimulacaoTroca));
                    break;
                case Resource.Id.itemMenuObservacaoSimulacaoTroca:
                    intent = new Intent(this, typeof(SimulacaoTrocaObservacaoActivity));
                    intent.PutExtra("IDSimulacaoTroca", IDSimulacaoTroca.ToString());
                    StartActivityForResult(intent, REQUEST_OBSERVACAO);
                    return true;
            }

            if (intent != null)
            {
                intent.PutExtra("IDSimulacaoTroca", IDSimulacaoTroca.ToString());
                intent.PutExtra("IDSilo", simulacaoTroca.IDSilo?.ToString());
                StartActivityForResult(intent, REQUEST_TELAS);
                return true;
            }
            return base.OnOptionsItemSelected(item);
        }

        protected override void OnActivityResult(int requestCode, Result resultCode, Intent data)
        {
            base.OnActivityResult(requestCode, resultCode, data);

            // The note screen hands its text back; it is kept only while the simulation is open.
            if (requestCode == REQUEST_OBSERVACAO && resultCode == Result.Ok && data != null && PermiteEditarSimulacaoTroca)
            {
                simulacaoTroca.Observacao = data.GetStringExtra("observacao");
                simulacaoTroca.DataUltimaManutencao = DateTime.Now;
                simulacaoTrocaDAO.Salvar(simulacaoTroca);
            }

            // The other screens save items and due dates, which change the simulation's totals.
            CarregaSimulacao();
            PreencheTela();
        }
    }
}
