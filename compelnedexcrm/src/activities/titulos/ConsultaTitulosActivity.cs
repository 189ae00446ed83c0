/*
 * Queries financial titles filtered by partner and due status, shows them grouped by partner in an
 * expandable list with totals, and produces a PDF report of the same grouped data. The items
 * dictionary is the shared state. CarregaTitulos fills it from TitulosRepository, the list adapter
 * and GerarRelatorio read it, and ResetaDados empties it whenever a filter changes, so results
 * never outlive the filters that produced them. The generate button loads data first if nothing is
 * loaded, then hands the PDF path to a viewer intent. A null partner means all partners and is
 * sent to the repository as -1.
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
using com.pelnedex.crm.adapters.titulos;
using com.pelnedex.crm.arquitetura.cm.geral;
using com.pelnedex.crm.arquitetura.repository.parceiro;
using com.pelnedex.crm.arquitetura.repository.Titulos;
using com.pelnedex.crm.domain.parceiro;
using CRM.DAO;
using com.pelnedex.crm.domain.Titulos;
using com.pelnedex.crm.utils;

namespace com.pelnedex.crm.activities.titulos
{
    [Activity(Label = "ConsultaTitulosActivity", ConfigurationChanges = ConfigChanges.Orientation | ConfigChanges.KeyboardHidden | ConfigChanges.ScreenSize)]
    public class ConsultaTitulosActivity : CRMActivity
    {
        private Parceiro parceiro = null;
        private TitulosAdapter adapter;
        /// <summary>
        /// Maps IDParceiro to that partner's titles. It is null until a search or generate runs,
        /// and ResetaDados sets it back to null.
        /// </summary>
        private Dictionary<long, List<Titulo>> items;
        List<Parceiro> listSelectorParceiro;

        /// <summary>
        /// Re-read on every access. It is used for the report labels and the popup title.
        /// </summary>
        private string nomenclaturaParceiro => MobileContext.Instance.getNomenclaturaProdutor(GetString(Resource.String.Produtor));

        public ConsultaTitulosActivity() : base(Resource.String.titulos, "", true) { }
        private TextView ovTXT_Produtor => FindViewById<TextView>(Resource.Id.TitulosMenuLayout_ovTXT_Produtor);
        private Button ovBTN_Buscar => FindViewById<Button>(Resource.Id.TitulosMenuLayout_ovBTN_Buscar);
        private Button ovBTN_Gerar => FindViewById<Button>(Resource.Id.TitulosMenuLayout_ovBTN_Gerar);
        private ExpandableListView ovLV_Servico => FindViewById<ExpandableListView>(Resource.Id.TitulosMenuLayout_ovLV_Servico);
        private TextView ovLBL_Produtor => FindViewById<TextView>(Resource.Id.ovLBL_Produtor);
        private CheckBox ovCB_AVencer => FindViewById<CheckBox>(Resource.Id.CheckBoxTitulosAVencer);
        private CheckBox ovCB_Vencidos => FindViewById<CheckBox>(Resource.Id.CheckBoxTitulosVencidos);
        private TableLayout ovParent => FindViewById<TableLayout>(Resource.Id.TitulosMenuLayout_ovParent);
        private LinearLayout TotalVencidos => FindViewById<LinearLayout>(Resource.Id.ldTotalVencidos);
        private TextView ovTXT_TotalVencidos => FindViewById<TextView>(Resource.Id.TitulosMenuLayout_ovTXT_TotalVencidos);
        private LinearLayout TotalAVencer => FindViewById<LinearLayout>(Resource.Id.ldTotalAVencer);
        private TextView ovTXT_TotalAVencer => FindViewById<TextView>(Resource.Id.TitulosMenuLayout_ovTXT_TotalAVencer);
        private LinearLayout TotalTitulos => FindViewById<LinearLayout>(Resource.Id.ldTotalTitulos);
        private TextView ovTXT_TotalTitulos => FindViewById<TextView>(Resource.Id.TitulosMenuLayout_ovTXT_TotalTitulos);
        protected override void OnCreate(Bundle bundle)
        {
            base.OnCreate(bundle);

            // When the activity is closing, the layout and handlers are never set up.
            if (FechandoActivity())
                return;

            SetContentView(Resource.Layout.TitulosMenuLayout);
            ovLBL_Produtor.Text = MobileContext.Instance.getNomenclaturaProdutor(GetString(Resource.String.Produtor));
            FormElements = el.ItensMenu(ovParent);
            ovTXT_Produtor.Click += ovTXT_Produtor_Click;
            ovCB_AVencer.CheckedChange += OvCB_AVencer_CheckedChange;
            // Both checkboxes share one handler, so toggling either one throws away the loaded
            // results and re-applies the totals visibility.
            ovCB_Vencidos.CheckedChange += OvCB_AVencer_CheckedChange;
            ovBTN_Buscar.Click += ovBTN_Buscar_Click;
            ovBTN_Gerar.Click += ovBTN_Gerar_Click;
            ovLV_Servico.GroupClick += OvLV_Servico_GroupClick;

            // Setting these can raise CheckedChange, which calls ResetaDados. Since items is still
            // null at that point, only the total rows are adjusted.
            ovCB_AVencer.Checked = true;
            ovCB_Vencidos.Checked = true;

            // The form elements are built again after the handlers and defaults are set, and that
            // set is the one passed to PrepareValidation.
            FormElements = el.ItensMenu(ovParent);
            fv.PrepareValidation(FormElements);

            ResetaDados();
        }

        private void OvCB_AVencer_CheckedChange(object sender, CompoundButton.CheckedChangeEventArgs e)
        {
            ResetaDados();
        }

        private void ResetaDados()
        {
            // A non-null items means CarregaTitulos has run, and that method also created the
            // adapter that is notified here.
            if (items != null)
            {
                items.Clear();
                items = null;
                adapter.NotifyDataSetChanged();
            }

            // The rows follow the filters. The overdue row shows when Vencidos is checked, the
            // to-fall-due row when AVencer is checked, and the grand-total row only when both are
            // checked. Their texts are blanked until the next load.
            TotalVencidos.Visibility = ovCB_Vencidos.Checked ? ViewStates.Visible : ViewStates.Gone;
            ovTXT_TotalVencidos.Text = "";
            TotalAVencer.Visibility = ovCB_AVencer.Checked ? ViewStates.Visible : ViewStates.Gone;
            ovTXT_TotalAVencer.Text = "";
            TotalTitulos.Visibility = ovCB_Vencidos.Checked && ovCB_AVencer.Checked ? ViewStates.Visible : ViewStates.Gone;
            ovTXT_TotalTitulos.Text = "";
        }

        private void ovBTN_Buscar_Click(object sender, EventArgs e)
        {
            CarregaTitulos();
        }

        private void OvLV_Servico_GroupClick(object sender, ExpandableListView.GroupClickEventArgs e)
        {
            // Tapping a group always expands it. This handler never collapses a group.
            ovLV_Servico.ExpandGroup(e.GroupPosition);
        }

        private void CarregaTitulos()
        {
            // Every load starts a new dictionary, replacing earlier results.
            items = new Dictionary<long, List<Titulo>>();
            RunOnUiThread(() =>
            {
                this.SetProgressBarIndeterminateVisibility(true);
            });

            // A null partner, or one with a null id, sends -1 as the partner filter.
            var financeiro = TitulosRepository.Instance.findTitulos(ovCB_Vencidos.Checked, ovCB_AVencer.Checked, parceiro?.idParceiro is null ? -1 : (long)parceiro?.idParceiro);
            // Titles are split by DiasAtraso. A value above 0 counts as overdue, and 0 or less
            // counts as to fall due. For example, 100 with 3 days late and 50 with 0 days gives
            // 100 overdue, 50 to fall due and 150 in total.
            decimal ValorTotalVencidos = financeiro.Where(t => t.DiasAtraso > 0).Sum(t => t.Valor);
            decimal ValorTotalAVencer = financeiro.Where(t => t.DiasAtraso <= 0).Sum(t => t.Valor);
            decimal ValorTotalTitulos = financeiro.Sum(t => t.Valor);

            // Titles are grouped by partner id. The first title of a partner creates its list, and
            // later ones are appended in query order.
            foreach (Titulo financeiro1 in financeiro)
            {
                if (items.ContainsKey(financeiro1.IDParceiro))
                {
                    items[financeiro1.IDParceiro].Add(financeiro1);
                }
                else
                {
                    items[financeiro1.IDParceiro] = new List<Titulo> { financeiro1 };
                }
            }

            RunOnUiThread(() =>
            {
                // A new adapter is built on every load, with the current checkbox states. Every
                // group is then expanded, so all titles are visible at once.
                adapter = new TitulosAdapter(this, items, ovCB_Vencidos.Checked, ovCB_AVencer.Checked);
                ovLV_Servico.SetAdapter(adapter);
                for (int i = 0; i < adapter.GroupCount; i++)
                {
                    ovLV_Servico.ExpandGroup(i);
                }

                TotalVencidos.Visibility = ovCB_Vencidos.Checked ? ViewStates.Visible : ViewStates.Gone;
                // "{0:c2}" formats with the current culture's currency settings, not a separate
                // monetary configuration.
                ovTXT_TotalVencidos.Text = string.Format("{0:c2}", ValorTotalVencidos);
                TotalAVencer.Visibility = ovCB_AVencer.Checked ? ViewStates.Visible : ViewStates.Gone;
                ovTXT_TotalAVencer.Text = string.Format("{0:c2}", ValorTotalAVencer);
                TotalTitulos.Visibility = ovCB_Vencidos.Checked && ovCB_AVencer.Checked ? ViewStates.Visible : ViewStates.Gone;
                ovTXT_TotalTitulos.Text = string.Format("{0:c2}", ValorTotalTitulos);

                this.SetProgressBarIndeterminateVisibility(false);
            });
        }

        private void ovBTN_Gerar_Click(object sender, EventArgs e)
        {
            // Loads the data only when nothing is loaded, so an existing result is reported as it
            // is, without a new query.
            if (items == null || items.Count == 0)
                CarregaTitulos();
            string arq = GerarRelatorio();
            // An empty path means no titles matched, and a message is shown instead of opening a
            // viewer.
            if (string.IsNullOrEmpty(arq))
            {
                DCUtils.MostraMensagem(string.Empty, "Não foram localizados Títulos para os filtros informados.", DCMessagePosition.Bottom);
                return;
            }

            // StartActivity throws when no installed app can handle the PDF intent. Any exception
            // here produces the no-viewer message.
            try
            {
                StartActivity(GetIntentPDF(arq));
            }
            catch (Exception)
            {
                DCUtils.MostraMensagem(string.Empty, "Nenhuma aplicação disponível para visualizar PDF", DCMessagePosition.Bottom);
            }
        }

        private string GerarRelatorio()
        {
            // Returning an empty string tells the caller there is nothing to report.
            if (items == null || items.Count == 0)
                return "";

            bool vencidos = ovCB_Vencidos.Checked;
            bool aVencer = ovCB_AVencer.Checked;
            float posY;
            // The file name carries the current date and time down to seconds, so each generated
            // report gets its own name.
            var pdf = new reportPDF("Titulos_" + Contexto.Instance.DataHoraAtual.ToString("dd-MM-yyyy_HH-mm-ss") + ".pdf", 25, 25, 30, 30);
            pdf.IniciaPDF("RELATÓRIO DE TÍTULOS");

            pdf.AdicionaLabelTexto($"{nomenclaturaParceiro?.ToUpper()}:", this.parceiro != null ? this.parceiro.nome : "TODOS", 100, 2, 9);
            // The Y position is kept so that the "TÍTULOS VENCIDOS" label is drawn at x 300 on the
            // same line as the previous one.
            posY = pdf.PosicaoY;

            pdf.AdicionaLabelTexto("TÍTULOS A VENCER:", aVencer ? "SIM" : "NÃO", 100, 2, 9);
            pdf.AdicionaLabelTextoXY("TÍTULOS VENCIDOS:", vencidos ? "SIM" : "NÃO", 100, 300, posY, 2, 9);

            pdf.AdicionaLinhaHorizontal();
            decimal totalVencidosGeral = 0;
            decimal totalAVencerGeral = 0;
            decimal totalTitulosGeral = 0;
            foreach (var titulos in items)
            {
                // Before each partner block, VerificaNovaPagina is asked about posY plus 50, and a
                // new page is started when it answers true.
                if (pdf.VerificaNovaPagina(50 + posY))
                    pdf.NovaPagina();

                // A per-partner heading is added only when the report covers all partners. With a
                // single partner, the header already names it.
                if (this.parceiro == null)
                {
                    pdf.AdicionaLabelTexto($"{nomenclaturaParceiro?.ToUpper()}:", titulos.Value.First().NomeParceiro, 100, 2, 9);
                }

                posY = pdf.PosicaoY;
                // The heading x positions (0, 115, 160, 300, 450, 540) and their alignment codes
                // match the per-title rows below, so values line up under their headings.
                pdf.AdicionaTextoXY("Nº TÍTULO ERP", 0, posY, true, 0, fontSize: 9);
                pdf.AdicionaTextoXY("PARCELA", 115, posY, true, 1, fontSize: 9);

                pdf.AdicionaTextoXY("TIPO DOC. COBRANÇA", 160, posY, true, 0, fontSize: 9);
                pdf.AdicionaTextoXY("VENCIMENTO", 300, posY, true, 0, fontSize: 9);
                pdf.AdicionaTextoXY("VALOR", 450, posY, true, 2, fontSize: 9);
                pdf.AdicionaTextoXY("DIAS ATRASO", 540, posY, true, 2, fontSize: 9);
                pdf.AdicionaLinhaHorizontal(false);

                //***Totais por parceiro****
                decimal totalVencidosPorParceiro = titulos.Value.Where(t => t.DiasAtraso > 0).Sum(t => t.Valor);
                totalVencidosGeral += totalVencidosPorParceiro;
                decimal totalAVencerPorParceiro = titulos.Value.Where(t => t.DiasAtraso <= 0).Sum(t => t.Valor);
                totalAVencerGeral += totalAVencerPorParceiro;
                decimal totalTitulosPorParceiro = titulos.Value.Sum(t => t.Valor);
                totalTitulosGeral += totalTitulosPorParceiro;

                foreach (var titulo in titulos.Value)
                {
                    // Each title row checks posY plus 25 before drawing and starts a new page when
                    // needed.
                    if (pdf.VerificaNovaPagina(25 + posY))
                        pdf.NovaPagina();

                    posY = pdf.PosicaoY;
                    pdf.AdicionaTextoXY(titulo.NumeroTitulo, 0, posY, true, 0, fontSize: 9);
                    pdf.AdicionaTextoXY(string.Format("{0:n0}", titulo.NumeroParcela), 115, posY, true, 1, fontSize: 9);

                    pdf.AdicionaTextoXY(titulo.TipoDocumentoCobranca, 160, posY, true, 0, fontSize: 9);
                    pdf.AdicionaTextoXY(titulo.DataVencimento.ToShortDateString(), 300, posY, true, 0, fontSize: 9);
                    pdf.AdicionaTextoXY(string.Format("{0:c2}", titulo.Valor), 450, posY, true, 2, fontSize: 9);
                    // Zero or negative delays print as "0".
                    pdf.AdicionaTextoXY((titulo.DiasAtraso > 0 ? string.Format("{0:n0}", titulo.DiasAtraso) : "0"), 540, posY, true, 2, fontSize: 9);

                }

                // The subtotals follow the filters, like the screen. The combined total appears
                // only when both statuses are included.
                if (vencidos)
                    pdf.AdicionaLabelTexto("Total Vencidos: ", string.Format("{0:c2}", totalVencidosPorParceiro), pdf.LarguraUtildaPagina - 75, 2, 9);
                if (aVencer)
                    pdf.AdicionaLabelTexto("Total A Vencer: ", string.Format("{0:c2}", totalAVencerPorParceiro), pdf.LarguraUtildaPagina - 75, 2, 9);
                if (vencidos && aVencer)
                    pdf.AdicionaLabelTexto("Total Títulos: ", string.Format("{0:c2}", totalTitulosPorParceiro), pdf.LarguraUtildaPagina - 75, 2, 9);

                // The separator line is drawn only when VerificaNovaPagina reports that a new page
                // is not needed.
                if (!pdf.VerificaNovaPagina(18 + posY))
                    pdf.AdicionaLinhaHorizontal();
            }
            if (vencidos)
                pdf.AdicionaLabelTexto("Total Geral Vencidos: ", string.Format("{0:c2}", totalVencidosGeral), pdf.LarguraUtildaPagina - 75, 2, 9);
            if (aVencer)
                pdf.AdicionaLabelTexto("Total Geral A Vencer: ", string.Format("{0:c2}", totalAVencerGeral), pdf.LarguraUtildaPagina - 75, 2, 9);
            if (vencidos && aVencer)
                pdf.AdicionaLabelTexto("Total Geral Títulos: ", string.Format("{0:c2}", totalTitulosGeral), pdf.LarguraUtildaPagina - 75, 2, 9);
            // The value from TerminaPDF is used as the file path that ovBTN_Gerar_Click passes to
            // GetIntentPDF.
            return pdf.TerminaPDF();
        }

        private async void ovTXT_Produtor_Click(object sender, EventArgs e)
        {
            // The partner list is fetched again through EditTextTask on every tap, with
            // somaColaborador set to false.
            List<Parceiro> selectorSource = await DroidUtils.EditTextTask(
                    () => ParceiroRepository.Instance.FindParceirosDoUsuarioSuperiorAsync(
                        somaColaborador: false
                    ),
                    (EditText)sender
                );

            listSelectorParceiro = selectorSource;
            // Picking a partner stores it and shows its name. The clear callback sets the partner
            // back to null, which means all partners, and empties the field.
            abreSeletorPopup<DBNull>(nomenclaturaParceiro,
                                        listSelectorParceiro,
                                        (View)sender,
                                        (object s1, Android.Widget.AdapterView.ItemClickEventArgs e1) => {
                                            var b = e1.Parent.GetItemAtPosition(e1.Position);
                                            this.parceiro = b.Cast<Parceiro>();

                                            if (this.parceiro != null)
                                                ovTXT_Produtor.Text = this.parceiro.nome;
                                        },
                                        () => DBNull.Value,
                                        null,
                                        (object x, DialogClickEventArgs s) => {
                                            this.parceiro = null;
                                            ovTXT_Produtor.Text = string.Empty;
                                        }
                                        );

            // The loaded results are discarded on every tap of the partner field, so the list and
            // report must be loaded again under the chosen partner.
            ResetaDados();
        }
    }
}
