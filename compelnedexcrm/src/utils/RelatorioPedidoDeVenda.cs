/*
 * Builds a landscape A4 sales order report as a PDF file on the device and produces an Android
 * intent that opens it. BeginPDF must run first, since it creates the file stream, iText document,
 * writer and the direct content layer that every drawing helper writes to; EndPDF closes them and
 * GetIntent points a viewer at the finished file. Layout positions count downward from the
 * top-left of the area inside the margins, and PosicaoRealX/PosicaoRealY flip them into the
 * bottom-up PDF space. A shared vertical cursor (PosicaoY) tells each block where to start. Page
 * breaks redraw the page number texts and, on request, the item column header.
 */
using Android.App;
using Android.Content;
using Android.Net;
using Android.OS;
using Android.Support.V4.Content;
using com.pelnedex.crm.arquitetura.cm.geral;
using com.pelnedex.crm.arquitetura.repository.configuracao;
using com.pelnedex.crm.arquitetura.repository.pedido;
using com.pelnedex.crm.domain.configuracao;
using com.pelnedex.crm.domain.pedido;
using com.pelnedex.crm.utils;
using iTextSharp.text;
using iTextSharp.text.pdf;
using System;
using static System.DCExtension;
using System.Data;
using System.IO;
using System.Linq;
using System.Text;
using Xamarin.Essentials;

namespace com.pelnedex.crm.utils
{
    /// <summary>
    /// Holds one PDF being written: the stream, document, writer, page number and vertical cursor
    /// all live on the instance, so one instance produces one file.
    /// </summary>
    public class RelatorioPedidoDeVenda
    {
        #region Atributos

        /// <summary>
        /// Backing field for fileName; setting fileName also derives filePath.
        /// </summary>
        string _fileName;
        /// <summary>
        /// Vertical layout cursor measured from the top of the content area; the PosicaoY setter
        /// and GuardaPosicaoY move the current value into ultimaPosicaoYAnterior before replacing
        /// it.
        /// </summary>
        float ultimaPosicaoYAnterior, ultimaPosicaoY;
        /// <summary>
        /// Opened in BeginPDF with FileMode.Create and closed last in EndPDF.
        /// </summary>
        FileStream fileStream;
        Document document;
        PdfWriter writer;
        /// <summary>
        /// Direct content layer of the writer that the drawing helpers write to; it stays null
        /// until BeginPDF runs.
        /// </summary>
        PdfContentByte contentByte;
        /// <summary>
        /// Starts as rotated A4 in the constructor; PageWidth and PageHeight subtract the margins
        /// from it.
        /// </summary>
        Rectangle pageSize;
        PDFMargin margins;

        /// <summary>
        /// Fonts built once in the constructor from the Android context and reused by the draw
        /// calls; the number in each name is the size passed to PDFFont.
        /// </summary>
        PDFFont COURIER_BOLD_15_75, ARIAL_NORMAL_6, ARIAL_BOLD_6_75, ARIAL_BOLD_7_25, ARIAL_NORMAL_6_75, ARIAL_BOLD_8, ARIAL_BOLD_10, ARIAL_NORMAL_10, ARIAL_BOLD_13, ARIAL_NORMAL_13, ARIAL_BOLD_16, ARIAL_NORMAL_16;

        
        #endregion

        #region Propriedades

        private Context context { get; set; }
        /// <summary>
        /// Setting the name creates the CRM_Arquivos folder under the app data directory when it is
        /// missing and stores the combined full path in filePath. The setter is private and only
        /// the constructor uses it, so filePath is fixed per instance.
        /// </summary>
        public string fileName { get { return _fileName; } private set { _fileName = value; var diretorio = new Java.IO.File(System.IO.Path.Combine(FileSystem.AppDataDirectory, "CRM_Arquivos")); if (!diretorio.Exists()) { diretorio.Mkdirs(); } filePath = System.IO.Path.Combine(diretorio.AbsolutePath, _fileName); } }
        public string filePath { get; private set; }
        /// <summary>
        /// Page counter: set to 1 by BeginPDF, raised by NovaPagina, printed by
        /// CreateFixedElementsOnPage.
        /// </summary>
        public int Pagina { get; private set; }
        /// <summary>
        /// Reading returns the current cursor; writing first saves the old value as the previous
        /// one. The footer code writes it after each block so later sections start below what was
        /// drawn.
        /// </summary>
        public float PosicaoY { get { return ultimaPosicaoY; } set { ultimaPosicaoYAnterior = ultimaPosicaoY; ultimaPosicaoY = value; } }

        #endregion

        #region Propriedades automáticas

        /// <summary>
        /// Repository fields read by CreateFooter for the report settings and the order due dates.
        /// </summary>
        ConfiguracaoRepository configuracaoDAO = ConfiguracaoRepository.Instance;
        PedidoRepository pedidoDAO = PedidoRepository.Instance;

        /// <summary>
        /// Shared paddings: 3 for label/value and column text, 5 for the logo and several footer
        /// boxes.
        /// </summary>
        PDFPadding PADDING_3 = new PDFPadding(3, PDFUnit.Pixels);
        PDFPadding PADDING_5 = new PDFPadding(5, PDFUnit.Pixels);

        #endregion

        /// <summary>
        /// Only prepares the path, page size, margins and fonts; nothing is written until BeginPDF.
        /// </summary>
        public RelatorioPedidoDeVenda(Context context, string fileName)
        {
            this.fileName = fileName;

            // Rotating A4 gives a landscape page.
            pageSize = iTextSharp.text.PageSize.A4.Rotate();
            // A single value is given for the margins; PageWidth, PageHeight, PosicaoRealX and
            // PosicaoRealY read their sides.
            margins = new PDFMargin(24, PDFUnit.Points);

            this.context = context;

            #region Cria fonts

            COURIER_BOLD_15_75 = new PDFFont(context, PDFFontFamily.Courier, 15.75f, true);

            ARIAL_NORMAL_6 = new PDFFont(context, PDFFontFamily.Arial, 6, false);
            ARIAL_BOLD_6_75 = new PDFFont(context, PDFFontFamily.Arial, 6.75f, true);
            ARIAL_NORMAL_6_75 = new PDFFont(context, PDFFontFamily.Arial, 6.75f, false);
            ARIAL_BOLD_7_25 = new PDFFont(context, PDFFontFamily.Arial, 7.25f, false);
            ARIAL_BOLD_8 = new PDFFont(context, PDFFontFamily.Arial, 8, true);

            ARIAL_BOLD_10 = new PDFFont(context, PDFFontFamily.Arial, 10, true);
            ARIAL_NORMAL_10 = new PDFFont(context, PDFFontFamily.Arial, 10, false);
            ARIAL_BOLD_13 = new PDFFont(context, PDFFontFamily.Arial, 13, true);
            ARIAL_NORMAL_13 = new PDFFont(context, PDFFontFamily.Arial, 13, false);
            ARIAL_BOLD_16 = new PDFFont(context, PDFFontFamily.Arial, 16, true);
            ARIAL_NORMAL_16 = new PDFFont(context, PDFFontFamily.Arial, 16, false);

            #endregion
        }

        #region Métodos principais

