using System;
using System.Collections.Generic;
using System.Text;
using Android.App;
using Android.Widget;
using Android.Views;
using com.pelnedex.crm.arquitetura.cm.geral;
using CRM.Entidades.entidades;

namespace com.pelnedex.crm.adapters.parceiro
{
    class MaquinaAvaliacoesAdapter : ArrayAdapter<AvaliacaoMaquinaAplicada>
    {
        Activity context;

        public List<AvaliacaoMaquinaAplicada> items { get; set; }

        public MaquinaAvaliacoesAdapter(Activity context, List<AvaliacaoMaquinaAplicada> list) : base(context, Android.Resource.Layout.SimpleListItem1, list)
        {
            this.context = context;
            this.items = list;
        }

        public override int Count
        {
            get { return items.Count; }
        }

        public override long GetItemId(int position)
        {
            return position;
        }

        public override View GetView(int position, View convertView, ViewGroup parent)
        {
            AvaliacaoMaquinaAplicada avaliacao = items[position];
            View view = convertView;

            if (view == null)
            {
                view = context.LayoutInflater.Inflate(Resource.Layout.lstitem_equipamento_avaliacao, null);
            }
            var numberFormatter = DCConfiguracoesMonetarias.GetNumberFormatter(true);

            view.FindViewById<TextView>(Resource.Id.lstitem_equipamento_avaliacao_txtAvaliador).Text = this.Context.GetString(Resource.String.txt_equipamento_Avaliador) + ": " + avaliacao.DescricaoConfigurador;
            view.FindViewById<TextView>(Resource.Id.lstitem_equipamento_avaliacao_txtDataHora).Text = this.Context.GetString(Resource.String.txt_equipamento_dataHora) + ": " + avaliacao.DataAvaliacao.ToString("dd/MM/yyyy");
            view.FindViewById<TextView>(Resource.Id.lstitem_equipamento_avaliacao_txtSituacaoMaquinaApontamento).Text = this.Context.GetString(Resource.String.txt_equipamento_situacaoMaquinaApontamento) + ": " + avaliacao.Situacao;
            view.FindViewById<TextView>(Resource.Id.lstitem_equipamento_avaliacao_txtVigente).Text = this.Context.GetString(Resource.String.text_vigente)+": "+ avaliacao.Vigente;
            view.FindViewById<TextView>(Resource.Id.lstitem_equipamento_avaliacao_txtValor).Text = this.Context.GetString(Resource.String.txt_equipamento_valor)+": " + string.Format(numberFormatter, "{0:C}", avaliacao.ValorMaquina); ;

            return view;
        }
    }
}
