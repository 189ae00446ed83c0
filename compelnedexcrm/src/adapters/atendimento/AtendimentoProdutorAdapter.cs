/*
 * Lists producers, each row with a detail table that can be expanded. When rows are bound, only
 * the row at the position held in the static AtendimentoProdutorActivity.ultimaPosicao is shown
 * open. GetView makes a DetalheToggleListener for every bind. A click on the row either collapses
 * the table (a fade-out, then a hide after a timer) or expands it, first warning when the
 * producer's due date has passed and recording the position so later binds keep it open. Expanding
 * fills the table with the producer's counters, computing and caching the pending sanitary-control
 * count on the Produtor. It also wires each table row to a ButtonClickListener that asks the
 * activity to open the screen for that counter type.
 */
using System;
using System.Collections.Generic;
using System.Linq;

using Android.App;
using Android.Content;
using Android.Views;
using Android.Widget;
using Android.Views.Animations;
using com.pelnedex.crm.activities.atendimento;
using com.pelnedex.crm.domain.produtor;
using com.pelnedex.crm.arquitetura.repository.controlesanitario;
using com.pelnedex.crm.arquitetura.repository.questionarioaplicado;
using CRM.DAO;
using com.pelnedex.crm.arquitetura.cm.geral;
using com.pelnedex.crm.domain.controlesanitario;

namespace com.pelnedex.crm.adapters.atendimento
{
    /// <summary>
    /// items is the list that Count, GetView and GetItemPorPosicao read. The base ArrayAdapter is
    /// also handed the list and the built-in multiple-choice layout, but rows are inflated from
    /// item_produtor in GetView.
    /// </summary>
    public class AtendimentoProdutorAdapter : ArrayAdapter<Produtor>
    {
        /// <summary>
        /// The typed activity, used to inflate rows and passed on to each listener.
        /// </summary>
        AtendimentoProdutorActivity context;
        public System.Nullable<long> IDProdutor;
        public System.Collections.Generic.List<Produtor> items { get; set; }

        public AtendimentoProdutorAdapter(AtendimentoProdutorActivity context, System.Collections.Generic.List<Produtor> list, System.Nullable<long> idProdutor) : base(context, Android.Resource.Layout.SimpleListItemMultipleChoice, list)
        {
            this.context = context;
            this.IDProdutor = idProdutor;
            this.items = list;
        }

        /// <summary>
        /// Forwards to the base adapter and also appends the elements, cast to Produtor, onto
        /// items, because Count and GetView read items. An element that is not a Produtor makes the
        /// cast throw when AddRange enumerates it.
        /// </summary>
        public override void AddAll(System.Collections.ICollection collection)
        {
            base.AddAll(collection);
            items.AddRange(System.Linq.Enumerable.Cast<Produtor>(collection));
        }

        public override int Count { get { return items.Count; } }

        /// <summary>
        /// Item ids are row positions, not producer ids.
        /// </summary>
        public override long GetItemId(int position)
        {
            return position;
        }

        public override View GetView(int position, View convertView, ViewGroup parent)
        {
            Produtor item = items[position];

            var view = convertView;

            if (view == null)
            {
                view = context.LayoutInflater.Inflate(Resource.Layout.item_produtor, null);
            }

            TableLayout detalhe = view.FindViewById<TableLayout>(Resource.Id.item_produtor_detalhe);
            TextView txtProdutor = view.FindViewById<TextView>(Resource.Id.item_produtor_text);
            // A new listener is made on every bind, carrying this row's position and producer. The
            // activity is passed twice, once as the plain Activity and once as the typed context.
            DetalheToggleListener detalheListener = new DetalheToggleListener(detalhe, context, position, parent, item, context);

            // Only the row whose position equals ultimaPosicao is shown open, with its data
            // reloaded. All other rows are collapsed, which also resets a recycled row that was
            // open for another position. A value of -1 matches no row.
            if (position == AtendimentoProdutorActivity.ultimaPosicao)
            {
                detalhe.Clickable = true;
                detalhe.Visibility = ViewStates.Visible;
                detalheListener.CarregaDetalhe();
            }
            else
            {
                detalhe.Clickable = false;
                detalhe.Visibility = ViewStates.Gone;
            }

            txtProdutor.Text = item.nome;
            // The whole row is the toggle target, while the table rows inside get their own
            // listeners in CarregaDetalhe.
            view.SetOnClickListener(detalheListener);

            return view;
        }