        /// <summary>
        /// Creates or overwrites the file at filePath, opens the document with the landscape size
        /// and margins, and draws the fixed texts of page 1.
        /// </summary>
        public void BeginPDF()
        {
            fileStream = new FileStream(filePath ?? string.Empty, FileMode.Create);

            // Rebuilds the size as a plain Rectangle from the rotated width and height before
            // handing it to Document.
            pageSize = new Rectangle(pageSize.Width, pageSize.Height);

            document = new Document(pageSize, margins.Left, margins.Right, margins.Top, margins.Bottom);
            // The writer binds the document to the stream and has to exist before document.Open.
            writer = PdfWriter.GetInstance(document, fileStream);

            document.AddAuthor(MobileContext.Instance.getEmpresaNome());
            document.AddCreator("Pelnedex Software - Clover CRM");

            // DirectContent is taken after Open so the helpers draw on the open first page.
            document.Open();
            contentByte = writer.DirectContent;
            Pagina = 1;
            CreateFixedElementsOnPage();
        }

        /// <summary>
        /// Draws the rights notice on the left and the page number on the right, both 26 pixels
        /// (through DCUtils.px2pt) below PageHeight, placing them in the bottom margin instead of
        /// the content area. BeginPDF calls it for page 1 and NovaPagina for each later page.
        /// </summary>
        private void CreateFixedElementsOnPage()
        {
            AdicionaTextoXY(context.Resources.GetString(Resource.String.todos_os_direitos_reservados), new PDFLocation(0, this.PageHeight + DCUtils.px2pt(26), PDFUnit.Points), new PDFFont(context, PDFFontFamily.Arial, 4, false), new PDFSize(100, 8, PDFUnit.Pixels), PDFTextAlignment.MiddleLeft, null, new PDFPadding(0, 2, 0, 2, PDFUnit.Pixels), false, PDFTextAngle.Horizontal);
            AdicionaTextoXY(string.Format(context.Resources.GetString(Resource.String.pagina_de), Pagina), new PDFLocation(this.PageWidth - DCUtils.px2pt(100), this.PageHeight + DCUtils.px2pt(26), PDFUnit.Points), new PDFFont(context, PDFFontFamily.Arial, 4, false), new PDFSize(100, 8, PDFUnit.Pixels), PDFTextAlignment.MiddleRight, null, new PDFPadding(0, 2, 0, 2, PDFUnit.Pixels), false, PDFTextAngle.Horizontal);
        }

        /// <summary>
        /// Draws the top block: a 192x137 logo box, a title band and an order number box to its
        /// right, then two rows of 37-high label/value blocks. The steps 63 + 37 + 37 = 137 end at
        /// the logo box bottom, where the item column header starts. It adds to PosicaoY, so it
        /// expects the cursor at 0 as left by a fresh instance.
        /// </summary>
        public void CreateReportHeader(string titulo, string subtitulo, PedidoDeVenda pedidoDeVenda)
        {
            // Absolute value of the order id, e.g. -15 prints as 15.
            var numeroPedido = Math.Abs(pedidoDeVenda.IDPedido).ToString();

            AdicionaRetanguloXY(new PDFLocation(0, 0, PDFUnit.Pixels), new PDFSize(192, 137, PDFUnit.Pixels), Color.BLACK, null);

            var logomarcaConfig = ConfiguracaoRepository.Instance.GetLogo("PARAM_LOGOMARCA_RELATORIO", MobileContext.Instance.getIdGrupoEmpresarial());
            // The logo is drawn only when the setting lookup returns exactly one entry; otherwise
            // the box stays empty.
            if (logomarcaConfig != null && logomarcaConfig.Count == 1)
            {
                AdicionaImagemXY(logomarcaConfig[0].logo, new PDFLocation(0, 0, PDFUnit.Pixels), new PDFSize(192, 137, PDFUnit.Pixels), PADDING_5, PDFImageSizing.Squeeze);
            }

            // Title band of 756; with the 192 logo box and the 125 number box the header spans
            // 1073, the same total width as the item columns and the footer.
            AdicionaRetanguloXY(new PDFLocation(192, 0, PDFUnit.Pixels), new PDFSize(756, 63, PDFUnit.Pixels), Color.BLACK, null);
            AdicionaTextoCentralizado(titulo, ARIAL_NORMAL_16, new PDFLocation(192, 10, PDFUnit.Pixels), new PDFSize(756, 16, PDFUnit.Pixels));
            if (!string.IsNullOrEmpty(subtitulo)) AdicionaTextoCentralizado(subtitulo, ARIAL_NORMAL_13, new PDFLocation(192, 29, PDFUnit.Pixels), new PDFSize(756, 13, PDFUnit.Pixels));

            // Red Courier number centered in a black-bordered box.
            AdicionaCaixaDeTextoXY(new PDFLocation(948, 0, PDFUnit.Pixels), new PDFSize(125, 63, PDFUnit.Pixels), numeroPedido, COURIER_BOLD_15_75, PDFTextAlignment.MiddleCenter, Color.RED, Color.BLACK, null, null, false, PDFTextAngle.Horizontal, false);

            PosicaoY += 63f;

            // Block widths in each row add up to 881 (72 + 564 + 245 and 142 + 739), filling from
            // x 192 to 1073.
            AdicionaRotuloValorXY(new PDFLocation(192, PosicaoY, PDFUnit.Pixels), 72, context.Resources.GetString(Resource.String.matricula_1), pedidoDeVenda.numeroMatricula_Cliente);
            AdicionaRotuloValorXY(new PDFLocation(264, PosicaoY, PDFUnit.Pixels), 564, string.Format(context.Resources.GetString(Resource.String.produtor), MobileContext.Instance.getNomenclaturaProdutor(context.Resources.GetString(Resource.String.cliente))).ToUpper(), pedidoDeVenda.cliente);
            AdicionaRotuloValorXY(new PDFLocation(828, PosicaoY, PDFUnit.Pixels), 245, context.Resources.GetString(Resource.String.vencimento), pedidoDeVenda.dataVencimento);

            PosicaoY += 37f;

            AdicionaRotuloValorXY(new PDFLocation(192, PosicaoY, PDFUnit.Pixels), 142, context.Resources.GetString(Resource.String.numero_local), pedidoDeVenda.numeroLocalFaturamento);
            AdicionaRotuloValorXY(new PDFLocation(334, PosicaoY, PDFUnit.Pixels), 739, context.Resources.GetString(Resource.String.local), pedidoDeVenda.descricaoLocalFaturamento);

            PosicaoY += 37f;

            CreateDataHeader(PosicaoY);
        }

        /// <summary>
        /// Draws the seven item column headings at Y and advances PosicaoY by Height. The widths
        /// 72, 403, 58, 235, 60, 122.5 and 122.5 add up to 1073, and each X is the sum of the
        /// widths before it; AdicionaLinhaValoresXY uses the same X and width values, so both must
        /// change together. NovaPagina calls it with the default Y 0, which leaves the cursor at 35
        /// on the new page.
        /// </summary>
        public void CreateDataHeader(float Y = 0f, float Height = 35f)
        {
            AdicionaCabecalhoColunaXY(new PDFLocation(0, Y, PDFUnit.Pixels), new PDFSize(72, Height, PDFUnit.Pixels), context.Resources.GetString(Resource.String.cod) + " " + context.Resources.GetString(Resource.String.produto));
            AdicionaCabecalhoColunaXY(new PDFLocation(72, Y, PDFUnit.Pixels), new PDFSize(403, Height, PDFUnit.Pixels), context.Resources.GetString(Resource.String.d_produto));
            AdicionaCabecalhoColunaXY(new PDFLocation(475, Y, PDFUnit.Pixels), new PDFSize(58, Height, PDFUnit.Pixels), context.Resources.GetString(Resource.String.embalagem));
            AdicionaCabecalhoColunaXY(new PDFLocation(533, Y, PDFUnit.Pixels), new PDFSize(235, Height, PDFUnit.Pixels), context.Resources.GetString(Resource.String.cultura));
            AdicionaCabecalhoColunaXY(new PDFLocation(768, Y, PDFUnit.Pixels), new PDFSize(60, Height, PDFUnit.Pixels), context.Resources.GetString(Resource.String.qtd));
            AdicionaCabecalhoColunaXY(new PDFLocation(828, Y, PDFUnit.Pixels), new PDFSize(122.5f, Height, PDFUnit.Pixels), context.Resources.GetString(Resource.String.v_unitario));
            AdicionaCabecalhoColunaXY(new PDFLocation(950.5f, Y, PDFUnit.Pixels), new PDFSize(122.5f, Height, PDFUnit.Pixels), context.Resources.GetString(Resource.String.v_total));
            //Pula Linha
            PosicaoY += Height;
        }

