/*
 * Builds a landscape sales-order PDF with iTextSharp. It draws a header with a logo, title and
 * order number, then one bordered product row per call, then a two-column footer pinned to the
 * bottom of the page. BeginPDF must run first because it creates the document, the writer and the
 * shared PdfContentByte that every drawing helper writes to, and EndPDF closes them. Layout works
 * in a top-down Y that grows down the page: PosicaoY holds the next free row, and PosicaoRealX and
 * PosicaoRealY convert positions into iText's bottom-up coordinates. VerificaNovaPagina and
 * NovaPagina handle page breaks, redrawing the page notice and number and optionally the column
 * header. The text helpers have a simulate mode that measures height without drawing.
 */
using Android.Content;
using Android.Net;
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
using static System.DCExtension;
using System.IO;
using FileMode = System.IO.FileMode;

namespace com.pelnedex.crm.utils
{
    /// <summary>
    /// Holds one report's file, iText objects, fonts and vertical cursor. An instance draws into a
    /// single PDF between BeginPDF and EndPDF.
    /// </summary>
    public class RelatorioPedidoDeVendaBarter
    {
        #region - P R I V A T E   V A R I A B L E S    -

        /// <summary>
        /// The full Path, Filename and Extension of the file.
        /// </summary>
        private string _fileName;

        /// <summary>
        /// Value of PosicaoY before its latest change. Both the PosicaoY setter and GuardaPosicaoY
        /// shift the current value here.
        /// </summary>
        private float ultimaPosicaoYAnterior;
        /// <summary>
        /// Current top-down Y cursor. It starts at 0, so CreateReportHeader begins at the top of
        /// the first page.
        /// </summary>
        private float ultimaPosicaoY;

        /// <summary>
        /// Opened by BeginPDF with FileMode.Create, which truncates any earlier report at filePath,
        /// and closed last in EndPDF.
        /// </summary>
        private FileStream fileStream;

        /// <summary>
        /// iText document created in BeginPDF from pageSize and margins. NovaPagina adds pages to
        /// it.
        /// </summary>
        private Document document;

        /// <summary>
        /// Writer that binds the document to fileStream. Its DirectContent becomes contentByte.
        /// </summary>
        private PdfWriter writer;

        /// <summary>
        /// Stream for the pdf document
        /// </summary>
        private PdfContentByte contentByte;

        /// <summary>
        /// Set to landscape A4 in the constructor and made 80 units taller in BeginPDF. PageWidth
        /// and PageHeight derive from it.
        /// </summary>
        private Rectangle pageSize;
        /// <summary>
        /// Built from a single value of 24 points. PosicaoRealX, PosicaoRealY, PageWidth and
        /// PageHeight all read it.
        /// </summary>
        private PDFMargin margins;

        /// <summary>
        /// Fonts are created once in the constructor and reused by every drawing call.
        /// </summary>
        private PDFFont COURIER_BOLD_15_75;

        private PDFFont ARIAL_NORMAL_6;

        private PDFFont ARIAL_BOLD_6_75;

        private PDFFont ARIAL_BOLD_7_25;

        private PDFFont ARIAL_NORMAL_6_75;

        private PDFFont ARIAL_BOLD_8;

        private PDFFont ARIAL_BOLD_10;

        private PDFFont ARIAL_NORMAL_10;

        private PDFFont ARIAL_BOLD_13;

        private PDFFont ARIAL_NORMAL_13;

        private PDFFont ARIAL_BOLD_16;

        private PDFFont ARIAL_NORMAL_16;

        private Android.Content.Context context { get; set; }

        #endregion - P R I V A T E   V A R I A B L E S    -

        #region - P U B L I C   P R O P E R I E S  -

        public string fileName
        {
            get { return _fileName; }
            private set
            {
                _fileName = value;
                // CreateDirectory returns the existing folder when it is already there, so every
                // fileName ends up inside the CRM_Arquivos folder under the app data directory.
                var _parent = Directory.CreateDirectory(Path.Combine(Xamarin.Essentials.FileSystem.AppDataDirectory, "CRM_Arquivos"));
                this.filePath = Path.Combine(_parent.FullName, _fileName);
            }
        }

        /// <summary>
        /// botando internamente um folder.. o de app...
        /// ( porem nao visivel para o user...
        /// </summary>
        public string filePath { get; private set; }

        /// <summary>
        /// Page counter. BeginPDF sets it to 1, and NovaPagina increments it before the page number
        /// is drawn.
        /// </summary>
        public int Pagina { get; private set; }

        public float PosicaoY
        {
            get
            {
                return ultimaPosicaoY;
            }
            set
            {
                // Saving the prior value keeps the position from before each step in
                // ultimaPosicaoYAnterior.
                ultimaPosicaoYAnterior = ultimaPosicaoY;
                ultimaPosicaoY = value;
            }
        }

        #endregion - P U B L I C   P R O P E R I E S  -

        #region - F I E L D S   A N D   C O N S T A N T S   -

        /// <summary>
        /// Pixel paddings used around label, value and signature text.
        /// </summary>
        private PDFPadding PADDING_3 = new PDFPadding(3, PDFUnit.Pixels);
        private PDFPadding PADDING_5 = new PDFPadding(5, PDFUnit.Pixels);

        #endregion - F I E L D S   A N D   C O N S T A N T S   -

        #region Constructor

        public RelatorioPedidoDeVendaBarter(Android.Content.Context context, string fileName)
        {
            this.fileName = fileName;
            // Rotate swaps A4's sides, giving a landscape page 842 wide and 595 high in points.
            this.pageSize = PageSize.A4.Rotate();
            this.margins = new PDFMargin(24, PDFUnit.Points);

            this.context = context;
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
        }

        #endregion Constructor

        #region - M E T H O D S -

        #region - Geral -

        /// <summary>
        /// Cria um arquivo e inicializa os objetos que serão utilizados para a elaboração do documento.
        /// </summary>
        public void BeginPDF()
        {
            // filePath was set through the fileName setter in the constructor. FileMode.Create
            // overwrites an existing file of that name.
            fileStream = new FileStream(filePath ?? "", FileMode.Create);
            // Adds 80 to the height, so the landscape page becomes 842 by 675 points before
            // margins are removed.
            pageSize = new Rectangle(pageSize.Width, pageSize.Height + 80);
            document = new Document(pageSize, margins.Left, margins.Right, margins.Top, margins.Bottom);
            writer = PdfWriter.GetInstance(document, fileStream);
            // Metadata is added before Open, since iText records the document info when the
            // document opens.
            document.AddAuthor(MobileContext.Instance.getEmpresaNome());
            document.AddCreator("Pelnedex Software - Clover CRM");
            // Open must precede drawing. DirectContent is taken afterwards, and every helper draws
            // through it.
            document.Open();
            contentByte = writer.DirectContent;
            // Pagina is set before the fixed elements so the first page shows number 1.
            this.Pagina = 1;
            CreateFixedElementsOnPage();
        }

