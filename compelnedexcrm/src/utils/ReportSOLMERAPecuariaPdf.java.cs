/*
 * Builds a PDF report in memory with iTextSharp and writes it to a file under the app data folder.
 * Callers use a top-down Y that starts at the top margin, and the class converts it to PDF
 * coordinates, which start at the bottom-left. A shared pointer, ultimaPosicaoY, tracks the lowest
 * point drawn on the current page. The drawing methods move this pointer and start a new page when
 * content would reach the bottom margin. The expected order is IniciaPDF, then the drawing calls,
 * then optionally AdicionarPaginacao, then TerminaPDF, which saves the bytes and makes filePath
 * available.
 */
using System;
using System.IO;
using System.Threading.Tasks;
using Android.Graphics;
using com.pelnedex.crm.activities.relatorio;
using com.pelnedex.crm.arquitetura.cm.geral;
using iTextSharp.text;
using iTextSharp.text.pdf;
using Xamarin.Essentials;
using Math = System.Math;

namespace com.pelnedex.crm.utils
{
    public class ReportSOLMERAPecuariaPdf
    {
        private MobileContext contexto = MobileContext.Instance;

        public Action eventoAoMudarPagina; // Colocar aqui qualquer quebra de página.
        public Action Header;
        public Action Footer;
        /// <summary>
        /// Default step, in points, used by AvancaPonteiro when no value is given.
        /// </summary>
        private const float AVANCO_PADRAO = 11;
        /// <summary>
        /// Set by IniciaPDF. Every drawing method that checks it returns false until then.
        /// </summary>
        private bool _aberto = false;
        private bool _fechado = false;
        /// <summary>
        /// Tracks whether a BeginText block is open on cb, so that BeginText and EndText never
        /// nest.
        /// </summary>
        private bool _textAberto = false;
        private string _filePath;
        private string tituloPDF;
        private MemoryStream ms;
        private Document document;
        private PdfWriter writer;
        private PdfContentByte cb;
        /// <summary>
        /// Final PDF content. TerminaPDF fills it from ms, and AdicionarPaginacao replaces it with
        /// the page-numbered copy.
        /// </summary>
        private Byte[] bytes;
        private BaseFont fonte;
        private BaseFont fonteBold;
        private Rectangle pageSize;


        public float marginLeft;
        public float marginRight;
        public float marginTop;
        public float marginBottom;
        public float headerHeight = 0;
        public float footerHeight = 0;

        /// <summary>
        /// Lowest top-down Y used so far on the current page. It is reset to 0 by NovaPagina and
        /// only grows within a page.
        /// </summary>
        private float ultimaPosicaoY = 0;
        private double fonteSize;
        public string fileName { get; private set; }

        // O caminho PDF so estara habilitado depois de ser terminar o documento com TerminaPDF();
        public string filePath => this._aberto && this._fechado ? _filePath : string.Empty;
        public float PosicaoY => ultimaPosicaoY;
        /// <summary>
        /// Usable width between the side margins. With A4 (595 points wide) and the default margins
        /// of 25, this gives 545.
        /// </summary>
        public float LarguraUtildaPagina => pageSize.Width - marginLeft - marginRight;
        public float AlturaUtildaPagina => pageSize.Height - marginBottom - marginTop;

        public ReportSOLMERAPecuariaPdf(string fileName, float marginLeft = 25, float marginRight = 25, float marginTop = 30,
            float marginBottom = 30, double fonteSize = 9) : this(fileName, PageSize.A4, marginLeft, marginRight,
            marginTop, marginBottom, fonteSize)
        {
        }

        public ReportSOLMERAPecuariaPdf(string fileName, Rectangle pageSize, float marginLeft, float marginRight, float marginTop,
            float marginBottom, double fonteSize)
        {
            // All reports are saved in one CRM_Arquivos subfolder, which is created here if it is
            // missing.
            Java.IO.File dir = new Java.IO.File(System.IO.Path.Combine(FileSystem.AppDataDirectory, "CRM_Arquivos"));
            if (!dir.Exists()) dir.Mkdirs();

            this.fileName = fileName;
            this._filePath = System.IO.Path.Combine(dir.AbsolutePath, fileName);
            this.pageSize = pageSize;
            this.marginLeft = marginLeft;
            this.marginRight = marginRight;
            this.marginTop = marginTop;
            this.marginBottom = marginBottom;
            this.fonteSize = fonteSize;
        }


