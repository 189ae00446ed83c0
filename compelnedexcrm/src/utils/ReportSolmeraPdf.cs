/*
 * Builds a PDF report in memory with iTextSharp and writes it to a file in a folder under the app
 * data directory. Callers work top-down: X is measured from the left margin and Y downward from
 * the top margin. GetRealY converts Y into PDF's bottom-up space and records the lowest point
 * drawn so far in ultimaPosicaoY, which AdicionaTexto and AvancaPonteiro use as a running cursor.
 * When content would fall into the footer band, a new page starts and the Header, Footer and
 * eventoAoMudarPagina callbacks run. The call order is: constructor, IniciaPDF, drawing calls,
 * optionally AdicionaPaginacao, then TerminaPDF.
 */
using System;
using System.IO;
using System.Threading.Tasks;
using iTextSharp.text;
using iTextSharp.text.pdf;
using com.pelnedex.crm.activities.relatorio;
using com.pelnedex.crm.arquitetura.cm.geral;
using Xamarin.Essentials;
using Exception = System.Exception;

namespace com.pelnedex.crm.utils
{
    public class ReportSolmeraPdf
    {
        /// <summary>
        /// Run by NovaPagina on every new page; headerOnlyOnfirstPage can limit Header to a single
        /// run.
        /// </summary>
        public Action eventoAoMudarPagina;
        public Action Header;
        public Action Footer;
        /// <summary>
        /// Default step, in points, for AvancaPonteiro.
        /// </summary>
        private const float AVANCO_PADRAO = 11;
        
        public string fileName { get; private set; }
        /// <summary>
        /// Returns an empty string until IniciaPDF has opened the document and TerminaPDF has
        /// finished it.
        /// </summary>
        public string filePath { get
            {
                if (_aberto && _fechado)
                    return _filePath;
                return string.Empty;
            } }
        /// <summary>
        /// Set by IniciaPDF; until then the drawing methods that check it return false.
        /// </summary>
        private bool _aberto;
        /// <summary>
        /// Set by TerminaPDF; after that, bytes is no longer rebuilt from ms, which keeps the
        /// output of AdicionaPaginacao.
        /// </summary>
        private bool _fechado;
        /// <summary>
        /// Keeps BeginText and EndText balanced on cb.
        /// </summary>
        private bool _textAberto;
        private string _filePath;
        private string tituloPDF;

        private MemoryStream ms;
        private Document document;
        private PdfWriter writer;
        private PdfContentByte cb;
        /// <summary>
        /// Holds the finished PDF once TerminaPDF or AdicionaPaginacao has run.
        /// </summary>
        private byte[] bytes;
        private BaseFont fonte;
        private BaseFont fonteBold;
        private Rectangle pageSize;

        public float marginLeft;
        public float marginRight;
        public float marginTop;
        public float marginBottom;
        public float headerHeight;
        /// <summary>
        /// Space kept above the bottom margin; VerificaNovaPagina and GetRealY start a new page
        /// when content would reach it.
        /// </summary>
        public float footerHeight;
        public float PosicaoY { get { return ultimaPosicaoY; } }
        /// <summary>
        /// Cursor measured downward from the top margin; NovaPagina resets it to 0.
        /// </summary>
        private float ultimaPosicaoY;
        /// <summary>
        /// Example: A4 is 595 points wide, so with the default 25/25 margins this is 545.
        /// </summary>
        public float LarguraUtildaPagina { get { return pageSize.Width - marginLeft - marginRight; } }
        public float AlturaUtildaPagina { get { return pageSize.Height - marginBottom - marginTop; } }
        private double fonteSize;

        public bool headerOnlyOnfirstPage { get; set; }

        /// <summary>
        /// Uses A4 and the default margins and font size.
        /// </summary>
        public ReportSolmeraPdf(string fileName, float marginLeft = 25, float marginRight = 25, float marginTop = 30, float marginBottom = 30, double fonteSize = 9, bool headerOnlyOnfirstPage = false) : this(fileName, PageSize.A4, marginLeft, marginRight, marginTop, marginBottom, fonteSize, headerOnlyOnfirstPage)
        {
            
        }
        
        /// <summary>
        /// Read only when headerOnlyOnfirstPage is true; NovaPagina clears it after running Header
        /// once.
        /// </summary>
        public bool firstPage { get; set; } = true;
        MobileContext contexto = MobileContext.Instance;
        
