/*
 * Draws a landscape sales-order report into a PDF file with iTextSharp, placing every box, label
 * and image at absolute positions on the writer's direct content instead of using iText's flowing
 * layout. The caller builds the generator, which fixes the output path, and then calls BeginPDF to
 * open the file and its first page. Next come CreateReportHeader, one AdicionaLinhaValoresXY per
 * item with each returned Y fed into the next call, and CreateFooter. EndPDF then finishes the
 * file, and GetIntent opens the result in a viewer. The drawing helpers take top-down positions
 * from the content area's top-left corner and convert them through PosicaoRealX and PosicaoRealY
 * to the PDF's bottom-up space. State shared between calls is the open document, writer and
 * content byte, the running page number, and the vertical cursor PosicaoY, which the header, table
 * header and footer advance and NovaPagina resets to zero.
 */
using Android.Content;
using Android.Graphics;
using Android.OS;
using Android.Support.V4.Content;
using com.pelnedex.crm.activities.relatorio;
using com.pelnedex.crm.arquitetura.cm.geral;
using com.pelnedex.crm.arquitetura.repository.configuracao;
using com.pelnedex.crm.domain.configuracao;
using com.pelnedex.crm.domain.pedido;
using iTextSharp.text;
using iTextSharp.text.pdf;
using Java.IO;
using System;
using System.Linq;
using System.Text;
using Xamarin.Essentials;

namespace com.pelnedex.crm.utils
{
    /// <summary>
    /// The report is 1073 units wide throughout: the header's 192 + 756 + 125, the eleven item
    /// columns and the footer's two columns of 583 and 490 all add up to that width. Changing one
    /// width therefore means shifting the X of every box to its right.
    /// </summary>
    public class RelatorioPedidoDeVendaRenridex
    {
        private string _fileName;
        /// <summary>
        /// Holds the value PosicaoY had before its latest change; both the PosicaoY setter and
        /// GuardaPosicaoY move the current value here before overwriting it.
        /// </summary>
        private float ultimaPosicaoYAnterior;
        /// <summary>
        /// Current vertical cursor behind PosicaoY. It starts at 0, which CreateReportHeader relies
        /// on because it advances from the current value, and it is the default Y for
        /// AdicionaTextoCentralizado.
        /// </summary>
        private float ultimaPosicaoY;

        /// <summary>
        /// Output stream opened by BeginPDF with FileMode.Create, so an earlier file at filePath is
        /// overwritten; EndPDF closes it after the document and the writer.
        /// </summary>
        System.IO.FileStream fileStream;
        Document document;
        PdfWriter writer;
        /// <summary>
        /// Direct content layer of the writer, where every helper draws at absolute coordinates;
        /// BeginPDF must set it before any drawing call.
        /// </summary>
        PdfContentByte contentByte;
        /// <summary>
        /// Starts as landscape A4 in the constructor; BeginPDF replaces it with a copy 80 points
        /// taller, and PageWidth and PageHeight derive the content area from it.
        /// </summary>
        Rectangle pageSize;
        /// <summary>
        /// Equal 24-point margins, used both by the Document and by the coordinate conversions.
        /// </summary>
        PDFMargin margins;

        /// <summary>
        /// Fonts are built once per generator from the context and shared by all drawing methods;
        /// the number in each name matches the size passed in the constructor.
        /// </summary>
        PDFFont COURIER_BOLD_15_75;
        PDFFont ARIAL_NORMAL_6;
        PDFFont ARIAL_BOLD_6_75;
        PDFFont ARIAL_BOLD_7_25;
        PDFFont ARIAL_NORMAL_6_75;
        PDFFont ARIAL_BOLD_8;
        PDFFont ARIAL_BOLD_10;
        PDFFont ARIAL_NORMAL_10;
        PDFFont ARIAL_BOLD_13;
        PDFFont ARIAL_NORMAL_13;
        PDFFont ARIAL_BOLD_16;
        PDFFont ARIAL_NORMAL_16;

        private Context context { get; set; }
        /// <summary>
        /// Setting the name creates the CRM_Arquivos folder under the app data directory with
        /// Mkdirs when it is absent, then recomputes filePath as that folder plus the name. As a
        /// result, filePath is ready as soon as the constructor runs.
        /// </summary>
        public string fileName { get => _fileName; private set { _fileName = value; Java.IO.File fileStorage = new Java.IO.File(System.IO.Path.Combine(FileSystem.AppDataDirectory, "CRM_Arquivos")); if (!fileStorage.Exists()) fileStorage.Mkdirs(); filePath = System.IO.Path.Combine(fileStorage.AbsolutePath, _fileName); } }
        public string filePath { get; private set; }
        /// <summary>
        /// One-based page counter: BeginPDF sets it to 1, and NovaPagina increments it before the
        /// fixed page elements print it.
        /// </summary>
        public int Pagina { get; private set; }
        /// <summary>
        /// Writing the cursor keeps the old value in ultimaPosicaoYAnterior; reading it returns the
        /// current one.
        /// </summary>
        public float PosicaoY
        { get => ultimaPosicaoY; set { ultimaPosicaoYAnterior = ultimaPosicaoY; ultimaPosicaoY = value; } }

        /// <summary>
        /// Shared paddings in pixels: PADDING_5 pads the logo and the total value boxes, and
        /// PADDING_3 pads labels, values and captions.
        /// </summary>
        private PDFPadding PADDING_3 = new PDFPadding(3f, PDFUnit.Pixels);
        private PDFPadding PADDING_5 = new PDFPadding(5f, PDFUnit.Pixels);

        /// <summary>
        /// Cria um gerador de PDF de Pedido de venda utilizando a lib iTextSharp.
        /// </summary>
        /// <param name="context">Contexto para criar os recursos necessários (fontes, drawables)</param>
        /// <param name="fileName">Nome do arquivo gerado.</param>
        public RelatorioPedidoDeVendaRenridex(Context context, string fileName)
        {
            // Assigned first because its setter builds filePath, which BeginPDF and GetIntent read
            // later.
            this.fileName = fileName;
            // Rotating A4 gives a landscape page of 842 by 595 points; BeginPDF later enlarges the
            // height.
            pageSize = PageSize.A4.Rotate();
            margins = new PDFMargin(24f, PDFUnit.Points);
            this.context = context;
            this.COURIER_BOLD_15_75 = new PDFFont(context, PDFFontFamily.Courier, 15.75f, true);
            this.ARIAL_NORMAL_6 = new PDFFont(context, PDFFontFamily.Arial, 6f, false);
            this.ARIAL_BOLD_6_75 = new PDFFont(context, PDFFontFamily.Arial, 6.75f, true);
            this.ARIAL_NORMAL_6_75 = new PDFFont(context, PDFFontFamily.Arial, 6.75f, false);
            this.ARIAL_BOLD_7_25 = new PDFFont(context, PDFFontFamily.Arial, 7.25f, false);
            this.ARIAL_BOLD_8 = new PDFFont(context, PDFFontFamily.Arial, 8, true);
            this.ARIAL_BOLD_10 = new PDFFont(context, PDFFontFamily.Arial, 10, true);
            this.ARIAL_NORMAL_10 = new PDFFont(context, PDFFontFamily.Arial, 10, false);
            this.ARIAL_BOLD_13 = new PDFFont(context, PDFFontFamily.Arial, 13, true);
            this.ARIAL_NORMAL_13 = new PDFFont(context, PDFFontFamily.Arial, 13, false);
            this.ARIAL_BOLD_16 = new PDFFont(context, PDFFontFamily.Arial, 16, true);
            this.ARIAL_NORMAL_16 = new PDFFont(context, PDFFontFamily.Arial, 16, false);
        }