        /// <summary>
        /// Creates the writer over a fresh MemoryStream and opens the document. It also loads the
        /// base fonts that the text methods reuse, so it must run before any drawing.
        /// </summary>
        public void IniciaPDF(string titulo, string descricaoDoConteudo = "", bool fonteArial = false)
        {
            this.ms = new MemoryStream();
            this.document = new Document(pageSize, marginLeft, marginRight, marginTop, marginBottom);
            this.writer = PdfWriter.GetInstance(document, ms);
            document.AddAuthor(contexto.getEmpresaNome());
            document.AddTitle(titulo);
            if (!string.IsNullOrEmpty(descricaoDoConteudo)) document.AddSubject(descricaoDoConteudo);
            document.AddCreator("Pelnedex Software - Clover CRM");
            document.Open();

            if (fonteArial)
            {
                // Arial is loaded from font files and needs fonteArial, while the else branch uses
                // the built-in Courier faces that need no file.
                this.fonte = FontFactory.GetFont("/fonts/arial.ttf", BaseFont.CP1252, false).GetCalculatedBaseFont(true);
                this.fonteBold = FontFactory.GetFont("/fonts/arialbd.ttf", BaseFont.CP1252, false, (float)fonteSize, iTextSharp.text.Font.BOLD)
                    .GetCalculatedBaseFont(true);
            }
            else
            {
                this.fonte = BaseFont.CreateFont(BaseFont.COURIER, BaseFont.CP1252, false);
                this.fonteBold = BaseFont.CreateFont(BaseFont.COURIER_BOLD, BaseFont.CP1252, false);
            }

            // cb is the direct canvas. All absolute drawing below goes through it.
            this.cb = writer.DirectContent;

            this._aberto = true;
            this.tituloPDF = titulo;
        }

        /// <summary>
        /// Stamps "page of total" on every page after the content is finished. It closes the
        /// document without saving and reads the bytes back with PdfReader. Each page is copied as
        /// a template into a new document, with the label drawn on top. The result replaces
        /// this.bytes, so a later TerminaPDF() writes the numbered version.
        /// </summary>
        public void AdicionarPaginacao(float X, float Y)
        {
            TerminaPDF(false);
            var doc = new Document(pageSize);
            var memoryStream = new MemoryStream();
            var writer = PdfWriter.GetInstance(doc, memoryStream);
            var reader = new PdfReader(this.bytes);

            doc.Open();
            var content = writer.DirectContent;
            var numberOfPages = reader.NumberOfPages;

            for (var page = 1; page <= numberOfPages; page++)
            {
                var importedPage = writer.GetImportedPage(reader, page);
                doc.NewPage();
                // Add the imported page as a template to the new document.
                content.AddTemplate(importedPage, 0, 0);
                var phrase = new Phrase($"{page.ToString()} de {numberOfPages.ToString()}",
                    FontFactory.GetFont(FontFactory.HELVETICA, BaseFont.CP1252, true, 8));
                var ct = new ColumnText(content);
                // The value in llx is the top edge of the label box and lly its left edge. Both
                // are offset by the margins, like the other drawing methods. For example, on A4
                // with marginTop 30 and Y=0, the top edge is 842-30=812.
                float llx = this.pageSize.Height - this.marginTop - Y;
                float lly = X + this.marginLeft;
                ct.SetSimpleColumn(lly, llx, lly + 50, llx - 10, 10, Element.ALIGN_TOP);
                ct.SetText(phrase);
                ct.Go();
            }

            doc.Close();
            writer.Close();
            reader.Close();
            this.bytes = memoryStream.ToArray();
        }

        /// <summary>
        /// Closes the document and writer if they are still open. It captures the bytes only on the
        /// first call, so bytes already replaced by AdicionarPaginacao are kept. With gravar false,
        /// nothing is written and ms stays open.
        /// </summary>
        public string TerminaPDF(bool gravar = true)
        {
            if (document.IsOpen())
            {
                document.Close();
                writer.Close();
            }

            // After a first close, _fechado is true, and the stored bytes are not overwritten from
            // ms.
            if (this._fechado) { } else this.bytes = ms.ToArray();
            if (gravar)
            {
                using (var fs = System.IO.File.Create(_filePath))
                {
                    fs.Write(this.bytes, 0, this.bytes.Length);
                }

                ms.Close();
            }

            this._fechado = true;
            return this._filePath;
        }

        /// <summary>
        /// Moves the pointer down by avanco through GetRealY, which may start a new page when the
        /// step crosses the bottom limit.
        /// </summary>
        public void AvancaPonteiro(float avanco = AVANCO_PADRAO)
        {
            this.GetRealY(ultimaPosicaoY, avanco);
        }

