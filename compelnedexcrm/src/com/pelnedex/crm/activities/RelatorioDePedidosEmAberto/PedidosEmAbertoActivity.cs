/*
 * Builds the open-orders report: the user picks partners and a date range, and the result is
 * written to a PDF and opened in a viewer. Tapping the partner field starts
 * ConsultaFiltroParceiroActivity with the current selection's IDs, and isOpen blocks a second
 * launch until OnActivityResult runs. OnActivityResult unpacks the compressed JSON list into
 * parceiroSelecionado and shows the names. The generate button validates the form, copies the
 * selection and dates into ConsultaParam through AssociaValores, fetches the data and hands it to
 * PedidosEmAbertoPDF.
 */
using Android.App;
using Android.Content;
using Android.Content.PM;
using Android.OS;
using Android.Runtime;
using Android.Views;
using Android.Widget;
using com.pelnedex.crm.activities;
using com.pelnedex.crm.arquitetura.cm.geral;
using com.pelnedex.crm.utils.componentes;
using CRM.DAO;
using CRM.Entidades.container;
using CRM.Entidades.entidades;
using CRM.Regras.regras;
using iTextSharp.text;
using iTextSharp.text.pdf;
using Newtonsoft.Json;
using System;
using System.Collections.Generic;
using System.Diagnostics.CodeAnalysis;
using System.IO;
using System.IO.Compression;
using System.Linq;
using static com.pelnedex.crm.activities.CRMActivity;
using AppResources = Drarator.Commom.TZ;

namespace com.pelnedex.crm.com.pelnedex.crm.activities.RelatorioDePedidosEmAberto
{
    [Activity(Label = "PedidosEmAbertoActivity ", ConfigurationChanges = Android.Content.PM.ConfigChanges.Orientation | Android.Content.PM.ConfigChanges.ScreenSize | Android.Content.PM.ConfigChanges.KeyboardHidden)]
    public class PedidosEmAbertoActivity : CRMActivity
    {
        public PedidosEmAbertoActivity() : base(AppResources.MENU_RELATORIODEPEDIDOSEMABERTO(), "", true, false) { }
        private TableLayout ovTL_PedidoEmaberto
        {
            get { return FindViewById<TableLayout>(Resource.Id.fPedidoEmAberto_TL_FormGerarPedidos); }
        }
        private TextView ovTXT_Parceiros
        {
            get { return FindViewById<TextView>(Resource.Id.fPedidoEmAberto_TXT_Parceiro); }
        }
        private EditText ovTXT_DataInicio
        {
            get { return FindViewById<EditText>(Resource.Id.fPedidoEmAberto_TXT_DataInicial); }
        }
        private EditText ovTXT_DataFim
        {
            get { return FindViewById<EditText>(Resource.Id.fPedidoEmAberto_TXT_DataFinal); }
        }
        private TextView ovBTN_GerarRelatorio
        {
            get { return FindViewById<Button>(Resource.Id.fPedidoEmAberto_BTN_GerarRelatorio); }
        }

        /// <summary>
        /// Set when the filter screen is started and cleared at the start of OnActivityResult for
        /// any result, so repeated taps open only one filter screen.
        /// </summary>
        private bool isOpen = false;

        protected override void OnCreate(Bundle savedInstanceState)
        {
            base.OnCreate(savedInstanceState);
            if (FechandoActivity())
                return;

            SetContentView(Resource.Layout.fPedidosEmAberto);
            // Collects the inputs under the table layout; fv.Validate later checks this same set
            // before a report is built.
            FormElements = el.ItensMenu(ovTL_PedidoEmaberto, false, false, false);
            fv.PrepareValidation(FormElements);
            ContainerBuscaParceiro ct = new ContainerBuscaParceiro();
            ct.IDFilial = Contexto.Instance.IDFilial;
            ct.IDUsuario = Contexto.Instance.IDUsuario;
            ct.IDGrupoEmpresarial = Contexto.Instance.IDGrupoEmpresarial;
            ct.Limit = 100;
            parceirosDisponiveisParaSelecionar = new BuscaParceiroBO().BuscaParceiro(ct).ReturnListParceiro;
            ovTXT_Parceiros.Click += OvTXT_Parceiros_Click;
            ovBTN_GerarRelatorio.Click += OvBTN_GerarRelatorio_Click;
        }

        /// <summary>
        /// Partners returned by the filter screen; its IDs are sent back on the next launch so
        /// earlier choices stay checked.
        /// </summary>
        List<Parceiro> parceiroSelecionado = new List<Parceiro>();
        List<Parceiro> parceirosDisponiveisParaSelecionar = new List<Parceiro>();

