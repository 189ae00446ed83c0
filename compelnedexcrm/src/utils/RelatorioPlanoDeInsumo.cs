/*
 * Builds a landscape A4 PDF report of a partner's input plan with iTextSharp, saves it under the
 * app data folder and returns an Android intent to view it. The code needs this call order: the
 * constructor, BeginPDF, DataBinding, then CreateReportHeader, CreateParceiroPlanoHeader, the band
 * methods for items, receipts, billing and summary, CreateFooter, EndPDF and finally GetIntent.
 * Every drawing method works in top-down coordinates and shares the running PosicaoY cursor, and
 * PosicaoRealX and PosicaoRealY translate those values into PDF space. When the next row would
 * pass Y 690, the band methods first close their boxes and start a new page. The new page redraws
 * the report header, which leaves the cursor at 130.
 */
using Android.Content;
using Android.OS;
using CRM.DAO;
using com.pelnedex.crm.arquitetura.cm.geral;
using com.pelnedex.crm.arquitetura.repository.configuracao;
using CRM_Mobile.Data.com.pelnedex.arquitetura.repository.empresa;
using com.pelnedex.crm.arquitetura.repository.pedido;
using com.pelnedex.crm.arquitetura.repository.planoinsumos;
using com.pelnedex.crm.domain.configuracao;
using com.pelnedex.crm.domain.local;
using com.pelnedex.crm.domain.planoinsumos;
using com.pelnedex.crm.utils;
using iTextSharp.text;
using iTextSharp.text.pdf;
using System;
using System.Collections.Generic;
using System.Data;
using System.IO;
using Xamarin.Essentials;
using System.Linq;
using System.Text;
using static com.pelnedex.crm.arquitetura.repository.planoinsumos.PlanoDeInsumoParceiroRepository;

namespace com.pelnedex.crm.utils
{
    /// <summary>
    /// Holds the open document, writer and content byte from BeginPDF until EndPDF, so one instance
    /// produces one file. None of the Adiciona drawing methods can draw until BeginPDF has run.
    /// </summary>
    public class RelatorioPlanoDeInsumo
    {
        /// <summary>
        /// Android context, used to build the fonts and to read the string resources for the page
        /// labels and headings.
        /// </summary>
        private Context context { get; set; }

        private string _fileName;
        /// <summary>
        /// Setting the name also creates the CRM_Arquivos folder under the app data directory when
        /// it is missing, and derives filePath from that folder. filePath is therefore set as soon
        /// as the constructor assigns fileName.
        /// </summary>
        public string fileName
        {
            get { return _fileName; }
            private set
            {
                _fileName = value;

                Java.IO.File davidirCardioPDF = new Java.IO.File(System.IO.Path.Combine(FileSystem.AppDataDirectory, "CRM_Arquivos"));
                if (!davidirCardioPDF.Exists())
                {
                    davidirCardioPDF.Mkdirs();
                }
                filePath = System.IO.Path.Combine(davidirCardioPDF.AbsolutePath, _fileName);
            }
        }
        /// <summary>
        /// Full path of the PDF. BeginPDF creates or replaces this file and GetIntent shares it.
        /// </summary>
        public string filePath { get; private set; }
        /// <summary>
        /// Current page number. BeginPDF sets it to 1, NovaPagina increments it and
        /// CreateFixedElementsOnPage prints it.
        /// </summary>
        public int Pagina { get; private set; }
        /// <summary>
        /// Vertical drawing cursor, measured downward from the top of the content area. Headers and
        /// bands place each row at this value and then advance it by the row height. Every write
        /// keeps the old value in ultimaPosicaoYAnterior.
        /// </summary>
        public float PosicaoY
        {
            get { return ultimaPosicaoY; }
            set
            {
                ultimaPosicaoYAnterior = ultimaPosicaoY;
                ultimaPosicaoY = value;
            }
        }

        /// <summary>
        /// Cursor value before its last change, written both by the PosicaoY setter and by
        /// GuardaPosicaoY.
        /// </summary>
        private float ultimaPosicaoYAnterior;
        private float ultimaPosicaoY;

        /// <summary>
        /// Stream, document, writer and content byte are created in BeginPDF and closed in EndPDF.
        /// Every Adiciona method draws through contentByte.
        /// </summary>
        private FileStream fileStream;
        private Document document;
        private PdfWriter writer;
        private PdfContentByte contentByte;

        /// <summary>
        /// Page rectangle, set to landscape A4 by the constructor. PageWidth and PageHeight
        /// subtract the margins from it.
        /// </summary>
        private Rectangle pageSize;

        private PDFMargin margins;

        private ConfiguracaoRepository configuracaoDAO = ConfiguracaoRepository.Instance;
        private PedidoRepository pedidoDAO = PedidoRepository.Instance;

        // TAMANHOS DAS FONTES
        private PDFFont COURIER_BOLD_15_75;
        private PDFFont ARIAL_NORMAL_6;
        private PDFFont ARIAL_BOLD_6_75;
        private PDFFont ARIAL_BOLD_7_25;
        private PDFFont ARIAL_NORMAL_6_75;
        private PDFFont ARIAL_BOLD_8;
        private PDFFont ARIAL_NORMAL_8;
        private PDFFont ARIAL_BOLD_10;
        private PDFFont ARIAL_NORMAL_10;
        private PDFFont ARIAL_BOLD_13;
        private PDFFont ARIAL_NORMAL_13;
        private PDFFont ARIAL_BOLD_16;
        private PDFFont ARIAL_NORMAL_16;

        /// <summary>
        /// Shared paddings in pixels: 3 for the label and value text in AdicionaRotuloValorXY, 5
        /// around the logo.
        /// </summary>
        private PDFPadding PADDING_3 = new PDFPadding(3, PDFUnit.Pixels);
        private PDFPadding PADDING_5 = new PDFPadding(5, PDFUnit.Pixels);


        /// <summary>
        /// Assigns fileName first, so the folder and filePath exist before BeginPDF. The page is
        /// fixed to A4 rotated to landscape, which iText gives as 842 by 595 points, with margins
        /// built from PDFMargin(24, Points). Every font is prepared here once, using the context.
        /// </summary>
        public RelatorioPlanoDeInsumo(Context context, string fileName)
        {
            this.fileName = fileName;
            pageSize = PageSize.A4.Rotate();
            margins = new PDFMargin(24, PDFUnit.Points);
            this.context = context;

            // TAMANHO DAS FONTES
            COURIER_BOLD_15_75 = new PDFFont(context, PDFFontFamily.Courier, 15.75f, true);
            ARIAL_NORMAL_6 = new PDFFont(context, PDFFontFamily.Arial, 6, false);
            ARIAL_BOLD_6_75 = new PDFFont(context, PDFFontFamily.Arial, 6.75f, true);
            ARIAL_NORMAL_6_75 = new PDFFont(context, PDFFontFamily.Arial, 6.75f, false);
            ARIAL_BOLD_7_25 = new PDFFont(context, PDFFontFamily.Arial, 7.25f, false);
            ARIAL_BOLD_8 = new PDFFont(context, PDFFontFamily.Arial, 8, true);
            ARIAL_NORMAL_8 = new PDFFont(context, PDFFontFamily.Arial, 8, false);
            ARIAL_BOLD_10 = new PDFFont(context, PDFFontFamily.Arial, 10, true);
            ARIAL_NORMAL_10 = new PDFFont(context, PDFFontFamily.Arial, 10, false);
            ARIAL_BOLD_13 = new PDFFont(context, PDFFontFamily.Arial, 13, true);
            ARIAL_NORMAL_13 = new PDFFont(context, PDFFontFamily.Arial, 13, false);
            ARIAL_BOLD_16 = new PDFFont(context, PDFFontFamily.Arial, 16, true);
            ARIAL_NORMAL_16 = new PDFFont(context, PDFFontFamily.Arial, 16, false);
        }

        /// <summary>
        /// Opens the file with FileMode.Create, so an existing file of the same name is replaced.
        /// The author metadata comes from the current company name. Page 1 gets its footer labels
        /// at once, so callers start on a page that already has them.
        /// </summary>
        public void BeginPDF()
        {
            fileStream = new FileStream(filePath ?? string.Empty, FileMode.Create);
            // Copies the stored page size into a new Rectangle, which is then passed to Document
            // together with the four margins.
            pageSize = new Rectangle(pageSize.Width, pageSize.Height);
            document = new Document(pageSize, margins.Left, margins.Right, margins.Top, margins.Bottom);
            writer = PdfWriter.GetInstance(document, fileStream);

            document.AddAuthor(MobileContext.Instance.getEmpresaNome());
            document.AddCreator("Pelnedex Software - Clover CRM");

            // The document has to be open before anything is drawn on DirectContent. Pagina
            // restarts at 1 for each new file.
            document.Open();
            contentByte = writer.DirectContent;
            Pagina = 1;
            CreateFixedElementsOnPage();
        }

        /// <summary>
        /// Método responsável por todos os elementos que são comuns a todas as páginas, como
        /// cabeçalho e rodapé com os textos fixos e variáveis.
        /// Este método TEM que ser executado assim que uma nova página for criada
        /// </summary>
        private void CreateFixedElementsOnPage()
        {

            // Both labels sit at PageHeight plus 26 pixels, which is past the bottom of the
            // content area in top-down coordinates. The generated-by label goes at the left edge.
            // The page label, formatted with Pagina, is right-aligned in a 100-pixel box that ends
            // at PageWidth.
            AdicionaTextoXY(context.Resources.GetString(Resource.String.label_gerado_relatorio), new PDFLocation(0, PageHeight + DCUtils.px2pt(26), PDFUnit.Points), new PDFFont(context, PDFFontFamily.Arial, 4, false), new PDFSize(100, 8, PDFUnit.Pixels), PDFTextAlignment.MiddleLeft, null, new PDFPadding(0, 2, 0, 2, PDFUnit.Pixels));
            AdicionaTextoXY(string.Format(context.Resources.GetString(Resource.String.label_pagina_relatorio), Pagina), new PDFLocation(PageWidth - DCUtils.px2pt(100), PageHeight + DCUtils.px2pt(26), PDFUnit.Points), new PDFFont(context, PDFFontFamily.Arial, 4, false), new PDFSize(100, 8, PDFUnit.Pixels), PDFTextAlignment.MiddleRight, null, new PDFPadding(0, 2, 0, 2, PDFUnit.Pixels));
        }

        /// <summary>
        /// Plan data bound by DataBinding. The partner header, the footer and the signature line
        /// all read it.
        /// </summary>
        private DadosInsumoParceiro plano;
        /// <summary>
        /// Used in points as the width of the gray heading bars and of the centered titles on them.
        /// </summary>
        private int ricPagewidth = 795; // largura da página
        string titulo = string.Empty;

        /// <summary>
        /// Must run before CreateReportHeader, which prints titulo on every page. It must also run
        /// before CreateParceiroPlanoHeader and CreateFooter, which read plano.
        /// </summary>
        public void DataBinding(DadosInsumoParceiro plano, string titulo)
        {
            this.plano = plano;
            this.titulo = titulo;
        }