        public ReportSolmeraPdf(string fileName, Rectangle pageSize, float marginLeft, float marginRight, float marginTop, float marginBottom, double fonteSize, bool headerOnlyOnfirstPage)
        {
            // Creates the CRM_Arquivos folder if it is missing; the file itself is written only by
            // TerminaPDF.
            var dir = new Java.IO.File(Path.Combine(Xamarin.Essentials.FileSystem.AppDataDirectory, "CRM_Arquivos"));
            if (!dir.Exists())
                dir.Mkdirs();

            
            this.fileName = fileName;
            _filePath = global::System.IO.Path.Combine(dir.AbsolutePath, fileName);
            this.pageSize = pageSize;
            this.marginLeft = marginLeft;
            this.marginRight = marginRight;
            this.marginTop = marginTop;
            this.marginBottom = marginBottom;
            this.fonteSize = fonteSize;
            this.headerOnlyOnfirstPage = headerOnlyOnfirstPage;
        }

        /// <summary>
        /// Must run before any drawing. It creates a new stream, document and writer, so calling it
        /// again starts a fresh PDF. Arial is loaded only when fonteArial is true; otherwise
        /// built-in Courier is used, both with Cp1252 encoding.
        /// </summary>
        public void IniciaPDF(string titulo, string descricaoDoConteudo = "", bool fonteArial = false)
        {
            ms = new MemoryStream();
            document = new Document(pageSize, marginLeft, marginRight, marginTop, marginBottom);
            // The writer streams the document into ms as pages are filled.
            writer = PdfWriter.GetInstance(document, ms);


            document.AddAuthor(contexto.getEmpresaNome());
            document.AddTitle(titulo);
            if (!string.IsNullOrEmpty(descricaoDoConteudo))
            {
                document.AddSubject(descricaoDoConteudo);
            }
            document.AddCreator("Pelnedex Software - Clover CRM");
            document.Open();
            if (fonteArial)
            {
                fonte = FontFactory.GetFont("/fonts/arial.ttf", "Cp1252", false).GetCalculatedBaseFont(true);
                fonteBold = FontFactory.GetFont("/fonts/arialbd.ttf", "Cp1252", false, (float)fonteSize, Font.BOLD).GetCalculatedBaseFont(true);
            }
            else
            {
                fonte = BaseFont.CreateFont(BaseFont.COURIER, "Cp1252", false);
                fonteBold = BaseFont.CreateFont(BaseFont.COURIER_BOLD, "Cp1252", false);
            }

            // cb is the direct content layer that every drawing method uses with absolute
            // coordinates.
            cb = writer.DirectContent;
            _aberto = true;
            tituloPDF = titulo;
        }

        public void AdicionarPaginacao(float X, float Y)
        {
            // Closes the document without writing the file, so bytes holds the finished PDF. It
            // then copies every page into a new document and stamps "i de n" on each one, with X
            // and Y measured from the left and top margins.
            TerminaPDF(false);
            Document doc = new Document(pageSize);
            var ms = new MemoryStream();
            PdfWriter writer = PdfWriter.GetInstance(doc, ms);
            var reader = new PdfReader(bytes);
            doc.Open();
            PdfContentByte cb2 = writer.DirectContent;
            int n = reader.NumberOfPages;
            int i;
            for (i = 1; i <= n; i++)
            {
                PdfImportedPage page = writer.GetImportedPage(reader, i);
                doc.NewPage();
                cb2.AddTemplate(page, 0, 0);
                Phrase phr = new Phrase($"{i.ToString()} de {n.ToString()}", FontFactory.GetFont("Helvetica", "Cp1252", true, 8));
                ColumnText ct = new ColumnText(cb2);
                // Example: on A4 (842 points high) with marginTop 30 and Y 10, the stamp box's top
                // edge is at 802.
                float pPosX = pageSize.Height - marginTop - Y;
                float posX = X + marginLeft;
                // The stamp box is 50 points wide and 10 high, with 10-point leading.
                ct.SetSimpleColumn(posX, pPosX, posX + 50, pPosX - 10, 10, Element.ALIGN_LEFT);
                ct.SetText(phr);
                ct.Go();
            }
            doc.Close();
            writer.Close();
            reader.Close();
            // Replaces bytes with the stamped copy. The original document stays closed, so this
            // must follow all drawing; TerminaPDF() then writes these bytes because _fechado is
            // already true.
            bytes = ms.ToArray();
        }

        public string TerminaPDF(bool gravar = true)
        {
            // The IsOpen check lets TerminaPDF run after AdicionaPaginacao without closing the
            // document twice.
            if (document.IsOpen())
            {
                document.Close();
                writer.Close();
            }

            if (!_fechado)
                bytes = ms.ToArray();

            // With gravar false, nothing is written to disk, but the path is still returned.
            if (gravar)
            {
                using (var fs = System.IO.File.Create(_filePath))
                {
                    fs.Write(bytes, 0, bytes.Length);
                }
                ms.Close();
            }
            _fechado = true;
            return _filePath;
        }

