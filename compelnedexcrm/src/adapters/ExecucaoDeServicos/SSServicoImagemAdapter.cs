/*
 * Shows a list of service images, each row holding one picture decoded and scaled from the entry's
 * byte array. Rows are inflated once and reused, but the ImageView is looked up again on every
 * call because no holder is kept. The adapter keeps the caller's list reference, so the indexer
 * and Count reflect whatever that list holds when they are read.
 */
using Android.App;
using Android.Content;
using Android.Graphics;
using Android.Util;
using Android.Views;
using Android.Widget;
using com.pelnedex.crm.activities.execucaodeservicos;
using com.pelnedex.crm.arquitetura.cm.geral;
using com.pelnedex.crm.utils;
using CRM.Entidades.entidades;
using System;
using System.Collections.Generic;

namespace com.pelnedex.crm.adapters.ExecucaoDeServicos
{
    class SSServicoImagemAdapter : BaseAdapter<SSServicoImagem>
    {
        private Activity context;
        private List<SSServicoImagem> items { get; set; }

        public SSServicoImagemAdapter(Activity context, List<SSServicoImagem> list) : base()
        {
            this.context = context;
            this.items = list;
        }
        public override SSServicoImagem this[int position]
        {
            get { return items[position]; }
        }
        public override int Count
        {
            get { return items.Count; }
        }
        public override long GetItemId(int position)
        {
            return position;
        }
        /// <summary>
        /// The bitmap is set on every call, so a recycled view always shows the image of the
        /// position it is being used for.
        /// </summary>
        public override View GetView(int position, View convertView, ViewGroup parent)
        {
            SSServicoImagem item = this[position];
            if (convertView == null)
            {
                convertView = context.LayoutInflater.Inflate(Resource.Layout.ExecucaoDeServicosImagensDoServicoListItemLayput, null);
            }

            ImageView ovIV_Imagem = convertView.FindViewById<ImageView>(Resource.Id.ovIV_Imagem);

            byte[] data = item.Imagem;

            if (data != null)
            {
                // The bytes are decoded through DroidUtils.LoadAndResizeBitmap with 90 and 120
                // each time a row is bound, including when it scrolls back into view.
                Bitmap image = DroidUtils.LoadAndResizeBitmap(data, 90, 120);
                ovIV_Imagem.SetImageBitmap(image);
            }
            else
            {
                // Passing null clears a reused row, so an entry without bytes does not keep the
                // previous entry's picture.
                ovIV_Imagem.SetImageBitmap(null);
            }

            return convertView;
        }

        private void OvIV_Imagem_Click1(object sender, EventArgs e)
        {

            
        }
    }

   
}
