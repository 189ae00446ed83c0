using Android.App;
using Android.Content;
using Android.Media;
using Android.OS;
using Android.Runtime;
using Android.Support.V7.Widget;
using Android.Util;
using Android.Views;
using Android.Webkit;
using Android.Widget;
using com.pelnedex.crm.arquitetura.cm.geral;
using com.pelnedex.crm.arquitetura.repository.configuracao;
using com.pelnedex.crm.arquitetura.regras.rebanholeiteiro;
using com.pelnedex.crm.arquitetura.repository.rebanholeiteiro;
using com.pelnedex.crm.domain.rebanholeiteiro;
using com.pelnedex.crm.utils.componentes;
using CRM.Entidades.entidades;
using CRM.Entidades.enums;
using CRM.Regras.regras;
using System;
using System.Collections.Generic;
using System.Linq;
using System.Threading.Tasks;
using System.Timers;

namespace com.pelnedex.crm.adapters.rebanholeiteiro
{
    public class RebanhoLeiteiroListenerAdapter : ArrayAdapter<RebanhoLeiteiro>
    {
        private global::com.pelnedex.crm.activities.rebanholeiteiro.VistoriaRebanhoLeiteiroActivity context;
        private List<global::com.pelnedex.crm.domain.rebanholeiteiro.RebanhoLeiteiro> itens { get; set; }
        private global::com.pelnedex.crm.domain.configuracao.Configuracao NOMENCLATURA_RACA = ConfiguracaoRepository.Instance.GetConfiguracao(DCConfiguracao.NOMENCLATURA_RACA);
        private global::com.pelnedex.crm.domain.configuracao.Configuracao NOMENCLATURA_CATEGORIA = ConfiguracaoRepository.Instance.GetConfiguracao(DCConfiguracao.NOMENCLATURA_CATEGORIA);
        private EventListener listener;

        
        public RebanhoLeiteiroListenerAdapter(global::com.pelnedex.crm.activities.rebanholeiteiro.VistoriaRebanhoLeiteiroActivity context, List<global::com.pelnedex.crm.domain.rebanholeiteiro.RebanhoLeiteiro> list, EventListener listener) : base(context, Android.Resource.Layout.SimpleListItem1, list)
        {
            this.context = context;
            this.itens = list;
            this.listener = listener;
        }

        public interface EventListener
        {
            Task onEvent(int data);
        }
        public override void AddAll(System.Collections.ICollection collection)
        {
            base.AddAll(collection);
            this.itens.AddRange(collection.Cast<RebanhoLeiteiro>().ToList());
        }
        public override int Count
        {
            get
            {
                return this.itens.Count;
            }
        }

        public override long GetItemId(int position)
        {
            return position;
        }