        private void CreateFixedElementsOnPage()
        {
            // Both texts sit at PageHeight plus 26 pixels, past the bottom of the content area, so
            // they appear under the report body on every page.
            AdicionaTextoXY(context.Resources.GetString(Resource.String.crm_documento_de_extrema_confidencialidade)
            , new PDFLocation(0, PageHeight + DCUtils.px2pt(26), unit: PDFUnit.Points)
            , new PDFFont(context, PDFFontFamily.Arial, 4f, false)
            , new PDFSize(100, 8, unit: PDFUnit.Pixels)
            , PDFTextAlignment.MiddleLeft
            , padding: new PDFPadding(0, 2, 0, 2, unit: PDFUnit.Pixels));
            // Reads the current Pagina, so callers must update the counter before calling this.
            // The text is right-aligned near the right edge of the content area.
            AdicionaTextoXY(string.Format(context.Resources.GetString(Resource.String.crm_pagina), this.Pagina)
            , new PDFLocation(PageWidth - DCUtils.px2pt(88), PageHeight + DCUtils.px2pt(26), unit: PDFUnit.Points)
            , new PDFFont(context, PDFFontFamily.Arial, 4f, false)
            , new PDFSize(100, 8, unit: PDFUnit.Pixels)
            , PDFTextAlignment.MiddleRight
            , padding: new PDFPadding(0, 2, 0, 2, unit: PDFUnit.Pixels));
        }

        public void CreateReportHeader(string titulo, string subtitulo, PedidoDeVenda pedidoDeVenda)
        {
            // The sign of the order id is dropped, so -15 prints as "15".
            string CroquiNumber = System.Math.Abs(pedidoDeVenda.IDPedido).ToString();

            // The logo cell is 192 wide and 137 high. 137 equals the title band plus two info rows
            // (63 + 37 + 37), so the logo box spans the header's full height.
            this.AdicionaRetanguloXY(new PDFLocation(0, 0), new PDFSize(192, 137), borderColor: iTextSharp.text.Color.BLACK);
            var configuracaoLogo = ConfiguracaoRepository.Instance.GetLogo("PARAM_LOGOMARCA_RELATORIO", MobileContext.Instance.getIdGrupoEmpresarial());
            // The logo is drawn only when exactly one configuration record comes back. None or
            // several leaves the bordered box empty.
            if (configuracaoLogo != null && configuracaoLogo.Count == 1)
            {
                this.AdicionaImagemXY(configuracaoLogo[0].logo, new PDFLocation(0, 0), new PDFSize(192, 137), PADDING_5, PDFImageSizing.Squeeze);
            }

            // The title band runs from x 192 to 948, and the order-number box at 948 adds 125. The
            // header is therefore 1073 wide, matching the data columns.
            this.AdicionaRetanguloXY(new PDFLocation(192, 0), new PDFSize(756, 63), iTextSharp.text.Color.BLACK);
            this.AdicionaTextoCentralizado(titulo, ARIAL_NORMAL_16, new PDFLocation(192, 10), new PDFSize(756, 16));

            if (!string.IsNullOrEmpty(subtitulo))
            {
                this.AdicionaTextoCentralizado(subtitulo, ARIAL_NORMAL_13, new PDFLocation(192, 29), new PDFSize(756, 13));
            }

            AdicionaCaixaDeTextoXY(new PDFLocation(948, 0), new PDFSize(125, 63), CroquiNumber,
                COURIER_BOLD_15_75, PDFTextAlignment.MiddleCenter, foreColor: iTextSharp.text.Color.RED, borderColor: iTextSharp.text.Color.BLACK);
            // Número do Pedido
            this.PosicaoY = PosicaoY + 63;

            // First info row. Widths 72, 564 and 245 fill x 192 to 1073.
            this.AdicionaRotuloValorXY(new PDFLocation(192, this.PosicaoY), 72, context.Resources.GetString(Resource.String.crm_codigo_matricula), pedidoDeVenda.numeroMatricula_Cliente);

            this.AdicionaRotuloValorXY(new PDFLocation(264, this.PosicaoY), 564,
                string.Format(context.Resources.GetString(Resource.String.txt_nome_produtor), MobileContext.Instance.getNomenclaturaProdutor(context.Resources.GetString(Resource.String.txt_produtor))).ToUpper(),
                pedidoDeVenda.cliente, alturasMultiplicador: 1, quebrarLinha: false);

            // The due-dates cell uses multiplier 2, so it is 74 high and also covers the next row.
            // That is why the next row's cells stop at x 828 (192 + 142 + 494). Replace turns the
            // two-character sequence backslash-n in the text into real line breaks.
            this.AdicionaRotuloValorXY(new PDFLocation(828, this.PosicaoY), 245, context.Resources.GetString(Resource.String.tipo_condevendas_vencimentos).ToUpper(),
                pedidoDeVenda.vencimentos.Replace("\\n", System.Environment.NewLine), alturasMultiplicador: 2, quebrarLinha: true);

            // 37 is one label-value row: 15 for the label plus 22 for the value.
            this.PosicaoY = PosicaoY + 37;

            this.AdicionaRotuloValorXY(new PDFLocation(192, this.PosicaoY), 142, context.Resources.GetString(Resource.String.crm_codigo_local_faturamento), pedidoDeVenda.numeroLocalFaturamento);

            this.AdicionaRotuloValorXY(new PDFLocation(334, this.PosicaoY), 494, context.Resources.GetString(Resource.String.desc_local_faturamento), pedidoDeVenda.descricaoLocalFaturamento);

            this.PosicaoY = PosicaoY + 37;

            // The header ends at Y 137, where the column titles start.
            CreateDataHeader(this.PosicaoY);
        }

