/*
 * Builds and shows the filter dialog for the planned-activities list. It inflates a layout with
 * six selector fields and wires each field's click to load options from the current filter values
 * and open a selection popup. Every handler writes into one
 * ContainerPOMarketingPlanejamentoFiltros instance, which is also stored in filtroTela, so the
 * screen reads the same object the dialog edits. The plan field is filled directly with the
 * current year's open plan, and the other fields draw their options from values already picked. On
 * OK the dialog requires a plan and a month, reopening itself if either is missing, and otherwise
 * refreshes the screen.
 */
using Android.App;
using Android.Content;
using Android.OS;
using Android.Support.V7.Widget;
using Android.Views;
using CRM.Entidades.container.POMarketing;
using CRM.Entidades.entidades;
using CRM.Entidades.enums;
using CRM.Regras.regras;
using com.pelnedex.crm.activities;
using com.pelnedex.crm.arquitetura.cm.geral;
using com.pelnedex.crm.utils;
using com.pelnedex.crm.utils.componentes;
using com.pelnedex.crm.domain;
using com.pelnedex.crm.domain.consulta;
using System;
using System.Linq;
using System.Threading.Tasks;
using Drarator.Commom;

namespace com.pelnedex.crm.com.pelnedex.crm.activities.RealizarAtividaedsPlanejadas
{
    [Activity(Label = "RealizarAtividadesPlanejadasListagemActivity")]
    public partial class RealizarAtividadesPlanejadasListagemActivity : CRMActivity
    {
        public async void AbrirFiltros()
        {
            // A new filter object is made on every opening, so a reopen after a failed OK starts
            // from empty choices.
            var filtros = new ContainerPOMarketingPlanejamentoFiltros();
            var tcs = new TaskCompletionSource<ContainerPOMarketingPlanejamentoFiltros>();

            // Inflated with a null root because the dialog becomes the parent through SetView
            // below.
            var layoutfiltro = LayoutInflater.Inflate(Resource.Layout.filtrosplanejamentorealizarplanejadas, null);
            var ovTXT_Planejamento = layoutfiltro.FindViewById<CustomFormEditText>(Resource.Id.ovTXT_Planejamento);
            var ovTXT_Mes = layoutfiltro.FindViewById<CustomFormEditText>(Resource.Id.ovTXT_Mes);
            var ovTXT_Parceiro = layoutfiltro.FindViewById<CustomFormEditText>(Resource.Id.ovTXT_Parceiro);
            var ovTXT_Cultura = layoutfiltro.FindViewById<CustomFormEditText>(Resource.Id.ovTXT_Cultura);
            var ovTXT_Dor = layoutfiltro.FindViewById<CustomFormEditText>(Resource.Id.ovTXT_Dor);
            var ovTXT_Atividade = layoutfiltro.FindViewById<CustomFormEditText>(Resource.Id.ovTXT_Atividade);
            // The selectors below share the dialog state (.FiltrosSeletores.cs): the screen, the filters and the fields.
            var escopoFiltros = new CamposFiltros() { estado = new EstadoFiltros() { activity = this, filtros = filtros }, ovTXT_Planejamento = ovTXT_Planejamento, ovTXT_Mes = ovTXT_Mes, ovTXT_Parceiro = ovTXT_Parceiro, ovTXT_Cultura = ovTXT_Cultura, ovTXT_Dor = ovTXT_Dor, ovTXT_Atividade = ovTXT_Atividade };

            //Planejamento
            ovTXT_Planejamento.Click += async (sender, e) =>
            {
                // Each selector first runs the activity's form validator and opens nothing if
                // validation fails.
                if (!fv.Validate(FormElements))
                    return;

                // Closed plans are dropped, so only plans in other situations can be chosen.
                var colPOMkt = new POMarketingBO().GetListagemPOMarketing()
                    .Where(x => x.Situacao != MarketingSituacao.Fechado).ToList();

                ((CustomFormEditText)sender).RequestFocusFromTouch();

                ContainerPOMarketingListagem ContainerPOMarketingListagemViewContainer = null;


                // Picks the first open plan whose Ano equals the current year. With open plans for
                // 2023 and 2024 and a current year of 2024, the 2024 plan is used. With no match
                // the field stays empty, and OK will later ask for a plan.
                if (colPOMkt.Any(x => x.Ano == DateTime.Now.Year))
                {
                    ContainerPOMarketingListagemViewContainer = colPOMkt.Where(x => x.Ano == DateTime.Now.Year).First();


                    filtros.IDPOMarketing = ContainerPOMarketingListagemViewContainer.IDPOMarketing;
                    filtros.POMarketing = ContainerPOMarketingListagemViewContainer;
                    ovTXT_Planejamento.Text = ContainerPOMarketingListagemViewContainer.Ano + "";
                    // Awaited so the plannings for the chosen plan are loaded before the handler
                    // finishes.
                    await BuscaPlanejamentos(filtros);
                }
            };

            //Mes
            ovTXT_Mes.Click += async (sender, e) =>
            {
                if (!fv.Validate(FormElements))
                    return;

                // The month already selected is excluded, so the popup only offers a different
                // month. Distinct relies on the elements' own equality.
                var colMes = MesPlanejamentoParaFiltro(filtros)
                    .Distinct()
                    .Where(x => (Meses)x.Chave != filtros.Mes)
                    .ToList();

                // The arguments are the title, the options, the anchor view, a selection callback
                // and a clear callback. Both callbacks get a separate scope object, but both share
                // escopoFiltros and so change the same filters and fields.
                abreSeletorPopup(
                    TZ.TXT_MES(),
                     colMes,
                        (View)sender,
                        (new SeletorMesEscopo() { sender = sender, escopo = escopoFiltros }).MesSelecionado,
                        () =>
                        {
                            return DBNull.Value;

                        },
                        null,
                        (new SeletorMesEscopo() { sender = sender, escopo = escopoFiltros }).LimparMes,
                        null);
            };

            //Produtor
            ovTXT_Parceiro.Click += async (sender, e) =>
            {
                if (!fv.Validate(FormElements))
                    return;

                // Options come from the current filters, and the partner already chosen is left
                // out by IDParceiro.
                var colParceiros = ParceirosParaFiltro(filtros)
                    .Distinct()
                    .Where(x => x.IDParceiro != filtros.IDParceiro)
                    .ToList();

                abreSeletorPopup(
                    MobileContext.Instance.getNomenclaturaProdutor(GetString(Resource.String.produtor)),
                     colParceiros,
                        (View)sender,
                        (new SeletorParceiroEscopo() { sender = sender, estado = escopoFiltros.estado }).ParceiroSelecionado,
                        () =>
                        {
                            return DBNull.Value;

                        },
                        null,
                        (new SeletorParceiroEscopo() { sender = sender, estado = escopoFiltros.estado }).LimparParceiro,
                        null);
            };

            //Cultura
            ovTXT_Cultura.Click += async (sender, e) =>
            {
                if (!fv.Validate(FormElements))
                    return;

                // Cultures are narrowed by the current filters, and the one already chosen is
                // excluded by IDCultura.
                var colCultura = CulturaParaFiltro(filtros)
                    .Distinct()
                    .Where(x => x.IDCultura != filtros.IDCultura)
                    .ToList();

                abreSeletorPopup(
                    TZ.TXT_CULTURA(),
                     colCultura,
                        (View)sender,
                        (new SeletorCulturaEscopo() { sender = sender, estado = escopoFiltros.estado }).CulturaSelecionada,
                        () =>
                        {
                            return DBNull.Value;

                        },
                        null,
                        (new SeletorCulturaEscopo() { sender = sender, estado = escopoFiltros.estado }).LimparCultura,
                        null);
            };

            //Dor
            ovTXT_Dor.Click += async (sender, e) =>
            {
                if (!fv.Validate(FormElements))
                    return;

                // Pains are narrowed the same way, and the current IDDor is excluded.
                var colDor = DorParaFiltro(filtros)
                    .Distinct()
                    .Where(x => x.IdDor != filtros.IDDor)
                    .ToList();

                abreSeletorPopup(
                    TZ.MENU_DOR(),
                     colDor,
                        (View)sender,
                        (new SeletorDorEscopo() { sender = sender, estado = escopoFiltros.estado }).DorSelecionada,
                        () =>
                        {
                            return DBNull.Value;

                        },
                        null,
                        (new SeletorDorEscopo() { sender = sender, estado = escopoFiltros.estado }).LimparDor,
                        null);
            };

            //Atividade
            ovTXT_Atividade.Click += async (sender, e) =>
            {
                if (!fv.Validate(FormElements))
                    return;

                // The activity's idservico is compared with the filter's IDAtividade to drop the
                // one already selected.
                var colAtividade = AtividadeParaFiltro(filtros)
                    .Distinct()
                    .Where(x => x.idservico != filtros.IDAtividade)
                    .ToList();

                abreSeletorPopup(
                    TZ.TXT_ATIVIDADE(),
                     colAtividade,
                        (View)sender,
                        (new SeletorAtividadeEscopo() { sender = sender, estado = escopoFiltros.estado }).AtividadeSelecionada,
                        () =>
                        {
                            return DBNull.Value;

                        },
                        null,
                        (new SeletorAtividadeEscopo() { sender = sender, estado = escopoFiltros.estado }).LimparAtividade,
                        null);
            };

            // This is assigned before the dialog is shown, so the screen points to these filters
            // even if the user cancels.
            filtroTela = filtros;

            AlertDialogWrapper.Builder alertDialogEspecifidade = AlertDialogWrapper.Builder.Create(this);

            alertDialogEspecifidade.SetTitle(TZ.TITULO_FILTROS());

            alertDialogEspecifidade.SetView(layoutfiltro);


            alertDialogEspecifidade.SetPositiveButton(TZ.TXT_BTN_OK(), (sender, args) =>
            {
                // Each opening has its own completion source, so this runs once per source even
                // when a failed check reopens the dialog.
                tcs.SetResult(filtros);

                ((Dialog)sender).Dismiss();

                // A missing plan shows a message and opens a fresh dialog, discarding the other
                // choices made here.
                if (!filtros.IDPOMarketing.HasValue)
                {
                    DroidUtils.MostraMensagem(TZ.MSG_PREENCHAOCAMPO() + " " + TZ.TXT_PLANEJAMENTO() + ".", GravityFlags.Center);
                    AbrirFiltros();
                    return;
                }

                // The month is required too; the check only runs once a plan is present.
                if (!filtros.Mes.HasValue)
                {
                    DroidUtils.MostraMensagem(TZ.MSG_PREENCHAOCAMPO() + " " + TZ.TXT_MES(), GravityFlags.Center);
                    AbrirFiltros();
                    return;
                }
                // The screen is refilled only after both required filters are set.
                RunOnUiThread(async () => await PreencherTela());
            });

            // Cancel only closes the dialog; filtroTela still holds this dialog's filters.
            alertDialogEspecifidade.SetNegativeButton(GetString(Android.Resource.String.Cancel), (sender, args) =>
            {
                ((Dialog)sender).Dismiss();
            });

            // Show returns at once, so AbrirFiltros ends before the user makes a choice, and all
            // later work happens in the handlers.
            alertDialogEspecifidade.Show();
        }
	}
}
