/*
 * Draws a PDF report with iTextSharp by placing text, boxes, lines, rectangles and images at
 * coordinates measured in points down from the top margin and right from the left margin. The
 * writer is used in a fixed order: the constructor builds the output path, IniciaPDF or
 * IniciaPDFSemCabecalho opens the file and document, the drawing methods add content, and
 * TerminaPDF closes everything and returns the path. A shared vertical pointer (ultimaPosicaoY)
 * records where the last item ended, so relative calls continue below it. Each drawing call first
 * asks VerificaNovaPagina whether its bottom edge passes the bottom margin; if it does, a new page
 * is started, the pointer resets and the caller redraws at the new pointer.
 */
using System;
using System.Collections.Generic;
using iTextSharp.text;
using iTextSharp.text.pdf;
using Xamarin.Essentials;
using com.pelnedex.crm.arquitetura.cm.geral;
using DCUtils = global::com.pelnedex.crm.arquitetura.cm.geral.DCUtils;
using com.pelnedex.crm.arquitetura.repository.configuracao;
using com.pelnedex.crm.domain.configuracao;
using CRM.Entidades;
using System.IO;
using Android.Graphics;
using System.Linq;
using CRM.Regras.regras;
using CRM.DAO;
using Drarator.Commom;

namespace com.pelnedex.crm.utils
{
    /// <summary>
    /// Holds one document for its lifetime; the stream, writer and content byte are created once in
    /// an Inicia method and released in TerminaPDF, so an instance is not reused for a second file.
    /// </summary>
    public class reportPDF
    {
        /// <summary>
        /// Default advance of 11 points equals the 9-point default font plus the 2 points that
        /// AdicionaTextoXY checks below a line.
        /// </summary>
        private const float AVANCO_PADRAO = 11f;
        /// <summary>
        /// _aberto becomes true once the document is opened; every drawing method that checks it
        /// returns false or null until then. _fechado is set only by TerminaPDF.
        /// </summary>
        private bool _aberto = false;
        private bool _fechado = false;
        /// <summary>
        /// Tracks whether a BT/ET text object is open on the content byte; text is drawn inside
        /// one, while paths, images and ColumnText need it closed first.
        /// </summary>
        private bool _textAberto = false;
        public string fileName { get; private set; }
        private string _filePath;
        private string tituloPDF;
        /// <summary>
        /// Returns the path only after the document was both opened and closed, so a caller cannot
        /// read a partly written file; otherwise it is an empty string.
        /// </summary>
        public string filePath {
            get
            {
                if (_aberto && _fechado)
                    return _filePath;
                else
                    return string.Empty;
            }
        }

        private FileStream fs;
        private Document document;
        private PdfWriter writer;
        private PdfContentByte cb;
        private BaseFont fonte;
        private BaseFont fonteBold;
        private Rectangle pageSize;
        private float marginLeft, marginRight, marginTop, marginBottom;
        /// <summary>
        /// Scale percentage from the first landscape image drawn by AdicionaXYImagem; once set it
        /// is kept and reused for later images and signatures.
        /// </summary>
        private float? scaleFixo;
        public int Pagina { get; private set; }
        /// <summary>
        /// ultimaPosicaoY is the running pointer in report units (0 at the top margin, growing
        /// downward); the previous value is kept by GuardaPosicaoY on each store.
        /// </summary>
        private float ultimaPosicaoY, ultimaPosicaoYAnterior;
        public float PosicaoY {
            get {
                return ultimaPosicaoY;
            }
        }
        public float PosicaoYAnterior {
            get {
                return ultimaPosicaoYAnterior;
            }
        }
        /// <summary>
        /// These values match iText's Element.ALIGN_LEFT, ALIGN_CENTER and ALIGN_RIGHT, so they can
        /// be passed straight to ShowTextAligned and ColumnText.
        /// </summary>
        public int alinhamentoEsquerda { get { return 0; } }
        public int alinhamentoCentro { get { return 1; } }
        public int alinhamentoDireita { get { return 2; } }
        /// <summary>
        /// Width between the margins; on A4 with default margins 595 - 25 - 25 = 545 points, the
        /// same value GetPageWidthUtil returns.
        /// </summary>
        public float LarguraUtildaPagina { get { return pageSize.Width - marginLeft - marginRight; } }
        public bool ExibirLogo { get; set; }
        public long? IDParceiroLogo { get; set; }
        /// <summary>
        /// Runs at the end of every page header, on the first page and on each NovaPagina, so
        /// callers can redraw column headings; the SemCabecalho page breaks do not run it.
        /// </summary>
        public Action eventoAoMudarPagina;

        /// <summary>
        /// Convenience constructor for an A4 page with 25-point side margins and 30-point top and
        /// bottom margins.
        /// </summary>
        public reportPDF(string fileName, float marginLeft = 25f, float marginRight = 25f, float marginTop = 30f, float marginBottom = 30f) : this(fileName, PageSize.A4, marginLeft, marginRight, marginTop, marginBottom) { }

        /// <summary>
        /// When false, VerificaNovaPagina returns false without breaking the page and without
        /// storing the new pointer, so relative advances stop moving ultimaPosicaoY.
        /// </summary>
        public bool VerificarNovaPagina { get; set; } = true;

        public reportPDF(string fileName, Rectangle pageSize, float marginLeft, float marginRight, float marginTop, float marginBottom)
        {
			// Reports go in a CRM_Arquivos folder under the app data directory, created on first
			// use; the file itself is only created by an Inicia method.
			Java.IO.File pathRelatorio = new Java.IO.File(System.IO.Path.Combine(FileSystem.AppDataDirectory, "CRM_Arquivos"));

			if (!pathRelatorio.Exists())
				pathRelatorio.Mkdirs();

			this.fileName = fileName;
			_filePath = System.IO.Path.Combine(pathRelatorio.AbsolutePath, fileName);
            this.pageSize = pageSize;
            this.marginLeft = marginLeft;
            this.marginRight = marginRight;
            this.marginTop = marginTop;
            this.marginBottom = marginBottom;
        }

