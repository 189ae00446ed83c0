using System;
using System.Collections.Generic;
using Android.App;
using Android.Content;
using Android.OS;
using Android.Views;
using Android.Widget;
using com.pelnedex.crm.adapters.agenda;
using com.pelnedex.crm.arquitetura.cm.geral;
using com.pelnedex.crm.arquitetura.repository.parceiro;
using com.pelnedex.crm.utils;
using com.pelnedex.crm.domain.agenda;
using com.pelnedex.crm.domain.consulta;
using com.pelnedex.crm.domain.parceiro;
using com.pelnedex.crm.utils.enuns;
using com.pelnedex.crm.domain.parametro;
using CRM.Entidades.container;
using CRM.Regras.regras;
using CRM.DAO;
using com.pelnedex.crm.arquitetura.repository.agenda;

namespace com.pelnedex.crm.activities.agenda
{
    /// <summary>
    /// Handling ScreenSize and Orientation changes in the activity itself means a rotation does not
    /// recreate it, so the loaded list, the chosen partner and the filter fields survive without
    /// OnCreate running again.
    /// </summary>
    [Activity(ConfigurationChanges= Android.Content.PM.ConfigChanges.ScreenSize| Android.Content.PM.ConfigChanges.Orientation, Label = "ConsultaAgendaActivity")]
    public class ConsultaAgendaActivity : CRMActivity
    {
        private List<Item> list = new List<Item>();
        /// <summary>
        /// Holds the rows of the most recent query; AtualizaAgenda replaces it on each refresh and
        /// hands it to the list adapter.
        /// </summary>
        private List<Agenda> agendaList;
        /// <summary>
        /// Each of these view properties calls FindViewById on every access, so they resolve
        /// against whatever layout is current and only work after SetContentView in OnCreate.
        /// </summary>
        private ListView ovLV_Agenda { get { return FindViewById<ListView>(Resource.Id.consultaagenda_LV_Agenda); } }
        private EditText ovTXT_Data { get { return FindViewById<EditText>(Resource.Id.consultaagenda_TXT_Data); } }
        private Spinner ovSP_Status { get { return FindViewById<Spinner>(Resource.Id.consultaagenda_SP_Status); } }
        private EditText ovTXT_Produtor { get { return FindViewById<EditText>(Resource.Id.consultaagenda_TXT_Produtor); } }
        /// <summary>
        /// Label used as the title of the partner picker, read from MobileContext with the string
        /// resource passed in as the default.
        /// </summary>
        private string nomenclaturaParceiro { get { return MobileContext.Instance.getNomenclaturaProdutor(GetString(Resource.String.default_configuration_nomenclatura_produtor)); } }
        public long? idAgenda;
        private AgendaRepository agendaDAO = AgendaRepository.Instance;
        private ParceiroRepository parceiroDAO = ParceiroRepository.Instance;
        /// <summary>
        /// Search mode; it starts as REALIZAR and is overwritten from the intent in OnCreate. In
        /// REALIZAR mode taps open an agenda and long presses build a report; in other modes both
        /// are ignored.
        /// </summary>
        private DCEnums.TipoBuscaAgenda tipoBuscaAgenda = DCEnums.TipoBuscaAgenda.REALIZAR;
        private List<Parceiro> parceList = new List<Parceiro>();
        /// <summary>
        /// Position of the status spinner, used directly as the case selector in AtualizaAgenda (0
        /// to 3).
        /// </summary>
        private long idStatus;
        /// <summary>
        /// Null means no partner filter is applied.
        /// </summary>
        private Parceiro parceiroSelecionado { get; set; }
        public ConsultaAgendaActivity() : base(Resource.Layout.activity_consultaagenda, "", true, false)
        { 
        }
        protected override void OnCreate(Bundle bundle)
        {
            base.OnCreate(bundle);

            // When FechandoActivity reports true, setup stops right after base.OnCreate, so no
            // handlers are attached and nothing is loaded.
            if (FechandoActivity())
                return;

            // This layout replaces the one given to the base constructor, and the view properties
            // above resolve against it.
            SetContentView(Resource.Layout.consulta_fragment);
            // The "tipoConsulta" int extra is cast to the enum; a missing extra falls back to
            // REALIZAR.
            tipoBuscaAgenda = (DCEnums.TipoBuscaAgenda)Intent.GetIntExtra("tipoConsulta", (int) DCEnums.TipoBuscaAgenda.REALIZAR);
            if(tipoBuscaAgenda == DCEnums.TipoBuscaAgenda.REALIZADO)
            {
                  SetTitle(Resource.String.consulta_agenda_realizada_title);
            }
            ovLV_Agenda.ItemClick += ConsultaAgenda_LV_Agenda_ItemClick;
            ovLV_Agenda.ItemLongClick += ConsultaAgenda_LV_Agenda_ItemLongClick;
            ovTXT_Data.Click += ovTXT_Data_Click;
            ovTXT_Produtor.Click += ovTXT_Produtor_Click;
            // The date field starts at today in short date format, and AtualizaAgenda parses that
            // text back to build its date filter.
            ovTXT_Data.Text = Contexto.Instance.DataHoraAtual.ToShortDateString();
            // Spinners report their initial selection once laid out, so this handler also runs the
            // first load with status position 0.
            ovSP_Status.ItemSelected += ConsultaAgenda_Status_ItemSelected;
			// The order of the entries in this string array must match the status cases 0 to 3 in
			// AtualizaAgenda.
			ArrayAdapter adapter = ArrayAdapter.CreateFromResource(this, Resource.Array.consulta_agenda_spinner_status ,Android.Resource.Layout.SimpleSpinnerItem);
			adapter.SetDropDownViewResource(Android.Resource.Layout.SimpleSpinnerDropDownItem);
            ovSP_Status.Adapter = adapter;
        }

