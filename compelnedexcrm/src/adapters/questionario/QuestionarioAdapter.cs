using System;
using System.Collections.Generic;

using Android.App;
using Android.Views;
using Android.Widget;

using com.pelnedex.crm.activities;
using com.pelnedex.crm.domain.questionarioaplicado;
using com.pelnedex.crm.utils;

namespace com.pelnedex.crm.adapters.questionario
{
    public class QuestionarioAdapter : BaseAdapter<QuestionarioAplicado>
    {
        Activity context;
        List<QuestionarioAplicado> items { get; set; }

        public QuestionarioAdapter(Activity context, List<QuestionarioAplicado> list) : base()
        {
            this.context = context;
            items = list;
        }

        public override QuestionarioAplicado this[int position] { get { return items[position]; } }
        public override int Count { get { return items.Count; } }
        public override long GetItemId(int position) { return position; }
        public override View GetView(int position, View convertView, ViewGroup parent)
        {
            var item = this[position];

            convertView = convertView ?? context.LayoutInflater.Inflate(Resource.Layout.questionario_aplicado_item_lista, null);

            TextView txtStatusValor = convertView.FindViewById<TextView>(Resource.Id.txtStatusValor);
            TextView txtQuestionario = convertView.FindViewById<TextView>(Resource.Id.txtQuestionario);
            TextView txtPropriedadeLocalTalhao = convertView.FindViewById<TextView>(Resource.Id.txtPropriedadeLocalTalhao);
            TextView txtObrigatorio = convertView.FindViewById<TextView>(Resource.Id.txtObrigatorio);

            txtStatusValor.Text = item.dataCadastro.ToShortDateString();
            txtQuestionario.Text = item.questionario_descricao;
            txtPropriedadeLocalTalhao.Text = string.Empty;

            if (item.idPropriedade != null)
                txtPropriedadeLocalTalhao.Text = Start.currentActivity.Resources.GetString(Resource.String.propriedade) + ": " + item.propriedade_descricao;

            if (item.idTalhao != null)
                txtPropriedadeLocalTalhao.Text = item.talhao;
            else if (item.idLocal != null)
                txtPropriedadeLocalTalhao.Text = Start.currentActivity.Resources.GetString(Resource.String.local_atendimento) + ": " + item.local_descricao;

            if (item.questionario_obrigatorio && !Start.currentActivity.Intent.GetStringExtra("idsServicos").IsNullOrEmpty())
                txtObrigatorio.Visibility = ViewStates.Visible;
            else
                txtObrigatorio.Visibility = ViewStates.Gone;

            return convertView;
        }
    }
}