        /// <summary>
        /// Column widths 72, 756, 122.5 and 122.5 sum to 1073 and match the cells in
        /// AdicionaLinhaValoresXY, so a change to one needs the same change there.
        /// </summary>
        public void CreateDataHeader(float Y = 0, float Height = 35)
        {
            AdicionaCabecalhoColunaXY(new PDFLocation(0, Y), new PDFSize(72, Height), context.Resources.GetString(Resource.String.crm_codigo) + " " + context.Resources.GetString(Resource.String.txt_produtor));
            AdicionaCabecalhoColunaXY(new PDFLocation(72, Y), new PDFSize(756, Height), context.Resources.GetString(Resource.String.crm_descricao_produto));
            AdicionaCabecalhoColunaXY(new PDFLocation(828, Y), new PDFSize(122.5f, Height), context.Resources.GetString(Resource.String.txt_embalagem));
            AdicionaCabecalhoColunaXY(new PDFLocation(950.5f, Y), new PDFSize(122.5f, Height), context.Resources.GetString(Resource.String.txt_quantidade));

            // PosicaoY moves by Height regardless of Y. Callers pass the current PosicaoY, or
            // reset it to 0 first as NovaPagina does.
            this.PosicaoY += Height;
        }

        /// <summary>
        /// Draws the order footer as two columns, left 583 and right 490 wide, anchored near the
        /// page bottom rather than directly after the last row.
        /// </summary>
        public void CreateFooter(float topoRodape, string condicoesGeraisDeVenda, bool exibirAssinatura, byte[] assinatura, PedidoDeVenda pedidoDeVenda
            , decimal quantidadeTotal
        )
        {
            // 583 + 490 = 1073, the full report width.
            float LEFT_WIDTH = 583;

            float RIGHT_WIDTH_COL_MIDDLE = 490;
            float RIGHT_WIDTH_COL_RIGHT = 490;

            #region Left Side -Bottom-

            float y = 0;
            float heightToSubtract = 0;

            // Observações Gerais da Venda
            float heightFixedRowCondGerVenda = 142;
            float extendableHeightRowCondGerVenda = 186;
            // This first pass only measures the general sales conditions text (simulate) to learn
            // how much height the footer needs.
            float heightCondGerVenda = AdicionaCaixaDeTextoXY(new PDFLocation(X: 0, Y: 0, unit: PDFUnit.Pixels)
                , new PDFSize(LEFT_WIDTH, extendableHeightRowCondGerVenda)
                , texto: condicoesGeraisDeVenda
                , fonte: ARIAL_NORMAL_6_75
                , alinhamento: PDFTextAlignment.TopLeft
                , backgroundColor: null
                , borderColor: Color.BLACK
                , padding: new PDFPadding(5, 5, 0, 5, PDFUnit.Pixels)
                , multiline: true
                , angle: PDFTextAngle.Horizontal
                , simulate: true);
            // Short texts still reserve the full 186.
            if (heightCondGerVenda <= extendableHeightRowCondGerVenda)
            {
                heightCondGerVenda = extendableHeightRowCondGerVenda;
            }
            // Footer height is 142 fixed plus the conditions height plus 30. With short text that
            // is 142 + 186 + 30 = 358.
            heightToSubtract = heightFixedRowCondGerVenda + heightCondGerVenda + 30;

            float extraHeightRight = 305; //LEFT_PADDING + condições de pagamento + padding + Label da observação de aprovação
            // The right-column observation box derives from the same total, so both columns grow
            // together with the conditions text. With 358 this gives 53, which is later raised by
            // 60.
            float heightCondGerVenda2 = heightToSubtract - extraHeightRight;


            // Starts a new page when the footer, placed below topoRodape, would run past the page
            // height.
            VerificaNovaPagina(topoRodape + heightToSubtract);

            // Whatever Y the last product row reached, the footer top is set heightToSubtract
            // above the usable page height.
            topoRodape = DCUtils.pt2px(PageHeight) - heightToSubtract; //ao alterar o topoRodape, altera também o PosicaoY
            y = topoRodape;
            this.PosicaoY = y;
            // Payment code and description cells: 245 + 338 = 583.
            AdicionaRotuloValorXY(new PDFLocation(0, y), 245, context.Resources.GetString(Resource.String.crm_codigo_condicao_de_pagamento_tipo_de_pagamento)
                                , pedidoDeVenda.codCondicaoDePagamento);
            AdicionaRotuloValorXY(new PDFLocation(245, y), 338, context.Resources.GetString(Resource.String.txt_condicao_de_pagamento_tipo_de_pagamento), pedidoDeVenda.condicaoDePagamento);

            y += 37;
            this.PosicaoY = y;
            AdicionaCaixaDeTextoXY(new PDFLocation(0, y, PDFUnit.Pixels)
                , new PDFSize(LEFT_WIDTH, 15)
                , texto: context.Resources.GetString(Resource.String.txt_outrasinformacoes)
                , fonte: ARIAL_BOLD_6_75
                , alinhamento: PDFTextAlignment.MiddleCenter
                , backgroundColor: PDFColor.GAINSBORO
                , borderColor: Color.BLACK
            );

            y += 15;
            this.PosicaoY = y;
            // Remembered so the border drawn later encloses both the conditions text and the
            // signature strip below it.
            float yRowCondGerVenda = y;
            // Observações Gerais da Venda
            extendableHeightRowCondGerVenda += 65;
            // The second pass draws the text in a box 65 taller than the measuring pass allowed
            // (186 + 65 = 251). Multiline mode draws only the border, sized to the measured
            // height.
            heightCondGerVenda = AdicionaCaixaDeTextoXY(new PDFLocation(0, y, unit: PDFUnit.Pixels)
                , new PDFSize(LEFT_WIDTH, extendableHeightRowCondGerVenda)
                , texto: condicoesGeraisDeVenda
                , fonte: ARIAL_NORMAL_6_75
                , alinhamento: PDFTextAlignment.TopLeft
                , padding: new PDFPadding(5, 5, 0, 5, PDFUnit.Pixels)
                , multiline: true);
            if (heightCondGerVenda <= extendableHeightRowCondGerVenda) heightCondGerVenda = extendableHeightRowCondGerVenda;
            y += heightCondGerVenda;
            this.PosicaoY = y;

            // One rectangle surrounds the text plus the 70-high signature strip.
            this.AdicionaRetanguloXY(new PDFLocation(0, yRowCondGerVenda), new PDFSize(LEFT_WIDTH, heightCondGerVenda + 70)
            , borderColor: iTextSharp.text.Color.BLACK);
            // The signature image is fitted inside the 70-high strip. A null image draws nothing
            // in AdicionaImagemXY.
            if (exibirAssinatura)
            {
                this.AdicionaImagemXY(assinatura, new PDFLocation(X: 0, Y: y, unit: PDFUnit.Pixels), new PDFSize(LEFT_WIDTH, 70)
                    , null
                    , PDFImageSizing.Squeeze);
            }
            y += 70;
            this.PosicaoY = y;

            AdicionaCaixaDeTextoXY(new PDFLocation(0, y, unit: PDFUnit.Pixels), new PDFSize(LEFT_WIDTH, 12)
                , texto: string.Format(context.Resources.GetString(Resource.String.txt_nome_produtor_comprou_concordou_com_os_itens), MobileContext.Instance.getNomenclaturaProdutor(context.Resources.GetString(Resource.String.txt_produtor))).ToUpper()
                , fonte: ARIAL_NORMAL_6
                , alinhamento: PDFTextAlignment.MiddleCenter
                , backgroundColor: PDFColor.GAINSBORO
                , borderColor: Color.BLACK);
            // With short conditions text, the left column totals 37 + 15 + 251 + 70 + 12 = 385
            // below topoRodape.
            y += 12;
            this.PosicaoY = y;

            #endregion Left Side -Bottom-

            #region Right Side -Right-

            y = topoRodape; //inicia outra coluna alinhada ao topo direito
            this.PosicaoY = y;

            //SubTotal - quantidade
            AdicionaCaixaDeTextoXY(new PDFLocation(583, y, PDFUnit.Pixels), new PDFSize(RIGHT_WIDTH_COL_MIDDLE / 2, 37),
                string.Format(
                    context.Resources.GetString(Resource.String.txt_Quantidade_total_do_pedido)
                    , pedidoDeVenda.unidadeMedidaTroca
                ),
                ARIAL_NORMAL_10, PDFTextAlignment.MiddleRight, borderColor: Color.BLACK, padding: PADDING_5);
            //SubTotal - Vl Valor
            AdicionaCaixaDeTextoXY(new PDFLocation(828, y, PDFUnit.Pixels), new PDFSize(RIGHT_WIDTH_COL_MIDDLE / 2, 37),
                quantidadeTotal.ToNumero(2, false),
                ARIAL_BOLD_10, PDFTextAlignment.MiddleRight, borderColor: Color.BLACK, padding: PADDING_5);

            y += 37;
            this.PosicaoY = y;

            // Top of the label, kept so the border below encloses the label and the observation
            // box together.
            float colOutrasInformacoes = y;
            AdicionaTextoXY(context.Resources.GetString(Resource.String.txt_outrasinformacoes), new PDFLocation(LEFT_WIDTH, y), ARIAL_NORMAL_6_75, new PDFSize(RIGHT_WIDTH_COL_RIGHT, 15), padding: PADDING_3);

            y += 15;

            // Observação Geral
            heightCondGerVenda2 += 60; //Row da baixo
            // The border and the Y advance use heightCondGerVenda2 rather than the measured height
            // of the observation text, which keeps the right column tied to the left one.
            float heightObservacao = AdicionaCaixaDeTextoXY(new PDFLocation(LEFT_WIDTH, y, unit: PDFUnit.Pixels)
                , new PDFSize(RIGHT_WIDTH_COL_RIGHT, heightCondGerVenda2)
                , pedidoDeVenda.observacao, fonte: ARIAL_BOLD_8, padding: PADDING_3, multiline: true);
            heightObservacao = heightCondGerVenda2;
            // The extra 15 covers the label drawn above the box.
            AdicionaRetanguloXY(new PDFLocation(LEFT_WIDTH, colOutrasInformacoes), new PDFSize(RIGHT_WIDTH_COL_RIGHT, heightObservacao + 15), borderColor: iTextSharp.text.Color.BLACK);

            y += heightObservacao;
            this.PosicaoY = y;

            // Narrow column for the vertical delivery label.
            float ColWidthVertical = 32;

            // 74 high, spanning the two 37-high delivery rows beside it.
            AdicionaCaixaDeTextoXY(new PDFLocation(LEFT_WIDTH, y, unit: PDFUnit.Pixels), new PDFSize(ColWidthVertical, 74),
                context.Resources.GetString(Resource.String.txt_entrega)
                , new PDFFont(context, PDFFontFamily.Arial, 9.5f, true)
                , PDFTextAlignment.MiddleCenter, borderColor: Color.BLACK, angle: PDFTextAngle.Vertical);

            // The delivery address is 490 - 32 = 458 wide. Municipio (358) and UF (100) below fill
            // the same span.
            AdicionaRotuloValorXY(new PDFLocation(LEFT_WIDTH + ColWidthVertical, y), RIGHT_WIDTH_COL_RIGHT - ColWidthVertical
                , context.Resources.GetString(Resource.String.CodLocalEntrega)
                , pedidoDeVenda.enderecoEntrega);

            y += 37;
            this.PosicaoY = y;

            AdicionaRotuloValorXY(new PDFLocation(LEFT_WIDTH + ColWidthVertical, y), 358
                , context.Resources.GetString(Resource.String.Municipio)
                , pedidoDeVenda.municipioEntrega);

            AdicionaRotuloValorXY(new PDFLocation(LEFT_WIDTH + ColWidthVertical + 358, y), 100
                , context.Resources.GetString(Resource.String.txt_uf)
                , pedidoDeVenda.ufEntrega);

            y += 37;
            this.PosicaoY = y;

            // Date, issuing branch and code cells: 105 + 285 + 100 = 490.
            AdicionaRotuloValorXY(new PDFLocation(LEFT_WIDTH, y), 105, context.Resources.GetString(Resource.String.Data)
                , pedidoDeVenda.dataEmissao, PDFColor.GAINSBORO);

            AdicionaRotuloValorXY(new PDFLocation(LEFT_WIDTH + 105, y), 285
                , string.Format(context.Resources.GetString(Resource.String.crm_nomenclatura_empresa),
                    MobileContext.Instance.getNomenclaturaFilial(context.Resources.GetString(Resource.String.txt_filial)))
                    .ToUpper()
                , pedidoDeVenda.lojaEmitente);

            AdicionaRotuloValorXY(new PDFLocation(LEFT_WIDTH + 105 + 285, y), 100
                , context.Resources.GetString(Resource.String.txt_codigo_empresaemitente)
                , pedidoDeVenda.codLojaEmitente);

            y += 37;
            this.PosicaoY = y;

            // Two signature boxes of 245 each. The text is bottom-aligned to leave signing space
            // above it.
            AdicionaCaixaDeTextoXY(new PDFLocation(LEFT_WIDTH, y), new PDFSize(RIGHT_WIDTH_COL_MIDDLE / 2, 48),
                string.Format(context.Resources.GetString(Resource.String.txt_assinatura_empresaemitente),
                    MobileContext.Instance.getNomenclaturaFilial(context.Resources.GetString(Resource.String.txt_filial)))
                    .ToUpper(),
                ARIAL_NORMAL_6_75, PDFTextAlignment.BottomCenter, borderColor: Color.BLACK, padding: PADDING_3);
            AdicionaCaixaDeTextoXY(new PDFLocation(LEFT_WIDTH + RIGHT_WIDTH_COL_MIDDLE / 2, y), new PDFSize(RIGHT_WIDTH_COL_MIDDLE / 2, 48),
                    context.Resources.GetString(Resource.String.txt_assinatura_cliente), ARIAL_NORMAL_6_75, PDFTextAlignment.BottomCenter, borderColor: Color.BLACK, padding: PADDING_3);

            // Advances 60 while the boxes are 48 high, leaving a 12-unit gap.
            y += 60;
            this.PosicaoY = y;
            AdicionaCaixaDeTextoXY(new PDFLocation(LEFT_WIDTH, y), new PDFSize(RIGHT_WIDTH_COL_RIGHT, 12),
                context.Resources.GetString(Resource.String.xjNaoPossuiFormularioEmbalagem), ARIAL_NORMAL_6, PDFTextAlignment.MiddleCenter, borderColor: Color.BLACK);

            y += 12;
            this.PosicaoY = y;

            AdicionaRotuloValorXY(new PDFLocation(LEFT_WIDTH, y), 180, context.Resources.GetString(Resource.String.txt_codigo_vendedor)
                , pedidoDeVenda.codVendedor);

            AdicionaRotuloValorXY(new PDFLocation(LEFT_WIDTH + 180, y), 310,
                context.Resources.GetString(Resource.String.txt_vendedor_nome), pedidoDeVenda.vendedor);

            // With short conditions text the right column also ends 385 below topoRodape (37 + 15
            // + 113 + 74 + 37 + 60 + 12 + 37), level with the left column.
            y += 37;
            this.PosicaoY = y;

            #endregion Right Side -Right-
        }

