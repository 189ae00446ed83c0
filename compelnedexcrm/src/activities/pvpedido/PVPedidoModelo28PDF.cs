/*
 * Builds an A4 sales-order PDF with iTextSharp on Android. The constructor fixes the output path,
 * page size, margins and fonts; BeginPDF opens the document; CreateReport draws the logo box,
 * header, item table and footer; EndPDF closes everything; and GetIntent returns a view intent for
 * the file. Layout code works in a top-down Y coordinate kept in PosicaoY, which each section
 * advances after drawing, and PosicaoRealX/PosicaoRealY translate it into iText's bottom-up page
 * coordinates. Page breaks are decided by a dry run: CabeNaPagina sets a flag that makes the
 * drawing helpers skip output, records whether VerificaNovaPagina would have broken the page, then
 * restores PosicaoY so the real pass starts from the same place. NovaPagina resets PosicaoY to
 * zero, so anything drawn after a break is placed from the top of the new page.
 */
using System;
using System.Collections.Generic;
using System.Globalization;
using System.Linq;
using com.pelnedex.crm.utils;
using iTextSharp.text;
using iTextSharp.text.pdf;
using Java.IO;
using CRM.Entidades.entidades;
using com.pelnedex.crm.arquitetura.cm.geral;
using com.pelnedex.crm.arquitetura.repository.configuracao;
using CRM.Entidades;
using CRM.Regras.regras;
using Android.Content;
using System.IO;
using Android.App;
using Android.OS;
using Android.Net;
using FileProvider = Android.Support.V4.Content.FileProvider;
using Xamarin.Essentials;
using Drarator.Commom;

namespace com.pelnedex.crm.activities.pvpedido
{
    /// <summary>
    /// Each instance keeps one document's writer state. Drawing calls need BeginPDF to have run
    /// first, because contentByte, document and writer are only assigned there.
    /// </summary>
    public class PVPedidoModelo28PDF
    {
        private Context context { get; set; }

        /// <summary>
        /// SimulandoImpressao is true only between IniciarSimulacao and FinalizarSimulacao. While
        /// it is set, the rectangle and image helpers return without drawing and the text helpers
        /// force simulate. PageBreakDuranteSimulacao records whether VerificaNovaPagina found a
        /// position below the bottom margin during that dry run, and CabeNaPagina reports it.
        /// </summary>
        private bool SimulandoImpressao, PageBreakDuranteSimulacao;
        /// <summary>
        /// PosicaoY saved when a dry run starts and written back when it ends, so the advances made
        /// by simulated drawing never carry into the real pass.
        /// </summary>
        private float PosicaoYAntesDaSimulacao;

        private string _fileName;
        public string fileName
        {
            get
            {
                return _fileName;
            }
            // Setting the name also creates the CRM_Arquivos folder under the app data directory
            // when it is missing, and derives filePath from that folder. The constructor assigns
            // fileName first, so filePath is ready before BeginPDF opens the stream.
            private set
            {
                _fileName = value;
                var directory = new Java.IO.File(Path.Combine(FileSystem.AppDataDirectory, "CRM_Arquivos"));
                if (!directory.Exists())
                {
                    directory.Mkdirs();
                }

                filePath = Path.Combine(directory.AbsolutePath, _fileName);
            }
        }

        public string filePath { get; private set; }

        public int Pagina { get; private set; }

        private float ultimaPosicaoYAnterior, ultimaPosicaoY;

        /// <summary>
        /// The setter copies the old value into ultimaPosicaoYAnterior before storing the new one.
        /// All layout code reads and advances this top-down Y, which is measured from the top of
        /// the printable area.
        /// </summary>
        public float PosicaoY
        {
            get
            {
                return ultimaPosicaoY;
            }
            set
            {
                ultimaPosicaoYAnterior = ultimaPosicaoY;
                ultimaPosicaoY = value;
            }
        }

        private NumberFormatInfo configMonetaria = DCConfiguracoesMonetarias.GetNumberFormatter(false, DCConfiguracoesMonetarias.GetMoedaPadrao(EnumMoedaPadrao.REAL));

        #region Fields

        private FileStream fileStream;
        private iTextSharp.text.Document document;
        private PdfWriter writer;
        private PdfContentByte contentByte;

        private Rectangle pageSize;
        private PDFMargin margins;

        /// <summary>
        /// Printable height is the page height minus the top and bottom margins. If the margins
        /// hold 10 and 80 in page units, an A4 page 842 high gives 752.
        /// </summary>
        private float PageHeight
        {
            get
            {
                return pageSize.Height - (margins.Top + margins.Bottom);
            }
        }

        /// <summary>
        /// Printable width is the page width minus the left and right margins. If the margins hold
        /// 15 and 20 in page units, an A4 page 595 wide gives 560. Only AdicionaTexto uses it, for
        /// its default position and size.
        /// </summary>
        private float PageWidth
        {
            get
            {
                return (pageSize.Width - (margins.Left + margins.Right));
            }
        }

        /// <summary>
        /// One font object per face and size that the layout uses, all created once in the
        /// constructor with the activity context.
        /// </summary>
        private PDFFont ARIAL_1;
        private PDFFont ARIAL_4, ARIAL_BOLD_4;
        private PDFFont ARIAL_5, ARIAL_BOLD_5;
        private PDFFont ARIAL_6, ARIAL_BOLD_6;
        private PDFFont ARIAL_7;
        private PDFFont ARIAL_8, ARIAL_9, ARIAL_14;
        private PDFFont ARIAL_BOLD_8, ARIAL_BOLD_9;
        private PDFFont ARIAL_BOLD_10;
        private PDFFont ARIAL_BOLD_14;
        private PDFFont ARIAL_BOLD_18;
        private PDFFont ARIAL_BOLD_24;

        /// <summary>
        /// Padding presets. PADDING_1 insets the logo inside its box and PADDING_2 insets the
        /// additional-information block.
        /// </summary>
        private PDFPadding PADDING_1 = new PDFPadding(1, PDFUnit.Pixels);
        private PDFPadding PADDING_2 = new PDFPadding(2, PDFUnit.Pixels);
        #endregion

        private List<Action> ListaAdicionarBordasPorCima = new List<Action>();

        /// <summary>
        /// Width of the full-width boxes. Each table row draws its outermost rectangle at this
        /// width from pdfLocation1, and the narrower rectangles drawn from the same left edge form
        /// the column dividers.
        /// </summary>
        float tamanhoPrincipal = 720;

        /// <summary>
        /// pdfLocation1 is the left X of the boxes. pdfLocation2 is the left X of the labels, three
        /// units inside the box border.
        /// </summary>
        float pdfLocation1 = 15;
        float pdfLocation2 = 18;

        /// <summary>
        /// Fixes the page size at A4 and sets the margins. The bottom margin is the threshold that
        /// VerificaNovaPagina compares against, so content stops above a band at the page's lower
        /// edge.
        /// </summary>
        public PVPedidoModelo28PDF(Context context, string fileName)
        {
            this.fileName = fileName;

            pageSize = PageSize.A4;
            margins = new PDFMargin(
                    Top: 10,
                    Left: 15,
                    Right: 20,
                    Bottom: 80,
                    unit: PDFUnit.Pixels
                );

            this.context = context;
            ARIAL_1 = new PDFFont(context, PDFFontFamily.Arial, 1, false);
            ARIAL_4 = new PDFFont(context, PDFFontFamily.Arial, 4, false);
            ARIAL_BOLD_4 = new PDFFont(context, PDFFontFamily.Arial, 4, true);
            ARIAL_5 = new PDFFont(context, PDFFontFamily.Arial, 5, false);
            ARIAL_BOLD_5 = new PDFFont(context, PDFFontFamily.Arial, 6, true);
            ARIAL_6 = new PDFFont(context, PDFFontFamily.Arial, 6, false);
            ARIAL_BOLD_6 = new PDFFont(context, PDFFontFamily.Arial, 6, true);
            ARIAL_7 = new PDFFont(context, PDFFontFamily.Arial, 7, false);
            ARIAL_8 = new PDFFont(context, PDFFontFamily.Arial, 8, false);
            ARIAL_BOLD_8 = new PDFFont(context, PDFFontFamily.Arial, 8, true);
            ARIAL_9 = new PDFFont(context, PDFFontFamily.Arial, 9, false);
            ARIAL_14 = new PDFFont(context, PDFFontFamily.Arial, 14, false);
            ARIAL_BOLD_9 = new PDFFont(context, PDFFontFamily.Arial, 9, true);
            ARIAL_BOLD_10 = new PDFFont(context, PDFFontFamily.Arial, 10, true);
            ARIAL_BOLD_14 = new PDFFont(context, PDFFontFamily.Arial, 14, true);
            ARIAL_BOLD_18 = new PDFFont(context, PDFFontFamily.Arial, 18, true);
            ARIAL_BOLD_24 = new PDFFont(context, PDFFontFamily.Arial, 24, true);
        }

        #region Basic Operations
        /// <summary>
        /// FileMode.Create truncates any earlier file at filePath. The page rectangle is copied,
        /// the margins are passed to the iText document, and Pagina starts at 1. Call this once
        /// before CreateReport, and call EndPDF afterwards.
        /// </summary>
        public void BeginPDF()
        {
            this.fileStream = new FileStream(this.filePath ?? string.Empty, FileMode.Create);
            pageSize = new Rectangle(this.pageSize.Width, this.pageSize.Height);
            this.document = new iTextSharp.text.Document(
                pageSize: pageSize,
                marginLeft: margins.Left,
                marginRight: margins.Right,
                marginTop: margins.Top,
                marginBottom: margins.Bottom
            );

            this.writer = iTextSharp.text.pdf.PdfWriter.GetInstance(this.document, fileStream);
            this.document.AddAuthor(MobileContext.Instance.getEmpresaNome());
            this.document.AddCreator("Pelnedex Software - Clover CRM");
            this.document.Open();
            // DirectContent is the canvas that every helper draws on. It is only taken after Open.
            this.contentByte = this.writer.DirectContent;
            this.Pagina = 1;
        }

        /// <summary>
        /// Closes the document, then the writer, then the stream. The file is complete only after
        /// this, so GetIntent belongs after it.
        /// </summary>
        public void EndPDF()
        {
            this.document.Close();
            this.writer.Close();
            this.fileStream.Close();
        }

