/*
 * Android list adapter that shows a ConsultaQuestionarioGeral as a row with its questionnaire
 * description, partner name, question count, questionnaire type, status and a date. The list
 * handed to the constructor is stored as Questionarios and given to the base ArrayAdapter as well.
 * Count and GetView read only Questionarios, so AddAll passes new items to the base adapter and
 * also appends them to Questionarios.
 */
using System;
using System.Collections.Generic;
using System.Linq;

using Android.App;
using Android.Content;
using Android.Views;
using Android.Widget;

using CRM.Entidades.container;
using CRM.Entidades.entidades;
using CRM.Entidades.enums;

using CRM.Entidades;
using com.pelnedex.crm.arquitetura.cm.geral;
using com.pelnedex.crm.utils;
using com.pelnedex.crm.utils.componentes;

namespace com.pelnedex.crm.com.pelnedex.crm.adapters.questionariogeral
{
    class ConsultaQuestionarioGeralAdapter : ArrayAdapter<ConsultaQuestionarioGeral>
    {
        /// <summary>
        /// The activity that owns the list; GetView uses its LayoutInflater to build rows.
        /// </summary>
        Activity context = null;

        public List<ConsultaQuestionarioGeral> Questionarios { get; set; }

        /// <summary>
        /// The same list object becomes the base adapter's data and Questionarios.
        /// </summary>
        public ConsultaQuestionarioGeralAdapter(Activity context, List<ConsultaQuestionarioGeral> list) : base(context, Android.Resource.Layout.SimpleListItem1, list)
        {
            this.context = context;
            this.Questionarios = list;
        }

        /// <summary>
        /// The same adapter built with the list first, as the questionnaire screen calls it.
        /// </summary>
        public ConsultaQuestionarioGeralAdapter(List<ConsultaQuestionarioGeral> list, Activity context) : this(context, list)
        {
        }

        public override void AddAll(System.Collections.ICollection collection)
        {
            base.AddAll(collection);
            Questionarios.AddRange(((System.Collections.IEnumerable)collection).Cast<ConsultaQuestionarioGeral>());
        }

        public override int Count
        {
            // Counts Questionarios rather than the base adapter's items, so rows follow that list.
            get { return this.Questionarios.Count; }
        }

        public override long GetItemId(int position)
        {
            // The row id is its position, so ids change when items before it are added or removed.
            return position;
        }

        public override View GetView(int position, View convertView, ViewGroup parent)
        {
            ConsultaQuestionarioGeral item = Questionarios[position];
            View view = convertView;
            
            if (view == null) {
                // A new row is inflated only when Android gives no view to recycle. Every field
                // below is written on each bind so a reused row never keeps another item's text.
                view = context.LayoutInflater.Inflate(Resource.Layout.ConsultaPesquisaMobile_ListItem, null);
            }

            view.FindViewById<TextView>(Resource.Id.consultaQuestionariosGeral_listItem_tvw_pesquisa).Text = item.DescricaoQuestionarioGeral;
            view.FindViewById<TextView>(Resource.Id.consultaQuestionariosGeral_listItem_tvw_cliente_nome).Text = item.NomeParceiro;

            // One question shows "1ª " plus the singular text. Any other count, zero included,
            // shows the number plus the plural text, for example 3 gives "3 " followed by
            // TXT_QUESTOES.
            if (item.QntQuestoes == 1)
            {
                view.FindViewById<TextView>(Resource.Id.consultaQuestionariosGeral_listItem_tvw_tipoRespostaConforme).Text = "1ª " + Drarator.Commom.TZ.TXT_QUESTAO();
            }
            else
            {
                view.FindViewById<TextView>(Resource.Id.consultaQuestionariosGeral_listItem_tvw_tipoRespostaConforme).Text = item.QntQuestoes.ToString() + " " + Drarator.Commom.TZ.TXT_QUESTOES();
            }

            view.FindViewById<TextView>(Resource.Id.consultaQuestionariosGeral_listItem_tvw_tipoQuestionario).Text = item.TipoQuestionarioDescricao;

            view.FindViewById<TextView>(Resource.Id.consultaQuestionariosGeral_listItem_tvw_tipoConforme).Text = item.Situacao;

            // Non-application questionnaires show DataSolicitacao. Application questionnaires
            // start from DataLocalNotaFiscal, or from DataSolicitacao when that is null, and add
            // SolicitarAplicacaoApos days, so a note date with 30 shows the day 30 days later. The
            // date is always formatted as dd/MM/yyyy.
            view.FindViewById<TextView>(Resource.Id.consultaQuestionariosGeral_listItem_tvw_dataSolicitacao).Text = item.TipoQuestionario != QuestionarioGeralTipoQuestionario.Aplicacao
                                                                                                                    ? item.DataSolicitacao.ToString("dd/MM/yyyy")
                                                                                                                    : ((item.DataLocalNotaFiscal == null ? item.DataSolicitacao : (DateTime)item.DataLocalNotaFiscal)
                                                                                                                        .AddDays(item.SolicitarAplicacaoApos)).ToString("dd/MM/yyyy");

            // The status icon is the same green image for every item, whatever its Situacao.
            view.FindViewById<ImageView>(Resource.Id.consultaQuestionariosGeral_listItem_imgView_situacao).SetImageResource(Resource.Drawable.ic_add_circle_outline_green);
           
            return view;  
        }
    }
}
