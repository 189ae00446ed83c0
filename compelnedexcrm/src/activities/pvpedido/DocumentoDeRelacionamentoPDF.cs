/*
 * Builds PDF files with iTextSharp in the CRM_Arquivos folder under the app data directory. The
 * constructor sets the file path and fonts. BeginPDF must run before any content is added, because
 * it creates the document, writer and direct content. After that, HTML is added through
 * CreateReport, or text and images are drawn at absolute positions. EndPDF closes everything, and
 * GetIntent opens the file in a PDF viewer. Callers give positions top-down and relative to the
 * margins; PosicaoRealX and PosicaoRealY convert them to iText's bottom-up page coordinates.
 * GravaImagensTEmporariamenteEPreparaHTML fills macros in a document's HTML and rewrites embedded
 * base64 images into files on disk before the HTML is rendered.
 */
using System;
using System.Collections.Generic;
using System.IO;
using Android.App;
using Android.Content;
using Android.Net;
using Android.OS;
using Android.Util;
using Android.Widget;
using com.pelnedex.crm.arquitetura.cm.geral;
using com.pelnedex.crm.arquitetura.repository.configuracao;
using com.pelnedex.crm.utils;
using com.pelnedex.crm.domain.configuracao;
using CRM.DAO;
using CRM.Entidades.container;
using CRM.Entidades.entidades;

using iTextSharp.text;
using iTextSharp.text.html.simpleparser;
using iTextSharp.text.pdf;
using Java.Interop;
using Xamarin.Essentials;
using Image = iTextSharp.text.Image;
using Rectangle = iTextSharp.text.Rectangle;

namespace com.pelnedex.crm.activities.pvpedido
{
    public class DocumentoDeRelacionamentoPDF
    {
        #region Pdf

        private iTextSharp.text.Document document;
        int VALUE_PADDING_1 = 1;
        private string _fileName;
        /// <summary>
        /// The PosicaoY setter keeps the value it replaces here.
        /// </summary>
        private float ultimaPosicaoYAnterior;
        private float ultimaPosicaoY;
        private FileStream fileStream;
        private PdfWriter writer;
        private PdfContentByte contentByte;
        private Rectangle pageSize;
        private PDFMargin margins;
        private PDFPadding PADDING_1 = new PDFPadding(1, PDFUnit.Pixels);
        private PDFFont COURIER_1;
        private PDFFont COURIER_4;
        private PDFFont COURIER_BOLD_4;
        private PDFFont COURIER_5;
        private PDFFont COURIER_BOLD_5;
        private PDFFont COURIER_6;
        private PDFFont COURIER_BOLD_6;
        private PDFFont COURIER_7;
        private PDFFont COURIER_8;
        private PDFFont COURIER_9;
        private PDFFont COURIER_BOLD_8;
        private PDFFont COURIER_BOLD_9;
        private PDFFont COURIER_BOLD_10;
        private PDFFont COURIER_BOLD_14;
        private PDFFont COURIER_BOLD_18;
        private PDFFont COURIER_BOLD_24;
        #endregion
        private Context context { get; set; }
        /// <summary>
        /// The decimal places for quantities are read from the monetary settings on every access.
        /// </summary>
        private int CasasDecimais { get => DCConfiguracoesMonetarias.GetQtdeCasasDecimais(TipoMonetario.Quantidade); }
        #region Propriedades
        /// <summary>
        /// The number format for consumer values in the default currency is built once per
        /// instance.
        /// </summary>
        private System.Globalization.NumberFormatInfo configMonetaria = DCConfiguracoesMonetarias.GetNumberFormatter(false, DCConfiguracoesMonetarias.GetMoedaPadrao(EnumMoedaPadrao.REAL), TipoMonetario.Consumidor);

        public string fileName
        {
            get
            {
                return this._fileName;
            }
            // Setting the name creates the folder if it is missing and derives filePath. For
            // example, "rel.pdf" gives <AppDataDirectory>/CRM_Arquivos/rel.pdf.
            private set
            {
                this._fileName = value;
                var diretorio = new Java.IO.File(System.IO.Path.Combine(FileSystem.AppDataDirectory, "CRM_Arquivos"));

                if (!diretorio.Exists())
                {
                    diretorio.Mkdirs();
                }

                this.filePath = System.IO.Path.Combine(diretorio.AbsolutePath, this._fileName);
            }
        }