        public override bool OnCreateOptionsMenu(IMenu menu)
        {
            // Returning false shows no menu while the activity is closing.
            if (FechandoActivity())
                return false;

            this.MenuInflater.Inflate(Resource.Menu.dashboard, menu);

            // The new item entry is hidden for REALIZADO and shown for any other mode.
            if (tipoBuscaAgenda == DCEnums.TipoBuscaAgenda.REALIZADO)
            {
                menu.FindItem(Resource.Id.agenda_Menu_NovoItem).SetVisible(false);
            } else
            {
                menu.FindItem(Resource.Id.agenda_Menu_NovoItem).SetVisible(true);
            }
            return base.OnCreateOptionsMenu(menu);
        }

        private void ConsultaAgenda_LV_Agenda_ItemClick(object sender, AdapterView.ItemClickEventArgs e)
        {
            if (tipoBuscaAgenda == DCEnums.TipoBuscaAgenda.REALIZAR)
            {
                // The adapter item is cast to Agenda, and its id travels to AgendaActivity as a
                // string extra.
                var ag = e.Parent.GetItemAtPosition(e.Position).Cast<Agenda>();

                var i = new Intent(this, typeof(AgendaActivity));
                i.PutExtra("idAgenda", ag.idAgenda.ToString());
                DroidUtils.AbreActivity(i, 0, null);   
            }
        }

        private void ConsultaAgenda_LV_Agenda_ItemLongClick(object sender, AdapterView.ItemLongClickEventArgs e)
        {
            if (tipoBuscaAgenda == DCEnums.TipoBuscaAgenda.REALIZAR)
            {
                var ag = e.Parent.GetItemAtPosition(e.Position).Cast<Agenda>();

                // The entity is reloaded by id through AgendaBO before the report validation runs.
                var entidadeAgenda = new AgendaBO().Get(ag.idAgenda);

                RelatorioAgendaAtendimentoBO rAg = new RelatorioAgendaAtendimentoBO();
                var resultValidacao = rAg.ValidaGerarRelatorioAgendaAtendimento(entidadeAgenda);

                // The validator returns "OK" on success; any other string is a message and is
                // shown to the user instead of building the report.
                if (!"OK".Equals(resultValidacao)) {
                    DCUtils.MostraMensagem(string.Empty, resultValidacao, DCMessagePosition.BOTTOM);
                } else {
                    List<ContainerRelatorioAgendaAtendimentoUsuario> retorno = rAg.GetDadosRelatorioAgendaAtendimento(entidadeAgenda.idagenda);
                    // GerarRelatorio returns the value of TerminaPDF, used here as the file for
                    // the viewer intent; if no installed app can handle that intent, StartActivity
                    // throws and the catch shows a message.
                    var pdf = GerarRelatorio(retorno);
                    try
                    {
                        StartActivity(GetIntentPDF(pdf));
                    }
                    catch (Exception)
                    {
                        DCUtils.MostraMensagem(string.Empty, "Nenhuma aplicação disponível para visualizar PDF", DCMessagePosition.BOTTOM);
                    }
                }    
            }
        }