        public override View GetView(int position, View convertView, ViewGroup parent)
        {
            RebanhoLeiteiro item = this.itens[position];
            ViewHolder holder = new ViewHolder();


            if (convertView == null)
            {
                convertView = convertView ?? context.LayoutInflater.Inflate(Resource.Layout.rebanholeiteiro_listitem, null);
                holder.ovTXT_Raca = convertView.FindViewById<TextView>(Resource.Id.ovTXT_Raca);


                holder.ovTXT_CategoriaAnimal = convertView.FindViewById<TextView>(Resource.Id.ovTXT_CategoriaAnimal);

                holder.ovIV_Excluir = convertView.FindViewById<ImageView>(Resource.Id.ovIV_Excluir);

                holder.ovTXT_ValorDataLevantamento = convertView.FindViewById<TextView>(Resource.Id.ovTXT_ValorDataLevantamento);
                holder.ovTXT_ValorRaca = convertView.FindViewById<TextView>(Resource.Id.ovTXT_ValorRaca);
                holder.ovTXT_ValorNumeroAnimais = convertView.FindViewById<TextView>(Resource.Id.ovTXT_ValorNumeroAnimais);
                holder.ovTXT_ValorCategoriaAnimal = convertView.FindViewById<TextView>(Resource.Id.ovTXT_ValorCategoriaAnimal);
                holder.ovTXT_ValorAreaAlocacaoRebanho = convertView.FindViewById<TextView>(Resource.Id.ovTXT_ValorAreaAlocacaoRebanho);

                convertView.Tag = holder;
            }
            else
            {
                holder = (ViewHolder)convertView.Tag;
            }

            if (item.DataLevantamento != null) {
                holder.ovTXT_ValorDataLevantamento.Text = item.DataLevantamento.Value.ToShortDateString();
            } else {
                holder.ovTXT_ValorDataLevantamento.Text = string.Empty;
            }

            if (NOMENCLATURA_RACA != null) {
                holder.ovTXT_Raca.Text = NOMENCLATURA_RACA.valor;
            }
            if (NOMENCLATURA_CATEGORIA != null)
            {
                holder.ovTXT_CategoriaAnimal.Text = NOMENCLATURA_CATEGORIA.valor;
            }

            holder.ovTXT_ValorRaca.Text = item.Descricao_Raca;
            holder.ovTXT_ValorNumeroAnimais.Text = item.NumeroAnimais.ToString();
            holder.ovTXT_ValorCategoriaAnimal.Text = item.Descricao_CategoriaAnimal;
            holder.ovTXT_ValorAreaAlocacaoRebanho.Text = item.Descricao_Talhao;

            holder.ovIV_Excluir.SetOnClickListener(new ExcluirClickListener(this, this.context, item, this.itens, listener));

            return convertView;
        }
        private class ExcluirClickListener : Java.Lang.Object, View.IOnClickListener
        {
            private RebanhoLeiteiroListenerAdapter adapter;
            private RebanhoLeiteiro item;
            private global::com.pelnedex.crm.activities.rebanholeiteiro.VistoriaRebanhoLeiteiroActivity context;
            private List<global::com.pelnedex.crm.domain.rebanholeiteiro.RebanhoLeiteiro> itens;
            private EventListener listener;
            RebanhoLeiteiroRepository rebanhoLeiteiroDAO { get { return RebanhoLeiteiroRepository.Instance; } }
            public ExcluirClickListener(RebanhoLeiteiroListenerAdapter adapter, global::com.pelnedex.crm.activities.rebanholeiteiro.VistoriaRebanhoLeiteiroActivity context, global::com.pelnedex.crm.domain.rebanholeiteiro.RebanhoLeiteiro item, List<global::com.pelnedex.crm.domain.rebanholeiteiro.RebanhoLeiteiro> itens, EventListener listener)
            {
                this.adapter = adapter;
                this.context = context;
                this.item = item;
                this.itens = itens;
                this.listener = listener;
            }
            public void OnClick(View v)
            {
                context.abreConfirmacao(Resource.String.lb_confimacao, Resource.String.msg_deseja_excluir_animais_rebanho_leiteiro, async delegate
                {
                    TransparentProgressDialog tpd = new TransparentProgressDialog(context, Resource.Drawable.icon_progress_horizontal);
                    tpd.Show();
                    try
                    {
                        if (item.controleLeiteiro == true)
                        {
                            if (!RegraRebanhoLeiteiro.ValidarSomaAnimaisComGrupoLactacao(item.IDVistoriaRebanhoLeiteiro, item.NumeroAnimais))
                            {
                                DCUtils.MostraMensagem(string.Empty, "A soma dos animais do plantel é inferior aos informados nos grupos de lactação.");
                                return;
                            }
                        }
                        List<DietaRebanhoLeiteiro> ldietas =  DietaRebanhoLeiteiroRepository.Instance.findDietasRebanhoLeiteiro(item.IDVistoriaRebanhoLeiteiro, item.IDRebanhoLeiteiro).Where(x => !x.IDAnimalRebanhoLeiteiro.HasValue && !x.IDRebanhoLactantes.HasValue).ToList();
                        foreach (DietaRebanhoLeiteiro dieta in ldietas)
                        {
                            DietaPastagemManualBO dietaPastagemManualBO = new DietaPastagemManualBO();
                            List<DietaPastagemManual> listaPastagemDieta = dietaPastagemManualBO.GetListDietaPastagemManualPorIdDieta(dieta.IDDietaRebanhoLeiteiro);
                            foreach (DietaPastagemManual pasto in listaPastagemDieta)
                            {
                                dietaPastagemManualBO.Excluir(pasto.IdDietaPastagemManual);
                            }
                        }
                        rebanhoLeiteiroDAO.Excluir(item.IDRebanhoLeiteiro);

                        RebanhoLeiteiroHistorico r = new RebanhoLeiteiroHistorico
                        {
                            IdRebanhoLeiteiroHistorico = -1,
                            Situacao = RebanhoLeiteiroHistoricoSituacao.EXCLUIDO,
                            idTalhaoFisico = item.IDTalhaoFisico,
                            IdVistoriaRebanhoLeiteiro = item.IDVistoriaRebanhoLeiteiro,
                            IdRaca = item.IDRaca,
                            NumeroAnimais = item.NumeroAnimais,
                            DataLevantamento = item.DataLevantamento ?? DateTime.Now,
                            IdCategoriaAnimal = item.IDCategoriaAnimal,
                            DataHistorico = DateTime.Now,
                        };


                        RebanhoLeiteiroHistorico rebanhoHistorico = r;

                        RebanhoLeiteiroHistoricoBO rebanhoLeiteiroHistoricoBO = new RebanhoLeiteiroHistoricoBO();

                        if (!rebanhoLeiteiroHistoricoBO.Salvar(rebanhoHistorico))
                        {
                            DCUtils.MostraMensagem(string.Empty, "Falha ao Salvar histórico");
                            return;
                        }

                        DCUtils.MostraMensagem("Registro excluído com sucesso!");
                        await this.listener.onEvent(0);
                    }
                    catch (System.Exception ex)
                    {
                        DCUtils.MostraMensagem(ex.Message);
                    }
                    finally
                    {
                        tpd.Dismiss();
                    }
                }, delegate
                {
                    return;
                });

            }
        }
        class ViewHolder : Java.Lang.Object
        {
            //Componentes da célula da lista
            public TextView ovTXT_ValorDataLevantamento;
            public TextView ovTXT_ValorRaca;
            public TextView ovTXT_Raca;
            public TextView ovTXT_CategoriaAnimal;
            public TextView ovTXT_ValorNumeroAnimais;
            public TextView ovTXT_ValorCategoriaAnimal;
            public TextView ovTXT_ValorAreaAlocacaoRebanho;
            public ImageView ovIV_Excluir;
        }
    }
}
