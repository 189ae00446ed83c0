using Android.App;
using Android.Content;
using Android.Views;
using Android.Widget;
using com.pelnedex.crm.activities.rebanholeiteiro;
using com.pelnedex.crm.arquitetura.cm.geral;
using com.pelnedex.crm.arquitetura.repository.rebanholeiteiro;
using com.pelnedex.crm.domain.rebanholeiteiro;
using com.pelnedex.crm.utils.componentes;
using CRM.Entidades.entidades;
using System;
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using System.Threading.Tasks;

namespace com.pelnedex.crm.com.pelnedex.crm.adapters.rebanholeiteiro
{
    public class DietaAnimalRebanhoLeiteiroListenerAdapter : ArrayAdapter<DietaRebanhoLeiteiro>
    {
        private AnimalRebanhoLeiteiroActivity context;
        private List<DietaRebanhoLeiteiro> itens { get; set; }
        private EventListener listener;

        public DietaAnimalRebanhoLeiteiroListenerAdapter(AnimalRebanhoLeiteiroActivity context, List<DietaRebanhoLeiteiro> list, EventListener listener) : base(context, Android.Resource.Layout.SimpleListItem1, list)
        {
            this.context = context;
            this.itens = list;
            this.listener = listener;
        }

        public override void AddAll(ICollection collection)
        {
            base.AddAll(collection);
            itens.AddRange(collection.Cast<DietaRebanhoLeiteiro>());
        }

        public override int Count
        {
            get { return itens.Count; }
        }

        public override long GetItemId(int position)
        {
            return position;
        }

        public override View GetView(int position, View convertView, ViewGroup parent)
        {
            DietaRebanhoLeiteiro item = itens[position];
            ViewHolder viewHolder;
            if (convertView == null)
            {
                viewHolder = new ViewHolder();
                convertView = convertView ?? context.LayoutInflater.Inflate(Resource.Layout.layout_item_listview_dieta_animal_rebanho_leiteiro, null);
                viewHolder.ovIV_Excluir = convertView.FindViewById<ImageView>(Resource.Id.layout_item_listview_dieta_animal_rebanho_leiteiro_ovIV_Excluir);
                viewHolder.ovTXT_ValorCategoriaAnimal = convertView.FindViewById<TextView>(Resource.Id.layout_item_listview_dieta_animal_rebanho_leiteiro_ovTXT_ValorCategoriaAnimal);
                viewHolder.ovTXT_ValorAno = convertView.FindViewById<TextView>(Resource.Id.layout_item_listview_dieta_animal_rebanho_leiteiro_ovTXT_ValorAno);
                convertView.Tag = viewHolder;
            }
            else
            {
                viewHolder = (ViewHolder)convertView.Tag;
            }

            viewHolder.ovTXT_ValorCategoriaAnimal.Text = item.Descricao;
            viewHolder.ovTXT_ValorAno.Text = item.Ano.ToString();

            viewHolder.ovIV_Excluir.SetOnClickListener(new ExcluirClickListener(this, context, item, itens, listener));
            return convertView;
        }

        internal class ViewHolder : Java.Lang.Object
        {
            internal TextView ovTXT_ValorCategoriaAnimal;
            internal TextView ovTXT_ValorAno;
            internal ImageView ovIV_Excluir;
        }

        public interface EventListener
        {
            Task onEvent(int data);
        }

        private class ExcluirClickListener : Java.Lang.Object, View.IOnClickListener
        {
            private DietaAnimalRebanhoLeiteiroListenerAdapter adapter;
            private DietaRebanhoLeiteiro item;
            private AnimalRebanhoLeiteiroActivity context;
            private List<DietaRebanhoLeiteiro> itens;
            private DietaAnimalRebanhoLeiteiroListenerAdapter.EventListener listener;
            private DietaRebanhoLeiteiroRepository dietaRebanhoLeiteiroRepository { get { return DietaRebanhoLeiteiroRepository.Instance; } }


            public ExcluirClickListener(DietaAnimalRebanhoLeiteiroListenerAdapter adapter, AnimalRebanhoLeiteiroActivity context, DietaRebanhoLeiteiro item, List<DietaRebanhoLeiteiro> itens, DietaAnimalRebanhoLeiteiroListenerAdapter.EventListener listener)
            {
                this.adapter = adapter;
                this.context = context;
                this.item = item;
                this.itens = itens;
                this.listener = listener;
            }

            public void OnClick(View v)
            {
                context.abreConfirmacao(Resource.String.atencao, Resource.String.sistema_perguntaexclusao, async (s1, e1) =>
                {
                    TransparentProgressDialog tpd = new TransparentProgressDialog(this.context, Resource.Drawable.loadingg);
                    tpd.Show();

                    try
                    {
                        dietaRebanhoLeiteiroRepository.Excluir(this.item.IDDietaRebanhoLeiteiro);
                        DCUtils.MostraMensagem("Registro excluído com sucesso!", DCMessagePosition.TOP);
                        await listener.onEvent(0);
                    }
                    catch (System.Exception ex_)
                    {
                        DCUtils.MostraMensagem(ex_.Message, DCMessagePosition.TOP);
                    }
                    finally
                    {
                        tpd.Dismiss();
                    }
                },
                (s1, e1) =>
                {
                }, false, false);
            }
        }
    }
}