        /// <summary>
        /// Draws the page heading at fixed Y positions that do not depend on the incoming cursor.
        /// The logo goes on the left. Four centered company lines sit at Y 10, 30, 50 and 70, in a
        /// 756-pixel area that starts at X 192, beside the 192-pixel logo. The issue date is
        /// right-aligned, followed by a gray bar holding the title. The method ends by setting
        /// PosicaoY to 130, so content on every page that NovaPagina opens also resumes at 130.
        /// </summary>
        public void CreateReportHeader()
        {
            List<ConfiguracaoLogo> cfgLogos = ConfiguracaoRepository.Instance.GetLogo("PARAM_LOGOMARCA_RELATORIO", MobileContext.Instance.getIdGrupoEmpresarial());
            // The logo is drawn only when exactly one logo configuration comes back. With none, or
            // with several, the space stays blank.
            if (cfgLogos != null && cfgLogos.Count == 1)
            {
                AdicionaImagemXY(cfgLogos[0].logo, new PDFLocation(0, -10, PDFUnit.Pixels), new PDFSize(192, 137, PDFUnit.Pixels), PADDING_5, PDFImageSizing.Squeeze);
            }

            // Address data comes from the default location of the current company id.
            Local empresa = EmpresaRepository.Instance.getLocalPadraoEmpresa(MobileContext.Instance.getIdEmpresa());

            PosicaoY = 10;
            AdicionaTextoCentralizado(MobileContext.Instance.getFilialDescricao(), ARIAL_BOLD_10, new PDFLocation(192, PosicaoY, PDFUnit.Pixels), new PDFSize(756, 16, PDFUnit.Pixels));

            PosicaoY = 30;
            AdicionaTextoCentralizado((empresa.endereco + " - " + empresa.bairro + " - CEP: " + empresa.cep), ARIAL_NORMAL_8, new PDFLocation(192, PosicaoY, PDFUnit.Pixels), new PDFSize(756, 16, PDFUnit.Pixels));

            PosicaoY = 50;
            AdicionaTextoCentralizado((empresa.cidadeDescricao + "/" + empresa.siglaUF + " - CNPJ: " + empresa.cnpj + " - IE: " + empresa.inscricaoEstadual), ARIAL_NORMAL_8, new PDFLocation(192, PosicaoY, PDFUnit.Pixels), new PDFSize(756, 16, PDFUnit.Pixels));

            string telefones = "Fone: " + empresa.telefone;
            // The fax part is appended only when a fax is present, which gives "Fone: a - FAX: b"
            // instead of "Fone: a".
            if (!string.IsNullOrEmpty(empresa.fax))
            {
                telefones = telefones + " - FAX: " + empresa.fax;
            }
            PosicaoY = 70;
            AdicionaTextoCentralizado(telefones, ARIAL_NORMAL_8, new PDFLocation(192, PosicaoY, PDFUnit.Pixels), new PDFSize(756, 16, PDFUnit.Pixels));

            // The issue date uses Contexto's current date-time formatted as dd/MM/yyyy. It is
            // right-aligned in a 100-pixel box ending at PageWidth, on the phone line at Y 70 plus
            // 4.
            AdicionaTextoXY(context.Resources.GetString(Resource.String.label_emissao__plano_de_insumo).ToUpper() + ":" + " " + Contexto.Instance.DataHoraAtual.ToString("dd/MM/yyyy"), new PDFLocation(PageWidth - DCUtils.px2pt(100), DCUtils.px2pt(PosicaoY + 4), PDFUnit.Points),
                    ARIAL_NORMAL_8, new PDFSize(100, ARIAL_NORMAL_8.Size, PDFUnit.Pixels), PDFTextAlignment.MiddleRight);

            PosicaoY = 93;
            // The bar is 20 points high and starts at Y 93. The title is centered over it at Y 95.
            AdicionaRetanguloXY(new PDFLocation(0, PosicaoY, PDFUnit.Pixels), new PDFSize(ricPagewidth, 20, PDFUnit.Points), iTextSharp.text.Color.BLACK, iTextSharp.text.Color.LIGHT_GRAY);

            PosicaoY = 95;
            AdicionaTextoCentralizado((titulo).ToUpper(), ARIAL_NORMAL_13, new PDFLocation(0, PosicaoY, PDFUnit.Pixels), new PDFSize(ricPagewidth, ARIAL_NORMAL_13.Size, PDFUnit.Points));

            PosicaoY = 130;
        }

        /// <summary>
        /// Draws two blocks of label/value fields, partner data and then plan data, each with a
        /// gray vertical caption on the left. Every row spans 1010 pixels from X 50, split into
        /// widths that add up to 1010, for example 450 + 450 + 110 or 150 + 550 + 155 + 155. Each
        /// row is 37 tall: 15 for the label and 22 for the value, as drawn by
        /// AdicionaRotuloValorXY. There is no page check here, so the method must start near the
        /// top of a page, as it does right after CreateReportHeader.
        /// </summary>
        public void CreateParceiroPlanoHeader()
        {
            // The sequence is printed right-aligned at the incoming cursor, before the 20-pixel
            // step down below.
            AdicionaTextoXY(string.Format("Sequência: {0}", plano.Sequencia), new PDFLocation(PageWidth - DCUtils.px2pt(100), DCUtils.px2pt(PosicaoY + 4), PDFUnit.Points),
                    ARIAL_NORMAL_8, new PDFSize(100, ARIAL_NORMAL_8.Size, PDFUnit.Pixels), PDFTextAlignment.MiddleRight);

            // bandProdutor is the left strip reserved for the vertical captions. The captions are
            // drawn 10 pixels narrower than the strip, which leaves a gap before the fields.
            int bandProdutor = 50;
            int fareWidth = 1060 - bandProdutor;

            // Moves PosicaoY down by the 37-pixel row height plus the extra gap it is given.
            Func<int, float> incrementaY = (adicional) =>
            {
                PosicaoY += (37 + adicional);
                return PosicaoY;
            };

            // Trace from a cursor of 130: the partner rows land at 150, 187, 224, 261, 298 and
            // 335, so the 222-pixel caption matches six 37-pixel rows. After the extra 10 the plan
            // block starts at 382. Its two rows sit beside a 75-pixel caption, and the method ends
            // with the cursor at 466.
            PosicaoY += 20;
            AdicionaCaixaDeTextoXY(new PDFLocation(0, PosicaoY, PDFUnit.Pixels), new PDFSize((bandProdutor) - 10, 222, PDFUnit.Pixels),
                MobileContext.Instance.getNomenclaturaProdutor(context.Resources.GetString(Resource.String.label_cliente__plano_de_insumo)).ToUpper(), ARIAL_BOLD_13,
                PDFTextAlignment.MiddleCenter, null, iTextSharp.text.Color.BLACK, iTextSharp.text.Color.LIGHT_GRAY, null, false, PDFTextAngle.Vertical);

            AdicionaRotuloValorXY(new PDFLocation(bandProdutor, PosicaoY, PDFUnit.Pixels), fareWidth,
                "Nome/Razão", plano.Parceiro);
            incrementaY(0);
            AdicionaRotuloValorXY(new PDFLocation(bandProdutor, PosicaoY, PDFUnit.Pixels), fareWidth,
                "Endereço", plano.Endereco);
            incrementaY(0);
            AdicionaRotuloValorXY(new PDFLocation(bandProdutor, PosicaoY, PDFUnit.Pixels), 450,
                "Bairro", plano.Bairro);
            AdicionaRotuloValorXY(new PDFLocation(bandProdutor + 450, PosicaoY, PDFUnit.Pixels), 450,
                "Município", plano.Cidade);
            AdicionaRotuloValorXY(new PDFLocation(bandProdutor + 450 + 450, PosicaoY, PDFUnit.Pixels), 110,
                "UF", plano.UF);
            incrementaY(0);
            AdicionaRotuloValorXY(new PDFLocation(bandProdutor, PosicaoY, PDFUnit.Pixels), 700,
                "CNPJ/CPF", plano.CNPJ);
            AdicionaRotuloValorXY(new PDFLocation(bandProdutor + 700, PosicaoY, PDFUnit.Pixels), 310,
                "Inscrição", plano.InscricaoEstadual);
            incrementaY(0);
            AdicionaRotuloValorXY(new PDFLocation(bandProdutor, PosicaoY, PDFUnit.Pixels), 350,
                "Telefone", plano.Telefone);
            AdicionaRotuloValorXY(new PDFLocation(bandProdutor + 350, PosicaoY, PDFUnit.Pixels), 350,
                "Celular", plano.Celular);
            AdicionaRotuloValorXY(new PDFLocation(bandProdutor + 350 + 350, PosicaoY, PDFUnit.Pixels), 310,
                "E-mail", plano.Email);
            incrementaY(0);
            AdicionaRotuloValorXY(new PDFLocation(bandProdutor, PosicaoY, PDFUnit.Pixels), fareWidth,
                "Representante", plano.Usuario);
            incrementaY(10);

            AdicionaCaixaDeTextoXY(new PDFLocation(0, PosicaoY, PDFUnit.Pixels), new PDFSize((bandProdutor) - 10, 75, PDFUnit.Pixels),
                "PLANO", ARIAL_BOLD_13,
                PDFTextAlignment.MiddleCenter, null, iTextSharp.text.Color.BLACK, iTextSharp.text.Color.LIGHT_GRAY, null, false, PDFTextAngle.Vertical);

            AdicionaRotuloValorXY(new PDFLocation(bandProdutor, PosicaoY, PDFUnit.Pixels), 700,
                "Plano de Insumo", plano.PlanoInsumo);
            AdicionaRotuloValorXY(new PDFLocation(bandProdutor + 700, PosicaoY, PDFUnit.Pixels), 155,
                "Safra", plano.Safra);
            AdicionaRotuloValorXY(new PDFLocation(bandProdutor + 700 + 155, PosicaoY, PDFUnit.Pixels), 155,
                "Parceiro adquiriu Pacote?", plano.Pacote);
            incrementaY(0);
            AdicionaRotuloValorXY(new PDFLocation(bandProdutor, PosicaoY, PDFUnit.Pixels), 150,
                "Sequência", plano.Sequencia.ToString());
            AdicionaRotuloValorXY(new PDFLocation(bandProdutor + 150, PosicaoY, PDFUnit.Pixels), 550,
                "Identificação", plano.Identificacao);
            AdicionaRotuloValorXY(new PDFLocation(bandProdutor + 150 + 550, PosicaoY, PDFUnit.Pixels), 155,
                "Cultura", plano.Cultura);
            AdicionaRotuloValorXY(new PDFLocation(bandProdutor + 150 + 550 + 155, PosicaoY, PDFUnit.Pixels), 155,
                "Plano de Troca por Cereal?", plano.Troca);
            incrementaY(10);

        }

