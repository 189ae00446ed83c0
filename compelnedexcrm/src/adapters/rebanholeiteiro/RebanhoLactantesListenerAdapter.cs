/*
 * Shows the RebanhoLactantes groups of a dairy-herd inspection, one row each with description,
 * registration date, DiasLactacao, NumeroAnimais and LitrosLeiteDia, and deletes a group after
 * confirmation. Each bound row's delete icon gets an ExcluirClickListener. When confirmed, it
 * looks up the group's RebanhoLeiteiro to obtain the inspection id and finds that inspection's
 * diets filtered by this group's id. For each diet found, it deletes all DietaPastagemManual
 * entries through DietaPastagemManualBO. Finally it deletes the group through
 * RebanhoLactantesRepository and awaits the host's EventListener with 1. Any exception halts the
 * remaining steps and only its message is shown.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using Android.Content;
using Android.Views;
using Android.Widget;
using Java.Lang;
using com.pelnedex.crm.arquitetura.cm.geral;
using com.pelnedex.crm.arquitetura.repository.rebanholeiteiro;
using com.pelnedex.crm.domain.rebanholeiteiro;
using com.pelnedex.crm.utils.componentes;
using CRM.Entidades.entidades;
using CRM.Integracao;
using CRM.Regras.regras;
using String = System.String;
using Object = Java.Lang.Object;

namespace com.pelnedex.crm.adapters.rebanholeiteiro
{
    /// <summary>
    /// Rows come from itens; Count and GetView never ask the base adapter for data.
    /// </summary>
    public class RebanhoLactantesListenerAdapter : ArrayAdapter<RebanhoLactantes>
    {
        private readonly activities.rebanholeiteiro.VistoriaRebanhoLeiteiroActivity context;
        private readonly EventListener listener;
        /// <summary>
        /// Holds the caller's list instance, so changes made through AddAll are visible to the
        /// caller.
        /// </summary>
        private List<RebanhoLactantes> itens { get; set; }

        public RebanhoLactantesListenerAdapter(activities.rebanholeiteiro.VistoriaRebanhoLeiteiroActivity context, List<RebanhoLactantes> list, EventListener listener)
            : base(context, Android.Resource.Layout.SimpleSpinnerItem, list)
        {
            this.context = context;
            this.itens = list;
            this.listener = listener;
        }

        /// <summary>
        /// Appends to both stores so Count and GetView see the new items. Cast throws if an element
        /// is not a RebanhoLactantes, after the base call has run.
        /// </summary>
        public override void AddAll(System.Collections.ICollection collection)
        {
            base.AddAll(collection);
            itens.AddRange(collection.Cast<RebanhoLactantes>());
        }

        public override int Count
        {
            get { return itens.Count; }
        }

        /// <summary>
        /// Returns the position, not IDRebanhoLactantes, so ids move when rows do.
        /// </summary>
        public override long GetItemId(int position)
        {
            return position;
        }

        public override View GetView(int position, View convertView, ViewGroup parent)
        {
            var item = itens[position];

            ViewHolder holder;
            // vistoria_rebanho_lactantes_item is inflated only for a new row, and its six views
            // are cached in Tag. A recycled row reuses that holder.
            if (convertView == null)
            {
                holder = new ViewHolder();
                convertView = convertView ?? context.LayoutInflater.Inflate(Resource.Layout.vistoria_rebanho_lactantes_item, null);

                holder.ovIV_Excluir = convertView.FindViewById<ImageView>(Resource.Id.ovIV_Excluir);
                holder.ovTXT_ValorGrupo = convertView.FindViewById<TextView>(Resource.Id.ovTXT_ValorGrupo);
                holder.ovTXT_ValorDataCadastro = convertView.FindViewById<TextView>(Resource.Id.ovTXT_ValorDataCadastro);
                holder.ovTXT_ValorDiasEmLactacao = convertView.FindViewById<TextView>(Resource.Id.ovTXT_ValorDiasEmLactacao);
                holder.ovTXT_ValorNumeroDeAnimais = convertView.FindViewById<TextView>(Resource.Id.ovTXT_ValorNumeroDeAnimais);
                holder.ovTXT_ValorLitrosDia = convertView.FindViewById<TextView>(Resource.Id.ovTXT_ValorLitrosDia);

                convertView.Tag = holder;
            }
            else
            {
                holder = (ViewHolder)convertView.Tag;
            }

            holder.ovTXT_ValorGrupo.Text = item.Descricao.ToString();
            // ToShortDateString formats with the current culture's short date pattern.
            holder.ovTXT_ValorDataCadastro.Text = item.DataCadastro.ToShortDateString();
            holder.ovTXT_ValorDiasEmLactacao.Text = item.DiasLactacao.ToString();
            // NumeroAnimais is formatted with precision 0 and LitrosLeiteDia with precision 2 by
            // ToNumero.
            holder.ovTXT_ValorNumeroDeAnimais.Text = item.NumeroAnimais.ToNumero(precisao: 0);
            holder.ovTXT_ValorLitrosDia.Text = item.LitrosLeiteDia.ToNumero(precisao: 2);
         
            // A new listener on each bind points the delete icon at the group now shown, not at
            // the one the recycled row held before.
            holder.ovIV_Excluir.SetOnClickListener(new ExcluirClickListener(this, context, item, itens, listener));
            return convertView;
        }

        private class ExcluirClickListener : Object, View.IOnClickListener
        {
            private RebanhoLactantesListenerAdapter adapter;
            private RebanhoLactantes item;
            private readonly activities.rebanholeiteiro.VistoriaRebanhoLeiteiroActivity context;
            private List<RebanhoLactantes> itens { get; set; }
            private readonly EventListener listener;

            private RebanhoLactantesRepository rebanhoLactantesDAO { get { return RebanhoLactantesRepository.Instance; } }
            public ExcluirClickListener(RebanhoLactantesListenerAdapter adapter, activities.rebanholeiteiro.VistoriaRebanhoLeiteiroActivity context, RebanhoLactantes item, List<RebanhoLactantes> itens, EventListener listener)
            {
                this.adapter = adapter;
                this.context = context;
                this.item = item;
                this.itens = itens;
                this.listener = listener;
            }

            public void OnClick(View v)
            {
                // The second handler is empty, so cancelling skips the whole cascade.
                context.abreConfirmacao(2131558446, Resource.String.excluir_confirmacao,
                                    new EventHandler<DialogClickEventArgs>(async (s1, e1) =>
                                    {
                                        // Shown before the lookups and dismissed in finally after
                                        // every outcome, including the awaited onEvent.
                                        TransparentProgressDialog tpd = new TransparentProgressDialog(context);
                                        tpd.Show();
                                        try
                                        {
                                            // The group record lacks the inspection id, so its
                                            // RebanhoLeiteiro is loaded to read
                                            // IDVistoriaRebanhoLeiteiro.
                                            var rebanho = RebanhoLeiteiroRepository.Instance.GetPorID(item.IDRebanhoLeiteiro);

                                            // Finds the inspection's diets for this group alone,
                                            // passing null for the other two filter arguments.
                                            var dietas = DietaRebanhoLeiteiroRepository.Instance.findDietasRebanhoLeiteiro(rebanho.IDVistoriaRebanhoLeiteiro, null, item.IDRebanhoLactantes, null);

                                            foreach (var dieta in dietas)
                                            {                                                
                                                // A new BO per diet; it both lists and deletes that
                                                // diet's manual pasture entries.
                                                var regraDietaPastagemManual = new DietaPastagemManualBO();                                                        
                                                foreach (var dietaPastagemManual in regraDietaPastagemManual.GetListDietaPastagemManualPorIdDieta(dieta.IDDietaRebanhoLeiteiro))
                                                {
                                                    regraDietaPastagemManual.Excluir(dietaPastagemManual.IdDietaPastagemManual);
                                                }                                        
                                            }

                                            // The group is deleted only after the manual pasture
                                            // entries of all its diets are gone. An exception
                                            // earlier in the loop leaves the group in place, with
                                            // earlier deletions already applied.
                                            rebanhoLactantesDAO.Excluir(item.IDRebanhoLactantes);
                                            DCUtils.MostraMensagem("Registro excluído com sucesso!", DCMessagePosition.BOTTOM);
                                            // Awaits the host with 1; if it throws, the catch
                                            // shows its message after the success message.
                                            await listener.onEvent(1);
                                        }
                                        catch (System.Exception ex)
                                        {
                                            DCUtils.MostraMensagem(ex.Message, DCMessagePosition.BOTTOM);
                                        }
                                        finally
                                        {
                                            tpd.Dismiss();
                                        }
                                    }),
                                    new EventHandler<DialogClickEventArgs>((s1, e1) =>
                                    {
                                    }));
            }
        }

        /// <summary>
        /// Host callback; this adapter awaits it with 1 after deleting a group.
        /// </summary>
        public interface EventListener
        {
            System.Threading.Tasks.Task onEvent(int data);
        }

        /// <summary>
        /// One row's cached views, kept in the row's Tag.
        /// </summary>
        internal class ViewHolder : Object
        {
            internal TextView ovTXT_ValorGrupo;
            internal TextView ovTXT_ValorDataCadastro;
            internal TextView ovTXT_ValorDiasEmLactacao;
            internal TextView ovTXT_ValorNumeroDeAnimais;
            internal TextView ovTXT_ValorLitrosDia;
            internal ImageView ovIV_Excluir;
        }
    }
}