        /// <summary>
        /// Cria o conteudo PDF no formato iTextSharp.
        /// </summary>
        public void BeginPDF()
        {
            // FileMode.Create truncates any earlier report with the same name; a null filePath is
            // passed on as an empty string.
            fileStream = new System.IO.FileStream(filePath ?? string.Empty, System.IO.FileMode.Create);

            // Adds 80 points of height. With the 842 by 595 landscape page and 24-point margins,
            // PageWidth becomes 842 - 48 = 794 and PageHeight becomes 675 - 48 = 627 points.
            pageSize = new iTextSharp.text.Rectangle(pageSize.Width, pageSize.Height + 80f);
            document = new Document(pageSize, margins.Left, margins.Right, margins.Top, margins.Bottom);

            // The writer is bound to the document and stream before Open, so the pages are written
            // to this file.
            writer = PdfWriter.GetInstance(document, fileStream);
            writer.SetPdfVersion(PdfWriter.PDF_VERSION_1_7);
            // Maximum compression level plus full compression; EndPDF applies the same settings
            // again before closing.
            writer.CompressionLevel = 9;
            writer.SetFullCompression();

            document.AddAuthor(MobileContext.Instance.getEmpresaNome());
            document.AddCreator("Pelnedex Software - Clover CRM");
            // Opening the document starts the first page; the direct content is taken only after
            // this.
            document.Open();

            // Content drawn here bypasses iText's layout flow, which is why each helper computes
            // its own absolute position.
            contentByte = writer.DirectContent;

            // The first page gets its page number and signature note here; NovaPagina adds them to
            // later pages.
            Pagina = 1;
            CreateFixedElementsOnPage();
        }

        /// <summary>
        /// Draws the two 4-point notes repeated on every page, the signature note on the left and
        /// the formatted page number on the right. Both sit on one line at a Y past PageHeight,
        /// below the content area used by the table and the footer.
        /// </summary>
        private void CreateFixedElementsOnPage()
        {
            AdicionaTextoXY(context.Resources.GetString(Resource.String.imprimir_assinaturas_autografa), new PDFLocation(0, PageHeight + DCUtils.px2pt(26), PDFUnit.Points), new PDFFont(context, PDFFontFamily.Arial, 4, false), new PDFSize(100, 8, PDFUnit.Pixels), PDFTextAlignment.MiddleLeft, padding: new PDFPadding(0f, 2f, 0f, 2f, PDFUnit.Pixels));
            // The right note starts 100 pixels, converted to points, before the content's right
            // edge and is right-aligned in a 100-wide box, so its text ends at the right margin.
            AdicionaTextoXY(string.Format(context.Resources.GetString(Resource.String.imprimir_pagina), Pagina), new PDFLocation(PageWidth - DCUtils.px2pt(100), PageHeight + DCUtils.px2pt(26), PDFUnit.Points), new PDFFont(context, PDFFontFamily.Arial, 4, false), new PDFSize(100, 8, PDFUnit.Pixels), PDFTextAlignment.MiddleRight, padding: new PDFPadding(0f, 2f, 0f, 2f, PDFUnit.Pixels));
        }

        /// <summary>
        /// Cria o cabeçalho do relatorio.
        /// **Requisitos: Deve ser invocado apos o metodo BeginPDF**
        /// </summary>
        /// <param name="titulo">Titulo que será inserido na primeira linha do cabeçalho(fourceColor=BLACK, Fonte=Arial, Tamanho=16).</param>
        /// <param name="subtitulo">Subtitulo que será inserido na segunda linha do cabeçalho(fourceColor=BLACK, Fonte=Arial, Tamanho=13).</param>
        /// <param name="pedidoDeVenda">Dados de pedido de venda. Será utilizado número do pedido e os dados do cliente</param>
        public void CreateReportHeader(string titulo, string subtitulo, PedidoDeVenda pedidoDeVenda)
        {
            // The order number is printed without a sign, so an ID of -57 appears as 57.
            string NumPedidoCliente = Math.Abs(pedidoDeVenda.IDPedido).ToString();

            //Desenha o primeiro bloco do formulario PEDIDO DE VENDA
            AdicionaRetanguloXY(new PDFLocation(0, 0, PDFUnit.Pixels), new PDFSize(192, 137, PDFUnit.Pixels), iTextSharp.text.Color.BLACK);
            // The logo is drawn only when the repository returns exactly one entry for this
            // parameter and business group; otherwise the 192 by 137 box keeps just its border.
            var logoMarca = ConfiguracaoRepository.Instance.GetLogo("PARAM_LOGOMARCA_RELATORIO", MobileContext.Instance.getIdGrupoEmpresarial());
            if (logoMarca != null && logoMarca.Count == 1)
                AdicionaImagemXY(logoMarca[0].logo, new PDFLocation(0, 0, PDFUnit.Pixels), new PDFSize(192, 137, PDFUnit.Pixels), PADDING_5, PDFImageSizing.Squeeze);

            // Title band to the right of the logo box; the title is centered at Y 10 and the
            // optional subtitle at Y 29 inside it.
            AdicionaRetanguloXY(new PDFLocation(192, 0, PDFUnit.Pixels), new PDFSize(756, 63, PDFUnit.Pixels), iTextSharp.text.Color.BLACK);
            AdicionaTextoCentralizado(titulo, ARIAL_NORMAL_16, new PDFLocation(192, 10, PDFUnit.Pixels), new PDFSize(756, 16, PDFUnit.Pixels));
            if (!String.IsNullOrEmpty(subtitulo))
                AdicionaTextoCentralizado(subtitulo, ARIAL_NORMAL_13, new PDFLocation(192, 29, PDFUnit.Pixels), new PDFSize(756, 13, PDFUnit.Pixels));
            // The red order-number box closes the first row at X 948, and 948 + 125 = 1073 matches
            // the width of the item table below.
            AdicionaCaixaDeTextoXY(new PDFLocation(948, 0, PDFUnit.Pixels), new PDFSize(125, 63, PDFUnit.Pixels), NumPedidoCliente, COURIER_BOLD_15_75, PDFTextAlignment.MiddleCenter, foreColor: iTextSharp.text.Color.RED, borderColor: iTextSharp.text.Color.BLACK);

            // With the cursor at 0 on a fresh document, the label rows below sit at Y 63 and 100,
            // each 37 high (AdicionaRotuloValorXY's 15 + 22). The table header therefore starts at
            // 137, matching the height of the logo box.
            PosicaoY += 63;
            AdicionaRotuloValorXY(new PDFLocation(192, PosicaoY, PDFUnit.Pixels), 72f, context.Resources.GetString(Resource.String.imprimir_codigo_cliente), pedidoDeVenda.numeroMatricula_Cliente);
            // This label is formatted with the configured producer naming and upper-cased before
            // drawing.
            AdicionaRotuloValorXY(new PDFLocation(264, PosicaoY, PDFUnit.Pixels), 564f, string.Format(context.Resources.GetString(Resource.String.imprimir_nome_cliente), MobileContext.Instance.getNomenclaturaProdutor(context.Resources.GetString(Resource.String.nomenclatura_divisao_produtor))).ToUpper(), pedidoDeVenda.cliente);
            AdicionaRotuloValorXY(new PDFLocation(828, PosicaoY, PDFUnit.Pixels), 245, context.Resources.GetString(Resource.String.imprimir_vencimento), pedidoDeVenda.dataVencimento);

            PosicaoY += 37;
            AdicionaRotuloValorXY(new PDFLocation(192, PosicaoY, PDFUnit.Pixels), 142, context.Resources.GetString(Resource.String.imprimir_cod_local_fatur), pedidoDeVenda.numeroLocalFaturamento);
            AdicionaRotuloValorXY(new PDFLocation(334, PosicaoY, PDFUnit.Pixels), 739, context.Resources.GetString(Resource.String.imprimir_local_fatur), pedidoDeVenda.descricaoLocalFaturamento);

            PosicaoY += 37;

            // CreateDataHeader adds its 35 to the cursor, which leaves PosicaoY at 172 for the
            // first item row in this trace.
            CreateDataHeader(PosicaoY);
        }

