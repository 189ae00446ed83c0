/*
 * Shows a read-only financial summary for the record whose id arrives as the "idParceiro" intent
 * extra, plus a collapsible row of overdue-title figures. OnCreate fetches two objects from the
 * repository singleton, a summary and an overdue-title breakdown, and copies their fields into
 * labels: currency goes through one shared formatter, dates through ToShortDateString, counts
 * through ToString, and any missing value becomes "N/C". The overdue row is toggled by
 * MostrarTitulosAtrasados and OcultarTitulosAtrasados, which start an animation and a 400 ms
 * timer. TimerElapsed then finishes the change on the UI thread. The isVisible flag, the timer
 * field and the Clickable flags of the three toggle views are the state these methods share, and
 * each toggle relies on TimerElapsed to flip isVisible and re-enable its controls.
 */
using Android.App;
using Android.OS;
using Android.Views;
using Android.Widget;
using com.pelnedex.crm.arquitetura.cm.geral;
using com.pelnedex.crm.arquitetura.repository.resumofinanceiro;
using com.pelnedex.crm.contracts.resumofinanceiro;
using com.pelnedex.crm.domain.resumofinanceiro;
using com.pelnedex.crm.domain.titulo;
using Android.Views.Animations;
using System;
using System.Timers;

namespace com.pelnedex.crm.activities.consultas
{
    /// <summary>
    /// Declaring Locale and Orientation here makes Android deliver those changes to the running
    /// activity instead of recreating it, so OnCreate does not run again on rotation and isVisible,
    /// the timer and the row's current visibility carry over.
    /// </summary>
    [Activity(Label = "ResumoFinanceiroActivity", ConfigurationChanges = Android.Content.PM.ConfigChanges.Locale | Android.Content.PM.ConfigChanges.Orientation)]
    public class ResumoFinanceiroActivity : CRMActivity
    {
        /// <summary>
        /// Passes the actionbar_filtropadrao layout, an empty string, true and false to the
        /// CRMActivity constructor; the screen's own content layout is set later in OnCreate.
        /// </summary>
        public ResumoFinanceiroActivity() : base(Resource.Layout.actionbar_filtropadrao, "", true, false) { }
        /// <summary>
        /// Taken from the ResumoFinanceiroRepository singleton when the activity is constructed and
        /// used only through the interface; both lookups in OnCreate go through it.
        /// </summary>
        IResumoFinanceiroRepository repResumoFinanceiro = ResumoFinanceiroRepository.Instance;

        /// <summary>
        /// Parsed once in OnCreate from a string extra; Convert.ToInt64 turns a missing (null)
        /// extra into 0 and throws FormatException on non-numeric text.
        /// </summary>
        private long idParceiro;
        /// <summary>
        /// Divider that is shown and hidden together with the overdue row.
        /// </summary>
        private View ResumoFinanceiro_ovDV_division;
        /// <summary>
        /// Control that hides the overdue row; it is disabled during the hide animation and
        /// re-enabled by TimerElapsed.
        /// </summary>
        private ImageView ResumoFinanceiro_ovIV_TitulosAtrasados;
        /// <summary>
        /// Together with the layout below, one of two controls that both call
        /// MostrarTitulosAtrasados.
        /// </summary>
        private ImageView ResumoFinanceiro_Atrasados_Ic;
        private LinearLayout ResumoFinanceiro_ovLRL_Atrasados;
        /// <summary>
        /// The overdue-title row that the toggle animates; it starts hidden and only becomes
        /// Visible in MostrarTitulosAtrasados.
        /// </summary>
        private TableRow ResumoFinanceiro_ovRow_TitulosAtrasados;
        /// <summary>
        /// Holds only the most recent timer; startTimer replaces it on every toggle.
        /// </summary>
        private System.Timers.Timer timer;

        /// <summary>
        /// Changes only inside TimerElapsed, after the 400 ms delay, not when a control is tapped,
        /// so during a show animation it is still false.
        /// </summary>
        private bool isVisible = false;

