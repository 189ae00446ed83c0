/*
 * Lists the parts requested for a service request and lets the user delete one only when the
 * activity's Situacao is ParecerFinalizado or FinalizadoUsuarioCentral. GetView binds description,
 * unit and quantity and, in those two states, attaches an ExcluirClickListener to the delete icon.
 * That listener asks for confirmation, removes the part through SSProdutoBO inside a new database
 * transaction, then awaits the owner's EventListener.onEvent. Nothing in the adapter takes the
 * deleted part out of ListaServicos, so any refresh of the list is left to the owner's callback.
 */
using Android.App;
using Android.Content;
using Android.Graphics;
using Android.Media;
using Android.OS;
using Android.Runtime;
using Android.Views;
using Android.Widget;
using Java.Lang;
using com.pelnedex.crm.activities.execucaodeservicos;
using com.pelnedex.crm.utils.componentes;
using static CRM.DAO.Contexto;
using CRM.Entidades.container;
using CRM.Entidades.entidades;
using CRM.Regras.regras;
using System;
using System.Collections;
using System.Collections.Generic;
using System.Text;
using System.Threading.Tasks;
using static Android.Widget.AdapterView;

namespace com.pelnedex.crm.adapters.ExecucaoDeServicos
{
    class SSSolicitacaoPecaAdapter : ArrayAdapter<SSProduto>
    {
        private SolicitacaoDeServicosPrincipalActivity context;
        public List<SSProduto> ListaServicos;
        /// <summary>
        /// Supplied by the owner and handed to every delete listener; its onEvent runs after each
        /// successful removal.
        /// </summary>
        EventListener listener;
        public SSSolicitacaoPecaAdapter(SolicitacaoDeServicosPrincipalActivity context, List<SSProduto> list, EventListener listener) :
            base(context, Android.Resource.Layout.SimpleListItem1, list)
        {
            this.listener = listener;
            this.context = context;
            ListaServicos = list;
        }
        public List<SSProduto> GetItems()
        {
            return ListaServicos;
        }
        public override void AddAll(ICollection collection)
        {
            base.AddAll(collection);
        }
        /// <summary>
        /// Count reads ListaServicos rather than the base adapter's data, so the rows drawn follow
        /// that list.
        /// </summary>
        public override int Count
        {
            get
            {
                return ListaServicos.Count;
            }
        }

        public override long GetItemId(int position)
        {
            return position;
        }

        public override View GetView(int position, View convertView, ViewGroup parent)
        {
            SSProduto item = ListaServicos[position];
            ViewHolder holder;
            if (convertView == null)
            {
                holder = new ViewHolder();

                convertView = context.LayoutInflater.Inflate(Resource.Layout.listItemSsSolicitacaoPecaLayout, null);
                holder.ovIV_Excluir = convertView.FindViewById<ImageView>(Resource.Id.ovIV_Excluir);
                holder.ovTXT_ProdutoDescricao = convertView.FindViewById<TextView>(Resource.Id.ovTXT_ProdutoDescricao);
                holder.ovTXT_UnidadeMedida = convertView.FindViewById<TextView>(Resource.Id.ovTXT_UnidadeMedida);
                holder.ovTXT_Quantidade = convertView.FindViewById<TextView>(Resource.Id.ovTXT_Quantidade);

                // The icon is hidden only when a row is first inflated, and only outside the two
                // delete states; a recycled row keeps the visibility it got then. Invisible,
                // unlike Gone, keeps the icon's space in the layout.
                if (context.Situacao != CRM.Entidades.enums.SSSolicitacao_Situacao.ParecerFinalizado) { if (context.Situacao != CRM.Entidades.enums.SSSolicitacao_Situacao.FinalizadoUsuarioCentral) { holder.ovIV_Excluir.Visibility = Android.Views.ViewStates.Invisible; } }
                

                convertView.Tag = holder;
            }
            else
            {
                holder = (ViewHolder)convertView.Tag;
            }


            // The null-conditional avoids an exception when ProdutoEntidade is null.
            holder.ovTXT_ProdutoDescricao.Text = item.ProdutoEntidade?.Descricao;
            holder.ovTXT_UnidadeMedida.Text = item.UnidadeDeMedidaVenda_Descricao;
            // F2 always shows two decimals, so a quantity of 3 becomes 3.00 with the current
            // culture's separator.
            holder.ovTXT_Quantidade.Text = item.Quantidade.ToString("F2");

            if (context.Situacao == CRM.Entidades.enums.SSSolicitacao_Situacao.ParecerFinalizado || context.Situacao == CRM.Entidades.enums.SSSolicitacao_Situacao.FinalizadoUsuarioCentral)
            {
                // A new listener is set on every bind, replacing the one from the row's previous
                // entry so a click targets this item.
                holder.ovIV_Excluir.SetOnClickListener(new ExcluirClickListener(context, item,listener));
            }
            return convertView;
        }



        /// <summary>
        /// Holds the part, the activity and the owner's callback for one row's delete icon.
        /// </summary>
        class ExcluirClickListener : Java.Lang.Object, View.IOnClickListener


        {
            private SSProduto _SSProduto;
            private SolicitacaoDeServicosPrincipalActivity context;
            private EventListener listener;
            public ExcluirClickListener(SolicitacaoDeServicosPrincipalActivity context, SSProduto SSProduto, EventListener listener)
            {
                this.context = context;
                _SSProduto = SSProduto;
                this.listener = listener;
            }


            public void OnClick(View v)
            {
                // Unlike the row text, this reads ProdutoEntidade.Descricao without a null check,
                // so ProdutoEntidade must be set for the prompt to open.
                string msg = string.Format(context.GetString(Resource.String.sssolicitacaopeca_alert_desejaexcluirpeca), _SSProduto.ProdutoEntidade.Descricao);
                context.abreConfirmacao(Resource.String.alert_excluir_titulo, msg, async (s1, e1) =>
                {

                    // The progress dialog opens before the transaction and is dismissed in
                    // finally, so it closes whether the removal succeeds or fails.
                    TransparentProgressDialog tpd = new TransparentProgressDialog(context, Resource.Drawable.loading);
                    tpd.Show();
                    using (Util.TransactionDBNewInstance())
                    {
                        try
                        {
                            new SSProdutoBO().Remover(_SSProduto.IDSSProduto);


                            // The callback is awaited inside the using block, so the transaction
                            // instance stays open until the owner's work finishes.
                            await this.listener.onEvent(0);


                        }
                        catch (System.Exception erro)
                        {
                            // Failures from either the removal or the owner's onEvent are shown as
                            // a centered message instead of escaping the async handler.
                            global::com.pelnedex.crm.utils.DroidUtils.MostraMensagem(erro.Message, GravityFlags.Center);
                        }
                        finally
                        {
                            tpd.Dismiss();
                        }

                    }
                }, (s1, e1) =>
                {
                    // Declining the confirmation leaves everything unchanged.
                    return;
                });
            }
        }

        /// <summary>
        /// onEvent returns a Task so the delete flow can await the owner's work before dismissing
        /// the dialog; the delete listener always passes 0.
        /// </summary>
        public interface EventListener
        {
            Task onEvent(int data);
        }
        internal class ViewHolder : Java.Lang.Object
        {
            internal TextView ovTXT_ProdutoDescricao;
            internal TextView ovTXT_UnidadeMedida;
            internal TextView ovTXT_Quantidade;
            internal ImageView ovIV_Excluir;
        }
    }}
