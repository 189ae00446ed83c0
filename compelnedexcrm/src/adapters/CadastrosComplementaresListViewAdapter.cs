/*
 * Lists the complementary-registration item controllers of SituacaoCadastralParceiroActivity. Each
 * controller gets one row, titled with its description and its count. Rows come from items, which
 * AddAll keeps in step with the base adapter. A row's title turns red when its controller is
 * flagged.
 */
using System.Collections.Generic;
using System.Linq;
using Android.App;
using Android.Widget;
using Android.Views;
using Android.Graphics;
using Android.Content;
using com.pelnedex.crm.activities.oportunidade;

namespace com.pelnedex.crm.adapters
{
    public class CadastrosComplementaresListViewAdapter : ArrayAdapter<SituacaoCadastralParceiroActivity.SituacaoCadastralComplementarItemController>
    {
        Activity context;
        /// <summary>
        /// Holds the title colours taken from a freshly inflated row before any red was applied.
        /// They are used to undo the red on recycled rows.
        /// </summary>
        Android.Content.Res.ColorStateList corPadrao;
        public List<SituacaoCadastralParceiroActivity.SituacaoCadastralComplementarItemController> items { get; set; }

        public CadastrosComplementaresListViewAdapter(Activity context, List<SituacaoCadastralParceiroActivity.SituacaoCadastralComplementarItemController> list)
            : base(context, Android.Resource.Layout.SimpleListItem1, list)
        {
            this.context = context;
            this.items = list;
        }

        public override void AddAll(System.Collections.ICollection collection)
        {
            base.AddAll(collection);
            // Keeps items, which Count and GetView read, in step with the base append.
            items.AddRange(collection.Cast<SituacaoCadastralParceiroActivity.SituacaoCadastralComplementarItemController>());
        }

        public override int Count
        {
            get
            {
                return items.Count;
            }
        }

        public override long GetItemId(int position)
        {
            // Row ids are equal to positions.
            return position;
        }

        public override View GetView(int position, View convertView, ViewGroup parent)
        {
            View view = convertView ?? context.LayoutInflater.Inflate(global::com.pelnedex.crm.Resource.Layout.cadastroscomplementarestitemlista, null);
            var item = items[position];

            var titulo = view.FindViewById<TextView>(Resource.Id.TextTitle);
            // Only a newly inflated view is sampled, because a recycled one may already carry the
            // red set for another item.
            if (corPadrao == null && convertView == null)
                corPadrao = titulo.TextColors;
            // For example, Descricao "Obras" with Quantidade 3 gives the title "Obras (3)".
            titulo.Text = string.Format("{0} ({1})", item.Descricao, item.Quantidade);
            // Red is set when flagged; otherwise the layout's own colour is restored for recycled rows.
            if (item.PintarDeVermelho)
            {
                titulo.SetTextColor(Color.Red);
            }
            else if (corPadrao != null)
            {
                titulo.SetTextColor(corPadrao);
            }

            return view;
        }
    }
}
