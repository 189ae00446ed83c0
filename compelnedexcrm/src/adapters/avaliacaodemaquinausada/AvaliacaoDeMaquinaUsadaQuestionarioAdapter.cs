/*
 * Lists the criteria of a used-machine evaluation; each row is a radio group holding a radio
 * button labelled with the criterion description. The adapter is also the checked-change listener
 * for every row's radio group. Each group's Tag carries the row's item wrapped in a JavaObject,
 * which ties a group to its criterion. Count and GetView read the caller's list, which AddAll
 * extends alongside the base storage.
 */
using Android.App;
using Android.Content;
using Android.Views;
using Android.Widget;
using CRM.Entidades.entidades;
using com.pelnedex.crm.activities.avaliacaodemaquinausada;
using com.pelnedex.crm.arquitetura.cm.geral;
using com.pelnedex.crm.utils;
using com.pelnedex.crm.utils.componentes;
using System;
using System.Collections.Generic;
using System.Linq;


namespace com.pelnedex.crm.adapters.avaliacaodemaquinausada
{
    class AvaliacaoDeMaquinaUsadaQuestionarioAdapter : ArrayAdapter<AvaliacaoMaquinaItemCriterio>, RadioGroup.IOnCheckedChangeListener
    {
        AvaliacaoDeMaquinaUsadaQuestionarioActivity context;
        private List<AvaliacaoMaquinaItemCriterio> itens { get; set; }

        public AvaliacaoDeMaquinaUsadaQuestionarioAdapter(AvaliacaoDeMaquinaUsadaQuestionarioActivity context, List<AvaliacaoMaquinaItemCriterio> list) : base(context, Resource.Layout.support_simple_spinner_dropdown_item, list)
        {
            this.context = context;
            this.itens = list;
        }
        public override void AddAll(System.Collections.ICollection collection)
        {

            base.AddAll(collection);

            this.itens.AddRange(collection.Cast<AvaliacaoMaquinaItemCriterio>());
        }
        public override int Count
        {
            get { return this.itens.Count; }
        }

        public override long GetItemId(int position)
        {
            // The id is the position, so it follows row order only.
            return position;
        }

        public override View GetView(int position, View convertView, ViewGroup parent)
        {
            var item = itens[position];
            ViewHolder holder;

            if (convertView == null)
            {
                holder = new ViewHolder();

                // The holder caches only the radio group and its button; both are found once, when
                // the view is first inflated.
                convertView = LayoutInflater.From(context).Inflate(Resource.Layout.avaliacaodemaquinausadaquestionarioresultlistitem, null);
                holder.ovRG_PriorizacaoGrupo01 = convertView.FindViewById<RadioGroup>(Resource.Id.ovRG_PriorizacaoGrupo01);
                holder.ovRB_Avaliacao = convertView.FindViewById<RadioButton>(Resource.Id.ovRB_Avaliacao);

                convertView.Tag = holder;
            }
            else
            {
                holder = (ViewHolder)convertView.Tag;
            }

            // Tag and listener are set on every bind, not just at inflation, because a recycled
            // row must point to the criterion at its new position.
            holder.ovRG_PriorizacaoGrupo01.Tag = new JavaObject<AvaliacaoMaquinaItemCriterio>(item);
            holder.ovRG_PriorizacaoGrupo01.SetOnCheckedChangeListener(this);


            holder.ovRB_Avaliacao.Text = item.Descricao;
            View grupo = holder.ovRG_PriorizacaoGrupo01;
            if (grupo is RadioButton radioButton)
            {
                radioButton.Checked = true;
            }


            return convertView;
        }

        internal class ViewHolder : Java.Lang.Object
        {
            internal RadioGroup ovRG_PriorizacaoGrupo01;
            internal RadioButton ovRB_Avaliacao;
        }

        /// <summary>
        /// This runs for any row's group. The group's parent must be a LinearLayout or the cast
        /// throws. The group is found again in that parent by id and compared with the sender
        /// before the checked button is looked up by checkedId.
        /// </summary>
        public void OnCheckedChanged(RadioGroup group, int checkedId)
        {
            var view_parent = (LinearLayout)group.Parent;

            var ovRG_PriorizacaoGrupo01 = view_parent.FindViewById<RadioGroup>(Resource.Id.ovRG_PriorizacaoGrupo01);

            if (group.Id == ovRG_PriorizacaoGrupo01.Id)
            {
                var ovRB_Avaliacao = ovRG_PriorizacaoGrupo01.FindViewById<RadioButton>(checkedId);
            }
        }
    }
}
