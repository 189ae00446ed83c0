/*
 * Builds a one-page-or-longer A4 PDF for an order with iTextSharp, writes it under the app data
 * folder, and returns an Android intent that opens it in a PDF viewer. The caller constructs the
 * object, then calls BeginPDF, CreateReport, EndPDF and finally GetIntent, in that order, because
 * each step uses the stream, document or content layer the earlier one opened. CreateReport draws
 * a frame and header, then runs the section builders top to bottom. Each builder takes the running
 * Y, draws its labels and values through AdicionaTextoXY and AddLinha, outlines itself with
 * AddBorder and returns the Y where the next section starts. Layout Y grows downward from the top;
 * PosicaoRealX and PosicaoRealY translate it into iText's bottom-left page coordinates.
 */
using Android.App;
using Android.Content;
using Android.Net;
using Android.OS;
using iTextSharp.text;
using iTextSharp.text.pdf;
using CRM.Entidades.container;
using CRM.Entidades.entidades;
using CRM.Regras.regras;
using CRM.DAO;
using com.pelnedex.crm.arquitetura.cm.geral;
using com.pelnedex.crm.utils;
using System;
using static System.DCExtension;
using System.Globalization;
using System.Linq;
using System.Text;
using com.pelnedex.crm.arquitetura.repository.configuracao;
using System.Xml.Linq;
using Android.Support.V4.Content;
using Java.IO;
using Android.Views;
using Android.Util;
using Xamarin.Essentials;

namespace com.pelnedex.crm.activities.pvpedido
{
    /// <summary>
    /// Holds the open PDF objects, fonts and layout cursor for a single report, so one instance
    /// produces one file.
    /// </summary>
    public class PVPedidoModelo29PDF
    {
        #region Propriedades

        Context context { get; set; }
        string _fileName;
        /// <summary>
        /// Setting the name also creates the CRM_Arquivos folder under the app data directory when
        /// missing, and derives filePath from it; the constructor relies on this so filePath is
        /// ready before BeginPDF.
        /// </summary>
        public string fileName
        {
            get { return _fileName; }
            private set
            {
                _fileName = value;
                Java.IO.File crmfolder = new Java.IO.File(System.IO.Path.Combine(FileSystem.AppDataDirectory, "CRM_Arquivos"));
                if (!crmfolder.Exists())
                    crmfolder.Mkdirs();
                filePath = System.IO.Path.Combine(crmfolder.AbsolutePath, _fileName);
            }
        }

        public string filePath { get; private set; }

        /// <summary>
        /// These four are created in BeginPDF and stay null until then, so any drawing call made
        /// earlier fails.
        /// </summary>
        private System.IO.FileStream fileStream;
        private Document document;
        private PdfWriter writer;
        private PdfContentByte contentByte;

        private Rectangle pageSize;
        private PDFMargin margins;

        private PDFFont TREBUCHET_9;
        private PDFFont TREBUCHET_9_BOLD;
        private PDFFont TREBUCHET_11_BOLD;

        /// <summary>
        /// Usable area inside the 30-unit margins on every side; for A4 (595 x 842) this gives
        /// PageWidth 535 and PageHeight 782, the values the layout multipliers below are computed
        /// from.
        /// </summary>
        private float PageHeight => pageSize.Height - (margins.Top + margins.Bottom);
        private float PageWidth => pageSize.Width - (margins.Left + margins.Right);

        public int Pagina { get; private set; }

        /// <summary>
        /// The setter keeps the previous value in ultimaPosicaoYAnterior before storing the new
        /// one, so each assignment shifts the old cursor into the "previous" slot.
        /// </summary>
        private float ultimaPosicaoYAnterior, ultimaPosicaoY;
        public float PosicaoY {
            get { return ultimaPosicaoY; }
            set { ultimaPosicaoYAnterior = ultimaPosicaoY; ultimaPosicaoY = value; }
        }

        public ContainerRelatorioPVPedidoModelo29 Container { get; private set; }
        #endregion

        #region Estatico
        /// <summary>
        /// Computed on each read from marginBordaPagina, giving 25 with the values below; it is the
        /// indent for text placed inside a section border.
        /// </summary>
        private float marginInnerBorda => marginBordaPagina + 10;
        /// <summary>
        /// Currency formatter used with "{0:C2}" for money totals in the non-trade branch;
        /// CasasDecimais sets the decimals shown for item quantities.
        /// </summary>
        private NumberFormatInfo configMonetaria =  DCConfiguracoesMonetarias.GetNumberFormatter(true, DCConfiguracoesMonetarias.GetMoedaPadrao(EnumMoedaPadrao.NENHUM), TipoMonetario.Geral);
        private int CasasDecimais = DCConfiguracoesMonetarias.GetQtdeCasasDecimais(TipoMonetario.Geral);
        private float marginBordaPagina = 15;
        private float marginBordaTop = 6;
        private float tamanhoLinha = 20;
        private Color CorBorda = Color.BLACK;
        private Color CorLabel = new Color(71, 71, 71);
        private Color CorLabelVermelha = new Color(255, 0, 25);
        private PDFPadding PADDING = new PDFPadding(0, PDFUnit.Pixels);
        #endregion

        /// <summary>
        /// Only stores settings and builds fonts; nothing is written until BeginPDF opens the file.
        /// </summary>
        public PVPedidoModelo29PDF(Context context, string fileName)
        {
            this.fileName = fileName;
            this.pageSize = PageSize.A4;
            this.margins = new PDFMargin(30, PDFUnit.Pixels);
            this.context = context;

            TREBUCHET_9 = new PDFFont(context, PDFFontFamily.Trebuchet, 9);
            TREBUCHET_9_BOLD = new PDFFont(context, PDFFontFamily.Trebuchet, 9, true);
            TREBUCHET_11_BOLD = new PDFFont(context, PDFFontFamily.Trebuchet, 11, true);
        }

        /// <summary>
        /// FileMode.Create replaces any earlier file with the same name; Pagina restarts at 1 and
        /// the direct content layer is captured here for every later drawing call.
        /// </summary>
        public void BeginPDF()
        {
            fileStream = new System.IO.FileStream(filePath ?? string.Empty, System.IO.FileMode.Create);
            pageSize = new Rectangle(pageSize.Width, pageSize.Height);
            document = new Document(pageSize, margins.Left, margins.Right, margins.Top, margins.Bottom);
            writer = PdfWriter.GetInstance(document, fileStream);
            document.AddAuthor(MobileContext.Instance.getEmpresaNome());
            document.AddCreator("Pelnedex Software - Clover CRM");
            document.Open();
            contentByte = writer.DirectContent;
            Pagina = 1;
        }