        protected override void OnCreate (Bundle bundle)
        {
            base.OnCreate (bundle);
                // When FechandoActivity() returns true, setup stops before the layout is set and
                // before any view field is assigned, so those fields stay null.
                if (FechandoActivity ()) {
                    return;
                }
                // Must come before every FindViewById call below, which would otherwise find no
                // views.
                SetContentView (Resource.Layout.resumofinanceiro);
                idParceiro = Convert.ToInt64(Intent.GetStringExtra ("idParceiro"));

                // May return null; the branch at the summary block then fills every label with
                // "N/C".
                var resumo = repResumoFinanceiro.findResumoFinanceiro (idParceiro);

                ResumoFinanceiro_Atrasados_Ic = FindViewById<ImageView>(Resource.Id.ResumoFinanceiro_Atrasados_Ic);
                // Tapping the icon or the layout runs the same toggle, which hides the row again
                // when it is already shown.
                ResumoFinanceiro_Atrasados_Ic.Click += delegate
                {
                    MostrarTitulosAtrasados();
                };

                ResumoFinanceiro_ovLRL_Atrasados = FindViewById<LinearLayout>(Resource.Id.ResumoFinanceiro_ovLRL_Atrasados);
                ResumoFinanceiro_ovLRL_Atrasados.Click += delegate
                {
                    MostrarTitulosAtrasados();
                };

                ResumoFinanceiro_ovIV_TitulosAtrasados = FindViewById<ImageView>(Resource.Id.ResumoFinanceiro_ovIV_TitulosAtrasados);
                // Hides the row without checking isVisible; OcultarTitulosAtrasados expects the
                // row to be shown.
                ResumoFinanceiro_ovIV_TitulosAtrasados.Click += delegate
                {
                    OcultarTitulosAtrasados();
                };

                ResumoFinanceiro_ovRow_TitulosAtrasados = FindViewById<TableRow>(Resource.Id.ResumoFinanceiro_ovRow_TitulosAtrasados);

                ResumoFinanceiro_ovDV_division = FindViewById<View>(Resource.Id.ResumoFinanceiro_ovDV_division);

                // Used as the format provider for every "{0:C}" below, so currency text follows
                // this formatter rather than the thread's culture. Dates formatted with
                // ToShortDateString do not use it.
                var nfi = DCConfiguracoesMonetarias.GetNumberFormatter(true, null, TipoMonetario.Normal, null);


                // Each nullable field becomes its formatted value or "N/C". For example,
                // valorTitulosPagar null gives "N/C", while a value gives the currency string from
                // nfi. Counts, and the two figures maiorAntecipacao and numeroMaiorAtrasoTitulo,
                // are written with plain ToString and no currency format.
                if (resumo != null) {
                    // The name is written without an "N/C" fallback, and the else branch does not
                    // touch this label, so with no summary it keeps whatever text the layout gives
                    // it.
                    FindViewById<TextView>(Resource.Id.FiltroRelatorios_lblParceiro).Text = resumo.parceiro_nome;
                    FindViewById<TextView>(Resource.Id.ResumoFinanceiro_lblValorTitulosAPagar).Text = resumo.valorTitulosPagar.HasValue ? string.Format(nfi, "{0:C}", resumo.valorTitulosPagar.Value) : "N/C";
                    FindViewById<TextView>(Resource.Id.ResumoFinanceiro_lblValorTitulosAReceber).Text = resumo.valorTitulosReceber.HasValue ? string.Format(nfi, "{0:C}", resumo.valorTitulosReceber.Value) : "N/C";
                    FindViewById<TextView>(Resource.Id.ResumoFinanceiro_lblDisponivelVenda).Text = resumo.valorDisponivelVenda.HasValue ? string.Format(nfi, "{0:C}", resumo.valorDisponivelVenda.Value) : "N/C";
                    FindViewById<TextView>(Resource.Id.ResumoFinanceiro_lblNroCompras).Text = resumo.numeroCompras.HasValue ? resumo.numeroCompras.Value.ToString() : "N/C";

                    FindViewById<TextView>(Resource.Id.ResumoFinanceiro_lblPrimeiraCompraData).Text = resumo.dataPrimeiraCompra.HasValue ? resumo.dataPrimeiraCompra.Value.ToShortDateString() :"N/C";
                    FindViewById<TextView>(Resource.Id.ResumoFinanceiro_lblPrimeiraCompraValor).Text = resumo.valorPrimeiraCompra.HasValue ? string.Format(nfi, "{0:C}", resumo.valorPrimeiraCompra.Value) : "N/C";
                    FindViewById<TextView>(Resource.Id.ResumoFinanceiro_lblAntepenultimaCompraData).Text = resumo.dataAntepenultimaCompra.HasValue ? resumo.dataAntepenultimaCompra.Value.ToShortDateString() : "N/C";
                    FindViewById<TextView>(Resource.Id.ResumoFinanceiro_lblAntepenultimaCompraValor).Text = resumo.valorAntepenultimaCompra.HasValue ? string.Format(nfi, "{0:C}", resumo.valorAntepenultimaCompra.Value) : "N/C";
                    FindViewById<TextView>(Resource.Id.ResumoFinanceiro_lblPenultimaCompraData).Text = resumo.dataPenultimaCompra.HasValue ? resumo.dataPenultimaCompra.Value.ToShortDateString() : "N/C";
                    FindViewById<TextView>(Resource.Id.ResumoFinanceiro_lblPenultimaCompraValor).Text = resumo.valorPenultimaCompra.HasValue ? string.Format(nfi, "{0:C}", resumo.valorPenultimaCompra.Value) : "N/C";
                    FindViewById<TextView>(Resource.Id.ResumoFinanceiro_lblUltimaCompraData).Text = resumo.dataUltimaCompra.HasValue ? resumo.dataUltimaCompra.Value.ToShortDateString() : "N/C";
                    FindViewById<TextView>(Resource.Id.ResumoFinanceiro_lblUltimaCompraValor).Text = resumo.valorUltimaCompra.HasValue ? string.Format(nfi, "{0:C}", resumo.valorUltimaCompra.Value) : "N/C";
                    FindViewById<TextView>(Resource.Id.ResumoFinanceiro_lblMaiorCompraData).Text = resumo.dataMaiorCompra.HasValue ? resumo.dataMaiorCompra.Value.ToShortDateString() : "N/C";
                    FindViewById<TextView>(Resource.Id.ResumoFinanceiro_lblMaiorCompraValor).Text = resumo.valorMaiorCompra.HasValue ? string.Format(nfi, "{0:C}", resumo.valorMaiorCompra.Value) : "N/C";
                    FindViewById<TextView>(Resource.Id.ResumoFinanceiro_lblMaiorAcumuloData).Text = resumo.dataMaiorAcumulo.HasValue ? resumo.dataMaiorAcumulo.Value.ToShortDateString() : "N/C";
                    FindViewById<TextView>(Resource.Id.ResumoFinanceiro_lblMaiorAcumuloValor).Text = resumo.valorMaiorAcumulado.HasValue ? string.Format(nfi, "{0:C}", resumo.valorMaiorAcumulado.Value) : "N/C";

                    FindViewById<TextView>(Resource.Id.ResumoFinanceiro_lblNroTitAntec).Text = resumo.numeroTitulosAntecipados.HasValue ? resumo.numeroTitulosAntecipados.Value.ToString() : "N/C";
                    FindViewById<TextView>(Resource.Id.ResumoFinanceiro_lblMaiorAntecip).Text = resumo.maiorAntecipacao.HasValue ? resumo.maiorAntecipacao.Value.ToString() : "N/C";
                    FindViewById<TextView>(Resource.Id.ResumoFinanceiro_lblTitAtrasados).Text = resumo.numeroTitulosAtrasados.HasValue ? resumo.numeroTitulosAtrasados.Value.ToString() : "N/C";
                    FindViewById<TextView>(Resource.Id.ResumoFinanceiro_lblMaiorAtraso).Text = resumo.numeroMaiorAtrasoTitulo.HasValue ? resumo.numeroMaiorAtrasoTitulo.Value.ToString() : "N/C";
                    FindViewById<TextView>(Resource.Id.ResumoFinanceiro_lblNroTitPontuais).Text = resumo.numeroTitulosPontuais.HasValue ? resumo.numeroTitulosPontuais.Value.ToString() : "N/C";
                    FindViewById<TextView>(Resource.Id.ResumoFinanceiro_lblTitPendentes).Text = resumo.numeroTitulosPendentes.HasValue ? resumo.numeroTitulosPendentes.Value.ToString() : "N/C";
                    FindViewById<TextView>(Resource.Id.ResumoFinanceiro_lblSaldoTitEmAberto).Text = resumo.saldoTitulosReceber.HasValue ? string.Format(nfi, "{0:C}", resumo.saldoTitulosReceber.Value) : "N/C";
                    FindViewById<TextView>(Resource.Id.ResumoFinanceiro_lblTitVencidos).Text = resumo.numeroTitulosVencidos.HasValue ? resumo.numeroTitulosVencidos.Value.ToString() : "N/C";
                    FindViewById<TextView>(Resource.Id.ResumoFinanceiro_lblSaldoTitPendentes).Text = resumo.saldoTitulosVencidos.HasValue ? string.Format(nfi, "{0:C}", resumo.saldoTitulosVencidos.Value) : "N/C";
                    FindViewById<TextView>(Resource.Id.ResumoFinanceiro_lblChequesDev).Text = resumo.numeroChequesDevolvidos.HasValue ? resumo.numeroChequesDevolvidos.Value.ToString() : "N/C";
                    FindViewById<TextView>(Resource.Id.ResumoFinanceiro_lblNroPedidos).Text = resumo.numeroDePedidos.HasValue ? resumo.numeroDePedidos.Value.ToString() : "N/C";
                    FindViewById<TextView>(Resource.Id.ResumoFinanceiro_lblPrimeiroPedData).Text = resumo.dataPrimeiroPedido.HasValue ? resumo.dataPrimeiroPedido.Value.ToShortDateString() : "N/C";
                    FindViewById<TextView>(Resource.Id.ResumoFinanceiro_lblPrimeiroPedValor).Text = resumo.valorPrimeiroPedido.HasValue ? string.Format(nfi, "{0:C}", resumo.valorPrimeiroPedido.Value) : "N/C";
                    FindViewById<TextView>(Resource.Id.ResumoFinanceiro_lblAntepenultimoPedData).Text = resumo.dataAntePenultimoPedido.HasValue ? resumo.dataAntePenultimoPedido.Value.ToShortDateString() : "N/C";
                    FindViewById<TextView>(Resource.Id.ResumoFinanceiro_lblAntepenultimoPedValor).Text = resumo.valorAntePenultimoPedido.HasValue ? string.Format(nfi, "{0:C}", resumo.valorAntePenultimoPedido.Value) : "N/C";
                    FindViewById<TextView>(Resource.Id.ResumoFinanceiro_lblPenultimoPedData).Text = resumo.dataPenultimoPedido.HasValue ? resumo.dataPenultimoPedido.Value.ToShortDateString() : "N/C";
                    FindViewById<TextView>(Resource.Id.ResumoFinanceiro_lblPenultimoPedValor).Text = resumo.valorPenultimoPedido.HasValue ? string.Format(nfi, "{0:C}", resumo.valorPenultimoPedido.Value) : "N/C";
                    FindViewById<TextView>(Resource.Id.ResumoFinanceiro_lblUltimoPedData).Text = resumo.dataUltimoPedido.HasValue ? resumo.dataUltimoPedido.Value.ToShortDateString() : "N/C";
                    FindViewById<TextView>(Resource.Id.ResumoFinanceiro_lblUltimoPedValor).Text = resumo.valorUltimoPedido.HasValue ? string.Format(nfi, "{0:C}", resumo.valorUltimoPedido.Value) : "N/C";
                    FindViewById<TextView>(Resource.Id.ResumoFinanceiro_lblMaiorPedData).Text = resumo.dataMaiorPedido.HasValue ? resumo.dataMaiorPedido.Value.ToShortDateString() : "N/C";
                    FindViewById<TextView>(Resource.Id.ResumoFinanceiro_lblMaiorPedValor).Text = resumo.valorMaiorPedido.HasValue ? string.Format(nfi, "{0:C}", resumo.valorMaiorPedido.Value) : "N/C";
                } else {
                    // Sets the same labels as the branch above except the name label; a new
                    // summary label must be added to both branches.
                    FindViewById<TextView> (Resource.Id.ResumoFinanceiro_lblValorTitulosAPagar).Text = "N/C";
                    FindViewById<TextView> (Resource.Id.ResumoFinanceiro_lblValorTitulosAReceber).Text = "N/C";
                    FindViewById<TextView> (Resource.Id.ResumoFinanceiro_lblDisponivelVenda).Text = "N/C";
                    FindViewById<TextView> (Resource.Id.ResumoFinanceiro_lblNroCompras).Text = "N/C";
                    FindViewById<TextView> (Resource.Id.ResumoFinanceiro_lblPrimeiraCompraData).Text = "N/C";
                    FindViewById<TextView> (Resource.Id.ResumoFinanceiro_lblPrimeiraCompraValor).Text = "N/C";
                    FindViewById<TextView> (Resource.Id.ResumoFinanceiro_lblAntepenultimaCompraData).Text = "N/C";
                    FindViewById<TextView> (Resource.Id.ResumoFinanceiro_lblAntepenultimaCompraValor).Text = "N/C";
                    FindViewById<TextView> (Resource.Id.ResumoFinanceiro_lblPenultimaCompraData).Text = "N/C";
                    FindViewById<TextView> (Resource.Id.ResumoFinanceiro_lblPenultimaCompraValor).Text = "N/C";
                    FindViewById<TextView> (Resource.Id.ResumoFinanceiro_lblUltimaCompraData).Text = "N/C";
                    FindViewById<TextView> (Resource.Id.ResumoFinanceiro_lblUltimaCompraValor).Text = "N/C";
                    FindViewById<TextView> (Resource.Id.ResumoFinanceiro_lblMaiorCompraData).Text = "N/C";
                    FindViewById<TextView> (Resource.Id.ResumoFinanceiro_lblMaiorCompraValor).Text = "N/C";
                    FindViewById<TextView> (Resource.Id.ResumoFinanceiro_lblMaiorAcumuloData).Text = "N/C";
                    FindViewById<TextView> (Resource.Id.ResumoFinanceiro_lblMaiorAcumuloValor).Text = "N/C";
                    FindViewById<TextView> (Resource.Id.ResumoFinanceiro_lblNroTitAntec).Text = "N/C";
                    FindViewById<TextView> (Resource.Id.ResumoFinanceiro_lblMaiorAntecip).Text = "N/C";
                    FindViewById<TextView> (Resource.Id.ResumoFinanceiro_lblTitAtrasados).Text = "N/C";
                    FindViewById<TextView> (Resource.Id.ResumoFinanceiro_lblMaiorAtraso).Text = "N/C";
                    FindViewById<TextView> (Resource.Id.ResumoFinanceiro_lblNroTitPontuais).Text = "N/C";
                    FindViewById<TextView> (Resource.Id.ResumoFinanceiro_lblTitPendentes).Text = "N/C";
                    FindViewById<TextView> (Resource.Id.ResumoFinanceiro_lblSaldoTitEmAberto).Text = "N/C";
                    FindViewById<TextView> (Resource.Id.ResumoFinanceiro_lblTitVencidos).Text = "N/C";
                    FindViewById<TextView> (Resource.Id.ResumoFinanceiro_lblSaldoTitPendentes).Text = "N/C";
                    FindViewById<TextView> (Resource.Id.ResumoFinanceiro_lblChequesDev).Text = "N/C";
                    FindViewById<TextView> (Resource.Id.ResumoFinanceiro_lblNroPedidos).Text = "N/C";
                    FindViewById<TextView> (Resource.Id.ResumoFinanceiro_lblPrimeiroPedData).Text = "N/C";
                    FindViewById<TextView> (Resource.Id.ResumoFinanceiro_lblPrimeiroPedValor).Text = "N/C";
                    FindViewById<TextView> (Resource.Id.ResumoFinanceiro_lblAntepenultimoPedData).Text = "N/C";
                    FindViewById<TextView> (Resource.Id.ResumoFinanceiro_lblAntepenultimoPedValor).Text = "N/C";
                    FindViewById<TextView> (Resource.Id.ResumoFinanceiro_lblPenultimoPedData).Text = "N/C";
                    FindViewById<TextView> (Resource.Id.ResumoFinanceiro_lblPenultimoPedValor).Text = "N/C";
                    FindViewById<TextView> (Resource.Id.ResumoFinanceiro_lblUltimoPedData).Text = "N/C";
                    FindViewById<TextView> (Resource.Id.ResumoFinanceiro_lblUltimoPedValor).Text = "N/C";
                    FindViewById<TextView> (Resource.Id.ResumoFinanceiro_lblMaiorPedData).Text = "N/C";
                    FindViewById<TextView> (Resource.Id.ResumoFinanceiro_lblMaiorPedValor).Text = "N/C";
                }

                // Fetched independently of the summary, so the overdue rows can be filled even
                // when the summary is null. If this result is null, none of these fifteen labels
                // is set and they keep their layout text.
                Titulo titulosAtrasa = repResumoFinanceiro.findTitulosAtrasados (idParceiro);
                if (titulosAtrasa != null) {
                    // Descriptions are tested against null and then ToString'd, quantities use
                    // HasValue, and values are currency-formatted with the same nfi as above.
                    FindViewById<TextView> (Resource.Id.ResumoFinanceiro_lblTituloDescricao1).Text = titulosAtrasa.descricao1 != null ? titulosAtrasa.descricao1.ToString () : "N/C";
                    FindViewById<TextView> (Resource.Id.ResumoFinanceiro_lblTituloDescricao2).Text = titulosAtrasa.descricao2 != null ? titulosAtrasa.descricao2.ToString () : "N/C";
                    FindViewById<TextView> (Resource.Id.ResumoFinanceiro_lblTituloDescricao3).Text = titulosAtrasa.descricao3 != null ? titulosAtrasa.descricao3.ToString () : "N/C";
                    FindViewById<TextView> (Resource.Id.ResumoFinanceiro_lblTituloDescricao4).Text = titulosAtrasa.descricao4 != null ? titulosAtrasa.descricao4.ToString () : "N/C";
                    FindViewById<TextView> (Resource.Id.ResumoFinanceiro_lblTituloDescricao5).Text = titulosAtrasa.descricao5 != null ? titulosAtrasa.descricao5.ToString () : "N/C";

                    FindViewById<TextView> (Resource.Id.ResumoFinanceiro_TitulosAtraText).Text = titulosAtrasa.quantidade1.HasValue ? titulosAtrasa.quantidade1.Value.ToString () : "N/C";
                    FindViewById<TextView> (Resource.Id.ResumoFinanceiro_TitulosAtraText2).Text = titulosAtrasa.quantidade2.HasValue ? titulosAtrasa.quantidade2.Value.ToString () : "N/C";
                    FindViewById<TextView> (Resource.Id.ResumoFinanceiro_TitulosAtraText3).Text = titulosAtrasa.quantidade3.HasValue ? titulosAtrasa.quantidade3.Value.ToString () : "N/C";
                    FindViewById<TextView> (Resource.Id.ResumoFinanceiro_TitulosAtraText4).Text = titulosAtrasa.quantidade4.HasValue ? titulosAtrasa.quantidade4.Value.ToString () : "N/C";
                    FindViewById<TextView> (Resource.Id.ResumoFinanceiro_TitulosAtraText5).Text = titulosAtrasa.quantidade5.HasValue ? titulosAtrasa.quantidade5.Value.ToString () : "N/C";

                    FindViewById<TextView> (Resource.Id.ResumoFinanceiro_TitulosValorText1).Text = titulosAtrasa.valor1.HasValue ? string.Format (nfi, "{0:C}", titulosAtrasa.valor1.Value) : "N/C";
                    FindViewById<TextView> (Resource.Id.ResumoFinanceiro_TitulosValorText2).Text = titulosAtrasa.valor2.HasValue ? string.Format (nfi, "{0:C}", titulosAtrasa.valor2.Value) : "N/C";
                    FindViewById<TextView> (Resource.Id.ResumoFinanceiro_TitulosValorText3).Text = titulosAtrasa.valor3.HasValue ? string.Format (nfi, "{0:C}", titulosAtrasa.valor3.Value) : "N/C";
                    FindViewById<TextView> (Resource.Id.ResumoFinanceiro_TitulosValorText4).Text = titulosAtrasa.valor4.HasValue ? string.Format (nfi, "{0:C}", titulosAtrasa.valor4.Value) : "N/C";
                    FindViewById<TextView> (Resource.Id.ResumoFinanceiro_TitulosValorText5).Text = titulosAtrasa.valor5.HasValue ? string.Format (nfi, "{0:C}", titulosAtrasa.valor5.Value) : "N/C";
                }
        }