        /// <summary>
        /// On API level 19 and below, a plain file URI is used. Newer levels get a content URI from
        /// the FileProvider whose authority is the package name plus ".provider"; that authority
        /// must match a provider declared in the app manifest, or GetUriForFile throws. The
        /// read-permission flag lets the chosen PDF viewer open the content URI.
        /// </summary>
        public Intent GetIntent()
        {
            var fileInPath = new Java.IO.File(filePath);

            Android.Net.Uri uriFromFile;
            if ((int)Build.VERSION.SdkInt <= 19)
            {
                uriFromFile = Android.Net.Uri.FromFile(fileInPath);
            }
            else
            {
                uriFromFile = FileProvider.GetUriForFile(global::Android.App.Application.Context, global::Android.App.Application.Context.PackageName + ".provider", fileInPath);
            }

            var intent = new Intent(Intent.ActionView);
            intent.SetDataAndType(uriFromFile, "application/pdf");
            intent.SetFlags(ActivityFlags.GrantReadUriPermission);
            return intent;
        }

        /// <summary>
        /// Draws in a fixed order. The logo box and the header frame go at absolute positions, then
        /// the header, item table and footer each advance PosicaoY from where the previous one left
        /// it. On a fresh instance PosicaoY starts at 0, so the header begins at the top of the
        /// first page.
        /// </summary>
        public void CreateReport(PVPedido PVPedido)
        {
            Header_AdicionaPrimeiraCaixa();
            CriaRetangulos();

            CreateHeader(PVPedido: PVPedido, Height: 12);
            CreateListElements(PVPedido: PVPedido, Height: 12);
            CreateFooter(PVPedido: PVPedido, Height: 20);
        }

        /// <summary>
        /// Outlines a 157 by 128 box at (15, 15). Only when the report-logo lookup returns exactly
        /// one entry is that image fitted, with Squeeze sizing, into a 153 by 98 area starting at
        /// (17, 30). A null, empty or multi-entry result leaves the box empty.
        /// </summary>
        private void Header_AdicionaPrimeiraCaixa()
        {

            AdicionaRetanguloXY(new PDFLocation(pdfLocation1, pdfLocation1), new PDFSize(157, 128, PDFUnit.Pixels), Color.BLACK);
            var lstLogotipo = ConfiguracaoRepository.Instance.GetLogo("PARAM_LOGOMARCA_RELATORIO", MobileContext.Instance.getIdGrupoEmpresarial());

            if (lstLogotipo != null && lstLogotipo.Count == 1)
            {
                AdicionaImagemXY(lstLogotipo[0].logo, new PDFLocation(17, 30, PDFUnit.Pixels), new PDFSize(153, 98, PDFUnit.Pixels), PADDING_1, PDFImageSizing.Squeeze);
            }
        }

        /// <summary>
        /// Converts a top-down layout Y to iText's bottom-up Y: PageHeight plus the top margin
        /// (after pt2px), minus Y. For example, if PageHeight were 752 and the converted margin 10,
        /// Y = 100 would map to 662. Larger layout Y values therefore move content down the page.
        /// </summary>
        private float PosicaoRealY(float Y)
        {
            return PageHeight + global::com.pelnedex.crm.arquitetura.cm.geral.DCUtils.pt2px(this.margins.Top) - Y;
        }

        /// <summary>
        /// Shifts a layout X by the left margin, so X = 0 is the left edge of the printable area.
        /// </summary>
        private float PosicaoRealX(float X)
        {
            return margins.Left + X;
        }

        /// <summary>
        /// Draws a rectangle whose top-left layout corner is location. In a dry run it returns at
        /// once, so rectangles never affect the page-break test. SaveState and RestoreState keep
        /// the line width and colors from carrying into later drawing.
        /// </summary>
        public Boolean AdicionaRetanguloXY(PDFLocation location, PDFSize size, Color borderColor = null, Color backgroundColor = null)
        {
            if (SimulandoImpressao)
            {
                return true;
            }

            this.contentByte.SaveState();

            // iText expects the bottom-left corner, so Y is converted from the top plus the
            // height. For example, location Y 15 with height 128 passes PosicaoRealY(143), so the
            // box spans layout Y 15 to 143.
            this.contentByte.Rectangle(PosicaoRealX(location.X), PosicaoRealY(location.Y + size.Height), size.Width, size.Height);

            if (borderColor != null)
            {
                this.contentByte.SetLineWidth(0.75f);
                this.contentByte.SetColorStroke(borderColor);
            }

            if (backgroundColor != null)
            {
                this.contentByte.SetColorFill(backgroundColor);
            }

            // With both colors the box is filled and outlined; with one color only the matching
            // operation runs. With neither color no painting operator is issued.
            if (borderColor != null && backgroundColor != null)
            {
                this.contentByte.FillStroke();
            }
            else
            {
                if (borderColor != null)
                {
                    this.contentByte.Stroke();
                }

                if (backgroundColor != null)
                {
                    this.contentByte.Fill();
                }
            }

            this.contentByte.RestoreState();
            return true;
        }

        /// <summary>
        /// Strokes a line between two layout points only when a color is given; a null color saves
        /// and restores the state without drawing. A positive DashLine selects a dash pattern
        /// through SetLineDash, and zero or less selects a solid line.
        /// </summary>
        public Boolean AdicionaLinhaXY(PDFLocation locationStart, PDFLocation locationEnd, Color color = null, float DashLine = 0, float width = .75f)
        {
            this.contentByte.SaveState();

            if (DashLine > 0)
            {
                this.contentByte.SetLineDash(1, DashLine);
            }
            else
            {
                this.contentByte.SetLineDash(0);
            }

            if (color != null)
            {
                this.contentByte.SetLineWidth(width);
                this.contentByte.SetColorStroke(color);
                this.contentByte.MoveTo(PosicaoRealX(locationStart.X), PosicaoRealY(locationStart.Y));
                this.contentByte.LineTo(PosicaoRealX(locationEnd.X), PosicaoRealY(locationEnd.Y));
                this.contentByte.Stroke();
            }

            this.contentByte.RestoreState();
            return true;
        }

        /// <summary>
        /// Places an image inside a layout box after shrinking the box by the padding. Null or
        /// empty bytes, and dry runs, return without drawing. Every path returns true.
        /// </summary>
        public Boolean AdicionaImagemXY(byte[] imagem, PDFLocation location, PDFSize size, PDFPadding padding, PDFImageSizing sizing = PDFImageSizing.StretchImage)
        {
            if (imagem == null || imagem.Length == 0)
            {
                return true;
            }

            if (SimulandoImpressao)
            {
                return true;
            }

            padding = padding ?? new PDFPadding(0, PDFUnit.Pixels);

            // Padding moves the origin right and down and reduces the usable width and height by
            // both of its sides.
            var locationData = new PDFLocation(location.X + padding.Left, location.Y + padding.Top, PDFUnit.Points);
            var sizeData = new PDFSize(size.Width - (padding.Left + padding.Right), size.Height - (padding.Top + padding.Bottom), PDFUnit.Points);

            Image image = Image.GetInstance(imagem);
            image.BackgroundColor = Color.WHITE;

            switch (sizing)
            {
                // Each dimension is capped separately at the box size, so an oversized image can
                // lose its proportions. A narrower image is centered horizontally. The Y
                // conversion adds the scaled height, so the image's top sits at the box's top.
                case PDFImageSizing.StretchImage:
                    image.ScaleAbsolute(
                        Math.Min(image.Width, sizeData.Width),
                        Math.Min(image.Height, sizeData.Height)
                    );

                    if (image.Width < sizeData.Width)
                    {//Se a imagem for mais pequena que o tamanho do quadro, centraliza
                        locationData.X += ((sizeData.Width - image.Width) / 2);
                    }

                    image.SetAbsolutePosition(
                        PosicaoRealX(locationData.X),
                        PosicaoRealY(locationData.Y + image.ScaledHeight)
                    );
                    break;

                // Scales by the smaller of the width and height ratios, then centers the image
                // both ways. For example, with a 151 by 96 area and a 302 by 120 image, the ratios
                // are 0.5 and 0.8, so the scale is 50 percent and the image becomes 151 by 60. X
                // then moves by 0, and Y moves by 18 plus 60 to reach the bottom edge that iText
                // positions from.
                case PDFImageSizing.Squeeze:
                    float widthProportion = sizeData.Width / image.Width;
                    float heightProportion = sizeData.Height / image.Height;

                    float size_amount;
                    if (image.Width > sizeData.Width || image.Height > sizeData.Height)
                    {
                        size_amount = Math.Min(widthProportion, heightProportion);
                    }
                    else
                    {
                        size_amount = Math.Min(widthProportion, heightProportion);
                    }

                    // Flooring the percentage rounds the scale down; for example, a ratio of
                    // 0.4987 becomes 49 percent, so the scaled image never exceeds the area.
                    size_amount = (float)Math.Floor(size_amount * 100);

                    image.ScalePercent(size_amount);

                    float x_correction = ((sizeData.Width / 2) - (image.ScaledWidth / 2));
                    locationData.X += x_correction;

                    float y_correction = ((sizeData.Height / 2) - (image.ScaledHeight / 2));
                    locationData.Y += y_correction + image.ScaledHeight;

                    image.SetAbsolutePosition(
                        PosicaoRealX(locationData.X),
                        PosicaoRealY(locationData.Y)
                    );
                    break;
            }

            this.contentByte.AddImage(image);
            return true;
        }