        /// <summary>
        /// Closes the document first so iText flushes the last page through the writer before the
        /// writer and underlying stream are closed.
        /// </summary>
        public void EndPDF()
        {
            document.Close();
            writer.Close();
            fileStream.Close();
        }

        /// <summary>
        /// Must run after EndPDF, since the viewer reads the finished file from filePath.
        /// </summary>
        public global::Android.Content.Intent GetIntent()
        {
            global::Java.IO.File file = new global::Java.IO.File(filePath);
            global::Android.Net.Uri arq;

            // Up to API 19 a plain file URI is handed out; newer versions go through FileProvider,
            // whose authority, package name plus ".provider", has to match a provider the app
            // declares.
            if (((int)global::Android.OS.Build.VERSION.SdkInt <= 19))
            {
                arq = global::Android.Net.Uri.FromFile(file);
            }
            else
            {
                arq = FileProvider.GetUriForFile(global::Android.App.Application.Context, global::Android.App.Application.Context.PackageName + ".provider", file);
            }

            var intenarq = new global::Android.Content.Intent(global::Android.Content.Intent.ActionView);
            intenarq.SetDataAndType(arq, "application/pdf");
            // Grants the receiving viewer read access to the content URI; without it the
            // FileProvider URI cannot be opened by another app.
            intenarq.SetFlags(global::Android.Content.ActivityFlags.GrantReadUriPermission);

            return intenarq;
        }

        /// <summary>
        /// Expects BeginPDF to have run and PosicaoY to be at its default 0 on a fresh instance,
        /// since the first section is placed at 0 + 40.
        /// </summary>
        public void CreateReport(ContainerRelatorioPVPedidoModelo29 container)
        {
            Container = container;

            // Page frame: lower-left at (30, 35) with width 530 and height 777 for A4; NovaPagina
            // draws the same frame on each added page.
            contentByte.SetColorStroke(CorBorda);
            contentByte.SetLineWidth(1);
            contentByte.Rectangle(margins.Left, PosicaoRealX(5), PageWidth - 5, PageHeight - 5);
            contentByte.Stroke();

            Header_AdicionaPrimeiraCaixa();
            Header_AdicionaSegundaCaixa();

            // Each section returns the Y just below its border, and the fixed gap of 14 (20 * 0.7)
            // keeps section titles off the border above; the signature block gets a double gap of
            // 28.
            PosicaoY = PosicaoY + 40;
            PosicaoY = CreateDataHeader(PosicaoY, 14);
            PosicaoY += tamanhoLinha * 0.7f;

            PosicaoY = CreateParceiro(PosicaoY, tamanhoLinha);
            PosicaoY += tamanhoLinha * 0.7f;
            PosicaoY = CreateDetalhes(PosicaoY, tamanhoLinha);
            PosicaoY += tamanhoLinha * 0.7f;
            PosicaoY = CreateProdutos(PosicaoY, tamanhoLinha);
            PosicaoY += tamanhoLinha * 0.7f;
            PosicaoY = CreateObservacoes(PosicaoY, tamanhoLinha);
            PosicaoY += tamanhoLinha * 0.7f;
            PosicaoY = CreateCondicoesGerais(PosicaoY, tamanhoLinha);
            PosicaoY += tamanhoLinha * 1.4f;
            PosicaoY = CreateAssinatura(PosicaoY, tamanhoLinha);
            PosicaoY += tamanhoLinha * 0.7f;
            // Reads and advances PosicaoY itself instead of taking Y as an argument, so it must
            // stay last.
            CreateTotalGeral();
        }

        /// <summary>
        /// The logo is drawn only when the configuration returns exactly one entry; none or several
        /// entries leave the top-left box empty.
        /// </summary>
        private void Header_AdicionaPrimeiraCaixa()
        {
            var logomarca = ConfiguracaoRepository.Instance.GetLogo("PARAM_LOGOMARCA_RELATORIO", MobileContext.Instance.getIdGrupoEmpresarial());

            if (logomarca != null && logomarca.Count == 1)
            {
                AdicionaImagemXY(logomarca[0].logo,
                    new PDFLocation(marginBordaPagina, 0),
                    new PDFSize(192, 137), PADDING,
                    PDFImageSizing.Squeeze);
            }
        }

        private void Header_AdicionaSegundaCaixa()
        {
            // With PageWidth 535 this is 502.9, so the order label sits at X 520.9 and the red
            // order number at X 582.9 on the top margin line.
            float width = PageWidth * 0.94f;
            float Y = margins.Top;
            AdicionaTextoXY(Application.Context.Resources.GetString(Resource.String.pedido) + ":  ", new PDFLocation(width + 18, Y),
           TREBUCHET_9_BOLD, new PDFSize(300, 20), PDFTextAlignment.MiddleLeft, foreColor: CorLabel);
            AdicionaTextoXY(Container.NUMEROPEDIDO, new PDFLocation(width + 80, Y),
            TREBUCHET_9_BOLD, new PDFSize(300, 20), PDFTextAlignment.MiddleLeft, foreColor: CorLabelVermelha);
        }

        /// <summary>
        /// Company block in the page header: branch name, phone, address, city with postal code and
        /// email, centered in a 185-wide box starting at X 170 (535 - 365).
        /// </summary>
        private float CreateDataHeader(float Y = 0, float Height = 14)
        {
            var oFilial = new FilialBO().Get(Contexto.Instance.IDFilial);
            // The multiline call returns the height it used, at least Height when the text fits,
            // so a long branch name pushes the lines below it down.
            Y += AdicionaTextoXY(oFilial.Descricao ,new PDFLocation(PageWidth - 365, Y),
            TREBUCHET_9_BOLD, new PDFSize(185, Height), PDFTextAlignment.MiddleCenter, foreColor: CorLabel, multiline: true);
            Y += 2;
            AdicionaTextoXY(Container.FoneFilial, new PDFLocation(PageWidth * 0.5f, Y),
                TREBUCHET_9_BOLD, new PDFSize(185, Height), PDFTextAlignment.MiddleCenter, foreColor: CorLabel);
            Y += Height;
            Y += AdicionaTextoXY(Container.EnderecoFilial, new PDFLocation(PageWidth - 365, Y),
            TREBUCHET_9_BOLD, new PDFSize(185, Height), PDFTextAlignment.MiddleCenter, foreColor: CorLabel, multiline: true);
            Y += 2;
            AdicionaTextoXY(Container.CidadeUfFilial + "                                 " + Application.Context.Resources.GetString(Resource.String.cep) + ": " + Container.CepFilial, new PDFLocation(PageWidth * 0.4f, Y),
                TREBUCHET_9_BOLD, new PDFSize(185, Height), PDFTextAlignment.MiddleLeft, foreColor: CorLabel);
            Y += Height;
            Y += AdicionaTextoXY(Container.EmailFilial, new PDFLocation(PageWidth - 365, Y),
            TREBUCHET_9_BOLD, new PDFSize(185, Height), PDFTextAlignment.MiddleCenter, foreColor: CorLabel, multiline: true);

            // Adds 56 with the default Height of 14, leaving room under the header block before
            // the partner section.
            Y += Height * 4;

            return Y;
        }