        /// <summary>
        /// Cria o cabeçalho da tabela de itens de Pedido de Venda.
        /// </summary>
        public void CreateDataHeader(float Y = 0, float Height = 35f)
        {
            // Eleven column cells whose widths 72 + 241 + 50 + 80 + 90 + 90 + 80 + 60 + 100 + 100
            // + 110 add up to 1073. AdicionaLinhaValoresXY repeats the same X and width for each
            // value, so the two methods must change together. The first label is the code and
            // product strings joined by a space, which AdicionaCabecalhoColunaXY recognizes and
            // splits onto two lines.
            AdicionaCabecalhoColunaXY(new PDFLocation(0, Y, PDFUnit.Pixels), new PDFSize(72, Height, PDFUnit.Pixels), context.Resources.GetString(Resource.String.imprimir_codigo) + " " + context.Resources.GetString(Resource.String.label_prod));
            AdicionaCabecalhoColunaXY(new PDFLocation(72, Y, PDFUnit.Pixels), new PDFSize(241, Height, PDFUnit.Pixels), context.Resources.GetString(Resource.String.listagem_pedidos_de_venda_cabecalho_itens_produto));
            AdicionaCabecalhoColunaXY(new PDFLocation(313, Y, PDFUnit.Pixels), new PDFSize(50, Height, PDFUnit.Pixels), context.Resources.GetString(Resource.String.item_detalhe_embalagem));
            AdicionaCabecalhoColunaXY(new PDFLocation(363, Y, PDFUnit.Pixels), new PDFSize(80, Height, PDFUnit.Pixels), context.Resources.GetString(Resource.String.item_detalhe_cultura));
            AdicionaCabecalhoColunaXY(new PDFLocation(443, Y, PDFUnit.Pixels), new PDFSize(90, Height, PDFUnit.Pixels), context.Resources.GetString(Resource.String.item_detalhe_tipo_venda));
            AdicionaCabecalhoColunaXY(new PDFLocation(533, Y, PDFUnit.Pixels), new PDFSize(90, Height, PDFUnit.Pixels), context.Resources.GetString(Resource.String.item_detalhe_tipo_ordem));
            AdicionaCabecalhoColunaXY(new PDFLocation(623, Y, PDFUnit.Pixels), new PDFSize(80, Height, PDFUnit.Pixels), context.Resources.GetString(Resource.String.item_detalhe_prev_entrega));
            AdicionaCabecalhoColunaXY(new PDFLocation(703, Y, PDFUnit.Pixels), new PDFSize(60, Height, PDFUnit.Pixels), context.Resources.GetString(Resource.String.imprimir_qtd));
            AdicionaCabecalhoColunaXY(new PDFLocation(763, Y, PDFUnit.Pixels), new PDFSize(100, Height, PDFUnit.Pixels), context.Resources.GetString(Resource.String.imprimir_perc_troca));
            AdicionaCabecalhoColunaXY(new PDFLocation(863, Y, PDFUnit.Pixels), new PDFSize(100, Height, PDFUnit.Pixels), context.Resources.GetString(Resource.String.imprimir_valor_unit));
            AdicionaCabecalhoColunaXY(new PDFLocation(963, Y, PDFUnit.Pixels), new PDFSize(110, Height, PDFUnit.Pixels), context.Resources.GetString(Resource.String.imprimir_valor_tot));
            // The cursor advances by the header height, while the given Y is used only for
            // drawing. NovaPagina passes 0 right after resetting the cursor, so the cursor ends at
            // 35, the Y where AdicionaLinhaValoresXY restarts rows on a new page.
            PosicaoY += Height;
        }