        /// <summary>
        /// Draws a two-column footer: the left column (583 wide) has the payment terms, the general
        /// sale conditions text and the customer signature; the right column (490 wide) has the
        /// total, delivery place, issuing branch, signature boxes and seller. The footer is
        /// anchored to the bottom of the content area, so the given topoRodape only decides whether
        /// a page break is needed. Optional due dates and order notes follow, each switched on by a
        /// setting.
        /// </summary>
        public void CreateFooter(float topoRodape, string condicoesGeraisDeVenda, bool exibirAssinatura, byte[] assinatura, PedidoDeVenda pedidoDeVenda)
        {
            #region Registros fixos (Topo do rodapé)
            // TEXT_WIDTH_1 is used as a height: the minimum height of the conditions text box.
            float WIDTH_1 = 583, WIDTH_2 = 490, COLUMN_WIDTH_1 = 130, TEXT_WIDTH_1 = 186;

            // Dry run that measures the conditions text at width 583 without drawing anything.
            float fieldHeight = AdicionaCaixaDeTextoXY(new PDFLocation(0, 0), new PDFSize(WIDTH_1, TEXT_WIDTH_1), condicoesGeraisDeVenda,
                                        ARIAL_NORMAL_6_75, PDFTextAlignment.TopLeft, null, Color.BLACK, null, new PDFPadding(5, 5, 0, 5, PDFUnit.Pixels), true, simulate: true);
            // Footer height is 130 plus the measured height, with 186 as the floor; e.g. a text
            // measured at 150 gives 130 + 186 = 316.
            fieldHeight = Math.Max(fieldHeight, TEXT_WIDTH_1);

            var alturaRodape = COLUMN_WIDTH_1 + fieldHeight;
            // Starts a new page, without the column header, when the footer would end past the
            // content area.
            VerificaNovaPagina(topoRodape + alturaRodape);
            // Recomputes the top so the footer ends at the bottom of the content area of the
            // current page.
            topoRodape = DCUtils.pt2px(PageHeight) - alturaRodape;

            var posY = topoRodape;
            PosicaoY = posY;
            AdicionaRotuloValorXY(new PDFLocation(0, posY), 192f, context.Resources.GetString(Resource.String.cod_cond_pagamento), pedidoDeVenda.codCondicaoDePagamento); // codCondPagamento
            AdicionaRotuloValorXY(new PDFLocation(192, posY), 391, context.Resources.GetString(Resource.String.cond_pagamento), pedidoDeVenda.condicaoDePagamento); // condPagamento
            posY += 37f;

            PosicaoY = posY;
            // Gray title bar above the conditions text.
            AdicionaCaixaDeTextoXY(new PDFLocation(0, posY), new PDFSize(WIDTH_1, 15), context.Resources.GetString(Resource.String.condicoes_gerais_de_venda),
                                    ARIAL_BOLD_6_75, PDFTextAlignment.MiddleCenter, null, Color.BLACK, PDFColor.GAINSBORO, null, false);
            posY += 15;
            PosicaoY = posY;

            float posYCampoInicial = posY;
            // The drawn box gets 35 more than the floor used in the measurement, so at least 221.
            TEXT_WIDTH_1 += 35; //extra height
            // Drawn as multiline with no border, so AdicionaCaixaDeTextoXY draws no rectangle of
            // its own; the frame is added below once the final height is known.
            fieldHeight = AdicionaCaixaDeTextoXY(new PDFLocation(0, posY), new PDFSize(WIDTH_1, TEXT_WIDTH_1), condicoesGeraisDeVenda,
                                        ARIAL_NORMAL_6_75, PDFTextAlignment.TopLeft, null, null, null, new PDFPadding(5, 5, 0, 5, PDFUnit.Pixels), true);
            fieldHeight = Math.Max(fieldHeight, TEXT_WIDTH_1);

            posY += fieldHeight;
            PosicaoY = posY;
            // Frame around the conditions area, 9 taller than the text so it reaches the bottom of
            // the caption that starts at posY - 3 and is 12 high.
            AdicionaRetanguloXY(new PDFLocation(0, posYCampoInicial), new PDFSize(WIDTH_1, fieldHeight + 9), Color.BLACK, null);

            if (exibirAssinatura == true)
            {
                // The signature image fills the last 50 of the conditions area, just above the
                // caption; AdicionaImagemXY draws nothing when assinatura is null.
                AdicionaImagemXY(assinatura, new PDFLocation(0, posY - 50), new PDFSize(WIDTH_1, 50), null, PDFImageSizing.Squeeze);
            }

            PosicaoY = posY;
            // Caption starts 3 above posY so it ends at posY + 9, the frame's bottom edge.
            AdicionaCaixaDeTextoXY(new PDFLocation(0, posY - 3), new PDFSize(WIDTH_1, 12), string.Format(context.Resources.GetString(Resource.String.assinatura_produtor), MobileContext.Instance.getNomenclaturaProdutor(context.Resources.GetString(Resource.String.cliente))).ToUpper(),
                                    ARIAL_NORMAL_6, PDFTextAlignment.MiddleCenter, null, Color.BLACK, PDFColor.GAINSBORO, null, false);
            posY += 12;
            PosicaoY = posY;

            // Right column restarts at the footer top, beside the left column.
            posY = topoRodape;
            PosicaoY = posY;
            AdicionaCaixaDeTextoXY(new PDFLocation(WIDTH_1, posY), new PDFSize(WIDTH_2 / 2, 37), context.Resources.GetString(Resource.String.total_a_pagar),
                                    ARIAL_NORMAL_10, PDFTextAlignment.MiddleRight, null, Color.BLACK, null, PADDING_5, false);

            // The value box starts at 828, which is 583 + 245, directly after the label box.
            AdicionaCaixaDeTextoXY(new PDFLocation(828, posY), new PDFSize(WIDTH_2 / 2, 37), pedidoDeVenda.valorTotal.ToString("c2"),
                                    ARIAL_BOLD_10, PDFTextAlignment.MiddleRight, null, Color.BLACK, null, PADDING_5, false);
            posY += 37;
            PosicaoY = posY;

            // A 32-wide cell with a rotated label spanning both delivery rows (74 = 2 × 37).
            float ENTREGA_Field_Column1_Width = 32f;
            AdicionaCaixaDeTextoXY(new PDFLocation(WIDTH_1, posY), new PDFSize(ENTREGA_Field_Column1_Width, 74), context.Resources.GetString(Resource.String.no_local),
                                    new PDFFont(context, PDFFontFamily.Arial, 9.5f, true), PDFTextAlignment.MiddleCenter, null, Color.BLACK, null, null, false, PDFTextAngle.Vertical);
            // The address block takes the rest of the 490 column, 458, matching the 358 + 100 of
            // the row below.
            AdicionaRotuloValorXY(new PDFLocation(WIDTH_1 + ENTREGA_Field_Column1_Width, posY), WIDTH_2 - ENTREGA_Field_Column1_Width,
                                    context.Resources.GetString(Resource.String.no_local), pedidoDeVenda.enderecoEntrega);
            posY += 37;
            PosicaoY = posY;
            AdicionaRotuloValorXY(new PDFLocation(WIDTH_1 + ENTREGA_Field_Column1_Width, posY), 358, context.Resources.GetString(Resource.String.municipio), pedidoDeVenda.municipioEntrega);
            AdicionaRotuloValorXY(new PDFLocation(WIDTH_1 + ENTREGA_Field_Column1_Width + 358, posY), 100, context.Resources.GetString(Resource.String.uf), pedidoDeVenda.ufEntrega);
            posY += 37;
            PosicaoY = posY;

            // Widths 105 + 285 + 100 fill the 490 column.
            AdicionaRotuloValorXY(new PDFLocation(WIDTH_1, posY), 105f, context.Resources.GetString(Resource.String.data_emissao), pedidoDeVenda.dataEmissao, PDFColor.GAINSBORO);
            AdicionaRotuloValorXY(new PDFLocation(WIDTH_1 + 105f, posY), 285, string.Format(context.Resources.GetString(Resource.String.filial), MobileContext.Instance.getNomenclaturaFilial(context.Resources.GetString(Resource.String.empresa))).ToUpper(), pedidoDeVenda.lojaEmitente);
            AdicionaRotuloValorXY(new PDFLocation(WIDTH_1 + 105f + 285, posY), 100, context.Resources.GetString(Resource.String.cod_filial), pedidoDeVenda.codLojaEmitente);

            posY += 37;
            PosicaoY = posY;

            // Two 245-wide, 85-high signature boxes with their captions at the bottom.
            AdicionaCaixaDeTextoXY(new PDFLocation(WIDTH_1, posY), new PDFSize(WIDTH_2 / 2, 85), string.Format(context.Resources.GetString(Resource.String.assinatura_filial), MobileContext.Instance.getNomenclaturaFilial(context.Resources.GetString(Resource.String.empresa))).ToUpper(),
                                    ARIAL_NORMAL_6_75, PDFTextAlignment.BottomCenter, null, Color.BLACK, null, PADDING_3, false);
            AdicionaCaixaDeTextoXY(new PDFLocation(WIDTH_1 + (WIDTH_2 / 2), posY), new PDFSize(WIDTH_2 / 2, 85), context.Resources.GetString(Resource.String.assinatura_cliente),
                                    ARIAL_NORMAL_6_75, PDFTextAlignment.BottomCenter, null, Color.BLACK, null, PADDING_3, false);
            posY += 85;
            PosicaoY = posY;

            AdicionaCaixaDeTextoXY(new PDFLocation(WIDTH_1, posY), new PDFSize(WIDTH_2, 12), context.Resources.GetString(Resource.String.ASSINATURA),
                                    ARIAL_NORMAL_6, PDFTextAlignment.MiddleCenter, null, Color.BLACK, null, null, false);
            posY += 12;
            PosicaoY = posY;

            // Seller row closes the right column, which spans 37 × 5 + 85 + 12 = 282 from
            // topoRodape.
            AdicionaRotuloValorXY(new PDFLocation(WIDTH_1, posY), 180, context.Resources.GetString(Resource.String.codigo_do_vendedor), pedidoDeVenda.codVendedor);
            AdicionaRotuloValorXY(new PDFLocation(WIDTH_1 + 180, posY), 310, context.Resources.GetString(Resource.String.vendedor), pedidoDeVenda.vendedor);
            posY += 37;
            PosicaoY = posY;
            #endregion

            #region Configurações Extras
            var configExibirVencimentos = configuracaoDAO.GetConfiguracao(ConfiguracaoRelatorioPedidoDeVenda.CHAVE_EXIBIRVENCIMENTOS);
            var configExibirObservacoes = configuracaoDAO.GetConfiguracao(ConfiguracaoRelatorioPedidoDeVenda.CHAVE_EXIBIROBSERVACOES);

            // The setting is read as a decimal and is on only when it equals 1; a null value reads
            // as 0, so off.
            bool exibirVencimentos = 1 == Convert.ToDecimal(configExibirVencimentos.valor?.ToString() ?? "0");
            bool exibirObservacoes = 1 == Convert.ToDecimal(configExibirObservacoes.valor?.ToString() ?? "0");
            // Full content width in layout units, the same 1073 as the header and footer.
            var width = 1073;

            // Due dates always go on a new page; notes alone get one only when the cursor is past
            // 695. NovaPagina(true) also draws the item column header at the top of that page.
            if (exibirVencimentos || (exibirObservacoes && this.PosicaoY > 695))
            {
                NovaPagina(true);
            }

            if (exibirVencimentos)
            {
                // Loads the due dates of this order by its id.
                var vencimentos = pedidoDAO.GetVencimentosPedido_Report(Convert.ToInt32(pedidoDeVenda.IDPedido));

                // Leaves 30 below the current cursor before the section title.
                PosicaoY += 30;

                AdicionaCaixaDeTextoXY(new PDFLocation(0, PosicaoY), new PDFSize(width, 30), "VENCIMENTOS",
                                    ARIAL_BOLD_13, PDFTextAlignment.MiddleLeft, null, Color.BLACK, null, PADDING_5, false);
                PosicaoY += 30;

                var posX = 0;
                // Columns take 40%, 40% and 20% of 1073: Convert.ToInt32 rounds 429.2 to 429 and
                // 214.6 to 215, so 429 + 429 + 215 = 1073.
                AdicionaCaixaDeTextoXY(new PDFLocation(posX, PosicaoY), new PDFSize(Convert.ToInt32(width * 0.4), 20), "PRAZO",
                                    ARIAL_BOLD_10, PDFTextAlignment.MiddleLeft, null, Color.BLACK, null, PADDING_5, false);
                posX += Convert.ToInt32(width * 0.4);
                AdicionaCaixaDeTextoXY(new PDFLocation(posX, PosicaoY), new PDFSize(Convert.ToInt32(width * 0.4), 20), "DATA",
                                    ARIAL_BOLD_10, PDFTextAlignment.MiddleLeft, null, Color.BLACK, null, PADDING_5, false);
                posX += Convert.ToInt32(width * 0.4);
                AdicionaCaixaDeTextoXY(new PDFLocation(posX, PosicaoY), new PDFSize(Convert.ToInt32(width * 0.2), 20), "VALOR",
                                    ARIAL_BOLD_10, PDFTextAlignment.MiddleRight, null, Color.BLACK, null, PADDING_5, false);

                // Each due date gets a 20-high row under the previous one; the ?. operators turn a
                // missing prazo, date or value into a null text instead of throwing.
                foreach (var vencimento in vencimentos)
                {
                    posX = 0;
                    PosicaoY += 20;

                    AdicionaCaixaDeTextoXY(new PDFLocation(posX, PosicaoY), new PDFSize(Convert.ToInt32(width * 0.4), 20), vencimento.prazo?.ToString(),
                                        ARIAL_NORMAL_10, PDFTextAlignment.MiddleLeft, null, Color.BLACK, null, PADDING_5, false);
                    posX += Convert.ToInt32(width * 0.4);

                    // Dates are formatted day/month/year and values as currency with two decimals.
                    AdicionaCaixaDeTextoXY(new PDFLocation(posX, PosicaoY), new PDFSize(Convert.ToInt32(width * 0.4), 20), vencimento.dataVencimento?.ToString("dd/MM/yyyy"),
                                        ARIAL_NORMAL_10, PDFTextAlignment.MiddleLeft, null, Color.BLACK, null, PADDING_5, false);

                    posX += Convert.ToInt32(width * 0.4);
                    AdicionaCaixaDeTextoXY(new PDFLocation(posX, PosicaoY), new PDFSize(Convert.ToInt32(width * 0.2), 20), vencimento.valorTotal?.ToString("c2"),
                                        ARIAL_NORMAL_10, PDFTextAlignment.MiddleRight, null, Color.BLACK, null, PADDING_5, false);
                }
            }

            if (exibirObservacoes)
            {
                // Leaves 50 above the notes title.
                PosicaoY += 50;
                
                AdicionaCaixaDeTextoXY(new PDFLocation(0, PosicaoY), new PDFSize(width, 30), "OBSERVAÇÃO DO PEDIDO",
                                    ARIAL_BOLD_13, PDFTextAlignment.MiddleCenter, null, Color.BLACK, null, PADDING_5, false);
                PosicaoY += 30;
                
                // Multiline box: 30 is the starting height, and the border is drawn around the
                // height the text actually needs, which is never less.
                AdicionaCaixaDeTextoXY(new PDFLocation(0, PosicaoY), new PDFSize(width, 30), pedidoDeVenda.observacao, 
                                    ARIAL_BOLD_10, PDFTextAlignment.MiddleLeft, null, Color.BLACK, null, PADDING_5, true);
            }
            #endregion
        }