        /// <summary>
        /// Fecha o pptDocumento e seus objetos internos, encapsulando o resultado.
        /// </summary>
        public void EndPDF()
        {
            // The document closes first so iText writes the remaining page content before the
            // writer and the file stream are released.
            this.document.Close();
            this.writer.Close();
            this.fileStream.Close();
        }

        /// <summary>
        /// Obtem um objeto de Intent para abertura de um PDF no dispositivo.
        /// </summary>
        /// <returns>Objeto de intent</returns>
        public Intent GetIntent()
        {
            // get the reference to the file to be shared.
            Java.IO.File file = new Java.IO.File(this.filePath);
            Android.Net.Uri localAbsoluteUri;
            // API level 19 and below accept a file URI directly. Newer versions get a FileProvider
            // content URI instead.
            if ((int)Build.VERSION.SdkInt <= 19)
            {
                localAbsoluteUri = Android.Net.Uri.FromFile(file);
            }
            else
            {
                // The authority is the package name plus ".provider". It must match a FileProvider
                // declared in the app manifest whose configured paths include the CRM_Arquivos
                // folder.
                localAbsoluteUri = Android.Support.V4.Content.FileProvider.GetUriForFile(Android.App.Application.Context,
                    Android.App.Application.Context.PackageName + ".provider",
                    file);
            }
            var intent = new Intent(Intent.ActionView);
            intent.SetDataAndType(localAbsoluteUri, "application/pdf");
            // Lets the receiving viewer app read the content URI.
            intent.SetFlags(ActivityFlags.GrantReadUriPermission);
            return intent;
        }

