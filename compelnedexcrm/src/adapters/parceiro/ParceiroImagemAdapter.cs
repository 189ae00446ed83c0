using Android.App;
using Android.Graphics;
using Android.Views;
using Android.Widget;
using com.pelnedex.crm.domain.parceiroimagem;
using com.pelnedex.crm.utils;
using Java.Lang;
using System;
using System.Collections.Generic;
using Drarator.Commom;

namespace com.pelnedex.crm.adapters.parceiro
{
    public class ParceiroImagemAdapter : BaseAdapter<ParceiroImagem>
    {
        private Activity context;
        private List<ParceiroImagem> items { get; set; }

        public ParceiroImagemAdapter(Activity context, List<ParceiroImagem> list)
        {
            this.context = context;
            items = list;
        }

        public override ParceiroImagem this[int position]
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

        public override View GetView(int position, View convertView, ViewGroup parent)
        {
            ParceiroImagem item = this[position];

            var vizualizarForm = convertView;
            if (vizualizarForm == null)
            {
                vizualizarForm = context.LayoutInflater.Inflate(Resource.Layout.form_photo_custom_preview, null);
            }

            
            ImageView imagem = vizualizarForm.FindViewById<ImageView>(Resource.Id.listrowimage);
            TextView txtObservacao = vizualizarForm.FindViewById<TextView>(Resource.Id.txtobservacaoparceiroimagem);
            TextView txtData = vizualizarForm.FindViewById<TextView>(Resource.Id.txtdataparceiroimagem);
            TextView txtValidade = vizualizarForm.FindViewById<TextView>(Resource.Id.txtvalidadeparceiroimagem);
            TextView txtCategoria = vizualizarForm.FindViewById<TextView>(Resource.Id.txtcategoriaparceiroimagem);

            byte[] imageArray = item.imagem;

            if (imageArray == null && item.imagemReferencia != null && System.IO.File.Exists(item.imagemReferencia))
            {
                imageArray = DroidUtils.PathToByte(item.imagemReferencia);
                item.imagem = null;
            }

            if (imageArray != null)
            {
                imagem.SetImageBitmap(DroidUtils.LoadAndResizeBitmap(imageArray, 90, 120));
            }
            txtObservacao.Text = item.observacao;
            txtData.Text = item.DataModificacao.HasValue ? item.DataModificacao.Value.ToString("dd/MM/yyyy") : TZ.TXT_NAO_INFORMADO();
            txtValidade.Text = item.Validade.HasValue ? item.Validade.Value.ToString("dd/MM/yyyy") : TZ.TXT_NAO_INFORMADO();
            txtValidade.SetBackgroundColor(Color.Rgb(255, 255, 255));
            txtCategoria.Text = item.CategoriaDocumentos ?? "";
            if (item.Validade.HasValue && ValidaAlertarVencidos(item.Validade))
            {
                txtValidade.SetBackgroundColor(Color.Rgb(255, 255, 0));
            }
           
            return vizualizarForm;
        }

        public bool ValidaAlertarVencidos(DateTime? DataValidade)
        {
            bool vencida;
            if (DataValidade < DateTime.Today)
            {
                vencida = true;
            }
            else
            {
                vencida = false;
            }
            return vencida;
        }
    }
}
