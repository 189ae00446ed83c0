/*
 * Builds a delivered-cargo PDF report for a chosen partner and culture, with an optional location
 * and an optional date range, then hands the file to an external viewer. Three tap handlers fill
 * _Parceiro, _Local and _Cultura from popup selectors whose lists come from
 * ConsultaCargaEntregueReporitory. The Gerar button checks those fields and the date texts,
 * queries the repository, and lays the report out by absolute X/Y positions on a reportPDF. A
 * location can only be picked after a partner, and changing the partner clears it, so the held
 * location is always one picked from the list loaded for the current partner.
 */
using Android.App;
using Android.Content;
using Android.Content.PM;
using Android.OS;
using Android.Runtime;
using Android.Text;
using Android.Views;
using Android.Widget;
using CRM.DAO;
using com.pelnedex.arquitetura.repository.consultacargaentregue;
using com.pelnedex.crm.activities;
using com.pelnedex.crm.arquitetura.cm.geral;
using com.pelnedex.crm.domain.cultura;
using com.pelnedex.crm.domain.local;
using com.pelnedex.crm.domain.parceiro;
using com.pelnedex.crm.utils;
using iTextSharp.text;
using iTextSharp.text.pdf;
using iTextSharp.text.pdf.draw;
using Java.Lang;
using System;
using System.Collections.Generic;
using System.Linq;


namespace com.pelnedex.crm.activities.cargaentregue
{
    /// <summary>
    /// Orientation and screen-size changes are handled in place, so rotating the device does not
    /// recreate the activity and the selected partner, location and culture are kept.
    /// </summary>
    [Activity(Label = "ConsultaCargaEntregueActivity", ConfigurationChanges = ConfigChanges.Orientation | ConfigChanges.ScreenSize)]
    public class ConsultaCargaEntregueActivity : CRMActivity, AdapterView.IOnItemClickListener
    {
        public ConsultaCargaEntregueActivity() : base(Resource.String.consulta_carga_entregue, string.Empty, true, false)
        {
        }

        /// <summary>
        /// Shared repository instance used both for the three selector lists and for the report
        /// query.
        /// </summary>
        private ConsultaCargaEntregueReporitory DAO = ConsultaCargaEntregueReporitory.Instance;

        /// <summary>
        /// These lists hold only the most recent selector contents and are reloaded on every tap of
        /// their field.
        /// </summary>
        private List<Parceiro> ListSelectorParceiro;
        private List<Local> ListSelectorLocal;
        private List<Cultura> ListSelectorCultura;

        /// <summary>
        /// Read again on each access, so the partner term always reflects MobileContext at that
        /// moment; the resource string is passed in as the default term.
        /// </summary>
        private string NomenclaturaParceiro => MobileContext.Instance.getNomenclaturaProdutor(GetString(Resource.String.produtor));
        private string NomenclaturaFilial => MobileContext.Instance.getNomenclaturaFilial(GetString(Resource.String.filial));

        /// <summary>
        /// Stays null until a partner is picked; Gerar refuses to run while it is null.
        /// </summary>
        private Parceiro _Parceiro { get; set; }

        private Cultura _Cultura { get; set; }

        private Local _Local { get; set; }

        /// <summary>
        /// Each property calls FindViewById on every read, so they only return views after
        /// SetContentView in OnCreate.
        /// </summary>
        TextView ovLBL_Produtor { get => FindViewById<TextView>(Resource.Id.lbl_produtor); }
        EditText ovTXT_Produtor { get => FindViewById<EditText>(Resource.Id.txt_produtor); }
        EditText ovTXT_Local { get => FindViewById<EditText>(Resource.Id.txt_local); }
        EditText ovTXT_Cultura { get => FindViewById<EditText>(Resource.Id.txt_cultura); }
        EditText ovTXT_DataInicio { get => FindViewById<EditText>(Resource.Id.txt_data_inicio); }
        EditText ovTXT_DataFim { get => FindViewById<EditText>(Resource.Id.txt_data_fim); }
        TableLayout ovParent { get => FindViewById<TableLayout>(Resource.Id.tbl_parent); }
        Button ovBTN_Gerar { get => FindViewById<Button>(Resource.Id.btn_gerar); }