        /// <summary>
        /// Closes the document first so iText finishes the PDF, then the writer and the stream; no
        /// drawing is possible afterwards.
        /// </summary>
        public void EndPDF()
        {
            document.Close();
            writer.Close();
            fileStream.Close();
        }

        /// <summary>
        /// Builds a view intent for the PDF at filePath. API 19 (Android 4.4) and older get a file
        /// URI; newer versions get a content URI from FileProvider with the package name plus
        /// .provider as authority, which has to match a provider the app declares.
        /// </summary>
        public Intent GetIntent()
        {
            var file = new Java.IO.File(filePath);

            Android.Net.Uri uri;
            if ((int)Android.OS.Build.VERSION.SdkInt <= 19)
            {
                uri = Android.Net.Uri.FromFile(file);
            }
            else
            {
                uri = FileProvider.GetUriForFile(Application.Context, Application.Context.PackageName + ".provider", file);
            }

            Intent intentGoogleCloud = new Intent(Intent.ActionView);
            intentGoogleCloud.SetDataAndType(uri, "application/pdf");
            // SetFlags replaces earlier flags with just the read grant, which lets the receiving
            // viewer open the content URI.
            intentGoogleCloud.SetFlags(ActivityFlags.GrantReadUriPermission);
            return intentGoogleCloud;
        }