        /// <summary>
        /// Partner block: a red title, then label-value rows, with a second column of label-value
        /// pairs starting at lastX; returns the Y below the border.
        /// </summary>
        private float CreateParceiro(float Y = 0, float Height = 14)
        {
            AdicionaTextoXY((Application.Context.Resources.GetString(Resource.String.parceiro)).ToUpper() ?? "", new PDFLocation(marginBordaPagina, Y),
            TREBUCHET_9, new PDFSize(93, Height),
            foreColor: CorLabelVermelha);
            Y += Height;

            float startY = Y;
            Y += marginBordaTop;

            // (535 - 15) * 0.85 = 442, the X of the right-hand column used by every row of this
            // block.
            float lastX = (PageWidth - marginBordaPagina) * .85f;
            // Width of the bold label text scaled by 1.3 plus 2, the same rule AddLinha uses; for
            // a label 60 points wide this puts the value 80 units to the right of lastX.
            var labelDataEmissao = TREBUCHET_9_BOLD.ToBaseFont().GetWidthPoint((Application.Context.Resources.GetString(Resource.String.dataEmissao)).ToUpper() + ": ", TREBUCHET_9_BOLD.Size) * 1.3f + 2;
            float rowDataEmissao = 0;

            AdicionaTextoXY((Application.Context.Resources.GetString(Resource.String.pessoaContato)).ToUpper() + ": ", new PDFLocation(PageWidth - 525, Y),
            TREBUCHET_9_BOLD, new PDFSize(120, Height), foreColor: CorLabel, multiline: true);
            rowDataEmissao = AdicionaTextoXY(Container.CodigoNomeParceiro, new PDFLocation(PageWidth - 410, Y),
            TREBUCHET_9, new PDFSize(300, Height), foreColor: CorLabel, multiline: true);
            AdicionaTextoXY((Application.Context.Resources.GetString(Resource.String.dataEmissao)).ToUpper() + ": ", new PDFLocation(lastX, Y),
            TREBUCHET_9_BOLD, new PDFSize(93, Height), foreColor: CorLabel);
            // Multiline values in the right-hand column are drawn 2 units higher than the label on
            // the same row.
            AdicionaTextoXY(Container.PARCEIRODATA.ToShortDateString(), new PDFLocation(lastX + labelDataEmissao, Y - 2),
                TREBUCHET_9, new PDFSize(207, Height), foreColor: CorLabel, multiline: true);

            // A row grows only when the wrapped value needs more than one line height; otherwise
            // it advances by exactly Height.
            Y += (rowDataEmissao > Height) ? rowDataEmissao : Height;

            Y += 2;

            lastX = (PageWidth - marginBordaPagina) * .85f;
            var labelCNPJ = TREBUCHET_9_BOLD.ToBaseFont().GetWidthPoint((Application.Context.Resources.GetString(Resource.String.ie)).ToUpper() + ": ", TREBUCHET_9_BOLD.Size) * 1.3f + 2;
            float rowCNPJ = 0;
            AddLinha((Application.Context.Resources.GetString(Resource.String.cnpj)).ToUpper(), Container.PARCEIROCNPJ, null, Y, Height);
            AdicionaTextoXY((Application.Context.Resources.GetString(Resource.String.ie)).ToUpper() + ": ", new PDFLocation(lastX, Y),
            TREBUCHET_9_BOLD, new PDFSize(93, Height), foreColor: CorLabel);
            rowCNPJ = AdicionaTextoXY(Container.PARCEIROINSCRICAOESTADUAL, new PDFLocation(lastX + labelCNPJ, Y - 2),
                TREBUCHET_9, new PDFSize(207, Height), foreColor: CorLabel, multiline: true);

            Y += (rowCNPJ > Height) ? rowCNPJ : Height;

            Y += AddLinha((Application.Context.Resources.GetString(Resource.String.endereco)).ToUpper(), Container.PARCEIROENDERECOCOBRANCA, null, Y, Height);

            var labelCIDADE = TREBUCHET_9_BOLD.ToBaseFont().GetWidthPoint((Application.Context.Resources.GetString(Resource.String.municipio)).ToUpper() + ": ", TREBUCHET_9_BOLD.Size) * 1.3f + 2;

            AddLinha((Application.Context.Resources.GetString(Resource.String.cidade)).ToUpper(), Container.PARCEIROCIDADE, null, Y, Height);

            AdicionaTextoXY((Application.Context.Resources.GetString(Resource.String.municipio)).ToUpper() + ": ", new PDFLocation(lastX, Y),
            TREBUCHET_9_BOLD, new PDFSize(93, Height), foreColor: CorLabel);
            float rowCIDADE = AdicionaTextoXY(Container.PARCEIROESTADO + "    " + Application.Context.Resources.GetString(Resource.String.cep).ToUpper() + ": " + Container.PARCEIROCEP, new PDFLocation(lastX + labelCIDADE, Y - 2),
                TREBUCHET_9, new PDFSize(207, Height), foreColor: CorLabel, multiline: true);

            Y += (rowCIDADE > Height) ? rowCIDADE : Height;

            var labelFone = TREBUCHET_9_BOLD.ToBaseFont().GetWidthPoint((Application.Context.Resources.GetString(Resource.String.fone)).ToUpper() + ": ", TREBUCHET_9_BOLD.Size) * 1.3f + 2;
            AdicionaTextoXY((Application.Context.Resources.GetString(Resource.String.email)).ToUpper() + ": ", new PDFLocation(PageWidth - 525, Y),
            TREBUCHET_9_BOLD, new PDFSize(120, Height), foreColor: CorLabel, multiline: true);
            float rowFone = AdicionaTextoXY(Container.PARCEIROPESSOACONTATO, new PDFLocation(PageWidth - 410, Y),
            TREBUCHET_9, new PDFSize(300, Height), foreColor: CorLabel, multiline: true);
            AdicionaTextoXY((Application.Context.Resources.GetString(Resource.String.fone)).ToUpper() + " :", new PDFLocation(lastX, Y),
            TREBUCHET_9_BOLD, new PDFSize(93, Height), foreColor: CorLabel);
            rowFone = AdicionaTextoXY(Container.PARCEIROFONE, new PDFLocation(lastX + labelFone, Y - 2),
                TREBUCHET_9, new PDFSize(207, Height), foreColor: CorLabel, multiline: true);

            Y += (rowFone > Height) ? rowFone : Height;

            Y += 4;
            Y += marginBordaTop;

            // The border's Y is the block's bottom edge in layout space; AddBorder draws upward
            // from there, so the height is the block's span (Y - startY) scaled by 0.75, e.g. a
            // span of 120 gives a 90-unit rectangle.
            AddBorder(new PDFLocation(marginBordaPagina, Y), PageWidth - marginInnerBorda, (Y - startY) * 0.75f);
            return Y;
        }