        public string filePath { get; private set; }

        public int Pagina { get; private set; }

        private float PageHeight
        {
            get
            {
                // Usable height inside the top and bottom margins. PosicaoRealY builds on it.
                return this.pageSize.Height - (margins.Top + margins.Bottom);
            }
        }

        private float PageWidth
        {
            get
            {
                return this.pageSize.Width - (margins.Left + margins.Right);
            }
        }

        public float PosicaoY
        {
            get
            {
                return this.ultimaPosicaoY;
            }
            set
            {
                // The old value is saved before it is overwritten, so the previous line position
                // stays available.
                this.ultimaPosicaoYAnterior = this.ultimaPosicaoY;
                this.ultimaPosicaoY = value;
            }
        }

        #endregion

        public DocumentoDeRelacionamentoPDF(Context context, string fileName)
        {
            this.fileName = fileName;
            this.pageSize = PageSize.A4;
            this.margins = new PDFMargin(10, 15, 20, 80, PDFUnit.Pixels);
            this.context = context;

            COURIER_1 = new PDFFont(context, PDFFontFamily.Arial, 1, false);
            COURIER_4 = new PDFFont(context, PDFFontFamily.Arial, 4, false);
            COURIER_BOLD_4 = new PDFFont(context, PDFFontFamily.Arial, 4, true);
            COURIER_5 = new PDFFont(context, PDFFontFamily.Arial, 5, false);
            // COURIER_BOLD_5 is built at size 6, the same as COURIER_BOLD_6. All fonts use the
            // Arial family despite their names.
            COURIER_BOLD_5 = new PDFFont(context, PDFFontFamily.Arial, 6, true);
            COURIER_6 = new PDFFont(context, PDFFontFamily.Arial, 6, false);
            COURIER_BOLD_6 = new PDFFont(context, PDFFontFamily.Arial, 6, true);
            COURIER_7 = new PDFFont(context, PDFFontFamily.Arial, 7, false);
            COURIER_8 = new PDFFont(context, PDFFontFamily.Arial, 8, false);
            COURIER_BOLD_8 = new PDFFont(context, PDFFontFamily.Arial, 8, true);
            COURIER_9 = new PDFFont(context, PDFFontFamily.Arial, 9, false);
            COURIER_BOLD_9 = new PDFFont(context, PDFFontFamily.Arial, 9, true);
            COURIER_BOLD_10 = new PDFFont(context, PDFFontFamily.Arial, 10, true);
            COURIER_BOLD_14 = new PDFFont(context, PDFFontFamily.Arial, 14, true);
            COURIER_BOLD_18 = new PDFFont(context, PDFFontFamily.Arial, 18, true);
            COURIER_BOLD_24 = new PDFFont(context, PDFFontFamily.Arial, 24, true);
        }

        #region Métodos Públicos

        public void BeginPDF()
        {
            // FileMode.Create overwrites any existing file at filePath.
            this.fileStream = new FileStream(this.filePath ?? String.Empty, FileMode.Create);

            this.pageSize = new Rectangle(pageSize.Width, pageSize.Height);
            this.document = new iTextSharp.text.Document(this.pageSize, margins.Left, margins.Right, margins.Top, margins.Bottom);
            this.writer = PdfWriter.GetInstance(this.document, this.fileStream);

            // The author and creator are set before Open, because iText only records document
            // metadata added before the document is opened.
            this.document.AddAuthor(MobileContext.Instance.getEmpresaNome());
            this.document.AddCreator("Pelnedex Software - Clover CRM");

            this.document.Open();
            // DirectContent is taken after Open. The absolute-position drawing methods use it and
            // fail until BeginPDF has run.
            this.contentByte = this.writer.DirectContent;
            this.Pagina = 1;
        }

        public void EndPDF()
        {
            // The document is closed first, so iText writes the remaining content through the
            // writer before the underlying stream is closed.
            this.document.Close();
            this.writer.Close();
            this.fileStream.Close();            
        }