        /// <summary>
        /// Cria o rodapé do relatório de Pedido de Venda
        /// </summary>
        /// <param name="pedidoDeVenda">Dados do Pedido de venda</param>
        public void CreateFooter(float topoRodape, string condicoesGeraisDeVenda, bool exibirAssinatura, byte[] assinatura, PedidoDeVenda pedidoDeVenda)
        {
            // The left footer column is 583 wide and the right one 490; together they make 1073,
            // like the header.
            float XCol1 = 583;
            float XCol2 = 490;
            const float larguraCaixaAssinatura = 142;
            // Minimum height for the general sales conditions block; the simulated render below
            // can only raise it.
            float altCaixaDadosPedido = 186;

            //Calcula a altura de renderização da caixa de dados do pedido
            float alturaDadosPedido = AdicionaCaixaDeTextoXY(new PDFLocation(0, 0), new PDFSize(XCol1, altCaixaDadosPedido), condicoesGeraisDeVenda, ARIAL_NORMAL_6_75, borderColor: iTextSharp.text.Color.BLACK, padding: new PDFPadding(5f, 5f, 0f, 5f, PDFUnit.Pixels), multiline: true, simulate: true);
            //Verifica se é proporcional ao tamanho padrao da altura
            float alturaUtilizada = Math.Max(alturaDadosPedido, altCaixaDadosPedido);

            // Footer height in pixels. When the conditions text fits in 186, this is 142 + 186 +
            // 150 = 478.
            float distanciaRodapeAplicada = larguraCaixaAssinatura + alturaUtilizada + 150f;//Distancia entre o início da caixa e o final do rodapé

            float distanciaPdfAteRodape = 305f;
            // Excess of the footer over the fixed 305. In the 478 example it is 173, and it later
            // sets the height of the observation box in the right column.
            float quantidadeDescoberta = distanciaRodapeAplicada - distanciaPdfAteRodape;

            // Starts a new page, without the table header, when the footer would end past the page
            // if drawn from the given top.
            VerificaNovaPagina(topoRodape + distanciaRodapeAplicada);
            // The footer is then anchored so it ends at the bottom of the content area, whatever
            // top the caller passed.
            topoRodape = DCUtils.pt2px(PageHeight) - distanciaRodapeAplicada;
            float yLinha = topoRodape;

            // The cursor follows each footer row, so it ends below the last row drawn.
            PosicaoY = yLinha;

            // Payment condition code and description share the 583 width as 245 + 338.
            AdicionaRotuloValorXY(new PDFLocation(0, yLinha), 245, context.Resources.GetString(Resource.String.imprimir_cod_condic_pag), pedidoDeVenda.codCondicaoDePagamento);
            AdicionaRotuloValorXY(new PDFLocation(245, yLinha), 338, context.Resources.GetString(Resource.String.imprimir_descr_condic_pag), pedidoDeVenda.condicaoDePagamento);
            yLinha += 37f;
            PosicaoY = yLinha;

            // Gray title bar, 15 high, right below the 37-high payment row.
            AdicionaCaixaDeTextoXY(new PDFLocation(0, yLinha), new PDFSize(XCol1, 15), context.Resources.GetString(Resource.String.textosecao_observacao), ARIAL_BOLD_6_75, PDFTextAlignment.MiddleCenter, borderColor: iTextSharp.text.Color.BLACK, backgroundColor: PDFColor.GAINSBORO);

            yLinha += 15;
            PosicaoY = yLinha;
            float Y_Top_CaixaAssinatura = yLinha;
            // Raises the box height by 500, so the block below counts as at least 686 tall.
            altCaixaDadosPedido += 500;
            // Draws the conditions text without a border; its measured height is compared with 686
            // on the next line.
            alturaUtilizada = AdicionaCaixaDeTextoXY(new PDFLocation(0, yLinha), new PDFSize(XCol1, altCaixaDadosPedido), condicoesGeraisDeVenda, ARIAL_NORMAL_6_75, padding: new PDFPadding(5f, 5f, 0f, 5f, PDFUnit.Pixels), multiline: true);
            alturaUtilizada = Math.Max(alturaUtilizada, altCaixaDadosPedido);

            float yDeslocamento = 65f;

            // The signature row's Y is the block height plus 65; with the 686 minimum that is 751.
            yLinha = alturaUtilizada + yDeslocamento;
            PosicaoY = yLinha;
            // Border of the conditions block, starting under the title bar, with a height 200 less
            // than the used height (486 with the minimum).
            AdicionaRetanguloXY(new PDFLocation(0, Y_Top_CaixaAssinatura), new PDFSize(XCol1, alturaUtilizada - 200), iTextSharp.text.Color.BLACK);

            //Adiciona a assinatura
            if (exibirAssinatura)
                AdicionaImagemXY(assinatura, new PDFLocation(0, yLinha), new PDFSize(XCol1, 70), padding: null, sizing: PDFImageSizing.Squeeze);

            // Another 65 below the signature image row, 816 in the minimum case, for the producer
            // signature caption.
            yLinha += yDeslocamento;
            PosicaoY = yLinha;

            // The caption is formatted with the producer naming, upper-cased, and drawn 12 high on
            // a gray background.
            AdicionaCaixaDeTextoXY(new PDFLocation(0, yLinha, PDFUnit.Pixels), new PDFSize(583, 12, PDFUnit.Pixels), string.Format(context.Resources.GetString(Resource.String.imprimir_assinatura), MobileContext.Instance.getNomenclaturaProdutor(context.Resources.GetString(Resource.String.nomenclatura_divisao_produtor))).ToUpper(), ARIAL_NORMAL_6, PDFTextAlignment.MiddleCenter, borderColor: iTextSharp.text.Color.BLACK, backgroundColor: PDFColor.GAINSBORO);
            yLinha += 12;
            PosicaoY = yLinha;

            // The right column restarts from the footer top so it runs alongside the left one.
            yLinha = topoRodape;
            PosicaoY = yLinha;
            // The total label and value each take half of 490, at X 583 and 828, with 5 padding on
            // the right-aligned text.
            AdicionaCaixaDeTextoXY(new PDFLocation(583, yLinha), new PDFSize(XCol2 / 2, 37f, PDFUnit.Pixels), context.Resources.GetString(Resource.String.label_valor_total_pedido), ARIAL_NORMAL_10, PDFTextAlignment.MiddleRight, borderColor: iTextSharp.text.Color.BLACK, padding: PADDING_5);
            // The c2 format uses the current culture's currency symbol and separators with two
            // decimals.
            AdicionaCaixaDeTextoXY(new PDFLocation(828, yLinha, PDFUnit.Pixels), new PDFSize(XCol2 / 2, 37f, PDFUnit.Pixels), pedidoDeVenda.valorTotal.ToString("c2"), ARIAL_BOLD_10, PDFTextAlignment.MiddleRight, borderColor: iTextSharp.text.Color.BLACK, padding: PADDING_5);

            yLinha += 37;
            PosicaoY = yLinha;
            // Top of the observations block, kept so its border can be drawn once the text height
            // is known.
            float Y_TOP_LEFT_OBS = yLinha;

            AdicionaTextoXY(context.Resources.GetString(Resource.String.imprimir_observacoes), new PDFLocation(XCol1, yLinha), ARIAL_NORMAL_6_75, new PDFSize(XCol2, 15f), padding: PADDING_3);
            yLinha += 15;
            // Adds 35, so the observations box is 208 high in the 478 example (173 + 35) and grows
            // with the simulated conditions height.
            quantidadeDescoberta += 35f;
            // The observation text wraps from the top-left in bold 8 points within the 490 width.
            AdicionaCaixaDeTextoXY(new PDFLocation(XCol1, yLinha), new PDFSize(XCol2, quantidadeDescoberta), pedidoDeVenda.observacao, ARIAL_BOLD_8, PDFTextAlignment.TopLeft, padding: PADDING_3, multiline: true);

            float tamanhoObservacao = quantidadeDescoberta;

            yLinha += tamanhoObservacao;
            PosicaoY = yLinha;
            // A single border covers the caption and the text: its height is the box height plus
            // the 15-high caption.
            AdicionaRetanguloXY(new PDFLocation(XCol1, Y_TOP_LEFT_OBS), new PDFSize(XCol2, tamanhoObservacao + 15), iTextSharp.text.Color.BLACK);

            // A 32-wide vertical label spans the address and municipality rows (74 = 2 × 37);
            // those rows start 32 to the right and fill the remaining 458.
            float larguraRotuloEntrega = 32f;
            // The text is rotated by the vertical angle and centered in the 32 by 74 box.
            AdicionaCaixaDeTextoXY(new PDFLocation(XCol1, yLinha), new PDFSize(larguraRotuloEntrega, 74), context.Resources.GetString(Resource.String.imprimir_end_entrega), new PDFFont(context, PDFFontFamily.Arial, 9.5f, true), PDFTextAlignment.MiddleCenter, foreColor: iTextSharp.text.Color.BLACK, borderColor: iTextSharp.text.Color.BLACK, angle: PDFTextAngle.Vertical);
            AdicionaRotuloValorXY(new PDFLocation(XCol1 + larguraRotuloEntrega, yLinha), XCol2 - larguraRotuloEntrega, context.Resources.GetString(Resource.String.imprimir_end_entrega), pedidoDeVenda.enderecoEntrega);

            yLinha += 37;
            PosicaoY = yLinha;
            // Municipality 358 plus state 100 fill the 458 width beside the vertical label.
            AdicionaRotuloValorXY(new PDFLocation(XCol1 + larguraRotuloEntrega, yLinha), 358f, context.Resources.GetString(Resource.String.label_municipio), pedidoDeVenda.municipioEntrega);
            AdicionaRotuloValorXY(new PDFLocation(XCol1 + larguraRotuloEntrega + 358f, yLinha), 100, context.Resources.GetString(Resource.String.imprimir_uf), pedidoDeVenda.ufEntrega);

            yLinha += 37;
            PosicaoY = yLinha;
            // The emission date has a gray background, and the three boxes of 105 + 285 + 100 fill
            // the 490 width.
            AdicionaRotuloValorXY(new PDFLocation(XCol1, yLinha), 105f, context.Resources.GetString(Resource.String.imprimir_data_emi), pedidoDeVenda.dataEmissao, PDFColor.GAINSBORO);
            AdicionaRotuloValorXY(new PDFLocation(XCol1 + 105f, yLinha), 285, string.Format(context.Resources.GetString(Resource.String.imprimir_loja_emitente), MobileContext.Instance.getNomenclaturaFilial(context.Resources.GetString(Resource.String.nomenclatura_divisao_filial))).ToUpper(), pedidoDeVenda.lojaEmitente);
            AdicionaRotuloValorXY(new PDFLocation(XCol1 + 105f + 285f, yLinha), 100, context.Resources.GetString(Resource.String.imprimir_cod), pedidoDeVenda.codLojaEmitente);

            yLinha += 37;
            PosicaoY = yLinha;

            // Two 245-wide signature boxes, 85 high, with captions at the bottom so the space
            // above is left for signing.
            AdicionaCaixaDeTextoXY(new PDFLocation(XCol1, yLinha), new PDFSize(XCol2 / 2, 85, PDFUnit.Pixels), string.Format(context.Resources.GetString(Resource.String.imprimir_assinaturas_da_loja), MobileContext.Instance.getNomenclaturaFilial(context.Resources.GetString(Resource.String.nomenclatura_divisao_filial))).ToUpper(), ARIAL_NORMAL_6_75, PDFTextAlignment.BottomCenter, borderColor: iTextSharp.text.Color.BLACK, padding: PADDING_3);
            AdicionaCaixaDeTextoXY(new PDFLocation(XCol1 + (XCol2 / 2), yLinha), new PDFSize(XCol2 / 2, 85, PDFUnit.Pixels), context.Resources.GetString(Resource.String.imprimir_assinaturas_do_cliente), ARIAL_NORMAL_6_75, PDFTextAlignment.BottomCenter, borderColor: iTextSharp.text.Color.BLACK, padding: PADDING_3);

            yLinha += 85;
            PosicaoY = yLinha;
            // Full-width note box, 12 high.
            AdicionaCaixaDeTextoXY(new PDFLocation(XCol1, yLinha), new PDFSize(XCol2, 12, PDFUnit.Pixels), context.Resources.GetString(Resource.String.imprimir_depositar_nas), ARIAL_NORMAL_6, PDFTextAlignment.MiddleCenter, borderColor: iTextSharp.text.Color.BLACK);

            yLinha += 12;
            PosicaoY = yLinha;

            // Seller code and name fill the width as 180 + 310; the cursor ends 37 below this row.
            AdicionaRotuloValorXY(new PDFLocation(XCol1, yLinha), 180f, context.Resources.GetString(Resource.String.imprimir_cod_vendedor), pedidoDeVenda.codVendedor);
            AdicionaRotuloValorXY(new PDFLocation(XCol1 + 180f, yLinha), 310f, context.Resources.GetString(Resource.String.imprimir_vendedor), pedidoDeVenda.vendedor);

            yLinha += 37;
            PosicaoY = yLinha;
        }