        /// <summary>
        /// Ends the current page, resets the cursor to 0, counts the page and redraws the fixed
        /// texts; with temMaisDados the item column header is drawn too, leaving the cursor at 35.
        /// </summary>
        public void NovaPagina(bool temMaisDados = false)
        {
            document.NewPage();
            GuardaPosicaoY(0);
            Pagina++;
            CreateFixedElementsOnPage();

            if (temMaisDados == true)
            {
                this.CreateDataHeader();
            }
        }
        #endregion

        #region Métodos Utilitários

        /// <summary>
        /// Same effect as assigning PosicaoY.
        /// </summary>
        private void GuardaPosicaoY(float Y)
        {
            ultimaPosicaoYAnterior = ultimaPosicaoY;
            ultimaPosicaoY = Y;
        }

        /// <summary>
        /// Y is a layout value converted with DCUtils.px2pt and compared with PageHeight; when it
        /// is past, a page is started and true is returned so the caller can move its own Y.
        /// </summary>
        private bool VerificaNovaPagina(float Y, bool temMaisDados = false)
        {
            if (DCUtils.px2pt(Y) > PageHeight)
            {
                NovaPagina(temMaisDados);
                return true;
            }
            return false;
        }

        /// <summary>
        /// Flips a top-down layout Y into PDF space, whose origin is at the bottom: Y 0 maps to
        /// PageHeight plus the top margin (through DCUtils.pt2px), and larger Y values move down
        /// the page.
        /// </summary>
        private float PosicaoRealY(float Y)
        {
            return PageHeight + DCUtils.pt2px(margins.Top) - Y;
        }
        /// <summary>
        /// Shifts X right by the left margin so layout X 0 is the left edge of the content area.
        /// </summary>
        private float PosicaoRealX(float X)
        {
            return margins.Left + X;
        }

        /// <summary>
        /// Content area size: page size minus both margins on each axis.
        /// </summary>
        private float PageWidth { get { return pageSize.Width - (margins.Left + margins.Right); } }
        private float PageHeight { get { return pageSize.Height - (margins.Top + margins.Bottom); } }

        #endregion

        #region Métodos de construção do PDF

        /// <summary>
        /// Adiciona uma caixa de texto no PDF nas coordenadas especificadas com regras especiais para linhas intermediárias e o preenchimento.
        /// </summary>
        /// <param name="texto">Texto a ser escrito</param>
        /// <param name="location">Coordenada inicial do texto</param>
        /// <param name="fonte">Fonte do texto</param>
        /// <param name="size">Comprimento máximo da caixa de texto</param>
        /// <param name="alinhamento">Alinhamento horizontal e vertical do texto</param>
        /// <param name="foreColor">Cor da fonte</param>
        /// <param name="borderColor">Cor da borda da caixa</param>
        /// <param name="backgroundColor">Cor interior da caixa</param>
        /// <param name="padding">Espaço entre a borda do caixa e o texto</param>
        /// <param name="multiline">True: texto será quebra linha a linha caso exceda o "size.Width"</param>
        /// <param name="angle">Positivo para texto virado para o "norte", Negativo texto virado para o "sul"</param>
        /// <param name="simulate">True: Apenas obter o requerimento de tamanho da altura (Y) últilizado para escrever o texto</param>
        /// <returns>Retorna o altura necessária no eixo Y da página para escrever o texto selecionado</returns>
        public float AdicionaCaixaDeTextoXY(PDFLocation location, PDFSize size, string texto, PDFFont fonte, PDFTextAlignment alinhamento = PDFTextAlignment.TopLeft, Color foreColor = null, Color borderColor = null, Color backgroundColor = null, PDFPadding padding = null, bool multiline = false, PDFTextAngle angle = PDFTextAngle.Horizontal, bool simulate = false)
        {
            // A null padding becomes zero. Single-line boxes get their border and background drawn
            // before the text so the text sits on top; multiline boxes wait, because their height
            // is known only after the text is laid out.
            padding = padding ?? new PDFPadding(0, PDFUnit.Pixels);
            if (!simulate && !multiline)
            {
                if (borderColor != null || backgroundColor != null) AdicionaRetanguloXY(location, size, borderColor, backgroundColor);
            }
            // Height is the text height plus top and bottom padding; single-line text returns
            // size.Height unchanged, so a 37-high box with padding 5 reports 47 before conversion.
            var altura = AdicionaTextoXY(texto, location, fonte, size, alinhamento, foreColor, padding, multiline, angle, simulate) + (padding.Top + padding.Bottom);

            if (!simulate)
            {
                // The multiline border uses the measured height; a background colour is not
                // painted for multiline boxes.
                if (multiline && borderColor != null) AdicionaRetanguloXY(location, new PDFSize(size.Width, altura, PDFUnit.Points), borderColor);
            }
            // Converted with DCUtils.pt2px, the unit callers add to their Y cursors.
            return DCUtils.pt2px(altura);
        }