        public Intent GetIntent()
        {
            var file = new Java.IO.File(filePath);
            Android.Net.Uri outputUri;


            if ((int)Build.VERSION.SdkInt <= 19)
            {
                outputUri = Android.Net.Uri.FromFile(file);
            }
            else
            {
                outputUri = Android.Support.V4.Content.FileProvider.GetUriForFile(Application.Context, Application.Context.PackageName + ".provider", file);
            }

            Intent intent = new Intent(Intent.ActionView);
            intent.SetDataAndType(outputUri, "application/pdf");
            // The viewer app is granted read access to the content URI; without this it cannot
            // open the file.
            intent.SetFlags(ActivityFlags.GrantReadUriPermission);
            return intent;
        }

        #endregion

        /// <summary>
        /// Remove as quebras de linha e os espaços da string base64 recebida
        /// </summary>
        /// <param name="Image"> string base64 </param>
        public string FixBase64ForImage(string Image)
        {
            // Only CRLF pairs and spaces are removed; a lone "\n" stays. For example, "ab c\r\nd"
            // becomes "abcd". A null argument fails on Image.Length.
            System.Text.StringBuilder sbText = new System.Text.StringBuilder(Image, Image.Length);
            sbText.Replace("\r\n", string.Empty); sbText.Replace(" ", string.Empty);
            return sbText.ToString();
        }

        public void CreateReport(string html)
        {
            try
            {
                StyleSheet styles = new StyleSheet();
                // The HTML is wrapped in html and body tags because HtmlWorker expects a complete
                // document. The body leading is set to 16.
                styles.LoadStyle("body", "leading", "16,0");
                // These styles apply to every HTML fragment parsed below. Spans are drawn red and
                // tables get a margin of 200.
                styles.LoadStyle("span", "color", "red");
                styles.LoadStyle("table", "margin", "200");

                // HtmlWorker turns the HTML into iText elements, which are added in order at the
                // document's current flow position. The document must already be open.
                var items = iTextSharp.text.html.simpleparser.HtmlWorker.ParseToList(new System.IO.StringReader("<html><head></head><body> " + html + "</body></html>"), styles);

                foreach (var item in items)
                {
                    document.Add(item);
                }

            }
            catch (Exception ex)
            {
                // Any failure surfaces as a plain Exception that carries only the original
                // message.
                throw new Exception(ex.Message);
            }
        }

        public string SepararStringBase64(string html)
        {
            // IndexOf finds the first "base64,", and 7 skips that marker. The result runs up to
            // the next double quote. For example, src="data:image/png;base64,QUJD" yields "QUJD".
            // Substring throws if no quote follows.
            var PosInit = html.IndexOf(@"base64,") + 7;

            var base64 = html.Substring(PosInit);
            var Finish = base64.IndexOf('"');

            var imgBase64 = base64.Substring(0, Finish);
            var PosFinish = html.IndexOf(@"src");

            return imgBase64;
        }

        public string GravaImagemTemporaria(string Html, string NomeImg)
        {
            string caminho = "";

            string imgBase64 = SepararStringBase64(Html);

            // The image is decoded once for iText so that its natural width and height can be
            // read, and again as raw bytes to write to disk.
            Image imagem = Image.GetInstance(Convert.FromBase64String(imgBase64));
            byte[] imageBytes = Convert.FromBase64String(imgBase64);

            try
            {
                // The file goes into the photo directory as "is_" plus the given name.
                caminho = String.Format("{0}/is_{1}", DroidUtils.CaminhoDiretorioDeFotos(), NomeImg);
                DroidUtils.SalvarParaDisco(imageBytes, caminho);
            }
            catch (Exception ex)
            {
                throw new Exception(ex.Message);
            }

            //elimina html conforme ajustes para a biblioteca de PDF
            int finalIndex = Html.IndexOf(@"src=""data:image");
            if (finalIndex != -1)
            {
                // The text from src="data:image is split on quotes; element 1 is the whole data
                // URI. Every occurrence of it is then replaced by the saved file path.
                string[] arrSubStr2 = Html.Substring(finalIndex).Split('"');
                Html = Html.Replace(arrSubStr2[1], caminho);

                // This is the position just past the last occurrence of the image name plus one
                // character, which skips the closing quote of src, so the size attributes land
                // inside the tag.
                int PosBarra = Html.LastIndexOf(NomeImg) + (NomeImg.Length + 1);
                // The page is A4, 595 points wide, so the limit is 515. A 1030-wide image gives
                // 0.5 and is drawn at 515 wide with its height halved. Images at or below 515 keep
                // their natural size.
                float TamanhoRelativo = (pageSize.Width - 80) / imagem.PlainWidth;
                float ImagemDeterminante = imagem.PlainWidth;
                float ImagemHeight = imagem.PlainHeight;

                if (TamanhoRelativo < 1)
                {
                    ImagemDeterminante = TamanhoRelativo * ImagemDeterminante;
                    ImagemHeight = TamanhoRelativo * ImagemHeight;
                }

                // Convert.ToInt32 rounds the float sizes to the nearest integer before they are
                // written as attributes.
                Html = Html.Insert(PosBarra, String.Format(" width=\"{0}\" height=\"{1}\"  ", Convert.ToInt32(ImagemDeterminante).ToString(), Convert.ToInt32(ImagemHeight).ToString()));

                //ajustei este trecho de código pra colocar a img dentro de uma tabela invisível
                int PosInitImg = Html.IndexOf(@"<img src=""" + caminho);
                string QuebradPosInitImg = Html.Substring(PosInitImg);
                int PosCloseImg = QuebradPosInitImg.IndexOf(">") + 1;
                string CloseImg = QuebradPosInitImg.Substring(0, PosCloseImg);
                string NovoHtml = "";
                NovoHtml = " <table> <tr> <td> " + CloseImg + " </td> </tr> </table>";
                Html = Html.Replace(CloseImg, NovoHtml);

                //Elimina todas as aspas que estão aparecendo pra ajustes melhores da parte da img gerada do PDF
                Html = Html.Replace("&quot;", "");
            }

            return Html;
        }