        /// <summary>
        /// Order details: number, harvest, payment condition, then seller with region in the
        /// right-hand column.
        /// </summary>
        private float CreateDetalhes(float Y = 0, float Height = 14)
        {
            AdicionaTextoXY((Application.Context.Resources.GetString(Resource.String.detalhes)).ToUpper(), new PDFLocation(marginBordaPagina, Y),
            TREBUCHET_9, new PDFSize(93, Height),
            foreColor: CorLabelVermelha);
            Y += Height;

            float startY = Y;
            Y += marginBordaTop;
            Y += AddLinha((Application.Context.Resources.GetString(Resource.String.pedido)).ToUpper(), Container.NUMEROPEDIDO, null, Y, Height);
            Y += AddLinha((Application.Context.Resources.GetString(Resource.String.safra)).ToUpper(), Container.Safra, null, Y, Height);
            Y += AddLinha((Application.Context.Resources.GetString(Resource.String.condicao)).ToUpper(), Container.PEDIDOCONDICAO, null, Y, Height);

            // Same right-hand column as the partner block, 442 with A4.
            float lastX = (PageWidth - marginBordaPagina) * .85f;
            var labelRegiao = TREBUCHET_9_BOLD.ToBaseFont().GetWidthPoint((Application.Context.Resources.GetString(Resource.String.regiao)).ToUpper() + ":", TREBUCHET_9_BOLD.Size) * 1.3f + 2;
            AddLinha((Application.Context.Resources.GetString(Resource.String.vendedor)).ToUpper(), Container.PEDIDOVENDEDOR, null, Y, Height);
            AdicionaTextoXY((Application.Context.Resources.GetString(Resource.String.regiao)).ToUpper() + ":", new PDFLocation(lastX, Y),
            TREBUCHET_9_BOLD, new PDFSize(93, Height), foreColor: CorLabel);
            var rowRegiao = AdicionaTextoXY(Container.PEDIDOREGIAO, new PDFLocation(lastX + labelRegiao, Y - 2),
                TREBUCHET_9, new PDFSize(207, Height), foreColor: CorLabel, multiline: true);

            Y += (rowRegiao > Height) ? rowRegiao : Height;

            Y += marginBordaTop;

            AddBorder(new PDFLocation(marginBordaPagina, Y), PageWidth - marginInnerBorda, (Y - startY) * 0.75f);
            return Y;
        }

        /// <summary>
        /// Item table with a header row, one row per item and a two-line value summary whose
        /// content depends on Container.Troca.
        /// </summary>
        private float CreateProdutos(float Y = 0, float Height = 14)
        {
            AdicionaTextoXY((Application.Context.Resources.GetString(Resource.String.produto)).ToUpper(), new PDFLocation(marginBordaPagina, Y),
            TREBUCHET_9, new PDFSize(93, Height),
            foreColor: CorLabelVermelha);
            Y += Height;

            float startY = Y;
            var width = PageWidth;

            // Column X positions for A4: liLeft 510, description at 99.45, quantity box
            // right-aligned at 497.25 + 93, unit at 636.48, summary labels at 397.8 with values
            // 125 to the right.
            var liLeft = width - marginInnerBorda;
            var liWidth = liLeft * .15f * 1.3f;
            var prodLeft = liLeft * .75f * 1.3f;
            var unLeft = liLeft * .96f * 1.3f;
            var resumoLeft = liLeft * .6f * 1.3f;


            Y += marginBordaTop;

            // Header cells pass exibirContent false so only the bold labels are drawn; only the
            // last one advances Y.
            AddLinha((Application.Context.Resources.GetString(Resource.String.codigoItem)).ToUpper(), "", null, Y, Height, false);
            AddLinha((Application.Context.Resources.GetString(Resource.String.descricao)).ToUpper(), "", liWidth, Y, Height, false);

            AdicionaTextoXY((Application.Context.Resources.GetString(Resource.String.quantidade)).ToUpper(), new PDFLocation(prodLeft, Y),
                TREBUCHET_9_BOLD, new PDFSize(93, Height), PDFTextAlignment.TopRight, foreColor: CorLabel);

            Y += AddLinha((Application.Context.Resources.GetString(Resource.String.UN)).ToUpper(), "", unLeft, Y, Height, false);

            // An empty ListaItens leaves just the header and the summary inside the border.
            foreach (var item in Container.ListaItens)
            {
                AddLinha(null, item.Codigo, null, Y, Height);
                var rowsProduto = AdicionaTextoXY(item.descricao,
                    new PDFLocation(liWidth, Y),
                    TREBUCHET_9,
                    new PDFSize(prodLeft - liWidth, Height), foreColor: CorLabel, multiline: true);

                AdicionaTextoXY(item.Quantidade.ToNumero(CasasDecimais)
                    , new PDFLocation(prodLeft, Y),
                    TREBUCHET_9,
                    new PDFSize(93, Height), PDFTextAlignment.TopRight, foreColor: CorLabel);
                AddLinha(null, item.SiglaUn, unLeft, Y, Height);
                // Row height follows the wrapped description, plus a 5-unit gap between items;
                // with Height 20 a description needing 53.69 advances Y by 58.69.
                Y += ((rowsProduto > Height) ? rowsProduto : Height) + 5;
            }

            // In trade mode the summary shows amounts as plain numbers with two decimals followed
            // by the agricultural product's unit; otherwise they are formatted as currency.
            if (Container.Troca)
            {
                AdicionaTextoXY((Application.Context.Resources.GetString(Resource.String.valorInsumos)).ToUpper() + ":", new PDFLocation(resumoLeft, Y),
                TREBUCHET_9_BOLD, new PDFSize(93, Height), foreColor: CorLabel);
                AdicionaTextoXY(Container.QuantidadeProdutoAgricolaTroca.ToNumero(2) + " " + Container.SiglaProdutoAgricola, new PDFLocation(resumoLeft + 125, Y),
                    TREBUCHET_9, new PDFSize(93, Height), foreColor: CorLabel);
                Y += Height;
                AdicionaTextoXY((Application.Context.Resources.GetString(Resource.String.desconto)).ToUpper() + ":", new PDFLocation(resumoLeft, Y),
                    TREBUCHET_9_BOLD, new PDFSize(93, Height), foreColor: CorLabel);
                AdicionaTextoXY(Container.ValorTotalDescontoTroca.ToNumero(2) + " " + Container.SiglaProdutoAgricola, new PDFLocation(resumoLeft + 125, Y),
                    TREBUCHET_9, new PDFSize(93, Height), foreColor: CorLabel);
                Y += Height;
            }
            else
            {
                AdicionaTextoXY((Application.Context.Resources.GetString(Resource.String.valorInsumos)).ToUpper() + ":", new PDFLocation(resumoLeft, Y),
                TREBUCHET_9_BOLD, new PDFSize(93, Height), foreColor: CorLabel);
                AdicionaTextoXY(string.Format(configMonetaria, "{0:C2}", Container.ValorTotalInsumos), new PDFLocation(resumoLeft + 125, Y),
                    TREBUCHET_9, new PDFSize(93, Height), foreColor: CorLabel);
                Y += Height;
                AdicionaTextoXY((Application.Context.Resources.GetString(Resource.String.desconto)).ToUpper() + ":", new PDFLocation(resumoLeft, Y),
                    TREBUCHET_9_BOLD, new PDFSize(93, Height), foreColor: CorLabel);
                AdicionaTextoXY(string.Format(configMonetaria, "{0:C2}", Container.ValorTotalDesconto), new PDFLocation(resumoLeft + 125, Y),
                    TREBUCHET_9, new PDFSize(93, Height), foreColor: CorLabel);
                Y += Height;
            }

            Y += marginBordaTop;

            // This border uses liLeft (510) as its width.
            AddBorder(new PDFLocation(marginBordaPagina, Y), liLeft, (Y - startY) * 0.75f);

            return Y;
        }