        /// <summary>
        /// Adapta as coordenadas para que o texto possa ser escrito no sentido "Top-Left" para "Bottom-Right"
        /// </summary>
        /// <param name="texto">Texto a ser escrito</param>
        /// <param name="location">Coordenada inicial do texto</param>
        /// <param name="fonte">Fonte do texto</param>
        /// <param name="size">Comprimento máximo do texto</param>
        /// <param name="alinhamento">Alinhamento horizontal e vertical do texto</param>
        /// <param name="foreColor">Cor da fonte</param>
        /// <param name="padding">Espaço entre as bordas do texto</param>
        /// <param name="multiline">True: texto será quebra linha a linha caso exceda o "size.Width"</param>
        /// <param name="angle">Positivo para texto virado para o "norte", Negativo texto virado para o "sul"</param>
        /// <returns>Retorna a altura ocupada pelo texto.</returns>
        public float AdicionaTextoXY(string texto, PDFLocation location, PDFFont fonte, PDFSize size, PDFTextAlignment alinhamento = PDFTextAlignment.TopLeft, Color foreColor = null, PDFPadding padding = null, bool multiline = false, PDFTextAngle angle = PDFTextAngle.Horizontal, bool simulate = false)
        {
            padding = padding ?? new PDFPadding(0, PDFUnit.Pixels);

            // textAlignment takes iText's left/center/right codes; X and Y become the anchor in
            // layout coordinates, with Y as the text baseline.
            int textAlignment = 0;
            float X = 0, Y = 0;
            // The enum value itself is passed to ShowTextAligned as the rotation in degrees.
            float degrees = (int)angle;

            // Point copies used by the multiline branch to size the column.
            PDFSize sizeInPoints = new PDFSize(size.Width, size.Height, PDFUnit.Points);
            PDFPadding paddingInPoints = new PDFPadding(padding.Top, padding.Left, padding.Bottom, padding.Right, PDFUnit.Points);

            // Vertical text is centered in the box, with small fixed offsets (+3 across, -5 up)
            // added to the padding.
            if (angle == PDFTextAngle.Vertical)
            {
                textAlignment = 1; //1 = PdfContentByte.ALIGN_CENTER
                X = location.X + (size.Width / 2f) + padding.Left + 3;
                Y = location.Y + (size.Height / 2f) + (fonte.Size / 2f) - padding.Bottom - 5;
            }
            else
            {
                // Top alignments put the baseline one font size below the top edge plus padding
                // (top 0, size 6.75, padding 3 gives 9.75); middle ones at half the box plus half
                // the font (a 22-high box with an 8 font gives 15); bottom ones at the bottom edge
                // minus padding. Centered alignments ignore horizontal padding.
                switch (alinhamento)
                {
                    case PDFTextAlignment.TopLeft:
                        {
                            textAlignment = 0; //0 = PdfContentByte.ALIGN_LEFT
                            X = location.X + padding.Left;
                            Y = location.Y + fonte.Size + padding.Top;
                        }
                        break;

                    case PDFTextAlignment.TopCenter:
                        {
                            textAlignment = 1; //1 = PdfContentByte.ALIGN_CENTER
                            X = location.X + size.Width / 2f;
                            Y = location.Y + fonte.Size + padding.Top;
                        }
                        break;

                    case PDFTextAlignment.TopRight:
                        {
                            textAlignment = 2; //2 = PdfContentByte.ALIGN_RIGHT
                            X = location.X + size.Width - padding.Right;
                            Y = location.Y + fonte.Size + padding.Top;
                        }
                        break;

                    case PDFTextAlignment.MiddleLeft:
                        {
                            textAlignment = 0; //0 = PdfContentByte.ALIGN_LEFT
                            X = location.X + padding.Left;
                            Y = location.Y + (size.Height / 2f) + (fonte.Size / 2f);
                        }
                        break;

                    case PDFTextAlignment.MiddleCenter:
                        {
                            textAlignment = 1; //1 = PdfContentByte.ALIGN_CENTER
                            X = location.X + size.Width / 2f;
                            Y = location.Y + (size.Height / 2f) + (fonte.Size / 2f);
                        }
                        break;

                    case PDFTextAlignment.MiddleRight:
                        {
                            textAlignment = 2; //2 = PdfContentByte.ALIGN_RIGHT
                            X = location.X + size.Width - padding.Right;
                            Y = location.Y + (size.Height / 2f) + (fonte.Size / 2f);
                        }
                        break;

                    case PDFTextAlignment.BottomLeft:
                        {
                            textAlignment = 0; //0 = PdfContentByte.ALIGN_LEFT
                            X = location.X + padding.Left;
                            Y = location.Y + size.Height - padding.Bottom;
                        }
                        break;

                    case PDFTextAlignment.BottomCenter:
                        {
                            textAlignment = 1; //1 = PdfContentByte.ALIGN_CENTER
                            X = location.X + size.Width / 2f;
                            Y = location.Y + size.Height - padding.Bottom;
                        }
                        break;

                    case PDFTextAlignment.BottomRight:
                        {
                            textAlignment = 2; //2 = PdfContentByte.ALIGN_RIGHT
                            X = location.X + size.Width - padding.Right;
                            Y = location.Y + size.Height - padding.Bottom;
                        }
                        break;

                    //default = TopLeft
                    default:
                        {
                            textAlignment = 0; //0 = PdfContentByte.ALIGN_LEFT
                            X = location.X + padding.Left;
                            Y = location.Y + fonte.Size + padding.Top;
                        }
                        break;
                }
            }

            // The fill colour sets the glyph colour, black by default.
            contentByte.SetColorFill(foreColor ?? Color.BLACK);
            // Single-line text is drawn as one line without wrapping or clipping, and the box
            // height is returned without measuring.
            if (!multiline)
            {
                if (!simulate)
                {
                    contentByte.BeginText();
                    contentByte.SetFontAndSize(fonte.ToBaseFont(), fonte.Size);


                    contentByte.ShowTextAligned(textAlignment, texto, PosicaoRealX(X), PosicaoRealY(Y), degrees);
                    contentByte.EndText();
                }
                return size.Height;
            }
            else
            {
                // Multiline text is laid out in simulated runs until a tall enough column is
                // found, then drawn once for real.
                Phrase texto_full = new Phrase(texto, fonte.ToFont());

                // Leading is font size plus 1.25, e.g. 8 for a 6.75 font; linhas is passed to
                // SetSimpleColumn as its alignment argument.
                float ADICIONAL = fonte.Size + 1.25f;
                int linhas = 4;

                // Removes the baseline offset so, in the top alignments, the column starts at the
                // box top plus padding.
                Y -= fonte.Size;

                // HEIGHT holds the horizontal extent (box width minus left and right padding) and
                // WIDTH the vertical extent; they give the column's right and bottom edges.
                float HEIGHT = sizeInPoints.Width - (paddingInPoints.Left + paddingInPoints.Right);
                float WIDTH = sizeInPoints.Height - (paddingInPoints.Top + paddingInPoints.Bottom);

                float start_x = PosicaoRealX(X);
                float start_y = PosicaoRealY(Y);
                float end_x = PosicaoRealX(X + HEIGHT);
                float end_y = PosicaoRealY(Y + WIDTH);

                int cont = 0;
                var column = new ColumnText(contentByte);

                column.AddText(texto_full);

                column.SetSimpleColumn(start_x, start_y, end_x, end_y, ADICIONAL, linhas);

                // Go(true) only simulates; the returned status shows whether text is left over.
                cont = column.Go(true);

                // While text remains, the bottom drops by (size + leading) × 1.75 and the text is
                // reloaded, because a run consumes it; for a 6.75 font each step is 14.75 × 1.75 =
                // 25.8125.
                while (ColumnText.HasMoreText(cont))
                {
                    end_y -= (fonte.Size + ADICIONAL) * 1.75f;
                    column.SetText(texto_full);
                    column.SetSimpleColumn(start_x, start_y, end_x, end_y);
                    cont = column.Go(true);
                }

                // Needed height is the distance in PDF space from the column top to the final
                // bottom.
                var heigthRequired = start_y - end_y;
                WIDTH = heigthRequired;
                end_y = PosicaoRealY(Y + WIDTH);


                if (!simulate)
                {
                    // A fresh ColumnText draws into the final rectangle; in simulate mode nothing
                    // is drawn, but the height is still returned.
                    var column2 = new ColumnText(contentByte);

                    column2.AddText(texto_full);

                    column2.SetSimpleColumn(start_x, start_y, end_x, end_y, ADICIONAL, linhas);

                    cont = column2.Go(false);
                }

                return heigthRequired;
            }
        }

