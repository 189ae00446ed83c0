/*
 * Android list adapter whose rows each hold a read-only document description and a button that
 * opens that DocumentoDeRelacionamento as a PDF. A click calls ExibirRelatorio, which awaits
 * ExibirDocumentoDeRelacionamento. That method shows a spinner and builds HTML from the document
 * plus the optional ConsultaQuestionarioGeral and CampoDemonstrativo. It then posts
 * GerarORelatorio to run five seconds later, which writes the PDF, starts a viewer activity and
 * dismisses the spinner. Count and GetView read only Documentos, so AddAll updates both the base
 * adapter and that list.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Threading.Tasks;

using Android.App;
using Android.Content;
using Android.Views;
using Android.Widget;

using com.pelnedex.crm.activities.pvpedido;
using CRM.Entidades.entidades;
using CRM.Entidades.container;
using com.pelnedex.crm.arquitetura.cm.geral;
using com.pelnedex.crm.utils;
using com.pelnedex.crm.utils.componentes;

namespace com.pelnedex.crm.com.pelnedex.crm.adapters.questionariogeral
{
    class DocumentosRelacionadosAdapter : ArrayAdapter<DocumentoDeRelacionamento>
    {
        Activity context = null;

        public List<DocumentoDeRelacionamento> Documentos { get; set; }
        /// <summary>
        /// May be null. It is passed unchanged to the HTML builder along with CampoDemonstrativo.
        /// </summary>
        public ConsultaQuestionarioGeral ConsultaQuestionarioGeral;
        public CampoDemonstrativo CampoDemonstrativo;

        public DocumentosRelacionadosAdapter(Activity context,
                                             List<DocumentoDeRelacionamento> list,
                                             ConsultaQuestionarioGeral consultaQuestionarioGeral = null,
                                             CampoDemonstrativo campoDemonstrativo = null)
            : base(context, Android.Resource.Layout.SimpleListItem1, list)
        {
            this.context = context;
            // The same list object is the base adapter's data and Documentos.
            this.Documentos = list;
            this.ConsultaQuestionarioGeral = consultaQuestionarioGeral;
            this.CampoDemonstrativo = campoDemonstrativo;
        }

        public override void AddAll(System.Collections.ICollection collection)
        {
            base.AddAll(collection);
            Documentos.AddRange(((System.Collections.IEnumerable)collection).Cast<DocumentoDeRelacionamento>());
        }

        public override int Count
        {
            get { return this.Documentos.Count; }
        }

        public override long GetItemId(int position)
        {
            return position;
        }

        public override View GetView(int position, View convertView, ViewGroup parent)
        {
            DocumentoDeRelacionamento item = Documentos[position];

            var view = convertView;

            if (view == null)
            {
                // Rows are inflated only when there is no recycled view. That is also the only
                // time a click handler gets attached.
                view = context.LayoutInflater.Inflate(Resource.Layout.ConsultaRelatoriosQuestionarioGeral_ListItem, null);
            }

            EditText etDescricaoDocumento = view.FindViewById<EditText>(Resource.Id.QuestionarioGeralDocumentoRelacionado_etDescricao);
            Button btnExibirDocumento = view.FindViewById<Button>(Resource.Id.QuestionarioGeralDocumentoRelacionado_btnExibir);

            if (item != null)
            {
                etDescricaoDocumento.Text = item.Descricao;
            }

            // The description is display-only. It is disabled on every bind, including on recycled
            // rows.
            etDescricaoDocumento.Enabled = false;
            // The click handler is added once, when the row is inflated, and reads the position
            // stored in the button's Tag at each bind.
            btnExibirDocumento.Tag = position;
            if (convertView == null)
            {
                btnExibirDocumento.Click += new EventHandler((object sender, System.EventArgs e) =>
                {
                    var documentoSelecionado = Documentos[(int)((View)sender).Tag];

                    // The returned task is not awaited here. ExibirRelatorio catches and shows its
                    // own errors.
                    ExibirRelatorio(documentoSelecionado);
                });
            }

            return view;
        }

        #region Funções

        /// <summary>
        /// The progress dialog is dismissed on every path: here when the document is null or the
        /// HTML cannot be built, otherwise by GerarORelatorio.
        /// </summary>
        private async Task ExibirDocumentoDeRelacionamento(DocumentoDeRelacionamento DocumentoDeRelacionamento)
        {
            // The spinner is shown before any check, so every exit below has to dismiss it.
            var tpd = new TransparentProgressDialog(context, Resource.Drawable.iconloading_spinner);
            tpd.Show();

            if (DocumentoDeRelacionamento == null)
            {
                DCUtils.MostraMensagem(string.Empty, "Não foi possível recuperar os dados do Documento de Relacionamento selecionado. Por gentileza, entre em contato com o Administrador do Sistema.", DCMessagePosition.Bottom);
                tpd.Dismiss();
                return;
            }

            // The PDF file name is the document description followed by ".pdf".
            var pdf = new DocumentoDeRelacionamentoPDF(context, DocumentoDeRelacionamento.Descricao + ".pdf");
            string html;
            try
            {
                html = pdf.GravaImagensTEmporariamenteEPreparaHTML(DocumentoDeRelacionamento, ConsultaQuestionarioGeral, CampoDemonstrativo);
            }
            catch
            {
                tpd.Dismiss();
                // The rethrown exception reaches ExibirRelatorio, which shows its message.
                throw;
            }

            // The handler posts to the looper of the calling thread, the UI thread when started
            // from a click. This method returns as soon as the callback is queued, so the task
            // awaited by ExibirRelatorio completes before the PDF is generated five seconds later.
            new Android.OS.Handler().PostDelayed(() =>
            {
                GerarORelatorio(pdf, html, tpd);
            }, 5000); //1s = 1000 milisegundos
        }

        /// <summary>
        /// BeginPDF opens the document, CreateReport writes the HTML into it, and the intent from
        /// the PDF object starts an activity to show it. EndPDF and Dismiss in finally run whether
        /// or not that succeeds.
        /// </summary>
        public void GerarORelatorio(DocumentoDeRelacionamentoPDF pdf, string html, TransparentProgressDialog tpd)
        {
            pdf.BeginPDF();
            
            try
            {
                pdf.CreateReport(html);
                context.StartActivity(pdf.GetIntent());
            }
            catch (Exception ex)
            {
                DCUtils.MostraMensagem(String.Empty, ex.Message, DCMessagePosition.Bottom);
                // This second message is shown for any exception caught here, not only when no
                // viewer exists.
                DCUtils.MostraMensagem(String.Empty, "No Application Available to View PDF", DCMessagePosition.Bottom);
                tpd.Dismiss();
            }
            finally
            {
                pdf.EndPDF();
                tpd.Dismiss();
            }
        }

        /// <summary>
        /// The task that is started is awaited, so this catch sees the errors it raises.
        /// </summary>
        public async Task ExibirRelatorio(DocumentoDeRelacionamento DocumentoDeRelacionamento)
        {
            try
            {
                await ExibirDocumentoDeRelacionamento(DocumentoDeRelacionamento);
            }
            catch (Exception ex) { DroidUtils.MostraMensagem(ex.Message); }
        }

        #endregion
    }
}
