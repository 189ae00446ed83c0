/*
 * Binds a list of Obra records to ListView rows, each built from the adapterobra layout. GetView
 * creates a ViewHolder the first time a row view is inflated, stores it in the view's Tag, and
 * reuses it when Android hands back a recycled view, so child lookups by id happen once per view.
 * Every bind rewrites all labels and values from the item at that position, so a recycled row
 * never keeps text from another record. Count and GetView read the private itens list rather than
 * the base adapter's storage, which is why AddAll has to update both.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using Android.App;
using Android.Content;
using Android.Views;
using Android.Widget;
using com.pelnedex.crm.arquitetura.cm.geral;
using com.pelnedex.crm.arquitetura.regras.obra;
using com.pelnedex.crm.domain.obra;

namespace com.pelnedex.crm.adapters.obra
{
    public class ObraAdapter : ArrayAdapter<Obra>
    {
        /// <summary>
        /// Activity whose LayoutInflater builds the row views.
        /// </summary>
        Activity context;
        /// <summary>
        /// The same list instance given to the constructor, so a caller holding that list also sees
        /// items added through AddAll.
        /// </summary>
        private List<Obra> itens { get; set; }
        /// <summary>
        /// Resolved once when the adapter is created, by asking MobileContext with the
        /// nomenclaturaProdutor_padrao resource string; a later change is only seen by a new
        /// adapter.
        /// </summary>
        String nomenclaturaParceiro = MobileContext.Instance.getNomenclaturaProdutor(Application.Context.Resources.GetString(Resource.String.nomenclaturaProdutor_padrao));

        public override void AddAll(System.Collections.ICollection collection)
        {
            // Adds to the base adapter and then to itens, because Count and GetView read only
            // itens and would not see the new items otherwise; Cast throws if the collection holds
            // anything that is not an Obra.
            base.AddAll(collection);
            itens.AddRange(collection.Cast<Obra>());
        }

        /// <summary>
        /// The base adapter receives the SimpleListItem1 layout, but GetView inflates its own
        /// layout and never uses that one.
        /// </summary>
        public ObraAdapter(Activity context, List<Obra> list) : base(context, Android.Resource.Layout.SimpleListItem1, list)
        {
            this.context = context;
            itens = list;
        }

        public override int Count
        {
            get { return itens.Count(); }
        }
        public override long GetItemId(int position)
        {
            // The row position serves as the id, so an item's id changes when items before it are
            // inserted or removed.
            return position;
        }

        /// <summary>
        /// Holds a row's child views so FindViewById runs only at inflation; it extends
        /// Java.Lang.Object because it is stored in View.Tag.
        /// </summary>
        public class ViewHolder : Java.Lang.Object
        {
            internal ImageView Obra_ovIV_CoordernadaColetada;
            internal TextView ovTXT_Descricao;
            internal TextView ovTXT_Parceiro;
            internal TextView ovTXT_DataInicio;
            internal TextView ovTXT_ValorContrato;
            internal TextView ovTXT_DataTermino;
            internal TextView ovTXT_UsuarioCriacao;
            internal TextView ovTXT_TIPO_DE_OBRA;

            internal TextView ovTXT_ValorParceiro;
            internal TextView ovTXT_ValorDataInicio;
            internal TextView ovTXT_ValorValorContrato;
            internal TextView ovTXT_ValorDataTermino;
            internal TextView ovTXT_ValorUsuarioCriacao;
            internal TextView ovTXT_Valor_TIPO_DE_OBRA;

        }
        public override View GetView(int position, View convertView, ViewGroup parent)
        {
            var item = itens[position];
            ViewHolder viewHolder;
            // A null convertView means no recycled view is available, so the layout is inflated
            // and its children are looked up once.
            if (convertView == null)
            {
                viewHolder = new ViewHolder();
                convertView = context.LayoutInflater.Inflate(Resource.Layout.adapterobra, null);
                viewHolder.ovTXT_Descricao = convertView.FindViewById<TextView>(Resource.Id.Obra_ovTXT_Descricao);
                viewHolder.ovTXT_Parceiro = convertView.FindViewById<TextView>(Resource.Id.Obra_ovTXT_Parceiro);
                viewHolder.ovTXT_DataInicio = convertView.FindViewById<TextView>(Resource.Id.Obra_ovTXT_DataInicio);
                viewHolder.Obra_ovIV_CoordernadaColetada = convertView.FindViewById<ImageView>(Resource.Id.Obra_ovIV_CoordernadaColetada);
                viewHolder.ovTXT_ValorContrato = convertView.FindViewById<TextView>(Resource.Id.Obra_ovTXT_ValorContrato);
                viewHolder.ovTXT_DataTermino = convertView.FindViewById<TextView>(Resource.Id.Obra_ovTXT_DataTermino);
                viewHolder.ovTXT_UsuarioCriacao = convertView.FindViewById<TextView>(Resource.Id.Obra_ovTXT_UsuarioCriacao);
                viewHolder.ovTXT_TIPO_DE_OBRA = convertView.FindViewById<TextView>(Resource.Id.Obra_ovTXT_TipoObra);

                viewHolder.ovTXT_ValorParceiro = convertView.FindViewById<TextView>(Resource.Id.Obra_ovTXT_ValorParceiro);
                viewHolder.ovTXT_ValorDataInicio = convertView.FindViewById<TextView>(Resource.Id.Obra_ovTXT_ValorDataInicio);
                viewHolder.ovTXT_ValorValorContrato = convertView.FindViewById<TextView>(Resource.Id.Obra_ovTXT_ValorValorContrato);
                viewHolder.ovTXT_ValorDataTermino = convertView.FindViewById<TextView>(Resource.Id.Obra_ovTXT_ValorDataTermino);
                viewHolder.ovTXT_ValorUsuarioCriacao = convertView.FindViewById<TextView>(Resource.Id.Obra_ovTXT_ValorUsuarioCriacao);
                viewHolder.ovTXT_Valor_TIPO_DE_OBRA = convertView.FindViewById<TextView>(Resource.Id.Obra_ovTXT_ValorTipoObra);

                convertView.Tag = viewHolder;
            }
            else
            {
                // Every view this adapter hands out passed through the inflate branch, so a
                // recycled view always carries a holder in its Tag.
                viewHolder = (ViewHolder)convertView.Tag;
            }
            viewHolder.ovTXT_Descricao.Text = item.descricao;
            // Caption rows show the label text followed by a colon; only the type-of-work caption
            // below has no colon.
            viewHolder.ovTXT_Parceiro.Text = nomenclaturaParceiro + ":";
            viewHolder.ovTXT_DataInicio.Text = Application.Context.Resources.GetString(Resource.String.obras_dataDeInicio) + ":";
            viewHolder.ovTXT_ValorContrato.Text = Application.Context.Resources.GetString(Resource.String.obras_valorDoContrato) + ":";
            viewHolder.ovTXT_DataTermino.Text = Application.Context.Resources.GetString(Resource.String.obras_dataTermino) + ":";
            viewHolder.ovTXT_UsuarioCriacao.Text = Application.Context.Resources.GetString(Resource.String.obras_respondeavel) + ":";
            // Falls back to an empty string if the resource lookup yields null.
            viewHolder.ovTXT_TIPO_DE_OBRA.Text = Application.Context.Resources.GetString(Resource.String.obras_tipodeobra) ?? "";

            viewHolder.ovTXT_ValorParceiro.Text = item.parceiro;
            viewHolder.ovTXT_ValorDataInicio.Text = item.dataInicio.ToShortDateString();
            // A null contract value leaves the field empty; otherwise it is formatted as currency,
            // using RegraObra.configMonetario as the format provider.
            viewHolder.ovTXT_ValorValorContrato.Text = item.valorContrato == null ? string.Empty : String.Format(RegraObra.configMonetario, "{0:C}", item.valorContrato);
            // A null end date makes the null-conditional yield null, which clears the text left by
            // a recycled row.
            viewHolder.ovTXT_ValorDataTermino.Text = item.dataTermino?.ToShortDateString();
            viewHolder.ovTXT_ValorUsuarioCriacao.Text = item.NomeUsuario;
            viewHolder.ovTXT_Valor_TIPO_DE_OBRA.Text = item.tipoDeObra;
            // Posted so it runs after layout, when the partner value's LineCount reflects its
            // wrapped text; the contract value view is then given that same number of lines.
            viewHolder.ovTXT_ValorParceiro.Post(() => viewHolder.ovTXT_ValorValorContrato.SetLines(viewHolder.ovTXT_ValorParceiro.LineCount));

            // wtf_navigation is shown when latitude is null or empty and wtf_tag_faces otherwise;
            // both branches set the image because the ImageView may be recycled.
            if (item.latitude.IsNullOrEmpty())
                viewHolder.Obra_ovIV_CoordernadaColetada.SetImageResource(Resource.Drawable.wtf_navigation);
            else
                viewHolder.Obra_ovIV_CoordernadaColetada.SetImageResource(Resource.Drawable.wtf_tag_faces);

            return convertView;
        }
    }
}
