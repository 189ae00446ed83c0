/*
 * Binds each option of a question to a row with its description and a checkbox, inflating a row
 * only when none is recycled. The checkbox is filled from the option's check flag, and this
 * adapter writes no change back to the option.
 */
using System.Collections.Generic;

using Android.App;
using Android.Content;
using Android.Views;
using Android.Widget;

using CRM.Entidades.container;
using CRM.Entidades.entidades;

using CRM.Entidades;
using com.pelnedex.crm.arquitetura.cm.geral;
using com.pelnedex.crm.utils;
using com.pelnedex.crm.utils.componentes;

namespace com.pelnedex.crm.com.pelnedex.crm.adapters.questionariogeral
{
    /// <summary>
    /// Multiple-choice options of a question, each shown with a checkbox.
    /// </summary>
    public class QuestionarioGeralOpcaoMultiAdapter : BaseAdapter<QuestionarioGeralQuestaoOpcao>
    {
        Activity context = null;

        /// <summary>
        /// Kept by reference from the caller; Count and the indexer read only this list.
        /// </summary>
        private List<QuestionarioGeralQuestaoOpcao> items { get; set; }

        public QuestionarioGeralOpcaoMultiAdapter(Activity context, List<QuestionarioGeralQuestaoOpcao> list)
        {
            this.context = context;
            this.items = list;
        }

        public override QuestionarioGeralQuestaoOpcao this[int position]
        {
            get
            {
                return items[position];
            }
        }

        public override int Count
        {
            get { return this.items.Count; }
        }

        public override long GetItemId(int position)
        {
            return position;
        }

        public override View GetView(int position, View convertView, ViewGroup parent)
        {
            var item = this[position];
            View view = convertView;
            // An empty convertView means there is no row to reuse; otherwise the recycled row
            // keeps its layout and only its content changes.
            if (view == null)
            {
                view = context.LayoutInflater.Inflate(Resource.Layout.QuestionarioGeralQuestoesOpcoesMulti_ListItem, null);
            }

            // No holder is cached, so both views are looked up again on every bind, recycled rows
            // included.
            TextView txtOpcao = view.FindViewById<TextView>(Resource.Id.titleCheckBoxInformativo);
            CheckBox chOpcao = view.FindViewById<CheckBox>(Resource.Id.questionarioGeralQuestaoOpcaoMulti_chkOpcao);

            txtOpcao.Text = item.DescricaoOpcao;
            // The check state is set from the item on every bind, so a recycled row never keeps a
            // tick from another option.
            chOpcao.Checked = item.check;

            return view;
        }
    }
}