        protected override void OnCreate(Bundle bundle)
        {
            base.OnCreate(bundle);

            // When FechandoActivity reports true, the layout is never set and no handlers are
            // attached.
            if (FechandoActivity())
            {
                return;
            }

            SetContentView(Resource.Layout.mp_consulta_carga_entregue);

            ovLBL_Produtor.Text = NomenclaturaParceiro;

            ovTXT_Cultura.Click += OvTXT_Cultura_Click;
            ovTXT_Produtor.Click += OvTXT_Produtor_Click;
            ovTXT_Local.Click += OvTXT_Local_Click;
            ovBTN_Gerar.Click += OvBTN_Gerar_Click;

            // FormElements gathered here from the table parent are what fv prepares for
            // validation.
            FormElements = el.ItensMenu(ovParent);
            fv.PrepareValidation(FormElements);
        }

        public void OnItemClick(AdapterView parent, View view, int position, long id)
        {
        }

        private void OvBTN_Gerar_Click(object sender, EventArgs e)
        {
            // validando o preenchimento dos campos

            if (_Parceiro == null)
            {
                DCUtils.MostraMensagem(string.Empty, GetString(Resource.String.cargaentregue_msg_select_parceiro, NomenclaturaParceiro));
                return;
            }

            if (_Cultura == null)
            {
                DCUtils.MostraMensagem(string.Empty, GetString(Resource.String.mp_campo_invalido, "Cultura"));
                return;
            }

            // The location id stays null when no location was chosen.
            long? idLocal = null;
            if (_Local != null)
            {
                idLocal = _Local.idLocal; 
            }

            // An empty start-date field leaves the start bound null, with no message.
            DateTime? DataInicio = null;
            if (!string.IsNullOrEmpty(ovTXT_DataInicio.Text))
            {
                // DateTime.TryParse reads with the current culture; text it cannot read is refused
                // with a message.
                if (!DateTime.TryParse(this.ovTXT_DataInicio.Text, out DateTime dtInicio))
                {
                    DCUtils.MostraMensagem(string.Empty, GetString(Resource.String.mp_campo_invalido, "Data de Início"));
                    return;
                }
                DataInicio = dtInicio;
            }
            
            DateTime? DataFim = null;
            if (!string.IsNullOrEmpty(ovTXT_DataFim.Text))
            {
                if (!DateTime.TryParse(this.ovTXT_DataFim.Text, out DateTime dtFim))
                {
                    DCUtils.MostraMensagem(string.Empty, GetString(Resource.String.mp_campo_invalido, "Data de Término"));
                    return;
                }
                DataFim = dtFim;
            }

            // Only a start strictly later than the end is refused, so equal start and end dates
            // pass.
            if (DataInicio.HasValue && DataFim.HasValue)
            {
                if (DataInicio.Value > DataFim.Value)
                {
                    DCUtils.MostraMensagem(string.Empty, "Data de Início não pode ser maior que a data de término.");
                    return;
                }
            }

            // An end date without a start date is refused, while a start date without an end date
            // is accepted and passed with a null end.
            if (!DataInicio.HasValue && DataFim.HasValue)
            {
                DCUtils.MostraMensagem(string.Empty, "Informe a Data de Início.");
                return;
            }

            // gerar dados
            var dados = this.DAO.GetConsultaCargaEntregue(this._Parceiro.idParceiro,
                                                          idLocal,
                                                          this._Cultura.idCultura,
                                                          DataInicio,
                                                          DataFim);

            // posY holds the vertical position; each call passes X as the
            // horizontal offset and posY as Y. The header rows sit 10 units apart, from 115 to
            // 145, with a rule at 160.
            int posY = 115;

            // gerando o pdf
            reportPDF PDF = new reportPDF(string.Format("CARGAENTREGUE_{0}-{1}-{2}.pdf", CRM.DAO.Contexto.Instance.DataHoraAtual.Year, 
                                                                                         CRM.DAO.Contexto.Instance.DataHoraAtual.Month.ToString().PadLeft(2, '0'), 
                                                                                         CRM.DAO.Contexto.Instance.DataHoraAtual.Day.ToString().PadLeft(2, '0')), 25, 25, 30, 30);
            // The file name is built from the current date with month and day padded to two
            // digits, so month 3 becomes 03 and every report made on the same day gets the same
            // name; IniciaPDF must run before any text is placed.
            PDF.IniciaPDF("CONSULTA CARGA ENTREGUE", "");

            // Header titles go through PreparaParametro so every label is 13 characters wide, and
            // their values all start at X 60.
            this.AdicionaColunaReport(ref PDF, this.PreparaParametro(NomenclaturaParceiro.ToUpper()), 0, posY);
            this.AdicionaColunaReport(ref PDF, this.PreparaParametro("LOCAL"), 0, posY + 10);
            this.AdicionaColunaReport(ref PDF, this.PreparaParametro("CULTURA"), 0, posY + 20);
            this.AdicionaColunaReport(ref PDF, this.PreparaParametro("PERÍODO"), 0, posY + 30);

            this.AdicionaLabelDadosReport(ref PDF, this.ovTXT_Produtor.Text, 60, posY, Element.ALIGN_LEFT);
            this.AdicionaLabelDadosReport(ref PDF, string.IsNullOrEmpty(this.ovTXT_Local.Text) ? "TODOS" : this.ovTXT_Local.Text, 60, posY + 10, Element.ALIGN_LEFT);
            this.AdicionaLabelDadosReport(ref PDF, this.ovTXT_Cultura.Text, 60, posY + 20, Element.ALIGN_LEFT);                       
            // A missing date prints as "--", so a report with only a start date reads as the start
            // text followed by "Até --".
            this.AdicionaLabelDadosReport(ref PDF, string.Format("{0} Até {1}", string.IsNullOrEmpty(this.ovTXT_DataInicio.Text) ? "--" : this.ovTXT_DataInicio.Text, 
                                                                               string.IsNullOrEmpty(this.ovTXT_DataFim.Text) ? "--" : this.ovTXT_DataFim.Text), 60, posY + 30, Element.ALIGN_LEFT);

            PDF.AdicionaLinhaHorizontalY(posY + 45);

            // adicionando os campos das cargas
            posY = 160;
            // Numeric columns are right-aligned at their X so the decimals line up; for example,
            // QTD. LIQUIDA ends at 210 while SIGLA starts at 225.
            this.AdicionaColunaReport(ref PDF, "RECEBIMENTO", 0, posY);
            this.AdicionaColunaReport(ref PDF, "HORA", 55, posY);
            this.AdicionaColunaReport(ref PDF, "SAFRA", 80, posY);
            this.AdicionaColunaReport(ref PDF, "QTD. LIQUIDA", 210, posY, Element.ALIGN_RIGHT);
            this.AdicionaColunaReport(ref PDF, "SIGLA", 225, posY);
            this.AdicionaColunaReport(ref PDF, "IMPUREZA", 295, posY, Element.ALIGN_RIGHT);
            this.AdicionaColunaReport(ref PDF, "UMIDADE", 345, posY, Element.ALIGN_RIGHT);            
            this.AdicionaColunaReport(ref PDF, "OUTROS", 395, posY, Element.ALIGN_RIGHT);
            this.AdicionaColunaReport(ref PDF, "PH", 435, posY, Element.ALIGN_RIGHT);            
            this.AdicionaColunaReport(ref PDF, this.NomenclaturaFilial.ToUpper(), 460, posY);

            foreach (var carga in dados)
            {
                // Each data row sits 15 units below the previous one, so the first row lands at
                // 175.
                posY = posY + 15;

                // A missing receipt date prints as an empty cell; ToShortDateString follows the
                // current culture.
                this.AdicionaLabelDadosReport(ref PDF, carga.DataRecebimento.HasValue ? carga.DataRecebimento.Value.ToShortDateString() : string.Empty, 0, posY, Element.ALIGN_LEFT);
                this.AdicionaLabelDadosReport(ref PDF, carga.HoraRecebimento, 55, posY, Element.ALIGN_LEFT);
                this.AdicionaLabelDadosReport(ref PDF, carga.Safra, 80, posY, Element.ALIGN_LEFT);
                // The "n2" format adds group separators and two decimals, so 1234.5 prints as
                // 1,234.50 under an en-US culture.
                this.AdicionaLabelDadosReport(ref PDF, carga.QuantidadeLiquida.HasValue ? carga.QuantidadeLiquida.GetValueOrDefault().ToString("n2") : null, 210, posY, Element.ALIGN_RIGHT);
                this.AdicionaLabelDadosReport(ref PDF, carga.Sigla, 225, posY, Element.ALIGN_LEFT);
                this.AdicionaLabelDadosReport(ref PDF, carga.Impureza.HasValue ? carga.Impureza.Value.ToString("n2") : string.Empty, 295, posY, Element.ALIGN_RIGHT);
                this.AdicionaLabelDadosReport(ref PDF, carga.Umidade.HasValue ? carga.Umidade.Value.ToString("n2") : string.Empty, 345, posY, Element.ALIGN_RIGHT);                
                this.AdicionaLabelDadosReport(ref PDF, carga.Outros.HasValue ? carga.Outros.Value.ToString("n2") : string.Empty, 395, posY, Element.ALIGN_RIGHT);
                this.AdicionaLabelDadosReport(ref PDF, carga.PH.HasValue ? carga.PH.Value.ToString("n2") : string.Empty, 435, posY, Element.ALIGN_RIGHT);                
                this.AdicionaLabelDadosReport(ref PDF, carga.Filial, 465, posY, Element.ALIGN_LEFT);
            }

            // The total stays 0 unless the summed quantity is positive. For example, rows of 10.5
            // and 4.25 give 14.75, while an empty result or a negative sum prints 0.00.
            decimal Totaliza_QTD = 0;
            // Rows without a quantity are filtered out before the nullable sum, which returns 0
            // when no rows are left.
            var TotaliaQTD = dados.Where(o => o.QuantidadeLiquida.HasValue).Sum(o => o.QuantidadeLiquida);
            if (TotaliaQTD.HasValue && TotaliaQTD > 0)
            {
                Totaliza_QTD = Convert.ToDecimal(TotaliaQTD);
            }

            // The totals block starts 20 units below the last row, with its text 5 units lower and
            // a closing rule 20 units lower.
            posY = posY + 20;
            PDF.AdicionaLinhaHorizontalY(posY);
            this.AdicionaColunaReport(ref PDF, "QUANTIDADE LIQUIDA: ", 10, posY + 5);
            this.AdicionaLabelDadosReport(ref PDF, Totaliza_QTD.ToString("n2"), 100, posY + 5, Element.ALIGN_LEFT);

            PDF.AdicionaLinhaHorizontalY(posY + 20);
            // The document has to be closed with TerminaPDF before its file path is handed to a
            // viewer.
            PDF.TerminaPDF();

            try
            {
                // StartActivity throws when no installed app handles the PDF intent; that failure
                // and any other exception end in a message instead of a crash.
                StartActivity(GetIntentPDF(PDF.filePath));
            }
            catch (System.Exception)
            {
                DCUtils.MostraMensagem(string.Empty, "No Application Available to View PDF");
            }            
        }

