using Android.App;
using Android.Graphics;
using Android.Views;
using Android.Widget;
using com.pelnedex.crm.arquitetura.repository.segmentacao2;
using com.pelnedex.crm.domain.parceiro;
using CRM.DAO;
using CRM.Regras.regras;
using Newtonsoft.Json;
using System;
using System.Collections.Generic;
using System.Linq;

namespace com.pelnedex.crm.adapters.parceiro
{
    class ParceiroAdapter : ArrayAdapter<Parceiro>
    {
        private bool MostrarComportamento;
        private Segmentacao2Repository Segmentacao2DAO = Segmentacao2Repository.Instance;

        private Activity context;
        public List<Parceiro> items { get; set; }

        public ParceiroAdapter(Activity context, List<Parceiro> list) :
            base(context, Android.Resource.Layout.SimpleListItem1, list)
        {
            this.context = context;
            items = list;
            MostrarComportamento = Segmentacao2DAO.MostrarComportamento(Contexto.Instance.IDUsuario);
        }
        public override void AddAll(System.Collections.ICollection collection)
        {
            base.AddAll(collection);
            items.AddRange(collection.Cast<Parceiro>());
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
            var item = items[position];

            View view = convertView;
            if (view == null)
                view = context.LayoutInflater.Inflate(Resource.Layout.fragment_parceiro_main_listcustom, null);
            if (item.chaveErp != null)
                view.FindViewById<ImageView>(Resource.Id.inContent_Content_ImageIcon).SetImageResource(Resource.Drawable.ic_user_identified);
            else
                view.FindViewById<ImageView>(Resource.Id.inContent_Content_ImageIcon).SetImageResource(Resource.Drawable.icons_person);
            view.FindViewById<TextView>(Resource.Id.txtParceiroDet).Text = item.nome;
            view.FindViewById<TextView>(Resource.Id.txtParceiroMatricula).Text = item.matricula;
            view.FindViewById<TextView>(Resource.Id.txtParceiroCidade).Text = item.localNome;
            view.FindViewById<TextView>(Resource.Id.txtParceiroSegmento).Text = item.Segmento;
            view.FindViewById<TextView>(Resource.Id.txtParceiroEmail).Text = item.email;
            view.FindViewById<TextView>(Resource.Id.txtParceiroTipo).Text = PopulaComportamentoCompra(item.idParceiro);
            var color = GetColor(item.idParceiro);
            if (color != null)
                view.FindViewById<TextView>(Resource.Id.txtParceiroCor).SetBackgroundColor(Color.Rgb(color[0], color[1], color[2]));

            view.FindViewById<TextView>(Resource.Id.txtParceiroCidade).Visibility = string.IsNullOrEmpty(item.localNome) ? ViewStates.Gone : ViewStates.Visible;
            view.FindViewById<TextView>(Resource.Id.txtParceiroEmail).Visibility = string.IsNullOrEmpty(item.email) ? ViewStates.Gone : ViewStates.Visible;

            if (!MostrarComportamento)
            {
                view.FindViewById<TextView>(Resource.Id.txtParceiroTipo).Visibility = ViewStates.Gone;
                view.FindViewById<TextView>(Resource.Id.txtParceiroCor).Visibility = ViewStates.Gone;
            }
            return view;
        }
        private int[] GetColor(long id)
        {
            try
            {
                var segmentacao2 = Segmentacao2DAO.GetPorIDParceiro(id);
                if (segmentacao2 != null)
                {
                    segmentacao2.Cor = segmentacao2.Cor.Replace("#", "");
                    int r = int.Parse(segmentacao2.Cor.Substring(0, 2), System.Globalization.NumberStyles.HexNumber);
                    int g = int.Parse(segmentacao2.Cor.Substring(2, 2), System.Globalization.NumberStyles.HexNumber);
                    int b = int.Parse(segmentacao2.Cor.Substring(4, 2), System.Globalization.NumberStyles.HexNumber);
                    return new[] { r, g, b };
                }
                else
                {
                    return new[] { 255, 255, 255 };
                }

            }
            catch (Exception)
            {
                return new[] { 255, 255, 255 };
            }



        }
        private string PopulaComportamentoCompra(long id)
        {
            try
            {
                var segmentacao2 = Segmentacao2DAO.GetPorIDParceiro(id);
                if (segmentacao2 != null)
                {
                    return segmentacao2.Segmento;
                }
                else
                {
                    return null;
                }

            }
            catch (Exception)
            {
                return "";
            }


        }
    }
}