        /// <summary>
        /// Draws one string anchored in the box given by location and size. Null or empty text
        /// returns before any page check. In a dry run simulate is forced on, so VerificaNovaPagina
        /// only flags a break and nothing is written. Outside a dry run, a position below the
        /// bottom margin starts a new page first, but the text still uses the Y it was given.
        /// </summary>
        public void AdicionaTextoXY(string texto, PDFLocation location, PDFFont fonte, PDFSize size, PDFTextAlignment alinhamento = PDFTextAlignment.TopLeft, Color foreColor = null, PDFPadding padding = null, bool multiline = false, PDFTextAngle angle = PDFTextAngle.Horizontal, bool simulate = false)
        {
            if (string.IsNullOrEmpty(texto))
            {
                return;
            }

            if (SimulandoImpressao)
            {
                simulate = true;
            }

            // location.Y is passed through pt2px because VerificaNovaPagina converts its argument
            // with px2pt before testing it against the bottom margin.
            VerificaNovaPagina(global::com.pelnedex.crm.arquitetura.cm.geral.DCUtils.pt2px(location.Y), simulate);

            padding = padding ?? new PDFPadding(0, PDFUnit.Pixels);
            int align;
            float x;
            float y;
            float rotationAngle = (int)angle;

            PDFSize _size = new PDFSize(size.Width, size.Height, PDFUnit.Points);
            PDFPadding _padding = new PDFPadding(padding.Top, padding.Left, padding.Bottom, padding.Right, PDFUnit.Points);

            // Vertical text is always centered on the middle of the box, nudged 3 units right and
            // 5 units up. The enum value of angle is passed as the rotation.
            if (angle == PDFTextAngle.Vertical)
            {
                align = Element.ALIGN_CENTER;
                x = location.X + (size.Width / 2) + padding.Left + 3;
                y = location.Y + (size.Height / 2) + fonte.Size / 2 - padding.Bottom - 5;
            }
            else
            {
                // The computed y is the text baseline in layout coordinates. Top alignments put
                // the baseline one font size below the top plus padding; for example, Y 100 with
                // an 8-point font gives 108. Middle alignments add half the box height and half
                // the font size; for example, Y 100, height 12 and size 18 give 115. Bottom
                // alignments use the box bottom minus padding.
                switch (alinhamento)
                {
                    case PDFTextAlignment.TopLeft:
                        align = Element.ALIGN_LEFT;
                        x = location.X + padding.Left;
                        y = location.Y + fonte.Size + padding.Top;
                        break;

                    case PDFTextAlignment.TopCenter:
                        align = Element.ALIGN_CENTER;
                        x = location.X + (size.Width / 2);
                        y = location.Y + fonte.Size + padding.Top;
                        break;

                    case PDFTextAlignment.TopRight:
                        align = Element.ALIGN_RIGHT;
                        x = location.X + size.Width - padding.Right;
                        y = location.Y + fonte.Size + padding.Top;
                        break;

                    case PDFTextAlignment.MiddleLeft:
                        align = Element.ALIGN_LEFT;
                        x = location.X + padding.Left;
                        y = location.Y + ((size.Height / 2) + fonte.Size / 2);
                        break;

                    case PDFTextAlignment.MiddleCenter:
                        align = Element.ALIGN_CENTER;
                        x = location.X + (size.Width / 2);
                        y = location.Y + ((size.Height / 2) + fonte.Size / 2);
                        break;

                    case PDFTextAlignment.MiddleRight:
                        align = Element.ALIGN_RIGHT;
                        x = (location.X + size.Width) - padding.Right;
                        y = location.Y + ((size.Height / 2) + fonte.Size / 2);
                        break;

                    case PDFTextAlignment.BottomLeft:
                        align = Element.ALIGN_LEFT;
                        x = location.X + padding.Left;
                        y = (location.Y + size.Height) - padding.Bottom;
                        break;

                    case PDFTextAlignment.BottomCenter:
                        align = Element.ALIGN_CENTER;
                        x = location.X + (size.Width / 2);
                        y = (location.Y + size.Height) - padding.Bottom;
                        break;

                    case PDFTextAlignment.BottomRight:
                        align = Element.ALIGN_RIGHT;
                        x = (location.X + size.Width) - padding.Right;
                        y = (location.Y + size.Height) - padding.Bottom;
                        break;

                    // Any other alignment value falls back to TopLeft placement.
                    default:
                        align = Element.ALIGN_LEFT;
                        x = location.X + padding.Left;
                        y = location.Y + fonte.Size + padding.Top;
                        break;
                }
            }

            // The fill color defaults to black. It is the color in which both ShowTextAligned and
            // ColumnText paint the glyphs.
            this.contentByte.SetColorFill(foreColor ?? Color.BLACK);

            // Single-line text is written with ShowTextAligned at the computed anchor and returns;
            // it does not wrap inside the box.
            if (!multiline)
            {
                if (!simulate)
                {
                    this.contentByte.BeginText();
                    this.contentByte.SetFontAndSize(fonte.ToBaseFont(), fonte.Size);
                    this.contentByte.ShowTextAligned(align, texto, PosicaoRealX(x), PosicaoRealY(y), rotationAngle);
                    this.contentByte.EndText();
                }

                return;
            }

            // Multiline text is laid out with ColumnText inside the padded box, with leading set
            // to the font size plus 1.25. Subtracting the font size takes y back from the
            // baseline; for the top alignments this leaves it at the box top plus padding.
            Phrase phrase = new Phrase(texto, fonte.ToFont());
            float leading = fonte.Size + 1.25f;
            int align2 = 4;

            y -= fonte.Size;

            float width = _size.Width - (_padding.Left + _padding.Right);
            float height = _size.Height - (_padding.Top + _padding.Bottom);

            float x1 = PosicaoRealX(x);
            float y1 = PosicaoRealY(y);
            float x2 = PosicaoRealX(x + width);
            float y2 = PosicaoRealY(y + height);

            int status = 0;
            ColumnText ct = new ColumnText(this.contentByte);
            ct.AddText(phrase);
            ct.SetSimpleColumn(x1, y1, x2, y2, leading, align2);
            // Go(true) is iText's simulation mode, which lays out text without writing it. While
            // text remains, the lower edge y2 is pushed down by 1.75 times (font size plus
            // leading) and the layout is retried, so the column grows until the whole phrase fits.
            // For example, a 6-point font with leading 7.25 grows the column by 23.1875 per retry.
            status = ct.Go(true);

            while (ColumnText.HasMoreText(status))
            {
                y2 -= (fonte.Size + leading) * 1.75f;
                ct.SetText(phrase);
                ct.SetSimpleColumn(x1, y1, x2, y2);
                status = ct.Go(true);
            }

            // The final column uses the grown lower edge, and Go(false) writes the text unless
            // simulate is set. PosicaoY is not advanced here, so callers move it themselves.
            height = y1 - y2;
            y2 = PosicaoRealY(y + height);
            if (!simulate)
            {
                ColumnText ct2 = new ColumnText(this.contentByte);
                ct2.AddText(phrase);
                ct2.SetSimpleColumn(x1, y1, x2, y2, leading, align2);
                status = ct2.Go(false);
            }
        }

        /// <summary>
        /// Writes long text line by line, advancing PosicaoY by the font size plus 3 per line, and
        /// can frame the block. Lines come from splitting on the platform newline, and
        /// StringEmChunks cuts each line into chunks of at most MaximoCaracteresLinha characters.
        /// Blank lines write nothing but still advance PosicaoY.
        /// </summary>
        public void AdicionaTextoMultilineXY(string texto, PDFLocation location, PDFFont fonte, PDFSize size, PDFTextAlignment alinhamento = PDFTextAlignment.TopLeft, Color foreColor = null, PDFPadding padding = null, PDFTextAngle angle = PDFTextAngle.Horizontal, bool simulate = false, int MaximoCaracteresLinha = 130, PDFLocation PosicaoInicialRetangulo = null)
        {
            if (string.IsNullOrEmpty(texto))
            {
                return;
            }

            if (SimulandoImpressao)
            {
                simulate = true;
            }

            VerificaNovaPagina(global::com.pelnedex.crm.arquitetura.cm.geral.DCUtils.pt2px(location.Y), simulate);

            if (padding == null)
            {
                padding = new PDFPadding(0, PDFUnit.Pixels);
            }

            float leading = fonte.Size + 3f;

            string[] linhas = texto.Split(System.Environment.NewLine);
            var DeslocouElementos = false;

            foreach (string linha in linhas)
            {
                if (string.IsNullOrWhiteSpace(linha))
                {
                    // The empty string makes AdicionaTextoXY return at once, so this call draws
                    // nothing; only the leading added on the next line takes effect.
                    AdicionaTextoXY("", new PDFLocation(20, PosicaoY), fonte, size, alinhamento, foreColor, padding, false, angle, false);
                    PosicaoY = PosicaoY + leading;
                    continue;
                }

                IEnumerable<string> linhasEmChunk = linha.StringEmChunks(MaximoCaracteresLinha: MaximoCaracteresLinha);
                foreach (string textoChunk in linhasEmChunk)
                {
                    var _textoChunk = textoChunk;
                    // A chunk boundary can leave a leading space, so one leading whitespace
                    // character is dropped and wrapped lines start flush.
                    if (_textoChunk.Count() > 0)
                    {
                        if (string.IsNullOrWhiteSpace(_textoChunk[0].ToString()))
                        {
                            _textoChunk = _textoChunk.Remove(0, 1);
                        }
                    }
                    // The test draws the chunk at PosicaoY + leading, one line below where it will
                    // really go, so the page breaks while a line of room is still left. When the
                    // test fails, the frame is closed on this page from PosicaoInicialRetangulo
                    // down to the current PosicaoY. NovaPagina then resets PosicaoY to 0.
                    if (!SimulandoImpressao && !CabeNaPagina(() => this.AdicionaTextoXY(_textoChunk, new PDFLocation(location.X, PosicaoY + leading), fonte, size, alinhamento, foreColor, padding, false, angle, false)))
                    {
                        if (PosicaoInicialRetangulo != null)
                            AdicionaRetanguloXY(PosicaoInicialRetangulo, new PDFSize(tamanhoPrincipal, PosicaoY - PosicaoInicialRetangulo.Y, PDFUnit.Pixels), Color.BLACK);

                        NovaPagina();

                        DeslocouElementos = true;
                    }
                    AdicionaTextoXY(_textoChunk, new PDFLocation(location.X, PosicaoY), fonte, size, alinhamento, foreColor, padding, false, angle, false);
                    PosicaoY = PosicaoY + leading;
                }
            }

            // Closes the frame. After a page break, the frame on the new page starts at layout Y
            // -10 with height PosicaoY + 50. Without a break, it spans from
            // PosicaoInicialRetangulo down to the final PosicaoY.
            if (PosicaoInicialRetangulo != null)
            {
                if (DeslocouElementos)
                {                    
                    AdicionaRetanguloXY(new PDFLocation(PosicaoInicialRetangulo.X, -10, PDFUnit.Pixels), new PDFSize(tamanhoPrincipal, PosicaoY + 50, PDFUnit.Pixels), Color.BLACK);                    
                }
                else
                    AdicionaRetanguloXY(PosicaoInicialRetangulo, new PDFSize(tamanhoPrincipal, PosicaoY - PosicaoInicialRetangulo.Y, PDFUnit.Pixels), Color.BLACK);
            }
        }