        /// <summary>
        /// Forces a label to 12 characters plus a colon. "LOCAL" becomes LOCAL followed by 7 dots
        /// and ":", a 12-character label gets only the colon, and "ABCDEFGHIJKLMNO" is cut to
        /// "ABCDEFGHIJKL:".
        /// </summary>
        private string PreparaParametro(string Parametro)
        {
            string Retorno = string.Empty;

            if (Parametro.Length > 12)
            {
                Retorno = Parametro.Substring(0, 12) + ":";
            }
            else
            {
                Retorno = Parametro;

                for (int i = 0; i < 12 - Parametro.Length; i++)
                {
                    Retorno += ".";
                }

                Retorno += ":";
            }

            return Retorno;
        }

        /// <summary>
        /// The two helpers differ only in the fourth argument passed to AdicionaTextoXY: true for
        /// titles and false for data values.
        /// </summary>
        private void AdicionaColunaReport(ref reportPDF PDF, string Titulo, int X, int Y = 120, int Alinhamento = Element.ALIGN_LEFT)
        {
            PDF.AdicionaTextoXY(Titulo, X, Y, true, Alinhamento);
        }
        private void AdicionaLabelDadosReport(ref reportPDF PDF, string Titulo, int X, int Y, int Alinhamento)
        {
            PDF.AdicionaTextoXY(Titulo, X, Y, false, Alinhamento);
        }