        /// <summary>
        /// One instance is reused for every report; a date field left empty keeps whatever value an
        /// earlier run set.
        /// </summary>
        private ContainerConsultaPedidosEmAbertoParam ConsultaParam = new ContainerConsultaPedidosEmAbertoParam();
        private string listParceirosSelecionados = "";
        private void OvTXT_Parceiros_Click(object sender, EventArgs e)
        {
            if (!isOpen)
            {
                Intent intent = new Intent(this, typeof(ConsultaFiltroParceiroActivity));
                // IDs 12 and 40 become "12,40"; an empty selection sends an empty string.
                intent.PutExtra("listParceirosSelecionados", string.Join(",", parceiroSelecionado.Select(s=>s.IDParceiro)));
            
                StartActivityForResult(intent, 0);
                isOpen = true;
            }
        }

        private async void OvBTN_GerarRelatorio_Click(object sender, EventArgs e)
        {
            if (!fv.Validate(FormElements))
                return;

            try
            {
                // Convert.ToDateTime parses with the current culture, and a text it cannot parse
                // throws into the outer catch, which shows the message.
                AssociaValores();

                var rBO = new ContainerConsultaPedidosEmAbertoBO();
                var retorno = await rBO.GetContainerPedidosEmAberto(ConsultaParam);
                // The query parameters go along with the data so the report can use them.
                retorno.ContainerConsultaPedidosEmAbertoParam = ConsultaParam;
                PedidosEmAbertoPDF pdf = new PedidosEmAbertoPDF(this, "PedidosEmAberto.pdf");
                
                // EndPDF in the finally block runs whether CreateReport or StartActivity succeeds
                // or throws.
                pdf.BeginPDF();
                try
                {
                    pdf.CreateReport(retorno);
                    StartActivity(pdf.GetIntent());

                }
                catch (Exception ex)
                {
                    // Any failure while creating the report or starting the viewer intent ends up
                    // in this message.
                    DCUtils.MostraMensagem(String.Empty, "No Application Available to View PDF");
                }
                finally
                {
                    pdf.EndPDF();
                }
            }
            catch (Exception erro)
            {
                DCUtils.MostraMensagem(String.Empty, erro.Message);
            }
        }

        /// <summary>
        /// Selection is copied with ToList so ConsultaParam does not share the list that
        /// OnActivityResult replaces or clears.
        /// </summary>
        private void AssociaValores()
        {
            if (parceiroSelecionado != null)
                ConsultaParam.ListParceiroEntidade = parceiroSelecionado.ToList();

            if (!String.IsNullOrEmpty(ovTXT_DataFim.Text))
                ConsultaParam.DataFim = Convert.ToDateTime(ovTXT_DataFim.Text);
            if (!String.IsNullOrEmpty(ovTXT_DataInicio.Text))
                ConsultaParam.DataInicio = Convert.ToDateTime(ovTXT_DataInicio.Text);

        }

        /// <summary>
        /// Null data, as from leaving the filter with Back, keeps the current selection and only
        /// calls the base class.
        /// </summary>
        protected override async void OnActivityResult(int requestCode, [GeneratedEnum] Result resultCode, Intent data)
        {
            isOpen = false;
            if (data == null)
            {
                base.OnActivityResult(requestCode, resultCode, data);
                return;
            }

            // An intent without the key clears the selection and the field text.
            if (data.HasExtra("listParceirosSelecionados"))
            {
                var bytes = data.Extras.GetByteArray("listParceirosSelecionados");
                // An empty byte array leaves the previous selection and text untouched.
                if (bytes != null && bytes.Length > 0)
                {
                    using (var incoming = new MemoryStream(bytes))
                    {
                        // Reverses the filter screen's packing: GZip decompression, read as text,
                        // then JSON into a list of Parceiro.
                        using (var outgoing = new GZipStream(incoming, CompressionMode.Decompress))
                        {
                            using (var reader = new StreamReader(outgoing))
                            {
                                string texto = reader.ReadToEnd();
                                parceiroSelecionado = JsonConvert.DeserializeObject<List<Parceiro>>(texto);

                            }
                        }                        
                    }
                    // Names joined by commas, for example "A,B" for two partners.
                    ovTXT_Parceiros.Text = String.Join(",", parceiroSelecionado.Select(s => s.nome));
                }
            }
            else
            {
                parceiroSelecionado.Clear();
                ovTXT_Parceiros.Text = "";
            }

            // The progress dialog is shown only around the base call; exceptions from that call
            // are dropped, and the dialog is always dismissed.
            TransparentProgressDialog progress = new TransparentProgressDialog(this, Resource.Drawable.loader);
            try
            {
                progress.Show();
          

                base.OnActivityResult(requestCode, resultCode, data);
                
              
            }
            catch { }
            finally { progress.Dismiss(); }
        }

    }

}
