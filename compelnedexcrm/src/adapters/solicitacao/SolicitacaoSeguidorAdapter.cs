using System;
using System.Collections.Generic;
using System.Linq;
using Android.App;
using Android.Content;
using Android.Support.V7.App;
using Android.Views;
using Android.Widget;
using com.pelnedex.crm.domain.solicitacaoproduto;
using Java.Lang;
using static Android.Widget.RadioGroup;

namespace com.pelnedex.crm.adapters.solicitacao
{
    class SolicitacaoSeguidorAdapter : ArrayAdapter<SolicitacaoSeguidor>
    {
        private Context context;
        private List<SolicitacaoSeguidor> itens { get; set; }

        internal class ViewHolder : Java.Lang.Object
        {
            internal TextView ovTXT_Parceiro;
            internal TextView ovTXT_Feedback;
            internal TextView ovTXT_DataHora;
            internal TextView ovTXT_ValorFeedback;
            internal TextView ovTXT_ValorDataHora;
        }

        public SolicitacaoSeguidorAdapter(Context context, List<SolicitacaoSeguidor> list) : base(context, Android.Resource.Layout.SimpleListItem1, list)
        {
            this.context = context;
            this.itens = list;
        }

        public override void AddAll(System.Collections.ICollection collection)
        {
            base.AddAll(collection);
            this.itens.AddRange(collection.Cast<SolicitacaoSeguidor>());
        }


        public override global::System.Int32 Count
        {
            get { return itens.Count; }
        }

        public override Int64 GetItemId(Int32 position)
        {
            return position;
        }

        public override View GetView(Int32 position, View convertView, ViewGroup parent)
        {
            SolicitacaoSeguidor item = itens[position];

            ViewHolder viewHolder;
            if (convertView == null)
            {
                viewHolder = new ViewHolder();
                convertView = Android.Views.LayoutInflater.From(context).Inflate(Resource.Layout.ItemListaVisualizacaoSeguidor, null);
                viewHolder.ovTXT_Parceiro = convertView.FindViewById<TextView>(Resource.Id.ovTXT_Parceiro);
                viewHolder.ovTXT_Feedback = convertView.FindViewById<TextView>(Resource.Id.ovTXT_Feedback);
                viewHolder.ovTXT_DataHora = convertView.FindViewById<TextView>(Resource.Id.ovTXT_DataHora);
                viewHolder.ovTXT_ValorFeedback = convertView.FindViewById<TextView>(Resource.Id.ovTXT_ValorFeedback);
                viewHolder.ovTXT_ValorDataHora = convertView.FindViewById<TextView>(Resource.Id.ovTXT_ValorDataHora);
                convertView.Tag = viewHolder;
            }
            else
            {
                viewHolder = (ViewHolder)convertView.Tag;
            }

            viewHolder.ovTXT_Parceiro.Text = item.NomeUsuario;
            viewHolder.ovTXT_Feedback.Text = Application.Context.Resources.GetString(Resource.String.strFeedback) + ":";
            viewHolder.ovTXT_DataHora.Text = Application.Context.Resources.GetString(Resource.String.strDataHora) + ":";
            viewHolder.ovTXT_ValorDataHora.Text = item.DataHoraCadastro.ToShortDateString();
            viewHolder.ovTXT_ValorFeedback.Text = item.Feedback ? Application.Context.Resources.GetString(Resource.String.strSim) : Application.Context.Resources.GetString(Resource.String.strNao);
            viewHolder.ovTXT_ValorDataHora.Text = item.DataHoraCadastro.ToShortDateString();
            return convertView;
        }
    }
}