        /// <summary>
        /// The variant the footer uses. The frame height is counted in lines instead of being taken
        /// from PosicaoY, PosicaoY gets extra spacing after the block, and a page break adds 8 to
        /// PosicaoY at the top of the new page.
        /// </summary>
        public void AdicionaTextoMultilineXY_Modelo28(string texto, PDFLocation location, PDFFont fonte, PDFSize size, PDFTextAlignment alinhamento = PDFTextAlignment.TopLeft, Color foreColor = null, PDFPadding padding = null, PDFTextAngle angle = PDFTextAngle.Horizontal, bool simulate = false, int MaximoCaracteresLinha = 130, PDFLocation PosicaoInicialRetangulo = null)
        {
            if (string.IsNullOrEmpty(texto))
            {
                return;
            }

            if (SimulandoImpressao)
            {
                simulate = true;
            }

            VerificaNovaPagina(global::com.pelnedex.crm.arquitetura.cm.geral.DCUtils.pt2px(location.Y), simulate);

            if (padding == null)
            {
                padding = new PDFPadding(0, PDFUnit.Pixels);
            }

            float leading = fonte.Size + 3f;

            string[] linhas = texto.Split(System.Environment.NewLine);

            bool DeslocouElementos = false;

            // Starts at 2, so the frame includes two lines of margin, and only text chunks
            // increment it. For example, with a 9-point font the leading is 12: three chunks give
            // qtdLinhas 5 and a frame 60 high, while the text advances PosicaoY by 36.
            int qtdLinhas = 2;

            foreach (string linha in linhas)
            {
                if (string.IsNullOrWhiteSpace(linha))
                {
                    // Draws nothing, because empty text returns early. Blank lines advance
                    // PosicaoY but are not counted in qtdLinhas.
                    AdicionaTextoXY("", new PDFLocation(location.X, PosicaoY), fonte, size, alinhamento, foreColor, padding, false, angle, false);
                    PosicaoY = PosicaoY + leading;
                    continue;
                }

                IEnumerable<string> linhasEmChunk = linha.StringEmChunks(MaximoCaracteresLinha: MaximoCaracteresLinha);
                foreach (string textoChunk in linhasEmChunk)
                {
                    var _textoChunk = textoChunk;
                    qtdLinhas++;
                    if (_textoChunk.Count() > 0)
                    {
                        if (string.IsNullOrWhiteSpace(_textoChunk[0].ToString()))
                        {
                            _textoChunk = _textoChunk.Remove(0, 1);
                        }
                    }

                    if (!SimulandoImpressao && !CabeNaPagina(() => this.AdicionaTextoXY(_textoChunk, new PDFLocation(location.X, PosicaoY + leading), fonte, size, alinhamento, foreColor, padding, false, angle, false)))
                    { 
                        // Before the break, the frame on the current page is drawn qtdLinhas times
                        // leading plus 6 high. That count includes the chunk that is about to move
                        // to the next page.
                        if (PosicaoInicialRetangulo != null)
                            AdicionaRetanguloXY(PosicaoInicialRetangulo, new PDFSize(tamanhoPrincipal, (qtdLinhas * leading) + 6, PDFUnit.Pixels), Color.BLACK);

                        NovaPagina();

                        // Leaves 8 units of space at the top of the new page before the chunk that
                        // moved.
                        PosicaoY += 8;

                        DeslocouElementos = true;
                    }                        
                    AdicionaTextoXY(_textoChunk, new PDFLocation(location.X, PosicaoY), fonte, size, alinhamento, foreColor, padding, false, angle, false);
                    PosicaoY = PosicaoY + leading;
                }
            }

            if (PosicaoInicialRetangulo != null)
            {
                if (DeslocouElementos)
                {
                    // After a break, the frame on the last page starts at Y 8, 3.75 to the right
                    // of the start X, and runs down to PosicaoY; then 8 more units of space
                    // follow. Without a break, the frame is qtdLinhas times leading tall from
                    // PosicaoInicialRetangulo, and PosicaoY gets 15 more.
                    AdicionaRetanguloXY(new PDFLocation(PosicaoInicialRetangulo.X + 3.75f, 8, PDFUnit.Pixels), new PDFSize(tamanhoPrincipal, PosicaoY, PDFUnit.Pixels), Color.BLACK);
                    PosicaoY += 8;
                }
                else
                {
                    AdicionaRetanguloXY(PosicaoInicialRetangulo, new PDFSize(tamanhoPrincipal, (qtdLinhas * leading), PDFUnit.Pixels), Color.BLACK);
                    PosicaoY += 15;
                }
            }
        }

        /// <summary>
        /// Outer frame of the header area: 720 wide and 140 high at (15, 15). It encloses the
        /// 157-wide logo box drawn just before it at the same corner.
        /// </summary>
        private void CriaRetangulos()
        {
            AdicionaRetanguloXY(new PDFLocation(pdfLocation1, pdfLocation1), new PDFSize(tamanhoPrincipal, 140, PDFUnit.Pixels), Color.BLACK);
        }