        /// <summary>
        /// Finaliza o arquivo PDF.
        /// </summary>
        public void EndPDF()
        {
            // Repeats the version and compression settings before closing.
            writer.SetPdfVersion(PdfWriter.PDF_VERSION_1_7);
            writer.CompressionLevel = 9;
            writer.SetFullCompression();
            // The document is closed before the writer and the stream, so its remaining content is
            // written while the stream is still open; GetIntent should only be used after this.
            document.Close();
            writer.Close();
            fileStream.Close();
        }

        /// <summary>
        /// Obtém o intent para visualizaçãod o aruqivo PDF
        /// </summary>
        /// <returns>Retorna o intent para visualização do PDF gerado</returns>
        public Intent GetIntent()
        {
            // Points at the path computed from fileName.
            Java.IO.File file = new Java.IO.File(filePath);

            Android.Net.Uri uri;
            // On KitKat and older a plain file URI is used; newer versions get a content URI from
            // FileProvider.
            if (((int)Build.VERSION.SdkInt) <= ((int)BuildVersionCodes.Kitkat))
            {
                uri = Android.Net.Uri.FromFile(file);
            }
            else
            {
                // The authority is the package name plus .provider, which must match the authority
                // of the app's FileProvider for GetUriForFile to succeed.
                uri = FileProvider.GetUriForFile(global::Android.App.Application.Context, global::Android.App.Application.Context.PackageName + ".provider", file);
            }

            // Opens the file with any app that handles PDF views.
            Intent pdfIntent = new Intent(Intent.ActionView);
            pdfIntent.SetDataAndType(uri, "application/pdf");
            // Grants the viewing app read access to the URI; SetFlags replaces any flags already
            // on the intent.
            pdfIntent.SetFlags(ActivityFlags.GrantReadUriPermission);
            return pdfIntent;
        }

        /// <summary>
        /// Adiciona uma nova página ao PDF
        /// </summary>
        /// <param name="temMaisDados">adiciona o cabeçalho da tabela, se deseja utilizar, por favor, invocar o metodo AdicionaLinhaValoresXY quando desejar imprimir indicando que Y será apartir de 0.</param>
        public void NovaPagina(bool temMaisDados = false)
        {
            // NewPage ends the current page, and the cursor is reset to 0 so later Y values count
            // from the new page's top.
            document.NewPage();
            GuardaPosicaoY(0);
            Pagina++;
            // The fixed notes are drawn after the increment, so they show the new page number.
            CreateFixedElementsOnPage();
            // With temMaisDados the table header is repeated at the top, which moves the cursor to
            // 35.
            if (temMaisDados)
                CreateDataHeader(0);
        }

        /// <summary>
        /// Same bookkeeping as the PosicaoY setter: the previous value is kept before the new one
        /// is stored.
        /// </summary>
        private void GuardaPosicaoY(float Y)
        {
            ultimaPosicaoYAnterior = ultimaPosicaoY;
            ultimaPosicaoY = Y;
        }

        /// <summary>
        /// Y is in pixels; it is converted to points and compared with the content height. Returns
        /// true when a page was added, so the caller can restart its Y.
        /// </summary>
        private bool VerificaNovaPagina(float Y, bool temMaisDados = false)
        {
            // Only a value strictly past PageHeight triggers a break; one that ends exactly at the
            // bottom stays on the page.
            if (DCUtils.px2pt(Y) > PageHeight)
            {
                NovaPagina(temMaisDados);
                return true;
            }
            return false;
        }

        /// <summary>
        /// Converts a top-down Y into PDF space, where Y grows upward, so larger Y values land
        /// lower on the page; the top margin goes through pt2px before it is added.
        /// </summary>
        private float PosicaoRealY(float Y) { return PageHeight + DCUtils.pt2px(margins.Top) - Y; }
        /// <summary>
        /// X only needs the left margin added, since both coordinate systems grow to the right.
        /// </summary>
        private float PosicaoRealX(float X) { return margins.Left + X; }

        /// <summary>
        /// Content width in points: 794 for the enlarged landscape A4.
        /// </summary>
        private float PageWidth { get => pageSize.Width - (margins.Left + margins.Right); }
        /// <summary>
        /// Content height in points: 627 after BeginPDF's 80-point enlargement.
        /// </summary>
        private float PageHeight { get => pageSize.Height - (margins.Top + margins.Bottom); }

        /// <summary>
        /// Cria uma caixa de texto com borderColor, backgroundColor
        /// </summary>
        /// <param name="location">Posição da caixa de texto</param>
        /// <param name="size">Tamanho da caixa de texto</param>
        /// <param name="texto">Texto</param>
        /// <param name="fonte">Fonte do texto</param>
        /// <param name="alinhamento">Alinhamento do texto</param>
        /// <param name="foreColor">Cor do texto</param>
        /// <param name="borderColor">Cor da borda (Á criar)</param>
        /// <param name="backgroundColor">Cor de background (Á criar)</param>
        /// <param name="padding">Padding em pixels da area de texto</param>
        /// <param name="multiline">Indica se o texto é multilinha</param>
        /// <param name="angle">Angulo do texto</param>
        /// <param name="simulate">Simula a renderização</param>
        /// <returns>Alura da caixa</returns>
        public float AdicionaCaixaDeTextoXY(PDFLocation location, PDFSize size, string texto, PDFFont fonte, PDFTextAlignment alinhamento = PDFTextAlignment.TopLeft, iTextSharp.text.Color foreColor = null, iTextSharp.text.Color borderColor = null, iTextSharp.text.Color backgroundColor = null, PDFPadding padding = null, bool multiline = false, PDFTextAngle angle = PDFTextAngle.Horizontal, bool simulate = false)
        {
            // A null padding becomes zero, so the sums below always have values.
            padding = padding ?? new PDFPadding(0, PDFUnit.Pixels);
            // Single-line boxes paint their border and background before the text so the text lies
            // on top; multiline boxes wait for the measured height.
            if (!simulate && !multiline)
            {
                if (borderColor != null || backgroundColor != null)
                    AdicionaRetanguloXY(location, size, borderColor, backgroundColor);
            }

            // The height is the text height plus the vertical padding. For single-line text
            // AdicionaTextoXY returns the given box height, so such boxes report size.Height plus
            // padding.
            float resultado = AdicionaTextoXY(texto, location, fonte, size, alinhamento, foreColor, padding, multiline, angle, simulate) + (padding.Top + padding.Bottom);

            if (!simulate)
            {
                // Multiline boxes get only a border, sized to the measured text height; a
                // background color is not painted for them.
                if (multiline && borderColor != null)
                    AdicionaRetanguloXY(location, new PDFSize(size.Width, resultado, PDFUnit.Points), borderColor);
            }
            // Converts the points result to pixels, the unit CreateFooter works in.
            return DCUtils.pt2px(resultado);
        }