        /// <summary>
        /// Writes the professional name and agenda date from the first item, then one row per entry
        /// in each item's Dados across five columns at x offsets 0, 60, 130, 260 and 410, repeating
        /// the column header after every page break.
        /// </summary>
        String GerarRelatorio(List<ContainerRelatorioAgendaAtendimentoUsuario> items) {

            // A null or empty list produces no file and returns an empty string.
            if (items == null || items.Count == 0)
                return "";


            // The timestamp in the name, with dashes and an underscore instead of slashes and
            // colons, keeps each report file distinct and valid as a file name.
            String nomeArquivo = "Atendimentos_" + Contexto.Instance.DataHoraAtual.ToString("dd-MM-yyyy_HH-mm-ss") + ".pdf";
            float posY;

            var pdf = new reportPDF(nomeArquivo, 25, 25, 30, 30);
            pdf.IniciaPDF("Atendimento");
            // posY tracks the Y of the last row written; before the first row it is the position
            // right after the page title.
            posY = pdf.PosicaoY;
            pdf.AdicionaLabelTexto(("Profissional:").ToUpper(), items[0].ProfissionalNome, 100, 0, 9, false, 100);
            pdf.AdicionaLabelTexto(("Data Agenda :").ToUpper(), items[0].DataAgenda.ToString("dd/MM/yyyy HH:mm:ss"), 100, 0, 9, false, 100);
            pdf.AdicionaLinhaHorizontal(true);
            GerarCabecalhoDados(pdf);

            foreach (var a in items)
            {
                foreach(var d in a.Dados) 
                {
                    // The page break check adds 50 to the previous row's Y, so a new page starts
                    // before a row could run past the bottom margin; the column header is then
                    // redrawn on the new page.
                    if (pdf.VerificaNovaPagina(50 + posY))
                    {
                        pdf.NovaPagina();
                        GerarCabecalhoDados(pdf);
                    }

                    // Each row is placed 3 units below the current position reported by the PDF.
                    posY = pdf.PosicaoY + 3;
                    pdf.AdicionaTextoXY(d.DataRealizada.ToShortDateString(), 0, posY, false, 0, 7);
                    pdf.AdicionaTextoXY(d.CpfCnpj, 60, posY, false, 0, 7);
                    pdf.AdicionaTextoXY(d.ParceiroNome, 130, posY, false, 0, 7);
                    pdf.AdicionaTextoXY(d.TipoAtendimento, 260, posY, false, 0, 7);
                    pdf.AdicionaTextoXY(d.Atividade, 410, posY, false, 0, 7);
                }
            }

            return pdf.TerminaPDF();
        }

        /// <summary>
        /// Column titles use the same x offsets as the data rows in GerarRelatorio, in bold size 9,
        /// followed by a horizontal rule.
        /// </summary>
        private void GerarCabecalhoDados(reportPDF pdf)
        {
            float posY = pdf.PosicaoY;
            pdf.AdicionaTextoXY("DATA REAL.", 0, posY, true, 0, 9);
            pdf.AdicionaTextoXY("CPF/CNPJ", 60, posY, true, 0, 9);
            pdf.AdicionaTextoXY("PARCEIRO", 130, posY, true, 0, 9);
            pdf.AdicionaTextoXY("TIPO ATENDIMENTO", 260, posY, true, 0, 9);
            pdf.AdicionaTextoXY("ATIVIDADE", 410, posY, true, 0, 9);
            pdf.AdicionaLinhaHorizontal(false);
        }


        public override bool OnOptionsItemSelected(IMenuItem item)
        {
            if (item.ItemId == Resource.Id.agenda_Menu_NovoItem)
            {
                var i = new Intent(this, typeof(AgendaActivity));
                // The current date filter text is passed so the new agenda starts on that day;
                // OnActivityResult reloads the list when AgendaActivity returns.
                i.PutExtra("dataAgenda", ovTXT_Data.Text.ToString());

                this.StartActivityForResult(i, 0);
            }

            return base.OnOptionsItemSelected(item);
        }

        private void ovTXT_Data_Click(object sender, EventArgs e)
        {
            // An empty or unparsable field falls back to the current date. The month is passed
            // minus one because DatePickerDialog months are zero-based.
            DateTime data = System.DCExtension.ParseDateTime(((TextView)sender).Text) ?? Contexto.Instance.DataHoraAtual;
            DatePickerDialog dataPicker = new DatePickerDialog(this, 
                (object picker, DatePickerDialog.DateSetEventArgs arg) => {
                    data = arg.Date;
                }, data.Year, data.Month - 1, data.Day);

            // OK reads the date straight from the picker, writes it to the field and reloads; the
            // Clear button empties the field, which makes AtualizaAgenda query with a null date.
            dataPicker.SetButton(GetString(Resource.String.dcmensage_dlgOption_Ok), (s1,s2) =>
                {
                    var dt = dataPicker.DatePicker.DateTime;
                    ((TextView)sender).Text = dt.Date.ToShortDateString();
                    AtualizaAgenda();
                });
            dataPicker.SetButton2(GetString(Resource.String.dcmensage_dlgOption_Clear), (s1,s2) =>
                {
                    ((TextView)sender as EditText).Text = "";
                    AtualizaAgenda();
                });
            dataPicker.Show();
        }
        private async void ovTXT_Produtor_Click(object sender, EventArgs e)
        {
            // Caps the partner list at 300 rows for both the initial load and the typed search.
            int LIMIT = 300;

            parceList = await DroidUtils.EditTextTask<Parceiro>(
                async () => await parceiroDAO.FindParceirosDoUsuarioSuperiorAsync(null, null, true, null, LIMIT, true, false, false),
                (EditText)sender);

            // Choosing a partner sets the filter and reloads; the search callback queries by the
            // typed text s; the clear button drops the partner filter and reloads.
            abreSeletorPopupLimitado(nomenclaturaParceiro, parceList, (View)sender, (s1, e1) =>
            {
                var obj = e1.Parent.GetItemAtPosition(e1.Position);
                parceiroSelecionado = obj.Cast<Parceiro>();
                ovTXT_Produtor.Text = parceiroSelecionado.nome;
                AtualizaAgenda();
            },
                  (s) =>
                  {
                      return parceiroDAO.findParceirosDoUsuarioSuperior(null, s, true, null, LIMIT, true);
                  },
             null,
             (object s1, DialogClickEventArgs e1) =>
             {
                parceiroSelecionado = null;
                AtualizaAgenda();
             },
             null, true, null);
        }