        /// <summary>
        /// Free-text order notes in a full-width wrapped box; with no notes the call returns 0 and
        /// the box keeps a single line height.
        /// </summary>
        private float CreateObservacoes(float Y = 0, float Height = 14)
        {
            AdicionaTextoXY((Application.Context.Resources.GetString(Resource.String.observacao)).ToUpper(), new PDFLocation(marginBordaPagina, Y),
            TREBUCHET_9, new PDFSize(93, Height),
            foreColor: CorLabelVermelha);
            Y += Height;

            float startY = Y;
            Y += marginBordaTop;
            float rowsObs = AdicionaTextoXY(Container.ObservacaoPedido,
                new PDFLocation(marginInnerBorda, Y),
                TREBUCHET_9,
                new PDFSize((PageWidth - marginBordaPagina) * 1.3f, Height), foreColor: CorLabel, multiline: true);
            Y += (rowsObs > Height) ? rowsObs : Height;

            Y += marginBordaTop;

            AddBorder(new PDFLocation(marginBordaPagina, Y), PageWidth - marginInnerBorda, (Y - startY) * 0.75f);
            return Y;
        }

        /// <summary>
        /// General sales conditions; the block's height is estimated in advance so it can move to a
        /// new page before drawing.
        /// </summary>
        private float CreateCondicoesGerais(float Y = 0, float Height = 14)
        {
            // GetAlturaTexto returns a line count, or -1 for empty text, which is raised to 1;
            // each line is allotted 17 units, so 3 lines reserve 51.
            var alturaTexto = GetAlturaTexto(Container.CondicoesGeraisVenda, TREBUCHET_9, new PDFSize(PageWidth * 1.25f, 10));
            alturaTexto = (alturaTexto > 0) ? alturaTexto : 1;
            float larguraCondicoes = alturaTexto * 17;
            // When the block would cross the usable page height, a new page starts and drawing
            // resumes 16 units from its top.
            if (DCUtils.px2pt((Y + larguraCondicoes)) > PageHeight)
            {
                NovaPagina(Y);
                Y = marginBordaTop + 10;
            }

            AdicionaTextoXY((Application.Context.Resources.GetString(Resource.String.condicaoGeral)).ToUpper(), new PDFLocation(marginBordaPagina, Y),
             TREBUCHET_9, new PDFSize(93, Height),
             foreColor: CorLabelVermelha);
            Y += Height;

            float startY = Y;
            Y += marginBordaTop;
            // The huge box height lets the wrap measurement in AdicionaTextoXY succeed in one
            // pass; the Y advance comes from the estimate above, not from this call's return
            // value.
            AdicionaTextoXY(Container.CondicoesGeraisVenda,
                new PDFLocation(marginInnerBorda, Y), TREBUCHET_9, new PDFSize(PageWidth * 1.25f, 1000000f), foreColor: CorLabel, multiline: true);
            Y += larguraCondicoes;

            Y += marginBordaTop;

            AddBorder(new PDFLocation(marginBordaPagina, Y), PageWidth - marginInnerBorda, (Y - startY) * 0.75f);
            return Y;
        }

        /// <summary>
        /// Signature area: an image box 200 by 70, a horizontal rule beneath it and a red caption.
        /// </summary>
        private float CreateAssinatura(float Y = 0, float Height = 14)
        {
            // Reserves 70 for the image, two margins and one line (102 with Height 20) before
            // deciding on a page break.
            if (DCUtils.px2pt(Y + (70 + marginBordaTop + Height + marginBordaTop)) > PageHeight)
            {
                NovaPagina(Y);
                Y = marginBordaTop + 10;
            }

            // An empty signature array is mapped to null; AdicionaImagemXY draws nothing for null
            // or empty input, leaving only the rule and caption.
            byte[] arrayDefault = new byte[0];
            AdicionaImagemXY(Container.Assinatura != null && Container.Assinatura.Length == arrayDefault.Length ? null : Container.Assinatura, new PDFLocation(marginInnerBorda, Y),
                new PDFSize(200, 70), new PDFPadding(1, PDFUnit.Pixels), PDFImageSizing.StretchImage);
            Y += 70;

            // Zero height makes the rectangle a horizontal line at the bottom of the image box,
            // used as the signature line.
            AddBorder(new PDFLocation(marginBordaPagina, Y), PageWidth - marginInnerBorda, 0f);
            Y += marginBordaTop;

            AdicionaTextoXY(((Application.Context.Resources.GetString(Resource.String.assinaturaDe)) + " " + MobileContext.Instance.getNomenclaturaProdutor("Parceiro")).ToUpper(), new PDFLocation(marginBordaPagina, Y),
            TREBUCHET_9, new PDFSize(93, Height),
            foreColor: CorLabelVermelha);
            Y += Height;

            Y += marginBordaTop;

            return Y;
        }