        public void AvancaPonteiro(float avanco = AVANCO_PADRAO)
        {
            // Moves the cursor down by avanco and may start a new page; the converted Y is
            // discarded. Example: cursor 100 and the default step give 111.
            GetRealY(ultimaPosicaoY, avanco);
        }

        public void AvancaPonteiroTo(float avancaTo)
        {
            // Sets the cursor directly, with no page-break check.
            ultimaPosicaoY = avancaTo;
        }
        
        public async Task<bool> VerificaNovaPagina(float Y)
        {
            // Example: A4 842, marginTop 30, footerHeight 20 and marginBottom 30. Y 763 gives 29,
            // which is below 30, so a new page starts; Y 762 gives 30, so it does not.
            if ((pageSize.Height - marginTop - footerHeight - Y) < marginBottom)
            {
                await NovaPagina();
                return true;
            }

            return false;
        }

        public async Task NovaPagina()
        {
            document.NewPage();
            // The cursor is reset before the callbacks, so Header draws from the top and whatever
            // they advance becomes the start for the next content.
            ultimaPosicaoY = 0;
            if (headerOnlyOnfirstPage)
            {
                if (firstPage)
                {
                    Header?.Invoke();
                    firstPage = false;
                }
            }
            else
            {
                Header?.Invoke();
            }

            Footer?.Invoke();
            eventoAoMudarPagina?.Invoke();
        }
        /// <summary>
        /// Converts a top-based Y into PDF space and moves ultimaPosicaoY down to Y + height. If
        /// the result would land in the footer area, it starts a new page and places the content
        /// at the cursor left after the header instead.
        /// </summary>
        private float GetRealY(float Y, float height)
        {
            // Example: A4 with marginTop 30 and Y 100 gives 712.
            float result = pageSize.Height - marginTop - Y;

            if (result - footerHeight < marginBottom)
            {
                NovaPagina();
                // The content moves to the cursor position left by the header and footer callbacks
                // on the new page.
                Y = ultimaPosicaoY;
                result = pageSize.Height - marginTop - Y;
                ultimaPosicaoY = Y + height;
            }
            else
            {
                // Max keeps the cursor at the lowest point drawn, so drawing higher up does not
                // pull it back. Example: cursor 150, Y 100 and height 9 leave it at 150.
                ultimaPosicaoY = Math.Max(Y + height, ultimaPosicaoY);
            }

            return result;
        }

        private float GetRealX(float X)
        {
            // Clamps X to the right margin. Example on A4 with 25-point margins: X 600 gives
            // min(625, 570) = 570.
            return Math.Min(X + marginLeft, pageSize.Width - marginRight);
        }

        private void BeginText()
        {
            // Guard so a second BeginText is never issued while one is still open.
            if (_textAberto)
                return;

            cb.BeginText();
            _textAberto = true;
        }

        private void EndText()
        {
            if (!_textAberto)
                return;

            cb.EndText();
            _textAberto = false;
        }

        public bool AdicionaCaixaDeTextoXY(string texto, float X, float Y, float largura, float altura, bool bold = false, int alinhamento = Element.ALIGN_LEFT, float fontSize = 8, bool fonteArial = false)
        {
            if (!_aberto)
                return false;


            Phrase phr;
            // This uses the fonts loaded by IniciaPDF, which are Arial only if IniciaPDF was
            // called with fonteArial; otherwise a Courier font is built for this call.
            if (fonteArial)
            {
                phr = new Phrase(texto, new Font(bold ? fonteBold : fonte, fontSize));
            }
            else
            {
                phr = new Phrase(texto, FontFactory.GetFont(bold ? BaseFont.COURIER_BOLD : BaseFont.COURIER, "Cp1252", true, fontSize));
            }
            
            
            ColumnText ct = new ColumnText(cb);
            float pPosX = GetRealY(Y, altura);
            // The right edge is clamped first and the box is placed largura to its left, so a box
            // past the right margin is shifted back inside rather than cut. The leading uses the
            // report's fonteSize + 1, not fontSize.
            float posX = GetRealX(X + largura);
            ct.SetSimpleColumn(posX - largura, pPosX, posX, pPosX - altura, (float)fonteSize + 1, alinhamento);

            ct.SetText(phr);
            ct.Go();
            return true;
        }