        /// <summary>
        /// Draws the items table, grouped by payment date. Item rows have no borders of their own.
        /// Instead, FecharBand draws one tall rectangle per column from topCaixas down to the
        /// cursor, and these form the vertical grid of a whole date group. top marks where the band
        /// began on the current page and is used for the gray caption; topCaixas marks where the
        /// current group's rows began. Totals add up all items, not each date. Unlike the other
        /// bands, an empty list still draws the titles and a totals row of zeros.
        /// </summary>
        public void CreateBandInsumos(List<DadosInsumoParceiro_Insumos> insumos)
        {
            // Row height. The column widths 70, 335, 50, 90, 155, 155 and 155 add up to
            // localWidth, 1010, starting at X 50.
            float Height = 20;
            float inicio = 50f;
            float localWidth = 1060f - inicio;
            float top = PosicaoY;
            float topCaixas = top;

            decimal totalBruto = 0;
            decimal totalLiquido = 0;

            float X = inicio;
            // Returns the width it receives and moves X past it. C# evaluates arguments left to
            // right, so each PDFLocation reads X before setX in the same call advances it.
            // Successive cells therefore sit side by side.
            Func<float, float> setX = (tamanho) =>
            {
                X = X + tamanho;
                return tamanho;
            };

            // Closes the current date group: each column rectangle spans from topCaixas down to
            // the cursor. For example, a group of three rows that started at 300 gets 60-pixel
            // boxes.
            Action FecharBand = () =>
            {
                float bandHeight = PosicaoY - topCaixas;
                X = inicio;
                AdicionaRetanguloXY(new PDFLocation(X, topCaixas, PDFUnit.Pixels), new PDFSize(setX(70), bandHeight, PDFUnit.Pixels), iTextSharp.text.Color.BLACK);
                AdicionaRetanguloXY(new PDFLocation(X, topCaixas, PDFUnit.Pixels), new PDFSize(setX(335), bandHeight, PDFUnit.Pixels), iTextSharp.text.Color.BLACK);
                AdicionaRetanguloXY(new PDFLocation(X, topCaixas, PDFUnit.Pixels), new PDFSize(setX(50), bandHeight, PDFUnit.Pixels), iTextSharp.text.Color.BLACK);
                AdicionaRetanguloXY(new PDFLocation(X, topCaixas, PDFUnit.Pixels), new PDFSize(setX(90), bandHeight, PDFUnit.Pixels), iTextSharp.text.Color.BLACK);
                AdicionaRetanguloXY(new PDFLocation(X, topCaixas, PDFUnit.Pixels), new PDFSize(setX(155), bandHeight, PDFUnit.Pixels), iTextSharp.text.Color.BLACK);
                AdicionaRetanguloXY(new PDFLocation(X, topCaixas, PDFUnit.Pixels), new PDFSize(setX(155), bandHeight, PDFUnit.Pixels), iTextSharp.text.Color.BLACK);
                AdicionaRetanguloXY(new PDFLocation(X, topCaixas, PDFUnit.Pixels), new PDFSize(setX(155), bandHeight, PDFUnit.Pixels), iTextSharp.text.Color.BLACK);
            };

            // Draws the gray caption from top to the cursor and shortens the word to fit the
            // height: above 90 it prints INSUMO, below 40 it prints I, and otherwise INS. For
            // example, titles 20 + date 20 + one item 20 + totals 23 gives 83, so the caption
            // reads INS.
            Action AdicionaLabelVertical = () =>
            {
                float Yaux = PosicaoY - top;
                AdicionaCaixaDeTextoXY(new PDFLocation(0, top, PDFUnit.Pixels), new PDFSize(inicio - 10, Yaux, PDFUnit.Pixels),
                    Yaux > 90 ? "INSUMO" : Yaux < 40 ? "I" : "INS", ARIAL_BOLD_13,
                    PDFTextAlignment.MiddleCenter, null, iTextSharp.text.Color.BLACK, iTextSharp.text.Color.LIGHT_GRAY, null, false, PDFTextAngle.Vertical);
            };

            // Draws the totals row, 23 tall (20 plus 3), as a gray filled rectangle across the
            // full width. The cells are 405, which covers the TIPO and PRODUTO columns, then 140,
            // 155, 155 and 155, again 1010 in all. If the row would pass the page limit, the
            // caption is closed first and the totals move to a new page.
            Action FinalizarBand = () =>
            {
                float ySoma = 3;
                if (VerificaNovaPagina(PosicaoY + Height + ySoma, true, true))
                {
                    AdicionaLabelVertical();
                    NovaPagina(true);
                    top = PosicaoY;
                }

                AdicionaRetanguloXY(new PDFLocation(inicio, PosicaoY, PDFUnit.Pixels), new PDFSize(localWidth, Height + ySoma, PDFUnit.Pixels), iTextSharp.text.Color.BLACK, iTextSharp.text.Color.LIGHT_GRAY);
                X = inicio;
                AdicionaValorColunaXY(new PDFLocation(X, PosicaoY, PDFUnit.Pixels), new PDFSize(setX(405), Height, PDFUnit.Pixels), "TOTAL GERAL DO PLANO", ARIAL_BOLD_13, 5, PDFTextAlignment.MiddleLeft, false);
                AdicionaValorColunaXY(new PDFLocation(X, PosicaoY, PDFUnit.Pixels), new PDFSize(setX(140), Height, PDFUnit.Pixels), "TOTAL BRUTO", ARIAL_BOLD_13, 5, PDFTextAlignment.MiddleRight, false);
                AdicionaValorColunaXY(new PDFLocation(X, PosicaoY, PDFUnit.Pixels), new PDFSize(setX(155), Height, PDFUnit.Pixels), totalBruto.ToNumero(2), ARIAL_BOLD_13, 5, PDFTextAlignment.MiddleRight, false);
                AdicionaValorColunaXY(new PDFLocation(X, PosicaoY, PDFUnit.Pixels), new PDFSize(setX(155), Height, PDFUnit.Pixels), "TOTAL LIQUIDO", ARIAL_BOLD_13, 5, PDFTextAlignment.MiddleRight, false);
                AdicionaValorColunaXY(new PDFLocation(X, PosicaoY, PDFUnit.Pixels), new PDFSize(setX(155), Height, PDFUnit.Pixels), totalLiquido.ToNumero(2), ARIAL_BOLD_13, 5, PDFTextAlignment.MiddleRight, false);
                PosicaoY += Height + ySoma;
            };

            // Opens a date group with a "PARA PAGAMENTO EM" row whose cells keep their own
            // borders. topCaixas then moves below that row, so the group's column boxes leave it
            // out. A page break here resets both markers first.
            Action<DateTime> novoTitulo = (data) =>
            {
                if (VerificaNovaPagina(PosicaoY + Height, true, true))
                {
                    AdicionaLabelVertical();
                    NovaPagina(true);
                    top = PosicaoY;
                    topCaixas = PosicaoY;
                }
                X = inicio;
                AdicionaValorColunaXY(new PDFLocation(X, PosicaoY, PDFUnit.Pixels), new PDFSize(setX(70), Height, PDFUnit.Pixels), string.Empty);
                AdicionaValorColunaXY(new PDFLocation(X, PosicaoY, PDFUnit.Pixels), new PDFSize(setX(940), Height, PDFUnit.Pixels), "PARA PAGAMENTO EM: " + data.ToString("dd/MM/yyyy"));
                PosicaoY += Height;
                topCaixas = PosicaoY;
            };

            // Draws the column titles. It asks for room for three rows (titles, a date row and one
            // item), so the titles are not left alone at the foot of a page. No caption is drawn
            // on this break, because the band has nothing on the old page yet.
            Action novosTitulosDasColunas = () =>
            {
                if (VerificaNovaPagina(PosicaoY + (Height * 3), true, true))
                {
                    NovaPagina(true);
                    top = PosicaoY;
                }

                X = inicio;
                AdicionaValorColunaXY(new PDFLocation(X, PosicaoY, PDFUnit.Pixels), new PDFSize(setX(70), Height, PDFUnit.Pixels), "TIPO", 5, PDFTextAlignment.MiddleLeft, true);
                AdicionaValorColunaXY(new PDFLocation(X, PosicaoY, PDFUnit.Pixels), new PDFSize(setX(335), Height, PDFUnit.Pixels), "PRODUTO", 5, PDFTextAlignment.MiddleLeft, true);
                AdicionaValorColunaXY(new PDFLocation(X, PosicaoY, PDFUnit.Pixels), new PDFSize(setX(50), Height, PDFUnit.Pixels), "UM", 5, PDFTextAlignment.MiddleLeft, true);
                AdicionaValorColunaXY(new PDFLocation(X, PosicaoY, PDFUnit.Pixels), new PDFSize(setX(90), Height, PDFUnit.Pixels), "QUANTIDADE", 5, PDFTextAlignment.MiddleLeft, true);
                AdicionaValorColunaXY(new PDFLocation(X, PosicaoY, PDFUnit.Pixels), new PDFSize(setX(155), Height, PDFUnit.Pixels), "R$ TOTAL BRUTO", 5, PDFTextAlignment.MiddleLeft, true);
                AdicionaValorColunaXY(new PDFLocation(X, PosicaoY, PDFUnit.Pixels), new PDFSize(setX(155), Height, PDFUnit.Pixels), "R$ UNIT. LÍQUIDO", 5, PDFTextAlignment.MiddleLeft, true);
                AdicionaValorColunaXY(new PDFLocation(X, PosicaoY, PDFUnit.Pixels), new PDFSize(setX(155), Height, PDFUnit.Pixels), "R$ TOTAL LÍQUIDO", 5, PDFTextAlignment.MiddleLeft, true);
                PosicaoY += Height;
            };




            novosTitulosDasColunas();

            // Null until the first item, so the first item always opens a group.
            DateTime? dataPagamentoReferencia = null;

            foreach (DadosInsumoParceiro_Insumos insumo in insumos)
            {
                // A new payment date closes the previous group's boxes, except before the first
                // group, and then starts a new date row. Only adjacent items with equal dates
                // share a group; a date that comes back later opens a new group.
                if (dataPagamentoReferencia == null || !dataPagamentoReferencia.Value.Equals(insumo.DataPagamento))
                {
                    if (dataPagamentoReferencia != null)
                        FecharBand();

                    dataPagamentoReferencia = insumo.DataPagamento;
                    novoTitulo(insumo.DataPagamento);
                    topCaixas = PosicaoY;
                }

                // If the next row would pass Y 690, the group boxes and the caption are closed on
                // this page. The new page then gets the heading, the column titles and fresh
                // markers, but the date row is not repeated.
                if (VerificaNovaPagina(PosicaoY + Height, true, true))
                {
                    FecharBand();
                    AdicionaLabelVertical();
                    NovaPagina(true);
                    top = PosicaoY;
                    novosTitulosDasColunas();
                    topCaixas = PosicaoY;
                }
                // Totals grow before the row is drawn, so every item counts no matter which page
                // it lands on.
                totalBruto += insumo.ValorTotalBruto;
                totalLiquido += insumo.ValorTotalLiquido;

                X = inicio;
                AdicionaValorColunaXY(new PDFLocation(X, PosicaoY, PDFUnit.Pixels), new PDFSize(setX(70), Height, PDFUnit.Pixels), insumo.Tipo, 5, PDFTextAlignment.MiddleLeft, false);
                // The product cell has a 10-pixel left padding instead of 5.
                AdicionaValorColunaXY(new PDFLocation(X, PosicaoY, PDFUnit.Pixels), new PDFSize(setX(335), Height, PDFUnit.Pixels), insumo.Produto, 10, PDFTextAlignment.MiddleLeft, false);
                AdicionaValorColunaXY(new PDFLocation(X, PosicaoY, PDFUnit.Pixels), new PDFSize(setX(50), Height, PDFUnit.Pixels), insumo.UnidadeMedida, 5, PDFTextAlignment.MiddleLeft, false);
                AdicionaValorColunaXY(new PDFLocation(X, PosicaoY, PDFUnit.Pixels), new PDFSize(setX(90), Height, PDFUnit.Pixels), insumo.Quantidade.ToNumero(2), 5, PDFTextAlignment.MiddleRight, false);
                AdicionaValorColunaXY(new PDFLocation(X, PosicaoY, PDFUnit.Pixels), new PDFSize(setX(155), Height, PDFUnit.Pixels), insumo.ValorTotalBruto.ToNumero(2), 5, PDFTextAlignment.MiddleRight, false);
                AdicionaValorColunaXY(new PDFLocation(X, PosicaoY, PDFUnit.Pixels), new PDFSize(setX(155), Height, PDFUnit.Pixels), insumo.ValorUnitarioLiquido.ToNumero(2), 5, PDFTextAlignment.MiddleRight, false);
                AdicionaValorColunaXY(new PDFLocation(X, PosicaoY, PDFUnit.Pixels), new PDFSize(setX(155), Height, PDFUnit.Pixels), insumo.ValorTotalLiquido.ToNumero(2), 5, PDFTextAlignment.MiddleRight, false);
                PosicaoY += Height;
            }

            // The finishing order matters: first the last group's boxes, then the totals, then the
            // caption. The caption comes last so that it also covers the totals row.
            FecharBand();
            FinalizarBand();
            AdicionaLabelVertical();

            // A 10-pixel gap before the next band.
            PosicaoY += 10;

        }