        /// <summary>
        /// Cria um texto nas coordenadas em pixel informada utilizando o alinhamento Top/Left como referencia
        /// </summary>
        /// <param name="texto">Texto que será impresso</param>
        /// <param name="location">Localização do texto</param>
        /// <param name="fonte">Fonte do texto</param>
        /// <param name="size">Tamamanhos da caixa de texto para verificação do multi-linha</param>
        /// <param name="alinhamento">Alinhamento do texto</param>
        /// <param name="foreColor">Cor do texto</param>
        /// <param name="padding">Padding em pixels da area de texto</param>
        /// <param name="multiline">Indica se o texto é multilinha</param>
        /// <param name="angle">Angulo do texto</param>
        /// <param name="simulate">Simula a renderização</param>
        /// <returns>Alura do texto</returns>
        public float AdicionaTextoXY(string texto, PDFLocation location, PDFFont fonte, PDFSize size, PDFTextAlignment alinhamento = PDFTextAlignment.TopLeft, iTextSharp.text.Color foreColor = null, PDFPadding padding = null, bool multiline = false, PDFTextAngle angle = PDFTextAngle.Horizontal, bool simulate = false)
        {
            // A null padding counts as zero.
            padding = padding ?? new PDFPadding(0, PDFUnit.Pixels);

            int ColumnTextAlignment;
            float X, Y;
            // The enum's integer value is passed to ShowTextAligned as the rotation in degrees.
            float fonteAngle = (int)angle;

            // Copies of the size and padding, tagged as points, give the column width and height
            // for multiline text.
            PDFSize originalSize = new PDFSize(size.Width, size.Height, PDFUnit.Points);
            PDFPadding originalPadding = new PDFPadding(padding.Top, padding.Left, padding.Bottom, padding.Right, PDFUnit.Points);

            // Vertical text is centered on the box middle with small fixed offsets of 3 and 5, and
            // the alinhamento argument does not affect it.
            if (angle == PDFTextAngle.Vertical)
            {
                ColumnTextAlignment = 1;
                X = (location.X + size.Width / 2f) + padding.Left + 3f;
                Y = (location.Y + size.Height / 2f) + fonte.Size / 2f - padding.Bottom - 5f;
            }
            else
            {
                // Each case sets the iText alignment code (0 left, 1 center, 2 right) and the
                // anchor. X is the left edge plus padding, the box center, or the right edge minus
                // padding. Y is one font size below the top plus padding, the middle plus half the
                // font size, or the bottom minus padding. For example, MiddleCenter in a 756 by 16
                // box at (192, 10) with a 16-point font gives X 570 and Y 26.
                switch (alinhamento)
                {
                    case PDFTextAlignment.TopLeft:
                        ColumnTextAlignment = 0;
                        X = location.X + padding.Left;
                        Y = location.Y + fonte.Size + padding.Top;
                        break;
                    case PDFTextAlignment.TopCenter:
                        ColumnTextAlignment = 1;
                        X = (location.X + size.Width / 2f);
                        Y = location.Y + fonte.Size + padding.Top;
                        break;
                    case PDFTextAlignment.TopRight:
                        ColumnTextAlignment = 2;
                        X = location.X + size.Width - padding.Right;
                        Y = location.Y + fonte.Size + padding.Top;
                        break;
                    case PDFTextAlignment.MiddleLeft:
                        ColumnTextAlignment = 0;
                        X = location.X + padding.Left;
                        Y = location.Y + (size.Height / 2f) + (fonte.Size / 2f);
                        break;
                    case PDFTextAlignment.MiddleCenter:
                        ColumnTextAlignment = 1;
                        X = (location.X + size.Width / 2f);
                        Y = (location.Y + size.Height / 2f) + (fonte.Size / 2f);
                        break;
                    case PDFTextAlignment.MiddleRight:
                        ColumnTextAlignment = 2;
                        X = location.X + size.Width - padding.Right;
                        Y = location.Y + (size.Height / 2f) + (fonte.Size / 2f);
                        break;
                    case PDFTextAlignment.BottomLeft:
                        ColumnTextAlignment = 0;
                        X = location.X + padding.Left;
                        Y = location.Y + size.Height - padding.Bottom;
                        break;
                    case PDFTextAlignment.BottomCenter:
                        ColumnTextAlignment = 1;
                        X = (location.X + size.Width / 2f);
                        Y = (location.Y + size.Height - padding.Bottom);
                        break;
                    case PDFTextAlignment.BottomRight:
                        ColumnTextAlignment = 2;
                        X = location.X + size.Width - padding.Right;
                        Y = location.Y + size.Height - padding.Bottom;
                        break;
                    default:
                        ColumnTextAlignment = 0;
                        X = location.X + padding.Left;
                        Y = location.Y + fonte.Size + padding.Top;
                        break;
                }
            }

            // The fill color applies to the text drawn next and defaults to black; it is set even
            // when simulating.
            contentByte.SetColorFill(foreColor ?? iTextSharp.text.Color.BLACK);

            // Single-line text is drawn with one ShowTextAligned call, with no wrapping or
            // clipping, and the reported height is just the box height.
            if (!multiline)
            {
                if (!simulate)
                {
                    contentByte.BeginText();
                    contentByte.SetFontAndSize(fonte.ToBaseFont(), fonte.Size);
                    contentByte.ShowTextAligned(ColumnTextAlignment, texto, PosicaoRealX(X), PosicaoRealY(Y), fonteAngle);
                    contentByte.EndText();
                }
                return size.Height;
            }

            // Multiline text is laid out by ColumnText with the font converted to an iText Font.
            Phrase phrase = new Phrase(texto, fonte.ToFont());
            // Line spacing is the font size plus 1.25, which gives 9.25 for an 8-point font.
            float leading = fonte.Size + 1.25f;
            int columnTextAlignment = 4;
            // Removes the font-size offset added by the alignment; for top alignments this puts Y
            // back at the box top plus padding.
            Y -= fonte.Size;
            // The available column is the box less its horizontal and vertical padding.
            float columnWidth = (float)originalSize.Width - ((float)originalPadding.Left + (float)originalPadding.Right);
            float columnHeigth = (float)originalSize.Height - ((float)originalPadding.Top + (float)originalPadding.Bottom);

            // After conversion, columnLowerLeftY is the higher PDF Y, the top of the text, and
            // columnUpperRightY is the bottom of the column.
            float columnLowerLeftX = PosicaoRealX(X);
            float columnLowerLeftY = PosicaoRealY(Y);
            float columnUpperRightX = PosicaoRealX(X + columnWidth);
            float columnUpperRightY = PosicaoRealY(Y + columnHeigth);

            int status = 0;

            // The first pass uses Go(true), which only simulates the layout and writes nothing, to
            // find whether the text fits.
            ColumnText ct = new ColumnText(contentByte);
            ct.AddText(phrase);
            ct.SetSimpleColumn(columnLowerLeftX, columnLowerLeftY, columnUpperRightX, columnUpperRightY, leading, columnTextAlignment);
            status = ct.Go(true);

            int tamanhoTexto = texto?.Length ?? 0;
            // Grows the column downward while text remains. Text longer than 120 characters forces
            // one extra growth even when it fitted, because the length check is cleared after the
            // first pass.
            while (ColumnText.HasMoreText(status) || tamanhoTexto > 120)
            {
                // Each step lowers the bottom by (size + leading) × 1.75; for 8-point Arial that
                // is (8 + 9.25) × 1.75 = 30.1875 points.
                columnUpperRightY -= (fonte.Size + leading) * 1.75f;
                // SetText replaces the content consumed by the previous Go, so the whole phrase is
                // laid out again; the four-argument SetSimpleColumn keeps the leading and
                // alignment set earlier.
                ct.SetText(phrase);
                ct.SetSimpleColumn(columnLowerLeftX, columnLowerLeftY, columnUpperRightX, columnUpperRightY);
                status = ct.Go(true);
                tamanhoTexto = 0;
            }

            // Height actually used, in points: the distance from the text top down to the final
            // bottom.
            float resultado = (columnLowerLeftY - columnUpperRightY);

            columnHeigth = resultado;
            columnUpperRightY = PosicaoRealY(Y + columnHeigth);

            // Real drawing uses a fresh ColumnText over the final column, because the first one
            // already consumed the phrase during the simulation.
            if (!simulate)
            {
                ColumnText ct2 = new ColumnText(contentByte);
                ct2.AddText(phrase);
                ct2.SetSimpleColumn(columnLowerLeftX, columnLowerLeftY, columnUpperRightX, columnUpperRightY, leading, columnTextAlignment);
                status = ct2.Go(false);
            }

            // Returns the column height in points even when simulating, which is how CreateFooter
            // measures the conditions block.
            return resultado;
        }

        /// <summary>
        /// Cria um texto centralizado na posição e tamanho informados.
        /// </summary>
        public float AdicionaTextoCentralizado(string texto, PDFFont fonte, PDFLocation location = null, PDFSize size = null, iTextSharp.text.Color foreColor = null)
        {
            // Without a location the text is placed at half the page width, on the current cursor.
            location = location ?? new PDFLocation(PageWidth / 2f, ultimaPosicaoY, PDFUnit.Points);
            // Without a size the box is the page width by one font size high.
            size = size ?? new PDFSize(PageWidth, fonte.Size, PDFUnit.Points);
            return AdicionaTextoXY(texto, location, fonte, size, PDFTextAlignment.MiddleCenter, foreColor);
        }

