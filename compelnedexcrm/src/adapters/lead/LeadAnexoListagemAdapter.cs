/*
 * Feeds a list view with the attachments of a lead. Each row is inflated from the attachment item
 * layout and shows the record's description, attachment name and change time. Count and GetView
 * read only the list kept in itens, so AddAll must add to both the base adapter and that list.
 */
using Android.Views;
using Android.Widget;
using CRM.Entidades.entidades;
using com.pelnedex.crm.com.pelnedex.crm.activities.lead;
using System.Collections.Generic;
using System.Linq;
namespace com.pelnedex.crm.adapters.lead
{
    class LeadAnexoListagemAdapter : ArrayAdapter<LeadAnexo>
    {
        LeadAnexoListagemActivity context;

        List<LeadAnexo> itens { get; set; }

        public LeadAnexoListagemAdapter(LeadAnexoListagemActivity context, List<LeadAnexo> list) : base(context, global::Android.Resource.Layout.SimpleListItem1, list)
        {
            this.context = context;
            this.itens = list;
        }

        /// <summary>
        /// Count and GetView read itens rather than the base adapter, so new records must also be
        /// appended there or they never appear.
        /// </summary>
        public override void AddAll(System.Collections.ICollection collection)
        {
            base.AddAll(collection);
            this.itens.AddRange(collection.Cast<LeadAnexo>());
        }

        public override int Count
        {
            get
            {
                return itens.Count;
            }
        }

        public override long GetItemId(int position)
        {
            return position;
        }

        public override View GetView(int position, View convertView, ViewGroup parent)
        {
            var item = itens[position];

            // A new row is inflated on every call and any recycled convertView is ignored, so
            // nothing from a previously shown attachment carries over.
            convertView = LayoutInflater.From(context).Inflate(Resource.Layout.LeadAnexoListitem, null, false);

            var AreaOpcoes = convertView.FindViewById<TableRow>(Resource.Id.LeadAnexoListitemTexto);
            var Descricao = convertView.FindViewById<TextView>(Resource.Id.LeadAnexoListitemNomeItem);
            var NomeAnexo = convertView.FindViewById<TextView>(Resource.Id.LeadAnexoListitemNomeAnexo);
            var Hora = convertView.FindViewById<TextView>(Resource.Id.LeadAnexoListitemHoraCerteza);

            Descricao.Text = item.Descricao;
            NomeAnexo.Text = item.NomeAnexo;
            // Formats as day/month/four-digit year, three spaces, then 24-hour hour:minute.
            Hora.Text = item.DataHoraAlteracao.ToString("dd/MM/yyyy   HH:mm"); 

            return convertView;
        }
    }
}