        /// <summary>
        /// Draws the receipts table: a title row, one row per receipt and a totals row, with a
        /// caption on the left. Here AdicionaLabelVertical draws both the column rectangles and the
        /// caption, from top down to the cursor. An empty list draws nothing and leaves the cursor
        /// where it was.
        /// </summary>
        public void CreaterBandRecebimento(List<DadosInsumoParceiro_Recebimento> recebimentos)
        {
            if (recebimentos.Count == 0) return;

            float Height = 20;
            float inicio = 50f;
            float localWidth = 1060f - inicio;
            float top = PosicaoY;

            // Set once the totals row starts. The column rectangles then stop above that 23-pixel
            // gray row instead of covering it.
            bool temtotal = false;

            decimal totalQtd = 0;
            decimal totalRec = 0;

            float X = inicio;
            Func<float, float> setX = (tamanho) =>
            {
                X = X + tamanho;
                return tamanho;
            };

            // The column widths 545, 155, 155 and 155 add up to 1010. Example: titles plus five
            // receipts plus totals gives 20 + 100 + 23 = 143. The caption then reads RECEBIMENTO,
            // since 143 is above 130, and the column boxes are 143 − 23 = 120 tall. With three
            // receipts the height is 103, so the caption reads REC.
            Action AdicionaLabelVertical = () =>
            {
                float bandHeight = PosicaoY - top;
                float auxHeight = bandHeight - (temtotal ? Height + 3f : 0f);
                X = inicio;

                AdicionaRetanguloXY(new PDFLocation(X, top, PDFUnit.Pixels), new PDFSize(setX(545), auxHeight, PDFUnit.Pixels), iTextSharp.text.Color.BLACK);
                AdicionaRetanguloXY(new PDFLocation(X, top, PDFUnit.Pixels), new PDFSize(setX(155), auxHeight, PDFUnit.Pixels), iTextSharp.text.Color.BLACK);
                AdicionaRetanguloXY(new PDFLocation(X, top, PDFUnit.Pixels), new PDFSize(setX(155), auxHeight, PDFUnit.Pixels), iTextSharp.text.Color.BLACK);
                AdicionaRetanguloXY(new PDFLocation(X, top, PDFUnit.Pixels), new PDFSize(setX(155), auxHeight, PDFUnit.Pixels), iTextSharp.text.Color.BLACK);

                AdicionaCaixaDeTextoXY(new PDFLocation(0, top, PDFUnit.Pixels), new PDFSize(inicio - 10, bandHeight, PDFUnit.Pixels),
                    bandHeight > 130 ? "RECEBIMENTO" : bandHeight < 40 ? "R" : "REC", ARIAL_BOLD_13,
                    PDFTextAlignment.MiddleCenter, null, iTextSharp.text.Color.BLACK, iTextSharp.text.Color.LIGHT_GRAY, null, false, PDFTextAngle.Vertical);
            };

            // Draws the totals row. The blank 155-pixel cell sits under DATA, which lines the
            // quantity and value totals up with their columns. The values use TopRight alignment.
            Action fecharTotais = () =>
            {
                temtotal = true;
                float ySoma = 3;
                if (VerificaNovaPagina(PosicaoY + Height + ySoma, true, true))
                {
                    AdicionaLabelVertical();
                    NovaPagina(true);
                    top = PosicaoY;
                }

                AdicionaRetanguloXY(new PDFLocation(inicio, PosicaoY, PDFUnit.Pixels), new PDFSize(localWidth, Height + ySoma, PDFUnit.Pixels), iTextSharp.text.Color.BLACK, iTextSharp.text.Color.LIGHT_GRAY);
                X = inicio;

                AdicionaValorColunaXY(new PDFLocation(X, PosicaoY, PDFUnit.Pixels), new PDFSize(setX(545), Height, PDFUnit.Pixels), "TOTAL GERAL RECEBIDO", ARIAL_BOLD_13, 5, PDFTextAlignment.MiddleLeft, false);
                AdicionaValorColunaXY(new PDFLocation(X, PosicaoY, PDFUnit.Pixels), new PDFSize(setX(155), Height, PDFUnit.Pixels), "", ARIAL_BOLD_13, 5, PDFTextAlignment.TopRight, false);
                AdicionaValorColunaXY(new PDFLocation(X, PosicaoY, PDFUnit.Pixels), new PDFSize(setX(155), Height, PDFUnit.Pixels), totalQtd.ToNumero(2), ARIAL_BOLD_13, 5, PDFTextAlignment.TopRight, false);
                AdicionaValorColunaXY(new PDFLocation(X, PosicaoY, PDFUnit.Pixels), new PDFSize(setX(155), Height, PDFUnit.Pixels), totalRec.ToNumero(2), ARIAL_BOLD_13, 5, PDFTextAlignment.TopRight, false);
                PosicaoY += Height + ySoma;
            };




            // Needs room for the title row plus one data row before it draws the titles.
            Action novosTitulos = () =>
            {
                if (VerificaNovaPagina(PosicaoY + (Height * 2), true, true))
                {
                    NovaPagina(true);
                    top = PosicaoY;
                }

                X = inicio;
                AdicionaValorColunaXY(new PDFLocation(X, PosicaoY, PDFUnit.Pixels), new PDFSize(setX(545), Height, PDFUnit.Pixels), "PRODUTO", 5, PDFTextAlignment.MiddleLeft, true);
                AdicionaValorColunaXY(new PDFLocation(X, PosicaoY, PDFUnit.Pixels), new PDFSize(setX(155), Height, PDFUnit.Pixels), "DATA", 5, PDFTextAlignment.MiddleLeft, true);
                AdicionaValorColunaXY(new PDFLocation(X, PosicaoY, PDFUnit.Pixels), new PDFSize(setX(155), Height, PDFUnit.Pixels), "QTD. FATURADO", 5, PDFTextAlignment.MiddleLeft, true);
                AdicionaValorColunaXY(new PDFLocation(X, PosicaoY, PDFUnit.Pixels), new PDFSize(setX(155), Height, PDFUnit.Pixels), "VALOR FATURADO", 5, PDFTextAlignment.MiddleLeft, true);
                PosicaoY += Height;
            };

            novosTitulos();

            foreach (DadosInsumoParceiro_Recebimento recebimento in recebimentos)
            {


                // Totals are added before the page check, so they include every row on every page.
                totalQtd += recebimento.Quantidade;
                totalRec += recebimento.Valor;

                // On a page break, the boxes and caption for the rows drawn so far are closed on
                // this page, and the titles repeat on the new one.
                if (VerificaNovaPagina(PosicaoY + Height, true, true))
                {
                    AdicionaLabelVertical();
                    NovaPagina(true);
                    top = PosicaoY;
                    novosTitulos();
                }

                X = inicio;
                AdicionaValorColunaXY(new PDFLocation(X, PosicaoY, PDFUnit.Pixels), new PDFSize(setX(545), Height, PDFUnit.Pixels), recebimento.Produto, 5, PDFTextAlignment.MiddleLeft, false);
                AdicionaValorColunaXY(new PDFLocation(X, PosicaoY, PDFUnit.Pixels), new PDFSize(setX(155), Height, PDFUnit.Pixels), recebimento.DataRecebimento.ToString("dd/MM/yyyy"), 5, PDFTextAlignment.MiddleLeft, false);
                AdicionaValorColunaXY(new PDFLocation(X, PosicaoY, PDFUnit.Pixels), new PDFSize(setX(155), Height, PDFUnit.Pixels), recebimento.Quantidade.ToNumero(2), 5, PDFTextAlignment.MiddleRight, false);
                AdicionaValorColunaXY(new PDFLocation(X, PosicaoY, PDFUnit.Pixels), new PDFSize(setX(155), Height, PDFUnit.Pixels), recebimento.Valor.ToNumero(2), 5, PDFTextAlignment.MiddleRight, false);
                PosicaoY += Height;
            }

            // Totals come first, then the closing boxes and caption, so the caption's height
            // includes the totals row.
            fecharTotais();
            AdicionaLabelVertical();

            PosicaoY += 10;

        }