        public bool AdicionaTextoXY(string texto, float X, float Y, bool bold = false, int alinhamento = Element.ALIGN_LEFT, int fontSize = 8, iTextSharp.text.Color Cor = null)
        {
            if (!_aberto)
                return false;

            Cor = Cor == null ? iTextSharp.text.Color.BLACK : Cor;
            // Reserves fontSize + 1 points from Y on the cursor.
            float realY = GetRealY(Y, fontSize + 1);
            BeginText();
            cb.SetColorStroke(Cor);
            cb.SetColorFill(Cor);
            cb.SetFontAndSize(bold ? fonteBold : fonte, fontSize);
            cb.ShowTextAligned(alinhamento, texto, GetRealX(X), realY, 0);
            EndText();
            return true;
        }

        public bool AdicionaTexto(string texto, float X = 0, bool bold = false, int alinhamento = Element.ALIGN_LEFT, int fontSize = 8)
        {
            // Draws at the cursor, and GetRealY then moves the cursor past the line, so successive
            // calls stack. Example: cursor 0 and fontSize 8 put the next line at 9.
            return AdicionaTextoXY(texto, X, ultimaPosicaoY, bold, alinhamento, fontSize);
        }

        public bool AdicionaLabelTextoXY(string label, string texto, float labelSize, float X, float Y, int alinhamentoLabel = Element.ALIGN_RIGHT, int fontSize = 8)
        {
            // Example: with X 0 and labelSize 60, a right-aligned label ends at 60 and the value
            // starts at 65.
            AdicionaTextoXY(label, alinhamentoLabel == Element.ALIGN_RIGHT ? X + labelSize : X, Y, true, alinhamentoLabel, fontSize);
            return AdicionaTextoXY(texto, X + labelSize + 5, Y, false, fontSize: fontSize);
        }

        public bool AdicionaTextoDestaqueXY(string texto, float X, float Y, int fontSize = 8, byte[] imagem = null)
        {
            // A portrait image, narrower than it is tall, moves the bar down 20 points.
            if (imagem != null)
            {
                var img = Image.GetInstance(imagem);
                if (img.Width < img.Height)
                    Y += 20;
            }
            // Draws a filled gray bar (35% black in CMYK) with no border, as wide as the usable
            // page and fontSize + 4 tall; the text is indented 4 points.
            AdicionaRetanguloXY(X, Y, LarguraUtildaPagina, fontSize + 4, null, new CMYKColor(0, 0, 0, 35));
            return AdicionaTextoXY(texto, X + 4, Y, true, fontSize: fontSize);
        }

        public void AdicionaCaixaTextXYCentralizado(string texto, float X, float Y, float width)
        {
            // The wrapped height is measured at the report's fonteSize so the cursor reserves the
            // whole block.
            var metter = TextMeter.MeasureTextSize(texto, width, fonteSize);

            float pPosY = (float)GetRealY(Y, metter.Height);
            float posX = GetRealX(X + width);
            ColumnText ct = new ColumnText(cb);
            ct.AddText(new Phrase(texto, new Font(fonte, (float)fonteSize)));
            ct.SetSimpleColumn(posX - width, pPosY, posX, pPosY - metter.Height, (float)fonteSize, Element.ALIGN_CENTER);

            ct.Go(false);
        }

        public bool AdicionaImagemXY(byte[] imagem, float X, float Y, float Largura, float Altura, int Aligment)
        {
            if (!_aberto)
                return false;

            // The image is resized to the smaller of the two sizes. If the result is narrower than
            // Largura, it is centered: Largura 100 and width 60 give X += 20.
            var img = Image.GetInstance(DroidUtils.ResizeImage(imagem, (int)(Math.Min(Largura, Altura))));
            img.BackgroundColor = iTextSharp.text.Color.WHITE;
            img.Alignment = Aligment;
            if ( img.Width < Largura)
                X += (float)((Largura - img.Width) / 2);
            
            // The bottom-left anchor sits at Y + Altura, so the image hangs below Y; a height of 0
            // moves the cursor only to Y + Altura.
            img.SetAbsolutePosition(GetRealX(X), GetRealY(Y + Altura, 0));
            cb.AddImage(img, true);

            return true;
        }
        