        public Produtor GetItemPorPosicao(int position)
        {
            return items[position];
        }
        
        /// <summary>
        /// Replaces the list that Count and GetView read and asks the list view to redraw. The list
        /// handed to the base adapter is left as it was.
        /// </summary>
        public void UpdateList(List<Produtor> items)
        {
            this.items = items;
            this.NotifyDataSetChanged();
        }

        /// <summary>
        /// Opens or closes one row's detail table. The table's Visibility is what marks it open or
        /// closed.
        /// </summary>
        private class DetalheToggleListener : Java.Lang.Object, View.IOnClickListener
        {
            Android.App.Activity activity;
            TableLayout detalhe;
            ListView parent;
            int position;
            Produtor produtor;
            AtendimentoProdutorActivity context;
            System.Timers.Timer timer;

            public DetalheToggleListener(TableLayout detalhe, Android.App.Activity activity, int position, ViewGroup parent, Produtor produtor, AtendimentoProdutorActivity context)
            {
                this.activity = activity;
                this.detalhe = detalhe;
                this.position = position;
                this.produtor = produtor;
                this.parent = (ListView)parent;
                this.context = context;
            }
            
            public void OnClick(View v)
            {
                // Visible means open, so the click collapses the table and sets ultimaPosicao to
                // -1 so a later bind does not reopen it.
                if (detalhe.Visibility == ViewStates.Visible)
                {
                    AtendimentoProdutorActivity.ultimaPosicao = -1;
                    EscondeDetalhes();
                }
                else
                {
                    // Compares dates only, so a producer due today gets no warning while one due
                    // the day before does. The confirmation is shown and the row still expands.
                    if(produtor.dataVencimentoParceiro.Date < Contexto.Instance.DataHoraAtual.Date)
                    {
                        context.abreConfirmacao(Resource.Layout.confirm_text, string.Format(context.GetString(Resource.String.vencimento_produtor_mensagem), MobileContext.Instance.getNomenclaturaProdutor(context.GetString(Resource.String.text_err_produtor)), produtor.dataVencimentoParceiro.Date.ToShortDateString()), null, null, true);
                    }
                    AtendimentoProdutorActivity.ultimaPosicao = position;
                    MostrarDetalhes();
                }
                
                // In both cases the list is moved so the clicked row is the selected one.
                parent.SetSelection(position);
            }
            protected void MostrarDetalhes()
            {
                // Must run before the toast check, because CarregaDetalhe is where
                // controleSanitario_pendente is first computed for a producer not loaded before.
                CarregaDetalhe();

                if(produtor.controleSanitario_pendente)
                {
                    Toast toast = Toast.MakeText(Android.App.Application.Context, "Este Produtor possui um Controle Sanitário Pendente. Favor verificar!", ToastLength.Long);
                    toast.SetGravity(GravityFlags.Center, 0, 0);
                    toast.Show();
                }
               
                detalhe.Clickable = true;
                detalhe.Visibility = ViewStates.Visible;
                Animation animation = AnimationUtils.LoadAnimation(activity, Resource.Animation.fadein);
                detalhe.StartAnimation(animation);
            }
            public void CarregaDetalhe()
            {
                #region Forms

                // The count is computed once per Produtor object and cached on it. A null result
                // from the repository counts as 0, and the pending flag is true only when the
                // count is above 0. For example, three records with one pending give 1 and set the
                // flag.
                if (!produtor.controleSanitario.HasValue)
                {
                    produtor.controleSanitario = ControleSanitarioRebanhoRepository.Instance.GetControleSanitarioRebanhoPorParceiro(produtor.idparceiro)?.Where(cs => cs.Pendente).Count() ?? 0;
                    produtor.controleSanitario_pendente = produtor.controleSanitario > 0;
                }

                TextView cultivavel = detalhe.FindViewById<TextView>(Resource.Id.item_produtor_cultivavel),
                       servicos = detalhe.FindViewById<TextView>(Resource.Id.item_produtor_servicos),
                       areaplano = detalhe.FindViewById<TextView>(Resource.Id.item_produtor_areaplano),
                       producaoplano = detalhe.FindViewById<TextView>(Resource.Id.item_produtor_producaoplano),
                       plantio = detalhe.FindViewById<TextView>(Resource.Id.item_produtor_plantio),
                       ocorrencia = detalhe.FindViewById<TextView>(Resource.Id.item_produtor_ocorrencia),
                       vistoria = detalhe.FindViewById<TextView>(Resource.Id.item_produtor_vistoria),
                       producaoatual = detalhe.FindViewById<TextView>(Resource.Id.item_produtor_producaoatual),
                       colheita = detalhe.FindViewById<TextView>(Resource.Id.item_produtor_colheita),
                       questionarios = detalhe.FindViewById<TextView>(Resource.Id.item_produtor_questionarios),
                       controlesan = detalhe.FindViewById<TextView>(Resource.Id.item_produtor_controlesanitario),
                       rebanho = detalhe.FindViewById<TextView>(Resource.Id.item_produtor_rebanho),
                       pastagem = detalhe.FindViewById<TextView>(Resource.Id.item_produtor_pastagem);
                TableRow rservicos = detalhe.FindViewById<TableRow>(Resource.Id.item_produtor_row_servicos),
                    rcultivavel = detalhe.FindViewById<TableRow>(Resource.Id.item_produtor_row_cultivavel),
                    rareaplano = detalhe.FindViewById<TableRow>(Resource.Id.item_produtor_row_areaplano),
                    rproducaoplano = detalhe.FindViewById<TableRow>(Resource.Id.item_produtor_row_producaoplano),
                    rplantio = detalhe.FindViewById<TableRow>(Resource.Id.item_produtor_row_plantio),
                    rocorrencia = detalhe.FindViewById<TableRow>(Resource.Id.item_produtor_row_ocorrencia),
                    rvistoria = detalhe.FindViewById<TableRow>(Resource.Id.item_produtor_row_vistoria),
                    rproducaoatual = detalhe.FindViewById<TableRow>(Resource.Id.item_produtor_row_producaoatual),
                    rcolheita = detalhe.FindViewById<TableRow>(Resource.Id.item_produtor_row_colheita),
                    rquestionario = detalhe.FindViewById<TableRow>(Resource.Id.item_produtor_row_questionario),
                    rcontrolesan = detalhe.FindViewById<TableRow>(Resource.Id.item_produtor_row_controlesanitario),
                    rrebanho = detalhe.FindViewById<TableRow>(Resource.Id.item_produtor_row_rebanho),
                    rpastagem = detalhe.FindViewById<TableRow>(Resource.Id.item_produtor_row_pastagem);

                // Each nullable counter shows the default value of its type when it has no value.
                cultivavel.Text = produtor.cultivavel.GetValueOrDefault().ToString();
                servicos.Text = produtor.servicos.GetValueOrDefault().ToString();
                areaplano.Text = produtor.area_plano.GetValueOrDefault().ToString();
                producaoplano.Text = produtor.producao_plano.GetValueOrDefault().ToString();
                plantio.Text = produtor.area_plantio.GetValueOrDefault().ToString();
                ocorrencia.Text = produtor.ocorrencias.GetValueOrDefault().ToString();
                vistoria.Text = produtor.vistorias.GetValueOrDefault().ToString();
                producaoatual.Text = produtor.producao_atual.GetValueOrDefault().ToString();
                colheita.Text = produtor.colheita.GetValueOrDefault().ToString();
                // Unlike the other counters, the pending questionnaire count is queried on every
                // call, for this producer, the current user and the current date from Contexto.
                questionarios.Text = QuestionarioAplicadoRepository.Instance.findQuestionarioPendenteDoParceiro(produtor.idparceiro, Contexto.Instance.IDUsuario, Contexto.Instance.DataHoraAtual).Count().ToString();
                controlesan.Text = produtor.controleSanitario.GetValueOrDefault().ToString();
                rebanho.Text = produtor.rebanho.GetValueOrDefault().ToString();
                pastagem.Text = produtor.area_pastagem.GetValueOrDefault().ToString();

                #endregion
                #region Listener
                // Every call attaches fresh listeners, one per table row, each carrying the
                // producer and the counter type that row opens.
                rcultivavel.SetOnClickListener(new ButtonClickListener(produtor, activity, AtendimentoProdutorActivity.TipoAtendimentoProdutor.cultivavel));
                rservicos.SetOnClickListener(new ButtonClickListener(produtor, activity, AtendimentoProdutorActivity.TipoAtendimentoProdutor.servico));
                rareaplano.SetOnClickListener(new ButtonClickListener(produtor, activity, AtendimentoProdutorActivity.TipoAtendimentoProdutor.areaplano));
                rproducaoplano.SetOnClickListener(new ButtonClickListener(produtor, activity, AtendimentoProdutorActivity.TipoAtendimentoProdutor.producao));
                rplantio.SetOnClickListener(new ButtonClickListener(produtor, activity, AtendimentoProdutorActivity.TipoAtendimentoProdutor.plantio));
                rocorrencia.SetOnClickListener(new ButtonClickListener(produtor, activity, AtendimentoProdutorActivity.TipoAtendimentoProdutor.ocorrencia));
                rvistoria.SetOnClickListener(new ButtonClickListener(produtor, activity, AtendimentoProdutorActivity.TipoAtendimentoProdutor.vistoria));
                rproducaoatual.SetOnClickListener(new ButtonClickListener(produtor, activity, AtendimentoProdutorActivity.TipoAtendimentoProdutor.producaoatual));
                rcolheita.SetOnClickListener(new ButtonClickListener(produtor, activity, AtendimentoProdutorActivity.TipoAtendimentoProdutor.colheita));
                rquestionario.SetOnClickListener(new ButtonClickListener(produtor, activity, AtendimentoProdutorActivity.TipoAtendimentoProdutor.questionario));
                rcontrolesan.SetOnClickListener(new ButtonClickListener(produtor, activity, AtendimentoProdutorActivity.TipoAtendimentoProdutor.controlesan));
                rrebanho.SetOnClickListener(new ButtonClickListener(produtor, activity, AtendimentoProdutorActivity.TipoAtendimentoProdutor.rebanho));
                rpastagem.SetOnClickListener(new ButtonClickListener(produtor, activity, AtendimentoProdutorActivity.TipoAtendimentoProdutor.pastagem));
                #endregion
            }