        /// <summary>
        /// Cria uma imagem dentro de uma caixa com um padding opcional
        /// </summary>
        /// <param name="imagem">Pode ser nulo neste caso não fará nada</param>
        /// <param name="location">Localização</param>
        /// <param name="size">Tamanho</param>
        /// <param name="padding">Padding opcional</param>
        /// <param name="sizing">Sizing da imagem</param>
        /// <returns></returns>
        public bool AdicionaImagemXY(byte[] imagem, PDFLocation location, PDFSize size, PDFPadding padding, PDFImageSizing sizing = PDFImageSizing.StretchImage)
        {
            // A null image draws nothing and still returns true, as every path of this method
            // does.
            if (imagem == null)
                return true;
            padding = padding ?? new PDFPadding(0, PDFUnit.Pixels);
            // Inner box after removing the padding, with both location and size tagged as points.
            PDFLocation l = new PDFLocation(location.X + padding.Left, location.Y + padding.Top, PDFUnit.Points);
            PDFSize s = new PDFSize(size.Width - (padding.Left + padding.Right), size.Height - (padding.Top + padding.Bottom), PDFUnit.Points);
            Image img = Image.GetInstance(imagem);
            img.BackgroundColor = iTextSharp.text.Color.WHITE;
            switch (sizing)
            {
                case PDFImageSizing.StretchImage:
                    // StretchImage limits each axis to the smaller of the image and the box, so it
                    // never enlarges and may change the aspect ratio when only one axis is
                    // limited.
                    img.ScaleAbsolute(Math.Min(img.Width, s.Width), Math.Min(img.Height, s.Height));
                    // When Width is below the box width, the image is shifted right by half the
                    // difference.
                    if (img.Width < s.Width)
                        l.X += (s.Width - img.Width) / 2f;
                    // PDF images are positioned by their bottom-left corner, so the top-down Y is
                    // first moved down by the scaled height.
                    img.SetAbsolutePosition(PosicaoRealX(l.X), PosicaoRealY(l.Y + img.ScaledHeight));
                    break;
                case PDFImageSizing.Squeeze:
                    // Each ratio is the box over the image, so a larger image is shrunk and a
                    // smaller one enlarged, both by the ratio of its tighter axis.
                    float proporcao = s.Width / img.Width;
                    float proporcaoAltura = s.Height / img.Height;

                    float result;
                    if (img.Width > s.Width || img.Height > s.Height)
                    {
                        result = Math.Min(proporcao, proporcaoAltura);
                    }
                    else
                    {
                        result = Math.Min(proporcao, proporcaoAltura);
                    }


                    // The scale becomes a whole percent, rounded down. Example: a 400 by 200 image
                    // in a 182 by 127 box gives ratios 0.455 and 0.635; the smaller one becomes
                    // 45, so the image is drawn at 180 by 90.
                    result = (float)Math.Floor(result * 100d);

                    img.ScalePercent(result);
                    // These offsets center the scaled image. In the example that is (182 - 180) /
                    // 2 = 1 across and (127 - 90) / 2 = 18.5 down, plus the 90 height because the
                    // position is the bottom-left corner.
                    float centroX = (s.Width / 2) - (img.ScaledWidth / 2);
                    l.X += centroX;

                    float centroY = (s.Height / 2) - (img.ScaledHeight / 2);
                    l.Y += centroY + img.ScaledHeight;
                    img.SetAbsolutePosition(PosicaoRealX(l.X), PosicaoRealY(l.Y));
                    break;
            }
            // The image is added straight to the page content at the absolute position set above.
            contentByte.AddImage(img);
            return true;
        }

        /// <summary>
        /// Adiciona um retangulo no pdf
        /// </summary>
        /// <param name="location">Localização do retangulo.</param>
        /// <param name="size">Tamanho do retangulo.</param>
        /// <param name="borderColor">Cor da borda, null para não mostrar.</param>
        /// <param name="backgroundColor">Cor do fundo, null para não mostrar.</param>
        /// <returns>true caso o retangulo tenha sido inserido</returns>
        public bool AdicionaRetanguloXY(PDFLocation location, PDFSize size, iTextSharp.text.Color borderColor = null, iTextSharp.text.Color backgroundColor = null)
        {
            // SaveState and RestoreState keep the line width and colors set here from leaking into
            // later text fills and strokes.
            contentByte.SaveState();
            // Rectangle takes the bottom-left corner in PDF space, so the top-down Y is moved down
            // by the height.
            contentByte.Rectangle(PosicaoRealX(location.X), PosicaoRealY(location.Y + size.Height), size.Width, size.Height);
            if (borderColor != null)
            {
                // Borders are drawn 0.75 points wide.
                contentByte.SetLineWidth(0.75f);
                contentByte.SetColorStroke(borderColor);
            }
            if (backgroundColor != null)
            {
                contentByte.SetColorFill(backgroundColor);
            }
            // With both colors, fill and stroke happen in one operation; with one color, only that
            // part is painted.
            if (borderColor != null && backgroundColor != null)
                contentByte.FillStroke();
            else
            {
                if (borderColor != null)
                    contentByte.Stroke();
                if (backgroundColor != null)
                    contentByte.Fill();
            }

            contentByte.RestoreState();

            return true;
        }

        /// <summary> 
        /// Adiciona uma caixa com um rotulo e valor no canto superior esquerdo da caixa.
        /// </summary>
        /// <param name="location">Localização da caixa</param>
        /// <param name="largura">Largura da caixa</param>
        /// <param name="rotulo">Rotulo da caixa</param>
        /// <param name="valor">Valor da caixa</param>
        /// <param name="backgroundColor">Cor do fundo, null para não mostrar</param>
        /// <param name="borderColor">Cor da borda, null para Preto padrão</param>
        /// <returns></returns>
        public bool AdicionaRotuloValorXY(PDFLocation location, float largura, string rotulo, string valor, iTextSharp.text.Color backgroundColor = null, iTextSharp.text.Color borderColor = null)
        {
            // Each label-value box is 37 high, 15 for the label and 22 for the value; the header
            // and footer step their rows by this 37.
            const float altRotulo = 15;
            const float altValor = 22;
            // The border defaults to black and is drawn before the texts.
            AdicionaRetanguloXY(location, new PDFSize(largura, altRotulo + altValor, PDFUnit.Pixels), borderColor ?? iTextSharp.text.Color.BLACK, backgroundColor);
            // The label sits top-left in 6.75-point Arial. An empty label or value is skipped, but
            // the box is still drawn.
            if (!String.IsNullOrEmpty(rotulo))
                AdicionaTextoXY(rotulo, location, ARIAL_NORMAL_6_75, new PDFSize(largura, altRotulo, PDFUnit.Pixels), PDFTextAlignment.TopLeft, padding: PADDING_3);
            // The value is drawn in bold 8 points, vertically centered in the 22 below the label.
            if (!String.IsNullOrEmpty(valor))
                AdicionaTextoXY(valor, new PDFLocation(location.X, location.Y + DCUtils.px2pt(altRotulo), PDFUnit.Points), ARIAL_BOLD_8, new PDFSize(largura, altValor, PDFUnit.Pixels), PDFTextAlignment.MiddleLeft, padding: PADDING_3);
            return true;
        }

        /// <summary>
        /// Adiciona uma coluna de cabeçalho nas coordenadas informadas. 
        /// </summary>
        /// <param name="location">Localização da caixa</param>
        /// <param name="size">Tamanho da caixa</param>
        /// <param name="rotulo">Texto a ser impresso, Null para nenhum</param>
        private bool AdicionaCabecalhoColunaXY(PDFLocation location, PDFSize size, string rotulo)
        {
            // Every header cell gets a black border, even without a label.
            AdicionaRetanguloXY(location, size, iTextSharp.text.Color.BLACK);
            if (!string.IsNullOrEmpty(rotulo))
            {
                // The combined code-and-product label is drawn as two centered lines, 4 above and
                // 4 below the cell's middle; any other label is centered on one line.
                if (rotulo.Equals(context.Resources.GetString(Resource.String.imprimir_codigo) + " " + context.Resources.GetString(Resource.String.label_prod)))
                {
                    float Y = location.Y - 4;
                    AdicionaTextoCentralizado(context.Resources.GetString(Resource.String.imprimir_codigo), ARIAL_NORMAL_6_75, new PDFLocation(location.X, Y, PDFUnit.Points), size);
                    Y = location.Y + 4;
                    AdicionaTextoCentralizado(context.Resources.GetString(Resource.String.label_prod), ARIAL_NORMAL_6_75, new PDFLocation(location.X, Y, PDFUnit.Points), size);
                }
                else
                    AdicionaTextoCentralizado(rotulo, ARIAL_NORMAL_6_75, location, size);
            }
            return true;
        }