        /// <summary>
        /// Opens the document, selects Courier fonts, sets the pointer state for page 1 and draws
        /// the full header. It must run before any drawing call, since those check _aberto and use
        /// cb.
        /// </summary>
        public void IniciaPDF(string titulo, string descricaoDoConteudo = "")
        {
            // FileMode.Create overwrites any earlier report with the same file name in that
            // folder.
            fs = new FileStream(_filePath, FileMode.Create);
            document = new Document(pageSize, marginLeft, marginRight, marginTop, marginBottom);
            writer = PdfWriter.GetInstance(document, fs);
            document.AddAuthor(MobileContext.Instance.getEmpresaNome());
            document.AddTitle(titulo);
            if (!string.IsNullOrEmpty(descricaoDoConteudo))
                document.AddSubject(descricaoDoConteudo);
            document.AddCreator("Pelnedex Software - Clover CRM");
            document.Open();
            // fonte and fonteBold are used only by AdicionaTextoXY; box methods build their own
            // fonts through FontFactory. CP1252 with NOT_EMBEDDED relies on the standard base-14
            // fonts.
            fonte = BaseFont.CreateFont(BaseFont.COURIER, BaseFont.CP1252, BaseFont.NOT_EMBEDDED);
            fonteBold = BaseFont.CreateFont(BaseFont.COURIER_BOLD, BaseFont.CP1252, BaseFont.NOT_EMBEDDED);
            cb = writer.DirectContent;
            Pagina = 1;
            _aberto = true;
            tituloPDF = titulo;
            GeraCabecalho();
        }

        /// <summary>
        /// Same setup as IniciaPDF but with Helvetica and no header; pages are meant to be advanced
        /// with the SemCabecalho methods, which skip GeraCabecalho and eventoAoMudarPagina.
        /// </summary>
        public void IniciaPDFSemCabecalho(string titulo)
        {
            fs = new FileStream(_filePath, FileMode.Create);
            document = new Document(pageSize, marginLeft, marginRight, marginTop, marginBottom);
            writer = PdfWriter.GetInstance(document, fs);
            document.AddAuthor(MobileContext.Instance.getEmpresaNome());
            document.AddTitle(titulo);
            document.AddCreator("Pelnedex Software - Clover CRM");
            document.Open();
            fonte = BaseFont.CreateFont(BaseFont.HELVETICA, BaseFont.CP1252, BaseFont.NOT_EMBEDDED);
            fonteBold = BaseFont.CreateFont(BaseFont.HELVETICA_BOLD, BaseFont.CP1252, BaseFont.NOT_EMBEDDED);
            cb = writer.DirectContent;
            Pagina = 1;
            _aberto = true;
            tituloPDF = titulo;
        }

        /// <summary>
        /// Draws the page header at the current pointer: optional partner logo on the right,
        /// company logo on the left, then company name, branch, issue date, two horizontal rules
        /// around the centred title. The text column's X starts at 180 and moves to follow a drawn
        /// company logo.
        /// </summary>
        private void GeraCabecalho()
        {
            float Y = ultimaPosicaoY;
            string localEmissao = MobileContext.Instance.getFilialDescricao();
            int tamanhoLogo = 0;
            var x = 180f;

            // IDParceiroLogo must have a value when ExibirLogo is true because .Value is read. An
            // empty byte array becomes null, and AdicionaImagemXY then draws nothing.
            if (ExibirLogo)
            {
                var ParceiroBO = new ParceiroBO(null, null);
                var logoParceiro = ParceiroBO.GetParceiroLogo(IDParceiroLogo.Value);

                if (logoParceiro != null)
                {
                    if (logoParceiro.Length == 0)
                        logoParceiro = null;
                }
                AdicionaImagemXY(logoParceiro,
                                 location: new PDFLocation(X: 580, Y: Y, unit: PDFUnit.Pixels),
                                 size: new PDFSize(Width: 140, Height: 80, unit: PDFUnit.Pixels),
                                 padding: new PDFPadding(All: 1, unit: PDFUnit.Pixels),
                                 tamanhoLogo: ref tamanhoLogo,
                                 sizing: PDFImageSizing.Squeeze);
            }

            // The company logo from EmpresaBO wins; the configured report logo is used only when
            // that is missing and exactly one entry is returned.
            var EmpresaBO = new EmpresaBO(null, null);
            var logoEmpresa = EmpresaBO.GetLogoEmpresa(Contexto.Instance.ContextoSessao.IDEmpresa);

            if (logoEmpresa is not null && logoEmpresa.LogoEmpresa is not null)
            {
                int tamanhoLogoEmpresa = 0;

                AdicionaImagemXY(logoEmpresa.LogoEmpresa,
                                 location: new PDFLocation(X: 0, Y: Y, unit: PDFUnit.Pixels),
                                 size: new PDFSize(Width: 140, Height: 80, unit: PDFUnit.Pixels),
                                 padding: new PDFPadding(All: 1, unit: PDFUnit.Pixels),
                                 tamanhoLogo: ref tamanhoLogoEmpresa,
                                 sizing: PDFImageSizing.Squeeze);
                // Centres a block of logo width plus 20 around the page's right-margin X. On A4
                // with defaults PageWidth() is 570, so a 100-point logo gives 285 - 60 = 225.
                // (tamanhoLogoEmpresa + 20) / 2 is integer division.
                x = PageWidth() / 2 - (tamanhoLogoEmpresa + 20) / 2; 
            }
            else
            {
                List<ConfiguracaoLogo> logoList = ConfiguracaoRepository.Instance.GetLogo("PARAM_LOGOMARCA_RELATORIO", MobileContext.Instance.getIdGrupoEmpresarial());
                if (logoList != null && logoList.Count == 1)
                {
                    int tamanhoLogoEmpresa = 0;

                    AdicionaImagemXY(
                        imagem: logoList[0].logo,
                        location: new PDFLocation(X: 0, Y: Y, unit: PDFUnit.Pixels),
                        size: new PDFSize(Width: 140, Height: 80, unit: PDFUnit.Pixels),
                        padding: new PDFPadding(All: 1, unit: PDFUnit.Pixels),
                        tamanhoLogo: ref tamanhoLogoEmpresa,
                        sizing: PDFImageSizing.Squeeze);
                    x = PageWidth() / 2 - (tamanhoLogoEmpresa + 20) / 2;
                }
            }
            int avancoLinha = 2;
            var nomeDaEmpresa = MobileContext.Instance.getEmpresaNome();

            // The name is cut to 51 characters and then wrapped at 25, so it takes at most three
            // header lines.
            if (nomeDaEmpresa.Length > 51)
                nomeDaEmpresa = nomeDaEmpresa.Substring(0, 51);

            // Y of -25 places the page number above the top margin: baseline at PosicaoRealY(-25 +
            // 10) = 842 - (-15) - 30 = 827 on A4.
            AdicionaTextoXY($"Página: {Pagina}", PageWidth() - 4, -25, bold: false, alinhamento: alinhamentoDireita, fontSize: 9);

            float posY = 20;

            // posY is tracked separately from the pointer. Each wrapped line moves it 10.7 points
            // plus 2, so a two-line name puts the branch at 20 + 21.4 + 2 = 43.4.
            int retornoLinhaEmpresa = AdicionaTextoMultilineXY(nomeDaEmpresa, x, posY, bold: true, alinhamento: alinhamentoEsquerda, fontSize: 9, MaximoCaracteresLinha: 25);
            posY = posY + ((retornoLinhaEmpresa * 10.7f) + avancoLinha);
            int retornoLinhaLocal = AdicionaTextoMultilineXY(localEmissao, x, posY, bold: true, alinhamento: alinhamentoEsquerda, fontSize: 9, MaximoCaracteresLinha: 25);
            posY = posY + ((retornoLinhaLocal * 10.7f) + avancoLinha);
            AdicionaTextoXY($"{TZ.TXT_EMISSAO()}:", x, posY, bold: true, alinhamento: alinhamentoEsquerda, fontSize: 9);
            AdicionaTextoXY($"{Contexto.Instance.DataHoraAtual.ToShortDateString()}", x + 50, posY, bold: false, alinhamento: alinhamentoEsquerda, fontSize: 8);
            // From here on the header uses the shared pointer, which the header texts have already
            // moved below their last line.
            AvancaPonteiro(5, false);
            AdicionaLinhaHorizontal();
            AdicionaTextoCentralizado(tituloPDF, bold: true, fontSize: 16);
            AvancaPonteiro(5, false);
            AdicionaLinhaHorizontal();
            // Invoked last so added content starts below the header's closing rule.
            eventoAoMudarPagina?.Invoke();
        }