        /// <summary>
        /// Sets the pointer directly, with no page-break check. It can also move the pointer
        /// upward.
        /// </summary>
        public void AvancaPonteiroTo(float avancaTo)
        {
            ultimaPosicaoY = avancaTo;
        }

        /// <summary>
        /// Uses the same test as GetRealY, placing top-down Y against the bottom margin plus the
        /// footer height. It breaks the page ahead of time so that a block of known height is not
        /// split.
        /// </summary>
        public async Task<bool> VerificaNovaPagina(float Y)
        {
            if (pageSize.Height - marginTop - footerHeight - Y < marginBottom)
            {
                await NovaPagina();
                return true;
            }

            return false;
        }

        /// <summary>
        /// Header and Footer run right after the break, before eventoAoMudarPagina. Any drawing
        /// they do moves the pointer down from 0 on the new page.
        /// </summary>
        public async Task NovaPagina()
        {
            document.NewPage();
            ultimaPosicaoY = 0;
            this.Header?.Invoke();
            this.Footer?.Invoke();
            this.eventoAoMudarPagina?.Invoke();
        }

        /// <summary>
        /// Converts top-down Y to PDF Y as pageHeight - marginTop - Y. For example, on A4 with
        /// marginTop 30, Y=100 gives 712. If that point falls below marginBottom plus footerHeight,
        /// a page is added and the item is moved to the current pointer. Otherwise the pointer
        /// becomes the larger of Y+height and its old value.
        /// </summary>
        private float GetRealY(float Y, float height)
        {
            var realY = pageSize.Height - marginTop - Y;
            if ((realY - footerHeight) < marginBottom) // Valida se o item irá caber na página atual
            {
                // Se não couber, cria uma nova página
                NovaPagina();
                realY = (pageSize.Height - marginTop - ultimaPosicaoY);
                ultimaPosicaoY += height;
            }
            else ultimaPosicaoY = Math.Max(Y + height, ultimaPosicaoY);

            return realY;
        }

        /// <summary>
        /// Adds the left margin and clamps to the right margin. With A4 and margins of 25, X=600
        /// gives 570.
        /// </summary>
        private float GetRealX(float X)
        {
            return Math.Min(X + marginLeft, pageSize.Width - marginRight);
        }

        private void BeginText()
        {
            if (_textAberto) return;
            cb.BeginText();
            _textAberto = true;
        }

        private void EndText()
        {
            if (!_textAberto) return;
            cb.EndText();
            _textAberto = false;
        }

        /// <summary>
        /// Lays text into a fixed box whose right edge is clamped by GetRealX and whose left edge
        /// is that minus largura. Line spacing comes from the document's fonteSize+1, not from
        /// fontSize.
        /// </summary>
        public bool AdicionaCaixaDeTextoXY(string texto, float X, float Y, float largura, float altura,
            bool bold = false, int alinhamento = Element.ALIGN_LEFT, float fontSize = 8, bool fonteArial = false)
        {
            if (!_aberto) return false;
            Phrase phrase;
            // Uses the base fonts loaded by IniciaPDF. The else branch builds embedded Courier at
            // the requested size.
            if (fonteArial)
            {
                phrase = new Phrase(texto, new iTextSharp.text.Font(bold ? fonteBold : fonte, fontSize));
            }
            else
            {
                phrase = new Phrase(texto,
                    FontFactory.GetFont(bold ? FontFactory.COURIER_BOLD : FontFactory.COURIER, BaseFont.CP1252, true,
                        fontSize));
            }

            var ct = new ColumnText(cb);
            var llx = GetRealY(Y, altura);
            var lly = GetRealX(X + largura);
            ct.SetSimpleColumn(lly - largura, llx, lly, llx - altura, (float)fonteSize + 1, alinhamento);
            ct.SetText(phrase);
            ct.Go();
            return true;
        }


        /// <summary>
        /// Draws one line of text with its baseline at the converted Y and reserves fontSize+1
        /// points on the pointer.
        /// </summary>
        public bool AdicionaTextoXY(string texto, float X, float Y, bool bold = false,
            int alinhamento = PdfContentByte.ALIGN_LEFT, int fontSize = 8)
        {
            if (!_aberto) return false;
            float realY = GetRealY(Y, fontSize+1);
            this.BeginText();
            cb.SetColorStroke(iTextSharp.text.Color.BLACK);
            cb.SetColorFill(iTextSharp.text.Color.BLACK);
            cb.SetFontAndSize(bold ? fonteBold : fonte, fontSize);
            cb.ShowTextAligned(alinhamento, texto, GetRealX(X), realY, 0);
            this.EndText();
            return true;
        }

