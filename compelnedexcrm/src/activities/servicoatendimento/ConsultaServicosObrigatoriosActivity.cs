/*
 * Shows a screen where the user filters mandatory services by partner and by service, queries the
 * service repository, and lists the results in an expandable list. Popup selectors write the
 * chosen partner, service and ordering into fields, and the query reads the partner and service
 * fields later. Each service row then gets its partner's mandatory-visit records attached, grouped
 * into one entry per visit type. The Consult button and the back key both switch between the
 * filter panel and the results panel. Returning from another activity re-runs the query with the
 * current filters.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using Android.App;
using Android.Content;
using Android.Content.PM;
using Android.OS;
using Android.Views;
using Android.Widget;
using com.pelnedex.crm.activities.atendimento;
using com.pelnedex.crm.adapters.servicoatendimento;
using com.pelnedex.crm.arquitetura.cm.geral;
using com.pelnedex.crm.arquitetura.repository.parceiro;
using com.pelnedex.crm.arquitetura.repository.servicoatendimento;
using com.pelnedex.crm.domain.parceiro;
using com.pelnedex.crm.domain.servicoatendimento;
using com.pelnedex.crm.utils;

namespace com.pelnedex.crm.activities.servicoatendimento
{
   
    [Activity(Label = "ConsultaServicosObrigatoriosActivity", ConfigurationChanges = ConfigChanges.ScreenSize | ConfigChanges.Orientation | ConfigChanges.KeyboardHidden)]
    public class ConsultaServicosObrigatoriosActivity : CRMActivity, View.IOnTouchListener
    {
        /// <summary>
        /// Each of these properties calls FindViewById on every read, so they only work after
        /// SetContentView in OnCreate has set the layout.
        /// </summary>
        private TableLayout ovTL_Parent => FindViewById<TableLayout>(Resource.Id.ovTL_Parent);
        private LinearLayout ovLBL_Filtro => FindViewById<LinearLayout>(Resource.Id.ovLBL_Filtro);
        private Button ovBTN_Consultar => FindViewById<Button>(Resource.Id.ovBTN_Consultar);
        private TextView ovLBL_Parceiro => FindViewById<TextView>(Resource.Id.ovLBL_Parceiro);
        private TextView ovTXT_Parceiro => FindViewById<TextView>(Resource.Id.ovTXT_Parceiro);
        private TextView ovTXT_Servico => FindViewById<TextView>(Resource.Id.ovTXT_Servico);
        private LinearLayout ovLinearLayoutResultados => FindViewById<LinearLayout>(Resource.Id.ovLinearLayoutResultados);
        private LinearLayout ovLBL_Resultado => FindViewById<LinearLayout>(Resource.Id.ovLBL_Resultado);
        private ExpandableListView ovELV_Principal => FindViewById<ExpandableListView>(Resource.Id.ovELV_Principal);
        private LinearLayout empty => FindViewById<LinearLayout>(Resource.Id.empty);
        private TextView ovTXT_ExibirPor => FindViewById<TextView>(Resource.Id.ovTXT_ExibirPor);

        /// <summary>
        /// Shared repository singletons used by both the selectors and the query.
        /// </summary>
        private ParceiroRepository parceiroDAO = ParceiroRepository.Instance;
        private ServicoAtendimentoRepository servicoAtendimentoDAO = ServicoAtendimentoRepository.Instance;

        Parceiro parceiro = null;
        ServicoAtendimento servicoAtendimento = null;
        /// <summary>
        /// Cached selector sources. An empty list means not loaded yet, so the first tap fills it
        /// and later taps reuse it.
        /// </summary>
        private List<Parceiro> listSeletorParceiro = new List<Parceiro>();
        private List<ServicoAtendimento> listSeletorServicoAtendimento = new List<ServicoAtendimento>();
        private List<OrderBy> exibirPorList;
        private OrderBy exibirPor = null;
        private List<ServicoAtendimento> listServicosObrigatorios;

        public ConsultaServicosObrigatoriosActivity() : base(Resource.Layout.crm_empty_dsdrsl, "", true, false)
        {

        }

        protected override void OnCreate(Bundle bundle)
        {
            base.OnCreate(bundle);

            // When FechandoActivity reports true, setup stops here, so no layout is set and no
            // handlers are bound.
            if (FechandoActivity())
                return;

            SetContentView(Resource.Layout.mui_consulta_servicos_obrigatorios);
            ovLBL_Parceiro.Text = MobileContext.Instance.getNomenclaturaProdutor(GetString(Resource.String.str_produtor));

            ovTXT_Parceiro.Click += ovTXT_Parceiro_Click;
            ovTXT_Servico.Click += ovTXT_Servico_Click;
            ovTXT_ExibirPor.Click += ovTXT_ExibirPor_Click;
            ovBTN_Consultar.Click += ovBTN_Consultar_Click;

            // The default ordering instance is also the first element of exibirPorList, so the
            // popup starts on an option that is in the list.
            exibirPor = new OrderBy(1, "Data de Agenda");
            exibirPorList = new List<OrderBy>() { exibirPor, new OrderBy(2, "Data de Atendimento"), new OrderBy(3, "Ordem Alfabética") };
            ovTXT_ExibirPor.Text = exibirPor.Label;

            // FormElements is built from the table layout and then handed to the validator. The
            // validator must run after the views exist.
            FormElements = el.ItensMenu(ovTL_Parent, false, false, false);
            fv.PrepareValidation(FormElements, false, true, null);
        }

        private async void ovTXT_Parceiro_Click(object sender, EventArgs e)
        {
            // The sender is cast to EditText, so the tapped view must be an EditText at runtime.
            // Loading happens only while the cache is empty.
            if (listSeletorParceiro.Count == 0)
                listSeletorParceiro = await DroidUtils.EditTextTask(() => parceiroDAO.findParceirosDoUsuarioAsync(), (EditText)sender);

            // Picking an item stores it in parceiro and shows its name. The clear callback sets
            // parceiro back to null, so the next query sends no partner id.
            abreSeletorPopup(MobileContext.Instance.getNomenclaturaProdutor(GetString(Resource.String.str_produtor)), listSeletorParceiro, (View)sender, (s1, e1) =>
            {
                var item = e1.Parent.GetItemAtPosition(e1.Position);
                parceiro = ObjectTypeHelper.Cast<Parceiro>(item);
                ovTXT_Parceiro.Text = parceiro.nome;
            }, () => DBNull.Value, eventoLimpar: (s1, e1) =>
            {
                parceiro = null;
            },
            preSearch: true);
        }

        private async void ovTXT_Servico_Click(object sender, EventArgs e)
        {
            // Same lazy-load rule as the partner selector, using the service repository.
            if (listSeletorServicoAtendimento.Count == 0)
                listSeletorServicoAtendimento = await DroidUtils.EditTextTask(() => servicoAtendimentoDAO.findServicosAtendimentoAsync(), (EditText)sender);

            // Picking an item sets servicoAtendimento and shows its description. The clear
            // callback nulls the field, so the query sends no service id.
            abreSeletorPopup(GetString(Resource.String.str_servico), listSeletorServicoAtendimento, (View)sender, (s1, e1) =>
            {
                var item = e1.Parent.GetItemAtPosition(e1.Position);
                servicoAtendimento = ObjectTypeHelper.Cast<ServicoAtendimento>(item);
                ovTXT_Servico.Text = servicoAtendimento.servico_descricao;
            }, () => DBNull.Value, eventoLimpar: (s1, e1) =>
            {
                servicoAtendimento = null;
            },
            preSearch: true);
        }

        private void ovTXT_ExibirPor_Click(object sender, EventArgs e)
        {
            // The three ordering options are fixed in OnCreate, so no load is needed before
            // opening this popup.
            abreSeletorPopup("Exibir por", exibirPorList, (View)sender,
            preSearch: true,
            evento: (s1, e1) =>
            {
                var item = e1.Parent.GetItemAtPosition(e1.Position);
                exibirPor = ObjectTypeHelper.Cast<OrderBy>(item);

                // The label changes only when the cast yields an OrderBy.
                if (exibirPor != null)
                    ovTXT_ExibirPor.Text = exibirPor.Label;
            },
            function: () => DBNull.Value
            );
        }

        private void ovBTN_Consultar_Click(object sender, EventArgs e)
        {
            // The filter panel's visibility acts as the mode flag. When it is visible, the button
            // runs the query and shows results; otherwise it returns to the filters.
            if (ovLBL_Filtro.Visibility == ViewStates.Visible)
            {
                PreencheListServicosObrigatorios();

                ovLBL_Filtro.Visibility = ViewStates.Gone;
                ovLinearLayoutResultados.Visibility = ViewStates.Visible;
                ovBTN_Consultar.Text = GetString(Resource.String.str_editar);

                int displayHeight = Application.Context.Resources.DisplayMetrics.HeightPixels;
                int actionBarHeight = ActionBar.Height;
                int ovBTN_ConsultarHeight = ovBTN_Consultar.Height;

                DroidUtils.ToPixels(20);
            }
            else
            {
                ovLBL_Filtro.Visibility = ViewStates.Visible;
                ovLinearLayoutResultados.Visibility = ViewStates.Gone;
                ovBTN_Consultar.Text = GetString(Resource.String.str_consultar);
            }
        }

        /// <summary>
        /// Runs synchronously inside the click handler. Both repository calls complete before the
        /// list is bound.
        /// </summary>
        private void PreencheListServicosObrigatorios()
        {
            try
            {
                ovBTN_Consultar.Enabled = false;
                ovLBL_Resultado.Visibility = ViewStates.Invisible;

                SetProgressBarIndeterminateVisibility(true);

                // The null-conditional operators pass null for any filter the user has not chosen
                // or has cleared.
                listServicosObrigatorios = servicoAtendimentoDAO.GetServicosObrigatorios(parceiro?.idParceiro, servicoAtendimento?.idServico);

                // Iterates over a ToList copy, so removing entries from listServicosObrigatorios
                // inside the loop does not break the enumeration.
                foreach (var servicos in listServicosObrigatorios.ToList())
                {
                    // Rows are fetched by the row's partner id and grouped on service, visit-type
                    // and partner ids. Each group becomes one entry: most fields come from its
                    // first row, and every row's DataHoraInicio is collected. For example, three
                    // rows sharing those ids give one entry whose listDataHoraInicio has three
                    // times. A null idParceiro throws at .Value and ends in the catch below.
                    servicos.listServicosVisitasObrigatorias = servicoAtendimentoDAO.findListServicosVisitasObrigatorias(Convert.ToInt64(servicos.idParceiro.Value)).
                                                                GroupBy(s => new { s.IDServico, s.IDServicoVisitasObrigatorias, s.IDParceiro }).
                                                                Select(s => new CRM_Mobile.Domain.com.pelnedex.cm.domain.atendimento.VisitasObrigatorias
                                                                {
                                                                    IDServico = s.FirstOrDefault().IDServico,
                                                                    IDParceiro = Convert.ToInt64(servicos.idParceiro.Value),
                                                                    IDServicoVisitasObrigatorias = s.FirstOrDefault().IDServicoVisitasObrigatorias,
                                                                    descricao = s.FirstOrDefault().descricao,
                                                                    numeroVisitas = s.FirstOrDefault().numeroVisitas,
                                                                    quantidadeAtendimento = s.FirstOrDefault().quantidadeAtendimento,
                                                                    listDataHoraInicio = s.Select(s2 => s2.DataHoraInicio).ToList()
                                                                }).ToList();

                    // Services whose partner has no mandatory-visit records are left out of the
                    // results.
                    if (servicos.listServicosVisitasObrigatorias.Count == 0)
                        listServicosObrigatorios.Remove(servicos);
                }

                if (listServicosObrigatorios != null && listServicosObrigatorios.Count > 0)
                {
                    var consultaServicosObrigatoriosAdapter = new ConsultaServicosObrigatoriosAdapter(this, listServicosObrigatorios);
                    ovELV_Principal.SetAdapter(consultaServicosObrigatoriosAdapter);
                    ovLBL_Resultado.Visibility = ViewStates.Visible;
                    ovBTN_Consultar.Enabled = true;
                    SetProgressBarIndeterminateVisibility(false);
                    // Height is 120 dp per row converted to pixels. For example, 3 rows at density
                    // 2.0 give 3 × 240 = 720 px, which is passed to ExpandListViewEscoamento.
                    float desiredHeight = listServicosObrigatorios.Count * (120 * Application.Context.Resources.DisplayMetrics.Density);
                    DroidUtils.ExpandListViewEscoamento(ovELV_Principal, desiredHeight);
                }
                else
                {
                    // With no rows, the result label stays invisible and only the button and
                    // progress indicator are reset.
                    ovBTN_Consultar.Enabled = true;
                    ovLBL_Resultado.Visibility = ViewStates.Invisible;
                    SetProgressBarIndeterminateVisibility(false);
                }
            }
            catch (Exception ex)
            {
                // The exception is reported through EnviaInsights and not rethrown. The caller
                // still switches to the results panel afterwards.
                SetProgressBarIndeterminateVisibility(false);
                DCUtils.EnviaInsights(ex);
            }
        }

        /// <summary>
        /// On Down, the parent is asked not to intercept the gesture, so the touched view keeps it
        /// while scrolling. On Up, interception is allowed again. The event is passed on to the
        /// view and always reported as consumed.
        /// </summary>
        public bool OnTouch(View v, MotionEvent e)
        {
            switch (e.Action)
            {
                case MotionEventActions.Down:
                    v.Parent.RequestDisallowInterceptTouchEvent(true);
                    break;
                case MotionEventActions.Up:
                    v.Parent.RequestDisallowInterceptTouchEvent(false);
                    break;
            }

            v.OnTouchEvent(e);
            return true;
        }
        public override void OnBackPressed()
        {
            // In filter mode, back goes to the default handling.
            if (ovLBL_Filtro.Visibility == ViewStates.Visible)
            {
                base.OnBackPressed();
                ovBTN_Consultar.Enabled = true;
                ovLBL_Resultado.Visibility = ViewStates.Invisible;
                SetProgressBarIndeterminateVisibility(true);
            }
            else
            {
                // In results mode, back returns to the filter panel and keeps the screen open,
                // mirroring the Consult button's edit branch.
                ovLinearLayoutResultados.Visibility = ViewStates.Gone;
                ovLBL_Resultado.Visibility = ViewStates.Invisible;
                ovLBL_Filtro.Visibility = ViewStates.Visible;
                ovBTN_Consultar.Text = GetString(Resource.String.str_consultar);
                ovBTN_Consultar.Enabled = true;
            }
        }
        protected override void OnActivityResult(int requestCode, [GeneratedEnum] Result resultCode, Intent data)
        {
            // Runs for any request or result code, refreshing the list with the current partner
            // and service filters before the base handling.
            PreencheListServicosObrigatorios();
            base.OnActivityResult(requestCode, resultCode, data);
        }
    }
}
