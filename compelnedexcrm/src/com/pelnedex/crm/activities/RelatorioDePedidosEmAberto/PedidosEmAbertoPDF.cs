using System;
using System.Linq;
using Android.App;
using Android.Content;
using Android.OS;
using Android.Support.V4.Content;
using CRM.Entidades.container;
using reportPDF = global::com.pelnedex.crm.utils.reportPDF;
using MobileContext = global::com.pelnedex.crm.arquitetura.cm.geral.MobileContext;

namespace com.pelnedex.crm.com.pelnedex.crm.activities.RelatorioDePedidosEmAberto
{
    /// <summary>
    /// The open-orders report as a PDF: the filter (partners and issue dates), then, partner by
    /// partner, the order lines still to deliver (branch, invoice, product, delivered and pending
    /// quantities, unit value) with the partner's pending total. Call order is constructor,
    /// BeginPDF, CreateReport, GetIntent, EndPDF; CreateReport finishes the file, so the viewer
    /// opened through GetIntent reads a complete document.
    /// </summary>
    public class PedidosEmAbertoPDF
    {
        private readonly Context context;
        private readonly reportPDF pdf;
        private bool terminado;

        /// <summary>Path of the finished file (empty until CreateReport or EndPDF has run).</summary>
        public string filePath { get; private set; } = string.Empty;

        public PedidosEmAbertoPDF(Context context, string fileName)
        {
            this.context = context;
            pdf = new reportPDF(fileName, 25f, 25f, 30f, 30f);
        }

        public void BeginPDF()
        {
            pdf.IniciaPDF("RELATÓRIO DE PEDIDOS EM ABERTO");
        }

        public void CreateReport(ContainerConsultaPedidosEmAberto container)
        {
            var param = container?.ContainerConsultaPedidosEmAbertoParam;
            var pedidos = container?.ListPedidos ?? new System.Collections.Generic.List<ContainerConsultaPedidosEmAbertoPedido>();
            string nomenclaturaParceiro = MobileContext.Instance.getNomenclaturaProdutor("Parceiro").ToUpper();

            pdf.AdicionaLabelTexto(nomenclaturaParceiro + ":", param?.ListParceiroEntidade != null && param.ListParceiroEntidade.Any()
                ? string.Join(", ", param.ListParceiroEntidade.Select(p => p.nome))
                : "TODOS", 100, 2, 9, true);
            pdf.AdicionaLabelTexto("EMISSÃO:", param?.DataInicio != null && param.DataFim != null
                ? param.DataInicio.Value.ToString("dd/MM/yyyy") + " A " + param.DataFim.Value.ToString("dd/MM/yyyy")
                : "TODAS", 100, 2, 9);
            pdf.AdicionaLinhaHorizontal();

            if (!pedidos.Any())
            {
                pdf.AdicionaTextoCentralizado("NENHUM PEDIDO EM ABERTO", true, 9);
            }

            decimal totalGeral = 0;
            foreach (var grupo in pedidos.GroupBy(p => p.PARCEIRO ?? string.Empty).OrderBy(g => g.Key))
            {
                float posY = pdf.PosicaoY;
                // The partner header and column titles are kept together on one page.
                if (pdf.VerificaNovaPagina(50 + posY))
                    pdf.NovaPagina();

                pdf.AdicionaLabelTexto(nomenclaturaParceiro + ":", grupo.Key, 100, 2, 9);

                posY = pdf.PosicaoY;
                // Column x positions must match the row values below, so they change together.
                pdf.AdicionaTextoXY("FILIAL", 0, posY, true, 0, 7);
                pdf.AdicionaTextoXY("NF", 95, posY, true, 0, 7);
                pdf.AdicionaTextoXY("PRODUTO", 150, posY, true, 0, 7);
                pdf.AdicionaTextoXY("ENTREGUE", 400, posY, true, 2, 7);
                pdf.AdicionaTextoXY("A ENTREGAR", 460, posY, true, 2, 7);
                pdf.AdicionaTextoXY("VLR. UNIT.", 545, posY, true, 2, 7);
                pdf.AdicionaLinhaHorizontal(false);

                decimal totalParceiro = 0;
                foreach (var item in grupo)
                {
                    // Checked before each row so a row is never split across pages.
                    if (pdf.VerificaNovaPagina(20 + posY))
                        pdf.NovaPagina();

                    posY = pdf.PosicaoY;
                    pdf.AdicionaTextoXY(Corta(item.FILIAL, 18), 0, posY, false, 0, 7);
                    pdf.AdicionaTextoXY(Corta(item.NOTAFISCAL, 10), 95, posY, false, 0, 7);
                    pdf.AdicionaTextoXY(Corta((item.CODIGO ?? "") + " - " + item.NOME, 55), 150, posY, false, 0, 7);
                    pdf.AdicionaTextoXY(string.Format("{0:n2}", item.QTDENTREGUE ?? 0), 400, posY, false, 2, 7);
                    pdf.AdicionaTextoXY(string.Format("{0:n2}", item.QTDENTREGAR ?? 0), 460, posY, false, 2, 7);
                    pdf.AdicionaTextoXY(string.Format("{0:c2}", item.VALORUNITARIO), 545, posY, false, 2, 7);

                    totalParceiro += (item.QTDENTREGAR ?? 0) * item.VALORUNITARIO;
                }
                totalGeral += totalParceiro;

                pdf.AdicionaLabelTexto("Total a Entregar: ", string.Format("{0:c2}", totalParceiro), pdf.LarguraUtildaPagina - 75, 2, 9);
                if (!pdf.VerificaNovaPagina(18 + posY))
                    pdf.AdicionaLinhaHorizontal();
            }

            if (pedidos.Any())
                pdf.AdicionaLabelTexto("Total Geral a Entregar: ", string.Format("{0:c2}", totalGeral), pdf.LarguraUtildaPagina - 75, 2, 9);

            Termina();
        }

        public Intent GetIntent()
        {
            Java.IO.File Arquivo = new Java.IO.File(filePath);
            Android.Net.Uri uri;

            if (Build.VERSION.SdkInt <= BuildVersionCodes.Kitkat)
            {
                uri = Android.Net.Uri.FromFile(Arquivo);
            }
            else
            {
                uri = FileProvider.GetUriForFile(Application.Context, Application.Context.PackageName + ".provider", Arquivo);
            }

            Intent viewPdfIntent = new Intent(Intent.ActionView);
            viewPdfIntent.SetDataAndType(uri, "application/pdf");
            // Without this flag the PDF viewer cannot read the content URI.
            viewPdfIntent.SetFlags(ActivityFlags.GrantReadUriPermission);

            return viewPdfIntent;
        }

        /// <summary>Closes the document if CreateReport did not get to (a failure midway).</summary>
        public void EndPDF()
        {
            Termina();
        }

        private void Termina()
        {
            if (terminado)
                return;
            terminado = true;
            filePath = pdf.TerminaPDF();
        }

        private static string Corta(string texto, int tamanho)
        {
            texto = texto ?? string.Empty;
            return texto.Length > tamanho ? texto.Substring(0, tamanho) : texto;
        }
    }
}
