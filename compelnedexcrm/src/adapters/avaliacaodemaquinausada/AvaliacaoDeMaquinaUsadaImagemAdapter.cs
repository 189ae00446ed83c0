/*
 * Shows the images attached to a used-machine evaluation, one row per image with its description
 * and the description of its document category. The adapter keeps a reference to the list passed
 * in. Count and GetView read that list, and AddAll appends to both it and the base ArrayAdapter
 * storage. Rows reuse inflated views through a ViewHolder stored in the view's Tag.
 */
using Android.App;
using Android.Content;
using Android.Graphics.Drawables;
using Android.Graphics;
using Android.Views;
using Android.Widget;
using CRM.Entidades.entidades;
using com.pelnedex.crm.activities.avaliacaodemaquinausada;
using com.pelnedex.crm.utils;
using System;
using System.Collections.Generic;
using System.Linq;
using com.pelnedex.crm.utils.componentes;
using CRM.Regras.regras;

namespace com.pelnedex.crm.adapters.avaliacaodemaquinausada
{
    public class AvaliacaoDeMaquinaUsadaImagemAdapter : ArrayAdapter<AvaliacaoTecnicaImagemAplicada>
    {
        AvaliacaoDeMaquinaUsadaConsultaImagemActivity context;

        /// <summary>
        /// This is the same list instance the caller passed, so items the caller adds to it show up
        /// in Count and GetView on the next redraw.
        /// </summary>
        private List<AvaliacaoTecnicaImagemAplicada> itens { get; set; }

        public AvaliacaoDeMaquinaUsadaImagemAdapter(AvaliacaoDeMaquinaUsadaConsultaImagemActivity context, List<AvaliacaoTecnicaImagemAplicada> list) : base(context, Resource.Layout.support_simple_spinner_dropdown_item, list)
        {
            this.context = context;
            this.itens = list;
        }
        public override void AddAll(System.Collections.ICollection collection)
        {
            base.AddAll(collection);

            this.itens.AddRange(collection.Cast<AvaliacaoTecnicaImagemAplicada>());
        }

        public override int Count
        {
            get { return this.itens.Count; }
        }

        /// <summary>
        /// The id is the position, so a row's id changes when items before it are inserted or
        /// removed.
        /// </summary>
        public override long GetItemId(int position)
        {
            return position;
        }

        public override View GetView(int position, View convertView, ViewGroup parent)
        {
            var item = itens[position];
            ViewHolder holder;

            if (convertView == null)
            {
                holder = new ViewHolder();
                // The row is inflated with a null parent, and the holder is built only here, once
                // per new view; recycled views go through the Tag branch below.
                convertView = context.LayoutInflater.Inflate(Resource.Layout.avaliacoestecnicasimagemlistitem, null);

                holder.ovTXT_Descricao = convertView.FindViewById<TextView>(Resource.Id.ovTXT_Descricao);
                holder.ovTXT_CategoriaDocumento = convertView.FindViewById<TextView>(Resource.Id.ovTXT_CategoriaDocumento);

                holder.ovTXT_ValorDescricao = convertView.FindViewById<TextView>(Resource.Id.ovTXT_ValorDescricao);
                holder.ovTXT_ValorCategoriaDocumento = convertView.FindViewById<TextView>(Resource.Id.ovTXT_ValorCategoriaDocumento);

                convertView.Tag = holder;
            }
            else
            {
                holder = (ViewHolder)convertView.Tag;
            }

            // Only the value views are filled on each bind; the label views looked up above keep
            // their layout text.
            holder.ovTXT_ValorDescricao.Text = item.Descricao;
            // The category text comes from a lookup by IDCategoriaDocumentos through a new
            // CategoriaDocumentosBO on every bind, so each row brought into view repeats the
            // lookup.
            holder.ovTXT_ValorCategoriaDocumento.Text = new CategoriaDocumentosBO().Get(item.IDCategoriaDocumentos).Descricao;

            return convertView;
        }

        internal class ViewHolder : Java.Lang.Object
        {
            internal TextView ovTXT_Descricao;
            internal TextView ovTXT_CategoriaDocumento;
            internal TextView ovTXT_ValorDescricao;
            internal TextView ovTXT_ValorCategoriaDocumento;
        }
    }
}