        /// <summary>
        /// Lays out, in order: the branch block right of the logo, the order title and code, client
        /// identification, crop and currency, linked properties and delivery conditions. It
        /// advances PosicaoY in fixed steps and returns the final value. Missing client, crop,
        /// currency and delivery data print as " - ". It expects PVPedido.FilialEntidade,
        /// PVPedido.PVFreteTipoSeletor and the loaded branch to be non-null.
        /// </summary>
        private float CreateHeader(PVPedido PVPedido, float Height = 12)
        {
            // The branch comes from the data context's IDFilial, not from the order. Its name,
            // street, city, phone and e-mail are printed, while the neighbourhood, CEP, state and
            // CNPJ come from the order's FilialEntidade.
            Filial filial = new FilialBO().Get(CRM.DAO.Contexto.Instance.IDFilial, true);

            // Starting from PosicaoY 0, the branch name sits at Y 20, the address at 50, and the
            // city and phone lines at 70 and 90. All are centered in the 563-wide area right of
            // the logo.
            PosicaoY += 20f;
            AdicionaTextoXY(filial.Descricao.ToUpper(), new PDFLocation(175, PosicaoY), ARIAL_BOLD_18, new PDFSize(tamanhoPrincipal - 157, Height, PDFUnit.Pixels), PDFTextAlignment.MiddleCenter);
            PosicaoY += 45;
            AdicionaTextoXY(filial.LocalEntidade?.Endereco + ", " + PVPedido.FilialEntidade.LocalEntidade?.Bairro + " - " + context.GetString(Resource.String.lblCEP) + ": " + PVPedido.FilialEntidade.LocalEntidade?.CEP, new PDFLocation(175, PosicaoY - 15), ARIAL_9, new PDFSize(tamanhoPrincipal - 157, Height, PDFUnit.Pixels), PDFTextAlignment.MiddleCenter);
            PosicaoY += 40;
            String CpfCnpjPVCad_ParceiroEntidade = " - ";
            String numeromatriculaPVCad_ParceiroEntidade = " - ";
            String nomePVCad_ParceiroEntidade = " - ";
            // CNPJ is used in preference to CPF when both person kinds exist. A null registration
            // number or an empty name keeps the " - " placeholder.
            if (PVPedido.ParceiroEntidade != null)
            {
                if (PVPedido.ParceiroEntidade.pessoaJuridica != null)
                    CpfCnpjPVCad_ParceiroEntidade = PVPedido.ParceiroEntidade.pessoaJuridica.cnpj;
                else if (PVPedido.ParceiroEntidade.pessoaFisica != null)
                    CpfCnpjPVCad_ParceiroEntidade = PVPedido.ParceiroEntidade.pessoaFisica.cpf;
                numeromatriculaPVCad_ParceiroEntidade = PVPedido.ParceiroEntidade.numeromatricula != null ? PVPedido.ParceiroEntidade.numeromatricula : " - ";
                nomePVCad_ParceiroEntidade = PVPedido.ParceiroEntidade.nome.IsNullOrEmpty() ? " - " : PVPedido.ParceiroEntidade.nome;
            }

            AdicionaTextoXY(filial.LocalEntidade?.CidadeEntidade?.Descricao + " - " + PVPedido.FilialEntidade.LocalEntidade?.UnidadeFederativaEntidade?.Sigla + " - " + context.GetString(Resource.String.lblCGC) + ": " + CRM.Entidades.DCUtils.FormatCNPJ(PVPedido.FilialEntidade.LocalEntidade?.CNPJ), new PDFLocation(175, PosicaoY - 35), ARIAL_9, new PDFSize(tamanhoPrincipal - 157, Height, PDFUnit.Pixels), PDFTextAlignment.MiddleCenter);
            AdicionaTextoXY(context.GetString(Resource.String.str_filial_telefone) + ": " + filial.LocalEntidade?.Telefone + " - " + context.GetString(Resource.String.lblEmail) + ": " + filial.LocalEntidade?.Email, new PDFLocation(175, PosicaoY - 15), ARIAL_9, new PDFSize(tamanhoPrincipal - 157, Height, PDFUnit.Pixels), PDFTextAlignment.MiddleCenter);
            PosicaoY += 5;
            // Title row at Y 110: two 35-high rectangles from X 172, 383 and 563 wide. Their
            // shared left edge and the 383 edge separate the title from the red order code.
            AdicionaRetanguloXY(new PDFLocation(172, PosicaoY), new PDFSize(383, 35, PDFUnit.Pixels), Color.BLACK);
            AdicionaTextoXY(context.GetString(Resource.String.textPedidoVenda).ToUpper(), new PDFLocation(140, PosicaoY + 8), ARIAL_BOLD_14, new PDFSize(457, Height, PDFUnit.Pixels), PDFTextAlignment.MiddleCenter);
            AdicionaTextoXY(PVPedido.Codigo, new PDFLocation(540, PosicaoY + 7), ARIAL_BOLD_14, new PDFSize(220, Height, PDFUnit.Pixels), PDFTextAlignment.MiddleCenter, new Color(System.Drawing.Color.Red));
            AdicionaRetanguloXY(new PDFLocation(172, PosicaoY), new PDFSize(tamanhoPrincipal - 157, 35, PDFUnit.Pixels), Color.BLACK);
            PosicaoY += 34;
            AdicionaRetanguloXY(new PDFLocation(pdfLocation1, PosicaoY - 3), new PDFSize(tamanhoPrincipal, 22, PDFUnit.Pixels), Color.BLACK, new Color(System.Drawing.Color.Gainsboro));
            AdicionaTextoXY(context.GetString(Resource.String.textIdentificacaoCliente).ToUpper(), new PDFLocation(pdfLocation1, PosicaoY + 1), ARIAL_BOLD_8, new PDFSize(tamanhoPrincipal, Height, PDFUnit.Pixels), PDFTextAlignment.MiddleCenter);
            PosicaoY += 24;
            // Two rectangles from the same left edge, 540 and 720 wide, split the row into the
            // registration-number and issue-date cells. The same pattern recurs below with widths
            // 172, 300, 360, 450 and 620 to draw each column divider.
            AdicionaRetanguloXY(new PDFLocation(pdfLocation1, PosicaoY - 5), new PDFSize(540, 20, PDFUnit.Pixels), Color.BLACK);
            AdicionaTextoXY(context.GetString(Resource.String.cNumeroMatricula).ToUpper() + ":", new PDFLocation(pdfLocation2, PosicaoY), ARIAL_7, new PDFSize(93, Height, PDFUnit.Pixels));
            AdicionaTextoXY(numeromatriculaPVCad_ParceiroEntidade, new PDFLocation(82, PosicaoY - 1), ARIAL_BOLD_8, new PDFSize(93, Height, PDFUnit.Pixels));

            AdicionaRetanguloXY(new PDFLocation(pdfLocation1, PosicaoY - 5), new PDFSize(tamanhoPrincipal, 20, PDFUnit.Pixels), Color.BLACK);
            AdicionaTextoXY(context.GetString(Resource.String.textDataEmissao).ToUpper() + ":", new PDFLocation(559, PosicaoY), ARIAL_7, new PDFSize(93, Height, PDFUnit.Pixels));
            AdicionaTextoXY(PVPedido.DataMovimento.ToShortDateString(), new PDFLocation(660, PosicaoY - 1), ARIAL_BOLD_8, new PDFSize(93, Height, PDFUnit.Pixels));
            PosicaoY += 20;
            AdicionaRetanguloXY(new PDFLocation(pdfLocation1, PosicaoY - 5), new PDFSize(tamanhoPrincipal, 35, PDFUnit.Pixels), Color.BLACK);
            AdicionaTextoXY(context.GetString(Resource.String.textCliente).ToUpper() + ":", new PDFLocation(pdfLocation2, PosicaoY), ARIAL_7, new PDFSize(93, Height, PDFUnit.Pixels));
            AdicionaTextoXY(nomePVCad_ParceiroEntidade, new PDFLocation(pdfLocation2, PosicaoY + 15), ARIAL_BOLD_8, new PDFSize(93, Height, PDFUnit.Pixels));
            PosicaoY += 35;

            AdicionaRetanguloXY(new PDFLocation(pdfLocation1, PosicaoY - 5), new PDFSize(172, 35, PDFUnit.Pixels), Color.BLACK);
            AdicionaTextoXY(context.GetString(Resource.String.lblCGC).ToUpper() + ":", new PDFLocation(pdfLocation2, PosicaoY), ARIAL_7, new PDFSize(93, Height, PDFUnit.Pixels));
            AdicionaTextoXY(CpfCnpjPVCad_ParceiroEntidade, new PDFLocation(pdfLocation2, PosicaoY + 15), ARIAL_BOLD_8, new PDFSize(93, Height, PDFUnit.Pixels));

            String lblCidade = string.Empty;
            String lblSigla = string.Empty;
            String lblEndereco = string.Empty;

            if (PVPedido.LocalFaturamentoEntidade != null)
            {
                lblCidade = PVPedido.LocalFaturamentoEntidade.CidadeEntidade != null ? PVPedido.LocalFaturamentoEntidade.CidadeEntidade.Descricao : string.Empty;
                lblSigla = PVPedido.LocalFaturamentoEntidade.CidadeEntidade != null ? PVPedido.LocalFaturamentoEntidade.CidadeEntidade.UnidadefederativaEntidade.Sigla : string.Empty;
                lblEndereco = PVPedido.LocalFaturamentoEntidade.Descricao != null ? PVPedido.LocalFaturamentoEntidade.Descricao : string.Empty;
            }
            // Joins street, city and state with " - ", skipping empty parts, then truncates to 60
            // characters to fit the cell. For example, a street and city with no state give
            // "street - city".
            lblEndereco = String.Join(" - ", new String[] { lblEndereco, lblCidade, lblSigla }.Where(s => !String.IsNullOrEmpty(s)));

            if (lblEndereco.Length > 60)
                lblEndereco = lblEndereco.Substring(0, 60);

            AdicionaRetanguloXY(new PDFLocation(pdfLocation1, PosicaoY - 5), new PDFSize(540, 35, PDFUnit.Pixels), Color.BLACK);
            AdicionaTextoXY(context.GetString(Resource.String.lblEndereco).ToUpper() + ":", new PDFLocation(191, PosicaoY), ARIAL_7, new PDFSize(93, Height, PDFUnit.Pixels));
            AdicionaTextoXY(lblEndereco, new PDFLocation(191, PosicaoY + 15), ARIAL_BOLD_8, new PDFSize(93, Height, PDFUnit.Pixels));
            AdicionaRetanguloXY(new PDFLocation(pdfLocation1, PosicaoY - 5), new PDFSize(tamanhoPrincipal, 35, PDFUnit.Pixels), Color.BLACK);
            AdicionaTextoXY(context.GetString(Resource.String.cInscEstad).ToUpper() + ":", new PDFLocation(559, PosicaoY), ARIAL_7, new PDFSize(93, Height, PDFUnit.Pixels));

            AdicionaTextoXY(PVPedido.LocalFaturamentoEntidade?.InscricaoEstadual, new PDFLocation(560, PosicaoY + 15), ARIAL_BOLD_8, new PDFSize(93, Height, PDFUnit.Pixels));
            PosicaoY += 35;

            // A null or empty crop description prints as " - ", and so does a null or empty
            // currency description.
            String SafraDescricao = PVPedido.SafraEntidade?.Descricao == "" || PVPedido.SafraEntidade?.Descricao == null ? " - " : PVPedido.SafraEntidade?.Descricao;
            AdicionaRetanguloXY(new PDFLocation(pdfLocation1, PosicaoY - 5), new PDFSize(360, 35, PDFUnit.Pixels), Color.BLACK);
            AdicionaTextoXY(context.GetString(Resource.String.cSafra).ToUpper() + ":", new PDFLocation(pdfLocation2, PosicaoY), ARIAL_7, new PDFSize(93, Height, PDFUnit.Pixels));
            AdicionaTextoXY(SafraDescricao, new PDFLocation(pdfLocation2, PosicaoY + 15), ARIAL_BOLD_8, new PDFSize(93, Height, PDFUnit.Pixels));

            String PVMoedaDescricao = PVPedido.PVMoedaEntidade?.Descricao == "" || PVPedido.PVMoedaEntidade?.Descricao == null ? " - " : PVPedido.PVMoedaEntidade?.Descricao;
            AdicionaRetanguloXY(new PDFLocation(pdfLocation1, PosicaoY - 5), new PDFSize(tamanhoPrincipal, 35, PDFUnit.Pixels), Color.BLACK);
            AdicionaTextoXY(context.GetString(Resource.String.lblMoeda).ToUpper() + ":", new PDFLocation(380, PosicaoY), ARIAL_7, new PDFSize(93, Height, PDFUnit.Pixels));
            AdicionaTextoXY(PVMoedaDescricao, new PDFLocation(380, PosicaoY + 15), ARIAL_BOLD_8, new PDFSize(93, Height, PDFUnit.Pixels));
            PosicaoY += 35;

            // Each linked property is loaded one by one by its ID. When there are any, a shaded
            // title row, a label row and one 22-high row per property are drawn; otherwise
            // PosicaoY moves up 5 to close the gap.
            var ListaIDPropriedadeDestinatario = new VinculoImobiliarioBO().GetListByIDLocal(PVPedido.IDLocalFaturamento);
            var ListaPropriedadeDestinatario = new List<CRM.Entidades.entidades.Propriedade>();
            foreach (var Vinculo in ListaIDPropriedadeDestinatario)
            {
                ListaPropriedadeDestinatario.Add(new PropriedadeBO().Get(Vinculo.idpropriedade, true));
            }

            if (ListaPropriedadeDestinatario != null && ListaPropriedadeDestinatario.Count > 0)
            {
                AdicionaRetanguloXY(new PDFLocation(pdfLocation1, PosicaoY - 5), new PDFSize(tamanhoPrincipal, 22, PDFUnit.Pixels), Color.BLACK, new Color(System.Drawing.Color.Gainsboro));
                AdicionaTextoXY(context.GetString(Resource.String.textPropriedadeReceitaPNC).ToUpper(), new PDFLocation(pdfLocation1, PosicaoY - 1), ARIAL_BOLD_8, new PDFSize(tamanhoPrincipal, Height, PDFUnit.Pixels), PDFTextAlignment.MiddleCenter);
                PosicaoY += 22;
                AdicionaRetanguloXY(new PDFLocation(pdfLocation1, PosicaoY - 5), new PDFSize(tamanhoPrincipal, 22, PDFUnit.Pixels), Color.BLACK);
                AdicionaTextoXY(context.GetString(Resource.String.textPropriedade).ToUpper() + ":", new PDFLocation(pdfLocation2, PosicaoY), ARIAL_BOLD_8, new PDFSize(tamanhoPrincipal, Height, PDFUnit.Pixels));

                foreach (var PropriedadeDestinatario in ListaPropriedadeDestinatario)
                {
                    PosicaoY += 22;
                    AdicionaRetanguloXY(new PDFLocation(pdfLocation1, PosicaoY - 5), new PDFSize(tamanhoPrincipal, 22, PDFUnit.Pixels), Color.BLACK);
                    AdicionaTextoXY(PropriedadeDestinatario.descricao, new PDFLocation(pdfLocation2, PosicaoY), ARIAL_8, new PDFSize(tamanhoPrincipal, Height, PDFUnit.Pixels));
                }
                PosicaoY += 15;

            }
            else
            {
                PosicaoY -= 5;
            }

            AdicionaRetanguloXY(new PDFLocation(pdfLocation1, PosicaoY), new PDFSize(tamanhoPrincipal, 22, PDFUnit.Pixels), Color.BLACK, new Color(System.Drawing.Color.Gainsboro));
            AdicionaTextoXY(context.GetString(Resource.String.textCondicoesEntrega).ToUpper(), new PDFLocation(pdfLocation1, PosicaoY + 5), ARIAL_BOLD_8, new PDFSize(tamanhoPrincipal, Height, PDFUnit.Pixels), PDFTextAlignment.MiddleCenter);
            PosicaoY += 22;

            // The freight type prints the selector's Valor through ToString.
            var TipoFrete = (PVPedido.PVFreteTipoSeletor.Valor).ToString();
            AdicionaRetanguloXY(new PDFLocation(pdfLocation1, PosicaoY), new PDFSize(tamanhoPrincipal, 22, PDFUnit.Pixels), Color.BLACK);
            AdicionaTextoXY(context.GetString(Resource.String.textTipoFrete).ToUpper() + ":", new PDFLocation(pdfLocation2, PosicaoY + 5), ARIAL_7, new PDFSize(93, Height, PDFUnit.Pixels));
            AdicionaTextoXY(TipoFrete, new PDFLocation(96, PosicaoY + 4.5f), ARIAL_BOLD_8, new PDFSize(93, Height, PDFUnit.Pixels));
            PosicaoY += 22;

            AdicionaRetanguloXY(new PDFLocation(pdfLocation1, PosicaoY), new PDFSize(tamanhoPrincipal, 30, PDFUnit.Pixels), Color.BLACK);
            AdicionaTextoXY(context.GetString(Resource.String.lblCGC).ToUpper() + ":", new PDFLocation(pdfLocation2, PosicaoY), ARIAL_7, new PDFSize(93, Height, PDFUnit.Pixels));
            AdicionaTextoXY(CpfCnpjPVCad_ParceiroEntidade, new PDFLocation(pdfLocation2, PosicaoY + 15), ARIAL_BOLD_8, new PDFSize(93, Height, PDFUnit.Pixels));

            // The delivery line joins street, city and state and is cut to 64 characters; with no
            // delivery location it is " - ". The block further down reassigns it to the street
            // alone for the address cell.
            var LocalEntrega_Endereco = PVPedido.LocalEntregaEntidade != null ? PVPedido.LocalEntregaEntidade.Endereco + " - " + PVPedido.LocalEntregaEntidade.CidadeEntidade?.Descricao + " - " + PVPedido.LocalEntregaEntidade.CidadeEntidade?.UnidadefederativaEntidade?.Sigla : " - ";
            if (LocalEntrega_Endereco.Length > 64)
                LocalEntrega_Endereco = LocalEntrega_Endereco.Substring(0, 64);

            AdicionaRetanguloXY(new PDFLocation(pdfLocation1, PosicaoY), new PDFSize(172, 30, PDFUnit.Pixels), Color.BLACK);
            AdicionaTextoXY(TZ.TXT_LOCALDEENTREGA().ToUpper() + ":", new PDFLocation(191, PosicaoY), ARIAL_7, new PDFSize(93, Height, PDFUnit.Pixels));
            AdicionaTextoXY(LocalEntrega_Endereco, new PDFLocation(191, PosicaoY + 15), ARIAL_BOLD_8, new PDFSize(93, Height, PDFUnit.Pixels));

            // A null end date prints as an empty string, because ToString on a nullable without a
            // value returns "".
            var DataFimEntrega = string.Empty;
            if (PVPedido.DataFimEntrega != null)
            {
                DataFimEntrega = PVPedido.DataFimEntrega.Value.ToShortDateString();
            }
            else
            {
                DataFimEntrega = PVPedido.DataFimEntrega.ToString();
            }

            AdicionaRetanguloXY(new PDFLocation(pdfLocation1, PosicaoY), new PDFSize(540, 30, PDFUnit.Pixels), Color.BLACK);
            AdicionaTextoXY(TZ.TXT_DATADAENTREGA().ToUpper() + ":", new PDFLocation(559, PosicaoY), ARIAL_7, new PDFSize(93, Height, PDFUnit.Pixels));
            AdicionaTextoXY(DataFimEntrega, new PDFLocation(560, PosicaoY + 15), ARIAL_BOLD_8, new PDFSize(93, Height, PDFUnit.Pixels));
            PosicaoY += 30;

            var LocalEntrega_Bairro = " - ";
            var LocalEntrega_cidade = " - ";
            var LocalEntrega_Estado = " - ";
            var LocalEntrega_Numero = " - ";
            if (PVPedido.LocalEntregaEntidade != null)
            {
                LocalEntrega_Endereco = PVPedido.LocalEntregaEntidade != null ? PVPedido.LocalEntregaEntidade.Endereco : " - ";
                LocalEntrega_Bairro = PVPedido.LocalEntregaEntidade.Bairro != null ? PVPedido.LocalEntregaEntidade.Bairro : " - ";
                LocalEntrega_cidade = PVPedido.LocalEntregaEntidade.CidadeEntidade != null ? PVPedido.LocalEntregaEntidade.CidadeEntidade.Descricao : " - ";
                LocalEntrega_Estado = PVPedido.LocalEntregaEntidade.CidadeEntidade != null && PVPedido.LocalEntregaEntidade.CidadeEntidade.UnidadefederativaEntidade != null ? PVPedido.LocalEntregaEntidade.CidadeEntidade.UnidadefederativaEntidade.Sigla : " - ";
            }

            AdicionaRetanguloXY(new PDFLocation(pdfLocation1, PosicaoY), new PDFSize(300, 30, PDFUnit.Pixels), Color.BLACK);
            AdicionaTextoXY(context.GetString(Resource.String.lblEndereco).ToUpper() + ":", new PDFLocation(pdfLocation2, PosicaoY), ARIAL_7, new PDFSize(93, Height, PDFUnit.Pixels));
            AdicionaTextoXY(LocalEntrega_Endereco, new PDFLocation(pdfLocation2, PosicaoY + 15), ARIAL_BOLD_8, new PDFSize(93, Height, PDFUnit.Pixels));

            AdicionaRetanguloXY(new PDFLocation(pdfLocation1, PosicaoY), new PDFSize(450, 30, PDFUnit.Pixels), Color.BLACK);
            AdicionaTextoXY(context.GetString(Resource.String.textBairro).ToUpper() + ":", new PDFLocation(320, PosicaoY), ARIAL_7, new PDFSize(93, Height, PDFUnit.Pixels));
            AdicionaTextoXY(LocalEntrega_Bairro, new PDFLocation(320, PosicaoY + 15), ARIAL_BOLD_8, new PDFSize(93, Height, PDFUnit.Pixels));

            AdicionaRetanguloXY(new PDFLocation(pdfLocation1, PosicaoY), new PDFSize(620, 30, PDFUnit.Pixels), Color.BLACK);
            AdicionaTextoXY(context.GetString(Resource.String.lblCidade).ToUpper() + ":", new PDFLocation(470, PosicaoY), ARIAL_7, new PDFSize(93, Height, PDFUnit.Pixels));
            AdicionaTextoXY(LocalEntrega_cidade, new PDFLocation(470, PosicaoY + 15), ARIAL_BOLD_8, new PDFSize(93, Height, PDFUnit.Pixels));

            AdicionaRetanguloXY(new PDFLocation(pdfLocation1, PosicaoY), new PDFSize(720, 30, PDFUnit.Pixels), Color.BLACK);
            AdicionaTextoXY(context.GetString(Resource.String.lblEstado).ToUpper() + ":", new PDFLocation(640, PosicaoY), ARIAL_7, new PDFSize(93, Height, PDFUnit.Pixels));
            AdicionaTextoXY(LocalEntrega_Estado, new PDFLocation(640, PosicaoY + 15), ARIAL_BOLD_8, new PDFSize(93, Height, PDFUnit.Pixels));
            PosicaoY += 28;

            return PosicaoY;
        }