        /// <summary>
        /// Same layout and page handling as the receipts table, with an extra invoice-number
        /// column: 390 + 155 × 4 = 1010. The caption reads FATURAMENTO above 130 pixels, F below 40
        /// and FAT otherwise.
        /// </summary>
        public void CreaterBandFaturamento(List<DadosInsumoParceiro_Faturamento> faturamentos)
        {
            if (faturamentos.Count == 0) return;

            float Height = 20;
            float inicio = 50f;
            float localWidth = 1060f - inicio;
            float top = PosicaoY;

            // Makes the column rectangles stop above the 23-pixel totals row once that row is
            // drawn.
            bool temtotal = false;

            decimal totalQtd = 0;
            decimal totalFat = 0;

            float X = inicio;
            Func<float, float> setX = (tamanho) =>
            {
                X = X + tamanho;
                return tamanho;
            };

            Action AdicionaLabelVertical = () =>
            {
                float bandHeight = PosicaoY - top;
                float auxHeight = bandHeight - (temtotal ? Height + 3f : 0f);
                X = inicio;

                AdicionaRetanguloXY(new PDFLocation(X, top, PDFUnit.Pixels), new PDFSize(setX(390), auxHeight, PDFUnit.Pixels), iTextSharp.text.Color.BLACK);
                AdicionaRetanguloXY(new PDFLocation(X, top, PDFUnit.Pixels), new PDFSize(setX(155), auxHeight, PDFUnit.Pixels), iTextSharp.text.Color.BLACK);
                AdicionaRetanguloXY(new PDFLocation(X, top, PDFUnit.Pixels), new PDFSize(setX(155), auxHeight, PDFUnit.Pixels), iTextSharp.text.Color.BLACK);
                AdicionaRetanguloXY(new PDFLocation(X, top, PDFUnit.Pixels), new PDFSize(setX(155), auxHeight, PDFUnit.Pixels), iTextSharp.text.Color.BLACK);
                AdicionaRetanguloXY(new PDFLocation(X, top, PDFUnit.Pixels), new PDFSize(setX(155), auxHeight, PDFUnit.Pixels), iTextSharp.text.Color.BLACK);

                AdicionaCaixaDeTextoXY(new PDFLocation(0, top, PDFUnit.Pixels), new PDFSize(inicio - 10, bandHeight, PDFUnit.Pixels),
                    bandHeight > 130 ? "FATURAMENTO" : bandHeight < 40 ? "F" : "FAT", ARIAL_BOLD_13,
                    PDFTextAlignment.MiddleCenter, null, iTextSharp.text.Color.BLACK, iTextSharp.text.Color.LIGHT_GRAY, null, false, PDFTextAngle.Vertical);
            };

            // Two blank cells, under DATA and Nº NOTA FISCAL, line the quantity and value totals
            // up with their columns.
            Action fecharTotais = () =>
            {
                temtotal = true;
                float ySoma = 3;
                if (VerificaNovaPagina(PosicaoY + Height + ySoma, true, true))
                {
                    AdicionaLabelVertical();
                    NovaPagina(true);
                    top = PosicaoY;
                }

                AdicionaRetanguloXY(new PDFLocation(inicio, PosicaoY, PDFUnit.Pixels), new PDFSize(localWidth, Height + ySoma, PDFUnit.Pixels), iTextSharp.text.Color.BLACK, iTextSharp.text.Color.LIGHT_GRAY);
                X = inicio;

                AdicionaValorColunaXY(new PDFLocation(X, PosicaoY, PDFUnit.Pixels), new PDFSize(setX(390), Height, PDFUnit.Pixels), "TOTAL GERAL FATURADO", ARIAL_BOLD_13, 5, PDFTextAlignment.MiddleLeft, false);
                AdicionaValorColunaXY(new PDFLocation(X, PosicaoY, PDFUnit.Pixels), new PDFSize(setX(155), Height, PDFUnit.Pixels), "", ARIAL_BOLD_13, 5, PDFTextAlignment.TopRight, false);
                AdicionaValorColunaXY(new PDFLocation(X, PosicaoY, PDFUnit.Pixels), new PDFSize(setX(155), Height, PDFUnit.Pixels), "", ARIAL_BOLD_13, 5, PDFTextAlignment.TopRight, false);
                AdicionaValorColunaXY(new PDFLocation(X, PosicaoY, PDFUnit.Pixels), new PDFSize(setX(155), Height, PDFUnit.Pixels), totalQtd.ToNumero(2), ARIAL_BOLD_13, 5, PDFTextAlignment.TopRight, false);
                AdicionaValorColunaXY(new PDFLocation(X, PosicaoY, PDFUnit.Pixels), new PDFSize(setX(155), Height, PDFUnit.Pixels), totalFat.ToNumero(2), ARIAL_BOLD_13, 5, PDFTextAlignment.TopRight, false);
                PosicaoY += Height + ySoma;
            };




            Action novosTitulos = () =>
            {
                if (VerificaNovaPagina(PosicaoY + (Height * 2), true, true))
                {
                    NovaPagina(true);
                    top = PosicaoY;
                }

                X = inicio;
                AdicionaValorColunaXY(new PDFLocation(X, PosicaoY, PDFUnit.Pixels), new PDFSize(setX(390), Height, PDFUnit.Pixels), "PRODUTO", 5, PDFTextAlignment.MiddleLeft, true);
                AdicionaValorColunaXY(new PDFLocation(X, PosicaoY, PDFUnit.Pixels), new PDFSize(setX(155), Height, PDFUnit.Pixels), "DATA", 5, PDFTextAlignment.MiddleLeft, true);
                AdicionaValorColunaXY(new PDFLocation(X, PosicaoY, PDFUnit.Pixels), new PDFSize(setX(155), Height, PDFUnit.Pixels), "Nº NOTA FISCAL", 5, PDFTextAlignment.MiddleLeft, true);
                AdicionaValorColunaXY(new PDFLocation(X, PosicaoY, PDFUnit.Pixels), new PDFSize(setX(155), Height, PDFUnit.Pixels), "QTD. FATURADO", 5, PDFTextAlignment.MiddleLeft, true);
                AdicionaValorColunaXY(new PDFLocation(X, PosicaoY, PDFUnit.Pixels), new PDFSize(setX(155), Height, PDFUnit.Pixels), "VALOR FATURADO", 5, PDFTextAlignment.MiddleLeft, true);
                PosicaoY += Height;
            };

            novosTitulos();

            foreach (DadosInsumoParceiro_Faturamento faturamento in faturamentos)
            {


                // Accumulated before the page check, so rows on every page count.
                totalQtd += faturamento.Quantidade;
                totalFat += faturamento.Valor;

                // The rows drawn so far get their boxes and caption on this page before the titles
                // repeat on the new one.
                if (VerificaNovaPagina(PosicaoY + Height, true, true))
                {
                    AdicionaLabelVertical();
                    NovaPagina(true);
                    top = PosicaoY;
                    novosTitulos();
                }

                X = inicio;
                AdicionaValorColunaXY(new PDFLocation(X, PosicaoY, PDFUnit.Pixels), new PDFSize(setX(390), Height, PDFUnit.Pixels), faturamento.Produto, 5, PDFTextAlignment.MiddleLeft, false);
                AdicionaValorColunaXY(new PDFLocation(X, PosicaoY, PDFUnit.Pixels), new PDFSize(setX(155), Height, PDFUnit.Pixels), faturamento.DataFaturamento.ToString("dd/MM/yyyy"), 5, PDFTextAlignment.MiddleLeft, false);
                AdicionaValorColunaXY(new PDFLocation(X, PosicaoY, PDFUnit.Pixels), new PDFSize(setX(155), Height, PDFUnit.Pixels), faturamento.NotaFiscal, 5, PDFTextAlignment.MiddleLeft, false);
                AdicionaValorColunaXY(new PDFLocation(X, PosicaoY, PDFUnit.Pixels), new PDFSize(setX(155), Height, PDFUnit.Pixels), faturamento.Quantidade.ToNumero(2), 5, PDFTextAlignment.MiddleRight, false);
                AdicionaValorColunaXY(new PDFLocation(X, PosicaoY, PDFUnit.Pixels), new PDFSize(setX(155), Height, PDFUnit.Pixels), faturamento.Valor.ToNumero(2), 5, PDFTextAlignment.MiddleRight, false);
                PosicaoY += Height;
            }

            // Totals first, then the boxes and the caption that spans them.
            fecharTotais();
            AdicionaLabelVertical();

            PosicaoY += 10;

        }

        /// <summary>
        /// Draws a per-product summary of planned, received and billed quantities and values, with
        /// widths 230 + 130 × 6 = 1010. It follows the same page and caption rules as the receipts
        /// table, but the full caption word RESUMO appears above 90 pixels.
        /// </summary>
        public void CreaterBandResumo(List<DadosInsumoParceiro_Resumo> resumos)
        {
            if (resumos.Count == 0) return;

            float Height = 20;
            float inicio = 50f;
            float localWidth = 1060f - inicio;
            float top = PosicaoY;

            bool temtotal = false;

            decimal totalQtdPlano = 0;
            decimal totalValPlano = 0;
            decimal totalQtdRecebido = 0;
            decimal totalValRecebido = 0;
            decimal totalQtdFaturado = 0;
            decimal totalValFaturado = 0;

            float X = inicio;
            Func<float, float> setX = (tamanho) =>
            {
                X = X + tamanho;
                return tamanho;
            };

            // Example: titles plus two rows plus totals gives 20 + 40 + 23 = 83, which reads RES.
            // One more row makes 103, which reads RESUMO.
            Action AdicionaLabelVertical = () =>
            {
                float bandHeight = PosicaoY - top;
                float auxHeight = bandHeight - (temtotal ? Height + 3f : 0f);
                X = inicio;

                AdicionaRetanguloXY(new PDFLocation(X, top, PDFUnit.Pixels), new PDFSize(setX(230), auxHeight, PDFUnit.Pixels), iTextSharp.text.Color.BLACK);
                AdicionaRetanguloXY(new PDFLocation(X, top, PDFUnit.Pixels), new PDFSize(setX(130), auxHeight, PDFUnit.Pixels), iTextSharp.text.Color.BLACK);
                AdicionaRetanguloXY(new PDFLocation(X, top, PDFUnit.Pixels), new PDFSize(setX(130), auxHeight, PDFUnit.Pixels), iTextSharp.text.Color.BLACK);
                AdicionaRetanguloXY(new PDFLocation(X, top, PDFUnit.Pixels), new PDFSize(setX(130), auxHeight, PDFUnit.Pixels), iTextSharp.text.Color.BLACK);
                AdicionaRetanguloXY(new PDFLocation(X, top, PDFUnit.Pixels), new PDFSize(setX(130), auxHeight, PDFUnit.Pixels), iTextSharp.text.Color.BLACK);
                AdicionaRetanguloXY(new PDFLocation(X, top, PDFUnit.Pixels), new PDFSize(setX(130), auxHeight, PDFUnit.Pixels), iTextSharp.text.Color.BLACK);
                AdicionaRetanguloXY(new PDFLocation(X, top, PDFUnit.Pixels), new PDFSize(setX(130), auxHeight, PDFUnit.Pixels), iTextSharp.text.Color.BLACK);

                AdicionaCaixaDeTextoXY(new PDFLocation(0, top, PDFUnit.Pixels), new PDFSize(inicio - 10, bandHeight, PDFUnit.Pixels),
                    bandHeight > 90 ? "RESUMO" : bandHeight < 40 ? "R" : "RES", ARIAL_BOLD_13,
                    PDFTextAlignment.MiddleCenter, null, iTextSharp.text.Color.BLACK, iTextSharp.text.Color.LIGHT_GRAY, null, false, PDFTextAngle.Vertical);
            };

            // Totals row, 23 tall, with six right-aligned totals under their columns.
            Action fecharTotais = () =>
            {
                temtotal = true;
                float ySoma = 3;
                if (VerificaNovaPagina(PosicaoY + Height + ySoma, true, true))
                {
                    AdicionaLabelVertical();
                    NovaPagina(true);
                    top = PosicaoY;
                }

                AdicionaRetanguloXY(new PDFLocation(inicio, PosicaoY, PDFUnit.Pixels), new PDFSize(localWidth, Height + ySoma, PDFUnit.Pixels), iTextSharp.text.Color.BLACK, iTextSharp.text.Color.LIGHT_GRAY);
                X = inicio;

                AdicionaValorColunaXY(new PDFLocation(X, PosicaoY, PDFUnit.Pixels), new PDFSize(setX(230), Height, PDFUnit.Pixels), "TOTAL GERAL", ARIAL_BOLD_13, 5, PDFTextAlignment.MiddleLeft, false);
                AdicionaValorColunaXY(new PDFLocation(X, PosicaoY, PDFUnit.Pixels), new PDFSize(setX(130), Height, PDFUnit.Pixels), totalQtdPlano.ToNumero(2), ARIAL_BOLD_13, 5, PDFTextAlignment.TopRight, false);
                AdicionaValorColunaXY(new PDFLocation(X, PosicaoY, PDFUnit.Pixels), new PDFSize(setX(130), Height, PDFUnit.Pixels), totalValPlano.ToNumero(2), ARIAL_BOLD_13, 5, PDFTextAlignment.TopRight, false);
                AdicionaValorColunaXY(new PDFLocation(X, PosicaoY, PDFUnit.Pixels), new PDFSize(setX(130), Height, PDFUnit.Pixels), totalQtdRecebido.ToNumero(2), ARIAL_BOLD_13, 5, PDFTextAlignment.TopRight, false);
                AdicionaValorColunaXY(new PDFLocation(X, PosicaoY, PDFUnit.Pixels), new PDFSize(setX(130), Height, PDFUnit.Pixels), totalValRecebido.ToNumero(2), ARIAL_BOLD_13, 5, PDFTextAlignment.TopRight, false);
                AdicionaValorColunaXY(new PDFLocation(X, PosicaoY, PDFUnit.Pixels), new PDFSize(setX(130), Height, PDFUnit.Pixels), totalQtdFaturado.ToNumero(2), ARIAL_BOLD_13, 5, PDFTextAlignment.TopRight, false);
                AdicionaValorColunaXY(new PDFLocation(X, PosicaoY, PDFUnit.Pixels), new PDFSize(setX(130), Height, PDFUnit.Pixels), totalValFaturado.ToNumero(2), ARIAL_BOLD_13, 5, PDFTextAlignment.TopRight, false);
                PosicaoY += Height + ySoma;
            };




            Action novosTitulos = () =>
            {
                if (VerificaNovaPagina(PosicaoY + (Height * 2), true, true))
                {
                    NovaPagina(true);
                    top = PosicaoY;
                }

                X = inicio;
                AdicionaValorColunaXY(new PDFLocation(X, PosicaoY, PDFUnit.Pixels), new PDFSize(setX(230), Height, PDFUnit.Pixels), "PRODUTO", 5, PDFTextAlignment.MiddleLeft, true);
                AdicionaValorColunaXY(new PDFLocation(X, PosicaoY, PDFUnit.Pixels), new PDFSize(setX(130), Height, PDFUnit.Pixels), "QTD. DO PLANO", 5, PDFTextAlignment.MiddleLeft, true);
                AdicionaValorColunaXY(new PDFLocation(X, PosicaoY, PDFUnit.Pixels), new PDFSize(setX(130), Height, PDFUnit.Pixels), "VALOR DO PLANO", 5, PDFTextAlignment.MiddleLeft, true);
                AdicionaValorColunaXY(new PDFLocation(X, PosicaoY, PDFUnit.Pixels), new PDFSize(setX(130), Height, PDFUnit.Pixels), "QTD. RECEBIDA", 5, PDFTextAlignment.MiddleLeft, true);
                AdicionaValorColunaXY(new PDFLocation(X, PosicaoY, PDFUnit.Pixels), new PDFSize(setX(130), Height, PDFUnit.Pixels), "VALOR RECEBIDO", 5, PDFTextAlignment.MiddleLeft, true);
                AdicionaValorColunaXY(new PDFLocation(X, PosicaoY, PDFUnit.Pixels), new PDFSize(setX(130), Height, PDFUnit.Pixels), "QTD. FATURADO", 5, PDFTextAlignment.MiddleLeft, true);
                AdicionaValorColunaXY(new PDFLocation(X, PosicaoY, PDFUnit.Pixels), new PDFSize(setX(130), Height, PDFUnit.Pixels), "VALOR FATURADO", 5, PDFTextAlignment.MiddleLeft, true);
                PosicaoY += Height;
            };

            novosTitulos();

            foreach (DadosInsumoParceiro_Resumo resumo in resumos)
            {


                // All six totals include every row, even rows whose cells are printed blank below.
                totalQtdPlano += resumo.QuantidadePlano;
                totalValPlano += resumo.ValorPlano;
                totalQtdRecebido += resumo.QuantidadeRecebida;
                totalValRecebido += resumo.ValorRecebido;
                totalQtdFaturado += resumo.QuantidadeFaturada;
                totalValFaturado += resumo.ValorFaturado;


                if (VerificaNovaPagina(PosicaoY + Height, true, true))
                {
                    AdicionaLabelVertical();
                    NovaPagina(true);
                    top = PosicaoY;
                    novosTitulos();
                }

                X = inicio;
                AdicionaValorColunaXY(new PDFLocation(X, PosicaoY, PDFUnit.Pixels), new PDFSize(setX(230), Height, PDFUnit.Pixels), resumo.Produto, 5, PDFTextAlignment.MiddleLeft, false);
                AdicionaValorColunaXY(new PDFLocation(X, PosicaoY, PDFUnit.Pixels), new PDFSize(setX(130), Height, PDFUnit.Pixels), resumo.QuantidadePlano.ToNumero(2), 5, PDFTextAlignment.MiddleRight, false);
                // Zero or negative values print as blank cells. The planned quantity is always
                // printed.
                AdicionaValorColunaXY(new PDFLocation(X, PosicaoY, PDFUnit.Pixels), new PDFSize(setX(130), Height, PDFUnit.Pixels), resumo.ValorPlano > 0 ? resumo.ValorPlano.ToNumero(2) : "", 5, PDFTextAlignment.MiddleRight, false);
                AdicionaValorColunaXY(new PDFLocation(X, PosicaoY, PDFUnit.Pixels), new PDFSize(setX(130), Height, PDFUnit.Pixels), resumo.QuantidadeRecebida > 0 ? resumo.QuantidadeRecebida.ToNumero(2) : "", 5, PDFTextAlignment.MiddleRight, false);
                AdicionaValorColunaXY(new PDFLocation(X, PosicaoY, PDFUnit.Pixels), new PDFSize(setX(130), Height, PDFUnit.Pixels), resumo.ValorRecebido > 0 ? resumo.ValorRecebido.ToNumero(2) : "", 5, PDFTextAlignment.MiddleRight, false);
                AdicionaValorColunaXY(new PDFLocation(X, PosicaoY, PDFUnit.Pixels), new PDFSize(setX(130), Height, PDFUnit.Pixels), resumo.QuantidadeFaturada > 0 ? resumo.QuantidadeFaturada.ToNumero(2) : "", 5, PDFTextAlignment.MiddleRight, false);
                AdicionaValorColunaXY(new PDFLocation(X, PosicaoY, PDFUnit.Pixels), new PDFSize(setX(130), Height, PDFUnit.Pixels), resumo.ValorFaturado > 0 ? resumo.ValorFaturado.ToNumero(2) : "", 5, PDFTextAlignment.MiddleRight, false);
                PosicaoY += Height;
            }

            fecharTotais();
            AdicionaLabelVertical();

            PosicaoY += 10;

        }