        /// <summary>
        /// The partner list is fetched again on every tap, and the popup opens only after the fetch
        /// completes.
        /// </summary>
        private async void OvTXT_Produtor_Click(object sender, EventArgs e)
        {
            this.ListSelectorParceiro = await DroidUtils.ExecuteTask(() => DAO.GetParceiros_SeletorCargaEntregue());

            this.abreSeletorPopup<DBNull>(NomenclaturaParceiro, this.ListSelectorParceiro, (View)sender, (s1, e1) => {

                Parceiro obj = e1.Parent.GetItemAtPosition(e1.Position).Cast<Parceiro>();
                if (obj != null)
                {
                    // With no partner selected, the comparison is made against -1, so a first pick
                    // is taken; picking the current partner again changes nothing and keeps the
                    // chosen location.
                    if (obj.idParceiro != (_Parceiro?.idParceiro ?? -1))
                    {
                        _Parceiro = obj;
                        ovTXT_Produtor.Text = _Parceiro.nome;

                        // reseta o objeto local quando troca o objeto produtor selecionado
                        _Local = null;
                        ovTXT_Local.Text = string.Empty;
                    }
                }
            }, () => DBNull.Value);
        }

        private async void OvTXT_Local_Click(object sender, EventArgs e)
        {
            // A location cannot be chosen before a partner, because the location list is loaded
            // for that partner's id.
            if (this._Parceiro == null)
            {
                DCUtils.MostraMensagem(string.Empty, GetString(Resource.String.cargaentregue_msg_select_parceiro, NomenclaturaParceiro));
                return;
            }

            this.ListSelectorLocal = await DroidUtils.ExecuteTask(() => DAO.GetLocais_SeletorCargaEntregue(_Parceiro.idParceiro));

            this.abreSeletorPopup<DBNull>(Resource.String.local, this.ListSelectorLocal, (View)sender, (s1, e1) => {

                // The field text is updated only when the cast result is non-null.
                _Local = e1.Parent.GetItemAtPosition(e1.Position).Cast<Local>();
                if (_Local != null)
                {
                    ovTXT_Local.Text = _Local.descLocal;
                }
            }, () => DBNull.Value);
        }

        private async void OvTXT_Cultura_Click(object sender, EventArgs e)
        {
            // The culture list is loaded without any partner or location filter.
            this.ListSelectorCultura = await DroidUtils.ExecuteTask(() => DAO.GetCulturas_SeletorCargaEntregue());

            this.abreSeletorPopup<DBNull>(Resource.String.mp_cultura, this.ListSelectorCultura, (View)sender, (s1, e1) => {

                _Cultura = e1.Parent.GetItemAtPosition(e1.Position).Cast<Cultura>();
                if (_Cultura != null)
                {
                    ovTXT_Cultura.Text = _Cultura.descricao;
                }
            }, () => DBNull.Value);
        }
    }
}
