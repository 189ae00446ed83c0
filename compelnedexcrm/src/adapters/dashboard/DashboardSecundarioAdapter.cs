/*
 * Builds the cards of a secondary dashboard list, one Android view for each KPI, and hands them to
 * the ListView. GetView picks a builder from the KPI's tab category and template. The builder
 * inflates a layout, reads figures from the business-object classes, fills text views and
 * Microcharts gauges, and stores the view in a static dictionary keyed by KPI id. GetView then
 * returns that stored view, and it caches an error card when no builder stored one. Builders share
 * the convertView field and the static funnel item. Popup pickers write the chosen harvest,
 * partners and funnel into fields that the search and rebuild handlers read later.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using Android.App;
using Android.Content;
using Android.Views;
using Android.Graphics;
using com.pelnedex.crm.domain;
using Android.Widget;
using Android.Util;
using com.pelnedex.crm.arquitetura.cm.geral;
using Microcharts.Droid;
using Microcharts;
using com.pelnedex.crm.activities.dashboard;
using com.pelnedex.crm.activities;
using CRM.DAO.interfaces;
using CRM.DAO;
using System.Globalization;
using CRM.Entidades.entidades;
using CRM.Regras.regras;
using System.Threading.Tasks;
using Entidades = CRM.Entidades;
using Utils = com.pelnedex.crm.utils;

namespace com.pelnedex.crm.adapters.dashboard
{
    /// <summary>
    /// Extends ArrayAdapter&lt;KPI&gt; but keeps its own list in itens. Count and GetView read only
    /// that list, so the base adapter's copy matters only for members not overridden here, such as
    /// GetItem.
    /// </summary>
    class DashboardSecundarioAdapter : ArrayAdapter<KPI>
    {
        /// <summary>
        /// The hosting dashboard activity. It is the Android context for inflating layouts and
        /// reading resources and strings. It runs code on the UI thread for the progress bars and
        /// provides the popup selectors that the filter fields open.
        /// </summary>
        ConsultaDashboardPrincipalActivity context;
        /// <summary>
        /// Backing list for Count and GetView. It starts as the list given to the constructor and
        /// AddAll appends to it, so every row position indexes into this list.
        /// </summary>
        private List<KPI> itens { get; set; }
        /// <summary>
        /// This static formatter is shared by every card. The billing card changes its decimal
        /// digits for a moment, so formatting elsewhere during that time would see 0 digits.
        /// </summary>
        public static NumberFormatInfo configMonetario { get; set; } = DCConfiguracoesMonetarias.GetNumberFormatter();
        /// <summary>
        /// Cached views keyed by KPI id. The field is static, but the constructor replaces it, so
        /// each new adapter starts with an empty cache while the old views stay reachable only
        /// through the old instance.
        /// </summary>
        static Dictionary<long, View> KPisJaCarregadas = new Dictionary<long, View>();
        int TotalItens;
        /// <summary>
        /// Static, so it outlives any one adapter. Both the funnel builder and the credit-limit
        /// builder write it. The funnel picker passes its current value back to the funnel builder
        /// after the user selects a funnel.
        /// </summary>
        static KPI TotalDeOportunidadesAtivasPorEtapa;
        int contador;
        /// <summary>
        /// Shared across all cards, not a local. The builders assign it, and the credit-limit and
        /// funnel builders reuse it when it is non-null, so their result depends on which card was
        /// built before.
        /// </summary>
        View convertView;
        /// <summary>
        /// Harvest chosen in the credit-limit card's picker. It is null until a selection is made,
        /// and it is set back to null when any of the three pickers in this class is cancelled.
        /// While it is null, the credit-limit lookup does nothing.
        /// </summary>
        Safra safra;
        /// <summary>
        /// Partner chosen in the credit-limit card's picker. Only its IDParceiro is sent to the two
        /// limit queries, together with the harvest id for the first one.
        /// </summary>
        Parceiro parceiroLimiteCredito;
        /// <summary>
        /// Partner chosen in the open-balance card's picker. While it is null, the open-balance
        /// search calls the parameterless BO overload and lists every balance.
        /// </summary>
        Parceiro parceiroSaldoEmAberto;

        /// <summary>
        /// Read from DateTime.Now on every access. A card built around midnight at month end can
        /// mix two months.
        /// </summary>
        public int NumeroMesAtual { get { return DateTime.Now.Month; } }
        /// <summary>
        /// January wraps to 12. Callers pair this with the previous year themselves.
        /// </summary>
        public int NumeroMesPassado { get { return DateTime.Now.Month - 1 != 0 ? DateTime.Now.Month - 1 : 12; } }
        /// <summary>
        /// Current year, read again from the clock on each access like the month properties.
        /// </summary>
        public int NumeroAnoAtual { get { return DateTime.Now.Year; } }
        /// <summary>
        /// Used together with NumeroMesPassado only when the current month is January, so that the
        /// previous month is looked up in the year before.
        /// </summary>
        public int NumeroAnoPassado { get { return DateTime.Now.Year - 1; } }

        /// <summary>
        /// Holds the text views and chart of one card. It derives from Java.Lang.Object because
        /// View.Tag accepts only Java objects, and GetView attaches one holder to each card it
        /// builds.
        /// </summary>
        internal class ViewHolder : Java.Lang.Object
        {
            internal TextView ovTXT_Titulo;
            internal TextView ovTXT_AtendimentosPlanejados;
            internal TextView ovTXT_AtendimentosRealizados;
            internal TextView ovTXT_RealizadosMesAnterior;
            internal TextView ovTXT_FaltanteParaMeta;
            internal TextView ovTXT_VariacaoMensal;
            internal TextView ovLBL_MesAnterior;
            internal TextView ovLBL_MesAtual;
            internal TextView ovTXT_Porcentagem;
            internal TextView ovTXT_ErroMeta;
            internal ChartView Graph;
            internal TextView ovTXT_GanhasMesAnterior;
            internal TextView ovTXT_OportunidadesPlanejadas;
            internal TextView ovTXT_OportunidadesGanhas;
            internal TextView ovTXT_DiasFecharMes1;
            internal TextView ovTXT_DiasFecharMes2;
            internal TextView ovTXT_SaldoEntregaFutura;
            internal TextView ovTXT_Evolucao;
        }

        /// <summary>
        /// The layout resource passed to the base constructor is never inflated here, because
        /// GetView builds every view itself and does not call the base implementation.
        /// </summary>
        public DashboardSecundarioAdapter(ConsultaDashboardPrincipalActivity context, List<KPI> list, int TotalItens) : base(context, Android.Resource.Layout.SimpleListItem1, list)
        {
            this.context = context;
            itens = list;
            this.TotalItens = TotalItens;
            // Resets the static cache so cards from an earlier adapter are not returned for this
            // list.
            KPisJaCarregadas = new Dictionary<long, View>();
        }
        /// <summary>
        /// Adds the collection to the base adapter and also appends it to itens. Count and GetView
        /// read itens, so without the second step the new items would never appear as rows of this
        /// adapter.
        /// </summary>
        public override void AddAll(System.Collections.ICollection collection)
        {
            base.AddAll(collection);
            this.itens.AddRange(collection.Cast<KPI>());
        }
        /// <summary>
        /// Counts itens rather than the base adapter's items. This keeps the row count in step with
        /// the list that GetView indexes.
        /// </summary>
        public override int Count { get { return itens.Count; } }

        /// <summary>
        /// Returns the row position, not the KPI id, so item ids follow the order of itens. The
        /// view cache, by contrast, is keyed by IDKPI.
        /// </summary>
        public override long GetItemId(int position)
        {
            return position;
        }

        /// <summary>
        /// Inside this method convertView names the parameter, which hides the field of the same
        /// name, so every assignment below changes the parameter and not the field. The recycled
        /// view that the ListView offers is never reused. It is overwritten by a new card or
        /// ignored in favour of the cached one.
        /// </summary>
        public override View GetView(int position, View convertView, ViewGroup parent)
        {
            // Build a card only when its KPI id is not yet cached. The cache is keyed by IDKPI,
            // not by position, so two items with the same id share one view.
            if (!KPisJaCarregadas.ContainsKey(itens[position].IDKPI))
            {
                // The culture code comes from configuration and defaults to pt-BR. It is used only
                // for month names.
                string sDateTimeFormat = new ConfiguracoesBO().GetConfiguracao(DCConfiguracao.TRDZ_MOBILE)?.Valor ?? "pt-BR";
                // GetCultureInfo throws CultureNotFoundException when the configured code is not a
                // known culture name, and this method does not catch it, so a bad setting stops
                // the card from being built.
                CultureInfo culture = CultureInfo.GetCultureInfo(sDateTimeFormat);

                // Only GetMonthName is used from this object. The culture therefore affects the
                // month labels only, while the numbers formatted with ToString follow the thread's
                // current culture.
                DateTimeFormatInfo dtfi = culture.DateTimeFormat;

                // item and itens[position] are the same KPI. The cache checks before and after the
                // switch still index itens[position] directly.
                KPI item = itens[position];
                // A new holder for each card. Each branch fills only the fields that its layout
                // has and leaves the rest null.
                ViewHolder viewHolder = new ViewHolder();
                // The category picks the family of card, and an inner switch on Template picks the
                // builder. Any combination without a case leaves this id out of the cache, and the
                // fallback below then builds an error card.
                switch (item.IDCategoriaAbas)
                {
                    case Entidades.enums.CategoriaWidgetAbas.OperacaoAtendimentos:
                        // Previous month of the previous year when the current month is January.
                        // For example, in January 2024 the filter is December 2023.
                        List<KPIAtendimento> listKPIAtendimentoMesAnterior = new KPIAtendimentoBO().GetByUsuario().Where(x => NumeroMesPassado == x.DataRegistro.Month && (NumeroMesAtual == 1 ? NumeroAnoPassado : NumeroAnoAtual) == x.DataRegistro.Year).ToList();
                        // GetByUsuario runs a second time for the current month. Both lists are
                        // filtered in memory by the month and year of DataRegistro.
                        List<KPIAtendimento> listKPIAtendimentoMesAtual = new KPIAtendimentoBO().GetByUsuario().Where(x => NumeroMesAtual == x.DataRegistro.Month && NumeroAnoAtual == x.DataRegistro.Year).ToList();
                        // These locals are declared in the first section but are in scope for the
                        // whole outer switch. That is why the opportunity cases below can pass
                        // variacaoMensal as an out argument.
                        decimal totalAtendimentosMesAnterior = (decimal)0, totalAtendimentosMesAtual = (decimal)0, variacaoMensal = (decimal)0;

                        switch (item.Template)
                        {
                            case Entidades.enums.TemplateKPI.TotalDeAtendimentosReais:
                                totalAtendimentosMesAnterior = listKPIAtendimentoMesAnterior.Sum(x => x.AtendimentosClientes);
                                totalAtendimentosMesAtual = listKPIAtendimentoMesAtual.Sum(x => x.AtendimentosClientes);
                                // The sign is flipped so growth is positive. For example, 40 last
                                // month and 50 now gives ((40-50)/40)*-100 = 25%. With no activity
                                // last month the result is 0 when both months are zero and 100
                                // otherwise, which avoids dividing by zero.
                                variacaoMensal = totalAtendimentosMesAnterior == 0 ? (totalAtendimentosMesAtual == 0 ? 0 : 100) : ((totalAtendimentosMesAnterior - totalAtendimentosMesAtual) / totalAtendimentosMesAnterior) * -100;
                                // Inflated with a null root and attachToRoot false, so the root's
                                // layout_ attributes are ignored. The ListView supplies layout
                                // parameters when it adds the view.
                                convertView = LayoutInflater.From(context).Inflate(Resource.Layout.item_simples, null, false);
                                viewHolder.ovTXT_Titulo = convertView.FindViewById<TextView>(Resource.Id.ovTXT_Titulo);
                                viewHolder.ovTXT_AtendimentosRealizados = convertView.FindViewById<TextView>(Resource.Id.ovTXT_AtendimentosRealizados);
                                viewHolder.ovTXT_VariacaoMensal = convertView.FindViewById<TextView>(Resource.Id.ovTXT_VariacaoMensal);
                                // Each lookup is null-checked because the layout may lack that id.
                                // A missing view is simply left out of the card instead of failing
                                // the build.
                                if (viewHolder.ovTXT_Titulo != null)
                                    viewHolder.ovTXT_Titulo.Text = item.Titulo;
                                if (viewHolder.ovTXT_AtendimentosRealizados != null)
                                    viewHolder.ovTXT_AtendimentosRealizados.Text = totalAtendimentosMesAtual.ToString();
                                if (viewHolder.ovTXT_VariacaoMensal != null)
                                {
                                    // A variation of exactly zero counts as growth and is painted
                                    // green. Only a strict decline turns the text red.
                                    if (variacaoMensal < 0)
                                        viewHolder.ovTXT_VariacaoMensal.SetTextColor(Android.Content.Res.ColorStateList.ValueOf(Color.Red));
                                    else
                                        viewHolder.ovTXT_VariacaoMensal.SetTextColor(Android.Content.Res.ColorStateList.ValueOf(Color.Green));
                                }
                                // F2 always prints two decimals. For example, 25 becomes 25.00 in
                                // cultures whose decimal separator is a dot, followed by a space
                                // and the percent sign.
                                if (viewHolder.ovTXT_VariacaoMensal != null)
                                    viewHolder.ovTXT_VariacaoMensal.Text = variacaoMensal.ToString("F2") + " %";
                                // The Where/Any test has the same result as ContainsKey. It guards
                                // Add, which throws ArgumentException when the key is already
                                // present.
                                if (!KPisJaCarregadas.Where(x => x.Key == item.IDKPI).Any())
                                    KPisJaCarregadas.Add(item.IDKPI, convertView);
                                break;
                            // Same card as the previous case, built from AtendimentosNaoClientes.
                            // For example, 10 last month and 8 now gives ((10-8)/10)*-100 = -20,
                            // shown as -20.00 % in red.
                            case Entidades.enums.TemplateKPI.TotalDeAtendimentosPotenciais:
                                totalAtendimentosMesAnterior = listKPIAtendimentoMesAnterior.Sum(x => x.AtendimentosNaoClientes);
                                totalAtendimentosMesAtual = listKPIAtendimentoMesAtual.Sum(x => x.AtendimentosNaoClientes);
                                variacaoMensal = totalAtendimentosMesAnterior == 0 ? (totalAtendimentosMesAtual == 0 ? 0 : 100) : ((totalAtendimentosMesAnterior - totalAtendimentosMesAtual) / totalAtendimentosMesAnterior) * -100;
                                convertView = LayoutInflater.From(context).Inflate(Resource.Layout.item_simples, null, false);
                                viewHolder.ovTXT_Titulo = convertView.FindViewById<TextView>(Resource.Id.ovTXT_Titulo);
                                viewHolder.ovTXT_AtendimentosRealizados = convertView.FindViewById<TextView>(Resource.Id.ovTXT_AtendimentosRealizados);
                                viewHolder.ovTXT_VariacaoMensal = convertView.FindViewById<TextView>(Resource.Id.ovTXT_VariacaoMensal);
                                if (viewHolder.ovTXT_Titulo != null)
                                    viewHolder.ovTXT_Titulo.Text = item.Titulo;
                                if (viewHolder.ovTXT_AtendimentosRealizados != null)
                                    viewHolder.ovTXT_AtendimentosRealizados.Text = totalAtendimentosMesAtual.ToString();
                                if (viewHolder.ovTXT_VariacaoMensal != null)
                                {
                                    if (variacaoMensal < 0)
                                        viewHolder.ovTXT_VariacaoMensal.SetTextColor(Android.Content.Res.ColorStateList.ValueOf(Color.Red));
                                    else
                                        viewHolder.ovTXT_VariacaoMensal.SetTextColor(Android.Content.Res.ColorStateList.ValueOf(Color.Green));
                                }
                                if (viewHolder.ovTXT_VariacaoMensal != null)
                                    viewHolder.ovTXT_VariacaoMensal.Text = variacaoMensal.ToString("F2") + " %";
                                if (!KPisJaCarregadas.Where(x => x.Key == item.IDKPI).Any())
                                    KPisJaCarregadas.Add(item.IDKPI, convertView);
                                break;
                            // Adds the client and non-client visits for each month, so the card
                            // shows the combined total. For example, 30 client and 12 non-client
                            // visits this month show 42.
                            case Entidades.enums.TemplateKPI.TotalDeAtendimentosEmpresa:
                                decimal AtendimentosMesAnteriorClientes = listKPIAtendimentoMesAnterior.Sum(x => x.AtendimentosClientes);
                                decimal AtendimentosMesAnteriorNaoClientes = listKPIAtendimentoMesAnterior.Sum(x => x.AtendimentosNaoClientes);
                                decimal AtendimentosMesAtualClientes = listKPIAtendimentoMesAtual.Sum(x => x.AtendimentosClientes);
                                decimal AtendimentosMesAtualNaoClientes = listKPIAtendimentoMesAtual.Sum(x => x.AtendimentosNaoClientes);
                                totalAtendimentosMesAnterior = AtendimentosMesAnteriorClientes + AtendimentosMesAnteriorNaoClientes;
                                totalAtendimentosMesAtual = AtendimentosMesAtualClientes + AtendimentosMesAtualNaoClientes;
                                // Unlike the other templates, a zero previous month always gives
                                // 100, even when the current month is also zero.
                                variacaoMensal = totalAtendimentosMesAnterior == 0 ? 100 : ((totalAtendimentosMesAnterior - totalAtendimentosMesAtual) / totalAtendimentosMesAnterior) * -100;
                                convertView = LayoutInflater.From(context).Inflate(Resource.Layout.item_simples, null, false);
                                viewHolder.ovTXT_Titulo = convertView.FindViewById<TextView>(Resource.Id.ovTXT_Titulo);
                                viewHolder.ovTXT_AtendimentosRealizados = convertView.FindViewById<TextView>(Resource.Id.ovTXT_AtendimentosRealizados);
                                viewHolder.ovTXT_VariacaoMensal = convertView.FindViewById<TextView>(Resource.Id.ovTXT_VariacaoMensal);
                                if (viewHolder.ovTXT_Titulo != null)
                                    viewHolder.ovTXT_Titulo.Text = item.Titulo;
                                if (viewHolder.ovTXT_AtendimentosRealizados != null)
                                    viewHolder.ovTXT_AtendimentosRealizados.Text = totalAtendimentosMesAtual.ToString();
                                if (viewHolder.ovTXT_VariacaoMensal != null)
                                {
                                    if (variacaoMensal < 0)
                                        viewHolder.ovTXT_VariacaoMensal.SetTextColor(Android.Content.Res.ColorStateList.ValueOf(Color.Red));
                                    else
                                        viewHolder.ovTXT_VariacaoMensal.SetTextColor(Android.Content.Res.ColorStateList.ValueOf(Color.Green));
                                }
                                if (viewHolder.ovTXT_VariacaoMensal != null)
                                    viewHolder.ovTXT_VariacaoMensal.Text = variacaoMensal.ToString("F2") + " %";
                                if (!KPisJaCarregadas.Where(x => x.Key == item.IDKPI).Any())
                                    KPisJaCarregadas.Add(item.IDKPI, convertView);
                                break;
                            // The only visit template with a goal. Its totals come from
                            // AtendimentosComAtividade, and the card compares them with the goal
                            // returned by VerificaMetas, both as a remaining amount and as a
                            // gauge.
                            case Entidades.enums.TemplateKPI.TotalDeAtendimentosComAtividade:
                                totalAtendimentosMesAnterior = listKPIAtendimentoMesAnterior.Sum(x => x.AtendimentosComAtividade);
                                totalAtendimentosMesAtual = listKPIAtendimentoMesAtual.Sum(x => x.AtendimentosComAtividade);
                                variacaoMensal = totalAtendimentosMesAnterior == 0 ? (totalAtendimentosMesAtual == 0 ? 0 : 100) : ((totalAtendimentosMesAnterior - totalAtendimentosMesAtual) / totalAtendimentosMesAnterior) * -100;
                                Entidades.enums.IndicadorMeta tipoIndicadorMeta = Entidades.enums.IndicadorMeta.Atendimento;
                                // buscando regras de qual meta esta atrelado o KPI
                                Entidades.entidades.MetaPorIndicador itemMetaPorIndicador = VerificaMetas(tipoIndicadorMeta, item.Template);
                                // A non-null goal selects the planning layout with the gauge. A
                                // null goal selects the no-goal error card in the else branch.
                                if (itemMetaPorIndicador != null)
                                {
                                    convertView = LayoutInflater.From(context).Inflate(Resource.Layout.item_planejamento_desempenho_vendas, null, false);

                                    int _color = 0;
                                    // The value is a color resource id taken from the package
                                    // name. It stays 0 for any package not in the list, and
                                    // GetColor then receives 0.
                                    _color = GetContextColor(_color);

                                    // The planning layout has more fields than the simple card:
                                    // planned, done, previous month, both month labels, the
                                    // remaining amount, the variation and the gauge percentage.
                                    viewHolder.ovTXT_Titulo = convertView.FindViewById<TextView>(Resource.Id.ovTXT_Titulo);
                                    viewHolder.ovTXT_AtendimentosPlanejados = convertView.FindViewById<TextView>(Resource.Id.ovTXT_AtendimentosPlanejados);
                                    viewHolder.ovTXT_AtendimentosRealizados = convertView.FindViewById<TextView>(Resource.Id.ovTXT_AtendimentosRealizados);
                                    viewHolder.ovTXT_RealizadosMesAnterior = convertView.FindViewById<TextView>(Resource.Id.ovTXT_RealizadosMesAnterior);
                                    viewHolder.ovLBL_MesAnterior = convertView.FindViewById<TextView>(Resource.Id.ovLBL_MesAnterior);
                                    viewHolder.ovLBL_MesAtual = convertView.FindViewById<TextView>(Resource.Id.ovLBL_MesAtual);
                                    viewHolder.ovTXT_FaltanteParaMeta = convertView.FindViewById<TextView>(Resource.Id.ovTXT_FaltanteParaMeta);
                                    viewHolder.ovTXT_VariacaoMensal = convertView.FindViewById<TextView>(Resource.Id.ovTXT_VariacaoMensal);
                                    viewHolder.ovTXT_Porcentagem = convertView.FindViewById<TextView>(Resource.Id.ovTXT_Porcentagem);
                                    if (viewHolder.ovTXT_Titulo != null)
                                        viewHolder.ovTXT_Titulo.Text = item.Titulo;
                                    // With a daily plan, the monthly target is the daily goal
                                    // times the days in the current month. For example, a daily
                                    // goal of 5 in a 31-day month shows 155. A monthly plan shows
                                    // DadosDaMeta unchanged.
                                    if (viewHolder.ovTXT_AtendimentosPlanejados != null)
                                        if (itemMetaPorIndicador.Planejamento == Entidades.enums.PlanejamentoMeta.PlanejamentoDiario)
                                            viewHolder.ovTXT_AtendimentosPlanejados.Text = ((System.Decimal)System.DateTime.DaysInMonth(System.DateTime.Now.Year, (int)NumeroMesAtual) * itemMetaPorIndicador.DadosDaMeta).ToString();
                                        else
                                            viewHolder.ovTXT_AtendimentosPlanejados.Text = itemMetaPorIndicador.DadosDaMeta.ToString();
                                    if (viewHolder.ovTXT_AtendimentosRealizados != null)
                                        viewHolder.ovTXT_AtendimentosRealizados.Text = totalAtendimentosMesAtual.ToString();
                                    // The previous month's total is shown next to the current one,
                                    // under the month labels filled just below.
                                    if (viewHolder.ovTXT_RealizadosMesAnterior != null)
                                        viewHolder.ovTXT_RealizadosMesAnterior.Text = totalAtendimentosMesAnterior.ToString();
                                    // GetMonthName takes 1 to 12. NumeroMesPassado turns January
                                    // into 12, so the label then shows December's name in the
                                    // configured culture.
                                    if (viewHolder.ovLBL_MesAnterior != null)
                                        viewHolder.ovLBL_MesAnterior.Text = dtfi.GetMonthName(NumeroMesPassado).ToUpper() ?? "";
                                    if (viewHolder.ovLBL_MesAtual != null)
                                        viewHolder.ovLBL_MesAtual.Text = dtfi.GetMonthName(NumeroMesAtual).ToUpper() ?? "";
                                    if (viewHolder.ovTXT_FaltanteParaMeta != null)
                                    {
                                        // Remaining amount for the month, computed with the same
                                        // target as the planned view. For example, a target of 155
                                        // with 120 visits gives 35, shown as + 35 followed by the
                                        // localized goal message.
                                        var saldo = 0m;
                                        if (itemMetaPorIndicador.Planejamento == Entidades.enums.PlanejamentoMeta.PlanejamentoDiario)
                                            saldo = ((System.Decimal)System.DateTime.DaysInMonth(System.DateTime.Now.Year, ((int)NumeroMesAtual)) * itemMetaPorIndicador.DadosDaMeta) - totalAtendimentosMesAtual;
                                        else
                                            saldo = (itemMetaPorIndicador.DadosDaMeta - totalAtendimentosMesAtual);
                                        // Clamped at zero, so exceeding the goal shows +0 instead
                                        // of a negative amount.
                                        saldo = saldo < 0 ? 0 : saldo;
                                        viewHolder.ovTXT_FaltanteParaMeta.Text = string.Format("+ {0} {1}", saldo, context.GetString(Resource.String.mensagem_para_meta));
                                    }

                                    if (viewHolder.ovTXT_VariacaoMensal != null)
                                    {
                                        if (variacaoMensal < 0)
                                            viewHolder.ovTXT_VariacaoMensal.SetTextColor(Android.Content.Res.ColorStateList.ValueOf(Color.Red));
                                        else
                                            viewHolder.ovTXT_VariacaoMensal.SetTextColor(Android.Content.Res.ColorStateList.ValueOf(Color.Green));
                                    }
                                    if (viewHolder.ovTXT_VariacaoMensal != null)
                                        viewHolder.ovTXT_VariacaoMensal.Text = variacaoMensal.ToString("F2") + " %";

                                    // Turns the resource id from GetContextColor into an actual
                                    // color. The gauge's achieved arc uses it through the hex
                                    // string built next.
                                    Color corPrincipal = context.Resources.GetColor(_color);
                                    // Only RGB is kept, as six hex digits, and SKColor.Parse
                                    // accepts that form. The alpha channel is dropped.
                                    string HEXColor = corPrincipal.R.ToString("X2") + corPrincipal.G.ToString("X2") + corPrincipal.B.ToString("X2");

                                    // Defaults to 0, so the gauge shows an empty arc when the
                                    // percentage view is missing or the planned value is zero.
                                    float porcentagem = 0;
                                    if (viewHolder.ovTXT_Porcentagem != null)
                                    {
                                        // The percentage is computed by parsing the numbers back
                                        // out of the two text views filled above. It depends on
                                        // both views existing and on their text converting to
                                        // decimal. A planned value of zero leaves the percentage at 0.
                                        decimal planejados = Convert.ToDecimal(viewHolder.ovTXT_AtendimentosPlanejados.Text);
                                        // Example: 155 planned and 120 done gives 100*120/155,
                                        // about 77.42, shown as 77.42% and used as the gauge
                                        // value.
                                        if (planejados != 0)
                                            porcentagem = (float)((100 * Convert.ToDecimal(viewHolder.ovTXT_AtendimentosRealizados.Text)) / planejados);
                                        viewHolder.ovTXT_Porcentagem.Text = porcentagem.ToString("F2") + "%";
                                    }
                                    // The card is cached before the chart is attached. The chart
                                    // still appears because the cached entry is the same view
                                    // instance that is changed below.
                                    if (!KPisJaCarregadas.Where(x => x.Key == item.IDKPI).Any())
                                        KPisJaCarregadas.Add(item.IDKPI, convertView);
                                    // Looks up the gauge container. A layout without it keeps only
                                    // the text figures.
                                    viewHolder.Graph = convertView.FindViewById<ChartView>(Resource.Id.ovGRAPH_PlanejamentoVendas);

                                    if (viewHolder.Graph != null)
                                    {
                                        // Entries are added in drawing order: the full-scale
                                        // background first and the achieved value second.
                                        List<Entry> entries = new List<Entry>();
                                        viewHolder.Graph.Chart = new DonutChart();
                                        // The first entry is a fixed white 100 that serves as the
                                        // gauge background. The second entry is the achieved
                                        // percentage drawn in the brand color.
                                        Entry e = new Entry((float)100)
                                        {
                                            Color = SkiaSharp.SKColor.Parse("#FFFFFF")
                                        };
                                        entries.Add(e);
                                        Entry e2 = new Entry((float)porcentagem)
                                        {
                                            Color = SkiaSharp.SKColor.Parse(HEXColor)
                                        };
                                        entries.Add(e2);
                                        viewHolder.Graph.Chart.LabelTextSize = 20;
                                        // The DonutChart set above is replaced here. It exists
                                        // only so LabelTextSize can be set, and that setting does
                                        // not carry over to this chart.
                                        RadialGaugeChart chart = new RadialGaugeChart { Entries = entries };
                                        viewHolder.Graph.Chart = chart;
                                    }
                                }
                                else
                                {
                                    // This no-goal card is not added to the cache. The fallback
                                    // after the outer switch therefore inflates the same error
                                    // layout again and returns that copy.
                                    convertView = LayoutInflater.From(context).Inflate(Resource.Layout.item_simples_sem_meta, null, false);
                                    viewHolder.ovTXT_ErroMeta = convertView.FindViewById<TextView>(Resource.Id.ovTXT_ErroMeta);
                                    if (viewHolder.ovTXT_ErroMeta != null)
                                        viewHolder.ovTXT_ErroMeta.Text = context.GetString(Resource.String.txt_erro) + " \"" + item.Titulo + "\"";
                                    viewHolder.ovTXT_Titulo = convertView.FindViewById<TextView>(Resource.Id.ovTXT_Titulo);
                                    if (viewHolder.ovTXT_Titulo != null)
                                        viewHolder.ovTXT_Titulo.Text = item.Titulo;
                                }
                                break;
                        }
                        break;
                    // Every opportunity template except the funnel goes through
                    // MontaKPIsOportunidade. It builds the card and caches it when a goal exists,
                    // and the value it returns through variacaoMensal is not used here.
                    case Entidades.enums.CategoriaWidgetAbas.OperacaoOportunidades:
                        switch (item.Template)
                        {
                            case Entidades.enums.TemplateKPI.TotalDeOportunidadesPotenciais:
                                // Every opportunity template passes "QTDE", so the monetary branch
                                // inside MontaKPIsOportunidade never runs from these calls.
                                MontaKPIsOportunidade(out convertView, viewHolder, dtfi, item, out variacaoMensal, "QTDE");
                                break;
                            case Entidades.enums.TemplateKPI.TotalDeOportunidadesReais:
                                MontaKPIsOportunidade(out convertView, viewHolder, dtfi, item, out variacaoMensal, "QTDE");
                                break;
                            case Entidades.enums.TemplateKPI.TotalDeOportunidadesEmpresa:
                                MontaKPIsOportunidade(out convertView, viewHolder, dtfi, item, out variacaoMensal, "QTDE");
                                break;
                            // The value templates get the same card as the count templates,
                            // because the format argument is identical. Only the goal rule that
                            // VerificaMetas chooses for them differs.
                            case Entidades.enums.TemplateKPI.ValorDeOportunidadesPotenciais:
                                MontaKPIsOportunidade(out convertView, viewHolder, dtfi, item, out variacaoMensal, "QTDE");
                                break;
                            case Entidades.enums.TemplateKPI.ValorDeOportunidadesReais:
                                MontaKPIsOportunidade(out convertView, viewHolder, dtfi, item, out variacaoMensal, "QTDE");
                                break;
                            case Entidades.enums.TemplateKPI.ValorDeOportunidadesEmpresa:
                                MontaKPIsOportunidade(out convertView, viewHolder, dtfi, item, out variacaoMensal, "QTDE");
                                break;
                            // The funnel card is built by a method that the funnel picker also
                            // calls. Here its return value becomes this position's card.
                            case Entidades.enums.TemplateKPI.TotalDeOportunidadesAtivasPorEtapa:
                                convertView = MontaKPITotalDeOportunidadesAtivasPorEtapa(item);
                                break;
                        }
                        break;
                    case Entidades.enums.CategoriaWidgetAbas.OperacaoFinanceiro:
                        switch (item.Template)
                        {
                            // Credit-limit card. Its figures load later, once both a harvest and a
                            // partner have been chosen.
                            case Entidades.enums.TemplateKPI.ParceiroLimiteDeCredito:
                                convertView = MontaKPIParceiroLimiteCredito(item);
                                break;
                        }
                        break;
                    case Entidades.enums.CategoriaWidgetAbas.OperacaoVendas:
                        switch (item.Template)
                        {
                            // Billing card that shows the last three months as labelled bars.
                            case Entidades.enums.TemplateKPI.NotasEmitidasFaturamentoMensal:
                                convertView = MontaKPINotasEmitidasFaturamentoMensal(item);
                                break;
                        }
                        break;
                    case Entidades.enums.CategoriaWidgetAbas.OperacaoExpansaoRelacionamento:
                        switch (item.Template)
                        {
                            // Donut of producers past and not past their date. It receives the
                            // holder so the chart is stored there.
                            case Entidades.enums.TemplateKPI.ProdutoresVencidos:
                                convertView = MontaKPIProdutoresVencidos(item, viewHolder);
                                break;
                        }
                        break;
                    case Entidades.enums.CategoriaWidgetAbas.OperacaoCredito:
                        switch (item.Template)
                        {
                            // Open-balance card whose list fills only when its search button is
                            // tapped.
                            case Entidades.enums.TemplateKPI.SaldoEmAbertoDeProdutores:
                                convertView = MontaKPISaldoEmAbertoProdutores(item);
                                break;
                        }
                        break;
                    // Every template of this category goes to one builder, which switches on
                    // Template itself.
                    case Entidades.enums.CategoriaWidgetAbas.OperacaoSaldoEntregaFutura:
                        convertView = MontaKPISaldoEntregaFutura(item, viewHolder);
                        break;
                }

                // Fallback for any category or template without a builder, or a builder that
                // returned without caching. It caches an error card so the final lookup cannot
                // miss the key.
                if (!KPisJaCarregadas.ContainsKey(itens[position].IDKPI))
                {
                    // Same error card as the no-goal branches: the localized error text followed
                    // by the KPI title in quotes, and the title in its own view.
                    convertView = LayoutInflater.From(context).Inflate(Resource.Layout.item_simples_sem_meta, null, false);
                    viewHolder.ovTXT_ErroMeta = convertView.FindViewById<TextView>(Resource.Id.ovTXT_ErroMeta);
                    if (viewHolder.ovTXT_ErroMeta != null)
                        viewHolder.ovTXT_ErroMeta.Text = context.GetString(Resource.String.txt_erro) + " \"" + item.Titulo + "\"";
                    viewHolder.ovTXT_Titulo = convertView.FindViewById<TextView>(Resource.Id.ovTXT_Titulo);
                    if (viewHolder.ovTXT_Titulo != null)
                        viewHolder.ovTXT_Titulo.Text = item.Titulo;
                    if (!KPisJaCarregadas.Where(x => x.Key == item.IDKPI).Any())
                        KPisJaCarregadas.Add(item.IDKPI, convertView);
                }
                // The holder is attached to whichever view was built last. This field can still
                // hold a view from an earlier card when a builder reused it.
                convertView.Tag = viewHolder;
            }

            // Every call returns the view cached for the KPI id, so a card is built once and later
            // calls reuse it until the cache is replaced.
            return KPisJaCarregadas[itens[position].IDKPI];
        }

        /// <summary>
        /// Builds or refreshes the funnel card. It picks a funnel, loads each stage's count and
        /// value, sizes the inner list to fit and fills it. A progress dialog stays up while the
        /// synchronous queries run, and the finally block closes it on success and on error.
        /// </summary>
        private View MontaKPITotalDeOportunidadesAtivasPorEtapa(KPI item)
        {
            var _waitDialog = new Utils.componentes.TransparentProgressDialog(context, Resource.Style.AppCompatLightDialogStyle);
            _waitDialog.Show();

            try
            {
                // Keeps the funnel KPI in a static field so the funnel picker can rebuild this
                // card after a selection.
                TotalDeOportunidadesAtivasPorEtapa = item;

                // A funnel change redraws the card's own cached view; the first build inflates its
                // layout, never the view another card left in the shared field.
                convertView = KPisJaCarregadas.TryGetValue(item.IDKPI, out View funilView) ? funilView : LayoutInflater.From(context).Inflate(Resource.Layout.item_total_oportunidades_ativas_por_etapa, null, false);

                int _color = 0;
                _color = GetContextColor(_color);

                // The title is set on every build, including rebuilds from the picker, which pass
                // the item stored in the static field.
                TextView ovTXT_Titulo = convertView.FindViewById<TextView>(Resource.Id.ovTXT_Titulo);
                if (ovTXT_Titulo != null) { ovTXT_Titulo.Text = item.Titulo; }

                TableRow ovTABLEROW_TituloFunil = convertView.FindViewById<TableRow>(Resource.Id.ovTABLEROW_TituloFunil);
                ListView ovLV_Funil = convertView.FindViewById<ListView>(Resource.Id.ovLV_Funil);
                // The LinearLayout that wraps the stage list. Its height is set below from the
                // number of stages.
                LinearLayout ovLL = convertView.FindViewById<LinearLayout>(Resource.Id.ovLL);

                // Field that shows the chosen funnel's name and opens the funnel picker when
                // tapped.
                EditText ovTXT_Funil = convertView.FindViewById<EditText>(Resource.Id.ovTXT_Funil);
                // The handler is attached on every build. A reused view gets another subscription
                // each time, so one tap opens the picker several times.
                ovTXT_Funil.Click += ovTXT_Funil_Click;

                // All funnels in the user's context. They are used here only to pick a default
                // while no funnel has been chosen.
                var funis = new OportunidadeBO().GetFunisByUsuarioContexto();

                OportunidadeFunil funil = null;


                if (this.oportunidadeFunil == null)
                {
                    // With no funnel chosen yet, the default is the funnel with the most
                    // opportunities summed across its stages. If there are no funnels, the result
                    // is null and Nome below throws.
                    funil = funis.OrderByDescending(x => x.ListaEtapas.Sum(y => y.Count_Op)).FirstOrDefault();
                }
                else funil = this.oportunidadeFunil;

                // The name is filled in only when the field is empty, so a name chosen by the user
                // is not overwritten on rebuild.
                if (ovTXT_Funil.Text.IsNullOrEmpty())
                {
                    ovTXT_Funil.Text = funil.Nome;
                }

                // Each stage queries the BO twice, once for Qtde and once for Valor, so the stage
                // data is read two times per stage.
                var itens = funil.ListaEtapas.ConvertAll(x => new CRM.Entidades.container.ContainerKPITotalDeOportunidadesAtivasPorEtapa
                                                {
                                                    IDOportunidadeFunilEtapa = x.idoportunidade_funil_etapa,
                                                    Etapa = x.Nome,
                                                    Qtde = new OportunidadeBO().GetDadosDeOportunidadeByEtapa(x.idoportunidade_funil_etapa).Qtde,
                                                    Valor = new OportunidadeBO().GetDadosDeOportunidadeByEtapa(x.idoportunidade_funil_etapa).Valor,
                                                    Ordem = System.Convert.ToInt32(x.Ordem)
                                                    
                                                });

                // Each stage's bar is its share of the total value. For example, stages worth 30
                // and 70 get 30 and 70. When the total is 0, the bars keep their default width.
                var valorTotal = itens.Sum(i => i.Valor);

                // Example: stage values of 1 and 2 give bars of about 33.33 and 66.67, because the
                // division is done in decimal before the cast to float.
                foreach (var item2 in itens)
                {
                    if (valorTotal > 0)
                    {
                        item2.PorcentagemBarra = (float)(item2.Valor * 100 / valorTotal);
                    }
                }

                // The height is 220 pixels per stage, so the inner list shows every stage without
                // scrolling.
                ovLL.LayoutParameters = new TableRow.LayoutParams(ViewGroup.LayoutParams.MatchParent, itens.Count * 220, 1f);
                // The scroll bar is hidden because the list is made tall enough to show every
                // stage at once.
                ovLV_Funil.VerticalScrollBarEnabled = false;
                // The first build creates the adapter with stages sorted by Ordem. Later builds
                // pass the list to Atualiza unsorted.
                if (ovLV_Funil.Adapter == null)
                    ovLV_Funil.Adapter = new DashboardTotalDeOportunidadesAtivasPorEtapaAdapter(context, itens.OrderBy(x => x.Ordem).ToList());
                else
                    ((DashboardTotalDeOportunidadesAtivasPorEtapaAdapter)ovLV_Funil.Adapter).Atualiza(itens);

                // On a rebuild from the picker the id is already present, so nothing is added and
                // the cached view, updated in place, stays the card.
                if (!KPisJaCarregadas.Where(x => x.Key == item.IDKPI).Any())
                    KPisJaCarregadas.Add(item.IDKPI, convertView);
                // The return value matters only to GetView. The picker's rebuild call ignores it.
                return convertView;
            }
            catch (Exception e)
            {
                // Any failure, including the case where no funnel exists, shows the message at the
                // bottom and returns null. GetView then finds no cache entry and builds the error
                // card.
                DCUtils.MostraMensagem(e.Message, DCMessagePosition.Bottom);
                return null;
            }
            finally
            {
                // Runs whether the build succeeded or threw, so the dialog is closed on both
                // paths.
                _waitDialog.Dismiss();
            }
        }

        /// <summary>
        /// Builds the credit-limit card with its harvest and partner filters and a search button.
        /// The figures are written later by BuscarDadosLimiteCredito, which finds the value views
        /// through the convertView field.
        /// </summary>
        private View MontaKPIParceiroLimiteCredito(KPI item)
        {
            var _waitDialog = new Utils.componentes.TransparentProgressDialog(context, Resource.Style.AppCompatLightDialogStyle);
            _waitDialog.Show();

            try
            {
                // This assigns the credit-limit item to the field the funnel picker reads. After
                // this card is built, a funnel change rebuilds using this item's title.
                TotalDeOportunidadesAtivasPorEtapa = item;

                // This card always inflates its own layout.
                convertView = LayoutInflater.From(context).Inflate(Resource.Layout.item_parceiro_limite_credito, null, false);

                // The button text is an icon glyph from FAUtil followed by the upper-cased search
                // label. The glyph renders as an icon only because the Font Awesome typeface is
                // applied next.
                TextView ovBT_BuscarLimiteCredito = convertView.FindViewById<TextView>(Resource.Id.ovBT_BuscarLimiteCredito);
                ovBT_BuscarLimiteCredito.Text = FAUtil.GetCheatSheet("search") + " " + context.GetString(Resource.String.txt_pesquisar).ToUpper();

                //settando fonte da lupa nos botões de pesquisa
                Android.Graphics.Typeface font = Utils.Typefaces.get(context, "fonts/fontawesome-webfont.ttf");
                ovBT_BuscarLimiteCredito.SetTypeface(font, Android.Graphics.TypefaceStyle.Normal);
                // The size is given in points, 7 pt, rather than in scaled pixels.
                ovBT_BuscarLimiteCredito.SetTextSize(Android.Util.ComplexUnitType.Pt, 7);

                Utils.componentes.CustomFormEditText ovTXT_FiltroSafra = convertView.FindViewById<Utils.componentes.CustomFormEditText>(Resource.Id.ovTXT_FiltroSafra);
                ovTXT_FiltroSafra.attr_isRequired = true;
                // Tapping the field opens the harvest picker, which stores the choice in safra and
                // writes its description into the field.
                ovTXT_FiltroSafra.Click += ovTXT_FiltroSafra_Click;

                Utils.componentes.CustomFormEditText ovTXT_FiltroParceiro = convertView.FindViewById<Utils.componentes.CustomFormEditText>(Resource.Id.ovTXT_FiltroParceiro);
                ovTXT_FiltroParceiro.attr_isRequired = true;
                // Tapping the field opens the partner picker, which stores the choice in
                // parceiroLimiteCredito.
                ovTXT_FiltroParceiro.Click += ovTXT_FiltroParceiro_Click;

                // Looks up the same id as ovBT_BuscarLimiteCredito, so both variables refer to one
                // button. The search handler is attached through this one.
                var ovBT_BuscarLimiteCredito2 = convertView.FindViewById<TextView>(Resource.Id.ovBT_BuscarLimiteCredito);
                var ovTXT_LimiteDeCreditoIndisponivel = convertView.FindViewById<TableRow>(Resource.Id.SemInformacaoDeLimiteCredito);

                TableRow ovTXT_DadosLimiteDeCredito = convertView.FindViewById<TableRow>(Resource.Id.ovTXT_DadosLimiteDeCredito);

                // The card opens with the no-information row shown and the data row hidden.
                // BuscarDadosLimiteCredito swaps them when a result arrives.
                ovTXT_LimiteDeCreditoIndisponivel.Visibility = ViewStates.Visible;
                ovTXT_DadosLimiteDeCredito.Visibility = ViewStates.Invisible;

                // Not awaited. When safra or partner is unset it returns at once. Otherwise it
                // runs after this method has returned and the wait dialog is gone.
                BuscarDadosLimiteCredito();

                // The search click checks the two filters and shows a message for the first one
                // missing before it runs the query.
                ovBT_BuscarLimiteCredito2.Click += ovBT_BuscarLimiteCredito_Click;

                if (!KPisJaCarregadas.Where(x => x.Key == item.IDKPI).Any())
                    KPisJaCarregadas.Add(item.IDKPI, convertView);
                return convertView;
            }
            catch (Exception e)
            {
                // An error shows a message and returns null. GetView then caches the error card in
                // place of this one.
                DCUtils.MostraMensagem(e.Message, DCMessagePosition.Bottom);
                return null;
            }
            finally
            {
                _waitDialog.Dismiss();
            }
        }

        /// <summary>
        /// Click handler for the credit-limit search. BuscarDadosLimiteCredito returns silently
        /// when a filter is missing, but this handler tells the user which one, checking the
        /// harvest first and then the partner.
        /// </summary>
        private async void ovBT_BuscarLimiteCredito_Click(object sender, EventArgs e)
        {
            if (this.safra == null)
            {
                DCUtils.MostraMensagem(context.GetString(Resource.String.msg_informe_safra), DCMessagePosition.Bottom);
                return;
            }
            if (this.parceiroLimiteCredito == null)
            {
                // The partner label comes from MobileContext, so the message uses the term
                // configured for producers.
                var textoNomeProdutor = MobileContext.Instance.getNomenclaturaProdutor(context.GetString(Resource.String.txt_parceiro));
                DCUtils.MostraMensagem(string.Format(context.GetString(Resource.String.msg_informe_o_parceiro), textoNomeProdutor), DCMessagePosition.Bottom);
                return;
            }

            // Awaited here. Exceptions inside are handled by the method's own catch, which shows
            // them as a message.
            await this.BuscarDadosLimiteCredito();
        }

        /// <summary>
        /// Loads the credit limit for the chosen partner and harvest, plus the partner's billed
        /// amounts still to mature. It then writes the figures and animates three progress bars.
        /// The views are looked up in whatever view the convertView field holds once the awaits
        /// finish.
        /// </summary>
        private async System.Threading.Tasks.Task BuscarDadosLimiteCredito()
        {
            try
            {
                // With no harvest or no partner it returns without a message, because the click
                // handler is the one that reports missing filters.
                if (this.safra == null)
                    return;
                if (this.parceiroLimiteCredito == null)
                {
                    var textoNomeProdutor = MobileContext.Instance.getNomenclaturaProdutor(context.GetString(Resource.String.txt_parceiro));
                    return;
                }
                var containerBuscaLimiteCreditoBO = new ContainerBuscaLimiteCreditoBO();

                // The two queries run one after the other. The second uses only the partner id,
                // not the harvest.
                LimiteCredito dto = await containerBuscaLimiteCreditoBO.BuscaLimiteCreditoAsync(this.parceiroLimiteCredito.IDParceiro, this.safra.IDSafra);
                List<LimiteCreditoFaturadoAVencer> faturadosAVencer = await containerBuscaLimiteCreditoBO.BuscaLimiteCreditoAVencerAsync(this.parceiroLimiteCredito.IDParceiro);

                TextView ovTXT_DisponivelLimiteCredito = convertView.FindViewById<TextView>(Resource.Id.ovTXT_DisponivelLimiteCredito);
                TextView ovTXT_LimiteCreditoNaoVencido = convertView.FindViewById<TextView>(Resource.Id.ovTXT_LimiteCreditoNaoVencido);
                TextView ovTXT_ValorFaturadoAVencer = convertView.FindViewById<TextView>(Resource.Id.ovTXT_ValorFaturadoAVencer);
                TextView ovTXT_LimiteCredito = convertView.FindViewById<TextView>(Resource.Id.ovTXT_LimiteCredito);
                TableRow informacaoLimiteCredito = convertView.FindViewById<TableRow>(Resource.Id.ovTXT_DadosLimiteDeCredito);
                TableRow sembloqueioclienteincompleto = convertView.FindViewById<TableRow>(Resource.Id.SemInformacaoDeLimiteCredito);

                // A null result shows the no-information row and leaves the value fields
                // unchanged.
                if (dto == null)
                {
                    // Only the visibility changes on a null result. Any figures from an earlier
                    // search stay in the hidden data row.
                    sembloqueioclienteincompleto.Visibility = ViewStates.Visible;
                    informacaoLimiteCredito.Visibility = ViewStates.Invisible;
                    return;
                }
                else
                {
                    sembloqueioclienteincompleto.Visibility = ViewStates.Invisible;
                    informacaoLimiteCredito.Visibility = ViewStates.Visible;
                }

                // Named "not overdue", but this holds TotalLimiteNCCRA. The available figure below
                // is this value minus ValorFaturadoAReceber.
                decimal LimiteCreditoNNaoVencido = dto?.TotalLimiteNCCRA ?? 0;
                // Sum over the nullable Valor skips null entries, so a list whose values are all
                // null contributes 0 to the amount to mature.
                decimal ValorFaturadoAVencer = faturadosAVencer.Sum(x => x.Valor) ?? 0;
                decimal ValorFaturadoAReceber = dto?.ValorFaturadoAReceber ?? 0;

                // Label mapping: the available view shows TotalLimiteNCCRA, the not-overdue view
                // shows ValorFaturadoAReceber, and the limit view shows their difference. ToNumero
                // formats each amount after a dollar sign and a space.
                ovTXT_DisponivelLimiteCredito.Text = string.Format("$ {0}", LimiteCreditoNNaoVencido.ToNumero());
                ovTXT_LimiteCreditoNaoVencido.Text = string.Format("$ {0}", ValorFaturadoAReceber.ToNumero());
                ovTXT_ValorFaturadoAVencer.Text = string.Format("$ {0}", ValorFaturadoAVencer.ToNumero());
                // Example: a TotalLimiteNCCRA of 1000 with 300 billed to receive shows $ 700 in
                // the limit view, in ToNumero's format.
                ovTXT_LimiteCredito.Text = "$ " + (LimiteCreditoNNaoVencido - ValorFaturadoAReceber).ToNumero();

                TextView ovTXT_GarantiaDisponivel = convertView.FindViewById<TextView>(Resource.Id.ovTXT_GarantiaDisponivel);
                TextView ovTXT_GarantiaUtilizada = convertView.FindViewById<TextView>(Resource.Id.ovTXT_GarantiaUtilizada);
                TextView ovTXT_TotalDisponivel = convertView.FindViewById<TextView>(Resource.Id.ovTXT_TotalDisponivel);
                TextView ovTXT_TotalUtilizado = convertView.FindViewById<TextView>(Resource.Id.ovTXT_TotalUtilizado);
                TextView ovTXT_DuplicataDisponivel = convertView.FindViewById<TextView>(Resource.Id.ovTXT_DuplicataDisponivel);
                TextView ovTXT_DuplicataUtilizada = convertView.FindViewById<TextView>(Resource.Id.ovTXT_DuplicataUtilizada);

                // Guarantee and trade-bill figures each have an available and a used amount. A
                // null field in the result is shown as 0.
                ovTXT_GarantiaDisponivel.Text = string.Format("$ {0}", (dto?.GarantiaDisponivel ?? 0).ToNumero());
                ovTXT_GarantiaUtilizada.Text = string.Format("$ {0}", (dto?.GarantiaUtilizada ?? 0).ToNumero());
                ovTXT_DuplicataDisponivel.Text = string.Format("$ {0}", (dto?.DuplicataDisponivel ?? 0).ToNumero());
                ovTXT_DuplicataUtilizada.Text = string.Format("$ {0}", (dto?.DuplicataUtilizada ?? 0).ToNumero());

                // The totals add the guarantee and trade-bill parts. For example, 200 guarantee
                // and 300 trade bills available show 500 as the total available.
                ovTXT_TotalDisponivel.Text = string.Format("$ {0}", ((dto?.GarantiaDisponivel ?? 0) + (dto?.DuplicataDisponivel ?? 0)).ToNumero());
                ovTXT_TotalUtilizado.Text = string.Format("$ {0}", ((dto?.GarantiaUtilizada ?? 0) + (dto?.DuplicataUtilizada ?? 0)).ToNumero());

                // The three bars fill one after another, because each Task.Run is awaited before
                // the next one starts. Each bar reads its numbers back from the two text views
                // written above, so those views must be filled first.
                ProgressBar ovPB_LimiteCreditoTotalDisponivel = convertView.FindViewById<ProgressBar>(Resource.Id.ovPB_LimiteCreditoTotalDisponivel);
                // Each bar runs on a worker thread and changes views from there.
                await Task.Run(() => { CarregaProgressBar(ovPB_LimiteCreditoTotalDisponivel, ovTXT_TotalDisponivel, ovTXT_TotalUtilizado); });

                ProgressBar ovPB_GarantiaDisponivel = convertView.FindViewById<ProgressBar>(Resource.Id.ovPB_GarantiaDisponivel);
                await Task.Run(() => { CarregaProgressBar(ovPB_GarantiaDisponivel, ovTXT_GarantiaDisponivel, ovTXT_GarantiaUtilizada); });

                ProgressBar ovPB_DuplicataDisponivel = convertView.FindViewById<ProgressBar>(Resource.Id.ovPB_DuplicataDisponivel);
                await Task.Run(() => { CarregaProgressBar(ovPB_DuplicataDisponivel, ovTXT_DuplicataDisponivel, ovTXT_DuplicataUtilizada); });

            }
            catch (Exception e)
            {
                // Any failure in the lookups or view updates ends here as a bottom message. Views
                // already written keep their new text.
                DCUtils.MostraMensagem(e.Message, DCMessagePosition.Bottom);
            }
        }

        /// <summary>
        /// Animates a bar from full down to the share still available, reading both amounts from
        /// their text views. It runs inside Task.Run, so the label updates are posted to the UI
        /// thread through RunOnUiThread.
        /// </summary>
        private void CarregaProgressBar(ProgressBar pb, TextView txtTotalDisponivel, TextView txtTotalUtilizado)
        {
            // This reads back text written as "$ " plus ToNumero. The parse has to accept that
            // number format, or .Value throws.
            decimal _totalDisponivel = txtTotalDisponivel.Text.Replace("$ ", "").ToDecimal().Value;
            decimal _totalUtilizado = txtTotalUtilizado.Text.Replace("$ ", "").ToDecimal().Value;

            // Max stays at 100, so the progress value is a percentage of the available amount.
            int _max = 100, _progress = 100;
            pb.Max = _max;
            pb.Progress = _progress;
            // The bar starts full, and _max counts down to value, which is 100 minus the used
            // percentage. For example, 25 used of 100 available gives value 75, so the loop runs
            // 25 times. If value is greater than 100, because usage is negative, the loop never
            // ends.
            int value = _max - Convert.ToInt32(_totalDisponivel == 0 ? 0 : (_totalUtilizado / _totalDisponivel) * 100);
            // Each pass animates the bar to the current _max and then lowers _max by one, so the
            // bar steps down one point per pass until _max reaches value.
            while (value != _max)
            {
                try
                {
                    // Both labels are rewritten with the parsed amounts on every pass and
                    // formatted again with ToNumero.
                    context.RunOnUiThread(() =>
                    {
                        txtTotalDisponivel.Text = "$ " + _totalDisponivel.ToNumero();
                        txtTotalUtilizado.Text = "$ " + _totalUtilizado.ToNumero();
                    });
                    // The two-argument SetProgress overload animates the change instead of jumping
                    // to it.
                    pb.SetProgress(_max, true);
                    _max -= 1;
                }
                catch (Java.Lang.Throwable e) { }
            }
        }

        /// <summary>
        /// Opens the harvest picker over the active harvests. Choosing an entry stores it in safra
        /// and writes its Descricao into the tapped field. Cancelling clears safra.
        /// </summary>
        private async void ovTXT_FiltroSafra_Click(object sender, EventArgs e)
        {
            try
            {
                // The harvest list is loaded through DroidUtils.EditText with the tapped field as
                // sender, and the picker opens once the await completes.
                List<Safra> safras = await Utils.DroidUtils.EditText(() => { return new SafraBO().GetListTodasSafrasAtivas(); }, sender);
                context.abreSeletorPopup(context.GetString(Resource.String.txt_safra), safras, (View)sender, new
                    EventHandler<Android.Widget.AdapterView.ItemClickEventArgs>((s1, e1) =>
                    {
                        // The chosen row's item is cast to Safra through ObjectTypeHelper before
                        // it is stored.
                        this.safra = Utils.ObjectTypeHelper.Cast<Safra>(e1.Parent.GetItemAtPosition(e1.Position));
                        ((EditText)sender).Text = this.safra.Descricao;
                    }), () => { return System.DBNull.Value; }, null, new EventHandler<Android.Content.DialogClickEventArgs>((ev, ar) =>
                    {
                        this.safra = null;
                    }));
            }
            catch (Exception ex)
            {
                DCUtils.MostraMensagem(ex.Message, DCMessagePosition.Bottom);
            }
        }

        /// <summary>
        /// Opens the partner picker for the credit-limit card. Partners are searched with the
        /// branch, user and business-group ids from the DAO context, and the list comes back in
        /// ReturnListParceiro.
        /// </summary>
        private async void ovTXT_FiltroParceiro_Click(object sender, EventArgs e)
        {
            try
            {
                List<Parceiro> parceiros = new BuscaParceiroBO().BuscaParceiro(new CRM.Entidades.container.ContainerBuscaParceiro() { IDFilial = CRM.DAO.Contexto.Instance.IDFilial, IDUsuario = CRM.DAO.Contexto.Instance.IDUsuario, IDGrupoEmpresarial = CRM.DAO.Contexto.Instance.IDGrupoEmpresarial }).ReturnListParceiro;
                context.abreSeletorPopup(MobileContext.Instance.getNomenclaturaProdutor(context.GetString(Resource.String.txt_parceiro)), parceiros, (View)sender, new
                    EventHandler<Android.Widget.AdapterView.ItemClickEventArgs>((s1, e1) =>
                    {
                        // A selection stores the partner and shows its nome in the tapped field.
                        // The search then uses its IDParceiro.
                        this.parceiroLimiteCredito = Utils.ObjectTypeHelper.Cast<Parceiro>(e1.Parent.GetItemAtPosition(e1.Position));
                        ((EditText)sender).Text = this.parceiroLimiteCredito.nome;
                    }), () => { return System.DBNull.Value; }, null, new EventHandler<Android.Content.DialogClickEventArgs>((ev, ar) =>
                    {
                        // Cancelling the partner picker clears the harvest selection, not the
                        // partner.
                        this.safra = null;
                    }));
            }
            catch (Exception ex)
            {
                DCUtils.MostraMensagem(ex.Message, DCMessagePosition.Bottom);
            }
        }

        /// <summary>
        /// Funnel chosen in the funnel card's picker. It is null until the first selection, and
        /// while it is null the funnel builder falls back to the funnel with the most
        /// opportunities.
        /// </summary>
        public OportunidadeFunil oportunidadeFunil { get; set; }
        /// <summary>
        /// Opens a limited popup with the user's funnels. Choosing one writes its name into the
        /// field, stores it in oportunidadeFunil and rebuilds the funnel card in place.
        /// </summary>
        private async void ovTXT_Funil_Click(object sender, EventArgs e)
        {
            try
            {
                // The funnel list is fetched through DroidUtils.EditText with the tapped field as
                // sender.
                List<OportunidadeFunil> funis = await Utils.DroidUtils.EditText(async () => {

                    return new OportunidadeBO().GetFunisByUsuarioContexto();

                }, sender);

                context.abreSeletorPopupLimitado(context.GetString(Resource.String.txt_funil), funis, (View)sender, new
                    EventHandler<Android.Widget.AdapterView.ItemClickEventArgs>(async (s1, e1) =>
                    {
                        OportunidadeFunil f = Utils.ObjectTypeHelper.Cast<OportunidadeFunil>(e1.Parent.GetItemAtPosition(e1.Position));
                        ((EditText)sender).Text = f.Nome;
                        // Must be set before the rebuild below, because the builder reads
                        // oportunidadeFunil to decide which funnel to show.
                        this.oportunidadeFunil = f;
                        // Rebuilds with the item kept in the static field, which may be a
                        // different KPI's item if another builder set it later.
                        MontaKPITotalDeOportunidadesAtivasPorEtapa(DashboardSecundarioAdapter.TotalDeOportunidadesAtivasPorEtapa);
                    }), null, null, null, null, true);
            }
            catch (Exception ex)
            {
                DCUtils.MostraMensagem(ex.Message, DCMessagePosition.Bottom);
            }
        }

        /// <summary>
        /// Builds one opportunity card from the monthly opportunity records for the KPI's template.
        /// With a goal it fills the planning layout, the gauge and the days-left line and caches
        /// the card. Without a goal it produces the error card, which is not cached. variacao
        /// returns the monthly change to the caller.
        /// </summary>
        void MontaKPIsOportunidade(out View convertView, ViewHolder viewHolder, DateTimeFormatInfo dtfi, KPI item, out decimal variacao, string Formato="QTDE")
        {
            // Filters by month and year. In January the previous month is December of the
            // previous year.
            List<KPIOportunidade> listKPIOportunidadesMesAnterior = new KPIOportunidadeBO().GetByUsuario(item.Template).Where(x => NumeroMesPassado == x.DataRegistro.Month && (NumeroMesAtual == 1 ? NumeroAnoPassado : NumeroAnoAtual) == x.DataRegistro.Year).ToList();
            // A second query for the same template, filtered to the current month and year.
            List<KPIOportunidade> listKPIOportunidadesMesAtual = new KPIOportunidadeBO().GetByUsuario(item.Template).Where(x => NumeroMesAtual == x.DataRegistro.Month && NumeroAnoAtual == x.DataRegistro.Year).ToList();
            decimal totalDeOportunidadesGanhasMesAnterior = listKPIOportunidadesMesAnterior.Sum(x => x.Dados_Oportunidades);
            decimal totalDeOportunidadesGanhasMesAtual = listKPIOportunidadesMesAtual.Sum(x => x.Dados_Oportunidades);
            // Same sign rule as the visit cards. For example, 8 won last month and 10 now gives
            // ((8-10)/8)*-100 = 25.
            variacao = totalDeOportunidadesGanhasMesAnterior == 0 ? (totalDeOportunidadesGanhasMesAtual == 0 ? 0 : 100) : ((totalDeOportunidadesGanhasMesAnterior - totalDeOportunidadesGanhasMesAtual) / totalDeOportunidadesGanhasMesAnterior) * -100;
            Entidades.enums.IndicadorMeta tipoIndicadorMeta = Entidades.enums.IndicadorMeta.Oportunidade;
            // buscando regras de qual meta esta atrelado o KPI
            Entidades.entidades.MetaPorIndicador itemMetaPorIndicador = VerificaMetas(tipoIndicadorMeta, item.Template);
            // VerificaMetas returns null for any template without a goal rule, which leads to the
            // error card in the else branch.
            if (itemMetaPorIndicador != null)
            {
                // True only when Formato is "VALOR". That switches the figures to currency text
                // and a smaller font.
                bool g = Formato == "VALOR";

                if (itemMetaPorIndicador.Planejamento == Entidades.enums.PlanejamentoMeta.PlanejamentoDiario)
                {
                    // This overwrites DadosDaMeta on the object the BO returned, turning a daily
                    // goal into a monthly total. Every later use in this method sees the
                    // multiplied value.
                    itemMetaPorIndicador.DadosDaMeta = (decimal)System.DateTime.DaysInMonth(System.DateTime.Now.Year, (int)NumeroMesAtual) * itemMetaPorIndicador.DadosDaMeta;
                }
                // Opportunity layout with its own gauge and the days-to-close lines.
                convertView = LayoutInflater.From(context).Inflate(Resource.Layout.item_planejamento_desempenho_oportunidade, null, false);

                int _color = 0;
                _color = GetContextColor(_color);

                viewHolder.ovTXT_Titulo = convertView.FindViewById<TextView>(Resource.Id.ovTXT_Titulo);
                viewHolder.ovTXT_OportunidadesPlanejadas = convertView.FindViewById<TextView>(Resource.Id.ovTXT_OportunidadesPlanejadas);
                viewHolder.ovTXT_OportunidadesGanhas = convertView.FindViewById<TextView>(Resource.Id.ovTXT_OportunidadesGanhas);
                viewHolder.ovTXT_GanhasMesAnterior = convertView.FindViewById<TextView>(Resource.Id.ovTXT_GanhasMesAnterior);
                viewHolder.ovLBL_MesAnterior = convertView.FindViewById<TextView>(Resource.Id.ovLBL_MesAnterior);
                viewHolder.ovLBL_MesAtual = convertView.FindViewById<TextView>(Resource.Id.ovLBL_MesAtual);
                viewHolder.ovTXT_FaltanteParaMeta = convertView.FindViewById<TextView>(Resource.Id.ovTXT_FaltanteParaMeta);
                viewHolder.ovTXT_VariacaoMensal = convertView.FindViewById<TextView>(Resource.Id.ovTXT_VariacaoMensal);
                viewHolder.ovTXT_Porcentagem = convertView.FindViewById<TextView>(Resource.Id.ovTXT_Porcentagem);
                viewHolder.ovTXT_DiasFecharMes1 = convertView.FindViewById<TextView>(Resource.Id.ovTXT_DiasFecharMes1);
                viewHolder.ovTXT_DiasFecharMes2 = convertView.FindViewById<TextView>(Resource.Id.ovTXT_DiasFecharMes2);
                if (viewHolder.ovTXT_Titulo != null)
                    viewHolder.ovTXT_Titulo.Text = item.Titulo;
                if (viewHolder.ovTXT_OportunidadesPlanejadas != null)
                {
                    // In VALOR mode the figures become currency text with a 17 sp font. Otherwise
                    // they use plain decimal ToString, so a goal of 155 shows as 155.
                    if (g)
                    {
                        viewHolder.ovTXT_OportunidadesPlanejadas.Text = string.Format(configMonetario, "{0:C}", itemMetaPorIndicador.DadosDaMeta);
                        viewHolder.ovTXT_OportunidadesPlanejadas.SetTextSize(ComplexUnitType.Sp, 17);
                    }
                    else
                        viewHolder.ovTXT_OportunidadesPlanejadas.Text = itemMetaPorIndicador.DadosDaMeta.ToString();
                }
                if (viewHolder.ovTXT_OportunidadesGanhas != null)
                {
                    if (g)
                    {
                        viewHolder.ovTXT_OportunidadesGanhas.Text = string.Format(configMonetario, "{0:C}", totalDeOportunidadesGanhasMesAtual);
                        viewHolder.ovTXT_OportunidadesGanhas.SetTextSize(ComplexUnitType.Sp, 17);
                    }
                    else
                        viewHolder.ovTXT_OportunidadesGanhas.Text = totalDeOportunidadesGanhasMesAtual.ToString();
                    // The won figures get a fixed color from a hex literal in both modes.
                    viewHolder.ovTXT_OportunidadesGanhas.SetTextColor(Color.ParseColor("#5E5E5E"));
                }
                if (viewHolder.ovTXT_GanhasMesAnterior != null)
                {
                    if (g)
                    {
                        viewHolder.ovTXT_GanhasMesAnterior.Text = string.Format(configMonetario, "{0:C}", totalDeOportunidadesGanhasMesAnterior);
                    }
                    else
                        viewHolder.ovTXT_GanhasMesAnterior.Text = totalDeOportunidadesGanhasMesAnterior.ToString();
                    viewHolder.ovTXT_GanhasMesAnterior.SetTextColor(Color.ParseColor("#5E5E5E"));
                }
                if (viewHolder.ovLBL_MesAnterior != null)
                {
                    // The month labels use the culture from GetView's dtfi and are upper-cased.
                    viewHolder.ovLBL_MesAnterior.Text = dtfi.GetMonthName(NumeroMesPassado).ToUpper() ?? "";
                    viewHolder.ovLBL_MesAnterior.SetTextColor(Color.ParseColor("#797979"));
                }
                if (viewHolder.ovLBL_MesAtual != null)
                {
                    viewHolder.ovLBL_MesAtual.Text = dtfi.GetMonthName(NumeroMesAtual).ToUpper() ?? "";
                    viewHolder.ovLBL_MesAtual.SetTextColor(Color.ParseColor("#797979"));
                }
                // Computed before the clamp below. If the remaining-goal view is missing, the
                // negative value stays and only affects the days-to-close message.
                decimal faltaParaMeta = itemMetaPorIndicador.DadosDaMeta - totalDeOportunidadesGanhasMesAtual;
                if (viewHolder.ovTXT_FaltanteParaMeta != null)
                {
                    // Example: a goal of 155 with 160 won gives -5, which is clamped to 0, so the
                    // goal-reached message replaces the remaining amount.
                    faltaParaMeta = faltaParaMeta < 0 ? 0 : faltaParaMeta;
                    if (faltaParaMeta > 0)
                        viewHolder.ovTXT_FaltanteParaMeta.Text = "+ " + (g ? string.Format(configMonetario, "{0:C}", faltaParaMeta) : faltaParaMeta.ToString()) + " " + context.GetString(Resource.String.mensagem_para_meta);
                    else
                        viewHolder.ovTXT_FaltanteParaMeta.Text = context.GetString(Resource.String.sua_meta_foi_atingida) ?? "";
                }
                if (viewHolder.ovTXT_VariacaoMensal != null)
                {
                    // A change of exactly zero counts as growth and is green.
                    if (variacao < 0)
                        viewHolder.ovTXT_VariacaoMensal.SetTextColor(Android.Content.Res.ColorStateList.ValueOf(Color.Red));
                    else
                        viewHolder.ovTXT_VariacaoMensal.SetTextColor(Android.Content.Res.ColorStateList.ValueOf(Color.Green));
                }
                if (viewHolder.ovTXT_VariacaoMensal != null)
                    viewHolder.ovTXT_VariacaoMensal.Text = variacao.ToString("F2") + " %";
                float porcentagem = 0;
                if (viewHolder.ovTXT_Porcentagem != null)
                {
                    // When the goal is zero, the percentage stays 0 instead of dividing by zero.
                    if (itemMetaPorIndicador.DadosDaMeta != 0)
                        porcentagem = (float)((100 * totalDeOportunidadesGanhasMesAtual) / itemMetaPorIndicador.DadosDaMeta);
                    // Example: 120 won against a goal of 155 gives 77.42%, which is six
                    // characters, so the default size is kept.
                    viewHolder.ovTXT_Porcentagem.Text = porcentagem.ToString("F2") + "%";
                    viewHolder.ovTXT_Porcentagem.SetTextColor(Color.ParseColor("#5E5E5E"));
                    // Long texts such as "125.50%" are more than six characters and get a smaller
                    // font so they fit inside the gauge.
                    if (viewHolder.ovTXT_Porcentagem.Text.Length > 6)
                        viewHolder.ovTXT_Porcentagem.SetTextSize(ComplexUnitType.Sp, 20);
                }
                // Cached before the days-to-close text and the chart are filled. Those later
                // changes land on the same cached view.
                if (!KPisJaCarregadas.Where(x => x.Key == item.IDKPI).Any())
                    KPisJaCarregadas.Add(item.IDKPI, convertView);
                //DIAS PARA FECHAR MES
                if (viewHolder.ovTXT_DiasFecharMes1 != null)
                {
                    // Counts today as one of the remaining days. For example, on the 30th of a
                    // 30-day month the result is 1, which shows the last-day message.
                    long _diasParaFecharMes = DateTime.DaysInMonth(DateTime.Today.Year, DateTime.Today.Month) - DateTime.Today.Day + 1;

                    // The days line is shown only while part of the goal is still missing. Once
                    // the goal is met, both day lines are cleared.
                    if (faltaParaMeta > 0)
                    {
                        // Example: on the 15th of a 31-day month the count is 17, and the
                        // formatted remaining-days message is shown.
                        if (_diasParaFecharMes > 1)
                            viewHolder.ovTXT_DiasFecharMes1.Text = string.Format(context.GetString(Resource.String.informativo_dias_para_fechar_mes), _diasParaFecharMes) ?? "";
                        else if (_diasParaFecharMes == 1)
                            viewHolder.ovTXT_DiasFecharMes1.Text = context.GetString(Resource.String.msg_ultimo_dia_para_fechar_mes) ?? "";
                    }
                    else
                    {
                        viewHolder.ovTXT_DiasFecharMes1.Text = "";
                        // This field is written only here. If the layout lacks
                        // ovTXT_DiasFecharMes2 this throws, because it is not null-checked like
                        // DiasFecharMes1.
                        viewHolder.ovTXT_DiasFecharMes2.Text = "";
                    }
                }
                // Built like the visit card's gauge, except that the achieved arc uses a fixed hex
                // color instead of the app color.
                viewHolder.Graph = convertView.FindViewById<ChartView>(Resource.Id.ovGRAPH_PlanejamentoVendas);
                if (viewHolder.Graph != null)
                {
                    List<Entry> entries = new List<Entry>();
                    viewHolder.Graph.Chart = new DonutChart();
                    Entry e = new Entry((float)100)
                    {
                        Color = SkiaSharp.SKColor.Parse("#FFFFFF")
                    };
                    entries.Add(e);
                    Entry e2 = new Entry(porcentagem)
                    {
                        Color = SkiaSharp.SKColor.Parse("#FFFF16")
                    };
                    entries.Add(e2);
                    viewHolder.Graph.Chart.LabelTextSize = 20;
                    RadialGaugeChart chart = new RadialGaugeChart { Entries = entries };
                    viewHolder.Graph.Chart = chart;
                }
            }
            else
            {
                // Not cached here either. GetView's fallback replaces it with an identical error
                // card.
                convertView = LayoutInflater.From(context).Inflate(Resource.Layout.item_simples_sem_meta, null, false);
                viewHolder.ovTXT_ErroMeta = convertView.FindViewById<TextView>(Resource.Id.ovTXT_ErroMeta);
                if (viewHolder.ovTXT_ErroMeta != null)
                    viewHolder.ovTXT_ErroMeta.Text = context.GetString(Resource.String.txt_erro) + " \"" + item.Titulo + "\"";
                viewHolder.ovTXT_Titulo = convertView.FindViewById<TextView>(Resource.Id.ovTXT_Titulo);
                if (viewHolder.ovTXT_Titulo != null)
                    viewHolder.ovTXT_Titulo.Text = item.Titulo;
            }
        }

        /// <summary>
        /// Builds the billing card: three month labels, three currency amounts and three bars whose
        /// heights are scaled to the largest of the three months.
        /// </summary>
        private View MontaKPINotasEmitidasFaturamentoMensal(KPI item)
        {
            convertView = LayoutInflater.From(context).Inflate(Resource.Layout.item_notas_emitidas_faturamento_mensal, null, false);

            int _color = 0;
            _color = GetContextColor(_color);

            TextView ovTXT_Titulo = convertView.FindViewById<TextView>(Resource.Id.ovTXT_Titulo);
            if (ovTXT_Titulo != null)
                ovTXT_Titulo.Text = item.Titulo;
            // Cached right after inflation, so the values set below fill the cached view.
            if (!KPisJaCarregadas.Where(x => x.Key == item.IDKPI).Any())
                KPisJaCarregadas.Add(item.IDKPI, convertView);

            // Item1 is the current month, Item2 the month before and Item3 two months back,
            // matching the labels set below.
            var valores = new KPINotasEmitidasBO().GetValoresUltimosTresMesesByUsuario();
            decimal maior = Math.Max(valores.Item1, Math.Max(valores.Item2, valores.Item3));
            // The largest value sets the bar scale. It is raised to 1 when it is zero or negative
            // so the divisions below do not fail.
            maior = maior <= 0 ? 1 : maior;
            // Negative months are shown and drawn as 0, while maior is still taken from the raw
            // values.
            decimal tresMesesAtras = valores.Item3 < 0 ? 0 : valores.Item3;
            decimal doisMesesAtras = valores.Item2 < 0 ? 0 : valores.Item2;
            decimal mesAtual = valores.Item1 < 0 ? 0 : valores.Item1;

            TextView ovTXT_ValorNotasEmitidasMesAtualMenosDois = convertView.FindViewById<TextView>(Resource.Id.ovTXT_ValorNotasEmitidasMesAtualMenosDois);
            TextView ovTXT_ValorNotasEmitidasMesAtualMenosUm = convertView.FindViewById<TextView>(Resource.Id.ovTXT_ValorNotasEmitidasMesAtualMenosUm);
            TextView ovTXT_ValorNotasEmitidasMesAtual = convertView.FindViewById<TextView>(Resource.Id.ovTXT_ValorNotasEmitidasMesAtual);
            TextView ovTXT_MesAtualMenosDois = convertView.FindViewById<TextView>(Resource.Id.ovTXT_MesAtualMenosDois);
            TextView ovTXT_MesAtualMenosUm = convertView.FindViewById<TextView>(Resource.Id.ovTXT_MesAtualMenosUm);
            TextView ovTXT_MesAtual = convertView.FindViewById<TextView>(Resource.Id.ovTXT_MesAtual);
            LinearLayout ovGRAPH_MesAtualMenosDois = convertView.FindViewById<LinearLayout>(Resource.Id.ovGRAPH_MesAtualMenosDois);
            LinearLayout ovGRAPH_MesAtualMenosUm = convertView.FindViewById<LinearLayout>(Resource.Id.ovGRAPH_MesAtualMenosUm);
            LinearLayout ovGRAPH_MesAtual = convertView.FindViewById<LinearLayout>(Resource.Id.ovGRAPH_MesAtual);

            // The custom MM/yy pattern gives a two-digit month and a two-digit year, with the
            // separator taken from the current culture's date separator.
            ovTXT_MesAtual.Text = DateTime.Today.ToString("MM/yy");
            ovTXT_MesAtualMenosUm.Text = DateTime.Today.AddMonths(-1).ToString("MM/yy");
            ovTXT_MesAtualMenosDois.Text = DateTime.Today.AddMonths(-2).ToString("MM/yy");
            // Changes the shared static formatter to whole currency for these three labels, then
            // puts it back to 2 digits. An exception in between would leave it at 0 for every
            // card.
            configMonetario.CurrencyDecimalDigits = 0;
            ovTXT_ValorNotasEmitidasMesAtualMenosDois.Text = string.Format(configMonetario, "{0:C}", tresMesesAtras);
            ovTXT_ValorNotasEmitidasMesAtualMenosUm.Text = string.Format(configMonetario, "{0:C}", doisMesesAtras);
            ovTXT_ValorNotasEmitidasMesAtual.Text = string.Format(configMonetario, "{0:C}", mesAtual);
            configMonetario.CurrencyDecimalDigits = 2;
            // Bar heights reach at most 500 pixels. For example, values of 50, 100 and 200 give
            // heights of 125, 250 and 500.
            ovGRAPH_MesAtualMenosDois.LayoutParameters = new TableRow.LayoutParams(ViewGroup.LayoutParams.MatchParent, (int)((tresMesesAtras / maior) * 500));
            // Heights are given in pixels, not dp, so the same values look shorter on denser
            // screens.
            ovGRAPH_MesAtualMenosUm.LayoutParameters = new TableRow.LayoutParams(ViewGroup.LayoutParams.MatchParent, (int)((doisMesesAtras / maior) * 500));
            ovGRAPH_MesAtual.LayoutParameters = new TableRow.LayoutParams(ViewGroup.LayoutParams.MatchParent, (int)((mesAtual / maior) * 500));

            return convertView;
        }

        /// <summary>
        /// Builds the producers donut, which compares producers past their date with those not past
        /// it. It also wires two labels that, when tapped, fill the inner list with the matching
        /// producers.
        /// </summary>
        private View MontaKPIProdutoresVencidos(KPI item, ViewHolder viewHolder)
        {
            convertView = LayoutInflater.From(context).Inflate(Resource.Layout.item_produtores_vencidos, null, false);
            ListView ovLV_produtores = convertView.FindViewById<ListView>(Resource.Id.ovLV_produtores);
            TextView ovTXT_ProdutoresNaoVencidos = convertView.FindViewById<TextView>(Resource.Id.ovTXT_ProdutoresNaoVencidos);
            TextView ovTXT_ProdutoresVencidos = convertView.FindViewById<TextView>(Resource.Id.ovTXT_ProdutoresVencidos);

            TextView ovTXT_TotalNaoVencidos = convertView.FindViewById<TextView>(Resource.Id.ovTXT_TotalNaoVencidos);
            TextView ovTXT_TotalVencidos = convertView.FindViewById<TextView>(Resource.Id.ovTXT_TotalVencidos);


            Android.Views.View Separator = convertView.FindViewById<View>(Resource.Id.Separator2);

            // Cached before the lists are loaded, so the returned view and the cached one are the
            // same instance.
            if (!KPisJaCarregadas.Where(x => x.Key == item.IDKPI).Any())
                KPisJaCarregadas.Add(item.IDKPI, convertView);

            var listaProdutoresVencidos = new ParceiroBO().GetListParceirosComDataVencida();

            // When a list has more than two producers, a placeholder entry flagged isProdutorVazio
            // is appended. It is counted in the totals and percentages below.
            if (listaProdutoresVencidos.Count > 2)
            {
                listaProdutoresVencidos.Add(new Entidades.entidades.Parceiro() { isProdutorVazio = true });
            }
            var listaProdutoresNaoVencidos = new ParceiroBO().GetParceirosNaoVencidos();
            // Same padding rule as the overdue list. For example, 3 overdue and 1 not overdue give
            // lists of 4 and 1, a total of 5, and an overdue share of 80%.
            if (listaProdutoresNaoVencidos.Count > 2)
            {
                listaProdutoresNaoVencidos.Add(new Entidades.entidades.Parceiro() { isProdutorVazio = true });
            }
            int total = (listaProdutoresVencidos.Count + listaProdutoresNaoVencidos.Count);
            // Integer division truncates. For example, 1 overdue out of 3 total gives 33%, and the
            // other segment gets the remaining 67% so the two add up to 100.
            int porcentagemVencidos = total == 0 ? 0 : (listaProdutoresVencidos.Count * 100) / total;
            // Starts at 100. The chart entry below subtracts the overdue share from it.
            int porcentagemNaoVencidos = 100;

            // Stored in the holder that GetView later attaches to the card's Tag.
            viewHolder.Graph = convertView.FindViewById<ChartView>(Resource.Id.ovGRAPH_quantidadeProdutoresVencidos);
            if (viewHolder.Graph != null)
            {
                List<Entry> entries = new List<Entry>();
                viewHolder.Graph.Chart = new DonutChart();
                // The compound assignment changes porcentagemNaoVencidos before it is shown, so
                // the label shows 100 minus the overdue share.
                Entry e = new Entry((float)(porcentagemNaoVencidos -= porcentagemVencidos))
                {
                    Color = SkiaSharp.SKColor.Parse("#5b9bd5")
                };
                ovTXT_TotalNaoVencidos.Text = porcentagemNaoVencidos.ToString() + "%";
                entries.Add(e);
                // The overdue share is the second slice. When the chart view is missing, neither
                // percentage label is set, because both are written inside this block.
                Entry e2 = new Entry(porcentagemVencidos)
                {
                    Color = SkiaSharp.SKColor.Parse("#70ad47")
                };
                ovTXT_TotalVencidos.Text = porcentagemVencidos.ToString() + "%";
                entries.Add(e2);
                // A new DonutChart holding the entries replaces the empty one created above.
                DonutChart donutChart = new DonutChart { Entries = entries };
                viewHolder.Graph.Chart = donutChart;
            }

            // The handlers capture the two lists, so a tap shows the producers loaded when the
            // card was built, including the placeholder entry.
            ovTXT_ProdutoresVencidos.Click += delegate
            {
                if (listaProdutoresVencidos != null)
                {
                    Separator.Visibility = ViewStates.Visible;
                    var adapter = new global::com.pelnedex.crm.com.pelnedex.crm.adapters.Dashboard.DashboardListaProdutoresVencidosAdapter(context, listaProdutoresVencidos);
                    ovLV_produtores.Adapter = adapter;
                    // The list is expanded to 120 dp per producer, converted to pixels with the
                    // screen density.
                    float add = listaProdutoresVencidos.Count * (120 * Android.Content.Res.Resources.System.DisplayMetrics.Density);
                    Utils.DroidUtils.ExpandListViewEscoamento(ovLV_produtores, add);
                }
            };
            // Same as the overdue handler, but it fills the inner list with the producers not past
            // their date, using the same adapter type and row height.
            ovTXT_ProdutoresNaoVencidos.Click += delegate
            {
                if (listaProdutoresNaoVencidos != null)
                {
                    Separator.Visibility = ViewStates.Visible;
                    var adapter = new global::com.pelnedex.crm.com.pelnedex.crm.adapters.Dashboard.DashboardListaProdutoresVencidosAdapter(context, listaProdutoresNaoVencidos);
                    ovLV_produtores.Adapter = adapter;
                    float add = listaProdutoresNaoVencidos.Count * (120 * Android.Content.Res.Resources.System.DisplayMetrics.Density);
                    Utils.DroidUtils.ExpandListViewEscoamento(ovLV_produtores, add);
                }
            };

            return convertView;
        }

        /// <summary>
        /// Builds the open-balance card with a partner filter and a search button that lists
        /// balances in the inner list. The layout is inflated before the progress dialog opens, and
        /// the dialog covers only the wiring, not the later search.
        /// </summary>
        private View MontaKPISaldoEmAbertoProdutores(KPI item)
        {
            convertView = LayoutInflater.From(context).Inflate(Resource.Layout.item_saldo_produtor, null, false);

            var _waitDialog = new Utils.componentes.TransparentProgressDialog(context, Resource.Style.AppCompatLightDialogStyle);
            _waitDialog.Show();

            try
            {
                TextView ovBT_SaldoEmAberto_Pesquisar = convertView.FindViewById<TextView>(Resource.Id.ovBT_SaldoEmAberto_Pesquisar);
                ListView ovLV_produtores = convertView.FindViewById<ListView>(Resource.Id.ovLV_produtores);

                View Separador = convertView.FindViewById<View>(Resource.Id.Separator2);

                // Cached before the wiring, so the search handler below writes into the cached
                // view.
                if (!KPisJaCarregadas.Where(x => x.Key == item.IDKPI).Any())
                    KPisJaCarregadas.Add(item.IDKPI, convertView);

                ovBT_SaldoEmAberto_Pesquisar.Text = FAUtil.GetCheatSheet("search") + " " + context.GetString(Resource.String.txt_pesquisar).ToUpper();
                //settando fonte da lupa nos botões de pesquisa
                ovBT_SaldoEmAberto_Pesquisar.SetTypeface(Utils.Typefaces.get(context, "fonts/fontawesome-webfont.ttf"), Android.Graphics.TypefaceStyle.Normal);
                ovBT_SaldoEmAberto_Pesquisar.SetTextSize(Android.Util.ComplexUnitType.Pt, 7);

                Utils.componentes.CustomFormEditText ovTXT_SaldoEmAberto_FiltroParceiro = convertView.FindViewById<Utils.componentes.CustomFormEditText>(Resource.Id.ovTXT_SaldoEmAberto_FiltroParceiro);
                ovTXT_SaldoEmAberto_FiltroParceiro.attr_isRequired = true;
                // Tapping the field opens the partner picker, which sets parceiroSaldoEmAberto.
                ovTXT_SaldoEmAberto_FiltroParceiro.Click += ovTXT_SaldoEmAberto_FiltroParceiro_Click;
                var ovBT_SaldoEmAberto_Pesquisar2 = convertView.FindViewById<TextView>(Resource.Id.ovBT_SaldoEmAberto_Pesquisar);

                TableRow ovTXT_DadosLimiteDeCredito = convertView.FindViewById<TableRow>(Resource.Id.ovTXT_DadosLimiteDeCredito);


                TableRow SemInformacao = convertView.FindViewById<TableRow>(Resource.Id.SemInformacaoDeLimiteCredito);

                // Runs on each tap. It queries the balances, creates a fresh adapter for the inner
                // list and grows the list to fit the rows.
                ovBT_SaldoEmAberto_Pesquisar2.Click += delegate
                {
                    Separador.Visibility = ViewStates.Visible;
                    List<KPISaldoEntregaFutura> listaSaldoEmAberto;
                    // With no partner chosen, the parameterless overload is used for the whole
                    // list. Otherwise the list is filtered to the chosen partner.
                    if (parceiroSaldoEmAberto == null)
                        listaSaldoEmAberto = new KPISaldoEntregaFuturaBO().GetListSaldoEmAbertoByIDParceiro();
                    else
                        listaSaldoEmAberto = new KPISaldoEntregaFuturaBO().GetListSaldoEmAbertoByIDParceiro(parceiroSaldoEmAberto.IDParceiro);
                    // A null result leaves the list and its height as they were.
                    if (listaSaldoEmAberto != null)
                    {
                        var adapter = new global::com.pelnedex.crm.com.pelnedex.crm.adapters.Dashboard.DashboardListaSaldoEmAbertoAdapter(context, listaSaldoEmAberto);
                        ovLV_produtores.Adapter = adapter;
                        // Rows for open balances are allotted 90 dp each, scaled by density.
                        float add = listaSaldoEmAberto.Count * (90 * Android.Content.Res.Resources.System.DisplayMetrics.Density);
                        Utils.DroidUtils.ExpandListViewEscoamento(ovLV_produtores, add);
                    }
                };

                return convertView;
            }
            catch (Exception e)
            {
                DCUtils.MostraMensagem(e.Message, DCMessagePosition.Bottom);
                // An error shows a message and returns null. GetView's fallback then caches the
                // error card.
                return null;
            }
            finally
            {
                _waitDialog.Dismiss();
            }
        }

        /// <summary>
        /// Partner picker for the open-balance card, listing the partners in the current user's
        /// portfolio. A selection stores the partner and writes its nome into the tapped field.
        /// </summary>
        private void ovTXT_SaldoEmAberto_FiltroParceiro_Click(object sender, EventArgs e)
        {
            try
            {
                List<Parceiro> parceiros = new ParceiroBO().GetParceiroCarteiraUsuario(CRM.DAO.Contexto.Instance.IDUsuario);
                context.abreSeletorPopup(MobileContext.Instance.getNomenclaturaProdutor(context.GetString(Resource.String.txt_parceiro)), parceiros, (View)sender, new
                    EventHandler<Android.Widget.AdapterView.ItemClickEventArgs>((s1, e1) =>
                    {
                        this.parceiroSaldoEmAberto = Utils.ObjectTypeHelper.Cast<Parceiro>(e1.Parent.GetItemAtPosition(e1.Position));
                        ((EditText)sender).Text = this.parceiroSaldoEmAberto.nome;
                    }), () => { return System.DBNull.Value; }, null, new EventHandler<Android.Content.DialogClickEventArgs>((ev, ar) =>
                    {
                        // Cancelling this partner picker also clears the harvest used by the
                        // credit-limit card, not parceiroSaldoEmAberto.
                        this.safra = null;
                    }));
            }
            catch (Exception ex)
            {
                DCUtils.MostraMensagem(ex.Message, DCMessagePosition.Bottom);
            }
        }

        /// <summary>
        /// Builds the forward-delivery balance cards. Each template uses the same layout and shows
        /// one figure from the portfolio totals: the current month's balance, last month's balance
        /// or the evolution percentage.
        /// </summary>
        private View MontaKPISaldoEntregaFutura(KPI item, ViewHolder viewHolder)
        {
            // The portfolio totals are loaded once, before the template switch, even for templates
            // that have no case below.
            var _container = new KPISaldoEntregaFuturaBO().GetTotalSaldoPorCarteira();
            switch (item.Template)
            {
                case Entidades.enums.TemplateKPI.SaldoEntregaFuturaNoMesVigente:
                    convertView = LayoutInflater.From(context).Inflate(Resource.Layout.item_simples_cor_maior, null, false);

                    viewHolder.ovTXT_Titulo = convertView.FindViewById<TextView>(Resource.Id.ovTXT_Titulo);
                    viewHolder.ovTXT_SaldoEntregaFutura = convertView.FindViewById<TextView>(Resource.Id.ovTXT_SaldoEntregaFutura);

                    if (viewHolder.ovTXT_Titulo != null)
                        viewHolder.ovTXT_Titulo.Text = item.Titulo;
                    // N3 prints three decimals with group separators in the current culture, after
                    // a literal R$ prefix. For example, 1234.5 shows as R$1,234.500 in an English
                    // culture.
                    if (viewHolder.ovTXT_SaldoEntregaFutura != null)
                        viewHolder.ovTXT_SaldoEntregaFutura.Text = "R$" + _container.TotalSaldoMesAtual.ToString("N3");

                    if (!KPisJaCarregadas.Where(x => x.Key == item.IDKPI).Any())
                        KPisJaCarregadas.Add(item.IDKPI, convertView);
                    break;
                case Entidades.enums.TemplateKPI.SaldoEntregaFuturaMesAnterior:
                    convertView = LayoutInflater.From(context).Inflate(Resource.Layout.item_simples_cor_maior, null, false);

                    viewHolder.ovTXT_Titulo = convertView.FindViewById<TextView>(Resource.Id.ovTXT_Titulo);
                    viewHolder.ovTXT_SaldoEntregaFutura = convertView.FindViewById<TextView>(Resource.Id.ovTXT_SaldoEntregaFutura);

                    if (viewHolder.ovTXT_Titulo != null)
                        viewHolder.ovTXT_Titulo.Text = item.Titulo;
                    if (viewHolder.ovTXT_SaldoEntregaFutura != null)
                        viewHolder.ovTXT_SaldoEntregaFutura.Text = "R$" + _container.TotalSaldoMesAnterior.ToString("N3");

                    if (!KPisJaCarregadas.Where(x => x.Key == item.IDKPI).Any())
                        KPisJaCarregadas.Add(item.IDKPI, convertView);
                    break;
                case Entidades.enums.TemplateKPI.SaldoEntregaFuturaEvolucaoMes:
                    convertView = LayoutInflater.From(context).Inflate(Resource.Layout.item_simples_cor_maior, null, false);

                    viewHolder.ovTXT_Titulo = convertView.FindViewById<TextView>(Resource.Id.ovTXT_Titulo);
                    // The evolution figure reuses the ovTXT_SaldoEntregaFutura view of the same
                    // layout and is held in the ovTXT_Evolucao field.
                    viewHolder.ovTXT_Evolucao = convertView.FindViewById<TextView>(Resource.Id.ovTXT_SaldoEntregaFutura);

                    if (viewHolder.ovTXT_Titulo != null)
                        viewHolder.ovTXT_Titulo.Text = item.Titulo;
                    if (viewHolder.ovTXT_Evolucao != null)
                    {
                        // A negative evolution is red. Zero and positive values are green.
                        if (_container.Evolucao < 0)
                            viewHolder.ovTXT_Evolucao.SetTextColor(Android.Content.Res.ColorStateList.ValueOf(Color.Red));
                        else
                            viewHolder.ovTXT_Evolucao.SetTextColor(Android.Content.Res.ColorStateList.ValueOf(Color.Green));
                    }
                    if (viewHolder.ovTXT_Evolucao != null)
                        viewHolder.ovTXT_Evolucao.Text = _container.Evolucao.ToString("F2") + " %";

                    if (!KPisJaCarregadas.Where(x => x.Key == item.IDKPI).Any())
                        KPisJaCarregadas.Add(item.IDKPI, convertView);

                    break;
            }
            // Templates with no case here return whatever view the shared field already held. That
            // view is not cached for this id, so the fallback error card replaces it.
            return convertView;
        }

        /// <summary>
        /// Returns the goal rule for an indicator and template, or null when none applies. Every
        /// rule accepts daily or monthly plans, is manual and is scoped to the current branch. The
        /// partner rule, metric and format vary by template.
        /// </summary>
        CRM.Entidades.entidades.MetaPorIndicador VerificaMetas(Entidades.enums.IndicadorMeta indicadorMeta, Entidades.enums.TemplateKPI template)
        {
            switch (indicadorMeta)
            {
                case Entidades.enums.IndicadorMeta.Atendimento:
                    // Only the with-activity template has a goal rule here. The other visit
                    // templates get null, and the caller shows its no-goal card.
                    if (template == Entidades.enums.TemplateKPI.TotalDeAtendimentosComAtividade)
                        return new MetaPorIndicadorBO().VerificaMetaKPI(indicadorMeta, new List<Entidades.enums.PlanejamentoMeta> { Entidades.enums.PlanejamentoMeta.PlanejamentoDiario, Entidades.enums.PlanejamentoMeta.PlanejamentoMensal }, Entidades.enums.RegraParceiroMetrica.TodosExeto25, Entidades.enums.IndicadorMetrica.AtendimentosRealizados, Entidades.enums.FormatoMeta.Atendimento, Entidades.enums.TipoMeta.Manual, CRM.DAO.Contexto.Instance.IDFilial);
                    else return null;
                case Entidades.enums.IndicadorMeta.Oportunidade:
                    switch (template)
                    {
                        case Entidades.enums.TemplateKPI.TotalDeOportunidadesReais:
                            return new MetaPorIndicadorBO().VerificaMetaKPI(indicadorMeta, new List<Entidades.enums.PlanejamentoMeta> { Entidades.enums.PlanejamentoMeta.PlanejamentoDiario, Entidades.enums.PlanejamentoMeta.PlanejamentoMensal }, Entidades.enums.RegraParceiroMetrica.PrioridadeA, Entidades.enums.IndicadorMetrica.OportunidadesGanhas, Entidades.enums.FormatoMeta.Atendimento, Entidades.enums.TipoMeta.Manual, CRM.DAO.Contexto.Instance.IDFilial);
                        case Entidades.enums.TemplateKPI.TotalDeOportunidadesPotenciais:
                            return new MetaPorIndicadorBO().VerificaMetaKPI(indicadorMeta, new List<Entidades.enums.PlanejamentoMeta> { Entidades.enums.PlanejamentoMeta.PlanejamentoDiario, Entidades.enums.PlanejamentoMeta.PlanejamentoMensal }, Entidades.enums.RegraParceiroMetrica.TodosExeto25, Entidades.enums.IndicadorMetrica.OportunidadesGanhas, Entidades.enums.FormatoMeta.Atendimento, Entidades.enums.TipoMeta.Manual, CRM.DAO.Contexto.Instance.IDFilial);
                        case Entidades.enums.TemplateKPI.TotalDeOportunidadesEmpresa:
                            return new MetaPorIndicadorBO().VerificaMetaKPI(indicadorMeta, new List<Entidades.enums.PlanejamentoMeta> { Entidades.enums.PlanejamentoMeta.PlanejamentoDiario, Entidades.enums.PlanejamentoMeta.PlanejamentoMensal }, Entidades.enums.RegraParceiroMetrica.ExcetoSuspect, Entidades.enums.IndicadorMetrica.OportunidadesGanhas, Entidades.enums.FormatoMeta.Atendimento, Entidades.enums.TipoMeta.Manual, CRM.DAO.Contexto.Instance.IDFilial);
                        case Entidades.enums.TemplateKPI.ValorDeOportunidadesReais:
                            return new MetaPorIndicadorBO().VerificaMetaKPI(indicadorMeta, new List<Entidades.enums.PlanejamentoMeta> { Entidades.enums.PlanejamentoMeta.PlanejamentoDiario, Entidades.enums.PlanejamentoMeta.PlanejamentoMensal }, Entidades.enums.RegraParceiroMetrica.PrioridadeA, Entidades.enums.IndicadorMetrica.OportunidadesGanhas, Entidades.enums.FormatoMeta.Monetario, Entidades.enums.TipoMeta.Manual, CRM.DAO.Contexto.Instance.IDFilial);
                        case Entidades.enums.TemplateKPI.ValorDeOportunidadesPotenciais:
                            return new MetaPorIndicadorBO().VerificaMetaKPI(indicadorMeta, new List<Entidades.enums.PlanejamentoMeta> { Entidades.enums.PlanejamentoMeta.PlanejamentoDiario, Entidades.enums.PlanejamentoMeta.PlanejamentoMensal }, Entidades.enums.RegraParceiroMetrica.TodosExeto25, Entidades.enums.IndicadorMetrica.OportunidadesGanhas, Entidades.enums.FormatoMeta.Monetario, Entidades.enums.TipoMeta.Manual, CRM.DAO.Contexto.Instance.IDFilial);
                        case Entidades.enums.TemplateKPI.ValorDeOportunidadesEmpresa:
                            return new MetaPorIndicadorBO().VerificaMetaKPI(indicadorMeta, new List<Entidades.enums.PlanejamentoMeta> { Entidades.enums.PlanejamentoMeta.PlanejamentoDiario, Entidades.enums.PlanejamentoMeta.PlanejamentoMensal }, Entidades.enums.RegraParceiroMetrica.ExcetoSuspect, Entidades.enums.IndicadorMetrica.OportunidadesGanhas, Entidades.enums.FormatoMeta.Monetario, Entidades.enums.TipoMeta.Manual, CRM.DAO.Contexto.Instance.IDFilial);
                        // Includes TotalDeOportunidadesAtivasPorEtapa, whose card never asks for a
                        // goal.
                        default:
                            return null;
                    }
                // These indicators have no goal rule, so they always return null.
                case Entidades.enums.IndicadorMeta.KPI:
                    return null;
                case Entidades.enums.IndicadorMeta.Cotacoes:
                    return null;
                case Entidades.enums.IndicadorMeta.Meta:
                    return null;
                default:
                    return null;
            }
        }

        /// <summary>
        /// The parameter is only a default that is returned for an unlisted package. Most packages
        /// map to the agricultura color.
        /// </summary>
        static int GetContextColor(int _color)
        {
            // The package name of Start.currentActivity selects the color resource. Several
            // packages share the same resource.
            switch (Start.currentActivity.PackageName)
            {
                case "com.pelnedex.clovercrm":
                case "com.pelnedex.cloverarq": _color = Resource.Color.agricultura; break;
                case "com.pelnedex.elreno": _color = Resource.Color.agricultura; break;
                case "com.pelnedex.dortefen": _color = Resource.Color.total_eldario; break;
                case "com.pelnedex.norlenixvip": _color = Resource.Color.agricultura; break;
                case "com.pelnedex.cloverafv": _color = Resource.Color.agricultura; break;
                case "com.pelnedex.crmeldario": _color = Resource.Color.total_eldario; break;
                case "com.pelnedex.garvotra": _color = Resource.Color.agricultura; break;
                case "com.pelnedex.crmcamda": _color = Resource.Color.agricultura; break;
                case "com.pelnedex.crmrenridex": _color = Resource.Color.agricultura; break;
                case "com.pelnedex.kurosucrm": _color = Resource.Color.agricultura; break;
                case "com.pelnedex.torrodorcrm": _color = Resource.Color.agricultura; break;
                case "com.pelnedex.crmquarotro": _color = Resource.Color.azul_quarotro; break;
                case "com.pelnedex.nortania": _color = Resource.Color.total_eldario; break;
                case "com.pelnedex.crmelbefen": _color = Resource.Color.vermelho_now; break;
                case "com.pelnedex.consultorprivitro": _color = Resource.Color.amarel_privitro; break;
                case "com.pelnedex.crmcocari": _color = Resource.Color.agricultura; break;
                case "com.pelnedex.obverio": _color = Resource.Color.agricultura; break;
                case "com.pelnedex.somaxcrm": _color = Resource.Color.azul_quarotro; break;
                case "com.pelnedex.quavifencrm": _color = Resource.Color.agricultura; break;
                case "com.pelnedex.garrero": _color = Resource.Color.agricultura; break;
                case "com.pelnedex.solrilio": _color = Resource.Color.agricultura; break;
                case "com.pelnedex.crmcotram": _color = Resource.Color.agricultura; break;
                case "com.pelnedex.crmevnonix": _color = Resource.Color.agricultura; break;
                case "com.pelnedex.bramedex": _color = Resource.Color.agricultura; break;
                case "com.pelnedex.sellenixcrm": _color = Resource.Color.agricultura; break;
                case "com.pelnedex.loydercrm": _color = Resource.Color.agricultura; break;
                case "com.pelnedex.bionatcrm": _color = Resource.Color.agricultura; break;
                case "com.pelnedex.draveniacrm": _color = Resource.Color.agricultura; break;
                case "com.pelnedex.zalnetocrm": _color = Resource.Color.agricultura; break;
                case "com.pelnedex.talnorocrm": _color = Resource.Color.agricultura; break;
                case "com.pelnedex.zaldetraagrocrm": _color = Resource.Color.agricultura; break;
                case "com.pelnedex.iriedicrm": _color = Resource.Color.agricultura; break;
                case "com.pelnedex.velberia": _color = Resource.Color.agricultura; break;
                case "com.pelnedex.grupovittiacrm": _color = Resource.Color.agricultura; break;
                case "com.pelnedex.crmmellano": _color = Resource.Color.agricultura; break;
                case "com.pelnedex.clovercrmessencial": _color = Resource.Color.agricultura; break;
                case "com.pelnedex.crmgalvalor": _color = Resource.Color.agricultura; break;
                case "com.pelnedex.zecaocrm": _color = Resource.Color.agricultura; break;
                case "com.pelnedex.galrinix": _color = Resource.Color.verde_escuro_galrinix; break;
                case "com.pelnedex.crmevretro": _color = Resource.Color.agricultura; break;
                case "com.pelnedex.somaxbrasil": _color = Resource.Color.agricultura; break;
                case "com.pelnedex.pelnolor": _color = Resource.Color.verde_escuro_pelnolor; break;
                case "com.pelnedex.beldazo": _color = Resource.Color.agricultura; break;
                case "com.pelnedex.syratra": _color = Resource.Color.agricultura; break;
                case "com.pelnedex.dallatocrm": _color = Resource.Color.agricultura; break;
                case "com.pelnedex.crmvelvetec": _color = Resource.Color.agricultura; break;
                case "com.pelnedex.crmobmera": _color = Resource.Color.agricultura; break;
                case "com.pelnedex.crmsyritix": _color = Resource.Color.agricultura; break;
                case "com.pelnedex.larpycrm": _color = Resource.Color.agricultura; break;
                // An unlisted package keeps the value passed in, which every caller in this class
                // sets to 0.
                default: break;
            }
            return _color;
        }

    }
}