        public bool AdicionaTexto(string texto, float X = 0, bool bold = false,
            int alinhamento = PdfContentByte.ALIGN_LEFT, int fontSize = 8)
        {
            return AdicionaTextoXY(texto, X, this.ultimaPosicaoY, bold, alinhamento, fontSize: fontSize);
        }

        /// <summary>
        /// A right-aligned bold label ends at X+labelSize, and the value starts 5 points further.
        /// For example, X=0 and labelSize=60 put the label ending at 60 and the value at 65.
        /// </summary>
        public bool AdicionaLabelTextoXY(string label, string texto, float labelSize, float X, float Y,
            int alinhamentoLabel = PdfContentByte.ALIGN_RIGHT, int fontSize = 8)
        {
            AdicionaTextoXY(label, alinhamentoLabel == PdfContentByte.ALIGN_RIGHT ? X + labelSize : X, Y, true,
                alinhamentoLabel, fontSize);
            return AdicionaTextoXY(texto, X + labelSize + 5, Y, false, fontSize: fontSize);
        }

        /// <summary>
        /// A portrait image (narrower than tall) pushes the band 20 points lower. The image is only
        /// measured here, not drawn.
        /// </summary>
        public bool AdicionaTextoDestaqueXY(string texto, float X, float Y, int fontSize = 8, byte[] imagem = null)
        {
            if (imagem != null)
            {
                
                var img = Image.GetInstance(imagem);

                if (img.Width < img.Height)
                {
                    Y = Y + 20;
                }

            }
            // The gray band spans the full usable width and is 4 points taller than the font. The
            // text is then drawn inset by 4.
            AdicionaRetanguloXY(X, Y, LarguraUtildaPagina,  fontSize + 4, null, new CMYKColor(0F, 0F, 0F,0.137F)); // Cinza Claro
            return AdicionaTextoXY(texto, X + 4, Y, true, fontSize: fontSize);
        }

        /// <summary>
        /// Measures the wrapped text height at the document font size for this width, then reserves
        /// exactly that height on the pointer before laying out the centered column.
        /// </summary>
        public void AdicionaCaixaTextXYCentralizado(string texto, float X, float Y, float width)
        {
            var size = TextMeter.MeasureTextSize(texto, width, fonteSize, null); 
            var llx = GetRealY(Y, size.Height);
            var lly = GetRealX(X + width);
            ColumnText ct = new ColumnText(cb);
            ct.AddText(new Phrase(texto, new iTextSharp.text.Font(fonte, (float)fonteSize)));
            
            ct.SetSimpleColumn(lly - width, llx, lly, llx - size.Height, (float)this.fonteSize, Element.ALIGN_CENTER); 
            ct.Go(false);
        }

        /// <summary>
        /// The image is sized from the smaller of Largura and Altura, and it is centered
        /// horizontally when it ends up narrower than the box.
        /// </summary>
        public bool AdicionaImagemXY(byte[] imagem, float X, float Y, float Largura, float Altura, int Aligment)
        {
            if (!_aberto) return false;
            Image img = Image.GetInstance(DroidUtils.ResizeImage(imagem, (int)Math.Min(Largura, Altura)));
            img.BackgroundColor = iTextSharp.text.Color.WHITE;
            img.Alignment = Aligment;
            if (img.Width < Largura) X += (Largura - img.Width) / 2;
            // An absolute position sets the lower-left corner, so Y+Altura is used to put the
            // image's bottom at the bottom of the box.
            img.SetAbsolutePosition(GetRealX(X), GetRealY(Y + Altura, 0));
            cb.AddImage(img, true);
            return true;
        }

        /// <summary>
        /// Fits the image inside scaleWidth by scaleHeight while keeping its aspect ratio, and
        /// never enlarges it. A 400x200 image in a 100x100 box gets ratio max(4,2)=4 and is drawn
        /// 100x50. A 50x80 image gets ratio 1, keeps its size, and is shifted right by 25.
        /// </summary>
        public bool AdicionaScaledImagemXY(byte[] imagem, float X, float Y, float scaleWidth, float scaleHeight)
        {
            if (!_aberto) return false;
            Image img = Image.GetInstance(imagem);
            img.BackgroundColor = iTextSharp.text.Color.WHITE;
            var size = new System.Drawing.Size((int)scaleWidth, (int)scaleHeight);

            var widthRatio = (float)img.Width / size.Width;
            var heightRatio = (float)img.Height / size.Height;
            var scaleRatio = Math.Max(widthRatio, heightRatio);

            scaleRatio = Math.Max(scaleRatio, 1f);
            
            double width = Math.Floor((img.Width / scaleRatio));
            double height = Math.Floor((img.Height / scaleRatio));

            img.ScaleAbsolute((float)width, (float)height);

            if (width < scaleWidth) X = X + (scaleWidth - (float) width) / 2;

            img.SetAbsolutePosition(GetRealX(X), GetRealY(Y + scaleHeight, 0));
            cb.AddImage(img);
            return true;
        }