        /// <summary>
        /// Freight and grand total on one line, placed after the signature; moves to a new page
        /// when one more line of 20 would overflow.
        /// </summary>
        private void CreateTotalGeral()
        {
            if (DCUtils.px2pt(PosicaoY + tamanhoLinha) > PageHeight)
            {
                NovaPagina(PosicaoY);
                PosicaoY = marginBordaTop + 10;
            }
            // (535 - 15) * 0.6 * 1.3 = 405.6: the total label sits there, freight 200 units to its
            // left and the amount 85 units to its right.
            var valor = ((PageWidth - marginBordaPagina) * 0.6f) * 1.3f;

            AdicionaTextoXY(string.Format("{0}: {1}", Application.Context.Resources.GetString(Resource.String.frete).ToUpper(), Container.FRETE), new PDFLocation(valor - 200, PosicaoY),
                                   TREBUCHET_9_BOLD, new PDFSize(93, tamanhoLinha), foreColor: CorLabel);
            AdicionaTextoXY((Application.Context.Resources.GetString(Resource.String.total)).ToUpper() + ":", new PDFLocation(valor, PosicaoY),
            TREBUCHET_9_BOLD, new PDFSize(93, tamanhoLinha), foreColor: CorLabel);
            if (Container.Troca == true)
            {
                AdicionaTextoXY(Container.ValorTotalGeralTroca.ToNumero(2) + " " + Container.SiglaProdutoAgricola, new PDFLocation(valor + 85, PosicaoY),
                TREBUCHET_9, new PDFSize(93, tamanhoLinha), foreColor: CorLabel);

            }
            else
            {
                AdicionaTextoXY(string.Format(configMonetaria, "{0:C2}", Container.ValorTotalGeral), new PDFLocation(valor + 85, PosicaoY),
                TREBUCHET_9, new PDFSize(93, tamanhoLinha), foreColor: CorLabel);

            }
            PosicaoY += tamanhoLinha;
        }

        /// <summary>
        /// Draws one text string in layout coordinates and returns the height it occupied: 0 for
        /// empty or single-line text, and for multiline text the measured column height. With
        /// simulate set it measures without drawing.
        /// </summary>
        public float AdicionaTextoXY(string texto, PDFLocation location, PDFFont fonte, PDFSize size, PDFTextAlignment alinhamento = PDFTextAlignment.TopLeft, Color foreColor = null, PDFPadding padding = null, bool multiline = false, PDFTextAngle angle = PDFTextAngle.Horizontal, bool simulate = false)
        {
            if (string.IsNullOrEmpty(texto))
                return 0;

            padding = padding ?? new PDFPadding(0, PDFUnit.Pixels);
            int naoSeiODeParaOQueMasQuePoraVEsMePoraQuePoraVesmequecoisaNaoPoraDDDDD;
            float x, y;
            float angleNumber = (float)angle;
            PDFSize size_convertido = new PDFSize(size.Width, size.Height, PDFUnit.Points);
            PDFPadding padding_convertido = new PDFPadding(padding.Top, padding.Left, padding.Bottom, padding.Right, PDFUnit.Points);
            // Vertical text is centered in the box with small fixed offsets; the alignment
            // argument is ignored in that case.
            if (angle == PDFTextAngle.Vertical)
            {
                naoSeiODeParaOQueMasQuePoraVEsMePoraQuePoraVesmequecoisaNaoPoraDDDDD = PdfContentByte.ALIGN_CENTER;
                x = location.X + size.Width / 2 + padding.Left + 3;
                y = location.Y + size.Height / 2 + fonte.Size / 2 - padding.Bottom - 5;
            }
            else
            {
                // Picks the iText alignment constant and anchor point: left uses the box's left
                // edge, center its middle, right its right edge; Y is the baseline, one font size
                // below the top for Top*, centered for Middle* and at the bottom edge for Bottom*.
                switch (alinhamento)
                {
                    case PDFTextAlignment.TopLeft:
                        naoSeiODeParaOQueMasQuePoraVEsMePoraQuePoraVesmequecoisaNaoPoraDDDDD = PdfContentByte.ALIGN_LEFT;
                        x = location.X + padding.Left;
                        y = location.Y + fonte.Size + padding.Top;
                        break;
                    case PDFTextAlignment.TopCenter:
                        naoSeiODeParaOQueMasQuePoraVEsMePoraQuePoraVesmequecoisaNaoPoraDDDDD = PdfContentByte.ALIGN_CENTER;
                        x = location.X + size.Width / 2;
                        y = location.Y + fonte.Size + padding.Top;
                        break;
                    case PDFTextAlignment.TopRight:
                        naoSeiODeParaOQueMasQuePoraVEsMePoraQuePoraVesmequecoisaNaoPoraDDDDD = PdfContentByte.ALIGN_RIGHT;
                        x = location.X + size.Width - padding.Right;
                        y = location.Y + fonte.Size + padding.Top;
                        break;
                    case PDFTextAlignment.MiddleLeft:
                        naoSeiODeParaOQueMasQuePoraVEsMePoraQuePoraVesmequecoisaNaoPoraDDDDD = PdfContentByte.ALIGN_LEFT;
                        x = location.X + padding.Left;
                        y = location.Y + size.Height / 2 + fonte.Size / 2;
                        break;
                    case PDFTextAlignment.MiddleCenter:
                        naoSeiODeParaOQueMasQuePoraVEsMePoraQuePoraVesmequecoisaNaoPoraDDDDD = PdfContentByte.ALIGN_CENTER;
                        x = location.X + size.Width / 2;
                        y = location.Y + size.Height / 2 + fonte.Size / 2;
                        break;
                    case PDFTextAlignment.MiddleRight:
                        naoSeiODeParaOQueMasQuePoraVEsMePoraQuePoraVesmequecoisaNaoPoraDDDDD = PdfContentByte.ALIGN_RIGHT;
                        x = location.X + size.Width - padding.Right;
                        y = location.Y + size.Height / 2 + fonte.Size / 2;
                        break;
                    case PDFTextAlignment.BottomLeft:
                        naoSeiODeParaOQueMasQuePoraVEsMePoraQuePoraVesmequecoisaNaoPoraDDDDD = PdfContentByte.ALIGN_LEFT;
                        x = location.X + padding.Left;
                        y = location.Y + size.Height - padding.Bottom;
                        break;
                    case PDFTextAlignment.BottomCenter:
                        naoSeiODeParaOQueMasQuePoraVEsMePoraQuePoraVesmequecoisaNaoPoraDDDDD = PdfContentByte.ALIGN_CENTER;
                        x = location.X + size.Width / 2;
                        y = location.Y + size.Height - padding.Bottom;
                        break;
                    case PDFTextAlignment.BottomRight:
                        naoSeiODeParaOQueMasQuePoraVEsMePoraQuePoraVesmequecoisaNaoPoraDDDDD = PdfContentByte.ALIGN_RIGHT;
                        x = location.X + size.Width - padding.Right;
                        y = location.Y + size.Height - padding.Bottom;
                        break;
                    default:
                        naoSeiODeParaOQueMasQuePoraVEsMePoraQuePoraVesmequecoisaNaoPoraDDDDD = PdfContentByte.ALIGN_LEFT;
                        x = location.X + padding.Left;
                        y = location.Y + fonte.Size + padding.Top;
                        break;
                }
            }

            // Fill color is set before either branch because iText paints text glyphs with the
            // fill color.
            contentByte.SetColorFill(foreColor ?? Color.BLACK);
            // Single-line text is drawn at the anchor with ShowTextAligned and does not wrap, so
            // it can run past the box.
            if (!multiline)
            {
                if (!simulate)
                {
                    contentByte.BeginText();
                    contentByte.SetFontAndSize(fonte.ToBaseFont(), fonte.Size);
                    contentByte.ShowTextAligned(naoSeiODeParaOQueMasQuePoraVEsMePoraQuePoraVesmequecoisaNaoPoraDDDDD, texto, PosicaoRealX(x), PosicaoRealY(y), angleNumber);
                    contentByte.EndText();
                }
                return 0f;
            }

            iTextSharp.text.Phrase df = new iTextSharp.text.Phrase(texto, fonte.ToFont());
            float leading = fonte.Size + 1.25f;
            // Undoes the font-size offset the Top* cases added, so the column's top edge is at the
            // requested Y.
            y = y - fonte.Size;

            // Box width and height after padding; the column is converted to page coordinates as
            // left X, top Y, right X and bottom Y, despite the variable names.
            float lowerLeftX = size_convertido.Width - (padding_convertido.Left + padding_convertido.Right);
            float lowerLeftY = size_convertido.Height - (padding_convertido.Top + padding_convertido.Bottom);
            float upperRightX, upperRightY;

            upperRightX = PosicaoRealX(x);
            upperRightY = PosicaoRealY(y);

            float lowerLeftRealX = PosicaoRealX(x + lowerLeftX);
            float lowerLeftRealY = PosicaoRealY(y + lowerLeftY);

            int status = 0;

            // Calcula a altura
            ColumnText sizeTest = new ColumnText(contentByte);
            sizeTest.AddText(df);
            sizeTest.SetSimpleColumn(upperRightX, upperRightY, lowerLeftRealX, lowerLeftRealY, leading, naoSeiODeParaOQueMasQuePoraVEsMePoraQuePoraVesmequecoisaNaoPoraDDDDD);
            // Go(true) lays the text out without drawing, which is how the needed height is found.
            status = sizeTest.Go(true);
            // While text is left over, the column bottom is lowered by (size + leading) * 1.75,
            // 33.69 for 9-point text, and the layout is retried; SetText resets the text the dry
            // run consumed.
            while (ColumnText.HasMoreText(status))
            {
                lowerLeftRealY -= (fonte.Size + leading) * 1.75f;
                sizeTest.SetText(df);
                sizeTest.SetSimpleColumn(upperRightX, upperRightY, lowerLeftRealX, lowerLeftRealY);
                status = sizeTest.Go(true);
            }

            // Final height in layout units; with Height 20 it stays 20 when the text fits, and
            // becomes 53.69 after one 9-point enlargement.
            lowerLeftY = upperRightY - lowerLeftRealY;

            lowerLeftRealY = PosicaoRealY(y + lowerLeftY);

            if (!simulate)
            {
                // Desenha texto
                ColumnText ct = new ColumnText(contentByte);
                ct.AddText(df);
                ct.SetSimpleColumn(upperRightX, upperRightY, lowerLeftRealX, lowerLeftRealY, leading, naoSeiODeParaOQueMasQuePoraVEsMePoraQuePoraVesmequecoisaNaoPoraDDDDD);
                status = ct.Go(false);
            }

            // Callers take the larger of this and their row height, so a one-line value keeps the
            // standard spacing.
            return lowerLeftY;
        }



