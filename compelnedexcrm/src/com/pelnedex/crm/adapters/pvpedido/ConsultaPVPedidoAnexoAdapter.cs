/*
 * Shows the attachments of an order as image rows of the LVConsultaGenerico layout, reading items
 * through the indexer. Each row's ImageView is found once and kept in a ViewHolder in the view's
 * Tag. Attachment bytes are passed to FFImageLoading as an in-memory stream and decoded
 * downsampled to 200 px wide; rows without bytes are cleared.
 */
using System;
using System.Collections.Generic;
using Android.App;
using Android.Widget;
using Android.Views;
using Android.Graphics;
using CRM.Entidades.entidades;
using com.pelnedex.crm.arquitetura.cm.geral;
using FFImageLoading;

namespace com.pelnedex.crm.com.pelnedex.crm.adapters.pvpedido
{
    public class ConsultaPVPedidoAnexoAdapter : BaseAdapter<PVPedidoAnexo>
    {
        Activity context;

        List<PVPedidoAnexo> items { get; set; }

        public ConsultaPVPedidoAnexoAdapter(Activity context, List<PVPedidoAnexo> list) : base()
        {
            this.context = context;
            items = list;
        }

        #region implemented abstract members of BaseAdapter
        /// <summary>
        /// BaseAdapter has no storage of its own, so Count, GetView and this indexer all read the
        /// list passed to the constructor.
        /// </summary>
        public override PVPedidoAnexo this[int position]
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

        public override long GetItemId(int position)
        {
            return position;
        }

        public override View GetView(int position, View convertView, ViewGroup parent)
        {
            var item = this[position];

            ViewHolder viewHolder;
            if (convertView == null)
            {
                viewHolder = new ViewHolder();

                convertView = context.LayoutInflater.Inflate(Resource.Layout.LVConsultaGenerico, null);

                viewHolder.ovIV_Imagem = convertView.FindViewById<ImageView>(Resource.Id.LVConsultaGenerico_ovIV_Imagem);

                convertView.Tag = viewHolder;
            }
            else
            {
                viewHolder = (ViewHolder)convertView.Tag;
            }

            // LoadStream expects an asynchronous stream factory, so the bytes already in memory
            // are wrapped in a task that is completed at once.
            if (item.Documento != null)
                FFImageLoading.ImageService.Instance.LoadStream(ct => { var tcs = new System.Threading.Tasks.TaskCompletionSource<System.IO.Stream>(); tcs.TrySetResult(new System.IO.MemoryStream(item.Documento)); return tcs.Task; }).DownSample(width: 200).Into(viewHolder.ovIV_Imagem);
            else
                viewHolder.ovIV_Imagem.SetImageDrawable(null);

            return convertView;
        }

        #endregion

        internal class ViewHolder : Java.Lang.Object
        {
            internal ImageView ovIV_Imagem;
        }
    }
}