        public async Task<bool> AdicionaAssinatura(byte[] imagem, float Y, float scale = 0)
        {
            if (!_aberto) return false;
            if (imagem != null)
            {
                // Paints the signature onto a white bitmap before the JPEG compression. JPEG has
                // no alpha channel, so this makes transparent areas white.
                var bitmap = Android.Graphics.BitmapFactory.DecodeByteArray(imagem, 0, imagem.Length);
                var finalBitmap = Android.Graphics.Bitmap.CreateBitmap(bitmap.Width, bitmap.Height, bitmap.GetConfig());
                finalBitmap.EraseColor(Android.Graphics.Color.White);
                Android.Graphics.Canvas canvas = new Android.Graphics.Canvas(finalBitmap);
                canvas.DrawBitmap(bitmap, 0, 0, null);
                bitmap.Recycle();

                using (var ms = new MemoryStream())
                {
                    finalBitmap.Compress(Android.Graphics.Bitmap.CompressFormat.Jpeg, 100, ms);
                    imagem = ms.ToArray();
                }

                Image img = Image.GetInstance(DroidUtils.ResizeWidthImage(imagem, 200));
                // The scale is capped at 49 percent; without one (0) it is 49 percent.
                img.ScalePercent(scale > 0 ? Math.Min(scale, 49) : 49);
                img.BackgroundColor = iTextSharp.text.Color.WHITE;
                // Breaks the page if the image plus 30 points would not fit. The signature is then
                // placed at the new page's pointer.
                if (await VerificaNovaPagina(Y + img.ScaledHeight + 30))
                {
                    Y = ultimaPosicaoY;
                }

                // The image is centered on x=100, the midpoint of the 0 to 200 line drawn below
                // it.
                img.SetAbsolutePosition(GetRealX(100 - img.ScaledWidth / 2), GetRealY(Y + img.ScaledHeight + 20, 0));
                cb.AddImage(img, true);
                AvancaPonteiro(5);
            }
            else
            {
                // Without a signature image, 100 points of blank space are left above the line for
                // signing by hand.
                AvancaPonteiro(100);
            }
            AdicionaLinhaHorizontalXY(0, 200, ultimaPosicaoY);
            AvancaPonteiro(5);
            return true;
        }

         public bool AdicionaLinhaHorizontalXY(float X1, float X2, float Y)
        {
            if (!_aberto) return false;
            // In PDF, a line width of 0 means the thinnest line the output device can draw.
            cb.SetLineWidth(0);
            float realY = GetRealY(Y, 1);
            cb.MoveTo(GetRealX(X1), realY);
            cb.LineTo(GetRealX(X2), realY);
            cb.Stroke();
            return true;
        }

        public bool AdicionaRetanguloXY(float X, float Y, float largura, float altura, iTextSharp.text.Color corBorda = null, iTextSharp.text.Color corInterna = null)
        {
            if (!_aberto) return false;
            // Shortens the rectangle when its converted left edge plus its width goes past the
            // usable width. For example, on A4 with X=0 the left edge is 25, so a width of 545
            // becomes 520.
            if (GetRealX(X) + largura > LarguraUtildaPagina){
                largura = LarguraUtildaPagina - GetRealX(X);
            }
            cb.Rectangle(GetRealX(X), GetRealY(Y+altura, altura), largura, altura);
            cb.SetColorStroke(corBorda == null ? iTextSharp.text.Color.BLACK : corBorda);
            cb.SetColorFill(corInterna == null ? iTextSharp.text.Color.WHITE : corInterna);

            // Both colors produce fill and border, a fill color alone produces a fill only, and
            // otherwise only the border is stroked, in black by default.
            if(corBorda != null && corInterna != null) cb.ClosePathFillStroke();
            else if(corInterna != null) cb.Fill();
            else cb.Stroke();

            return true;
        }
        
    }
}