        public void NovaPagina(bool temMaisDados = false)
        {
            // After NewPage, the cursor returns to the top, the page number advances, and the
            // notice and number are redrawn. With temMaisDados the column header is repeated and
            // PosicaoY ends at 35.
            this.document.NewPage();
            this.GuardaPosicaoY(0);
            this.Pagina++;
            CreateFixedElementsOnPage();
            if (temMaisDados) CreateDataHeader(0, 35);
        }

        #endregion - Geral -

        #region Helpers

        /// <summary>
        /// Same shift as the PosicaoY setter, done without going through the property.
        /// </summary>
        private void GuardaPosicaoY(float Y)
        {
            ultimaPosicaoYAnterior = this.ultimaPosicaoY;
            ultimaPosicaoY = Y;
        }

        /// <summary>
        /// Y is in pixels and is converted before being compared with the usable page height. True
        /// means a page was added, and the caller must restart near the top.
        /// </summary>
        private bool VerificaNovaPagina(float Y, bool temMaisDados = false)
        {
            if (DCUtils.px2pt(Y) > PageHeight)
            {
                NovaPagina(temMaisDados);
                return true;
            }
            else
                return false;
        }

        /// <summary>
        /// Report Y grows downward from the top of the content area, while iText's Y grows upward
        /// from the page bottom. The position is therefore subtracted from the content top.
        /// </summary>
        private float PosicaoRealY(float Y)
        {
            return PageHeight + DCUtils.pt2px(margins.Top) - Y;
        }

        /// <summary>
        /// X only needs the left margin added.
        /// </summary>
        private float PosicaoRealX(float X)
        {
            return margins.Left + X;
        }

        private float PageWidth
        {
            get
            {
                // Usable width after removing the left and right margins.
                return (pageSize.Width - (margins.Left + margins.Right));
            }
        }

        private float PageHeight
        {
            get
            {
                // Usable height. Every page-break test and Y flip uses this value.
                return (pageSize.Height - (margins.Top + margins.Bottom));
            }
        }

        #endregion Helpers

        #region - Desenhos -