        /// <summary>
        /// Places an image in a box given in layout coordinates; null or empty data draws nothing.
        /// It returns true whenever it returns.
        /// </summary>
        public bool AdicionaImagemXY(byte[] imagem, PDFLocation location, PDFSize size, PDFPadding padding, PDFImageSizing sizing = PDFImageSizing.StretchImage)
        {
            if (imagem == null || imagem.Length == 0)
                return true;

            padding = padding ?? new PDFPadding(0, PDFUnit.Pixels);
            PDFLocation location_convertido = new PDFLocation(location.X + padding.Left, location.Y + padding.Top, PDFUnit.Points);
            PDFSize size_convertido = new PDFSize(size.Width - (padding.Left + padding.Right), size.Height - (padding.Top + padding.Bottom), PDFUnit.Points);

            Image image = Image.GetInstance(imagem);
            image.BackgroundColor = Color.WHITE;

            switch (sizing)
            {
                // Shrinks each side to the box without enlarging it, then centers horizontally
                // when the natural width is less than the box.
                case PDFImageSizing.StretchImage:
                    image.ScaleAbsolute(Math.Min(image.Width, size_convertido.Width),
                        Math.Min(image.Height, size_convertido.Height));
                    // iText's Width is the natural width, so this test and the offset use the
                    // image's size before scaling.
                    if (image.Width < size_convertido.Width)
                    {
                        location_convertido.X += (size_convertido.Width - image.Width) / 2;
                    }
                    image.SetAbsolutePosition(PosicaoRealX(location_convertido.X), PosicaoRealY(location_convertido.Y + image.ScaledHeight));
                    break;
                // Keeps the aspect ratio with the smaller of the two box-to-image ratios,
                // truncated to a whole percent; a 384 by 274 logo in a 192 by 137 box scales to 50
                // percent and is centered both ways.
                case PDFImageSizing.Squeeze:
                    float diffX = size_convertido.Width / image.Width;
                    float diffY = size_convertido.Height / image.Height;
                    float diff;
                    if (image.Width > size_convertido.Width || image.Height > size_convertido.Height)
                    {
                        diff = Math.Min(diffX, diffY);
                    }
                    else
                    {
                        diff = Math.Min(diffX, diffY);
                    }

                    diff = (float)Math.Floor(diff * 100);
                    image.ScalePercent(diff);
                    float paddingComicoX = size_convertido.Width / 2 - image.ScaledWidth / 2;
                    location_convertido.X += paddingComicoX;
                    float paddingComicoY = size_convertido.Height / 2 - image.ScaledHeight / 2;
                    // Adds the scaled height because iText positions images by their lower-left
                    // corner while layout Y marks the top.
                    location_convertido.Y += paddingComicoY + image.ScaledHeight;
                    image.SetAbsolutePosition(PosicaoRealX(location_convertido.X), PosicaoRealY(location_convertido.Y));
                    break;
            }
            contentByte.AddImage(image);
            return true;
        }