        /// <summary>
        /// Cria uma coluna com um valor que pode ser quebrado em multiplas linhas nas posições informadas.
        /// </summary>
        /// <param name="location">Localização da caixa</param>
        /// <param name="size">Tamanho da caixa</param>
        /// <param name="valor">Valor da coluna</param>
        /// <param name="alinhamento">Alinhamento do texto dentro da caixa.</param>
        /// <param name="Multiline">Indica se o texto deve ser quebrado em multiplas linhas.</param>
        /// <returns>Retorna a altura adicional em pixels caso a caixa do texto seja maior que a original</returns>
        public float AdicionaValorColunaXY(PDFLocation location, PDFSize size, string valor, PDFTextAlignment alinhamento = PDFTextAlignment.TopLeft, bool Multiline = false)
        {
            // An empty value draws only the border and keeps the given height.
            float rest = 0;
            if (!string.IsNullOrEmpty(valor))
            {
                // The text is drawn in bold 8-point black with 3 padding; in multiline mode the
                // call returns the used height in points.
                rest = AdicionaTextoXY(valor, location, ARIAL_BOLD_8, size, alinhamento, iTextSharp.text.Color.BLACK, PADDING_3, Multiline);
                if (Multiline)
                {
                    // Box height in points, for comparison with the measured text height.
                    float pdfUnitSize = (int)size.Unit == (int)PDFUnit.Pixels ? DCUtils.px2pt(size.Height) : size.Height;

                    //O marcador 170 refere-se ao valor estourado para atingir o limite da caixa, mas é valido na largura de (0.95 da largura)
                    if (rest - 5 > pdfUnitSize && valor.Length < 170)
                    {
                        // When the text overflows the box, the new height depends on the value's
                        // length. Under 170 characters it is the measured height less 5, from 170
                        // to 189 the measured height, and at 190 or more the measured height plus
                        // 10. The size object passed in is changed, so the caller sees the new
                        // height.
                        size.Height = rest - 5;
                    }
                    else if (rest - 5 > pdfUnitSize && valor.Length >= 170 && valor.Length < 190)
                    {
                        size.Height = rest;
                    }
                    //Valores proximos a 190
                    else if (rest - 5 > pdfUnitSize && valor.Length >= 190)
                    {
                        size.Height = rest + 10;
                    }
                }
            }
            AdicionaRetanguloXY(location, size, iTextSharp.text.Color.BLACK);

            // The height is returned in pixels when the size is in pixels, and as stored
            // otherwise; AdicionaLinhaValoresXY uses it for the whole row.
            return (int)size.Unit != (int)PDFUnit.Pixels ? size.Height : DCUtils.pt2px(size.Height);
        }

        /// <summary>
        /// Cria uma linha de itens de pedido de venda separados em colunas para exibição em relatorio.
        /// </summary>
        /// <param name="pedidoDeVenda">Item de pedido de venda que será escrito.</param>
        /// <param name="Y">Posição absoluta em pixels para o inicio da linha.</param>
        /// <param name="height">Tamanho mínimo de cada coluna.</param>
        /// <returns>Retorna a altura adiconal a partir da posição informada caso algum dado ultrapasse a altura original</returns>
        public float AdicionaLinhaValoresXY(PedidoDeVenda pedidoDeVenda, float Y, float height = 20)
        {
            // If the row would pass the bottom of the page, a new page with the table header is
            // started and the row moves to Y 35, just below that header.
            if (VerificaNovaPagina(Y + height, true))
                Y = 35;

            //Fixado a largura da caixa para calcular a altura dinamica da linha
            var alturaConteudoProduto = TextMeter.MeasureTextSize(pedidoDeVenda.produto, 318, 8, "Arial").Height;

            //Aumenta uma margem a altura do conteudo caso seja maior que a mínima padrão de uma caixa e menor que 1 caixa.
            if (alturaConteudoProduto > 30 && alturaConteudoProduto < 40)
            {
                // Product text is measured at width 318 in 8-point Arial. A height over 30 and
                // under 40 gets 10 added (35 becomes 45), 40 or more gets 30 added (50 becomes
                // 80), and 30 or less keeps the given minimum.
                height = alturaConteudoProduto + 10;
            }
            else if (alturaConteudoProduto >= 40)
            {
                height = alturaConteudoProduto + 30;
            }

            // The product column is drawn first because its returned height, possibly grown by
            // wrapping, becomes the height of every other cell in the row. Tall text is anchored
            // top-left and short text is centered vertically.
            height = AdicionaValorColunaXY(new PDFLocation(72, Y, PDFUnit.Pixels), new PDFSize(241, height, PDFUnit.Pixels), pedidoDeVenda.produto, (alturaConteudoProduto > 30 ? PDFTextAlignment.TopLeft : PDFTextAlignment.MiddleLeft), true);
            // The remaining columns are single-line, with the same X positions and widths as
            // CreateDataHeader.
            AdicionaValorColunaXY(new PDFLocation(0, Y, PDFUnit.Pixels), new PDFSize(72, height, PDFUnit.Pixels), pedidoDeVenda.codProduto, PDFTextAlignment.MiddleRight);
            AdicionaValorColunaXY(new PDFLocation(313, Y, PDFUnit.Pixels), new PDFSize(50, height, PDFUnit.Pixels), pedidoDeVenda.embalagem, PDFTextAlignment.MiddleLeft);
            AdicionaValorColunaXY(new PDFLocation(363, Y, PDFUnit.Pixels), new PDFSize(80, height, PDFUnit.Pixels), pedidoDeVenda.cultura, PDFTextAlignment.MiddleLeft);
            AdicionaValorColunaXY(new PDFLocation(443, Y, PDFUnit.Pixels), new PDFSize(90, height, PDFUnit.Pixels), pedidoDeVenda.TipoDeVendaDescricao, PDFTextAlignment.MiddleLeft);
            AdicionaValorColunaXY(new PDFLocation(533, Y, PDFUnit.Pixels), new PDFSize(90, height, PDFUnit.Pixels), pedidoDeVenda.TipoDeOrdemDescricao, PDFTextAlignment.MiddleLeft);
            // A missing delivery date prints an empty cell.
            AdicionaValorColunaXY(new PDFLocation(623, Y, PDFUnit.Pixels), new PDFSize(80, height, PDFUnit.Pixels), pedidoDeVenda.DataPrevisaoEntrega.HasValue ? pedidoDeVenda.DataPrevisaoEntrega.Value.ToShortDateString() : string.Empty, PDFTextAlignment.MiddleLeft);
            AdicionaValorColunaXY(new PDFLocation(703, Y, PDFUnit.Pixels), new PDFSize(60, height, PDFUnit.Pixels), pedidoDeVenda.quantidade.ToNumero(4), PDFTextAlignment.MiddleRight);
            AdicionaValorColunaXY(new PDFLocation(763, Y, PDFUnit.Pixels), new PDFSize(100, height, PDFUnit.Pixels), pedidoDeVenda.percentualTroca.ToNumero(4, true), PDFTextAlignment.MiddleRight);
            // Prices use the currency format with two decimals; quantity and percentage go through
            // ToNumero.
            AdicionaValorColunaXY(new PDFLocation(863, Y, PDFUnit.Pixels), new PDFSize(100, height, PDFUnit.Pixels), pedidoDeVenda.precoUnitario.ToString("c2"), PDFTextAlignment.MiddleRight);
            AdicionaValorColunaXY(new PDFLocation(963, Y, PDFUnit.Pixels), new PDFSize(110, height, PDFUnit.Pixels), pedidoDeVenda.precoTotal.ToString("c2"), PDFTextAlignment.MiddleRight);
            // Returns the Y for the next row. Apart from a page break, PosicaoY is not changed
            // here, so the caller must carry this value forward.
            Y += height;
            return Y;
        }
    }
}