        /// <summary>
        /// Draws an optional box and text and returns the height used, in pixels. With simulate
        /// nothing is drawn and only the height comes back, which CreateFooter uses for measuring.
        /// </summary>
        public float AdicionaCaixaDeTextoXY(PDFLocation location, PDFSize size, string texto, PDFFont fonte, PDFTextAlignment alinhamento = PDFTextAlignment.TopLeft,
            Color foreColor = default, Color borderColor = default, Color backgroundColor = default, PDFPadding padding = null, bool multiline = false, PDFTextAngle angle = PDFTextAngle.Horizontal
            , bool simulate = false
        )
        {
            padding = padding ?? new PDFPadding(0, PDFUnit.Pixels);
            // Single-line boxes paint border and background before the text, so the fill lies
            // underneath it. The default colours are null, meaning none is wanted.
            if (!simulate && !multiline)
            {
                if (borderColor != null
                    || backgroundColor != null)
                {
                    this.AdicionaRetanguloXY(location, size, borderColor, backgroundColor);
                }
            }

            // Text height plus top and bottom padding. For single-line text, AdicionaTextoXY
            // returns the box height unchanged.
            float result = AdicionaTextoXY(texto, location, fonte, size, alinhamento, foreColor, padding, multiline, angle, simulate) + (padding.Top + padding.Bottom);

            // Multiline boxes get their border only after measuring, so it matches the grown text
            // height. The background colour is not used in this path.
            if (!simulate && multiline && borderColor != null)
            {
                AdicionaRetanguloXY(location, new PDFSize(size.Width, result, PDFUnit.Points), borderColor);
            }

            return DCUtils.pt2px(result);
        }

        /// <summary>
        /// Places text in a box and returns a height in points. That is the box height for
        /// single-line text, or the measured column height for multiline text, which is never below
        /// the padded box height.
        /// </summary>
        public float AdicionaTextoXY(string texto, PDFLocation location, PDFFont fonte, PDFSize size, PDFTextAlignment alinhamento = PDFTextAlignment.TopLeft, Color foreColor = default
            , PDFPadding padding = null, bool multiline = false, PDFTextAngle angle = PDFTextAngle.Horizontal, bool simulate = false
        )
        {
            padding = padding ?? new PDFPadding(0, PDFUnit.Pixels);
            int hAlign, vAlign;
            float X, Y;
            // The enum's integer value becomes ShowTextAligned's rotation, which iText takes in
            // degrees.
            float textAngle = (int)angle;

            PDFSize containerSize = new PDFSize(size.Width, size.Height, PDFUnit.Points);
            PDFPadding halfPadding = new PDFPadding(padding.Top, padding.Left, padding.Bottom, padding.Right, PDFUnit.Points);

            // Vertical text is centred on the box using fixed offsets of 3 and 5.
            if (angle == PDFTextAngle.Vertical)
            {
                hAlign = PdfContentByte.ALIGN_CENTER;
                X = location.X + size.Width / 2 + padding.Left + 3;
                Y = location.Y + size.Height / 2 + fonte.Size / 2 - padding.Bottom - 5;
            }
            else
            {
                // ShowTextAligned positions the baseline. Top alignments add the font size to drop
                // it one text height below the top edge. Middle ones add half the box and half the
                // font. Bottom ones sit on the bottom edge minus padding.
                switch (alinhamento)
                {
                    default:
                    case PDFTextAlignment.TopLeft:
                        hAlign = PdfContentByte.ALIGN_LEFT;
                        X = location.X + padding.Left;
                        Y = location.Y + fonte.Size + padding.Top;
                        break;

                    case PDFTextAlignment.TopCenter:
                        hAlign = PdfContentByte.ALIGN_CENTER;
                        X = location.X + (size.Width / 2);
                        Y = location.Y + fonte.Size + padding.Top;
                        break;

                    case PDFTextAlignment.TopRight:
                        hAlign = PdfContentByte.ALIGN_RIGHT;
                        X = location.X + size.Width - padding.Right;
                        Y = location.Y + fonte.Size + padding.Top;
                        break;

                    case PDFTextAlignment.MiddleLeft:
                        hAlign = PdfContentByte.ALIGN_LEFT;
                        X = location.X + padding.Left;
                        Y = location.Y + (size.Height / 2) + (fonte.Size / 2);
                        break;

                    case PDFTextAlignment.MiddleCenter:
                        hAlign = PdfContentByte.ALIGN_CENTER;
                        X = location.X + (size.Width / 2);
                        Y = location.Y + (size.Height / 2) + (fonte.Size / 2);
                        break;

                    case PDFTextAlignment.MiddleRight:
                        hAlign = PdfContentByte.ALIGN_RIGHT;
                        X = location.X + (size.Width - padding.Right);
                        Y = location.Y + (size.Height / 2) + (fonte.Size / 2);
                        break;

                    case PDFTextAlignment.BottomLeft:
                        hAlign = PdfContentByte.ALIGN_LEFT;
                        X = location.X + padding.Left;
                        Y = location.Y + (size.Height - padding.Bottom);
                        break;

                    case PDFTextAlignment.BottomCenter:
                        hAlign = PdfContentByte.ALIGN_CENTER;
                        X = location.X + (size.Width / 2);
                        Y = location.Y + (size.Height - padding.Bottom);
                        break;

                    case PDFTextAlignment.BottomRight:
                        hAlign = PdfContentByte.ALIGN_RIGHT;
                        X = location.X + (size.Width - padding.Right);
                        Y = location.Y + (size.Height - padding.Bottom);
                        break;
                }
            }

            // The fill colour sets the glyph colour, black when none is given. It stays set on the
            // content stream afterwards because no state is saved here.
            contentByte.SetColorFill(foreColor ?? Color.BLACK);

            if (!multiline)
            {
                if (!simulate)
                {
                    contentByte.BeginText();
                    contentByte.SetFontAndSize(fonte.ToBaseFont(), fonte.Size);
                    contentByte.ShowTextAligned(hAlign, texto, PosicaoRealX(X), PosicaoRealY(Y), textAngle);
                    contentByte.EndText();
                }

                // Single-line text is not measured, and the given height is returned.
                return size.Height;
            }

            Phrase phrase = new Phrase(texto, fonte.ToFont());
            // Line spacing is the font size plus 1.25, e.g. 9.25 for size 8.
            float leading = fonte.Size + 1.25f;
            int paragraphAlign = Element.ALIGN_TOP;

            // Removes the baseline offset added above, so the column starts at the box's top edge
            // plus padding.
            Y = Y - fonte.Size;
            float containerWidth = containerSize.Width - (halfPadding.Left + halfPadding.Right);
            float containerHeight = containerSize.Height - (halfPadding.Top + halfPadding.Bottom); //se o text tiver 2 linhas eh preciso diminuir o padding inferior

            // These are the column's left, top, right and bottom edges in iText coordinates.
            // Despite its name, columnHeight is the bottom edge, not a height.
            float columnX = PosicaoRealX(X);
            float columnY = PosicaoRealY(Y);
            float columnWidth = PosicaoRealX(X + containerWidth);
            float columnHeight = PosicaoRealY(Y + containerHeight);
            int go = 0;

            var test = new ColumnText(contentByte);

            test.AddText(phrase);
            test.SetSimpleColumn(columnX, columnY, columnWidth, columnHeight, leading, paragraphAlign);
            // Trial layout in simulate mode. Each time text remains, the bottom edge moves down by
            // (font size + leading) × 1.75, e.g. (8 + 9.25) × 1.75 = 30.1875 for size 8, until
            // everything fits.
            go = test.Go(simulate: true);
            while (ColumnText.HasMoreText(go))
            {
                columnHeight -= (fonte.Size + leading) * 1.75f;
                test.SetSimpleColumn(columnX, columnY, columnWidth, columnHeight);
                go = test.Go(simulate: true);
            }

            // Top minus bottom gives the final column height. A 40-high container with no padding
            // whose text needs one extra step yields 70.1875.
            float columnAux = columnY - columnHeight;

            containerHeight = columnAux;
            columnHeight = PosicaoRealY(Y + containerHeight);

            // The real drawing reuses the measured column, so the text is laid out the same way as
            // in the trial.
            if (!simulate)
            {
                var aux = new ColumnText(contentByte);
                aux.AddText(phrase);

                aux.SetSimpleColumn(columnX, columnY, columnWidth, columnHeight, leading, paragraphAlign);
                go = aux.Go(simulate: false);
            }

            return columnAux;
        }

