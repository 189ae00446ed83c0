using System;
using System.Collections.Generic;
using System.Linq;
using Android.App;
using Android.Content;
using Android.Graphics.Drawables;
using Android.Views;
using Android.Widget;
using com.pelnedex.crm.domain.vistoria;
using com.pelnedex.crm.arquitetura.cm.geral;
using com.pelnedex.crm.domain.ocorrenciavistoriaimagem;
using com.pelnedex.crm.arquitetura.regras.vistoria;
using com.pelnedex.crm.utils;

namespace com.pelnedex.crm.adapters.vistoria
{
    [Obsolete]
    public class VistoriaAdapter : ArrayAdapter<Vistoria>
    {
        Activity context;

        List<Vistoria> items { get; set; }
        private static string unidadeMedididaArea => MobileContext.Instance.getUnidadeMedidaAreaConfig();

        public VistoriaAdapter(Activity context, List<Vistoria> list) :
            base(context, Android.Resource.Layout.SimpleSpinnerItem, list)
        {
            this.context = context;
            this.items = list;

        }

        public override void AddAll(System.Collections.ICollection collection)
        {
            base.AddAll(collection);
            this.items.AddRange(collection.Cast<Vistoria>());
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
            convertView = convertView ?? context.LayoutInflater.Inflate(Resource.Layout.vistoriaItemListView, null);

            TextView vItemSafra = convertView.FindViewById<TextView>(Resource.Id.vistoriaItemSafra);
            TextView vItemArea = convertView.FindViewById<TextView>(Resource.Id.vistoriaItemArea);
            TextView vItemPropriedade = convertView.FindViewById<TextView>(Resource.Id.vistoriaItemPropriedade);
            TextView vLabelData = convertView.FindViewById<TextView>(Resource.Id.vistoriaItemLabelData);
            TextView vUnidadeMedida = convertView.FindViewById<TextView>(Resource.Id.vistoriaItemUnidadeMedida);
            TextView vItemData = convertView.FindViewById<TextView>(Resource.Id.vistoriaItemData);

            vLabelData.Text = vLabelData.Text.Replace(": ", "") + ": ";

            vItemSafra.Text = item.safra;
            vItemArea.Text = item.area.ToMetros(false, false);
            vItemPropriedade.Text = item.propriedade;
            vItemData.Text = item.dataCadastro?.ToShortDateString();
            vUnidadeMedida.Text = $"{Android.App.Application.Context.GetString(Resource.String.area)} ({unidadeMedididaArea}): ";

            return convertView;
        }
    }

    public class VistoriaImagemAdapter : BaseAdapter<OcorrenciaVistoriaImagem>
    {
        Activity context;

        List<OcorrenciaVistoriaImagem> items { get; set; }

        public VistoriaImagemAdapter(Activity context, List<OcorrenciaVistoriaImagem> list)
        {
            this.context = context;
            this.items = list;
        }

        public override int Count => items.Count;

        public override long GetItemId(int position) => position;

        public override OcorrenciaVistoriaImagem this[int position] => items[position];

        public override View GetView(int position, View convertView, ViewGroup parent)
        {
            var item = this[position];

            convertView = convertView ?? context.LayoutInflater.Inflate(Resource.Layout.vistoriaImagemItemListView, null);

            ImageView vImageView = convertView.FindViewById<ImageView>(Resource.Id.vistoriaImagemLocalItemImagemView);

            var img = item.imagem;

            if (img != null)
                vImageView.SetImageBitmap(DroidUtils.LoadAndResizeBitmap(img, 90, 120)); //Para visão do usuário, ideal para teste em smartphones.
            else vImageView.SetImageResource(Resource.Drawable.icon_semfoto);

            return convertView;
        }

        public override void NotifyDataSetChanged()
        {
            base.NotifyDataSetChanged();
        }

        public void SetOrdem(int index, int ordem)
        {
            //Muda a ordem do item desejado.
            items[index].ordem = ordem;

            //Verifica se não é novo, para ser atualizado do banco.
            if (!items[index].novo)
                items[index].alteradoOrdem = true;

            int indiceInicial = index > ordem ? ordem : (index + 1);
            int indiceFinal = index < ordem ? ordem : (index - 1);
            ordem = index > ordem ? ordem + 1 : index;

            for (int i = indiceInicial; i <= indiceFinal; i++)
                if (items[i].ordem == ordem)
                    ordem++;
                else
                {
                    items[i].ordem = ordem++;

                    if (!items[i].novo)
                        items[i].alteradoOrdem = true;
                }

            items = items.OrderBy(o => o.ordem).ToList();

            SalvaOrdens();
        }

        private void SalvaOrdens()
        {
            var vistoriImagenManter = RegraVistoriaImagem.GetListVistoriaImagem(items.FirstOrDefault().idVistoria);

            foreach (var item in items)
            {
                var vistoriImagenItem = vistoriImagenManter.Where(w => w.idVistoriaImagem == item.idVistoriaImagem).FirstOrDefault();

                vistoriImagenItem.ordem = item.ordem;
                vistoriImagenItem.alteradoOrdem = item.alteradoOrdem;
            }
        }
    }
}