        public string GravaImagensTEmporariamenteEPreparaHTML(DocumentoDeRelacionamento DocumentoDeRelacionamento, ConsultaQuestionarioGeral consultaQuestionarioGeral, CampoDemonstrativo campoDemonstrativo)
        {
            // Each macro is its TZ text wrapped in square brackets. string.Replace with a null
            // value removes the macro, so a missing name or date simply disappears.
            string Html = DocumentoDeRelacionamento.Texto;
            string macro_parceiro = "[" + Drarator.Commom.TZ.TXT_EDITOR_MACRO_NOMEDOPARCEIRO() + "]";
            string macro_filial = "[" + Drarator.Commom.TZ.TXT_EDITOR_MACRO_FILIALDOCONTEXTO() + "]";
            string macro_produto = "[" + Drarator.Commom.TZ.TXT_EDITOR_MACRO_DESCRICAODOPRODUTO() + "]";
            string macro_dtvenda = "[" + Drarator.Commom.TZ.TXT_EDITOR_MACRO_DATADAVENDA() + "]";

            // When both sources are given, the questionnaire replacements run first. The
            // campoDemonstrativo replacements then find no partner, branch or date macros left.
            // Only the questionnaire fills the product macro.
            if (consultaQuestionarioGeral != null)
            {
                Html = Html.Replace(macro_parceiro, consultaQuestionarioGeral.NomeParceiro);
                Html = Html.Replace(macro_filial, CRM.DAO.Contexto.Instance.FilialDescricao);
                Html = Html.Replace(macro_produto, consultaQuestionarioGeral.ProdutoDescricao);

                if (consultaQuestionarioGeral.TipoQuestionario == CRM.Entidades.enums.QuestionarioGeralTipoQuestionario.NotaFiscal)
                {
                    // Invoice questionnaires use the invoice date, and others use the registration
                    // date, both as dd/MM/yyyy.
                    Html = Html.Replace(macro_dtvenda, consultaQuestionarioGeral.DataLocalNotaFiscal?.ToString("dd/MM/yyyy"));
                }
                else
                {
                    Html = Html.Replace(macro_dtvenda, consultaQuestionarioGeral.DataHoraCadastro?.ToString("dd/MM/yyyy"));
                }
            }
            if (campoDemonstrativo != null)
            {
                Html = Html.Replace(macro_parceiro, campoDemonstrativo.ParceiroEntidade?.Descricao);
                Html = Html.Replace(macro_filial, CRM.DAO.Contexto.Instance.FilialDescricao);
                // This date uses the default ToString, so its format follows the current culture.
                Html = Html.Replace(macro_dtvenda, campoDemonstrativo.DataHoraCadastro.ToString());
            }

            bool ContinueReading = false;

            // HTML without an embedded data image is returned with only its macros filled.
            if (Html.IndexOf(@"src=""data:image") == -1)
                return Html;

            // Each pass handles the first remaining data-image src. GravaImagemTemporaria replaces
            // it with a file path, so the next search finds the following image. When none are
            // left, ContinueReading ends the loop. The file name joins the match offset with the
            // current date-time text stripped of '/', ' ' and ':'; for example, offset 120 gives
            // img_120<stamp>.jpg.
            while (true)
            {
                if (Html.IndexOf(@"src=""data:image") == -1)
                    ContinueReading = true;
                else
                    Html = GravaImagemTemporaria(Html, String.Format("img_{0}{1}.jpg", Html.IndexOf(@"src=""data:image").ToString(), CRM.DAO.Contexto.Instance.DataHoraAtual_Texto.Replace("/", "").Replace(" ", "").Replace(":", "")));

                if (ContinueReading)
                    break;
            }

            return Html;
        }