        /// <summary>
        /// Closes any open text object before closing the document, writer and stream in that
        /// order; filePath becomes available only after this.
        /// </summary>
        public string TerminaPDF()
        {
            EndText();
            document.Close();
            writer.Close();
            fs.Close();
            _fechado = true;
            return _filePath;
        }

        /// <summary>
        /// With apenasSimula true it only reports whether advancing would cross the bottom margin
        /// and leaves the pointer and page as they are.
        /// </summary>
        public bool AvancaPonteiro(float avanco = AVANCO_PADRAO, bool apenasSimula = false)
        {
            return VerificaNovaPagina(ultimaPosicaoY + avanco, apenasSimula);
        }

        public void AvancaPonteiroSemCabecalho(float avanco = AVANCO_PADRAO)
        {
            VerificaNovaPaginaSemCabecalho(ultimaPosicaoY + avanco);
        }

        /// <summary>
        /// Moves the pointer to an absolute Y rather than by a relative amount, breaking the page
        /// when Y does not fit.
        /// </summary>
        public void AvancaPonteiroTo(float avancaTo)
        {
            VerificaNovaPagina(avancaTo);
        }

        /// <summary>
        /// Ends any open text object before NewPage, resets the pointer to the top, increments the
        /// page number and redraws the header, which moves the pointer below it again.
        /// </summary>
        public void NovaPagina()
        {
            EndText();
            document.NewPage();
            ultimaPosicaoY = 0;
            GuardaPosicaoY(0);
            Pagina++;
            GeraCabecalho();
        }

        /// <summary>
        /// Page break for reports opened with IniciaPDFSemCabecalho: the pointer returns to 0 and
        /// no header is drawn.
        /// </summary>
        public void NovaPaginaSemCabecalho()
        {
            EndText();
            document.NewPage();
            ultimaPosicaoY = 0;
            GuardaPosicaoY(0);
            Pagina++;
        }
        public bool NovaPagina(float Y, bool apenasSimula = false)
        {
            return VerificaNovaPagina(Y, apenasSimula);
        }

        /// <summary>
        /// Shifts the current pointer into PosicaoYAnterior before storing the new one, so callers
        /// can read where the item before the last one ended.
        /// </summary>
        private void GuardaPosicaoY(float Y)
        {
            ultimaPosicaoYAnterior = ultimaPosicaoY;
            ultimaPosicaoY = Y;
        }

        /// <summary>
        /// Returns true when a new page was started; callers then replace their Y with
        /// ultimaPosicaoY, the top of the new page below its header. On A4 with defaults a page
        /// break happens when Y &gt; 842 - 30 - 30 = 782.
        /// </summary>
        public bool VerificaNovaPagina(float Y, bool apenasSimula = false)
        {
            if (!VerificarNovaPagina)
                return false;
            if (apenasSimula)
            {
                return PosicaoRealY(Y) < marginBottom;
            }
            if (PosicaoRealY(Y) < marginBottom)
            {
                NovaPagina();
                return true;
            }
            GuardaPosicaoY(Y);
            return false;
        }

        private bool VerificaNovaPaginaSemCabecalho(float Y)
        {

            if (PosicaoRealY(Y) < marginBottom)
            {
                NovaPaginaSemCabecalho();
                return true;
            }
            GuardaPosicaoY(Y);
            return false;
        }

        /// <summary>
        /// Converts report Y (down from the top margin) into PDF Y (up from the page bottom): Y =
        /// 100 gives 842 - 100 - 30 = 712 on A4. With guardaPosicao it also stores Y as the new
        /// pointer.
        /// </summary>
        private float PosicaoRealY(float Y, bool guardaPosicao = false)
        {
            float posicao = pageSize.Height - Y - marginTop;
            if (guardaPosicao)
                GuardaPosicaoY(Y);
            return posicao;
        }

        /// <summary>
        /// Adds the left margin and clamps to the right-margin X: X = 600 gives 625, clamped to 570
        /// on A4 with defaults.
        /// </summary>
        private float PosicaoRealX(float X)
        {
            float posicao = X + marginLeft;
            return posicao < PageWidth() ? posicao : PageWidth();
        }

        /// <summary>
        /// This is the X of the right margin, not the usable width; GetPageWidthUtil gives the
        /// width between margins.
        /// </summary>
        private float PageWidth()
        {
            return pageSize.Width - marginRight;
        }

        public float GetPageWidthUtil()
        {
            return pageSize.Width - marginRight - marginLeft;
        }