        /// <summary>
        /// Prints the column header row, then each item row, and returns the resulting PosicaoY.
        /// </summary>
        private float CreateListElements(PVPedido PVPedido, float Height = 12)
        {
            ImprimirCabecalhoItens(Height);
            ImprimirItens(PVPedido, Height);
            return PosicaoY;
        }

        /// <summary>
        /// Each item is first drawn in a dry run. If that run reaches the bottom margin, a new page
        /// starts and the column header is repeated before the real row is printed. After the last
        /// item, PosicaoY advances one more row height of 20 before the footer.
        /// </summary>
        private void ImprimirItens(PVPedido PVPedido, float Height)
        {
            var espacamento = 20;
            foreach (PVPedidoItem item in PVPedido.Itens)
            {
                if (!CabeNaPagina(() => ImprimirItem(PVPedido, espacamento, item)))
                {
                    NovaPagina();
                    ImprimirCabecalhoItens(Height);
                }                
                ImprimirItem(PVPedido, espacamento, item);
            }
            PosicaoY += espacamento;
        }

        /// <summary>
        /// Advances PosicaoY by the row height and writes the code, description, quantity, net unit
        /// price and net total. It then draws five rectangles, 70, 360, 460, 590 and 720 wide, from
        /// the same left edge to form the column dividers. A null product leaves the fonts
        /// unchanged and the code and description blank.
        /// </summary>
        private void ImprimirItem(PVPedido PVPedido, int espacamento, PVPedidoItem item)
        {
            PosicaoY += espacamento;
            var Font = ARIAL_BOLD_6;
            // Descriptions longer than 100 characters switch the code and description to the
            // smaller bold font.
            if (item.ProdutoEntidade?.Descricao.Length > 100)
            {
                Font = ARIAL_BOLD_5;
            }

            AdicionaTextoXY(item.ProdutoEntidade?.Codigo, new PDFLocation(20, PosicaoY + 2), Font, new PDFSize(93, espacamento, PDFUnit.Pixels));

            // Descriptions longer than 150 characters use the smallest bold font.
            if (item.ProdutoEntidade?.Descricao.Length > 150)
            {
                Font = ARIAL_BOLD_4;
            }

            // The description is the only multiline field, wrapped in a 220-wide column. Its
            // height does not move PosicaoY, so every row is 20 high.
            AdicionaTextoXY(item.ProdutoEntidade?.Descricao, new PDFLocation(90, PosicaoY + 1), Font, new PDFSize(220, espacamento, PDFUnit.Pixels), multiline: true);
            Font = ARIAL_BOLD_6;
            AdicionaTextoXY(item.Quantidade.ToString("F2"), new PDFLocation(380, PosicaoY + 2), Font, new PDFSize(93, espacamento, PDFUnit.Pixels));
            // Money values are prefixed with the order's currency symbol and formatted to two
            // decimals, so PVMoedaEntidade must be set.
            AdicionaTextoXY(PVPedido.PVMoedaEntidade.Simbolo + Convert.ToDecimal(item.ValorUnitarioLiquido, CRM_Mobile.Data.com.pelnedex.arquitetura.cm.geral.DCConfiguracoesMascaraNumerica.GetNumberFormatter(2)).ToNumero(2), new PDFLocation(480, PosicaoY + 2), Font, new PDFSize(93, espacamento, PDFUnit.Pixels));
            AdicionaTextoXY(PVPedido.PVMoedaEntidade.Simbolo + Convert.ToDecimal(item.ValorTotalLiquido, CRM_Mobile.Data.com.pelnedex.arquitetura.cm.geral.DCConfiguracoesMascaraNumerica.GetNumberFormatter(2)).ToNumero(2), new PDFLocation(610, PosicaoY + 2), Font, new PDFSize(93, espacamento, PDFUnit.Pixels));

            AdicionaRetanguloXY(new PDFLocation(pdfLocation1, PosicaoY - 3), new PDFSize(70, espacamento, PDFUnit.Pixels), Color.BLACK);
            AdicionaRetanguloXY(new PDFLocation(pdfLocation1, PosicaoY - 3), new PDFSize(360, espacamento, PDFUnit.Pixels), Color.BLACK);
            AdicionaRetanguloXY(new PDFLocation(pdfLocation1, PosicaoY - 3), new PDFSize(460, espacamento, PDFUnit.Pixels), Color.BLACK);
            AdicionaRetanguloXY(new PDFLocation(pdfLocation1, PosicaoY - 3), new PDFSize(590, espacamento, PDFUnit.Pixels), Color.BLACK);
            AdicionaRetanguloXY(new PDFLocation(pdfLocation1, PosicaoY - 3), new PDFSize(tamanhoPrincipal, espacamento, PDFUnit.Pixels), Color.BLACK);
        }