        /// <summary>
        /// Draws up to three text sections in turn. Each is a gray 20-point bar with a centered
        /// heading, followed by a bordered multi-line box that grows with its text. The sections
        /// are the fixed plan terms, an optional customer acceptance with a signature line, and the
        /// plan's free observation. Before each section the method checks the room it needs. Unlike
        /// the bands, it lets VerificaNovaPagina start the page itself, which redraws the heading
        /// and leaves the cursor at 130.
        /// </summary>
        public void CreateFooter(bool exibirAssinatura, AssinaturaPlanoDeInsumoParceiro assinatura)
        {
            int inicio = 0;
            int localWidth = 1060 - inicio;

            // Room for the bar (20), a gap (10) and the 90-pixel box. For example, at cursor 600
            // the check is 600 + 120 = 720, which is above 690, so the notes start on a new page.
            VerificaNovaPagina(PosicaoY + 20 + 10 + 90, true, false);

            string texto = "Os produtos constantes no Plano de Insumos com tipo \"P.Aprov.\" (Pendentes de Aprovação) estão sujeitos a alteração de valor conforme aprovação da condição comercial.\r\n" +
                "Os produtos constantes no Plano de Insumos com o tipo \"Orçamento\", cujo preço ainda não foi estipulado, estão sujeitos a aprovação comercial e serão atendidos mediante disponibilidade em estoque.\r\n" +
                "Esta negociação tem validade para as datas de pagamento evidenciadas nos dados financeiros deste plano. Caso o pagamento não seja realizado na data acordada, os valores serão renegociados, tomando como base o seu valor bruto.";

            AdicionaRetanguloXY(new PDFLocation(0, PosicaoY, PDFUnit.Pixels), new PDFSize(ricPagewidth, 20, PDFUnit.Points), iTextSharp.text.Color.BLACK, iTextSharp.text.Color.LIGHT_GRAY);
            // The heading sits 2 below the top of the bar. Adding 2 and then 24.7 moves the cursor
            // past the bar before the box is drawn.
            PosicaoY += 2;
            AdicionaTextoCentralizado("OBSERVAÇÕES DO PLANO".ToUpper(), ARIAL_NORMAL_13, new PDFLocation(0, PosicaoY, PDFUnit.Pixels), new PDFSize(ricPagewidth, ARIAL_NORMAL_13.Size, PDFUnit.Points));
            PosicaoY += 24.7f;
            // The box returns its drawn height in pixels, and adding it puts the cursor below the
            // box. The height does not come out smaller than the requested 90, because
            // AdicionaTextoXY only ever grows its column.
            PosicaoY += AdicionaCaixaDeTextoXY(new PDFLocation(0, PosicaoY, PDFUnit.Pixels), new PDFSize((localWidth), 90, PDFUnit.Pixels), texto, ARIAL_NORMAL_10, PDFTextAlignment.TopLeft, null, iTextSharp.text.Color.BLACK, null, new PDFPadding(5, PDFUnit.Pixels), true);





            // ASSINATURA ---------------------------
            if (exibirAssinatura)
            {
                PosicaoY += 10;
                // Needs 170: the bar, a gap and the 140-pixel box.
                VerificaNovaPagina(PosicaoY + 20 + 10 + 140, true, false);

                texto = "Comprometo-me a assinar as duplicatas que se originarem desta transação. Na falta de minha assinatura nas duplicatas respectivas, autorizo e concordo que o presente compromisso seja anexado às duplicatas, servindo como legítimo aceite, respondendo pelo inadimplemento sob pena de lei.";
                AdicionaRetanguloXY(new PDFLocation(0, PosicaoY, PDFUnit.Pixels), new PDFSize(ricPagewidth, 20, PDFUnit.Points), iTextSharp.text.Color.BLACK, iTextSharp.text.Color.LIGHT_GRAY);

                PosicaoY += 2;
                AdicionaTextoCentralizado("ACEITE DO CLIENTE".ToUpper(), ARIAL_NORMAL_13, new PDFLocation(0, PosicaoY, PDFUnit.Pixels), new PDFSize(ricPagewidth, ARIAL_NORMAL_13.Size, PDFUnit.Points));
                PosicaoY += 24.7f;
                PosicaoY += AdicionaCaixaDeTextoXY(new PDFLocation(0, PosicaoY, PDFUnit.Pixels), new PDFSize((localWidth), 140, PDFUnit.Pixels), texto, ARIAL_NORMAL_10, PDFTextAlignment.TopLeft, null, iTextSharp.text.Color.BLACK, null, new PDFPadding(5, PDFUnit.Pixels), true);


                // The signature line and its caption are placed from the bottom edge of the box,
                // 25 and 20 pixels above it, inside the right half of the box.
                AdicionaLinhaHorizontalXY(new PDFLocation(500, PosicaoY - 25, PDFUnit.Pixels), 415);
                AdicionaTextoXY("Assinatuda do Cliente:", new PDFLocation(510, PosicaoY - 20, PDFUnit.Pixels), ARIAL_NORMAL_8, new PDFSize(100, ARIAL_NORMAL_8.Size, PDFUnit.Pixels), PDFTextAlignment.TopLeft);

                if (assinatura != null)
                {
                    var texto2 = string.Format("{0} EM {1}", plano.Parceiro, assinatura.DataHoraAssinatura).ToUpper();
                    AdicionaTextoXY(texto2, new PDFLocation(625, PosicaoY - 20, PDFUnit.Pixels), ARIAL_NORMAL_8, new PDFSize(250, ARIAL_NORMAL_8.Size, PDFUnit.Pixels), PDFTextAlignment.TopLeft);
                    AdicionaImagemXY(assinatura.Assinatura, new PDFLocation(510, PosicaoY - 100, PDFUnit.Pixels), new PDFSize(415, 75, PDFUnit.Pixels), null, PDFImageSizing.Squeeze);
                }
            }

            // Only a non-empty observation adds the third section.
            if (!string.IsNullOrEmpty(plano.Observacao))
            {
                PosicaoY += 10;
                VerificaNovaPagina(PosicaoY + 20 + 10 + 140, true, false);

                AdicionaRetanguloXY(new PDFLocation(0, PosicaoY, PDFUnit.Pixels), new PDFSize(ricPagewidth, 20, PDFUnit.Points), iTextSharp.text.Color.BLACK, iTextSharp.text.Color.LIGHT_GRAY);

                PosicaoY += 2;
                AdicionaTextoCentralizado("OBSERVAÇÕES ADICIONAIS".ToUpper(), ARIAL_NORMAL_13, new PDFLocation(0, PosicaoY, PDFUnit.Pixels), new PDFSize(ricPagewidth, ARIAL_NORMAL_13.Size, PDFUnit.Points));
                PosicaoY += 24.7f;
                PosicaoY += AdicionaCaixaDeTextoXY(new PDFLocation(0, PosicaoY, PDFUnit.Pixels), new PDFSize((localWidth), 140, PDFUnit.Pixels), plano.Observacao, ARIAL_NORMAL_10, PDFTextAlignment.TopLeft, null, iTextSharp.text.Color.BLACK, null, new PDFPadding(5, PDFUnit.Pixels), true);

            }
        }

