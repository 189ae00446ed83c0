using System.Collections.Generic;

using Android.App;
using Android.Content;
using Android.OS;
using Android.Views;
using Android.Widget;
using CRM_Mobile.Domain.com.pelnedex.cm.domain.opcaoitemquestionarioposvenda;

namespace com.pelnedex.crm.adapters.questionarioposvenda
{
    public class OpcaoItemQuestionarioPosVendaAdapter : BaseAdapter<OpcaoItemQuestionarioPosVenda>
    {
        Activity context;
        List<OpcaoItemQuestionarioPosVenda> items
        {
            get;
            set;
        }

        public OpcaoItemQuestionarioPosVendaAdapter(Activity context, List<OpcaoItemQuestionarioPosVenda> list)
        {
            this.context = context;
            items = list;            
        }

        public override OpcaoItemQuestionarioPosVenda this[int position]
        { 
            get {
                return items[position];
            }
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
            OpcaoItemQuestionarioPosVenda item = this[position];
            if (convertView == null)
            {
                convertView = context.LayoutInflater.Inflate(Resource.Layout.lsv_item_simples, null);
            }
            var simpleCheck = convertView.FindViewById<CheckBox>(Resource.Id.simpleCheck);
            simpleCheck.Text = item.Valor;
            simpleCheck.Checked = item.Checked;
            return convertView;
        }
    }
}
