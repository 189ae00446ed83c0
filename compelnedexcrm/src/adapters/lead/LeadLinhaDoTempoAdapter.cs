/*
 * Renders the timeline of a lead. A Paragrafo entry is shown only as a message line. Any other
 * entry gets an icon, subject, description, time with user name, and optional edit, remove and
 * third buttons. The caller bundles the activity, the entry list and three callbacks in a props
 * object, and each button's click passes its row's entry to the matching callback. Button
 * visibility depends on the entry's options, its operation type and IdObjeto, and on
 * LeadController.IsVisualizar; when that flag is set, every button stays hidden.
 */
using Android.Graphics.Drawables;
using Android.Support.V4.Content;
using Android.Text;
using Android.Views;
using Android.Widget;
using CRM.Entidades.entidades;
using CRM.Entidades.enums;
using com.pelnedex.crm.com.pelnedex.crm.activities.lead;
using com.pelnedex.crm.utils;
using com.pelnedex.crm.utils.componentes;
using System;
using System.Collections.Generic;
using System.Linq;
using Drarator.Commom;
using Color = Android.Graphics.Color;
using View = Android.Views.View;

namespace com.pelnedex.crm.adapters.lead
{
    class LeadLinhaDoTempoAdapter : ArrayAdapter<ItemDCTimeLineLead>
    {

        LeadActivity context;

        List<ItemDCTimeLineLead> itens { get; set; }

        /// <summary>
        /// Callback signature: the clicked view and its event args, plus the timeline entry of the
        /// row whose button was clicked.
        /// </summary>
        public delegate void LeadLinhaDoTempoBotoesAcao(object sender, EventArgs e1, ItemDCTimeLineLead item);

        /// <summary>
        /// These are invoked without a null check, so each must be set whenever rows can show the
        /// matching button.
        /// </summary>
        LeadLinhaDoTempoBotoesAcao AcaoEditar;
        LeadLinhaDoTempoBotoesAcao AcaoRemover;
        LeadLinhaDoTempoBotoesAcao AcaoTerceiro;

        /// <summary>
        /// Groups the adapter's constructor arguments. The adapter copies each property once at
        /// construction, so reassigning a property afterwards does not reach an existing adapter.
        /// </summary>
        public class LeadLinhaDoTempoAdapterProps
        {
            public LeadActivity context { get; set; }
            public List<ItemDCTimeLineLead> list { get; set; }
            public LeadLinhaDoTempoBotoesAcao AcaoEditar { get; set; }
            public LeadLinhaDoTempoBotoesAcao AcaoRemover { get; set; }
            public LeadLinhaDoTempoBotoesAcao AcaoTerceiro { get; set; }

            // The parameters carry the names the timeline fragment passes them by.
            public LeadLinhaDoTempoAdapterProps(LeadActivity _activity, List<ItemDCTimeLineLead> _leadLinhaDoTempoLead, LeadLinhaDoTempoBotoesAcao _editarAcao, LeadLinhaDoTempoBotoesAcao _removerAcao, LeadLinhaDoTempoBotoesAcao _terceiroAcao)
            {
                this.context = _activity;
                this.list = _leadLinhaDoTempoLead;
                this.AcaoEditar = _editarAcao;
                this.AcaoRemover = _removerAcao;
                this.AcaoTerceiro = _terceiroAcao;
            }
        }

        public LeadLinhaDoTempoAdapter(LeadLinhaDoTempoAdapterProps props) : base(props.context, global::Android.Resource.Layout.SimpleListItem1, props.list)
        {
            this.context = props.context;
            this.itens = props.list;
            this.AcaoEditar = props.AcaoEditar;
            this.AcaoRemover = props.AcaoRemover;
            this.AcaoTerceiro = props.AcaoTerceiro;
        }

        /// <summary>
        /// GetView and Count read itens only, so appended entries must also go into that list.
        /// </summary>
        public override void AddAll(System.Collections.ICollection collection)
        {
            base.AddAll(collection);
            this.itens.AddRange(collection.Cast<ItemDCTimeLineLead>());
        }

        public override int Count
        {
            get
            {
                return itens.Count;
            }
        }

        public override long GetItemId(int position)
        {
            return position;
        }