        /// <summary>
        /// Both guards make BeginText and EndText idempotent, so any method can call them without
        /// tracking the state itself.
        /// </summary>
        private void BeginText()
        {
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

        /// <summary>
        /// Draws Courier text wrapped inside a box of largura by altura at (X, Y) with 10-point
        /// leading, and leaves the pointer at the box's bottom edge, Y + altura.
        /// </summary>
        public bool AdicionaCaixaDeTextoXY(string texto, float X, float Y, float largura, float altura, bool bold = false, int alinhamento = 0, int fontSize = 9, byte[] imagem = null)
        {
            if (!_aberto)
                return false;

            // The image is only measured: when it is taller than wide, the box is moved 20 points
            // down.
            if (imagem != null)
            {
                var imagemFormat = iTextSharp.text.Image.GetInstance(imagem);
                if (imagemFormat.Width < imagemFormat.Height)
                    Y = Y + 20;
            }
            // If the box does not fit, it is drawn at the top of the new page instead of at the
            // requested Y.
            if (VerificaNovaPagina(Y + altura))
                Y = ultimaPosicaoY;
            EndText();

            Phrase frase = new Phrase(texto, FontFactory.GetFont(bold ? BaseFont.COURIER_BOLD : BaseFont.COURIER, BaseFont.CP1252, true, fontSize));
            ColumnText colunaTexto = new ColumnText(cb);
            // The last corner stores Y + altura as the pointer through PosicaoRealY's
            // guardaPosicao flag.
            colunaTexto.SetSimpleColumn(PosicaoRealX(X), PosicaoRealY(Y), PosicaoRealX(X + largura), PosicaoRealY(Y + altura, true), 10.0f, alinhamento);
            colunaTexto.SetText(frase);
            colunaTexto.Go();
            return true;
        }

        /// <summary>
        /// Box text with chosen fonts where &lt;b&gt;...&lt;/b&gt; segments use fonteNameNegrito.
        /// Justification is always ORed into the alignment.
        /// </summary>
        public bool AdicionaCaixaDeTextoXYFonteEditavel(string texto, float X, float Y, float largura, float altura, string fonteName = BaseFont.COURIER, string fonteNameNegrito = BaseFont.COURIER_BOLD, float fonteSize = 9, int alinhamento = 0)
        {
            if (!_aberto)
                return false;
            if (VerificaNovaPagina(Y + altura))
                Y = ultimaPosicaoY;
            EndText();

            Phrase frase = new Phrase(texto, FontFactory.GetFont(fonteName, fonteSize));
            ColumnText colunaTexto = new ColumnText(cb);
            colunaTexto.SetSimpleColumn(PosicaoRealX(X), PosicaoRealY(Y), PosicaoRealX(X + largura), PosicaoRealY(Y + altura, true), 10.0f, alinhamento | Element.ALIGN_JUSTIFIED);

            var index = 0;
            // For "a <b>b</b> c" the loop adds "a " in the normal font and "b" in bold, keeps "
            // c", finds no more tags and adds " c" after the loop. Without a closing tag the rest
            // of the text is bold.
            var indexof_tagNegrito = texto.IndexOf("<b>"); //sinalizador de Negrito na frase

            if (indexof_tagNegrito != -1)
            {
                //Enquanto na frase tem tag Negrito, queremos transforma-la em som negrito
                while (indexof_tagNegrito != -1)
                {
                    var indexof_tagNegrito_fim = texto.IndexOf("</b>");
                    if (indexof_tagNegrito_fim < 0) // calcula a posição da primeira ocorrencia da negrito do termino do negrito na frase
                        indexof_tagNegrito_fim = texto.Length;

                    //extraimos o texto de dentro e fora da tag negrito
                    var textoPraFora = texto.Substring(index, indexof_tagNegrito - 0);
                    var textoPraDentro = texto.Substring(indexof_tagNegrito + 3, indexof_tagNegrito_fim - indexof_tagNegrito - 3); //pulamos 3 chars que são do <b>

                    //concatenamos as frases montando respectivamente dentro e fora da tag de textoPraFora e textoPraDentret
                    colunaTexto.AddText(new Phrase(textoPraFora, FontFactory.GetFont(fonteName, fonteSize)));
                    colunaTexto.AddText(new Phrase(textoPraDentro, FontFactory.GetFont(fonteNameNegrito, fonteSize)));

                    // When no </b> was found the end index equals the length, so the remaining
                    // text becomes empty instead of skipping four more characters.
                    texto = texto.Substring(indexof_tagNegrito_fim == texto.Length ? indexof_tagNegrito_fim : indexof_tagNegrito_fim + 4); //pulando a tag </b> para o próximo processo
                    indexof_tagNegrito = texto.IndexOf("<b>");
                    //repetimos

                }
                //concatena o que restou da frase
                colunaTexto.AddText(new Phrase(texto, FontFactory.GetFont(fonteName, fonteSize)));
            }
            else
                colunaTexto.SetText(frase);
            colunaTexto.Go();
            return true;
        }
        /// <summary>
        /// Same as AdicionaCaixaDeTextoXY but with Helvetica fonts, including the 20-point shift
        /// for portrait images.
        /// </summary>
        public bool AdicionaCaixaDeTextoXYHelvetica(string texto, float X, float Y, float largura, float altura, bool bold = false, int alinhamento = 0, int fontSize = 9, byte[] imagem = null)
        {
            if (!_aberto)
                return false;

            if (imagem != null)
            {
                var imagemFormat = iTextSharp.text.Image.GetInstance(imagem);
                if (imagemFormat.Width < imagemFormat.Height)
                    Y = Y + 20;
            }
            if (VerificaNovaPagina(Y + altura))
                Y = ultimaPosicaoY;
            EndText();

            Phrase frase = new Phrase(texto, FontFactory.GetFont(bold ? BaseFont.HELVETICA_BOLD : BaseFont.HELVETICA, BaseFont.CP1252, true, fontSize));
            ColumnText colunaTexto = new ColumnText(cb);
            colunaTexto.SetSimpleColumn(PosicaoRealX(X), PosicaoRealY(Y), PosicaoRealX(X + largura), PosicaoRealY(Y + altura, true), 10.0f, alinhamento);
            colunaTexto.SetText(frase);
            colunaTexto.Go();
            return true;
        }

        /// <summary>
        /// Helvetica box without bold or image options; page check and pointer update work as in
        /// the other box methods.
        /// </summary>
        public bool AdicionaCaixaDeTexto(string texto, float X, float Y, float largura, float altura, int alinhamento = 0, int fontSize = 9)
        {
            if (!_aberto)
                return false;
            if (VerificaNovaPagina(Y + altura))
                Y = ultimaPosicaoY;
            EndText();

            Phrase frase = new Phrase(texto, FontFactory.GetFont(BaseFont.HELVETICA, BaseFont.CP1252, true, fontSize));
            ColumnText colunaTexto = new ColumnText(cb);
            colunaTexto.SetSimpleColumn(PosicaoRealX(X), PosicaoRealY(Y), PosicaoRealX(X + largura), PosicaoRealY(Y + altura, true), 10.0f, alinhamento);
            colunaTexto.SetText(frase);
            colunaTexto.Go();
            return true;
        }

        /// <summary>
        /// Draws bold, underlined blue Helvetica text as an Anchor whose Reference is the URL, so
        /// the text becomes a link in the PDF. Centre alignment is always ORed in.
        /// </summary>
        public bool AdicionaCaixaDeTextoHyperlink(string texto, string linkUrl, float X, float Y, float largura, float altura, int alinhamento = Element.ALIGN_CENTER, int fontSize = 9)
        {
            if (!_aberto)
                return false;
            if (VerificaNovaPagina(Y + altura))
                Y = ultimaPosicaoY;
            EndText();

            Paragraph p = new Paragraph();
            var f = new Anchor(texto, FontFactory.GetFont(BaseFont.HELVETICA, fontSize, Font.BOLD | Font.UNDERLINE, iTextSharp.text.Color.BLUE));
            f.Reference = linkUrl;
            p.Add(f);
            ColumnText colunaTexto = new ColumnText(cb);
            colunaTexto.SetSimpleColumn(PosicaoRealX(X), PosicaoRealY(Y), PosicaoRealX(X + largura), PosicaoRealY(Y + altura, true), 10.0f, alinhamento | Element.ALIGN_CENTER);
            colunaTexto.SetText(p);
            colunaTexto.Go();
            return true;
        }

        /// <summary>
        /// Draws one line of text at (X, Y) with iText's aligned text; X is the anchor point for
        /// the chosen alignment, so right alignment ends the text at X.
        /// </summary>
        public bool AdicionaTextoXY(string texto, float X, float Y, bool bold = false, int alinhamento = 0, int fontSize = 9)
        {
            if (!_aberto)
                return false;
            // Reserves the font size plus 2 points below Y; with font 9 at Y = 100 the check is at
            // 111.
            if (VerificaNovaPagina(Y + fontSize + 2))
                Y = ultimaPosicaoY;
            BeginText();
            cb.SetColorStroke(iTextSharp.text.Color.BLACK);
            cb.SetColorFill(iTextSharp.text.Color.BLACK);
            cb.SetFontAndSize(bold ? fonteBold : fonte, fontSize);
            // The baseline is at Y + fontSize + 1 and that value becomes the pointer, so font 9 at
            // Y = 100 leaves ultimaPosicaoY at 110 and PosicaoYAnterior at 111.
            cb.ShowTextAligned(alinhamento, texto, PosicaoRealX(X), PosicaoRealY(Y + fontSize + 1, true), 0);
            return true;
        }

        /// <summary>
        /// Splits the text on Environment.NewLine, passes each line to DCUtils.StringEmChunks with
        /// MaximoCaracteresLinha, and draws each piece left-aligned in 10-point type below the
        /// previous one. It returns the number of pieces, or 0 for null or empty text without
        /// moving the pointer.
        /// </summary>
        public int AdicionaTextoMultilineXY(string texto, float X, float Y, bool bold = false, int alinhamento = 0, int fontSize = 9, int MaximoCaracteresLinha = 100)
        {
            if (string.IsNullOrEmpty(texto))
                return 0;

            var linhasTexto = texto.Split(Environment.NewLine);

            var chuncksTexto = Enumerable.Empty<string>();
            foreach (var linhaTexto in linhasTexto)
            {
                chuncksTexto = chuncksTexto.Concat(DCUtils.StringEmChunks(linhaTexto, MaximoCaracteresLinha));
            }

            // The pointer is set to the starting Y so the first piece goes there; each later piece
            // starts where AdicionaTextoXY left the pointer, 11 points lower for 10-point type.
            ultimaPosicaoY = Y;

            foreach (var linha in chuncksTexto)
            {
                Y = ultimaPosicaoY;
                AdicionaTextoXY(linha, X, Y, bold: bold, alinhamento: alinhamentoEsquerda, fontSize: 10);
                Y += fontSize + 1.5f;
            }

            return chuncksTexto.Count();
        }

        /// <summary>
        /// Draws at the current pointer, so successive calls need AvancaPonteiro between them to
        /// avoid overlapping.
        /// </summary>
        public bool AdicionaTexto(string texto, float X = 0f, bool bold = false, int alinhamento = 0, int fontSize = 9)
        {
            return AdicionaTextoXY(texto, X, ultimaPosicaoY, bold, alinhamento, fontSize);
        }

        /// <summary>
        /// Centres on PageWidth() / 2, which is 285 on A4 with default margins, before PosicaoRealX
        /// adds the left margin.
        /// </summary>
        public bool AdicionaTextoCentralizado(string texto, float Y, bool bold = false, int fontSize = 9)
        {
            return AdicionaTextoXY(texto, PageWidth() / 2, Y, bold, alinhamentoCentro, fontSize);
        }
        public bool AdicionaTextoCentralizado(string texto, bool bold = false, int fontSize = 9)
        {
            return AdicionaTextoCentralizado(texto, ultimaPosicaoY, bold, fontSize);
        }
        /// <summary>
        /// Draws a bold label and its value on one row. With right alignment the label ends at X +
        /// labelSize; the value always starts 5 points after that. The return value is the number
        /// of lines used, 1 for single-line text.
        /// </summary>
        public int AdicionaLabelTextoXY(string label, string texto, float labelSize, float X, float Y, int alinhamentoLabel = 2, int fontSize = 9, bool TextoMultiLine = false, int MaximoCaracteresLinha = 100)
        {
            AdicionaTextoXY(label, alinhamentoLabel == alinhamentoDireita ? X + labelSize : X, Y, true, alinhamentoLabel, fontSize);

            if (!TextoMultiLine)
            {
                AdicionaTextoXY(texto, X + labelSize + 5, Y, false, 0, fontSize);
                return 1;
            }
            else
                return AdicionaTextoMultilineXY(texto, X + labelSize + 5, Y, false, 0, fontSize: 9, MaximoCaracteresLinha: MaximoCaracteresLinha);
        }

        public int AdicionaLabelTexto(string label, string texto, float labelSize, int alinhamentoLabel = 2, int fontSize = 9, bool TextoMultiLine = false, int MaximoCaracteresLinha = 100)
        {
            return AdicionaLabelTextoXY(label, texto, labelSize, X: 0, Y: ultimaPosicaoY, alinhamentoLabel: alinhamentoLabel, fontSize: fontSize, TextoMultiLine: TextoMultiLine, MaximoCaracteresLinha: MaximoCaracteresLinha);
        }

        /// <summary>
        /// Draws bold text over a light grey band (13.7% black), or bare bold text at the current
        /// pointer when retangulo is false. Portrait images move the band 20 points down.
        /// </summary>
        public bool AdicionaTextoDestaqueXY(string texto, float X, float Y, int fontSize = 9, byte[] imagem = null, bool retangulo = true, int alinhamentoLabel = 0)
        {

            if (imagem != null)
            {
                var imagemFormat = iTextSharp.text.Image.GetInstance(imagem);
                if (imagemFormat.Width < imagemFormat.Height)
                    Y = Y + 20;
            }
            if (retangulo)
            {
                // The requested width is PageWidth(); AdicionaRetanguloXY trims it to the usable
                // width, 545 on A4 with defaults when X is 0.
                AdicionaRetanguloXY(X, Y, PageWidth(), fontSize + 4, null, new CMYKColor(0, 0, 0, .137f));
                // AdicionaRetanguloXY left the pointer at the band's bottom, so subtracting its
                // height returns Y to the band's top, possibly on a new page.
                Y = ultimaPosicaoY - (fontSize + 4);
            }
            return AdicionaTextoXY(texto, X + 4, retangulo ? Y : PosicaoY, true, alinhamentoLabel, fontSize);
        }

        /// <summary>
        /// Adds 5 points of space above and below the highlighted line.
        /// </summary>
        public bool AdicionaTextoDestaque(string texto, int fontSize = 9)
        {
            AvancaPonteiro(5, false);
            AdicionaTextoDestaqueXY(texto, 0, ultimaPosicaoY, fontSize);
            AvancaPonteiro(5, false);
            return true;
        }

        /// <summary>
        /// Draws an image at (X, Y), scaled by height and centred within scaleWidth, and returns
        /// its drawn width and height, or null when the document is not open.
        /// </summary>
        public Tuple<float, float> AdicionaXYImagem(byte[] imagem, float X, float Y, float scaleWidth, float scaleHeight, float? maiorLarguraImagem, bool rodape = false)
        {
            if (!_aberto)
                return null;
            EndText();
            var image = iTextSharp.text.Image.GetInstance(imagem);

            var tamanhoFixo = 0F;

            // Landscape images with a width limit are resized to that width first. The first one
            // fixes scaleFixo, scaleHeight / height * 100, which later landscape images and
            // signatures reuse.
            if (maiorLarguraImagem is not null && image.Width > image.Height)
            {
                //Primeiro é preciso forçar um redimencionamento de um determinado tamanho
                imagem = DroidUtils.ResizeWidthImage(imagem, (int)maiorLarguraImagem);
                image = iTextSharp.text.Image.GetInstance(imagem);
                if (!scaleFixo.HasValue)
                    scaleFixo = scaleHeight / image.Height * 100;
                tamanhoFixo = scaleFixo.Value;
                //com a imagem forçada, calcula-se o tamanho que ela deve ser após o reajuste
                image.ScalePercent(tamanhoFixo > 49 ? 49 : tamanhoFixo);

            }
            else
            {
                // Calcula a proporção relativa da altura, e realiza o redimencionamento pela influência da altura
                var proporcaoRelativaHeightScale = scaleHeight / image.Height * 100;
                // Portrait images, or any image without a width limit, scale by scaleHeight /
                // height capped at 30%: a 300-point-tall image with scaleHeight 60 is drawn at
                // 20%.
                image.ScalePercent(proporcaoRelativaHeightScale > 30 ? 30 : proporcaoRelativaHeightScale);
            }

            image.BackgroundColor = iTextSharp.text.Color.WHITE;
            if (VerificaNovaPagina(Y + image.ScaledHeight))
                Y = ultimaPosicaoY;
            // Footer images are stretched to the usable page width at their scaled height, with
            // the 20-point offset below Y.
            if (rodape)
            {
                image.SetAbsolutePosition(PosicaoRealX(X), PosicaoRealY(Y + image.ScaledHeight + 20, true));
                image.ScaleAbsolute(GetPageWidthUtil(), image.ScaledHeight);
            }
            else
            {
                // A narrower image is moved right by half the spare width: scaleWidth 200 and
                // drawn width 120 shift X by 40.
                if (image.ScaledWidth < scaleWidth)
                    X = X + ((scaleWidth - image.ScaledWidth) / 2);

                // Width-limited landscape images sit directly below Y; all others are placed 20
                // points lower.
                if (maiorLarguraImagem is not null && image.Width > image.Height)
                    image.SetAbsolutePosition(PosicaoRealX(X), PosicaoRealY(Y + image.ScaledHeight, true));
                else
                    image.SetAbsolutePosition(PosicaoRealX(X), PosicaoRealY(Y + image.ScaledHeight + 20, true));
            }

            cb.AddImage(image, true);
            return new Tuple<float, float>(image.ScaledWidth, image.ScaledHeight);
        }

        /// <summary>
        /// Draws a signature image centred on X = 100, or reserves empty space when there is no
        /// image, then advances 5 more points.
        /// </summary>
        public bool AdicionaAssinatura(byte[] imagem, float Y, float scale = 0)
        {
            if (!_aberto)
                return false;
            EndText();

            if (imagem != null && imagem.Length > 0)
            {
                // Drawing onto a white bitmap and saving as JPEG replaces transparent areas with
                // white before the image is resized to width 200.
                var original = BitmapFactory.DecodeByteArray(imagem, 0, imagem.Length);
                var clone = Bitmap.CreateBitmap(original.Width, original.Height, original.GetConfig());

                clone.EraseColor(Android.Graphics.Color.White);

                Canvas canvas = new Canvas(clone);

                canvas.DrawBitmap(original, 0, 0, null);
                original.Recycle();

                using (var memoryStream = new MemoryStream())
                {
                    clone.Compress(Bitmap.CompressFormat.Jpeg, 100, memoryStream);
                    imagem = memoryStream.ToArray();
                }

                var image = iTextSharp.text.Image.GetInstance(DroidUtils.ResizeWidthImage(imagem, 200));
                // Uses the cached scaleFixo when an earlier image set it, otherwise the caller's
                // scale (49% without one), capped at 49%.
                if (scale <= 0) scale = 49;
                image.ScalePercent((scaleFixo ?? scale) > 49 ? 49 : scaleFixo ?? scale);
                image.BackgroundColor = iTextSharp.text.Color.WHITE;
                if (VerificaNovaPagina(Y + image.ScaledHeight + 30))
                    Y = ultimaPosicaoY;
                // PosicaoRealX(100 - width / 2) centres the signature at 100 points from the left
                // margin; its bottom is 20 points below its scaled height under Y, which becomes
                // the pointer.
                image.SetAbsolutePosition(PosicaoRealX(100 - (image.ScaledWidth / 2)),
                    PosicaoRealY(Y + image.ScaledHeight + 20,
                    true));
                cb.AddImage(image, true);
                AvancaPonteiro(5, false);
            }
            else
            {
                // Without an image, nothing is reserved when 100 points still fit. If 100 does not
                // fit but 50 does, 30 points are added. Otherwise a 100-point advance starts a new
                // page, then 70 more points are added.
                if (AvancaPonteiro(100, true))
                {
                    if (!AvancaPonteiro(50, true))
                    {
                        AvancaPonteiro(30, false);
                    }
                    else
                    {
                        if (AvancaPonteiro(100, false))
                        {
                            AvancaPonteiro(70, false);
                        }
                    }
                }
            }
            AvancaPonteiro(5, false);
            return true;
        }
        /// <summary>
        /// Centres text in a box using the PDFFont's size as leading. It does not check _aberto,
        /// does not break pages and leaves the pointer unchanged.
        /// </summary>
        public void AdicionaTextoXY(string texto, float X, float Y, float width, float height, PDFFont fonte)
        {
            var columnText = new ColumnText(cb);
            columnText.AddText(new Phrase(texto, fonte.ToFont()));
            columnText.SetSimpleColumn(PosicaoRealX(X), PosicaoRealY(Y), PosicaoRealX(X + width), PosicaoRealY(Y + height), fonte.Size, Element.ALIGN_CENTER);
            columnText.Go(false);
        }
        /// <summary>
        /// Stretches the image to Largura by Altura; iText places its lower-left corner at the
        /// converted Y, so it extends upward from Y, and Y becomes the pointer.
        /// </summary>
        public bool AdicionaImagem(byte[] imagem, float X, float Y, float Largura, float Altura, int Aligment)
        {
            if (!_aberto)
                return false;
            EndText();
            var image = iTextSharp.text.Image.GetInstance(imagem);
            image.BackgroundColor = iTextSharp.text.Color.WHITE;
            image.Alignment = Aligment;
            image.SetAbsolutePosition(PosicaoRealX(X), PosicaoRealY(Y, true));
            image.ScaleAbsolute(Largura, Altura);
            cb.AddImage(image, true);
            return true;
        }

        public bool AdicionaLogo(byte[] imagem, ref int tamanhoLogo)
        {
            return AdicionaLogo(imagem, ref tamanhoLogo, 0);
        }

        /// <summary>
        /// Partner logos use the fixed left offset 405; company logos start at 0.
        /// </summary>
        public bool AdicionaParceiroLogo(byte[] imagem, ref int tamanhoLogo)
        {
            return AdicionaLogo(imagem, ref tamanhoLogo, 405);
        }

        /// <summary>
        /// Draws a logo near the top of the page. Its target size starts at 140 and is multiplied
        /// by a factor derived from how far the image's average side is from 263. The computed
        /// width goes back through tamanhoLogo.
        /// </summary>
        private bool AdicionaLogo(byte[] imagem, ref int tamanhoLogo, int posicaoX = 0)
        {
            if (imagem == null)
                return false;
            if (!_aberto)
                return false;
            EndText();

            int tamanhoPaisagem = 140;
            int rebaixaYPaisagem = 10;

            var image = iTextSharp.text.Image.GetInstance(imagem);
            image.ScaleAbsolute(400, 126);

            // For a 300 by 226 image the average is 263, so proporcaoPositiva is 0, the factor is
            // 1 and the target stays 140 with a 10-point drop. An average of 394.5 gives 0.5, a
            // factor of 1.5 and a target of 210.
            float imagemEscala = (image.Width + image.Height) / 2;
            float baseReferencia = 263;
            float proporcao = (imagemEscala - baseReferencia);
            float proporcaoPositiva = (proporcao / baseReferencia);

            proporcao = 1 - (proporcaoPositiva > 0 ? proporcaoPositiva - 1 : proporcaoPositiva);
            tamanhoPaisagem = ((int)Math.Round(tamanhoPaisagem * proporcao));
            rebaixaYPaisagem = ((int)Math.Round(rebaixaYPaisagem * proporcao));
            // tamanhoLogo is the image width times the smaller of the two fit ratios for a square
            // of tamanhoPaisagem; it does not affect how the image is drawn.
            var relativeHeightScale = Math.Min(tamanhoPaisagem / image.Width, tamanhoPaisagem / image.Height);
            tamanhoLogo = (int)Math.Round(image.Width * relativeHeightScale);
            var logoARealizar = PDFImage.CreateImageFromBytea(imagem, tamanhoPaisagem);

            logoARealizar.BackgroundColor = iTextSharp.text.Color.WHITE;
            logoARealizar.SetAbsolutePosition(PosicaoRealX(posicaoX), PosicaoRealY(logoARealizar.ScaledHeight + rebaixaYPaisagem, true));
            cb.AddImage(logoARealizar, true);

            return true;
        }

        /// <summary>
        /// Places an image inside a padded box at a location, either capped to the box
        /// (StretchImage) or scaled and centred in it (Squeeze). Null or empty input returns true
        /// without drawing and leaves tamanhoLogo as it was.
        /// </summary>
        public bool AdicionaImagemXY(byte[] imagem, PDFLocation location, PDFSize size, PDFPadding padding, ref int tamanhoLogo, PDFImageSizing sizing = PDFImageSizing.StretchImage)
        {
            if (imagem == null || imagem.Length == 0)
                return true;

            // A null padding counts as zero on all sides. The box is shrunk by the padding on both
            // sides and moved by the left and top padding.
            padding = padding ?? new PDFPadding(All: 0, unit: PDFUnit.Pixels);

            PDFLocation locationAPlicado = new PDFLocation(
                X: location.X + padding.Left,
                Y: location.Y + padding.Top,
                unit: PDFUnit.Points);

            PDFSize sizeAPlicado = new PDFSize(
                Width: size.Width - (padding.Left + padding.Right),
                Height: size.Height - (padding.Top + padding.Bottom),
                unit: PDFUnit.Points);

            var image = iTextSharp.text.Image.GetInstance(imagem);
            image.BackgroundColor = iTextSharp.text.Color.WHITE;

            switch (sizing)
            {
                case PDFImageSizing.StretchImage:
                    {
                        // Each side is capped at the box size without keeping the aspect ratio; a
                        // smaller image keeps its natural size and is centred horizontally.
                        image.ScaleAbsolute(Math.Min(image.Width, sizeAPlicado.Width), Math.Min(image.Height, sizeAPlicado.Height));

                        if (image.Width < sizeAPlicado.Width)
                            locationAPlicado.X += ((sizeAPlicado.Width - image.Width) / 2);

                        image.SetAbsolutePosition(PosicaoRealX(locationAPlicado.X), PosicaoRealY(locationAPlicado.Y + image.ScaledHeight));

                        break;
                    }

                case PDFImageSizing.Squeeze:
                    {
                        var larguraRelativas = sizeAPlicado.Width / image.Width;
                        var alturaRelativa = sizeAPlicado.Height / image.Height;
                        // A larger image is shrunk by its tighter ratio. A smaller one is grown by
                        // the smaller of its two ratios. For a 280x80 image in a 138x78 box,
                        // min(0.49,0.975) gives 0.49.
                        var relativeHeightScale = image.Width > sizeAPlicado.Width || image.Height > sizeAPlicado.Height ? Math.Min(larguraRelativas, alturaRelativa) : Math.Min(larguraRelativas, alturaRelativa);

                        // tamanhoLogo uses the exact ratio, but the drawn scale is floored to
                        // whole percent: 0.4929 becomes 49%, so a 280-point-wide image reports 138
                        // and is drawn 137.2 wide.
                        tamanhoLogo = (int)Math.Round(image.Width * relativeHeightScale);
                        relativeHeightScale = (float)Math.Floor(relativeHeightScale * 100d);
                        image.ScalePercent(relativeHeightScale);

                        // Centres the image in the box; the vertical offset also adds the scaled
                        // height, because iText positions images by their lower-left corner.
                        float posicaoHorizontalZero = (sizeAPlicado.Width / 2 - image.ScaledWidth / 2);
                        locationAPlicado.X += posicaoHorizontalZero;

                        float posicaoVertical = (sizeAPlicado.Height / 2 - image.ScaledHeight / 2);
                        // This method neither checks for a page break nor moves the pointer, so
                        // the header can draw logos at its starting Y.
                        locationAPlicado.Y += posicaoVertical + image.ScaledHeight;
                        image.SetAbsolutePosition(PosicaoRealX(locationAPlicado.X), PosicaoRealY(locationAPlicado.Y));

                        break;
                    }
            }

            cb.AddImage(image);

            return true;
        }

        /// <summary>
        /// Adds 5 points, draws a rule across from the left margin to the right margin, and
        /// optionally adds 5 more so the next item does not touch it.
        /// </summary>
        public bool AdicionaLinhaHorizontal(bool avancarInferior = true)
        {
            AvancaPonteiro(5, false);
            AdicionaLinhaHorizontalXY(0, PageWidth(), ultimaPosicaoY);
            if (avancarInferior)
                AvancaPonteiro(5, false);
            return true;
        }
        public bool AdicionaLinhaHorizontalY(float Y)
        {
            return AdicionaLinhaHorizontalXY(0, PageWidth(), Y);
        }
        public bool AdicionaLinhaHorizontalXY(float X1, float X2, float Y)
        {
            if (!_aberto)
                return false;
            // Reserves 2 points for the rule. After a page break it is drawn at the new pointer,
            // and the second PosicaoRealY call stores Y as the pointer.
            if (VerificaNovaPagina(Y + 2))
                Y = ultimaPosicaoY;
            EndText();
            // A line width of 0 draws the thinnest line the viewer can render.
            cb.SetLineWidth(0f);
            cb.MoveTo(PosicaoRealX(X1), PosicaoRealY(Y));
            cb.LineTo(PosicaoRealX(X2), PosicaoRealY(Y, true));
            cb.Stroke();
            return true;
        }

        public bool AdicionaQuadradoXY(float X, float Y, float tamanho, iTextSharp.text.Color corBorda = null, iTextSharp.text.Color corInterna = null)
        {
            return AdicionaRetanguloXY(X, Y, tamanho, tamanho, corBorda, corInterna);
        }

        /// <summary>
        /// Draws a rectangle whose top is at Y and leaves the pointer at its bottom, Y + altura.
        /// The border defaults to black and the fill to white.
        /// </summary>
        public bool AdicionaRetanguloXY(float X, float Y, float largura, float altura, iTextSharp.text.Color corBorda = null, iTextSharp.text.Color corInterna = null)
        {
            if (!_aberto)
                return false;
            if (VerificaNovaPagina(Y + altura))
                Y = ultimaPosicaoY;
            EndText();

            // A rectangle is trimmed so it ends at the right margin: X = 0 with width 570 on A4
            // becomes 545.
            if (PosicaoRealX(X) + largura > PageWidth())
                largura = PageWidth() - PosicaoRealX(X);

            cb.Rectangle(PosicaoRealX(X), PosicaoRealY(Y + altura, true), largura, altura);
            cb.SetColorStroke(corBorda == null ? iTextSharp.text.Color.BLACK : corBorda);
            cb.SetColorFill(corInterna == null ? iTextSharp.text.Color.WHITE : corInterna);
            // Fill and stroke happen only when both colours are given; only a fill colour gives a
            // borderless fill; otherwise just the outline is stroked.
            if (corBorda != null && corInterna != null)
                cb.ClosePathFillStroke();
            else if (corInterna != null)
                cb.Fill();
            else
                cb.Stroke();

            return true;
        }

        /// <summary>
        /// Returns the page rectangle's height minus its top and bottom border widths, not the
        /// height between the page margins.
        /// </summary>
        public float GetHeightPagina()
        {
            return pageSize.Height - pageSize.BorderWidthTop - pageSize.BorderWidthBottom;
        }
    }
}