        public bool AdicionaScaledImagemXY(byte[] imagem, float X, float Y, float scaleWidth, float scaleHeight)
        {
            if (!_aberto)
                return false;
            if (imagem == null)
                return false;

            Image img = Image.GetInstance(imagem);
            img.BackgroundColor = iTextSharp.text.Color.WHITE;


            var szScale = new System.Drawing.Size((int)scaleWidth, (int)scaleHeight);
            
            var ratiox = (float)img.Width / (float)szScale.Width;
            var ratioy = (float)img.Height / (float)szScale.Height;
            // Example: a 400×200 image in a 100×100 area gives ratios 4 and 2, so it becomes
            // 100×50. A 50×50 image gives a ratio of 0.5, raised to 1, so it is never enlarged and
            // is centered with X += 25.
            var ratio = Math.Max(ratiox, ratioy);
            ratio = Math.Max(ratio, 1);
            var new_w = Math.Floor(img.Width / ratio);
            var new_h = Math.Floor(img.Height / ratio);
            
            img.ScaleAbsolute((float)new_w, (float)new_h);
            
            if (new_w < scaleWidth)
                X += (float)((scaleWidth - new_w) / 2);
            
            img.SetAbsolutePosition(GetRealX(X), GetRealY(Y + scaleHeight, 0));
            cb.AddImage(img);
            return true;
        }

        /// <param name="scale">No máximo 49(%)</param>
        public async Task<bool> AdicionaAssinatura(byte[] imagem, float Y, float scale = 0)
        {
            if (!_aberto)
                return false;


            if (imagem != null)
            {
                // The bitmap is redrawn on a white canvas before JPEG encoding, so transparent
                // areas come out white in the JPEG, which has no alpha channel.
                var bitmap = Android.Graphics.BitmapFactory.DecodeByteArray(imagem, 0, imagem.Length);
                var result = Android.Graphics.Bitmap.CreateBitmap(bitmap.Width, bitmap.Height, bitmap.GetConfig());
                result.EraseColor(Android.Graphics.Color.White);
                var tovas = new Android.Graphics.Canvas(result);
                tovas.DrawBitmap(bitmap, 0f, 0f, null);
                bitmap.Recycle();
                using (var stream = new MemoryStream())
                {
                    result.Compress(Android.Graphics.Bitmap.CompressFormat.Jpeg, 100, stream);
                    imagem = stream.ToArray();
                }


                Image img = Image.GetInstance(DroidUtils.ResizeWidthImage(imagem, 200));
                // Example: a 200-pixel-wide image at 49% is about 98 points wide; a scale of 30
                // gives 30%, and 80 is held to 49.
                img.ScalePercent(scale > 0 ? Math.Min(scale, 49) : 49);//referência para 200x200
                img.BackgroundColor = iTextSharp.text.Color.WHITE;


                // Checks that the image plus 30 points fits; if a new page starts, Y becomes the
                // cursor after the header.
                if (await VerificaNovaPagina(Y + img.ScaledHeight + 30))
                    Y = ultimaPosicaoY;


                // Centers the image on X 100 from the left margin: a 98-point width puts its left
                // edge at 51.
                img.SetAbsolutePosition(GetRealX(100 - (img.ScaledWidth / 2)), GetRealY(Y + img.ScaledHeight + 20, 0));
                cb.AddImage(img, true);
                AvancaPonteiro(5);
            }
            else
            {
                // With no image, 100 points of blank space are left above the signature line.
                AvancaPonteiro(100);
            }

            // The signature line runs from X 0 to 200 at the cursor.
            AdicionaLinhaHorizontalXY(0, 200, ultimaPosicaoY);
            AvancaPonteiro(5);
            return true;
        }

        public bool AdicionaLinhaHorizontalXY(float X1, float X2, float Y)
        {
            if (!_aberto)
                return false;

            cb.SetLineWidth(0);
            // The line takes up 1 point on the cursor.
            float realY = GetRealY(Y, 1F);
            cb.MoveTo(GetRealX(X1), realY);
            cb.LineTo(GetRealX(X2), realY);
            cb.Stroke();
            return true;
        }

        public bool AdicionaRetanguloXY(float X, float Y, float largura, float altura, iTextSharp.text.Color corBorda = null, iTextSharp.text.Color corInterna = null)
        {
            if (!_aberto)
                return false;

            if (GetRealX(X) + largura > LarguraUtildaPagina)
                largura = LarguraUtildaPagina - GetRealX(X);

            // The rectangle is drawn upward from its bottom-left corner at Y + altura, so it
            // covers Y to Y + altura from the top.
            cb.Rectangle(GetRealX(X), GetRealY(Y + altura, altura), largura, altura);
            cb.SetColorStroke(corBorda == null ? iTextSharp.text.Color.BLACK : corBorda);
            cb.SetColorFill(corInterna == null ? iTextSharp.text.Color.WHITE : corInterna);
            // With both colors, the shape is filled and stroked; with only a fill color, it is
            // just filled, as in AdicionaTextoDestaqueXY; otherwise only the border is stroked, in
            // black by default.
            if (corBorda != null && corInterna != null)
                cb.ClosePathFillStroke();
            else if (corInterna != null)
                cb.Fill();
            else
                cb.Stroke();
            return true;
        }
    }
}
