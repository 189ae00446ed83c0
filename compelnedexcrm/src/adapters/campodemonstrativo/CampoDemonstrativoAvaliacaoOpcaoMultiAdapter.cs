/*
 * Shows the options of a questionnaire question as rows of text, each with a checkbox that
 * reflects the option's check flag. It extends BaseAdapter directly over the caller's list and
 * keeps no ViewHolder.
 */
using Android.App;
using Android.Views;
using Android.Widget;
using CRM.Entidades.entidades;
using System.Collections.Generic;

namespace com.pelnedex.crm.adapters.campodemonstrativo
{
    public class CampoDemonstrativoAvaliacaoOpcaoMultiAdapter : BaseAdapter<QuestionarioGeralQuestaoOpcao>
    {
        private Activity context;
        private List<QuestionarioGeralQuestaoOpcao> items { get; set; }

        public CampoDemonstrativoAvaliacaoOpcaoMultiAdapter(Activity context, List<QuestionarioGeralQuestaoOpcao> list)
        {
            this.context = context;
            this.items = list;
        }

        /// <summary>
        /// Indexes the caller's list directly, so a position outside it throws as a List index
        /// would.
        /// </summary>
        public override QuestionarioGeralQuestaoOpcao this[int position]
        {
            get
            {
                return items[position];
            }
        }

        public override int Count
        {
            get
            {
                return items.Count;
            }
        }

        /// <summary>
        /// The id is the position, not an option id.
        /// </summary>
        public override long GetItemId(int position)
        {
            return position;
        }

        /// <summary>
        /// Views are looked up again on each bind, since nothing is cached in the Tag. The checkbox
        /// only displays item.check; nothing here writes a tap back to the item.
        /// </summary>
        public override View GetView(int position, View convertView, ViewGroup parent)
        {
            var item = this[position];
            var view = convertView;

            if (view == null)
            {
                view = context.LayoutInflater.Inflate(Resource.Layout.campodemonstrativoavaliacaoopcoesmultilistitem, null);
            }

            TextView ovTXT_DescricaoOpcaoAvaliacao = view.FindViewById<TextView>(Resource.Id.ovTXT_DescricaoOpcaoAvaliacao);
            CheckBox ovCB_OpcaoMarcadaMulti = view.FindViewById<CheckBox>(Resource.Id.ovCB_OpcaoMarcadaMulti);

            ovTXT_DescricaoOpcaoAvaliacao.Text = item.DescricaoOpcao;
            ovCB_OpcaoMarcadaMulti.Checked = item.check;

            return view;
        }

    }
}