        private void ConsultaAgenda_Status_ItemSelected(object sender, AdapterView.ItemSelectedEventArgs e)
        {
            idStatus = e.Position;
            AtualizaAgenda();

        }

        private async void AtualizaAgenda()
        {
            // Builds a WHERE fragment appended to every status query. For example, idParceiro 12
            // with IDLead 7 gives " AND IDPARCEIRO = 12  AND IDLEAD = 7 "; the lead clause is
            // added only when IDLead is set and not -1.
            String filtroParceiro = string.Empty;
            if (parceiroSelecionado != null)
            {
                filtroParceiro = string.Format(" AND IDPARCEIRO = {0} ", parceiroSelecionado.idParceiro);
                if ((parceiroSelecionado.IDLead != null) && parceiroSelecionado.IDLead != -1)
                {
                    filtroParceiro += string.Format(" AND IDLEAD = {0} ", parceiroSelecionado.IDLead);
                }
            }

            LinearLayout ovEmptyMessage = FindViewById<LinearLayout>(Resource.Id.ovEmptyMessage);
            // An empty or unparsable date yields null through the null-conditional operator;
            // otherwise the date is formatted as yyyy-MM-dd.
            String data = ovTXT_Data.Text.ParseDateTime()?.ToString("yyyy-MM-dd");
            agendaList = new List<Agenda>();
            SetProgressBarIndeterminateVisibility(true);

            // 0 lists everything, 1 only rows neither done nor cancelled (NULL counts as 0), 2
            // only done rows, 3 only cancelled rows. Any other position leaves the empty list and
            // shows the empty message.
            switch (idStatus)
            {
                case 0:
                    agendaList = await agendaDAO.findAgendaDoUsuarioAsync(filtroParceiro, data, tipoBuscaAgenda);
                    break;
                case 1:
                    agendaList = await agendaDAO.findAgendaDoUsuarioAsync(
                        string.Format(" AND (REALIZADA IS NULL OR REALIZADA = 0) AND (CANCELADA IS NULL OR CANCELADA = 0) {0} ", filtroParceiro), data, tipoBuscaAgenda);
                    break;
                case 2:
                    agendaList = await agendaDAO.findAgendaDoUsuarioAsync(string.Format(" AND REALIZADA = 1 {0} ", filtroParceiro), data, tipoBuscaAgenda);
                    break;
                case 3:
                    agendaList = await agendaDAO.findAgendaDoUsuarioAsync(string.Format(" AND CANCELADA = 1 {0} ", filtroParceiro), data, tipoBuscaAgenda);
                    break;
            }
            SetProgressBarIndeterminateVisibility(false);

            ListView listView = FindViewById<ListView>(Resource.Id.consultaagenda_LV_Agenda);

            // When the query returns null or no rows, the list is cleared and the empty message is
            // shown.
            if (agendaList != null && agendaList.Count > 0)
            {
                // The adapter receives the search mode along with the rows.
                listView.Adapter = new ConsultaAgendaAdapter(this, agendaList, tipoBuscaAgenda);
                ovEmptyMessage.Visibility = ViewStates.Gone;
            }
            else
            {
                listView.Adapter = null;
                ovEmptyMessage.Visibility = ViewStates.Visible;
            }
        }

        protected override void OnActivityResult(int requestCode, Result resultCode, Intent data)
        {
            base.OnActivityResult(requestCode, resultCode, data);

            // Reloads after any returning activity, whatever the request or result code, including
            // cancellation.
            AtualizaAgenda();
        }

        public override void OnBackPressed()
        {
           // Reports Result.Ok to the caller every time the user leaves with Back.
           SetResult(Result.Ok);
           base.OnBackPressed();
        }
    }
}