        /// <summary>
        /// Draws a shaded product-identification title, then, 30 lower, the 23-high label row for
        /// code, description, quantity, unit price and total. Those columns start at X 18, 90, 380,
        /// 480 and 610 to match ImprimirItem. PosicaoY is left on the label row, so the first item
        /// lands 20 below.
        /// </summary>
        private void ImprimirCabecalhoItens(float Height)
        {
            AdicionaRetanguloXY(new PDFLocation(pdfLocation1, PosicaoY + 2), new PDFSize(tamanhoPrincipal, 22, PDFUnit.Pixels), Color.BLACK, new Color(System.Drawing.Color.Gainsboro));
            AdicionaTextoXY(context.GetString(Resource.String.textIdentificacaoProduto).ToUpper(), new PDFLocation(pdfLocation1, PosicaoY + 5), ARIAL_BOLD_8, new PDFSize(tamanhoPrincipal, Height, PDFUnit.Pixels), PDFTextAlignment.MiddleCenter);
            PosicaoY += 30;
            var PosicaoYLinha = PosicaoY - 6;

            AdicionaRetanguloXY(new PDFLocation(pdfLocation1, PosicaoYLinha), new PDFSize(70, 23, PDFUnit.Pixels), Color.BLACK);
            AdicionaTextoXY(context.GetString(Resource.String.cCodigo).ToUpper(), new PDFLocation(pdfLocation2, PosicaoY), ARIAL_8, new PDFSize(93, Height, PDFUnit.Pixels));

            AdicionaRetanguloXY(new PDFLocation(pdfLocation1, PosicaoYLinha), new PDFSize(360, 23, PDFUnit.Pixels), Color.BLACK);
            AdicionaTextoXY(context.GetString(Resource.String.textDesc).ToUpper(), new PDFLocation(90, PosicaoY), ARIAL_8, new PDFSize(93, Height, PDFUnit.Pixels));

            AdicionaRetanguloXY(new PDFLocation(pdfLocation1, PosicaoYLinha), new PDFSize(460, 23, PDFUnit.Pixels), Color.BLACK);
            AdicionaTextoXY(context.GetString(Resource.String.textQuantidade_ABREV).ToUpper(), new PDFLocation(380, PosicaoY), ARIAL_8, new PDFSize(93, Height, PDFUnit.Pixels));

            AdicionaRetanguloXY(new PDFLocation(pdfLocation1, PosicaoYLinha), new PDFSize(590, 23, PDFUnit.Pixels), Color.BLACK);
            AdicionaTextoXY(context.GetString(Resource.String.str_lblPrecoUnit).ToUpper(), new PDFLocation(480, PosicaoY), ARIAL_8, new PDFSize(93, Height, PDFUnit.Pixels));

            AdicionaRetanguloXY(new PDFLocation(pdfLocation1, PosicaoYLinha), new PDFSize(tamanhoPrincipal, 23, PDFUnit.Pixels), Color.BLACK);
            AdicionaTextoXY(context.GetString(Resource.String.str_lblTotal).ToUpper(), new PDFLocation(610, PosicaoY), ARIAL_8, new PDFSize(93, Height, PDFUnit.Pixels));
        }