        /// <summary>
        /// Toggles the row: when it is already shown, the call becomes a hide. Otherwise it
        /// disables both show controls, makes the row and divider Visible before starting the
        /// appear animation, and leaves the final state change to TimerElapsed.
        /// </summary>
        protected void MostrarTitulosAtrasados()
        {
            if (isVisible)
            {
                OcultarTitulosAtrasados();
                return;
            }

            // While isVisible is still false, a second tap here would restart the show sequence.
            // Disabling both controls blocks that until TimerElapsed sets Clickable back to true.
            ResumoFinanceiro_Atrasados_Ic.Clickable = false;
            ResumoFinanceiro_ovLRL_Atrasados.Clickable = false;

            // The row must be Visible before StartAnimation, or the appear animation would run on
            // a view that is not drawn.
            ResumoFinanceiro_ovRow_TitulosAtrasados.Visibility = ViewStates.Visible;
            ResumoFinanceiro_ovDV_division.Visibility = ViewStates.Visible;

            var animacao = AnimationUtils.LoadAnimation(ApplicationContext, Resource.Animation.anm_aparecer_qtd_titulosatrasados);
            ResumoFinanceiro_ovRow_TitulosAtrasados.StartAnimation(animacao);
            startTimer();
        }

        /// <summary>
        /// Only starts the disappear animation. The row stays Visible and takes no space change
        /// until TimerElapsed sets it to Gone 400 ms later, and the branch TimerElapsed takes
        /// depends on isVisible being true when this runs.
        /// </summary>
        private void OcultarTitulosAtrasados()
        {
            // Blocks repeated hide taps until TimerElapsed re-enables this control.
            ResumoFinanceiro_ovIV_TitulosAtrasados.Clickable = false;
            var animacao = AnimationUtils.LoadAnimation (ApplicationContext, Resource.Animation.anm_desaparecer_qtd_titulosatrasados);
            ResumoFinanceiro_ovRow_TitulosAtrasados.StartAnimation (animacao);

            startTimer();
        }