        /// <summary>
        /// Closing the document writes the remaining content through the writer, and the writer and
        /// the stream are closed after it. This must run before the file is handed to a viewer.
        /// </summary>
        public void EndPDF()
        {
            document.Close();
            writer.Close();
            fileStream.Close();
        }

        /// <summary>
        /// On API level 19 and below the file is shared as a file Uri. Above that it goes through
        /// FileProvider with the authority "&lt;package name&gt;.provider", which needs a matching
        /// provider declared by the app. SetFlags replaces any other flags with read permission on
        /// that Uri, which the receiving PDF viewer needs to open it.
        /// </summary>
        public Intent GetIntent()
        {
            Java.IO.File file = new Java.IO.File(filePath);

            Android.Net.Uri uri;
            if ((int)Build.VERSION.SdkInt <= 19)
            {
                uri = Android.Net.Uri.FromFile(file);
            }
            else
            {
                uri = Android.Support.V4.Content.FileProvider.GetUriForFile(Android.App.Application.Context, Android.App.Application.Context.PackageName + ".provider", file);
            }

            Intent intent = new Intent(Intent.ActionView);
            intent.SetDataAndType(uri, "application/pdf");
            intent.SetFlags(ActivityFlags.GrantReadUriPermission);

            return intent;
        }

        /// <summary>
        /// Starts a page and resets the cursor to 0 through GuardaPosicaoY. The page number is
        /// incremented before the footer labels are printed, so the second page shows 2. With
        /// temMaisDados the full heading is redrawn, which leaves the cursor at 130.
        /// </summary>
        public void NovaPagina(bool temMaisDados = false)
        {
            document.NewPage();
            GuardaPosicaoY(0);
            Pagina++;
            CreateFixedElementsOnPage();
            if (temMaisDados)
            {
                CreateReportHeader();
            }
        }

        /// <summary>
        /// Same bookkeeping as the PosicaoY setter: the old value goes to ultimaPosicaoYAnterior
        /// before the new one is stored.
        /// </summary>
        private void GuardaPosicaoY(float Y)
        {
            ultimaPosicaoYAnterior = ultimaPosicaoY;
            ultimaPosicaoY = Y;
        }

        /// <summary>
        /// Returns true when the given bottom Y passes 690 pixels below the content top. With
        /// apenasVerifca it only reports the result, so callers can close their boxes first;
        /// otherwise it starts the page itself. For example, cursor 680 plus a 20-pixel row gives
        /// 700, which breaks. 670 + 20 = 690 does not break, because the test is strictly greater
        /// than.
        /// </summary>
        private bool VerificaNovaPagina(float Y, bool temMaisDados = true, bool apenasVerifca = false)
        {
            int alturaprintableRASCUNHO = 690;

            if (Y > alturaprintableRASCUNHO)
            {
                if (!apenasVerifca)
                    NovaPagina(temMaisDados);

                return true;
            }

            return false;
        }

        /// <summary>
        /// Converts a top-down Y into PDF coordinates, which grow upward from the bottom of the
        /// page: PageHeight plus the top margin passed through DCUtils.pt2px, minus Y. Larger Y
        /// values therefore land lower on the page.
        /// </summary>
        private float PosicaoRealY(float Y)
        {
            return PageHeight + DCUtils.pt2px(margins.Top) - Y;
        }

        /// <summary>
        /// Shifts X by the left margin, so X 0 is the left edge of the content area.
        /// </summary>
        private float PosicaoRealX(float X)
        {
            return margins.Left + X;
        }

        /// <summary>
        /// Size of the content area: the page minus the left and right margins, or minus the top
        /// and bottom margins.
        /// </summary>
        private float PageWidth { get { return pageSize.Width - (margins.Left + margins.Right); } }
        private float PageHeight { get { return pageSize.Height - (margins.Top + margins.Bottom); } }

        /// <summary>
        /// Draws text in a box with an optional border and background, and returns the box height
        /// converted with DCUtils.pt2px so callers can add it to PosicaoY. For single-line text the
        /// rectangle is painted first, so the text stays on top of it. For multi-line text the text
        /// is laid out first to learn its height, and then only a border of that height is stroked;
        /// no background is painted. With simulate, nothing is drawn and only the height is worked
        /// out.
        /// </summary>
        public float AdicionaCaixaDeTextoXY(PDFLocation location, PDFSize size, string texto, PDFFont fonte,
            PDFTextAlignment alinhamento = PDFTextAlignment.TopLeft,
            iTextSharp.text.Color foreColor = null, iTextSharp.text.Color borderColor = null, iTextSharp.text.Color backgroundColor = null,
            PDFPadding padding = null, bool multiline = false, PDFTextAngle angle = PDFTextAngle.Horizontal, bool simulate = false)
        {
            padding = padding ?? new PDFPadding(0, PDFUnit.Pixels);

            if ((!simulate) && (!multiline))
            {
                if (borderColor != null || backgroundColor != null) AdicionaRetanguloXY(location, size, borderColor, backgroundColor);
            }

            // The height is the text height plus the top and bottom padding. For a single line,
            // the text height is simply the box height.
            float textoHeight = AdicionaTextoXY(texto, location, fonte, size, alinhamento, foreColor, padding, multiline, angle, simulate) + (padding.Top + padding.Bottom);

            if ((!simulate) && (multiline))
            {
                if (borderColor != null) AdicionaRetanguloXY(location, new PDFSize(size.Width, textoHeight, PDFUnit.Points), borderColor, null);
            }

            return DCUtils.pt2px(textoHeight);
        }

        /// <summary>
        /// Works out an anchor point from the alignment and padding. One line is then printed with
        /// ShowTextAligned, or several lines are laid out with ColumnText. posicao is the iText
        /// alignment for ShowTextAligned: 0 left, 1 center, 2 right. The Y anchor is a text
        /// baseline: top alignments use the top plus the font size plus the top padding, middle
        /// alignments use the box center plus half the font size, and bottom alignments use the
        /// bottom minus the bottom padding.
        /// </summary>
        public float AdicionaTextoXY(string texto, PDFLocation location, PDFFont fonte, PDFSize size,
            PDFTextAlignment alinhamento = PDFTextAlignment.TopLeft,
            iTextSharp.text.Color foreColor = null, PDFPadding padding = null, bool multiline = false, PDFTextAngle angle = PDFTextAngle.Horizontal, bool simulate = false)
        {
            padding = padding ?? new PDFPadding(0, PDFUnit.Pixels);

            int posicao;
            float textLocationX, textLocationY;

            // The numeric value of the angle enum is passed to ShowTextAligned as the rotation in
            // degrees.
            int deg = ((int)angle);

            PDFSize size2 = new PDFSize(size.Width, size.Height, PDFUnit.Points);
            PDFPadding padding2 = new PDFPadding(padding.Top, padding.Left, padding.Bottom, padding.Right, PDFUnit.Points);

            // Vertical text is centered on the box and then shifted 3 to the right and 5 up, with
            // the left and bottom padding added in.
            if (angle == PDFTextAngle.Vertical)
            {
                posicao = 1;
                textLocationX = location.X + (size.Width / 2f) + padding.Left + 3;
                textLocationY = location.Y + (size.Height / 2f) + (fonte.Size / 2f) - padding.Bottom - 5;
            }
            else
            {
                switch (alinhamento)
                {
                    case PDFTextAlignment.TopLeft:
                        posicao = 0;
                        textLocationX = location.X + padding.Left;
                        textLocationY = location.Y + fonte.Size + padding.Top;
                        break;

                    case PDFTextAlignment.TopCenter:
                        posicao = 1;
                        textLocationX = location.X + (size.Width / 2f);
                        textLocationY = location.Y + fonte.Size + padding.Top;
                        break;

                    case PDFTextAlignment.TopRight:
                        posicao = 2;
                        textLocationX = location.X + size.Width - padding.Right;
                        textLocationY = location.Y + fonte.Size + padding.Top;
                        break;

                    case PDFTextAlignment.MiddleLeft:
                        posicao = 0;
                        textLocationX = location.X + padding.Left;
                        // Example: with font size 8 and box height h, the baseline sits at Y + h/2
                        // + 4, which centers the glyphs roughly in the box.
                        textLocationY = location.Y + (size.Height / 2f) + (fonte.Size / 2f);
                        break;

                    case PDFTextAlignment.MiddleCenter:
                        posicao = 1;
                        textLocationX = location.X + (size.Width / 2f);
                        textLocationY = location.Y + (size.Height / 2f) + (fonte.Size / 2f);
                        break;

                    case PDFTextAlignment.MiddleRight:
                        posicao = 2;
                        textLocationX = location.X + size.Width - padding.Right;
                        textLocationY = location.Y + (size.Height / 2f) + (fonte.Size / 2f);
                        break;

                    case PDFTextAlignment.BottomLeft:
                        posicao = 0;
                        textLocationX = location.X + padding.Left;
                        textLocationY = location.Y + size.Height - padding.Bottom;
                        break;

                    case PDFTextAlignment.BottomCenter:
                        posicao = 1;
                        textLocationX = location.X + (size.Width / 2f);
                        textLocationY = location.Y + size.Height - padding.Bottom;
                        break;

                    case PDFTextAlignment.BottomRight:
                        posicao = 2;
                        textLocationX = location.X + size.Width - padding.Right;
                        textLocationY = location.Y + size.Height - padding.Bottom;
                        break;

                    default:
                        posicao = 0;
                        textLocationX = location.X + padding.Left;
                        textLocationY = location.Y + fonte.Size + padding.Top;
                        break;
                }
            }

            // Every call sets the fill color, black by default, so a color from an earlier call
            // does not carry over to later text.
            contentByte.SetColorFill(foreColor ?? iTextSharp.text.Color.BLACK);

            // Single-line text is neither wrapped nor clipped. The returned height is just the box
            // height.
            if (!multiline)
            {
                if (!simulate)
                {
                    contentByte.BeginText();
                    contentByte.SetFontAndSize(fonte.ToBaseFont(), fonte.Size);
                    contentByte.ShowTextAligned(posicao, texto, PosicaoRealX(textLocationX), PosicaoRealY(textLocationY), deg);
                    contentByte.EndText();
                }
                return size.Height;
            }

            // For multi-line text the leading is the font size plus 1.25, for example 11.25 for
            // size 10.
            Phrase phrase = new Phrase(texto, fonte.ToFont());
            float fontSize = fonte.Size + 1.25f;
            int linhaAlinhamento = 4;

            // Removes the baseline offset added by the alignment switch, so textLocationY becomes
            // the top of the text area.
            textLocationY -= fonte.Size;
            // Usable width and height, with the padding excluded.
            float tamanhoTexto = size2.Width - (padding2.Left + padding2.Right);
            float alturaBox = size2.Height - (padding2.Top + padding2.Bottom);

            float real_textLocationX = PosicaoRealX(textLocationX);
            float real_textLocationY = PosicaoRealY(textLocationY);
            float real_textLocationX2 = PosicaoRealX(textLocationX + tamanhoTexto);
            float real_textLocationY2 = PosicaoRealY(textLocationY + alturaBox);

            int dados = 0;

            #region simulando o tamanho do texto

            // The first pass lays out the text with Go(true), which measures without writing
            // anything to the page.
            ColumnText ct = new ColumnText(contentByte);
            ct.AddText(phrase);
            ct.SetSimpleColumn(real_textLocationX, real_textLocationY, real_textLocationX2, real_textLocationY2, fontSize, linhaAlinhamento);
            dados = ct.Go(true);

            // While text remains, the bottom of the column is lowered by (font size + leading) ×
            // 1.75 and the layout is retried. For size 10 that is (10 + 11.25) × 1.75 = 37.1875
            // per step.
            while (ColumnText.HasMoreText(dados))
            {
                real_textLocationY2 -= ((fonte.Size + fontSize) * 1.75f);
                ct.SetText(phrase);
                ct.SetSimpleColumn(real_textLocationX, real_textLocationY, real_textLocationX2, real_textLocationY2);
                dados = ct.Go(true);
            }

            // Height of the final column in PDF units: the real top minus the real bottom, since
            // PDF Y grows upward. When the text fits on the first try this equals the requested
            // height minus padding, so boxes never come out smaller than requested.
            float alturaAux = real_textLocationY - real_textLocationY2;

            alturaBox = alturaAux;

            // Recomputing the bottom from the measured height gives the drawing pass the same
            // column that was measured.
            real_textLocationY2 = PosicaoRealY(textLocationY + alturaBox);

            #endregion

            #region montando o texto

            // The second pass uses a fresh ColumnText and writes the text into the measured column
            // with Go(false).
            if (!simulate)
            {
                ColumnText ct2 = new ColumnText(contentByte);
                ct2.AddText(phrase);
                ct2.SetSimpleColumn(real_textLocationX, real_textLocationY, real_textLocationX2, real_textLocationY2, fontSize, linhaAlinhamento);
                dados = ct2.Go(false);
            }

            #endregion

            return alturaAux;
        }