        private void ExibirPedf(string html)
        {
        }

        private void Header_AdicionaPrimeiraCaixa()
        {
            List<ConfiguracaoLogo> data = ConfiguracaoRepository.Instance.GetLogo("PARAM_LOGOMARCA_RELATORIO", MobileContext.Instance.getIdGrupoEmpresarial());
            // The logo is drawn only when exactly one configuration entry is returned. It is
            // squeezed into a 123×68 box at (17, 40) with 1 unit of padding.
            if (data != null && data.Count == 1)
            {
                AdicionaImagemXY(data[0].logo, new PDFLocation(17f, 40f, PDFUnit.Pixels), new PDFSize(123f, 68f, PDFUnit.Pixels), PADDING_1, PDFImageSizing.Squeeze);
            }
        }

        public bool AdicionaImagemXY(byte[] imagem, PDFLocation location, PDFSize size, PDFPadding padding, PDFImageSizing sizing = PDFImageSizing.StretchImage)
        {
            // Null or empty bytes draw nothing. The method returns true on every path that
            // completes.
            if (imagem == null || imagem.Length == 0)
                return true;

            padding = padding ?? new PDFPadding(0, PDFUnit.Pixels);

            // Padding moves the image's origin inward and shrinks the available box on each side.
            PDFLocation posicaoImagem = new PDFLocation(location.X + padding.Left, location.Y + padding.Top, PDFUnit.Points);
            PDFSize tamanhoImagem = new PDFSize(size.Width - (padding.Left + padding.Right), size.Height - (padding.Top + padding.Bottom), PDFUnit.Points);

            Image image = Image.GetInstance(imagem);
            image.BackgroundColor = iTextSharp.text.Color.WHITE;
            switch (sizing)
            {
                case PDFImageSizing.StretchImage:
                    // 1º reduz a imagem para o tamanho pré-determinado e caso não caiba na página, desenha na posição mais próxima possível sem ocupar espaço das margens
                    image.ScaleAbsolute(Math.Min(image.Width, tamanhoImagem.Width), Math.Min(image.Height, tamanhoImagem.Height));
                    if (image.Width < tamanhoImagem.Width)
                    {
                        posicaoImagem.X += (tamanhoImagem.Width - image.Width) / 2f;
                    }
                    image.SetAbsolutePosition(PosicaoRealX(posicaoImagem.X), PosicaoRealY(posicaoImagem.Y + image.ScaledHeight));
                    break;
                case PDFImageSizing.Squeeze:
                    // 1º reduz, a proporção de tamanho máximo na largura e altura entre imagem e tamanho pré-determinado
                    float proporcaoWidth = tamanhoImagem.Width / image.Width;
                    float proporcaoHeight = tamanhoImagem.Height / image.Height;
                    float proporcao;

                    // When either side is bigger than the box, the smaller ratio is used so the
                    // whole image fits. When both sides are smaller, the smaller ratio is used
                    // too, and the image is enlarged until it fits the box.
                    if (image.Width > tamanhoImagem.Width || image.Height > tamanhoImagem.Height)
                    {
                        //se imagem retangular, estica até a proporção da dimensão maior
                        proporcao = Math.Min(proporcaoWidth, proporcaoHeight);
                    }
                    else
                    {
                        //se vertical, estica até a menor
                        proporcao = Math.Min(proporcaoWidth, proporcaoHeight);
                    }

                    // The ratio is floored to whole percent. For example, a 400×200 image in a
                    // 100×100 box gives ratios 0.25 and 0.5; 25% is used, giving 100×50. It is
                    // centred with a 0 horizontal shift and a 25 vertical shift, and Y becomes top
                    // + 25 + 50, its bottom edge in top-down terms.
                    proporcao = (float)Math.Floor(proporcao * 100);
                    image.ScalePercent(proporcao);

                    // 2º centraliza se falta espaço em width ou height
                    float faltaWidth = (tamanhoImagem.Width / 2f) - (image.ScaledWidth / 2f);
                    posicaoImagem.X += faltaWidth;

                    float faltaHeight = (tamanhoImagem.Height / 2f) - (image.ScaledHeight / 2f);
                    posicaoImagem.Y += faltaHeight + image.ScaledHeight;

                    image.SetAbsolutePosition(PosicaoRealX(posicaoImagem.X), PosicaoRealY(posicaoImagem.Y));
                    break;
            }

            this.contentByte.AddImage(image);
            return true;
        }