        private void startTimer()
        {
            // The previous timer is stopped before a new one is assigned to the field, since
            // TimerElapsed stops only the timer the field holds when it runs.
            if (timer != null)
            {
                timer.Stop();
            }
            // A fresh timer is created on each toggle; Elapsed is raised on a thread-pool thread,
            // not the UI thread.
            timer = new System.Timers.Timer();
            // Setting Enabled to true already starts the timer, so the Start call below leaves it
            // running as before. AutoReset keeps its default, so Elapsed repeats every 400 ms
            // until TimerElapsed stops it.
            timer.Enabled = true;
            // The 400 ms here is the only delay between the start of an animation and the final
            // visibility and Clickable state.
            timer.Interval = 400;
            timer.Elapsed += TimerElapsed;
            timer.Start();
        }

        /// <summary>
        /// Finishes whichever toggle is in progress, chosen by isVisible. Show trace: isVisible
        /// false, row Visible, 400 ms later the else branch stops the timer, re-enables both show
        /// controls and sets isVisible true. Hide trace: isVisible true, 400 ms later the row and
        /// divider become Gone, the hide control is re-enabled and isVisible becomes false.
        /// </summary>
        private void TimerElapsed(object sender, ElapsedEventArgs e)
        {
            // Views and isVisible are touched only inside this UI-thread callback, because Android
            // views may not be changed from the timer's thread.
            RunOnUiThread(() =>
            {
                if (isVisible)
                {
                    ResumoFinanceiro_ovRow_TitulosAtrasados.Visibility = ViewStates.Gone;
                    ResumoFinanceiro_ovDV_division.Visibility = ViewStates.Gone;
                    // Stopping here matters because the timer auto-resets; left running, it would
                    // fire again every 400 ms and flip isVisible back and forth.
                    timer.Stop();
                    ResumoFinanceiro_ovIV_TitulosAtrasados.Clickable = true;
                    isVisible = false;
                }
                else
                {
                    // Same stop as in the hide branch; without it the next tick would take the
                    // hide branch and collapse the row that was just shown.
                    timer.Stop();
                    ResumoFinanceiro_Atrasados_Ic.Clickable = true;
                    ResumoFinanceiro_ovLRL_Atrasados.Clickable = true;
                    isVisible = true;
                }
            });
        }
    }
}
