using System;
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using Android.App;
using Android.Views;
using Android.Widget;
using com.pelnedex.crm.domain.viagem;

namespace com.pelnedex.crm.adapters.viagem
{
    /// <summary>
    /// Lists the user's trips (ConsultaViagemActivity): departure date and time, vehicle plate,
    /// origin and destination, total km and the trip's situation. Pages that InfinitoAdapter loads
    /// arrive through AddAll.
    /// </summary>
    class ViagemAdapter : ArrayAdapter<Viagem>
    {
        Activity context;
        List<Viagem> items { get; set; }

        public ViagemAdapter(Activity context, List<Viagem> list) : base(context, Android.Resource.Layout.SimpleListItem1, list)
        {
            this.context = context;
            items = list;
        }

        public override void AddAll(ICollection collection)
        {
            base.AddAll(collection);
            items.AddRange(collection.Cast<Viagem>());
        }

        public override int Count => items.Count;

        public override long GetItemId(int position)
        {
            return position;
        }

        public override View GetView(int position, View convertView, ViewGroup parent)
        {
            var item = items[position];

            convertView = convertView ?? context.LayoutInflater.Inflate(Resource.Layout.item_list_viagem, null);

            convertView.FindViewById<TextView>(Resource.Id.txt_viagem_data_saida).Text = item.dataSaida?.ToShortDateString() + " " + item.horaSaida;
            convertView.FindViewById<TextView>(Resource.Id.txt_viagem_placa).Text = item.veiculo_placa;
            convertView.FindViewById<TextView>(Resource.Id.txt_viagem_trajeto).Text = item.origem + " - " + item.destino;
            convertView.FindViewById<TextView>(Resource.Id.txt_viagem_km_total).Text = item.kmTotal?.ToNumero();
            convertView.FindViewById<TextView>(Resource.Id.txt_viagem_situacao).Text = context.GetString(Situacao(item));

            return convertView;
        }

        // A requisition shows its own state; a trip shows approved or rejected once decided, open
        // while it has no arrival date, and closed otherwise.
        static int Situacao(Viagem viagem)
        {
            if (viagem.requisicao)
            {
                if (viagem.requisicaoCancelada) return Resource.String.viagem_situacao_requisicao_cancelada;
                if (viagem.requisicaoUtilizada) return Resource.String.viagem_situacao_requisicao_utilizada;
                if (viagem.requisicaoFechada) return Resource.String.viagem_situacao_requisicao_fechada;
                return Resource.String.viagem_situacao_requisicao;
            }
            if (viagem.reprovada) return Resource.String.viagem_situacao_reprovada;
            if (viagem.aprovada) return Resource.String.viagem_situacao_aprovada;
            return viagem.dataChegada == null ? Resource.String.viagem_situacao_em_andamento : Resource.String.viagem_situacao_encerrada;
        }
    }
}