        private float PosicaoRealY(float Y)
        {
            // Flips a top-down Y into iText's bottom-up space: usable height plus the top margin
            // (passed through DCUtils.pt2px), minus Y.
            return this.PageHeight + DCUtils.pt2px(margins.Top) - Y;
        }

        private float PosicaoRealX(float X)
        {
            return margins.Left + X;
        }

        public void AdicionaTextoXY(string texto, PDFLocation location, PDFFont fonte, PDFSize size, PDFTextAlignment alinhamento = PDFTextAlignment.TopLeft, iTextSharp.text.Color foreColor = null, PDFPadding padding = null, bool multiline = false, PDFTextAngle angle = PDFTextAngle.Horizontal, bool simulate = false)
        {
            // Null or empty text draws nothing.
            if (String.IsNullOrEmpty(texto))
                return;

            padding = padding ?? new PDFPadding(0, PDFUnit.Pixels);

            int alignment;
            float x, y;
            float rotation = (int)angle;
            PDFSize tamanhoArea = new PDFSize(size.Width, size.Height, PDFUnit.Points);
            PDFPadding paddingUsar = new PDFPadding(padding.Top, padding.Left, padding.Bottom, padding.Right, PDFUnit.Points);

            if (angle == PDFTextAngle.Vertical)
            {
                alignment = Element.ALIGN_CENTER;
                x = location.X + (size.Width / 2f) + padding.Left + 3;
                // Vertical text is centred in the box, nudged right by 3 and shifted down by 5
                // beyond the bottom padding.
                y = location.Y + (size.Height / 2f) + (fonte.Size / 2f) - padding.Bottom - 5;
            }
            else
            {
                switch (alinhamento)
                {
                    case PDFTextAlignment.TopLeft:
                        alignment = Element.ALIGN_LEFT;
                        x = location.X + padding.Left;
                        // ShowTextAligned places the baseline, so top alignments add the font
                        // size. For example, location Y 100, size 8 and padding 2 give a baseline
                        // at 110 top-down.
                        y = location.Y + fonte.Size + padding.Top;
                        break;
                    case PDFTextAlignment.TopCenter:
                        alignment = Element.ALIGN_CENTER;
                        x = location.X + (size.Width / 2f);
                        y = location.Y + fonte.Size + padding.Top;
                        break;
                    case PDFTextAlignment.TopRight:
                        alignment = Element.ALIGN_RIGHT;
                        x = location.X + size.Width - padding.Right;
                        y = location.Y + fonte.Size + padding.Top;
                        break;
                    case PDFTextAlignment.MiddleLeft:
                        alignment = Element.ALIGN_LEFT;
                        x = location.X + padding.Left;
                        y = location.Y + (size.Height / 2f) + (fonte.Size / 2f);
                        break;
                    case PDFTextAlignment.MiddleCenter:
                        alignment = Element.ALIGN_CENTER;
                        x = location.X + (size.Width / 2f);
                        y = location.Y + (size.Height / 2f) + (fonte.Size / 2f);
                        break;
                    case PDFTextAlignment.MiddleRight:
                        alignment = Element.ALIGN_RIGHT;
                        x = location.X + size.Width - padding.Right;
                        y = location.Y + (size.Height / 2f) + (fonte.Size / 2f);
                        break;
                    case PDFTextAlignment.BottomLeft:
                        alignment = Element.ALIGN_LEFT;
                        x = location.X + padding.Left;
                        y = location.Y + size.Height - padding.Bottom;
                        break;
                    case PDFTextAlignment.BottomCenter:
                        alignment = Element.ALIGN_CENTER;
                        x = location.X + (size.Width / 2f);
                        y = location.Y + size.Height - padding.Bottom;
                        break;
                    case PDFTextAlignment.BottomRight:
                        alignment = Element.ALIGN_RIGHT;
                        x = location.X + size.Width - padding.Right;
                        y = location.Y + size.Height - padding.Bottom;
                        break;
                    default:
                        alignment = Element.ALIGN_LEFT;
                        x = location.X + padding.Left;
                        y = location.Y + fonte.Size + padding.Top;
                        break;
                }
            }
            // The fill colour is set for both paths and defaults to black.
            this.contentByte.SetColorFill(foreColor ?? iTextSharp.text.Color.BLACK);


            if (multiline == false)
            {
                if (simulate == false)
                {
                    this.contentByte.BeginText();
                    this.contentByte.SetFontAndSize(fonte.ToBaseFont(), fonte.Size);
                    this.contentByte.ShowTextAligned(alignment, texto, PosicaoRealX(x), PosicaoRealY(y), rotation);
                    this.contentByte.EndText();
                }
                // In simulate mode the single-line path draws nothing and only computes positions.
                return;
            }

            Phrase phrase = new Phrase(texto, fonte.ToFont());

            float fixedLeading = fonte.Size + 1.25f;
            int runDirection = Element.ALIGN_TOP;

            // This removes the font-size offset again, so for top alignments y becomes the top
            // edge plus padding, where the column starts.
            y -= fonte.Size;
            float width = tamanhoArea.Width - (paddingUsar.Left + paddingUsar.Right);
            float height = tamanhoArea.Height - (paddingUsar.Top + paddingUsar.Bottom);
            float x1 = PosicaoRealX(x);
            float y1 = PosicaoRealY(y);
            float x2 = PosicaoRealX(x + width);
            float y2 = PosicaoRealY(y + height);
            int status = 0;

            var textColumn = new ColumnText(contentByte);
            textColumn.AddText(phrase);
            textColumn.SetSimpleColumn(x1, y1, x2, y2, fixedLeading, runDirection);
            // Go(true) lays out the text without drawing. While text remains, the column's bottom
            // edge moves down by (size + leading) × 1.75; for size 8 that is (8 + 9.25) × 1.75 ≈
            // 30.19. SetText reloads the phrase, because each trial consumes it.
            status = textColumn.Go(true);
            while (ColumnText.HasMoreText(status))
            {
                y2 = y2 - (fonte.Size + fixedLeading) * 1.75f;
                textColumn.SetText(phrase);
                textColumn.SetSimpleColumn(x1, y1, x2, y2);
                status = textColumn.Go(true);
            }

            // The final height and bottom edge come from the column that fitted, and the real
            // column is drawn with those bounds.
            height = (y1 - y2);
            y2 = PosicaoRealY(y + height);

            if (simulate == false)
            {
                var textColumnReal = new ColumnText(contentByte);
                textColumnReal.AddText(phrase);
                textColumnReal.SetSimpleColumn(x1, y1, x2, y2, fixedLeading, runDirection);
                status = textColumnReal.Go();
            }
        }


        public void AdicionaTexto(string texto, PDFFont fonte, PDFLocation location = null, PDFSize size = null, iTextSharp.text.Color foreColor = null, bool MultiLine = false, PDFTextAlignment Alinhamento = PDFTextAlignment.MiddleLeft)
        {
            // The default location is the page centre horizontally and the current PosicaoY, and
            // the default box is the full page width by the font size. Padding is always null
            // here. PosicaoY is not advanced, so the caller must move it between lines.
            location = location ?? new PDFLocation(this.PageWidth / 2f, this.ultimaPosicaoY, PDFUnit.Points);
            size = size ?? new PDFSize(this.PageWidth, fonte.Size, PDFUnit.Points);

            this.AdicionaTextoXY(texto, location, fonte, size, Alinhamento, foreColor, null, MultiLine);
        }
    }
}