            /// <summary>
            /// Only starts the fade-out. The table stays Visible and not clickable until the timer
            /// hides it, so the animation can play first.
            /// </summary>
            protected void EscondeDetalhes()
            {
                detalhe.Clickable = false;
                Animation animation = AnimationUtils.LoadAnimation(activity, Resource.Animation.fadeout);
                detalhe.StartAnimation(animation);
                
                startTimer();
            }
            private void startTimer()
            {
                // Fires once after 400 ms and hides the table if it is still Visible. A
                // new timer is made on each collapse.
                timer = new System.Timers.Timer();
                timer.Enabled = true;
                timer.Interval = 400;
                timer.Elapsed += TimerElapsed;
                timer.Start();
            }
            /// <summary>
            /// Elapsed runs on a thread-pool thread, so the timer is stopped, unhooked and disposed
            /// there and the view change is posted to the UI thread. The Visible check skips the
            /// hide if the table is already gone. Clickable is set back to true when the table is
            /// hidden.
            /// </summary>
            private void TimerElapsed(object sender, System.Timers.ElapsedEventArgs e)
            {
                System.Timers.Timer elapsedTimer = (System.Timers.Timer)sender;
                elapsedTimer.Stop();
                elapsedTimer.Elapsed -= TimerElapsed;
                elapsedTimer.Dispose();
                activity.RunOnUiThread(() =>
                {
                    if (detalhe.Visibility == ViewStates.Visible)
                    {
                        detalhe.Visibility = ViewStates.Gone;
                        detalhe.Clickable = true;
                    }
                });
            }
        }
        /// <summary>
        /// Opens the activity's screen for one counter type of one producer. The stored Activity
        /// must be an AtendimentoProdutorActivity, or the cast in OnClick throws.
        /// </summary>
        private class ButtonClickListener : Java.Lang.Object, View.IOnClickListener
        {
            Android.App.Activity activity;
            AtendimentoProdutorActivity.TipoAtendimentoProdutor tipo;
            Produtor produtor;

            public ButtonClickListener(Produtor produtor, Android.App.Activity activity, AtendimentoProdutorActivity.TipoAtendimentoProdutor tipo)
            {
                this.activity = activity;
                this.tipo = tipo;
                this.produtor = produtor;
            }

            public void OnClick(View v)
            {
                ((AtendimentoProdutorActivity)activity).abreTela(tipo, produtor, v);
            }
        }
    }
}