        /// <summary>
        /// Draws single-line, middle-centered text. Without a location it uses half the content
        /// width at the last cursor value. Without a size it uses a box as wide as the content and
        /// as high as the font. Returns the box height.
        /// </summary>
        public float AdicionaTextoCentralizado(string texto, PDFFont fonte, PDFLocation location = null, PDFSize size = null, iTextSharp.text.Color foreColor = null)
        {
            location = location ?? new PDFLocation(PageWidth / 2, ultimaPosicaoY, PDFUnit.Points);
            size = size ?? new PDFSize(PageWidth, fonte.Size, PDFUnit.Points);

            return AdicionaTextoXY(texto, location, fonte, size, PDFTextAlignment.MiddleCenter, foreColor, null, false);
        }

        /// <summary>
        /// Places image bytes inside a box reduced by the padding. A null image draws nothing and
        /// still returns true. StretchImage sizes each axis to the smaller of image and box, so it
        /// never enlarges the image and can change its aspect ratio. Squeeze keeps the aspect
        /// ratio. iText positions an image by its lower-left corner, so the Y converted is the top
        /// plus the scaled height.
        /// </summary>
        public bool AdicionaImagemXY(byte[] imagem, PDFLocation location, PDFSize size, PDFPadding padding,
            PDFImageSizing sizing = PDFImageSizing.StretchImage)
        {
            if (imagem == null) return true;

            padding = padding ?? new PDFPadding(0, PDFUnit.Pixels);

            PDFLocation location2 = new PDFLocation(location.X + padding.Left, location.Y + padding.Top, PDFUnit.Points);
            PDFSize size2 = new PDFSize(size.Width - (padding.Left + padding.Right), size.Height - (padding.Top + padding.Bottom), PDFUnit.Points);

            iTextSharp.text.Image image = iTextSharp.text.Image.GetInstance(imagem);
            // A white background shows behind any transparent parts of the image.
            image.BackgroundColor = iTextSharp.text.Color.WHITE;

            switch (sizing)
            {
                case PDFImageSizing.StretchImage:
                    image.ScaleAbsolute(System.Math.Min(image.Width, size2.Width), System.Math.Min(image.Height, size2.Height));
                    if (image.Width < size2.Width) location2.X += (size2.Width - image.Width) / 2;
                    image.SetAbsolutePosition(PosicaoRealX(location2.X), PosicaoRealY(location2.Y + image.ScaledHeight));
                    break;

                case PDFImageSizing.Squeeze:
                    // Squeeze example: a 400 by 200 image in a 180 by 120 box gives ratios 0.45
                    // and 0.6. The smaller one becomes 45 percent, so the image is 180 by 90 and
                    // moves 15 down to be centered vertically.
                    float ratioX = size2.Width / image.Width;
                    float ratioY = size2.Height / image.Height;
                    float ratio;
                    if (image.Width > size2.Width || image.Height > size2.Height)
                    {
                        ratio = System.Math.Min(ratioX, ratioY);
                    }
                    else
                    {
                        // When the image is smaller than the box on both axes, the smaller ratio is
                        // used too, which scales it up to fit.
                        ratio = System.Math.Min(ratioX, ratioY);
                    }
                    // The percentage is rounded down to a whole number, so the scaled image can
                    // end slightly smaller than the box but never larger.
                    ratio = (float)System.Math.Floor(ratio * 100);

                    image.ScalePercent(ratio);
                    float locAux = (size2.Width / 2) - (image.ScaledWidth / 2);
                    location2.X += locAux;
                    float locAux2 = (size2.Height / 2) - (image.ScaledHeight / 2);
                    location2.Y += locAux2 + image.ScaledHeight;
                    image.SetAbsolutePosition(PosicaoRealX(location2.X), PosicaoRealY(location2.Y));
                    break;
            }

            contentByte.AddImage(image);
            return true;
        }

        /// <summary>
        /// Draws a rectangle from a top-left location. A PDF rectangle starts at its lower-left
        /// corner, which is why Y + height is converted. A border uses a 0.75 line width. With both
        /// colors the shape is filled and stroked in one step; otherwise only the given color is
        /// applied. SaveState and RestoreState keep the line width and colors from leaking into
        /// later drawing.
        /// </summary>
        public bool AdicionaRetanguloXY(PDFLocation location, PDFSize size,
           iTextSharp.text.Color borderColor = null, iTextSharp.text.Color backgroundColor = null)
        {
            contentByte.SaveState();

            contentByte.Rectangle(PosicaoRealX(location.X), PosicaoRealY(location.Y + size.Height), size.Width, size.Height);

            if (borderColor != null)
            {
                contentByte.SetLineWidth(0.75f);
                contentByte.SetColorStroke(borderColor);
            }

            if (backgroundColor != null)
            {
                contentByte.SetColorFill(backgroundColor);
            }

            if ((borderColor != null) && (backgroundColor != null))
            {
                contentByte.FillStroke();
            }
            else
            {
                if (borderColor != null)
                {
                    contentByte.Stroke();
                }
                if (backgroundColor != null)
                {
                    contentByte.Fill();
                }
            }

            contentByte.RestoreState();
            return true;
        }

        /// <summary>
        /// Draws a horizontal line of the given length at one Y. A line width of 0 asks the PDF
        /// viewer for the thinnest line it can render.
        /// </summary>
        public bool AdicionaLinhaHorizontalXY(PDFLocation location, float Width)
        {
            contentByte.SaveState();
            contentByte.SetLineWidth(0f);
            contentByte.SetColorStroke(iTextSharp.text.Color.BLACK);
            contentByte.MoveTo(PosicaoRealX(location.X), PosicaoRealY(location.Y));
            contentByte.LineTo(PosicaoRealX(location.X + Width), PosicaoRealY(location.Y));
            contentByte.Stroke();
            contentByte.RestoreState();
            return true;
        }

        /// <summary>
        /// Draws a bordered field 37 pixels tall. A small label fills the top 15 pixels, and the
        /// value follows in the 22 below in bold, left-aligned and vertically centered. An empty
        /// label or value just skips that text. The border defaults to black.
        /// </summary>
        public bool AdicionaRotuloValorXY(PDFLocation location, float largura, string rotulo, string valor,
    iTextSharp.text.Color backgroundColor = null, iTextSharp.text.Color borderColor = null)
        {
            float alturaRotulo = 15;
            float alturaValor = 22;

            AdicionaRetanguloXY(location, new PDFSize(largura, (alturaRotulo + alturaValor), PDFUnit.Pixels),
                borderColor ?? iTextSharp.text.Color.BLACK, backgroundColor);

            if (!string.IsNullOrEmpty(rotulo))
            {
                AdicionaTextoXY(rotulo, location, ARIAL_NORMAL_6_75,
                    new PDFSize(largura, alturaRotulo, PDFUnit.Pixels), padding: PADDING_3);
            }

            if (!string.IsNullOrEmpty(valor))
            {
                // The value's location is built in points, so the label height is converted with
                // DCUtils.px2pt before it is added.
                AdicionaTextoXY(valor, new PDFLocation(location.X, location.Y + DCUtils.px2pt(alturaRotulo), PDFUnit.Points), ARIAL_BOLD_8,
                   new PDFSize(largura, alturaValor, PDFUnit.Pixels), PDFTextAlignment.MiddleLeft, padding: PADDING_3);
            }

            return true;
        }

        /// <summary>
        /// Table cell drawn with the default ARIAL_BOLD_6_75 font.
        /// </summary>
        private bool AdicionaValorColunaXY(PDFLocation location, PDFSize size, string rotulo, float padding = 5, PDFTextAlignment alinhamento = PDFTextAlignment.MiddleLeft, bool adicionaRetangulo = true)
        {
            return AdicionaValorColunaXY(location, size, rotulo, ARIAL_BOLD_6_75, padding, alinhamento, adicionaRetangulo);
        }

        /// <summary>
        /// Draws a table cell, with a black border when adicionaRetangulo is set, and single-line
        /// text. The text area is narrowed by the left padding, and the text gets that left padding
        /// plus 3 on the right, so right-aligned numbers keep a small gap from the border.
        /// </summary>
        private bool AdicionaValorColunaXY(PDFLocation location, PDFSize size, string rotulo, PDFFont fonte, float padding = 5, PDFTextAlignment alinhamento = PDFTextAlignment.MiddleLeft, bool adicionaRetangulo = true)
        {

            if (adicionaRetangulo)
                AdicionaRetanguloXY(location, size, iTextSharp.text.Color.BLACK);

            PDFSize size2 = new PDFSize(size.Width - (DCUtils.px2pt(padding)), size.Height, PDFUnit.Points);
            AdicionaTextoXY(rotulo, location, fonte,
                size2, alinhamento, null, new PDFPadding(0, padding, 0, 3, PDFUnit.Pixels), false);



            return true;
        }
    }
}