        /// <summary>
        /// Without a location, the text goes on the current cursor row at PageWidth / 2. Without a
        /// size, the box spans the page width and is one font size high.
        /// </summary>
        public float AdicionaTextoCentralizado(string texto, PDFFont fonte, PDFLocation location = null, PDFSize size = null, Color foreColor = default)
        {
            location = location ?? new PDFLocation(PageWidth / 2, this.ultimaPosicaoY, unit: PDFUnit.Points);
            size = size ?? new PDFSize(PageWidth, fonte.Size, unit: PDFUnit.Points);

            return AdicionaTextoXY(texto, location, fonte, size, PDFTextAlignment.MiddleCenter, foreColor);
        }

        /// <summary>
        /// Draws an image into a padded box and returns true in every case. A null image draws
        /// nothing.
        /// </summary>
        public bool AdicionaImagemXY(byte[] imagem, PDFLocation location, PDFSize size, PDFPadding padding, PDFImageSizing sizing = PDFImageSizing.StretchImage)
        {
            if (imagem == null) return true;
            padding = padding ?? new PDFPadding(0, PDFUnit.Pixels);
            PDFLocation locationAux = new PDFLocation(location.X + padding.Left, location.Y + padding.Top, unit: PDFUnit.Points);
            PDFSize sizeAux = new PDFSize(size.Width - (padding.Left + padding.Right), size.Height - (padding.Top + padding.Bottom), unit: PDFUnit.Points);

            Image inst = Image.GetInstance(imagem);
            inst.BackgroundColor = Color.WHITE;

            switch (sizing)
            {
                case PDFImageSizing.StretchImage:
                    // Each side is capped at both the image's own size and the box, so the image
                    // is never enlarged and its aspect ratio can change. A result narrower than
                    // the box is centred horizontally.
                    inst.ScaleAbsolute(Math.Min(inst.Width, sizeAux.Width), Math.Min(inst.Height, sizeAux.Height));
                    if (inst.Width < sizeAux.Width)
                    {
                        locationAux.X += (sizeAux.Width - inst.Width) / 2;
                    }
                    // iText positions images by their lower-left corner, so the scaled height is
                    // added before flipping.
                    inst.SetAbsolutePosition(PosicaoRealX(locationAux.X), PosicaoRealY(locationAux.Y + inst.ScaledHeight));
                    break;

                case PDFImageSizing.Squeeze:
                    // Each ratio is box over image, so it is below 1 where the image is larger.
                    // The smaller ratio is used, shrinking a larger image and enlarging a smaller
                    // one to fit both sides. For example, a 400×100 image in a 200×100 box gives
                    // ratios 0.5 and 1, so it is scaled to 50%.
                    var Wratio = (float)sizeAux.Width / (float)inst.Width;
                    var Hratio = (float)sizeAux.Height / (float)inst.Height;

                    float ratio = 0;
                    if (inst.Width > sizeAux.Width || inst.Height > sizeAux.Height)
                    {
                        ratio = Math.Min(Wratio, Hratio);
                    }
                    else
                    {
                        ratio = Math.Min(Wratio, Hratio);
                    }

                    // Floors to a whole percent, e.g. 0.4567 becomes 45, so the scaled image does
                    // not exceed the box.
                    ratio = (float)Math.Floor((double)ratio * 100);
                    inst.ScalePercent(ratio);

                    // Centres the scaled image in the box on both axes. Y then moves to the
                    // image's lower edge for iText.
                    var Xpercent = ((sizeAux.Width / 2) - (inst.ScaledWidth / 2));
                    locationAux.X += Xpercent;

                    var Ypercent = ((sizeAux.Height / 2) - (inst.ScaledHeight / 2));
                    locationAux.Y += Ypercent + inst.ScaledHeight;

                    inst.SetAbsolutePosition(PosicaoRealX(locationAux.X), PosicaoRealY(locationAux.Y));
                    break;
            }

            contentByte.AddImage(inst);
            return true;
        }

        public bool AdicionaRetanguloXY(PDFLocation location, PDFSize size, Color borderColor = default, Color backgroundColor = default)
        {
            // Saving and restoring state keeps the line width and colours set here from leaking
            // into later drawing.
            contentByte.SaveState();
            // The rectangle's origin is its lower-left corner, so the flip uses the box's bottom
            // edge (Y + height).
            contentByte.Rectangle(PosicaoRealX(location.X), PosicaoRealY(location.Y + size.Height),
                size.Width, size.Height);

            if (borderColor != null)
            {
                contentByte.SetLineWidth(0.75f);
                contentByte.SetColorStroke(borderColor);
            }

            if (backgroundColor != null)
            {
                contentByte.SetColorFill(backgroundColor);
            }

            // With neither colour, the path is built but not painted.
            if (borderColor != null
                && backgroundColor != null)
            {
                contentByte.FillStroke();
            }
            else
            {
                if (borderColor != null)
                    contentByte.Stroke();
                else if (backgroundColor != null)
                    contentByte.Fill();
            }

            contentByte.RestoreState();

            return true;
        }

