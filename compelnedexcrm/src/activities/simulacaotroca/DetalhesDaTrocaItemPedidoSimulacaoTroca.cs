using System;
using System.Collections.Generic;

using Android.App;
using Android.OS;
using Android.Views;
using Android.Widget;

using com.pelnedex.crm.adapters.simulacaotroca;
using com.pelnedex.crm.arquitetura.repository.simulacaotroca;
using com.pelnedex.crm.domain.simulacaotroca;

namespace com.pelnedex.crm.activities.simulacaotroca
{
    /// <summary>
    /// The breakdown of the trade per item of the simulation (DetalhesDaTrocaItemAdapter), opened
    /// from the trade details screen.
    /// </summary>
    [Activity(Label = "DetalhesDaTrocaItemPedidoSimulacaoTroca", ConfigurationChanges = Android.Content.PM.ConfigChanges.KeyboardHidden | Android.Content.PM.ConfigChanges.Orientation | Android.Content.PM.ConfigChanges.ScreenSize)]
    public class DetalhesDaTrocaItemPedidoSimulacaoTroca : CRMActivity
    {
        private ListView ovLV_Itens => FindViewById<ListView>(Resource.Id.ovLV_DetalhesDaTrocaItem);
        private LinearLayout ovLL_Empty => FindViewById<LinearLayout>(Resource.Id.ovLL_DetalhesDaTrocaItem_Empty);

        public DetalhesDaTrocaItemPedidoSimulacaoTroca() : base(Resource.String.itens_simulacao_troca, string.Empty, false, false)
        {
        }

        protected override void OnCreate(Bundle savedInstanceState)
        {
            base.OnCreate(savedInstanceState);
            if (FechandoActivity())
                return;

            SetContentView(Resource.Layout.simulacaotroca_detalhestrocaitem);
            long IDSimulacaoTroca = Convert.ToInt64(Intent.GetStringExtra("IDSimulacaoTroca"));
            SimulacaoTroca simulacaoTroca = SimulacaoTrocaRepository.Instance.GetPorID(IDSimulacaoTroca);
            List<ItemSimulacaoTroca> itens = ItemSimulacaoTrocaRepository.Instance.GetItemSimulacaoTrocaPorIDSimulacaoTroca(IDSimulacaoTroca);
            ovLV_Itens.Adapter = new DetalhesDaTrocaItemAdapter(this, itens, simulacaoTroca);
            ovLL_Empty.Visibility = itens.Count == 0 ? ViewStates.Visible : ViewStates.Gone;
        }
    }
}