        public override View GetView(int position, View convertView, ViewGroup parent)
        {
            var item = itens[position];

            // A fresh row is inflated on each call. Because the click handlers below are attached
            // with +=, reusing a recycled view would stack handlers from earlier rows on it.
            convertView = LayoutInflater.From(context).Inflate(Resource.Layout.LeadLinhaTempoItem, null, false);

            var CriadorMensagem = convertView.FindViewById<TableRow>(Resource.Id.LeadLinhaTempoItemCriadorMensagemArea);
            var Mensagem = convertView.FindViewById<TextView>(Resource.Id.LeadLinhaTempoItemMensagem);
            var AreadaMensagem = convertView.FindViewById<TableRow>(Resource.Id.LeadLinhaTempoItemAreaMensagem);
            var AreaIcone = convertView.FindViewById<LinearLayout>(Resource.Id.LeadTLItemAreaIconeID);
            var Icone = convertView.FindViewById<FaIcon>(Resource.Id.LeadTLItemIconeID);
            var Assunto = convertView.FindViewById<TextView>(Resource.Id.LeadTLItemAssuntoID);
            var Acao = convertView.FindViewById<TextView>(Resource.Id.LeadTLItemAcaoID);
            var Data = convertView.FindViewById<TextView>(Resource.Id.LeadTLItemDataID);
            var areaEditar = convertView.FindViewById<LinearLayout>(Resource.Id.areaEditar);
            var areaRemover = convertView.FindViewById<LinearLayout>(Resource.Id.areaRemover);
            var areaTerceiroBotao = convertView.FindViewById<LinearLayout>(Resource.Id.areaTerceiroBotao);
            var textTerceiroBotao = convertView.FindViewById<TextView>(Resource.Id.LeadTLItemTextTerceiroBotao);

            // Each lambda captures this row's entry, so a click reports the entry shown in that
            // row and not the last position drawn.
            areaEditar.Click += (s1, e1) =>
            {
                AcaoEditar(s1, e1, item);
            };
            areaRemover.Click += (s1, e1) =>
            {
                AcaoRemover(s1, e1, item);
            };
            areaTerceiroBotao.Click += (s1, e1) =>
            {
                AcaoTerceiro(s1, e1, item);
            };

            // All buttons start hidden; the checks below only turn them on, except manual history,
            // which turns some off again.
            areaEditar.Visibility = ViewStates.Gone;
            areaRemover.Visibility = ViewStates.Gone;
            areaTerceiroBotao.Visibility = ViewStates.Gone;

            // Paragraph entries show only the message area and its text; icon, buttons and time
            // are not filled.
            if (item.Tipo == ItemDCTimeLine.TipoItemTimeLine.Paragrafo)
            {
                AreadaMensagem.Visibility = ViewStates.Gone;
                CriadorMensagem.Visibility = ViewStates.Visible;
                Mensagem.Text = item.Descricao;
            }
            else
            {
                AreadaMensagem.Visibility = ViewStates.Visible;
                CriadorMensagem.Visibility = ViewStates.Gone;

                // Keeps the text before the first "-alt". For example, "comment-alt" becomes
                // "comment", and a name without "-alt" is unchanged.
                Icone.Icone = item.Icone.Split("-alt")[0];
                Assunto.Text = item.Titulo;

                // Only a self-checked action whose description contains HTML is rendered as
                // formatted text through RichHtmlParser and Html.FromHtml; every other description
                // is shown as plain text.
                if (item.TipoOperacao == TipoOporacaoLeadTimeLineEnum.UsuarioConferiuAcaoPropria && item.Descricao.PossuiHTML())
                {
                    Acao.TextFormatted = Html.FromHtml(HtmlUtils.RichHtmlParser(item.Descricao));
                }
                else
                {
                    Acao.Text = item.Descricao;
                }
                Data.Text = item.Hora + " " + item.NomeUsuario;

                // A non-empty bgIcone tints the icon background with that color and draws the icon
                // white. Otherwise the background gets a light grey tint and the icon color is
                // left empty. Color.ParseColor throws on a string it cannot parse.
                if (item.Opcoes != null && item.Opcoes.bgIcone != null && item.Opcoes.bgIcone != string.Empty)
                {
                    Drawable d = ContextCompat.GetDrawable(context, Resource.Drawable.LeadTLItemCriador);
                    d.SetTint(Color.ParseColor(item.Opcoes.bgIcone));
                    AreaIcone.Background = d;
                    Icone.Cor = "#FFFFFF";
                }
                else
                {
                    Drawable d = context.GetDrawable(Resource.Drawable.LeadTLItemCriador);
                    d.SetTint(Color.ParseColor("#e6e6e6"));
                    AreaIcone.Background = d;
                    Icone.Cor = string.Empty;
                }

                Icone.AplicaIcone();

                // The row is freshly inflated, so the action text only ever needs hiding here and
                // never restoring.
                if (item.Descricao.IsNullOrEmpty())
                {
                    Acao.Visibility = ViewStates.Gone;
                }

                // Edit and remove appear only when the entry's options ask for buttons and the
                // lead is not in view mode. Edit is withheld for a self-checked action whose
                // description still has HTML after <p> and </p> are stripped. A plain sentence
                // wrapped in a single paragraph therefore stays editable.
                if (item.Opcoes != null && item.Opcoes.mostraBotoes && !LeadController.IsVisualizar)
                {
                    if (!(item.TipoOperacao == TipoOporacaoLeadTimeLineEnum.UsuarioConferiuAcaoPropria && DralaLinExtensions.PossuiHTML(item.Descricao.Replace("<p>", string.Empty).Replace("</p>", string.Empty))))
                    {
                        areaEditar.Visibility = ViewStates.Visible;
                    }

                    areaRemover.Visibility = ViewStates.Visible;
                }

                // A sale-detail entry with an object id shows the third button with whatever label
                // the layout gives it.
                if (item.TipoOperacao == TipoOporacaoLeadTimeLineEnum.VisualizarDetalheVenda
                    && !item.IdObjeto.IsNullOrEmpty()
                    && !LeadController.IsVisualizar)
                {
                    areaTerceiroBotao.Visibility = ViewStates.Visible;
                }

                // A history entry with an object id shows the third button, relabelled with the TZ
                // print text.
                if (item.TipoOperacao == TipoOporacaoLeadTimeLineEnum.VisualizarHistorico
                    && !item.IdObjeto.IsNullOrEmpty()
                    && !LeadController.IsVisualizar)
                {
                    areaTerceiroBotao.Visibility = ViewStates.Visible;
                    textTerceiroBotao.Text = TZ.BTN_IMPRIMIRRTR();
                }

                // Manual history hides the third and remove buttons even when the options enabled
                // remove above; edit can still remain visible.
                if (item.TipoOperacao == TipoOporacaoLeadTimeLineEnum.VisualizarHistoricoManual
                    && !item.IdObjeto.IsNullOrEmpty()
                    && !LeadController.IsVisualizar)
                {
                    areaTerceiroBotao.Visibility = ViewStates.Gone;
                    areaRemover.Visibility = ViewStates.Gone;
                }
            }

            return convertView;
        }
    }
}