        /// <summary>
        /// Draws a bordered cell with a small label on top and a bold value below. The total height
        /// is 37 × alturasMultiplicador, e.g. 74 for 2, and the border defaults to black.
        /// </summary>
        public bool AdicionaRotuloValorXY(PDFLocation location, float largura, string rotulo, string valor
            , Color backgroundColor = default, Color borderColor = default, int alturasMultiplicador = 1, bool quebrarLinha = false)
        {
            float tamanhoRotulo = 15;
            float tamanhoValor = 22 * alturasMultiplicador;

            AdicionaRetanguloXY(location, new PDFSize(largura, (tamanhoRotulo * alturasMultiplicador) + tamanhoValor),
                borderColor ?? Color.BLACK, backgroundColor);
            if (!string.IsNullOrEmpty(rotulo))
            {
                AdicionaTextoXY(rotulo, location
                    , ARIAL_NORMAL_6_75, new PDFSize(largura, tamanhoRotulo), padding: PADDING_3);
            }

            // The value starts 15 pixels under the top. An empty label or value leaves that part
            // blank, but the box is still drawn.
            if (!string.IsNullOrEmpty(valor))
            {
                // quebrarLinha switches to multiline layout so long values wrap inside the cell.
                AdicionaTextoXY(valor, new PDFLocation(location.X, location.Y + DCUtils.px2pt(tamanhoRotulo), unit: PDFUnit.Points)
                    , ARIAL_BOLD_8, new PDFSize(largura, tamanhoValor), PDFTextAlignment.MiddleLeft, padding: PADDING_3, multiline: quebrarLinha);
            }

            return true;
        }

        /// <summary>
        /// Draws a bordered column title cell with centred text.
        /// </summary>
        private bool AdicionaCabecalhoColunaXY(PDFLocation location, PDFSize size, string rotulo)
        {
            AdicionaRetanguloXY(location, size, borderColor: Color.BLACK);
            if (!string.IsNullOrEmpty(rotulo))
            {
                // The combined code-and-producer title built by CreateDataHeader is split into two
                // lines, placed 4 units above and below the box's middle.
                if (rotulo.Equals(context.Resources.GetString(Resource.String.crm_codigo) + " " + context.Resources.GetString(Resource.String.txt_produtor)))
                {
                    float y = location.Y - 4;
                    AdicionaTextoCentralizado(context.Resources.GetString(Resource.String.crm_codigo), ARIAL_NORMAL_6_75, new PDFLocation(location.X, y, unit: PDFUnit.Points), size);

                    y = location.Y + 4;
                    AdicionaTextoCentralizado(context.Resources.GetString(Resource.String.txt_produtor), ARIAL_NORMAL_6_75, new PDFLocation(location.X, y, unit: PDFUnit.Points), size);
                }
                else
                {
                    AdicionaTextoCentralizado(rotulo, ARIAL_NORMAL_6_75, location: location, size: size);
                }
            }
            return true;
        }

        /// <summary>
        /// Draws a bordered table cell and returns its height in the unit of size. Multiline values
        /// can make the cell taller.
        /// </summary>
        public float AdicionaValorColunaXY(PDFLocation location, PDFSize size, string valor, PDFTextAlignment alinhamento = PDFTextAlignment.TopLeft, bool Multiline = false)
        {
            float valueHeight = 0;
            if (!string.IsNullOrEmpty(valor))
            {
                valueHeight = AdicionaTextoXY(valor, location
                    , ARIAL_BOLD_8, size, alinhamento, Color.BLACK, PADDING_3, Multiline);
                if (Multiline)
                {
                    // The measured height is in points, so a pixel box height is converted before
                    // comparing.
                    var size1 = size.Unit == PDFUnit.Pixels ? DCUtils.px2pt(size.Height) : size.Height;
                    if (valueHeight - 5 > size1)
                    {
                        // This assigns to the caller's PDFSize object, so the rectangle below and
                        // the returned height both use the grown value. For a box 52 high in
                        // points, a measured 60 gives 55.
                        size.Height = valueHeight - 5;
                    }
                }
            }
            AdicionaRetanguloXY(location, size, borderColor: Color.BLACK);

            return size.Unit == PDFUnit.Pixels ? DCUtils.pt2px(size.Height) : size.Height;
        }

        #endregion - Desenhos -

        #region Linha
        /// <summary>
        /// Draws one product row across the four data columns and returns the Y for the next row.
        /// </summary>
        public float AdicionaLinhaValoresXY(PedidoDeVenda pedidoDeVenda, float Y, float height = 20)
        {
            // On a page break the row moves to Y 35, just below the column header that NovaPagina
            // repeats.
            if (VerificaNovaPagina((Y + height), temMaisDados: true)) Y = 35;

            // The product description is measured at 403 wide in 8-point Arial. Above 30, the row
            // grows to the measured height plus 10 and the text is top-aligned, e.g. 42 gives 52.
            var myHeight = TextMeter.MeasureTextSize(pedidoDeVenda.produto, 403, 8, "Arial").Height;
            if (myHeight > 30)
            {
                height = myHeight + 10;
            }

            // The product cell is drawn first because its returned height, possibly grown, is
            // reused for the other three cells so the row stays even.
            height = AdicionaValorColunaXY(new PDFLocation(72, Y), new PDFSize(756, height), pedidoDeVenda.produto
                , alinhamento: myHeight > 30 ? PDFTextAlignment.TopLeft : PDFTextAlignment.MiddleLeft
                , Multiline: true);

            AdicionaValorColunaXY(new PDFLocation(0, Y), new PDFSize(72, height), pedidoDeVenda.codigoProduto
            , alinhamento: PDFTextAlignment.MiddleRight, false);

            AdicionaValorColunaXY(new PDFLocation(828, Y), new PDFSize(122.5f, height), pedidoDeVenda.embalagem
            , alinhamento: PDFTextAlignment.MiddleLeft
            , false);

            AdicionaValorColunaXY(new PDFLocation(950.5f, Y), new PDFSize(122.5f, height)
                , pedidoDeVenda.quantidade.ToNumero(numeroDecimais: 4)
                , alinhamento: PDFTextAlignment.MiddleRight
                , false);

            Y += height;
            return Y;
        }

        #endregion Linha

        #endregion - M E T H O D S -
    }
}