        /// <summary>
        /// Adiciona uma caixa de texto no PDF centralizada na posição "location.Y"
        /// </summary>
        /// <param name="texto">Texto a ser escrito</param>
        /// <param name="fonte">Fonte do texto</param>
        /// <param name="location">Coordenadas X e Y da posição inicial do texto</param>
        /// <param name="size">Altura e Largura máxima do texto</param>
        /// <param name="foreColor">Cor do texto</param>
        public float AdicionaTextoCentralizado(string texto, PDFFont fonte, PDFLocation location = null, PDFSize size = null, Color foreColor = null)
        {
            // Without a location the current cursor Y is used; without a size the box is PageWidth
            // wide and one font size high. The text is drawn single-line with MiddleCenter.
            location = location ?? new PDFLocation(PageWidth / 2f, ultimaPosicaoY, PDFUnit.Points);
            size = size ?? new PDFSize(PageWidth, fonte.Size, PDFUnit.Points);

            return AdicionaTextoXY(texto, location, fonte, size, PDFTextAlignment.MiddleCenter, foreColor);
        }

        /// <summary>
        /// Adiciona uma imagem no PDF caso a entrada não seja nula
        /// </summary>
        /// <param name="imagem">Array de bites da imagem</param>
        /// <param name="location">Coordenada inicial da imagem na página</param>
        /// <param name="size">Tamanho máximo da imagem</param>
        /// <param name="sizing">Squeeze: Apenas redimensiona a imagem para caber dentro do espaço; StretchImage: Estica a imagem</param>
        public bool AdicionaImagemXY(byte[] imagem, PDFLocation location, PDFSize size, PDFPadding padding, PDFImageSizing sizing = PDFImageSizing.StretchImage)
        {
            // A null image draws nothing and still reports true.
            if (imagem == null) return true;
            padding = padding ?? new PDFPadding(0, PDFUnit.Pixels);

            // Padding shrinks the target box, e.g. the 192x137 logo box with padding 5 becomes
            // 182x127 starting at (5, 5).
            var paddedLocation = new PDFLocation(location.X + padding.Left, location.Y + padding.Top, PDFUnit.Points);
            var paddedSize = new PDFSize(size.Width - (padding.Left + padding.Right), size.Height - (padding.Top + padding.Bottom), PDFUnit.Points);

            var imagemLogomarca = iTextSharp.text.Image.GetInstance(imagem);
            // White backing behind the image.
            imagemLogomarca.BackgroundColor = Color.WHITE;

            switch (sizing)
            {
                case PDFImageSizing.StretchImage:
                    {
                        // StretchImage caps each side at the box separately, so the aspect ratio
                        // can change; a narrower image is then moved toward the horizontal middle.
                        imagemLogomarca.ScaleAbsolute(Math.Min(imagemLogomarca.Width, paddedSize.Width),
                                                        Math.Min(imagemLogomarca.Height, paddedSize.Height));
                        if (imagemLogomarca.Width < paddedSize.Width)
                            paddedLocation.X += (paddedSize.Width - imagemLogomarca.Width) / 2f;

                        // iText places images by their lower-left corner, so the Y flipped is that
                        // of the image bottom (top plus scaled height).
                        imagemLogomarca.SetAbsolutePosition(PosicaoRealX(paddedLocation.X), PosicaoRealY(paddedLocation.Y + imagemLogomarca.ScaledHeight));
                    }
                    break;

                case PDFImageSizing.Squeeze:
                    {
                        // Each scale is the ratio of the box size to the image size, so it is
                        // below 1 for a larger image and above 1 for a smaller one.
                        var scaleWidth = paddedSize.Width / imagemLogomarca.Width;
                        var scaleHeight = paddedSize.Height / imagemLogomarca.Height;

                        float smallestScale;

                        // When the image is too big on either side, the smaller ratio is used so
                        // both sides fit. Otherwise the smaller ratio is used too.
                        if (imagemLogomarca.Width > paddedSize.Width || imagemLogomarca.Height > paddedSize.Height)
                            smallestScale = Math.Min(scaleWidth, scaleHeight);
                        else smallestScale = Math.Min(scaleWidth, scaleHeight);

                        //Adds a tolerance for "Squeeze" errors
                        smallestScale = (float)Math.Floor(smallestScale * 100);

                        // ScalePercent takes a percentage: a 400x200 image in a 182x127 box gives
                        // ratios 0.455 and 0.635, the smaller is floored to 45, and the image
                        // becomes 180x90.
                        imagemLogomarca.ScalePercent(smallestScale);
                        //Centers "x" position
                        var limitX = paddedSize.Width / 2f - imagemLogomarca.ScaledWidth / 2f;
                        paddedLocation.X += limitX;
                        //Centers "Y" position
                        var limitY = paddedSize.Height / 2f - imagemLogomarca.ScaledHeight / 2f;
                        // Continuing that example, X moves by 91 - 90 = 1 and Y by 63.5 - 45 =
                        // 18.5 plus the 90 height, reaching the image bottom for the lower-left
                        // anchor.
                        paddedLocation.Y += limitY + imagemLogomarca.ScaledHeight;

                        imagemLogomarca.SetAbsolutePosition(PosicaoRealX(paddedLocation.X), PosicaoRealY(paddedLocation.Y));
                    }
                    break;
            }

            // Adds the positioned image to the current page's content layer.
            contentByte.AddImage(imagemLogomarca);

            return true;
        }

