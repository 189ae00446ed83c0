/*
 * Lists the field demonstration evaluations available for consultation; each row shows code,
 * partner, creating user, property, status, area, season and the date of the last update. Rows
 * reuse views through a ViewHolder in the Tag, while the row background is rebuilt on each bind as
 * a white rounded rectangle. Count and GetView read the caller's list, which AddAll extends
 * alongside the base storage.
 */
using Android.App;
using Android.Content;
using Android.Graphics.Drawables;
using Android.Graphics;
using Android.Views;
using Android.Widget;
using CRM.Entidades.container;
using com.pelnedex.crm.activities.campodemonstrativo;
using com.pelnedex.crm.utils;
using System;
using System.Collections.Generic;
using System.Linq;
using com.pelnedex.crm.utils.componentes;

namespace com.pelnedex.crm.adapters.campodemonstrativo
{
    class ConsultaCampoDemonstrativoAvaliacoesAdapter : ArrayAdapter<ContainerListaResponderAvaliacaoCampoDemonstrativo>
    {
        ConsultaCampoDemonstrativoAvaliacoesActivity context;

        private List<ContainerListaResponderAvaliacaoCampoDemonstrativo> itens { get; set; }

        public ConsultaCampoDemonstrativoAvaliacoesAdapter(ConsultaCampoDemonstrativoAvaliacoesActivity context, List<ContainerListaResponderAvaliacaoCampoDemonstrativo> list) : base(context, Resource.Layout.support_simple_spinner_dropdown_item, list)
        {
            this.context = context;
            this.itens = list;
        }
        public override void AddAll(System.Collections.ICollection collection)
        {
            base.AddAll(collection);

            this.itens.AddRange(collection.Cast<ContainerListaResponderAvaliacaoCampoDemonstrativo>());
        }

        public override int Count
        {
            get { return this.itens.Count; }
        }

        public override long GetItemId(int position)
        {
            // The id is the position, not the evaluation code shown in the row.
            return position;
        }

        public override View GetView(int position, View convertView, ViewGroup parent)
        {
            var item = itens[position];
            ViewHolder holder;

            if (convertView == null)
            {
                holder = new ViewHolder();
                // The eight text views are found once, when the view is first inflated, and reused
                // through the holder afterwards.
                convertView = LayoutInflater.From(context).Inflate(Resource.Layout.campodemonstrativoavaliacoesresultlistitem, null);

                holder.ovTXT_Codigo = convertView.FindViewById<TextView>(Resource.Id.ovTXT_Codigo);
                holder.ovTXT_Parceiro = convertView.FindViewById<TextView>(Resource.Id.ovTXT_Parceiro);
                holder.ovTXT_UsuarioCriador = convertView.FindViewById<TextView>(Resource.Id.ovTXT_UsuarioCriador);
                holder.ovTXT_Propriedade = convertView.FindViewById<TextView>(Resource.Id.ovTXT_Propriedade);
                holder.ovTXT_Status = convertView.FindViewById<TextView>(Resource.Id.ovTXT_Status);
                holder.ovTXT_Area = convertView.FindViewById<TextView>(Resource.Id.ovTXT_Area);
                holder.ovTXT_Safra = convertView.FindViewById<TextView>(Resource.Id.ovTXT_Safra);
                holder.ovTXT_UltimaAtualizacao = convertView.FindViewById<TextView>(Resource.Id.ovTXT_UltimaAtualizacao);
            
                convertView.Tag = holder;
            }
            else
            {
                holder = (ViewHolder)convertView.Tag;
            }

            // The TableRow is looked up on every bind instead of being kept in the holder, and
            // each row shown gets a new GradientDrawable.
            TableRow tableRow = convertView.FindViewById<TableRow>(Resource.Id.ovTableRow_ListItem);
            GradientDrawable drawable = new GradientDrawable();
            drawable.SetShape(ShapeType.Rectangle);
            // The radius of 8 is passed through DroidUtils.ToPixels before SetCornerRadius, which
            // takes pixels.
            drawable.SetCornerRadius(DroidUtils.ToPixels(8));
            drawable.SetColor(Android.Graphics.Color.White);

            tableRow.SetBackgroundDrawable(drawable);

            // The code and the area below are shown with plain ToString, with no fixed format.
            holder.ovTXT_Codigo.Text = item.CampoDemonstrativoCodigo.ToString();
            holder.ovTXT_Parceiro.Text = item.ParceiroNome;
            holder.ovTXT_UsuarioCriador.Text = item.UsuarioNome;
            holder.ovTXT_Propriedade.Text = item.PropriedadeDescricao;
            holder.ovTXT_Status.Text = item.SituacaoDescricao;
            holder.ovTXT_Area.Text = item.AreaTotalPropriedade.ToString();
            holder.ovTXT_Safra.Text = item.SafraDescricao;
            // When DataHoraAtualizacao is null, the null-conditional yields null and the view
            // shows no text. Otherwise only the short date part is shown, without the time.
            holder.ovTXT_UltimaAtualizacao.Text = item.DataHoraAtualizacao?.ToShortDateString();

            return convertView;
        }

        internal class ViewHolder : Java.Lang.Object
        {
            internal TextView ovTXT_Codigo;
            internal TextView ovTXT_Parceiro;
            internal TextView ovTXT_UsuarioCriador;
            internal TextView ovTXT_Propriedade;
            internal TextView ovTXT_Status;
            internal TextView ovTXT_Area;
            internal TextView ovTXT_Safra;
            internal TextView ovTXT_UltimaAtualizacao;
        }
    }
}