        /// <summary>
        /// Flips layout Y (downward from the top) into PDF Y (upward from the bottom) using the
        /// page height and top margin.
        /// </summary>
        private float PosicaoRealY(float Y)
        {
            return PageHeight + DCUtils.pt2px(margins.Top) - Y;
        }

        /// <summary>
        /// Layout X starts at the left margin.
        /// </summary>
        private float PosicaoRealX(float X)
        {
            return margins.Left + X;
        }

        /// <summary>
        /// Location is the lower-left corner in layout space, so a positive Height extends upward
        /// on the page, toward earlier content.
        /// </summary>
        private void AddBorder(PDFLocation location, float Width, float Height)
        {
            contentByte.SetColorStroke(CorBorda);
            contentByte.SetLineWidth(1);
            contentByte.Rectangle(PosicaoRealX(location.X), PosicaoRealY(location.Y), Width, Height);
            contentByte.Stroke();
        }

        /// <summary>
        /// Draws an optional bold "Label: " followed by the value, with the value shifted right by
        /// the label's scaled width; X defaults to the inner margin.
        /// </summary>
        private float AddLinha(string Label, string Content, float? X, float Y, float Height, bool exibirContent = true)
        {
            X = X ?? marginInnerBorda;
            // With exibirContent false only the label is drawn; a null or blank label leaves the
            // value at X.
            if (exibirContent == true)
            {
                float labelW = 0f;
                if (!string.IsNullOrWhiteSpace(Label))
                {
                    Label += ": ";
                    labelW = TREBUCHET_9_BOLD.ToBaseFont().GetWidthPoint(Label, TREBUCHET_9_BOLD.Size) * 1.3f + 2;
                }
                AdicionaTextoXY(Content, new PDFLocation(X.Value + labelW, Y),
                TREBUCHET_9, new PDFSize(93, Height), foreColor: CorLabel);
            }
            AdicionaTextoXY(Label, new PDFLocation(X.Value, Y),
            TREBUCHET_9_BOLD, new PDFSize(93, Height), foreColor: CorLabel);

            // Returns the fixed row height regardless of text length, because both parts are drawn
            // single-line.
            return Height;
        }

        /// <summary>
        /// Starts a page in iText, resets the cursor and its previous value to 0, counts the page
        /// and draws the frame; callers then set their own starting Y.
        /// </summary>
        public void NovaPagina(float Y)
        {
            document.NewPage();
            ultimaPosicaoY = 0f;
            PosicaoY = 0f;
            Pagina++;

            contentByte.SetColorStroke(CorBorda);
            contentByte.SetLineWidth(1);
            contentByte.Rectangle(margins.Left, PosicaoRealX(5), PageWidth - 5, PageHeight - 5);
            contentByte.Stroke();
        }
        /// <summary>
        /// Estimates how many lines the text wraps to in the given width, measuring words with the
        /// font's metrics; returns -1 for empty text.
        /// </summary>
        public int GetAlturaTexto(string texto, PDFFont fonte, PDFSize size, PDFPadding padding = null)
        {
            if (string.IsNullOrEmpty(texto))
                return -1;

            padding = padding ?? new PDFPadding(0, PDFUnit.Pixels);
            PDFSize size_convertido = new PDFSize(size.Width, size.Height, PDFUnit.Points);
            PDFPadding padding_convertido = new PDFPadding(padding.Top, padding.Left, padding.Bottom, padding.Right, PDFUnit.Points);

            float LarguraDisponivel = size_convertido.Width - (padding_convertido.Left + padding_convertido.Right);
            float LarguraUtilizadaLinhaAtual = 0f;
            int IndiceLinha = 1;

            BaseFont baseFont = fonte.ToBaseFont();

            float LarguraDiponivelLinhaAtual() => LarguraDisponivel - LarguraUtilizadaLinhaAtual;
            float larguraTexto(string v) => baseFont.GetWidthPoint(v, fonte.Size);

            // Newlines become a two-character marker so that Split(), which splits on whitespace
            // including newlines, keeps the break inside a word where it can be counted.
            var palavras = texto.Replace("\n", "\\n").Split();

            foreach (var palavra in palavras)
            {
                string tmpPalavra = palavra;

                // A marker forces a new line, and the word is measured from the marker onward.
                if (tmpPalavra.Contains("\\n"))
                {
                    LarguraUtilizadaLinhaAtual = 0;
                    IndiceLinha++;
                    tmpPalavra = tmpPalavra.Substring(tmpPalavra.IndexOf("\\n"), tmpPalavra.Length - tmpPalavra.IndexOf("\\n"));
                }

                if (larguraTexto(tmpPalavra) <= LarguraDiponivelLinhaAtual())
                {
                    LarguraUtilizadaLinhaAtual += larguraTexto(tmpPalavra);
                    if (LarguraDiponivelLinhaAtual() > larguraTexto(" "))
                    {
                        LarguraUtilizadaLinhaAtual += larguraTexto(" ");
                    }
                    continue;
                }
                else
                {
                    // A word that does not fit starts a new line, unless the line is still empty.
                    if (LarguraUtilizadaLinhaAtual != 0f)
                    {
                        LarguraUtilizadaLinhaAtual = 0f;
                        IndiceLinha++;
                    }
                }
                var restante = tmpPalavra;
                // Words wider than a full line are cut where the prefix first exceeds the space,
                // each cut adding a line.
                while (larguraTexto(restante) > LarguraDiponivelLinhaAtual())
                {
                    for (int j = 0; j <= restante.Length; j++)
                    {
                        if (larguraTexto(restante.Substring(0, j)) > LarguraDiponivelLinhaAtual())
                        {
                            restante = restante.Substring(j);
                            IndiceLinha++;
                            LarguraUtilizadaLinhaAtual = 0f;
                            break;
                        }
                    }
                }
                if (restante.Length == 0)
                    continue;

                LarguraUtilizadaLinhaAtual += larguraTexto(tmpPalavra);
                if (LarguraDiponivelLinhaAtual() > larguraTexto(" "))
                {
                    LarguraUtilizadaLinhaAtual += larguraTexto(" ");
                }
            }

            // Counts start at 1, so one short word yields 1.
            return IndiceLinha;
        }
    }
}