        /// <summary>
        /// Draws the payment-condition and total row, the installment table, the observation and
        /// additional-information blocks, and finally the seller row. It continues from the
        /// PosicaoY that the item table left.
        /// </summary>
        private void CreateFooter(PVPedido PVPedido, float Height = 20)
        {
            // The order total is recomputed as the sum of each item's net unit price times its
            // quantity. For example, items of 10.00 times 3 and 5.50 times 2 give 41.00.
            decimal TotalItens = new decimal();
            foreach (PVPedidoItem item in PVPedido.Itens)
            {
                TotalItens += item.ValorUnitarioLiquido * item.Quantidade;
            }

            // An empty 40-high row is drawn first, then the payment row below it, divided at
            // widths 70, 360 and 590.
            PosicaoY += - 3;
            AdicionaRetanguloXY(new PDFLocation(pdfLocation1, PosicaoY), new PDFSize(tamanhoPrincipal, 40, PDFUnit.Pixels), Color.BLACK);
            PosicaoY += 40;
            AdicionaRetanguloXY(new PDFLocation(pdfLocation1, PosicaoY), new PDFSize(tamanhoPrincipal, 40, PDFUnit.Pixels), Color.BLACK);
            AdicionaRetanguloXY(new PDFLocation(pdfLocation1, PosicaoY), new PDFSize(70, 40, PDFUnit.Pixels), Color.BLACK);
            AdicionaRetanguloXY(new PDFLocation(pdfLocation1, PosicaoY), new PDFSize(360, 40, PDFUnit.Pixels), Color.BLACK);
            AdicionaRetanguloXY(new PDFLocation(pdfLocation1, PosicaoY), new PDFSize(590, 40, PDFUnit.Pixels), Color.BLACK);

            AdicionaTextoXY(context.GetString(Resource.String.cCodigo).ToUpper() + ":", new PDFLocation(20, PosicaoY + 1), ARIAL_8, new PDFSize(93, Height, PDFUnit.Pixels));
            AdicionaTextoXY(PVPedido.PVCondicaoPagamentoEntidade != null ? PVPedido.PVCondicaoPagamentoEntidade.Codigo.ToString() : " - ", new PDFLocation(20, PosicaoY + Height), ARIAL_BOLD_8, new PDFSize(93, Height, PDFUnit.Pixels));
            var CondicaoPagamentoDescricao = PVPedido.PVCondicaoPagamentoEntidade != null ? PVPedido.PVCondicaoPagamentoEntidade.Descricao : " - ";
            // Payment-condition descriptions are cut to 50 characters to fit their column.
            if (CondicaoPagamentoDescricao.Length > 50)
                CondicaoPagamentoDescricao = CondicaoPagamentoDescricao.Substring(0, 50);
            AdicionaTextoXY(context.GetString(Resource.String.lblPagamentoCondicao).ToUpper() + ":", new PDFLocation(90, PosicaoY + 1), ARIAL_8, new PDFSize(93, Height, PDFUnit.Pixels));
            AdicionaTextoXY(CondicaoPagamentoDescricao, new PDFLocation(90, PosicaoY + Height), ARIAL_BOLD_8, new PDFSize(300, Height, PDFUnit.Pixels), multiline: true);

            AdicionaTextoXY(context.GetString(Resource.String.textTotalPedido).ToUpper() + ":", new PDFLocation(450 - 35, PosicaoY + Height / 2 + 2), ARIAL_8, new PDFSize(93, Height, PDFUnit.Pixels));
            AdicionaTextoXY(PVPedido.PVMoedaEntidade.Simbolo + Convert.ToDecimal(TotalItens, CRM_Mobile.Data.com.pelnedex.arquitetura.cm.geral.DCConfiguracoesMascaraNumerica.GetNumberFormatter(2)).ToNumero(2), new PDFLocation(610, PosicaoY + Height / 2 + 3), ARIAL_BOLD_8, new PDFSize(93, Height, PDFUnit.Pixels));
            PosicaoY += 35;

            AdicionaRetanguloXY(new PDFLocation(pdfLocation1, PosicaoY + 5), new PDFSize(tamanhoPrincipal, 22, PDFUnit.Pixels), Color.BLACK, new Color(System.Drawing.Color.Gainsboro));
            AdicionaTextoXY(context.GetString(Resource.String.textParcelas).ToUpper(), new PDFLocation(pdfLocation1, PosicaoY + 5), ARIAL_BOLD_8, new PDFSize(tamanhoPrincipal, Height, PDFUnit.Pixels), PDFTextAlignment.MiddleCenter);
            PosicaoY += 30;
            AdicionaRetanguloXY(new PDFLocation(pdfLocation1, PosicaoY - 3), new PDFSize(565, 22, PDFUnit.Pixels), Color.BLACK);
            AdicionaTextoXY(context.GetString(Resource.String.textVencimento).ToUpper() + ":", new PDFLocation(pdfLocation2, PosicaoY + 1), ARIAL_8, new PDFSize(93, Height, PDFUnit.Pixels));
            AdicionaRetanguloXY(new PDFLocation(pdfLocation1, PosicaoY - 3), new PDFSize(tamanhoPrincipal, 22, PDFUnit.Pixels), Color.BLACK);
            AdicionaTextoXY(context.GetString(Resource.String.textValorAPagar).ToUpper() + ":", new PDFLocation(585, PosicaoY + 1), ARIAL_8, new PDFSize(93, Height, PDFUnit.Pixels));
            PosicaoY += 1;

            var Set_Espacamento = 16;
            var Font = ARIAL_BOLD_8;

            // With any installment, PosicaoY gets 5 extra; more than 4 installments switch to
            // 11-high rows in the smaller font and add 5 more. For example, 6 installments give
            // +5, +5, six rows of 11 for 66, then +16 and -5 after the loop, 87 in all.
            if (PVPedido.Parcelas.Count > 0)
                PosicaoY += 5;
            
            if (PVPedido.Parcelas.Count > 4)
            {
                Set_Espacamento = 11;
                Font = ARIAL_BOLD_6;
                PosicaoY += 5;
            }

            foreach (var PVPedidoParcela in PVPedido.Parcelas)
            {
                PosicaoY += Set_Espacamento;

                AdicionaRetanguloXY(new PDFLocation(pdfLocation1, PosicaoY - 3), new PDFSize(565, Set_Espacamento, PDFUnit.Pixels), Color.BLACK);

                // Each installment shows the whole days between its due date and the order date;
                // for example, a due date 30 days after DataMovimento prints "30 Dias".
                string Parcela = PVPedidoParcela.Vencimento.Subtract(PVPedido.DataMovimento).Days.ToString() + " Dias";
                AdicionaTextoXY(Parcela, new PDFLocation(pdfLocation2, PosicaoY - 2), Font, new PDFSize(93, Height, PDFUnit.Pixels));

                AdicionaRetanguloXY(new PDFLocation(pdfLocation1, PosicaoY - 3), new PDFSize(tamanhoPrincipal, Set_Espacamento, PDFUnit.Pixels), Color.BLACK);
                AdicionaTextoXY(PVPedido.PVMoedaEntidade.Simbolo + Convert.ToDecimal(PVPedidoParcela.Valor, CRM_Mobile.Data.com.pelnedex.arquitetura.cm.geral.DCConfiguracoesMascaraNumerica.GetNumberFormatter(2)).ToNumero(2), new PDFLocation(585, PosicaoY - 2), Font, new PDFSize(93, Height, PDFUnit.Pixels));
            }
            // Closing gap: 16 after a non-empty table, or 19 when there are no installments.
            if (PVPedido.Parcelas.Count > 0)
            {
                PosicaoY += 16;
            }
            else
            {
                PosicaoY += 19;
            }
            if (PVPedido.Parcelas.Count > 4)
            {
                PosicaoY -= 5;
            }

            AdicionaRetanguloXY(new PDFLocation(pdfLocation1, PosicaoY - 3), new PDFSize(tamanhoPrincipal, 22, PDFUnit.Pixels), Color.BLACK, new Color(System.Drawing.Color.Gainsboro));
            AdicionaTextoXY(context.GetString(Resource.String.textObservacoes_ABREV).ToUpper(), new PDFLocation(pdfLocation1, PosicaoY - 3), ARIAL_BOLD_8, new PDFSize(tamanhoPrincipal, Height, PDFUnit.Pixels), PDFTextAlignment.MiddleCenter);
            PosicaoY += 19;
            // A blank observation is replaced with one space, so the multiline call does not
            // return early and the framed block is still drawn. This also changes the PVPedido
            // passed in. The space counts as a blank line, so the frame is two leadings tall.
            if (string.IsNullOrWhiteSpace(PVPedido.Observacao))
                PVPedido.Observacao = " ";

            AdicionaTextoMultilineXY_Modelo28(PVPedido.Observacao.ToUpper(), new PDFLocation(pdfLocation1 + 8, PosicaoY), ARIAL_9, new PDFSize(tamanhoPrincipal, Height, PDFUnit.Pixels), padding: new PDFPadding(2, 2, 2, 2, PDFUnit.Pixels), MaximoCaracteresLinha: 81, PosicaoInicialRetangulo: new PDFLocation(pdfLocation1, PosicaoY));

            AdicionaRetanguloXY(new PDFLocation(pdfLocation1, PosicaoY - 3), new PDFSize(tamanhoPrincipal, 22, PDFUnit.Pixels), Color.BLACK, new Color(System.Drawing.Color.Gainsboro));
            AdicionaTextoXY(context.GetString(Resource.String.textInformacoesAdicionais).ToUpper(), new PDFLocation(pdfLocation1, PosicaoY - 3), ARIAL_BOLD_8, new PDFSize(tamanhoPrincipal, Height, PDFUnit.Pixels), PDFTextAlignment.MiddleCenter);
            PosicaoY += 19;
            string TituloGerenciamento = PVPedido.PVConfiguradorTipoNegociacaoEntidade.ListaTipoNegociacao.Where(x => x.IDPVTipoDeNegociacao == PVPedido.IDPVTipoDeNegociacao).FirstOrDefault()?.InformacaoAdicionalPedido;
            TituloGerenciamento = ""; //Valor de Cabeçalho substituido para Branco
            // Whitespace text becomes one space, for the same reason as the observation block, so
            // the frame is drawn.
            if (string.IsNullOrWhiteSpace(TituloGerenciamento))
                TituloGerenciamento = " ";

            AdicionaTextoMultilineXY_Modelo28(TituloGerenciamento.ToUpper(), new PDFLocation(pdfLocation1 + 8, PosicaoY), ARIAL_9, new PDFSize(tamanhoPrincipal, Height, PDFUnit.Pixels), padding: PADDING_2, MaximoCaracteresLinha: 81, PosicaoInicialRetangulo: new PDFLocation(pdfLocation1, PosicaoY));

            // Pulls PosicaoY up 3 so the seller row sits against the preceding frame.
            PosicaoY -= 3;

            // The seller row is printed only outside a dry run. A dry run of it decides whether it
            // fits; otherwise it goes to the top of a new page.
            if (!SimulandoImpressao)
            {
                if (CabeNaPagina(() => ImprimirAssinatura(PVPedido, Height)))
                {
                    ImprimirAssinatura(PVPedido, Height);
                }
                else
                {
                    NovaPagina();
                    ImprimirAssinatura(PVPedido, Height);
                }                
            }
        }

        /// <summary>
        /// Draws a shaded row with the seller label, a general-text label and the name of the user
        /// who registered the order, loaded by IDUsuarioCadastro; that lookup must return a user.
        /// It does not advance PosicaoY.
        /// </summary>
        private void ImprimirAssinatura(PVPedido PVPedido, float Height)
        {
            var Nome = new UsuarioBO().Get(PVPedido.IDUsuarioCadastro);

            AdicionaRetanguloXY(new PDFLocation(pdfLocation1, PosicaoY), new PDFSize(tamanhoPrincipal, 22, PDFUnit.Pixels), Color.BLACK, new Color(System.Drawing.Color.Gainsboro));
            AdicionaTextoXY(context.GetString(Resource.String.textVendedor).ToUpper() + ":", new PDFLocation(pdfLocation2, PosicaoY + 4), ARIAL_8, new PDFSize(93, Height, PDFUnit.Pixels));
            AdicionaTextoXY(context.GetString(Resource.String.textTextoGeral).ToUpper() + ":", new PDFLocation(420, PosicaoY + 4), ARIAL_8, new PDFSize(93, Height, PDFUnit.Pixels));
            AdicionaTextoXY(Nome.Nome, new PDFLocation(500, PosicaoY + 4), ARIAL_BOLD_8, new PDFSize(93, Height, PDFUnit.Pixels));

        }
        #endregion

        #region Rich Operations
        /// <summary>
        /// Convenience overload. With no location, it anchors at half the printable width and the
        /// current ultimaPosicaoY; with no size, the box is the printable width by one font size.
        /// No padding is used.
        /// </summary>
        public void AdicionaTexto(String texto, PDFFont fonte, PDFLocation location = null, PDFSize size = null, Color foreColor = null, Boolean MultiLine = false, PDFTextAlignment Alinhamento = PDFTextAlignment.MiddleLeft)
        {
            location = location ?? new PDFLocation(PageWidth / 2, ultimaPosicaoY, PDFUnit.Points);
            size = size ?? new PDFSize(PageWidth, fonte.Size, PDFUnit.Points);

            this.AdicionaTextoXY(texto, location, fonte, size, Alinhamento, foreColor, null, MultiLine);
        }
        #endregion

        /// <summary>
        /// Returns true when the Y, once converted, lies below the bottom margin in page
        /// coordinates. In a dry run it also sets PageBreakDuranteSimulacao. Outside one, unless
        /// simulate is set, it starts a new page.
        /// </summary>
        public Boolean VerificaNovaPagina(float Y, Boolean simulate = false)
        {
            if (PosicaoRealY(global::com.pelnedex.crm.arquitetura.cm.geral.DCUtils.px2pt(Y)) < margins.Bottom)
            {
                if (SimulandoImpressao)
                {
                    PageBreakDuranteSimulacao = true;
                }

                if (!simulate)
                {
                    NovaPagina();                    
                }
                return true;
            }

            return false;
        }

        /// <summary>
        /// Starts a new iText page, resets both the stored Y and the previous Y to 0, and
        /// increments the page count. Callers that drew part of a frame close it before calling
        /// this.
        /// </summary>
        public void NovaPagina()
        {
            this.document.NewPage();
            this.ultimaPosicaoY = 0;
            PosicaoY = 0;
            this.Pagina++;
        }

        /// <summary>
        /// Runs the action as a dry run and reports whether it fit. IniciarSimulacao raises the
        /// flag and clears the break marker, the action's helpers skip drawing, and
        /// FinalizarSimulacao lowers the flag and restores PosicaoY.
        /// </summary>
        private bool CabeNaPagina(Action Method)
        {
            IniciarSimulacao();
            Method();
            FinalizarSimulacao();

            return !PageBreakDuranteSimulacao;
        }

        /// <summary>
        /// The break marker must be cleared here, so that each dry run reports only its own
        /// page-break test.
        /// </summary>
        private void IniciarSimulacao()
        {
            SimulandoImpressao = true;
            PageBreakDuranteSimulacao = false;
            PosicaoYAntesDaSimulacao = this.PosicaoY;
        }

        /// <summary>
        /// Restoring PosicaoY makes the dry run leave no trace in the layout, so the real call that
        /// follows starts at the same Y.
        /// </summary>
        private void FinalizarSimulacao()
        {
            SimulandoImpressao = false;
            this.PosicaoY = PosicaoYAntesDaSimulacao;
        }
    }
}