        /// <summary>
        /// Adiciona um retângulo no PDF na posição indicada
        /// </summary>
        /// <param name="location">Coordenada inicial do retângulo na página</param>
        /// <param name="size">Tamanho do retângulo</param>
        /// <param name="borderColor">Cor da borda do retângulo</param>
        /// <param name="backgroundColor">Cor interior do retângulo</param>
        public bool AdicionaRetanguloXY(PDFLocation location, PDFSize size, Color borderColor = null, Color backgroundColor = null)
        {
            // SaveState/RestoreState keep the line width and colours set here from leaking into
            // later drawing, such as the text fill colour.
            contentByte.SaveState();

            // The path is given by its lower-left corner, so the flipped Y is that of the bottom
            // edge (top plus height).
            contentByte.Rectangle(PosicaoRealX(location.X), PosicaoRealY(location.Y + size.Height), size.Width, size.Height);

            if (borderColor != null)
            {
                contentByte.SetLineWidth(0.75f);
                contentByte.SetColorStroke(borderColor);
            }
            if (backgroundColor != null) contentByte.SetColorFill(backgroundColor);

            // With both colours, fill and stroke happen in one operation; with neither, the path
            // is neither filled nor stroked.
            if (borderColor != null && backgroundColor != null) contentByte.FillStroke();
            else
            {
                if (borderColor != null) contentByte.Stroke();
                if (backgroundColor != null) contentByte.Fill();
            }

            contentByte.RestoreState();

            return true;
        }

        /// <summary>
        /// Adiciona um bloco com um rótulo situado em cima do retângulo e um valor situado ao centro, caso válidos
        /// </summary>
        /// <param name="location">Coordenada inicial do retângulo na página</param>
        /// <param name="largura">Largura do retângulo</param>
        /// <param name="rotulo">Texto simbolizando o rótulo do bloco</param>
        /// <param name="valor">Texto simbolizando o valor do bloco</param>
        /// <param name="backgroundColor">Cor interior do retângulo</param>
        /// <param name="borderColor">Cor da borda do retângulo</param>
        public bool AdicionaRotuloValorXY(PDFLocation location, float largura, string rotulo, string valor, Color backgroundColor = null, Color borderColor = null)
        {
            // The block is 15 for the label plus 22 for the value, 37 in all, which is why the
            // header and footer move their cursors in steps of 37.
            var height = 15.0f;
            var valueHeight = 22.0f;

            // Border defaults to black; the background is painted only when given.
            AdicionaRetanguloXY(location, new PDFSize(largura, height + valueHeight, PDFUnit.Pixels), borderColor ?? Color.BLACK, backgroundColor);
            // An empty label or value skips that text but keeps the frame.
            if (!string.IsNullOrEmpty(rotulo))
            {
                AdicionaTextoXY(rotulo, location, ARIAL_NORMAL_6_75, new PDFSize(largura, height, PDFUnit.Pixels), PDFTextAlignment.TopLeft, null, PADDING_3);
            }
            if (!string.IsNullOrEmpty(valor))
            {
                // The value starts 15 lower, converted with DCUtils.px2pt, and is vertically
                // centered in the remaining 22.
                AdicionaTextoXY(valor, new PDFLocation(location.X, location.Y + DCUtils.px2pt(height), PDFUnit.Points), ARIAL_BOLD_8, new PDFSize(largura, valueHeight, PDFUnit.Pixels), PDFTextAlignment.MiddleLeft, null, PADDING_3);
            }

            return true;
        }

        /// <summary>
        /// Adiciona o texto do cabeçalho (rótulo) de uma coluna
        /// </summary>
        /// <param name="location">Coordenada inicial do texto</param>
        /// <param name="size">Tamanho do bloco</param>
        /// <param name="rotulo">Texto do rótulo</param>
        private bool AdicionaCabecalhoColunaXY(PDFLocation location, PDFSize size, string rotulo)
        {
            // Every heading cell gets a black frame, even with an empty label.
            AdicionaRetanguloXY(location, size, Color.BLACK);
            if (!string.IsNullOrEmpty(rotulo))
            {
                // The combined code/product heading is split into two centered lines, 4 above and
                // 4 below the middle, to fit the 72-wide column; it is recognised by comparing
                // with the same resource strings CreateDataHeader joins.
                if (rotulo.Equals(context.Resources.GetString(Resource.String.cod) + " " + context.Resources.GetString(Resource.String.produto)))
                {
                    float posY = location.Y - 4;
                    AdicionaTextoCentralizado(context.Resources.GetString(Resource.String.cod), ARIAL_NORMAL_6_75, new PDFLocation(location.X, posY, PDFUnit.Points), size);
                    posY = location.Y + 4;
                    AdicionaTextoCentralizado(context.Resources.GetString(Resource.String.produto), ARIAL_NORMAL_6_75, new PDFLocation(location.X, posY, PDFUnit.Points), size);
                }
                else
                {
                    AdicionaTextoCentralizado(rotulo, ARIAL_NORMAL_6_75, location, size);
                }
            }
            return true;
        }

        /// <summary>
        /// Adiciona o texto da coluna centralizado em um bloco retângular, caso o texto não seja nulo
        /// </summary>
        /// <param name="location">Coordenada inicial do bloco na página</param>
        /// <param name="size">Tamanho do bloco</param>
        /// <param name="valor">Texto do valor a ser exibido</param>
        public bool AdicionaValorColunaXY(PDFLocation location, PDFSize size, string valor, PDFTextAlignment alinhamento = PDFTextAlignment.TopLeft)
        {
            // Bordered cell with bold 8 text and padding 3; an empty value leaves the cell blank.
            AdicionaRetanguloXY(location, size, Color.BLACK);
            if (!string.IsNullOrEmpty(valor))
            {
                AdicionaTextoXY(valor, location, ARIAL_BOLD_8, size, alinhamento, null, PADDING_3);
            }
            return true;
        }

        public float AdicionaLinhaValoresXY(PedidoDeVenda pedidoDeVenda, float Y, float height = 20.0f)
        {
            // When the row bottom would pass the content area, a page with the column header is
            // started and the row goes right under that header at 35, the header's height.
            if (VerificaNovaPagina(Y + height, true))
                Y = 35;

            AdicionaValorColunaXY(new PDFLocation(0, Y, PDFUnit.Pixels), new PDFSize(72, height, PDFUnit.Pixels), pedidoDeVenda.codProduto, PDFTextAlignment.MiddleRight);
            AdicionaValorColunaXY(new PDFLocation(72, Y, PDFUnit.Pixels), new PDFSize(403, height, PDFUnit.Pixels), pedidoDeVenda.produto, PDFTextAlignment.MiddleLeft);
            AdicionaValorColunaXY(new PDFLocation(475, Y, PDFUnit.Pixels), new PDFSize(58, height, PDFUnit.Pixels), pedidoDeVenda.embalagem, PDFTextAlignment.MiddleLeft);
            AdicionaValorColunaXY(new PDFLocation(533, Y, PDFUnit.Pixels), new PDFSize(235, height, PDFUnit.Pixels), pedidoDeVenda.cultura, PDFTextAlignment.MiddleLeft);
            // Quantity is formatted by ToNumero; prices are currency with two decimals.
            AdicionaValorColunaXY(new PDFLocation(768, Y, PDFUnit.Pixels), new PDFSize(60, height, PDFUnit.Pixels), pedidoDeVenda.quantidade.ToNumero(), PDFTextAlignment.MiddleRight);
            AdicionaValorColunaXY(new PDFLocation(828, Y, PDFUnit.Pixels), new PDFSize(122.5f, height, PDFUnit.Pixels), pedidoDeVenda.precoUnitario.ToString("c2"), PDFTextAlignment.MiddleRight);
            AdicionaValorColunaXY(new PDFLocation(950.5f, Y, PDFUnit.Pixels), new PDFSize(122.5f, height, PDFUnit.Pixels), pedidoDeVenda.precoTotal.ToString("c2"), PDFTextAlignment.MiddleRight);

            // Returns the next row's top; here PosicaoY moves only through a page break, so the
            // caller keeps Y.
            Y += height;
            return Y;
        }
        #endregion
    }
}
