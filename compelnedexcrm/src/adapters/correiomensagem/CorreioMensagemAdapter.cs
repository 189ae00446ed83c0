using System;
using System.Collections.Generic;
using System.Text;
using Android.App;
using Android.Content;
using Android.Database;
using Android.Graphics;
using Android.OS;
using Android.Runtime;
using Android.Views;
using Android.Widget;
using com.pelnedex.crm.activities;
using com.pelnedex.crm.domain.correiomensagem;

namespace com.pelnedex.crm.adapters.correiomensagem
{
    public class CorreioMensagemAdapter : BaseAdapter<CorreioMensagem>
    {
        private Activity context;
        public List<CorreioMensagem> items { get; set; }

        public CorreioMensagemAdapter(Activity context, List<CorreioMensagem> list)
        {
            this.context = context;
            this.items = list;
        }

        public override CorreioMensagem this[int position]
        {
            get { return this.items[position]; }
        }

        public override int Count
        {
            get { return this.items.Count; }
        }

        public override long GetItemId(int position)
        {
            return this.items[position].idCorreioMensagem; ;
        }

        public override View GetView(int position, View convertView, ViewGroup parent)
        {
            CorreioMensagem item = this.items[position];
            View view = convertView;
            if (view == null)
            {
                view = context.LayoutInflater.Inflate(Resource.Layout.correiomensagem_viewmodel, null);
            }

            ImageView ivCorreioMensagem = view.FindViewById<ImageView>(Resource.Id.ovIV_CorreioMensagem);
            TextView txtTitulo = view.FindViewById<TextView>(Resource.Id.ovTxt_Titulo);
            TextView txtMensagem = view.FindViewById<TextView>(Resource.Id.ovTxt_Mensagem);
            TextView txtContato = view.FindViewById<TextView>(Resource.Id.ovTxt_Contato);
            TextView txtData = view.FindViewById<TextView>(Resource.Id.ovTxt_Data);

            Spinner ovSp_Status = Start.currentActivity.FindViewById<Spinner>(Resource.Id.ovSp_Status);

            if (ovSp_Status != null)
            {
                if (item.dataHoraLeitura.HasValue || ((TextView)ovSp_Status.SelectedView).Text != Start.currentActivity.Resources.GetString(Resource.String.lblTodas))
                {
                    txtTitulo.SetTypeface(null, TypefaceStyle.Normal);
                    txtContato.SetTypeface(null, TypefaceStyle.Normal);
                    txtData.SetTypeface(null, TypefaceStyle.Normal);

                    ivCorreioMensagem.Alpha = 0.4f;
                }
                else
                {
                    txtTitulo.SetTypeface(null, TypefaceStyle.Bold);
                    txtContato.SetTypeface(null, TypefaceStyle.Bold);
                    txtData.SetTypeface(null, TypefaceStyle.Bold);

                    ivCorreioMensagem.Alpha = 100.4f;
                }
            }

            txtTitulo.Text = item.assunto;
            txtMensagem.Text.TruncateDC(80);
            txtContato.Text = item.usuario_nome;
            txtData.Text = item.dataCadastro.ToString("d");

            return view;
        }
    }
}
