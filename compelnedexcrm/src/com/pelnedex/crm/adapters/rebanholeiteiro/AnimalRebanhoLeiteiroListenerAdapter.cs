using Android.App;
using Android.Content;
using Android.Views;
using Android.Widget;
using com.pelnedex.crm.activities.rebanholeiteiro;
using com.pelnedex.crm.arquitetura.cm.geral;
using com.pelnedex.crm.arquitetura.repository.configuracao;
using com.pelnedex.crm.arquitetura.repository.rebanholeiteiro;
using com.pelnedex.crm.domain.configuracao;
using com.pelnedex.crm.domain.rebanholeiteiro;
using com.pelnedex.crm.utils.componentes;
using CRM.Entidades.entidades;
using Configuracao = com.pelnedex.crm.domain.configuracao.Configuracao;
using System;
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using System.Threading.Tasks;

namespace com.pelnedex.crm.com.pelnedex.crm.adapters.rebanholeiteiro
{
    public class AnimalRebanhoLeiteiroListenerAdapter : ArrayAdapter<AnimalRebanhoLeiteiro>
    {
        private VistoriaRebanhoLeiteiroActivity context;
        private List<AnimalRebanhoLeiteiro> itens { get; set; }
        private RebanhoLeiteiroRepository rebanhoLeiteiroDAO { get { return RebanhoLeiteiroRepository.Instance; } }
        private Configuracao NOMENCLATURA_CATEGORIA = ConfiguracaoRepository.Instance.GetConfiguracao(DCConfiguracao.NOMENCLATURA_CATEGORIA);
        private RebanhoLeiteiro rebanhoLeiteiro;
        private EventListener listener;

        public AnimalRebanhoLeiteiroListenerAdapter(VistoriaRebanhoLeiteiroActivity context, List<AnimalRebanhoLeiteiro> list, EventListener listener) : base(context, Android.Resource.Layout.SimpleListItem1, list)
        {
            this.context = context;
            this.itens = list;
            this.listener = listener;
        }

        public override void AddAll(ICollection collection)
        {
            base.AddAll(collection);
            itens.AddRange(collection.Cast<AnimalRebanhoLeiteiro>());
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
            AnimalRebanhoLeiteiro item = itens[position];
            ViewHolder viewHolder;
            if (convertView == null)
            {
                viewHolder = new ViewHolder();
                convertView = convertView ?? context.LayoutInflater.Inflate(Resource.Layout.layout_item_listview_animal_rebanho_leiteiro, null);
                viewHolder.ovIV_Excluir = convertView.FindViewById<ImageView>(Resource.Id.layout_item_listview_animal_rebanho_leiteiro_ovIV_Excluir);
                viewHolder.ovTXT_ValorCategoriaAnimal = convertView.FindViewById<TextView>(Resource.Id.layout_item_listview_animal_rebanho_leiteiro_ovTXT_ValorCategoriaAnimal);
                viewHolder.ovTXT_CategoriaAnimal = convertView.FindViewById<TextView>(Resource.Id.layout_item_listview_animal_rebanho_leiteiro_ovTXT_CategoriaAnimal);
                viewHolder.ovTXT_ValorDescricao = convertView.FindViewById<TextView>(Resource.Id.layout_item_listview_animal_rebanho_leiteiro_ovTXT_ValorDescricao);
                viewHolder.ovTXT_ValorCodigo = convertView.FindViewById<TextView>(Resource.Id.layout_item_listview_animal_rebanho_leiteiro_ovTXT_ValorCodigo);
                viewHolder.ovTXT_ValorDataNascimento = convertView.FindViewById<TextView>(Resource.Id.layout_item_listview_animal_rebanho_leiteiro_ovTXT_ValorDataNascimento);
                convertView.Tag = viewHolder;
            }
            else
            {
                viewHolder = (ViewHolder)convertView.Tag;
            }

            if (this.NOMENCLATURA_CATEGORIA != null) viewHolder.ovTXT_CategoriaAnimal.Text = NOMENCLATURA_CATEGORIA.valor;
            rebanhoLeiteiro = this.rebanhoLeiteiroDAO.GetPorID(item.IDRebanhoLeiteiro);

            if (rebanhoLeiteiro != null) viewHolder.ovTXT_ValorCategoriaAnimal.Text = rebanhoLeiteiro.Descricao_CategoriaAnimal;
            viewHolder.ovTXT_ValorDescricao.Text = item.Descricao;
            viewHolder.ovTXT_ValorCodigo.Text = item.Codigo.ToString();
            if (item.DataNascimento.HasValue) viewHolder.ovTXT_ValorDataNascimento.Text = item.DataNascimento.Value.ToShortDateString();
            else viewHolder.ovTXT_ValorDataNascimento.Text = "";

            viewHolder.ovIV_Excluir.SetOnClickListener(new ExcluirClickListener(this, context, item, itens, listener));
            return convertView;
        }

        internal class ViewHolder : Java.Lang.Object
        {
            internal TextView ovTXT_ValorCategoriaAnimal;
            internal TextView ovTXT_CategoriaAnimal;
            internal TextView ovTXT_ValorDescricao;
            internal TextView ovTXT_ValorCodigo;
            internal TextView ovTXT_ValorDataNascimento;
            internal ImageView ovIV_Excluir;
        }

        public interface EventListener
        {
            Task onEvent(int data);
        }

        private class ExcluirClickListener : Java.Lang.Object, View.IOnClickListener
        {
            private AnimalRebanhoLeiteiroListenerAdapter adapter;
            private AnimalRebanhoLeiteiro item;
            private VistoriaRebanhoLeiteiroActivity context;
            private List<AnimalRebanhoLeiteiro> itens;
            private AnimalRebanhoLeiteiroListenerAdapter.EventListener listener;
            private AnimalRebanhoLeiteiroRepository animalRebanhoLeiteiroDAO { get { return AnimalRebanhoLeiteiroRepository.Instance; } }


            public ExcluirClickListener(AnimalRebanhoLeiteiroListenerAdapter adapter, VistoriaRebanhoLeiteiroActivity context, AnimalRebanhoLeiteiro item, List<AnimalRebanhoLeiteiro> itens, AnimalRebanhoLeiteiroListenerAdapter.EventListener listener)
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
                        animalRebanhoLeiteiroDAO.Excluir(this.item.IDAnimalRebanhoLeiteiro);
                        DCUtils.MostraMensagem("Registro excluído com sucesso!", DCMessagePosition.TOP);
                        await listener.onEvent(3);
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
