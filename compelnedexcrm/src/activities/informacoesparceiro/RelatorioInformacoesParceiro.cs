/*
 * Renders one Parceiro record into a framed PDF file under the app data folder and builds an
 * Android view intent that opens it. The layout uses a single running Y: CreateReport draws the
 * frame and header, then MontaRelatorio passes Y through each Preenche section in turn, and every
 * section returns the Y just below what it drew. All drawing goes through AdicionaRetanguloXY,
 * AdicionaImagemXY and AdicionaTextoXY, which take top-down layout coordinates and convert them
 * with PosicaoRealX and PosicaoRealY before writing to the direct content that BeginPDF opens.
 * VerificaQuebraDePagina runs between rows and sections, starting a new framed page once Y nears
 * MaxHeight and resetting Y to 30. The sections share the Espacamento column step and take their
 * labels from TZ, Android string resources and configuration lookups.
 */
using System;
using Android.Content;
using System.IO;
using com.pelnedex.crm.arquitetura.cm.geral;
using com.pelnedex.crm.arquitetura.repository.configuracao;
using com.pelnedex.crm.domain.configuracao;
using com.pelnedex.crm.utils;
using CRM.DAO;
using CRM.DAO.utils;
using CRM.Entidades.entidades;
using CRM.Regras.regras;
using Drarator.Commom;

namespace com.pelnedex.crm.activities.informacoesparceiro
{
    /// <summary>
    /// Builds the client-profile PDF. Call order is the constructor, BeginPDF, CreateReport,
    /// EndPDF, then GetIntent to open the finished file. Layout coordinates are measured from the
    /// top of the page downward and are flipped into PDF space only when drawing.
    /// </summary>
    public class RelatorioInformacoesParceiro
    {
        private Context context { get; set; }
        /// <summary>
        /// Holds the value PosicaoY had before its last assignment; the PosicaoY setter updates it.
        /// </summary>
        private float ultimaPosicaoYAnterior;
        /// <summary>
        /// Backing value for PosicaoY. AdicionaTexto reads this field directly, not through the
        /// property, as the default Y when no location is passed. Whatever CreateReport last stored
        /// here therefore decides where such text lands, and that is the Y below the signature
        /// block once a report has been built.
        /// </summary>
        private float ultimaPosicaoY;
        /// <summary>
        /// Backing value for fileName. Only the fileName setter writes it, and that same setter
        /// derives filePath, which keeps the two consistent. Assigning this field directly would
        /// change the name without moving filePath, so BeginPDF and GetIntent would keep using the
        /// old path.
        /// </summary>
        private String _fileName;
        /// <summary>
        /// Printed in upper case under the signature underline at the end of MontaRelatorio. A null
        /// value becomes an empty string there, and AdicionaTextoXY draws nothing for empty text,
        /// so the underline then appears with no name below it.
        /// </summary>
        private String nomeAssinatura;

        /// <summary>
        /// Opened by BeginPDF with FileMode.Create and closed last in EndPDF. The PdfWriter sends
        /// its output into this stream, so the stream has to stay open until both the document and
        /// the writer have been closed.
        /// </summary>
        private FileStream fileStream;
        /// <summary>
        /// Receives its page size and margins in BeginPDF. Open is called there and Close in
        /// EndPDF. VerificaQuebraDePagina calls NewPage on it to start each extra page, and every
        /// drawing call between Open and Close lands on whichever page is current.
        /// </summary>
        private iTextSharp.text.Document document;
        /// <summary>
        /// Created by PdfWriter.GetInstance, which binds the document to fileStream. Its
        /// DirectContent supplies contentByte, the surface that every rectangle, image and text
        /// primitive in this class writes to.
        /// </summary>
        private iTextSharp.text.pdf.PdfWriter writer;
        /// <summary>
        /// Coordinates handed to this surface are already in PDF user space, with Y growing upward
        /// from the bottom of the page. Each caller converts layout coordinates through
        /// PosicaoRealX and PosicaoRealY first, so nothing in the section methods works with PDF
        /// coordinates directly.
        /// </summary>
        private iTextSharp.text.pdf.PdfContentByte contentByte;
        /// <summary>
        /// Set to A4 in the constructor, then replaced in BeginPDF by a plain Rectangle of the same
        /// width and height. PageHeight and PageWidth read it on every access, so they always
        /// reflect the rectangle currently stored here.
        /// </summary>
        private iTextSharp.text.Rectangle pageSize;
        
        /// <summary>
        /// Used in two places. BeginPDF passes Left, Right, Top and Bottom to the Document. The
        /// coordinate helpers also use Left as the X shift, Top and Bottom to size PageHeight, and
        /// Top again, passed through DCUtils.pt2px, inside PosicaoRealY. Changing any value moves
        /// everything drawn, including the frame.
        /// </summary>
        private PDFMargin margins;
        /// <summary>
        /// Fonts that the text primitives use through fonte.Size, ToBaseFont and ToFont. All of
        /// them are built in the constructor from PDFFontFamily.Arial, and exactly the fields with
        /// BOLD in their name get true as the last constructor argument.
        /// </summary>
        private PDFFont COURIER_1;
        private PDFFont COURIER_4;
        private PDFFont COURIER_BOLD_4;
        private PDFFont COURIER_5;
        private PDFFont COURIER_BOLD_5;
        private PDFFont COURIER_6;
        private PDFFont COURIER_BOLD_6;
        private PDFFont COURIER_7;
        private PDFFont COURIER_8;
        private PDFFont COURIER_BOLD_8;
        private PDFFont COURIER_BOLD_10;
        private PDFFont COURIER_BOLD_14;
        private PDFFont COURIER_BOLD_18;
        private PDFFont COURIER_BOLD_24;
        /// <summary>
        /// Column step shared by every section. Each Preenche method sets its own value before
        /// laying out columns, so whatever a section leaves here carries into the next one unless
        /// that one resets it.
        /// </summary>
        private float Espacamento;
        /// <summary>
        /// Reads the configuration on every access. Callers take only the text before the first
        /// '|', and the default applies when the setting or its value is missing.
        /// </summary>
        private string NomenclaturaParceiro => new ConfiguracoesBO().GetConfiguracao(global::com.pelnedex.crm.arquitetura.cm.geral.DCConfiguracao.NOMENCLATURA_PARCEIRO_GERAL)?.Valor ?? "Parceiro/Cliente";
        /// <summary>
        /// Currency settings, read once when the object is created. The money columns put its
        /// CurrencySymbol in front of the value and build a fixed-point format string from
        /// NumberDecimalDigits. For example, 2 digits give "F2", which prints 1234.5 with two
        /// decimals as 1234.50.
        /// </summary>
        private System.Globalization.NumberFormatInfo configMonetaria = global::com.pelnedex.crm.arquitetura.cm.geral.DCConfiguracoesMonetarias.GetNumberFormatter();
        /// <summary>
        /// Format provider for areas and herd weights. It goes to ToString as the IFormatProvider
        /// with no format string, so values use the general numeric format with this object's
        /// separators. It is built once per instance from GetNumberFormatter with the argument 2.
        /// </summary>
        private System.Globalization.NumberFormatInfo MascaraNumerica = CRM_Mobile.Data.com.pelnedex.arquitetura.cm.geral.DCConfiguracoesMascaraNumerica.GetNumberFormatter(2);

        /// <summary>
        /// Setting the name also resolves filePath under the app data folder's CRM_Arquivos
        /// directory. The directory is created if it does not exist yet.
        /// </summary>
        public String fileName
        {
            get
            {
                return _fileName;
            }
            private set
            {
                _fileName = value;
                // The folder is CRM_Arquivos inside Xamarin.Essentials' AppDataDirectory. It is
                // wrapped in a Java.IO.File so that Exists, Mkdirs and AbsolutePath from the
                // Android side can be used on it.
                var dir = new Java.IO.File(
                   System.IO.Path.Combine(
                       Xamarin.Essentials.FileSystem.AppDataDirectory, "CRM_Arquivos"));


                // Mkdirs also creates any missing parent folders. The setter is private and the
                // constructor assigns it once, so the folder is in place before BeginPDF opens a
                // FileStream inside it.
                if (!dir.Exists()) { dir.Mkdirs(); }

                // This is the only place filePath is assigned. It joins the folder's absolute path
                // with the name given, so a name such as report.pdf becomes a file directly inside
                // CRM_Arquivos.
                filePath = System.IO.Path.Combine(dir.AbsolutePath, _fileName);
            }
        }
        /// <summary>
        /// Usable height inside the top and bottom margins. PosicaoRealY uses it to turn a top-down
        /// Y into PDF's bottom-up Y.
        /// </summary>
        private float PageHeight
        {
            get
            {
                // Recomputed on every read from the current pageSize and margins, so it is valid
                // once the constructor has set both of them. BeginPDF replaces pageSize with a
                // rectangle of the same size, which leaves the result unchanged.
                return pageSize.Height - (this.margins.Top + this.margins.Bottom);
            }
        }
        /// <summary>
        /// Only AdicionaTexto reads it. Half of it becomes the default X, and the whole of it
        /// becomes the default box width, whenever that method gets no location or size.
        /// </summary>
        private float PageWidth
        {
            get
            {
                return pageSize.Width - (this.margins.Left + this.margins.Right);
            }
        }
        /// <summary>
        /// Set through the fileName setter. BeginPDF creates the file at this path and GetIntent
        /// wraps the same path in a Java file to build its URI, so both must run on the same
        /// instance.
        /// </summary>
        public String filePath { get; private set; }


        /// <summary>
        /// BeginPDF is the only code that assigns it, and it sets 1. Pages added by
        /// VerificaQuebraDePagina do not change it, so it reads 1 after CreateReport however many
        /// pages the report spans.
        /// </summary>
        public Int32 Pagina { get; private set; }
        /// <summary>
        /// Every assignment first copies the current value into ultimaPosicaoYAnterior, so one step
        /// back is always available.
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
        /// <summary>
        /// Integer copy of the one-unit padding. Header_AdicionaSegundaCaixa adds it to the company
        /// text X, which moves both lines one unit right of the fixed start of 192.
        /// </summary>
        private Int32 VALUE_PADDING_1 = 1;
        /// <summary>
        /// Padding of 1 in PDFUnit.Pixels, used for the logo and the signature image.
        /// AdicionaImagemXY moves the box in by the left and top values and shrinks it by both
        /// pairs of sides before scaling, so the image fits inside the 123 by 68 box with a thin
        /// margin around it.
        /// </summary>
        private PDFPadding PADDING_1 = new PDFPadding(1, PDFUnit.Pixels);
        
        /// <summary>
        /// Layout box is 720 wide starting at X 30 and 1000 tall. VerificaQuebraDePagina breaks the
        /// page against MaxHeight.
        /// </summary>
        private float MaxWidth = 720; //Espaço do documento: de 30 até 750
        /// <summary>
        /// The page frame starts at layout Y 30 and is this tall, so its bottom edge sits at layout
        /// Y 1030. VerificaQuebraDePagina breaks once Y + 20 reaches 1000, which keeps a row
        /// starting at the checked Y well above that edge.
        /// </summary>
        private float MaxHeight = 1000;
        /// <summary>
        /// Only prepares the file path, page size, margins and fonts. Nothing is written until
        /// BeginPDF.
        /// </summary>
        public RelatorioInformacoesParceiro(Android.Content.Context context, String fileName,string nomeAssinatura) {
            // Assigning through the property runs the setter. Constructing the object therefore
            // already creates the CRM_Arquivos folder and fixes filePath, before any PDF work
            // starts.
            this.fileName = fileName;
            this.nomeAssinatura = nomeAssinatura;
            // iTextSharp's A4 is 595 by 842 points. BeginPDF later rebuilds a Rectangle from these
            // two dimensions.
            pageSize = iTextSharp.text.PageSize.A4;
            // These values set the Document's margins as well as the offsets in PosicaoRealX and
            // PosicaoRealY. Editing them shifts the frame, header, body and signature together,
            // because all of them are placed relative to the converted origin.
            margins = new PDFMargin(10, 15, 20, 80, PDFUnit.Pixels);
            

            this.context = context;
            
            // Every font is created here, once per report instance. Each AdicionaTextoXY call just
            // names one of these fields instead of building a font per call.
            COURIER_1 = new PDFFont(context, PDFFontFamily.Arial, 1, false);
            COURIER_4 = new PDFFont(context, PDFFontFamily.Arial, 4, false);

            COURIER_BOLD_4 = new PDFFont(context, PDFFontFamily.Arial, 4, true);
            
            COURIER_5 = new PDFFont(context, PDFFontFamily.Arial, 5, false);
            // This field is built at size 6, not 5, so the name does not match its size.
            COURIER_BOLD_5 = new PDFFont(context, PDFFontFamily.Arial, 6, true);

            COURIER_6 = new PDFFont(context, PDFFontFamily.Arial, 6, false);
            COURIER_BOLD_6 = new PDFFont(context, PDFFontFamily.Arial, 6, true);

            COURIER_7 = new PDFFont(context, PDFFontFamily.Arial, 7, false);

            COURIER_8 = new PDFFont(context, PDFFontFamily.Arial, 8, false);
            COURIER_BOLD_8 = new PDFFont(context, PDFFontFamily.Arial, 8, true);

            
            
            
            COURIER_BOLD_10 = new PDFFont(context, PDFFontFamily.Arial, 10, true);
            COURIER_BOLD_14 = new PDFFont(context, PDFFontFamily.Arial, 14, true);
            COURIER_BOLD_18 = new PDFFont(context, PDFFontFamily.Arial, 18, true);
            COURIER_BOLD_24 = new PDFFont(context, PDFFontFamily.Arial, 24, true);

            
        }
        /// <summary>
        /// Must run before CreateReport, because every drawing method writes through contentByte,
        /// which is assigned here.
        /// </summary>
        public void BeginPDF()
        {
            // FileMode.Create overwrites any earlier report with the same name. When filePath is
            // null the empty-string fallback makes the FileStream constructor throw.
            fileStream = new FileStream(filePath ?? String.Empty, FileMode.Create);
            
            // Copies the page size into a fresh Rectangle before handing it to the Document.
            pageSize = new iTextSharp.text.Rectangle(this.pageSize.Width, this.pageSize.Height);
            // The report places everything at absolute positions through contentByte and never
            // adds flowing elements to the document. The margins given here affect drawn content
            // only through the same values that PosicaoRealX and PosicaoRealY read.
            document = new iTextSharp.text.Document(pageSize, this.margins.Left, this.margins.Right, this.margins.Top, this.margins.Bottom);
            // GetInstance attaches the writer to this document and to fileStream. It runs before
            // document.Open so that the writer is already listening when the document opens and
            // its first page begins.
            writer = iTextSharp.text.pdf.PdfWriter.GetInstance(document, fileStream);
            // Author metadata is the company name that MobileContext returns for the current
            // session. Both metadata calls come before Open, together with the creator below.
            document.AddAuthor(MobileContext.Instance.getEmpresaNome());
            // Creator metadata is a fixed string.
            document.AddCreator("Pelnedex Software - Clover CRM");
            // DirectContent is read after Open, so the content byte belongs to the open document.
            document.Open();
            contentByte = writer.DirectContent;
            // Starts the counter at 1 for the fresh document.
            Pagina = 1;
        }
        /// <summary>
        /// The document must close first so its content is flushed through the writer before the
        /// stream itself is closed.
        /// </summary>
        public void EndPDF()
        {
            document.Close();
            writer.Close();
            fileStream.Close();
        }
        /// <summary>
        /// Builds a view intent for the generated PDF. BeginPDF and EndPDF must have completed
        /// first, or the viewer gets an incomplete file.
        /// </summary>
        public Intent GetIntent()
        {
            // filePath has to still point at the file that BeginPDF wrote and EndPDF closed. This
            // method only wraps the path and does not check that the file exists.
            var file = new Java.IO.File(filePath);
            Android.Net.Uri photoURI;
            // API 19 and below get a plain file URI. Newer versions go through FileProvider with
            // the authority "<package>.provider", which the app's provider declaration has to
            // match.
            if ((int)Android.OS.Build.VERSION.SdkInt <= 19)
                photoURI = Android.Net.Uri.FromFile(file);
            else
                photoURI = Android.Support.V4.Content.FileProvider.GetUriForFile(Android.App.Application.Context, Android.App.Application.Context.PackageName + ".provider", file);

            // ActionView asks the system for an app that can display the data set below.
            Intent intent = new Intent(Intent.ActionView);

            // Setting data and type in one call keeps both of them, because Android's SetData and
            // SetType each clear the other. The MIME type makes PDF viewers the apps that match.
            intent.SetDataAndType(photoURI, "application/pdf");
            // Grants the receiving viewer read access to the content URI. Without it, FileProvider
            // URIs cannot be opened by another app.
            intent.SetFlags(ActivityFlags.GrantReadUriPermission); 

            // The caller starts the activity with this intent. Nothing here launches anything.
            return intent;

        }       
        /// <summary>
        /// Draws the outer frame and header, then the body, and stores the final Y in PosicaoY.
        /// </summary>
        public void CreateReport(Parceiro parceiro)
        {
            // Page frame: 720 wide and 1000 tall, starting at (30, 30). It is repeated on each new
            // page by VerificaQuebraDePagina.
            AdicionaRetanguloXY(
                new PDFLocation(30, 30), 
                new PDFSize(MaxWidth, MaxHeight), 
                borderColor: iTextSharp.text.Color.BLACK    
                );


            // Both header boxes draw at fixed coordinates and neither reads nor changes PosicaoY.
            // They only have to come after the frame so that they are painted on top of it.
            Header_AdicionaPrimeiraCaixa();
            Header_AdicionaSegundaCaixa();
           

            // PosicaoY is still 0 on a fresh instance, so the body begins at Y 100 after
            // MontaRelatorio's first offset.
            PosicaoY = MontaRelatorio(parceiro, PosicaoY, 180, 12);
           
        }
        /// <summary>
        /// Looks up the report logo under the key PARAM_LOGOMARCA_RELATORIO for the current
        /// business group. It is drawn in a 123 by 68 box at layout (35, 35), just inside the
        /// top-left corner of the frame that starts at (30, 30).
        /// </summary>
        private void Header_AdicionaPrimeiraCaixa()
        {	
            // The logo is drawn only when exactly one entry is configured. None, several or a null
            // result leave the header box empty.
            var listLogoMarca = ConfiguracaoRepository.Instance.GetLogo(
                "PARAM_LOGOMARCA_RELATORIO", MobileContext.Instance.getIdGrupoEmpresarial());
            if((listLogoMarca != null) && (listLogoMarca.Count == 1)){
                // Squeeze scales the logo by the smaller fit ratio and centres it in the padded
                // box. A logo of any pixel size therefore ends up fully inside the header area,
                // and its aspect ratio is kept.
                this.AdicionaImagemXY(
                    listLogoMarca[0].logo , 
                    new PDFLocation(35 , 35), 
                    size: new PDFSize(123, 68), 
                    padding: PADDING_1, 
                    sizing: PDFImageSizing.Squeeze);
            }
        }

        /// <summary>
        /// Draws two bold lines to the right of the logo, the branch's Descricao and then its
        /// nomeEmpresa. Each goes in a 185 by 20 box with MiddleLeft alignment and black text.
        /// </summary>
        private void Header_AdicionaSegundaCaixa()
        {
           
            // The text starts just right of the logo area. With the padding and the +5 added
            // below, the first line lands at X 193 and Y 45.
            Int32 location_x = 192; //30 + 162     
            Int32 location_y = 20;
            // The filial is loaded with the current context's IDFilial. Its two names are drawn at
            // Y offsets 20 and 40 from the adjusted origin.
            Filial empresa = new FilialBO().Get(Contexto.Instance.IDFilial, true);
            location_x += VALUE_PADDING_1;
            location_y += 5;
            
            // MiddleLeft puts the baseline at box top + 10 + half the font size. With boxes
            // starting at location_y + 20 and + 40, the two lines sit 20 apart and do not overlap.
            AdicionaTextoXY(
                empresa.Descricao,
                new PDFLocation(location_x, location_y + 20),
                size: new PDFSize(185, 20),
                fonte: COURIER_BOLD_8,
                alinhamento: PDFTextAlignment.MiddleLeft,
                foreColor: iTextSharp.text.Color.BLACK);
            
            AdicionaTextoXY(
                empresa.nomeEmpresa,
                new PDFLocation(location_x, location_y + 40),
                size: new PDFSize(185, 20),
                fonte: COURIER_BOLD_8,
                alinhamento: PDFTextAlignment.MiddleLeft,
                foreColor: iTextSharp.text.Color.BLACK);
                                   
           
        }
        /// <summary>
        /// Converts a top-down layout Y into PDF user space, where Y grows upward from the bottom.
        /// Larger layout Y values therefore land lower on the page.
        /// </summary>
        private float PosicaoRealY(float Y)
        {
            // Subtracting Y last means each unit added to a layout Y lowers the point by one unit
            // in PDF space. For example, layout Y 0 maps to PageHeight plus the converted top
            // margin, and layout Y 100 maps to 100 less than that.
            return this.PageHeight + DCUtils.pt2px(this.margins.Top) - Y;
        }
        /// <summary>
        /// Only shifts by the left margin. No axis flip is needed horizontally.
        /// </summary>
        private float PosicaoRealX(float X)
        {
            // Example: layout X 30, the frame's left edge, becomes margins.Left + 30 in PDF space.
            return this.margins.Left + X;
        }
        /// <summary>
        /// Starts a new page once a row would reach within 20 units of MaxHeight. Example: Y 985
        /// gives 1005 &gt;= 1000, so the next row goes at Y 30 on a fresh framed page.
        /// </summary>
        private float VerificaQuebraDePagina(float Y)
        {
            // This is checked only where callers invoke it, usually after each row. A single tall
            // block drawn between checks can still run past the frame.
            if (Y+20 >= MaxHeight)
            {
                // NewPage keeps the same contentByte, so later drawing goes to the new page.
                // Pagina is not incremented here.
                this.document.NewPage();
                Y = 30;
                // Only the frame is redrawn on the new page. The logo, company lines, date and
                // title appear on the first page alone.
                AdicionaRetanguloXY(
                    new PDFLocation(30, 30),
                    new PDFSize(MaxWidth, MaxHeight),
                    borderColor: iTextSharp.text.Color.BLACK
                    );
                // Returning 30 places the first row of the new page level with the top edge of the
                // newly drawn frame.
                return Y;
            }
            return Y;
        }

        /// <summary>
        /// Lays out the header fields, then each section in a fixed order, then the signature.
        /// Every section takes the running Y and returns the Y below what it drew.
        /// </summary>
        private float MontaRelatorio(Parceiro parceiro, float Y = 0, float Width = 180, float Height = 12)
        {
            float X = 20;

            // The body starts 100 below the incoming Y, under the logo and company box.
            Y += 100;
            // The date label and its value sit at X 580 and 680, on the same line as the title, at
            // the right-hand side of the frame.
            X = 580;

            AdicionaTextoXY(
            Android.App.Application.Context.Resources.GetString(Resource.String.Data).ToUpper() +":",
                new PDFLocation(X, Y),
                size: new PDFSize(93, Height),
                fonte: COURIER_7,
                alinhamento: PDFTextAlignment.TopLeft
                );     
            X += 100;

            // Today's date in the short format of the device's current culture, taken when the
            // report is built.
            AdicionaTextoXY(
                DateTime.Today.ToShortDateString(),
                new PDFLocation(X, Y),
                size: new PDFSize(93, Height),
                fonte: COURIER_BOLD_8,
                alinhamento: PDFTextAlignment.TopLeft
                );


            // This assignment to X is not used by the title call below, which is placed at a
            // literal X 200.
            X = 20;
            // The title comes from the DS_PAR_TIT resource, formatted with the first part of the
            // configured nomenclature, so a setting such as A|B supplies A. NomenclaturaParceiro
            // runs a configuration lookup on each access, and the name label further down triggers
            // another one.
            AdicionaTextoXY(
                String.Format(Android.App.Application.Context.Resources.GetString(Resource.String.DS_PAR_TIT), NomenclaturaParceiro.Split('|')[0]).ToUpper(),
                new PDFLocation(200, Y),
                size: new PDFSize(Width, Height),
                fonte: COURIER_BOLD_18,
                alinhamento: PDFTextAlignment.TopLeft
            );

     

            // A 270-unit step gives three columns at X 30, 300 and 570 for the header fields.
            // PreenchePJ keeps this step because it never resets it.
            Espacamento = 270;
            // Y trace from a fresh CreateReport: date and title at 100, grey band and name at 130,
            // first label row at 150 with its values at 170, second label row at 190 with values
            // at 210. The PJ or PF block then starts at 230.
            Y += 30;
            X = 30;
            
            // Grey band drawn before the text so the label sits on top of it. Reversing the order
            // would paint the band over the label.
            AdicionaRetanguloXY(
                location: new PDFLocation(X, Y),
                size: new PDFSize(MaxWidth, 15),
                borderColor: iTextSharp.text.Color.BLACK,
                backgroundColor: new iTextSharp.text.Color(System.Drawing.Color.Gainsboro)
            );


            //DADOS DO PARCEIRO
            String nome_parceiro = parceiro.nome.IsNullOrEmpty() ? " - " : parceiro.nome;

            // The nomenclature label sits at X 30 and the name at X 130, both on the band's line.
            // The three dots and colon are appended after upper-casing, so they always follow the
            // label text.
            AdicionaTextoXY(
                NomenclaturaParceiro.Split('|')[0].ToUpper() + "...:",
                new PDFLocation(X, Y),
                size: new PDFSize(Width, Height),
                fonte: COURIER_BOLD_8,
                alinhamento: PDFTextAlignment.TopLeft
                );
          
            X += 100;
            AdicionaTextoXY(
                nome_parceiro.ToUpper(),
                new PDFLocation(X, Y ),
                size: new PDFSize(Width, Height),
                fonte: COURIER_8,
                alinhamento: PDFTextAlignment.TopLeft
                );

            

            X = 30;
            // Each field is a label row with its value 20 below. The next column steps X by
            // Espacamento and moves Y back up 20 so the labels stay on one line.
            Y += 20;


            AdicionaTextoXY(
                (TZ.TXT_DESCRICAO() ?? "").ToUpper(),
                new PDFLocation(X, Y),
                size: new PDFSize(Width, Height),
                fonte: COURIER_BOLD_8,
                alinhamento: PDFTextAlignment.TopLeft
                );

            Y += 20;
            // Descricao falls back to an empty string, so a partner without a description leaves
            // this field blank.
            AdicionaTextoXY(
                 (parceiro.Descricao ?? "").ToUpper(),
                new PDFLocation(X, Y),
                size: new PDFSize(Width, Height),
                fonte: COURIER_8,
                foreColor: iTextSharp.text.Color.GRAY,
                alinhamento: PDFTextAlignment.TopLeft
            );



            X += Espacamento;
            Y -= 20;

            AdicionaTextoXY(
                (TZ.TXT_TIPO() ?? "").ToUpper(),
                new PDFLocation(X, Y),
                size: new PDFSize(Width, Height),
                fonte: COURIER_BOLD_8,
                alinhamento: PDFTextAlignment.TopLeft
                );

            Y += 20;
            // tipoPessoa equal to 1 selects TXT_PESSOAFISICA, and every other value, 0 included,
            // selects TXT_PESSOAJURIDICA. This matches the branch that later chooses between
            // PreenchePF and PreenchePJ.
            AdicionaTextoXY(
                parceiro.tipoPessoa == 1 ? TZ.TXT_PESSOAFISICA().ToUpper() : TZ.TXT_PESSOAJURIDICA().ToUpper(),
                new PDFLocation(X, Y),
                size: new PDFSize(Width, Height),
                fonte: COURIER_8,
                foreColor: iTextSharp.text.Color.GRAY,
                alinhamento: PDFTextAlignment.TopLeft
            );


            X += Espacamento;
            Y -= 20;
            AdicionaTextoXY(
                (TZ.TXT_STATUS() ?? "").ToUpper(),
                new PDFLocation(X, Y),
                size: new PDFSize(Width, Height),
                fonte: COURIER_BOLD_8,
                alinhamento: PDFTextAlignment.TopLeft
                );

            Y += 20;
            // ativo equal to 1 shows the Ativo string resource. Any other value shows Inativo.
            AdicionaTextoXY(
            parceiro.ativo == 1 ? Android.App.Application.Context.Resources.GetString(Resource.String.Ativo).ToUpper() : Android.App.Application.Context.Resources.GetString(Resource.String.Inativo).ToUpper(),
                new PDFLocation(X, Y),
                size: new PDFSize(Width, Height),
                fonte: COURIER_8,
                foreColor: iTextSharp.text.Color.GRAY,
                alinhamento: PDFTextAlignment.TopLeft
            );


            // The second row starts again at X 30, 20 below the first row's values. It reuses the
            // 270 step, so its columns line up under the first row's.
            Y += 20;
            X = 30;
            AdicionaTextoXY(
                (TZ.TXT_LOCALPADRAO() ?? "").ToUpper(),
                new PDFLocation(X, Y),
                size: new PDFSize(Width, Height),
                fonte: COURIER_BOLD_8,
                alinhamento: PDFTextAlignment.TopLeft
                );

            Y += 20;
            // When localpadrao is null the ?. yields null text, and AdicionaTextoXY then draws
            // nothing, so this value stays blank.
            AdicionaTextoXY(
                 parceiro.localpadrao?.Descricao.ToUpper(),
                new PDFLocation(X, Y),
                size: new PDFSize(Width, Height),
                fonte: COURIER_8,
                foreColor: iTextSharp.text.Color.GRAY,
                alinhamento: PDFTextAlignment.TopLeft
            );



            X += Espacamento;
            Y -= 20;
            AdicionaTextoXY(
                (TZ.TXT_ENDERECO() ?? "").ToUpper(),
                new PDFLocation(X, Y),
                size: new PDFSize(Width, Height),
                fonte: COURIER_BOLD_8,
                alinhamento: PDFTextAlignment.TopLeft
                );

            Y += 20;
            // Endereco is guarded as well. A missing default location and a missing address both
            // leave this cell blank.
            AdicionaTextoXY(
                 parceiro.localpadrao?.Endereco?.ToUpper(),
                new PDFLocation(X, Y),
                size: new PDFSize(Width, Height),
                fonte: COURIER_8,
                foreColor: iTextSharp.text.Color.GRAY,
                alinhamento: PDFTextAlignment.TopLeft
            );


            X += Espacamento;
            Y -= 20;
            AdicionaTextoXY(
                (TZ.TXT_CIDADE() ?? "").ToUpper(),
                new PDFLocation(X, Y),
                size: new PDFSize(Width, Height),
                fonte: COURIER_BOLD_8,
                alinhamento: PDFTextAlignment.TopLeft
                );

            Y += 20;
            // A null localpadrao or CidadeEntidade gives null text and an empty cell.
            AdicionaTextoXY(
                 parceiro.localpadrao?.CidadeEntidade?.Descricao.ToUpper(),
                new PDFLocation(X, Y),
                size: new PDFSize(Width, Height),
                fonte: COURIER_8,
                foreColor: iTextSharp.text.Color.GRAY,
                alinhamento: PDFTextAlignment.TopLeft
            );


            // Moves past the second row's values, so the PJ or PF block starts 20 below them.
            Y += 20;

            // Same rule as the type label above: only tipoPessoa 1 gets the individual block.
            if (parceiro.tipoPessoa != 1)
            {
                // Both branches get the 180 by 12 cell size and return the Y below their last
                // value row. PreenchePJ returns its start + 60 and PreenchePF its start + 100.
                Y = PreenchePJ(parceiro, Y, 180, 12);
            }
            else
            {
                Y = PreenchePF(parceiro, Y, 180, 12);
            }


            // CONTATO
            Y = PreencheContatos(parceiro, Y, 180, 12);

            // Each section ends with a break check, so a section header is not started within 20
            // units of the frame bottom.
            Y = VerificaQuebraDePagina(Y);

            // LOCAIS

            Y = PreencheLocais(parceiro, Y, 180, 12);

            // Each call can send Y back to 30 on a new page. The next section always starts from
            // the returned value, never from a Y saved earlier.
            Y = VerificaQuebraDePagina(Y);

            // SOCIOS

            Y = PreencheSocios(parceiro, Y, 180, 12);

            Y = VerificaQuebraDePagina(Y);

            // TIPO DO PARCEIRO

            Y = PreencheTipoDeParceiro(parceiro, Y, 180, 12);

            Y = VerificaQuebraDePagina(Y);

            // BENS PATRIMONIAIS

            Y = PreencheBens(parceiro, Y, 180, 12);

            Y = VerificaQuebraDePagina(Y);

            // RECEITAS

            Y = PreencheReceitas(parceiro, Y, 180, 12);

            Y = VerificaQuebraDePagina(Y);

            // REFERENCIAS

            Y = PreencheReferencias(parceiro, Y, 180, 12);

            Y = VerificaQuebraDePagina(Y);

            // PLANO ANUAL SAFRA

            Y = PreenchePlanoSafra(parceiro, Y, 180, 12);

            Y = VerificaQuebraDePagina(Y);

            // OBRAS

            Y = PreencheObras(parceiro, Y, 180, 12);

            Y = VerificaQuebraDePagina(Y);

            // MAQUINARIOS

            Y = PreencheMaquinarios(parceiro, Y, 180, 12);

            Y = VerificaQuebraDePagina(Y);

            // FORNECEDORES

            Y = PreencheFornecedores(parceiro, Y, 100, 12);

            Y = VerificaQuebraDePagina(Y);


            // The signature block is placed at X 500, so the 123-wide image ends at X 623, well
            // inside the frame's right edge at 750.
            X = 500;
            Y += 30;

            // The signature image is a static on the activity. It is cleared after drawing so a
            // later report does not reuse it.
            if (InformacoesDoParceiroPDFActivity.Assinatura != null) 
            {
                // Uses the same 123 by 68 Squeeze box and padding as the header logo, so the
                // signature is scaled to fit and centred.
                this.AdicionaImagemXY(
                   InformacoesDoParceiroPDFActivity.Assinatura,
                   new PDFLocation(X, Y),
                   size: new PDFSize(123, 68),
                   padding: PADDING_1,
                   sizing: PDFImageSizing.Squeeze);

                 InformacoesDoParceiroPDFActivity.Assinatura = null;
            }
            
            // The line and the name are drawn even when no signature image exists.
            Y += 40;

            // The underline is a run of underscores drawn as bold text, not a stroked line, so its
            // length depends on the font's glyph width.
            AdicionaTextoXY("_____________________________", new PDFLocation(X, Y), size: new PDFSize(Width, Height), fonte: COURIER_BOLD_8);

            // The name goes 15 below the underline.
            Y += 15;

            AdicionaTextoXY((nomeAssinatura??"").ToUpper(), new PDFLocation(X, Y), size: new PDFSize(Width, Height), fonte: COURIER_BOLD_8);

            // The trailing 40 leaves room after the name. CreateReport stores the returned value
            // in PosicaoY.
            Y += 40; 
            return Y;
        } 

        /// <summary>
        /// Company block. It has a tax-id column, foundation date and headcount, laid out on the
        /// 270 step inherited from MontaRelatorio.
        /// </summary>
        private float PreenchePJ(Parceiro parceiro, float Y = 0, float Width = 180, float Height = 12)
        {
            float X;
            // Each path through the try and catch assigns this value, so the tax-id label is never
            // empty when it is drawn.
            string _ativarRuc = "";
            try
            {
                // The tax-id label follows configuration: "1" gives RUC, "2" gives RFC, and
                // anything else, a missing setting or a lookup failure gives CNPJ.
                var _confAtivarRuc = new ConfiguracoesBO().GetConfiguracao(CRM.DAO.utils.DCConfiguracao.ATIVAR_RUC);
                // Valor is compared as a string, so variants such as " 1" or "01" do not match and
                // fall through to CNPJ.
                if (_confAtivarRuc?.Valor == "1")
                    _ativarRuc = "RUC";
                else if (_confAtivarRuc?.Valor == "2")
                    _ativarRuc = "RFC";
                else
                    _ativarRuc = "CNPJ";

            }
            catch
            {
                _ativarRuc = "CNPJ";
            }

            // The band and the section title share the same Y. The title is drawn after the band
            // so that it stays visible on top of the grey fill.
            X = 30;

            AdicionaRetanguloXY(
               location: new PDFLocation(X, Y),
               size: new PDFSize(MaxWidth, 15),
               borderColor: iTextSharp.text.Color.BLACK,
               backgroundColor: new iTextSharp.text.Color(System.Drawing.Color.Gainsboro)
           );

            AdicionaTextoXY(
                (TZ.TXT_PESSOAJURIDICA() ?? "").ToUpper(),
                new PDFLocation(X, Y),
                size: new PDFSize(Width, Height),
                fonte: COURIER_BOLD_10,
                alinhamento: PDFTextAlignment.TopLeft
            );

            Y += 20;
            X = 30;

            AdicionaTextoXY(
                _ativarRuc.ToUpper(),
                new PDFLocation(X, Y),
                size: new PDFSize(Width, Height),
                fonte: COURIER_BOLD_8,
                alinhamento: PDFTextAlignment.TopLeft
                );

            Y += 20;
            // A null pessoaJuridica or cnpj draws nothing in the value slot under the tax-id
            // label.
            AdicionaTextoXY(
                 parceiro.pessoaJuridica?.cnpj ?? "",
                new PDFLocation(X, Y),
                size: new PDFSize(Width, Height),
                fonte: COURIER_8,
                foreColor: iTextSharp.text.Color.GRAY,
                alinhamento: PDFTextAlignment.TopLeft
            );


            // With the inherited 270 step, the three columns fall at X 30, 300 and 570, lining up
            // under the header fields that MontaRelatorio drew.
            X += Espacamento;
            Y -= 20;
            AdicionaTextoXY(
                (TZ.TXT_DATA() + " " + TZ.TXT_FUNDACAO()).ToUpper(),
                new PDFLocation(X, Y),
                size: new PDFSize(Width, Height),
                fonte: COURIER_BOLD_8,
                alinhamento: PDFTextAlignment.TopLeft
                );

            Y += 20;

            // An empty string when either the company data or its date is absent, so the date
            // column stays blank instead of throwing.
            string dtFundacao = parceiro.pessoaJuridica != null ? (parceiro.pessoaJuridica.dataFundacao != null? parceiro.pessoaJuridica.dataFundacao.Value.ToShortDateString():"") : "";
            AdicionaTextoXY(
               dtFundacao,
                new PDFLocation(X, Y),
                size: new PDFSize(Width, Height),
                fonte: COURIER_8,
                foreColor: iTextSharp.text.Color.GRAY,
                alinhamento: PDFTextAlignment.TopLeft
            );


            X += Espacamento;
            Y -= 20;
            AdicionaTextoXY(
                (TZ.TXT_NUMERO() + " " + TZ.TXT_FUNCIONARIOS()).ToUpper(),
                new PDFLocation(X, Y),
                size: new PDFSize(Width, Height),
                fonte: COURIER_BOLD_8,
                alinhamento: PDFTextAlignment.TopLeft
                );

            Y += 20;
            // The ?. makes the left side a bool? that is null when pessoaJuridica is missing.
            // Comparing it with true treats null like false, so the cell stays blank instead of
            // dereferencing null.
            AdicionaTextoXY(
                 parceiro.pessoaJuridica?.numeroFuncionarios.HasValue == true ? parceiro.pessoaJuridica.numeroFuncionarios.ToString() : "",
                new PDFLocation(X, Y),
                size: new PDFSize(Width, Height),
                fonte: COURIER_8,
                foreColor: iTextSharp.text.Color.GRAY,
                alinhamento: PDFTextAlignment.TopLeft
            );

            // Each column goes down 20 for its value and back up 20 for the next label. The block
            // therefore ends with the band at start, labels at +20, values at +40, and a return of
            // start + 60.
            Y += 20;


            return Y;
        }

        /// <summary>
        /// Individual block with two rows of fields on a 118-unit step. Two gaps are widened by +40
        /// for the longer origin and city values.
        /// </summary>
        private float PreenchePF(Parceiro parceiro, float Y = 0, float Width = 180, float Height = 12)
        {
            float X;
            // Compared against sexo below. A value of 1 shows the masculine text, and any other
            // non-null value shows the feminine text.
            int _valueMasculino = 1;
            string _ativarRuc = "";
            try
            {
                var _confAtivarRuc = new ConfiguracoesBO().GetConfiguracao(CRM.DAO.utils.DCConfiguracao.ATIVAR_RUC);
                // Same label rule as PreenchePJ, except the default here is CPF.
                if (_confAtivarRuc?.Valor == "1")
                    _ativarRuc = "RUC";
                else if (_confAtivarRuc?.Valor == "2")
                    _ativarRuc = "RFC";
                else
                    _ativarRuc = "CPF";

            }
            catch
            {
                _ativarRuc = "CPF";
            }

            // Unlike PreenchePJ, this block sets its own step. The 118 spacing, with two gaps
            // widened by 40, places six columns between X 30 and 660 on each row.
            Espacamento = 118;
            X = 30;
            AdicionaRetanguloXY(
              location: new PDFLocation(X, Y),
              size: new PDFSize(MaxWidth, 15),
              borderColor: iTextSharp.text.Color.BLACK,
              backgroundColor: new iTextSharp.text.Color(System.Drawing.Color.Gainsboro)
          );

            AdicionaTextoXY(
                (TZ.TXT_PESSOAFISICA() ?? "").ToUpper(),
                new PDFLocation(X, Y),
                size: new PDFSize(Width, Height),
                fonte: COURIER_BOLD_10,
                alinhamento: PDFTextAlignment.TopLeft
            );

            Y += 20;

            X = 30;
            AdicionaTextoXY(
                    _ativarRuc.ToUpper(),
                new PDFLocation(X, Y),
                size: new PDFSize(Width, Height),
                fonte: COURIER_BOLD_8,
                alinhamento: PDFTextAlignment.TopLeft
                );

            Y += 20;
            AdicionaTextoXY(
                 parceiro.pessoaFisica?.cpf ?? "",
                new PDFLocation(X, Y),
                size: new PDFSize(Width, Height),
                fonte: COURIER_8,
                foreColor: iTextSharp.text.Color.GRAY,
                alinhamento: PDFTextAlignment.TopLeft
            );


            X += Espacamento;
            Y -= 20;
            AdicionaTextoXY(
                (TZ.TXT_SEXO() ?? "").ToUpper(),
                new PDFLocation(X, Y),
                size: new PDFSize(Width, Height),
                fonte: COURIER_BOLD_8,
                alinhamento: PDFTextAlignment.TopLeft
                );

            Y += 20;
            // A missing pessoaFisica or sexo leaves the cell blank. The two gender texts are drawn
            // as TZ returns them, without upper-casing.
            AdicionaTextoXY(
                 parceiro.pessoaFisica?.sexo == null? "" : (parceiro.pessoaFisica.sexo == _valueMasculino ? TZ.TXT_SEXO_MASCULINO_PESSOA() : TZ.TXT_SEXO_FEMININO_PESSOA()),
                new PDFLocation(X, Y),
                size: new PDFSize(Width, Height),
                fonte: COURIER_8,
                foreColor: iTextSharp.text.Color.GRAY,
                alinhamento: PDFTextAlignment.TopLeft
            );


            X += Espacamento;
            Y -= 20;
            AdicionaTextoXY(
                (TZ.TXT_ESTADOCIVIL() ?? "").ToUpper(),
                new PDFLocation(X, Y),
                size: new PDFSize(Width, Height),
                fonte: COURIER_BOLD_8,
                alinhamento: PDFTextAlignment.TopLeft
                );

            Y += 20;
            // The ?. chain stops at a null pessoaFisica or estadoCivil, and the empty fallback
            // then leaves the cell blank.
            AdicionaTextoXY(
                parceiro.pessoaFisica?.estadoCivil?.ToString() ?? "",
                new PDFLocation(X, Y),
                size: new PDFSize(Width, Height),
                fonte: COURIER_8,
                foreColor: iTextSharp.text.Color.GRAY,
                alinhamento: PDFTextAlignment.TopLeft
            );


            X += Espacamento;
            Y -= 20;
            AdicionaTextoXY(
                (TZ.TXT_ORIGEM() + " " + TZ.TXT_CADASTRO()).ToUpper(),
                new PDFLocation(X, Y),
                size: new PDFSize(Width, Height),
                fonte: COURIER_BOLD_8,
                alinhamento: PDFTextAlignment.TopLeft
                );

            Y += 20;
            AdicionaTextoXY(
                 parceiro.pessoaFisica?.TipoOrigemClienteOportunidade?.ToString() ?? "",
                new PDFLocation(X, Y),
                size: new PDFSize(Width, Height),
                fonte: COURIER_8,
                foreColor: iTextSharp.text.Color.GRAY,
                alinhamento: PDFTextAlignment.TopLeft
            );


            // The extra 40 widens the gap after the origin column. Example: X goes 30, 148, 266,
            // 384, then 542, then 660.
            X += Espacamento + 40;
            Y -= 20;
            AdicionaTextoXY(
                (TZ.TXT_CIDADE() ?? "").ToUpper(),
                new PDFLocation(X, Y),
                size: new PDFSize(Width, Height),
                fonte: COURIER_BOLD_8,
                alinhamento: PDFTextAlignment.TopLeft
                );

            Y += 20;

            // Always contains " - " even when both parts are missing, so this column is never
            // blank.
            string cidadeNascimento = parceiro.pessoaFisica?.cidadeNascimento ?? "";
            cidadeNascimento += " - ";
            // Concatenating a null UF adds nothing, so a city with no UF shows as the city
            // followed by " - ".
            cidadeNascimento += parceiro.pessoaFisica?.UFNascimento;

            AdicionaTextoXY(
                 cidadeNascimento,
                new PDFLocation(X, Y),
                size: new PDFSize(Width, Height),
                fonte: COURIER_8,
                foreColor: iTextSharp.text.Color.GRAY,
                alinhamento: PDFTextAlignment.TopLeft
            );


            X += Espacamento;
            Y -= 20;
            AdicionaTextoXY(
                (TZ.TXT_NACIONALIDADE() ?? "").ToUpper(),
                new PDFLocation(X, Y),
                size: new PDFSize(Width, Height),
                fonte: COURIER_BOLD_8,
                alinhamento: PDFTextAlignment.TopLeft
                );

            Y += 20;
            AdicionaTextoXY(
                 parceiro.pessoaFisica?.paisNacionalidade ?? "",
                new PDFLocation(X, Y),
                size: new PDFSize(Width, Height),
                fonte: COURIER_8,
                foreColor: iTextSharp.text.Color.GRAY,
                alinhamento: PDFTextAlignment.TopLeft
            );

            // Resets the step for the second row, which starts again at X 30.
            Espacamento = 118;
            // Y trace for this block: band at start, first label row at +20, values at +40, second
            // label row at +60, values at +80. The method returns start + 100.
            Y += 20;
            X = 30;
            AdicionaTextoXY(
                (TZ.TXT_DATANASCIMENTO() ?? "").ToUpper(),
                new PDFLocation(X, Y),
                size: new PDFSize(Width, Height),
                fonte: COURIER_BOLD_8,
                alinhamento: PDFTextAlignment.TopLeft
            );

            Y += 20;

            string dtNascimento = parceiro.pessoaFisica != null ? (parceiro.pessoaFisica.datanascimento != null? parceiro.pessoaFisica.datanascimento.Value.ToShortDateString():""): "";
            AdicionaTextoXY(
                 dtNascimento,
                new PDFLocation(X, Y),
                size: new PDFSize(Width, Height),
                fonte: COURIER_8,
                foreColor: iTextSharp.text.Color.GRAY,
                alinhamento: PDFTextAlignment.TopLeft);

            // Second-row X positions are 30 for the birth date, 148, then 306 after the extra 40,
            // 424, and finally 582 after another extra 40.
            X += Espacamento;
            Y -= 20;
            AdicionaTextoXY(
                (TZ.TXT_POLITICAMENTE_EXPOSTA() ?? "").ToUpper(),
                new PDFLocation(X, Y),
                size: new PDFSize(Width, Height),
                fonte: COURIER_BOLD_8,
                alinhamento: PDFTextAlignment.TopLeft
                );

            Y += 20;
            // Only a value of 1 prints TXT_SIM. A null pessoaFisica or any other value prints
            // TXT_NAO, so this is the one cell in the block that is never blank.
            AdicionaTextoXY(
                parceiro.pessoaFisica?.PessoaPoliticamenteExposta == 1 ? TZ.TXT_SIM() : TZ.TXT_NAO(),
                new PDFLocation(X, Y),
                size: new PDFSize(Width, Height),
                fonte: COURIER_8,
                foreColor: iTextSharp.text.Color.GRAY,
                alinhamento: PDFTextAlignment.TopLeft
            );

            X += Espacamento + 40;
            Y -= 20;
            AdicionaTextoXY(
                (TZ.TXT_RG() ?? "").ToUpper(),
                new PDFLocation(X, Y),
                size: new PDFSize(Width, Height),
                fonte: COURIER_BOLD_8,
                alinhamento: PDFTextAlignment.TopLeft
                );

            Y += 20;
            AdicionaTextoXY(
                 parceiro.pessoaFisica?.rg?.ToString() ?? "",
                new PDFLocation(X, Y),
                size: new PDFSize(Width, Height),
                fonte: COURIER_8,
                foreColor: iTextSharp.text.Color.GRAY,
                alinhamento: PDFTextAlignment.TopLeft
            );

            X += Espacamento;
            Y -= 20;
            AdicionaTextoXY(
                (TZ.TXT_TELEFONETRABALHO() ?? "").ToUpper(),
                new PDFLocation(X, Y),
                size: new PDFSize(Width, Height),
                fonte: COURIER_BOLD_8,
                alinhamento: PDFTextAlignment.TopLeft
                );

            Y += 20;
            AdicionaTextoXY(
                 parceiro.pessoaFisica?.foneTrabalho ?? "",
                new PDFLocation(X, Y),
                size: new PDFSize(Width, Height),
                fonte: COURIER_8,
                foreColor: iTextSharp.text.Color.GRAY,
                alinhamento: PDFTextAlignment.TopLeft
            );


            X += Espacamento + 40;
            Y -= 20;
            AdicionaTextoXY(
                (TZ.TXT_TELEFONECELULAR() ?? "").ToUpper(),
                new PDFLocation(X, Y),
                size: new PDFSize(Width, Height),
                fonte: COURIER_BOLD_8,
                alinhamento: PDFTextAlignment.TopLeft
                );

            Y += 20;
            AdicionaTextoXY(
                 parceiro.pessoaFisica?.celular ?? "",
                new PDFLocation(X, Y),
                size: new PDFSize(Width, Height),
                fonte: COURIER_8,
                foreColor: iTextSharp.text.Color.GRAY,
                alinhamento: PDFTextAlignment.TopLeft
            );
            Y += 20;
            return Y;
        }
        
        /// <summary>
        /// Contact table. The header and band are always drawn, and the column titles and rows only
        /// when contacts exist. Columns sit at X 30, 180, 410 and 560.
        /// </summary>
        private float PreencheContatos(Parceiro parceiro, float Y = 0, float Width = 180, float Height = 12)
        {

            // The headers and every row apply the same increments from X 30: 150, then 230, then
            // 150. This keeps each cell under its title, and changing one side without the other
            // would misalign the table.
            Espacamento = 150;
            float X;

            X = 30;

            AdicionaRetanguloXY(
               location: new PDFLocation(X, Y),
               size: new PDFSize(MaxWidth, 15),
               borderColor: iTextSharp.text.Color.BLACK,
               backgroundColor: new iTextSharp.text.Color(System.Drawing.Color.Gainsboro)
           );

            AdicionaTextoXY(
                (TZ.TXT_CONTATOS() ?? "").ToUpper(),
                new PDFLocation(X, Y),
                size: new PDFSize(Width, Height),
                fonte: COURIER_BOLD_10,
                alinhamento: PDFTextAlignment.TopLeft
            );

            Y += 20;



            // For a null or empty list, only the band and title are drawn, and Y has already moved
            // 20 past them.
            if (parceiro.listContato != null && parceiro.listContato.Count > 0)
            {
                
                X = 30;

                AdicionaTextoXY(
                    (TZ.TXT_NOME() ?? "").ToUpper(),
                    new PDFLocation(X, Y),
                    size: new PDFSize(Width, Height),
                    fonte: COURIER_BOLD_8,
                    alinhamento: PDFTextAlignment.TopLeft
                    );

                X += Espacamento;

                AdicionaTextoXY( 
                    (TZ.TXT_EMAIL() ?? "").ToUpper(),
                new PDFLocation(X, Y),
                size: new PDFSize(Width, Height),
                fonte: COURIER_BOLD_8,
                alinhamento: PDFTextAlignment.TopLeft
                );
                // The e-mail column gets an extra 80 because addresses run longer than names.
                X += Espacamento + 80;

                AdicionaTextoXY(
                     (TZ.TXT_TELEFONE() ?? "").ToUpper(),
                    new PDFLocation(X, Y),
                    size: new PDFSize(Width, Height),
                    fonte: COURIER_BOLD_8,
                    alinhamento: PDFTextAlignment.TopLeft
                    );
                X += Espacamento;
                   
                AdicionaTextoXY(
                     (TZ.TXT_CELULAR() ?? "").ToUpper(),
                    new PDFLocation(X, Y),
                    size: new PDFSize(Width, Height),
                    fonte: COURIER_BOLD_8,
                    alinhamento: PDFTextAlignment.TopLeft
                    );
                X += Espacamento;


                Y += 20;


                // Each row's fields are upper-cased. Null fields become empty strings and are
                // skipped, leaving gaps in the row.
                foreach (var Contato in parceiro.listContato)
                {
                    X = 30;
                    AdicionaTextoXY(
                            (Contato.nome ?? "").ToUpper(),
                            new PDFLocation(X, Y),
                            size: new PDFSize(Width, Height),
                            fonte: COURIER_BOLD_8,
                            foreColor: iTextSharp.text.Color.GRAY,
                            alinhamento: PDFTextAlignment.TopLeft
                        );

                    X += Espacamento;

                    AdicionaTextoXY(
                            (Contato.email ?? "").ToUpper(),
                        new PDFLocation(X, Y),
                        size: new PDFSize(Width, Height),
                        fonte: COURIER_BOLD_8,
                        foreColor: iTextSharp.text.Color.GRAY,
                        alinhamento: PDFTextAlignment.TopLeft
                    );

                    X += Espacamento + 80;

                    AdicionaTextoXY(
                            (Contato.telefone ?? "").ToUpper(),
                        new PDFLocation(X, Y),
                        size: new PDFSize(Width, Height),
                        fonte: COURIER_BOLD_8,
                        foreColor: iTextSharp.text.Color.GRAY,
                        alinhamento: PDFTextAlignment.TopLeft
                            );

                    X += Espacamento;

                    AdicionaTextoXY(
                            (Contato.celular ?? "").ToUpper(),
                        new PDFLocation(X, Y),
                        size: new PDFSize(Width, Height),
                        fonte: COURIER_BOLD_8,
                        foreColor: iTextSharp.text.Color.GRAY,
                        alinhamento: PDFTextAlignment.TopLeft
                            );
                    X += Espacamento;

                    Y += 20;

                    // Checked after every row, so a long contact list continues on a new page with
                    // its frame.
                    Y = VerificaQuebraDePagina(Y);
                }
            }
            return Y;
        }

        /// <summary>
        /// For each location: a band with its name, fields in rows of up to four columns, then
        /// restrictions and properties with their fields and herds. X indents of 30, 40, 50 and 60
        /// show nesting.
        /// </summary>
        private float PreencheLocais(Parceiro parceiro, float Y = 0, float Width = 180, float Height = 12)
        {

            // The property tables inside each location use this 180 step as well, and the property
            // block sets it to 180 again before drawing them.
            Espacamento = 180;
            float X;

            X = 30;

            AdicionaRetanguloXY(
               location: new PDFLocation(X, Y),
               size: new PDFSize(MaxWidth, 15),
               borderColor: iTextSharp.text.Color.BLACK,
               backgroundColor: new iTextSharp.text.Color(System.Drawing.Color.Gainsboro)
           );

            AdicionaTextoXY(
                (TZ.TXT_LOCAIS() ?? "").ToUpper(),
                new PDFLocation(X, Y),
                size: new PDFSize(Width , Height),
                fonte: COURIER_BOLD_10,
                alinhamento: PDFTextAlignment.TopLeft
            );

            Y += 20;


            if (parceiro.listLocal != null && parceiro.listLocal.Count > 0)
            {

                // Each location gets its own grey band carrying its description in bold. Indented
                // fields at X 40 follow, then the optional restrictions and properties.
                foreach (var Local in parceiro.listLocal)
                {




                    // LINHA LOCAL DESCRIÇÃO
                    X = 30;

                    AdicionaRetanguloXY(
                      location: new PDFLocation(X, Y),
                      size: new PDFSize(MaxWidth, 15),
                      borderColor: iTextSharp.text.Color.BLACK,
                      backgroundColor: new iTextSharp.text.Color(System.Drawing.Color.Gainsboro)
                  );

                    AdicionaTextoXY(
                        (Local.Descricao ?? "").ToUpper(),
                        new PDFLocation(X, Y),
                        size: new PDFSize(Width, Height),
                        fonte: COURIER_BOLD_8,
                        alinhamento: PDFTextAlignment.TopLeft
                        );

                    Y += 20;

                    // First field row, with city, e-mail, phone and tax id at X 40, 220, 430 and
                    // 610.
                    X = 40;

                    AdicionaTextoXY(
                        (TZ.TXT_CIDADE() ?? "").ToUpper(),
                        new PDFLocation(X, Y),
                        size: new PDFSize(Width, Height),
                        fonte: COURIER_BOLD_8,
                        alinhamento: PDFTextAlignment.TopLeft
                        );


                    Y += 20;
                    AdicionaTextoXY(
                         (Local.CidadeEntidade_Descricao?? ""),
                        new PDFLocation(X, Y),
                        size: new PDFSize(Width, Height),
                        fonte: COURIER_8,
                        foreColor: iTextSharp.text.Color.GRAY,
                        alinhamento: PDFTextAlignment.TopLeft
                    );

                    X += Espacamento;
                    Y -= 20 ;
                    AdicionaTextoXY(
                        (TZ.TXT_EMAIL() ?? "").ToUpper(),
                        new PDFLocation(X, Y),
                        size: new PDFSize(Width, Height),
                        fonte: COURIER_BOLD_8,
                        alinhamento: PDFTextAlignment.TopLeft
                        );
                    Y += 20;
                    AdicionaTextoXY(
                         (Local.Email ?? ""),
                        new PDFLocation(X, Y),
                        size: new PDFSize(Width, Height),
                        fonte: COURIER_8,
                        foreColor: iTextSharp.text.Color.GRAY,
                        alinhamento: PDFTextAlignment.TopLeft
                    );

                    // The +30 gives the e-mail column more room, so the phone column lands at X
                    // 430.
                    X += Espacamento + 30;

                    Y -= 20;
                    AdicionaTextoXY(
                        (TZ.TXT_TELEFONE() ?? "").ToUpper(),
                        new PDFLocation(X, Y),
                        size: new PDFSize(Width, Height),
                        fonte: COURIER_BOLD_8,
                        alinhamento: PDFTextAlignment.TopLeft
                        );


                    Y += 20;

                    AdicionaTextoXY(
                           (Local.Telefone ?? ""),
                        new PDFLocation(X, Y),
                        size: new PDFSize(Width, Height),
                        fonte: COURIER_8,
                        foreColor: iTextSharp.text.Color.GRAY,
                        alinhamento: PDFTextAlignment.TopLeft
                    );

                    X += Espacamento;
                    Y -= 20;
                    AdicionaTextoXY(
                        (TZ.TXT_CNPJ() ?? "").ToUpper(),
                        new PDFLocation(X, Y),
                        size: new PDFSize(Width, Height),
                        fonte: COURIER_BOLD_8,
                        alinhamento: PDFTextAlignment.TopLeft
                        );

                    Y += 20;

                    AdicionaTextoXY(
                           (Local.CNPJ ?? ""),
                        new PDFLocation(X, Y),
                        size: new PDFSize(Width, Height),
                        fonte: COURIER_8,
                        foreColor: iTextSharp.text.Color.GRAY,
                        alinhamento: PDFTextAlignment.TopLeft
                    );
                    // Latitude and longitude go on the next row at X 40 and 220, again as label
                    // rows with their values 20 below.
                    Y += 20;

                    X = 40;

                    AdicionaTextoXY(
                        (TZ.TXT_LATITUDE() ?? "").ToUpper(),
                        new PDFLocation(X, Y),
                        size: new PDFSize(Width, Height),
                        fonte: COURIER_BOLD_8,
                        alinhamento: PDFTextAlignment.TopLeft
                        );

                    Y += 20;
                    AdicionaTextoXY(
                         (Local.Latitude ?? ""),
                        new PDFLocation(X, Y),
                        size: new PDFSize(Width, Height),
                        fonte: COURIER_8,
                        foreColor: iTextSharp.text.Color.GRAY,
                        alinhamento: PDFTextAlignment.TopLeft
                    );

                    X += Espacamento;
                    Y -= 20;
                    AdicionaTextoXY(
                        (TZ.TXT_LONGITUDE() ?? "").ToUpper(),
                        new PDFLocation(X, Y),
                        size: new PDFSize(Width, Height),
                        fonte: COURIER_BOLD_8,
                        alinhamento: PDFTextAlignment.TopLeft
                        );
                    Y += 20;
                    AdicionaTextoXY(
                         (Local.Longitude ?? ""),
                        new PDFLocation(X, Y),
                        size: new PDFSize(Width, Height),
                        fonte: COURIER_8,
                        foreColor: iTextSharp.text.Color.GRAY,
                        alinhamento: PDFTextAlignment.TopLeft
                    );
                    Y += 20;

                    // The observation label and its wrapped text start at X 40 and span 700 units,
                    // ending at 740, inside the frame's right edge at 750.
                    X = 40;

                    AdicionaTextoXY(
                        (TZ.TXT_OBSERVACAO() ?? "").ToUpper(),
                        new PDFLocation(X, Y),
                        size: new PDFSize(Width, Height),
                        fonte: COURIER_BOLD_8,
                        alinhamento: PDFTextAlignment.TopLeft
                        );

                    Y += 20;
                    // Observation text wraps over a 700-wide area, so its height cannot be known
                    // from the row alone.
                    AdicionaTextoXY(
                         (Local.Observacao ?? ""),
                        new PDFLocation(X, Y),
                        size: new PDFSize(700, Height),
                        fonte: COURIER_8,
                        foreColor: iTextSharp.text.Color.GRAY,
                        alinhamento: PDFTextAlignment.TopLeft,
                        multiline: true
                    );

                    // This 20 moves past the first line of the observation. The line below then
                    // adds room for longer text by character count, since AdicionaTextoXY does not
                    // return the height it measured.
                    Y += 20;
                    // Adds 15 per full 100 characters beyond the first line. Example: 250
                    // characters gives (250 / 100) * 15 = 30 extra. Integer division ignores the
                    // remainder.
                    Y += Local.Observacao != null && Local.Observacao.Length > 100 ? (Local.Observacao.Length / 100) * 15 : 0;

                    //LOCALTIPORESTRICAO
                    if (Local.ListaLocalTipoRestricao != null && Local.ListaLocalTipoRestricao.Count > 0)
                    {
                        // The restrictions band starts at X 30 and is 710 wide, so it ends at 740.
                        X = 30;

                        // This band is 10 narrower than the section bands.
                        AdicionaRetanguloXY(
                          location: new PDFLocation(X, Y),
                          size: new PDFSize(MaxWidth - 10, 15),
                          borderColor: iTextSharp.text.Color.BLACK,
                          backgroundColor: new iTextSharp.text.Color(System.Drawing.Color.Gainsboro)
                        );

                        AdicionaTextoXY(
                            (TZ.TXT_RESTRICOESDOLOCAL() ?? "").ToUpper(),
                            new PDFLocation(X, Y),
                            size: new PDFSize(Width, Height),
                            fonte: COURIER_BOLD_8,
                            alinhamento: PDFTextAlignment.TopLeft
                            );

  
                        // Y is advanced before each entry, so the first restriction sits 20 below
                        // the band title.
                        foreach (var localTipoRestricao in Local.ListaLocalTipoRestricao)
                        {
                            Y += 20;

                            AdicionaTextoXY(
                                 (localTipoRestricao.DescricaoTipoRestricaoParceiro ?? ""),
                                new PDFLocation(X, Y),
                                size: new PDFSize((MaxWidth - 20), Height),
                                fonte: COURIER_8,
                                foreColor: iTextSharp.text.Color.GRAY,
                                alinhamento: PDFTextAlignment.TopLeft,
                                multiline: true
                            );

                            Y = VerificaQuebraDePagina(Y);
                        }
                    }
                    // FIM LOCALTIPORESTRICAO



                    Y += 20;
                    //VINCULOIMOBILIARIO
                    if (Local.listVinculoImobiliario != null && Local.listVinculoImobiliario.Count > 0)
                    {
                        // The property bands start at X 40 and are 710 wide, so their right edge
                        // is 750, level with the frame's right edge.
                        Espacamento = 180;
                        X = 40;
                        AdicionaRetanguloXY(
                          location: new PDFLocation(X, Y),
                          size: new PDFSize(MaxWidth - 10, 15),
                          borderColor: iTextSharp.text.Color.BLACK,
                          backgroundColor: new iTextSharp.text.Color(System.Drawing.Color.Gainsboro)
                        );

                        AdicionaTextoXY(
                            (TZ.TXT_PROPRIEDADES() ?? "").ToUpper(),
                            new PDFLocation(X, Y),
                            size: new PDFSize(Width, Height),
                            fonte: COURIER_BOLD_10,
                            alinhamento: PDFTextAlignment.TopLeft
                            );

  
                        // Each property advances Y by 20 before its band, and then by the rows of
                        // its own field and herd tables.
                        foreach (var propriedade in Local.listVinculoImobiliario)
                        {

                            // LINHA PROPRIEDADE NOME
                            Y += 20;
                            X = 40;
                            AdicionaRetanguloXY(
                              location: new PDFLocation(X, Y),
                              size: new PDFSize(MaxWidth - 10, 15),
                              borderColor: iTextSharp.text.Color.BLACK,
                              backgroundColor: new iTextSharp.text.Color(System.Drawing.Color.Gainsboro)
                            );
                            // PropriedadeEntidade is dereferenced without a check here and in the
                            // lines below. Each link must have it.
                            AdicionaTextoXY((propriedade.PropriedadeEntidade.descricao ?? "").ToUpper(),
                            new PDFLocation(X, Y),
                            size: new PDFSize(Width, Height),
                            fonte: COURIER_BOLD_8,
                            alinhamento: PDFTextAlignment.TopLeft
                            );


                            Y += 20;
                            // Property details indent to X 50, with the type at 50 and the total
                            // area at 230 after the 180 step.
                            X = 50;

                            AdicionaTextoXY(
                                (TZ.TXT_TIPO() ?? "").ToUpper(),
                                new PDFLocation(X, Y),
                                size: new PDFSize(Width, Height),
                                fonte: COURIER_BOLD_8,
                                alinhamento: PDFTextAlignment.TopLeft
                                );


                            Y += 20;
                            // A null PosseEntidade selects TXT_ARRENDADA, and any non-null value
                            // selects the Arrendatario string resource.
                            AdicionaTextoXY(
                                 propriedade.PropriedadeEntidade.PosseEntidade == null ? TZ.TXT_ARRENDADA() : Android.App.Application.Context.Resources.GetString(Resource.String.Arrendatario),
                                new PDFLocation(X, Y),
                                size: new PDFSize(Width, Height),
                                fonte: COURIER_8,
                                foreColor: iTextSharp.text.Color.GRAY,
                                alinhamento: PDFTextAlignment.TopLeft
                            );

                            X += Espacamento;
                            Y -= 20;
                            AdicionaTextoXY(
                                (TZ.TXT_AREA_TOTAL() ?? "").ToUpper(),
                                new PDFLocation(X, Y),
                                size: new PDFSize(Width, Height),
                                fonte: COURIER_BOLD_8,
                                alinhamento: PDFTextAlignment.TopLeft
                                );
                            Y += 20;
                            // A missing areaTotal shows " - " in place of the number, followed by
                            // a space and the unit abbreviation. A present value uses the general
                            // format with MascaraNumerica's separators.
                            AdicionaTextoXY(
                                 (propriedade.PropriedadeEntidade.areaTotal?.ToString(MascaraNumerica) ?? " - ") + " " + propriedade.PropriedadeEntidade.UnidadeDeMedidaEntidade.Sigla,
                                new PDFLocation(X, Y),
                                size: new PDFSize(Width, Height),
                                fonte: COURIER_8,
                                foreColor: iTextSharp.text.Color.GRAY,
                                alinhamento: PDFTextAlignment.TopLeft
                            );





                            // TALHAO
                            X = 40;

                            Y += 20;

                            // Checked before the field and herd tables so their titles do not
                            // start at the bottom of a page.
                            Y = VerificaQuebraDePagina(Y);

                            // The field table's name, area type, area and cultivable columns sit
                            // at X 60, 240, 420 and 600, with titles and rows using the same
                            // steps.
                            if (propriedade.PropriedadeEntidade.ListaTalhaoFisico != null && propriedade.PropriedadeEntidade.ListaTalhaoFisico.Count > 0)
                            {
                                AdicionaTextoXY(
                               (TZ.TXT_AREAS() ?? "").ToUpper(),
                               new PDFLocation(X, Y),
                               size: new PDFSize(Width, Height),
                               fonte: COURIER_BOLD_8,
                               alinhamento: PDFTextAlignment.TopLeft
                               );

                                // The column titles indent to 60, one level deeper than the areas
                                // label at 40.
                                X = 60;
                                Y += 20;

                                AdicionaTextoXY(
                               (TZ.TXT_NOME() ?? "").ToUpper(),
                               new PDFLocation(X, Y),
                               size: new PDFSize(Width, Height),
                               fonte: COURIER_BOLD_8,
                               alinhamento: PDFTextAlignment.TopLeft
                               );

                                X += Espacamento;

                                AdicionaTextoXY(
                                    (TZ.TXT_TIPO() + " " + TZ.TXT_AREA()).ToUpper(),
                                new PDFLocation(X, Y),
                                size: new PDFSize(Width, Height),
                                fonte: COURIER_BOLD_8,
                                alinhamento: PDFTextAlignment.TopLeft
                                );
                                X += Espacamento;

                                AdicionaTextoXY(
                                  (TZ.TXT_AREA() ?? "").ToUpper(),
                                new PDFLocation(X, Y),
                                size: new PDFSize(Width, Height),
                                fonte: COURIER_BOLD_8,
                                alinhamento: PDFTextAlignment.TopLeft
                                );
                                X += Espacamento;
                                AdicionaTextoXY(
                                    (TZ.TXT_CULTIVAVEL() ?? "").ToUpper(),
                                new PDFLocation(X, Y),
                                size: new PDFSize(Width, Height),
                                fonte: COURIER_BOLD_8,
                                alinhamento: PDFTextAlignment.TopLeft
                                );


                                // Y advances before each row, so the first field sits 20 below the
                                // column titles. A break check follows every row.
                                foreach (var talhao in propriedade.PropriedadeEntidade.ListaTalhaoFisico)
                                {
                                    X = 60;
                                    Y += 20;
                                    AdicionaTextoXY(
                                        talhao.Nome ?? "",
                                        new PDFLocation(X, Y),
                                        size: new PDFSize(Width, Height),
                                        fonte: COURIER_8,
                                        foreColor: iTextSharp.text.Color.GRAY,
                                        alinhamento: PDFTextAlignment.TopLeft
                                    );

                                    X += Espacamento;

                                    AdicionaTextoXY(
                                        talhao.TipoDeAreaDescricao ?? "",
                                        new PDFLocation(X, Y),
                                        size: new PDFSize(Width, Height),
                                        fonte: COURIER_8,
                                        foreColor: iTextSharp.text.Color.GRAY,
                                        alinhamento: PDFTextAlignment.TopLeft
                                    );
                                    X += Espacamento;

                                    // The area is formatted with MascaraNumerica and joined to the
                                    // unit abbreviation with a space between them.
                                    AdicionaTextoXY(
                                        (talhao.Area.ToString(MascaraNumerica) + " " + talhao.siglaUnidadeDeMedida),
                                    new PDFLocation(X, Y),
                                    size: new PDFSize(Width, Height),
                                    fonte: COURIER_8,
                                    foreColor: iTextSharp.text.Color.GRAY,
                                    alinhamento: PDFTextAlignment.TopLeft
                                    );

                                    X += Espacamento;

                                    AdicionaTextoXY(
                                        talhao.CultivavelDescricao ?? "",
                                        new PDFLocation(X, Y),
                                        size: new PDFSize(Width, Height),
                                        fonte: COURIER_8,
                                        foreColor: iTextSharp.text.Color.GRAY,
                                        alinhamento: PDFTextAlignment.TopLeft
                                    );

                                    X += Espacamento;

                                    Y = VerificaQuebraDePagina(Y);
                                }

                                // Leaves a 20-unit gap after the field table, before the herd
                                // table or the next property.
                                Y += 20;




                            }

                            // VISTORIA ANIMAL
                            if (propriedade.PropriedadeEntidade.ListaVistoriaRebanhoLeiteiro != null && propriedade.PropriedadeEntidade.ListaVistoriaRebanhoLeiteiro.Count > 0)
                            {
                                // The herd table starts 20 lower, with its label at X 40 and its
                                // type, animal count and weight columns at 60, 240 and 420.
                                Y += 20;
                                X = 40;

                                AdicionaTextoXY(
                               (TZ.TXT_REBANHO() ?? "").ToUpper(),
                               new PDFLocation(X, Y),
                               size: new PDFSize(Width, Height),
                               fonte: COURIER_BOLD_8,
                               alinhamento: PDFTextAlignment.TopLeft
                               );

                                X = 60;
                                Y += 20;

                                AdicionaTextoXY(
                               (TZ.TXT_TIPO() ?? "").ToUpper(),
                               new PDFLocation(X, Y),
                               size: new PDFSize(Width, Height),
                               fonte: COURIER_BOLD_8,
                               alinhamento: PDFTextAlignment.TopLeft
                               );

                                X += Espacamento;

                                AdicionaTextoXY(
                                    (TZ.TXT_NUMERODEANIMAIS() ?? "").ToUpper(),
                                new PDFLocation(X, Y),
                                size: new PDFSize(Width, Height),
                                fonte: COURIER_BOLD_8,
                                alinhamento: PDFTextAlignment.TopLeft
                                );
                                X += Espacamento;

                                AdicionaTextoXY(
                                    (TZ.TXT_REBANHO_PESOUNIDADEANIMAL() ?? "").ToUpper(),
                                new PDFLocation(X, Y),
                                size: new PDFSize(Width, Height),
                                fonte: COURIER_BOLD_8,
                                alinhamento: PDFTextAlignment.TopLeft
                                );
                                
                                foreach (var vistoria in propriedade.PropriedadeEntidade.ListaVistoriaRebanhoLeiteiro)
                                {
                                    X = 60;
                                    Y += 20;
                                    AdicionaTextoXY(
                                        vistoria.Descricao_TipoAnimal ?? "",
                                        new PDFLocation(X, Y),
                                        size: new PDFSize(Width, Height),
                                        fonte: COURIER_8,
                                        foreColor: iTextSharp.text.Color.GRAY,
                                        alinhamento: PDFTextAlignment.TopLeft
                                    );

                                    X += Espacamento;

                                    // string.Format writes a null N_Animais as an empty string,
                                    // which AdicionaTextoXY then skips.
                                    AdicionaTextoXY(
                                         string.Format("{0}", vistoria.N_Animais),
                                        new PDFLocation(X, Y),
                                        size: new PDFSize(Width, Height),
                                        fonte: COURIER_8,
                                        foreColor: iTextSharp.text.Color.GRAY,
                                        alinhamento: PDFTextAlignment.TopLeft
                                    );

                                    X += Espacamento;

                                    // Peso_Total uses the same numeric format provider as the
                                    // areas, so the same separators appear in both tables.
                                    AdicionaTextoXY(
                                        vistoria.Peso_Total.ToString(MascaraNumerica) ?? "",
                                        new PDFLocation(X, Y),
                                        size: new PDFSize(Width, Height),
                                        fonte: COURIER_8,
                                        foreColor: iTextSharp.text.Color.GRAY,
                                        alinhamento: PDFTextAlignment.TopLeft
                                    );

                                    X += Espacamento;

                                    Y = VerificaQuebraDePagina(Y);
                                }
                                // Adds a gap after the herd table, before the break check that
                                // ends each property.
                                Y += 20;
                            }

                            Y = VerificaQuebraDePagina(Y);
                        }// FIM FOREACH PROPRIEDADE
                    }// FIM IF PROPRIEDADE
                    //VINCULOIMOBILIARIO
                }
            }
            return Y;
        }

        /// <summary>
        /// Partner table in two columns, the name at X 30 and the share at 280, on a 250 step. A
        /// share prints as its value followed by " %", so 25 becomes "25 %".
        /// </summary>
        private float PreencheSocios(Parceiro parceiro, float Y = 0, float Width = 180, float Height = 12)
        {
            float X;

            // Sections from here on are skipped entirely when their list is null or empty, so no
            // header band appears either.
            if (parceiro.listSocio != null && parceiro.listSocio.Count > 0)
            {
                X = 30;
                Espacamento = 250;
                AdicionaRetanguloXY(
                  location: new PDFLocation(X, Y),
                  size: new PDFSize(MaxWidth, 15),
                  borderColor: iTextSharp.text.Color.BLACK,
                  backgroundColor: new iTextSharp.text.Color(System.Drawing.Color.Gainsboro)
              );
                

                AdicionaTextoXY(
                    (Android.App.Application.Context.Resources.GetString(Resource.String.Socios) ?? "").ToUpper(),
                    new PDFLocation(X, Y),
                    size: new PDFSize(Width, Height),
                    fonte: COURIER_BOLD_10,
                    alinhamento: PDFTextAlignment.TopLeft
                );

                Y += 20;

                AdicionaTextoXY(
                    (TZ.TXT_NOME() ?? "").ToUpper(),
                    new PDFLocation(X, Y),
                    size: new PDFSize(Width, Height),
                    fonte: COURIER_BOLD_8,
                    alinhamento: PDFTextAlignment.TopLeft
                    );

                X += Espacamento;
                AdicionaTextoXY(
                    (TZ.TXT_PARTICIPACAO() ?? "").ToUpper(),
                new PDFLocation(X, Y),
                size: new PDFSize(Width, Height),
                fonte: COURIER_BOLD_8,
                alinhamento: PDFTextAlignment.TopLeft
                );

                X += Espacamento;
                Y += 20;


                foreach (var socio in parceiro.listSocio)
                {
                    X = 30;

                    AdicionaTextoXY(
                            (socio.nome ?? "").ToUpper(),
                            new PDFLocation(X, Y),
                            size: new PDFSize(Width, Height),
                            fonte: COURIER_BOLD_8,
                            foreColor: iTextSharp.text.Color.GRAY,
                            alinhamento: PDFTextAlignment.TopLeft
                        );

                    X += Espacamento;

                    // string.Format turns a null participacao into an empty string, leaving just "
                    // %" in the cell.
                    AdicionaTextoXY(
                            string.Format("{0} %", (socio.participacao)).ToUpper(),
                        new PDFLocation(X, Y),
                        size: new PDFSize(Width, Height),
                        fonte: COURIER_BOLD_8,
                        foreColor: iTextSharp.text.Color.GRAY,
                        alinhamento: PDFTextAlignment.TopLeft
                    );

                    Y += 20;

                    Y = VerificaQuebraDePagina(Y);
                }
            }
            return Y;
        }

        /// <summary>
        /// Single-column list of the partner's types under a band. Each description gets its own
        /// 20-unit row followed by a break check.
        /// </summary>
        private float PreencheTipoDeParceiro(Parceiro parceiro, float Y = 0, float Width = 180, float Height = 12) {

            float X;
            if (parceiro.listTipoparceiro != null && parceiro.listTipoparceiro.Count > 0)
            {
                X = 30;
                Espacamento = 250;
                AdicionaRetanguloXY(
                  location: new PDFLocation(X, Y),
                  size: new PDFSize(MaxWidth, 15),
                  borderColor: iTextSharp.text.Color.BLACK,
                  backgroundColor: new iTextSharp.text.Color(System.Drawing.Color.Gainsboro)
              );


                AdicionaTextoXY(
                    (Android.App.Application.Context.Resources.GetString(Resource.String.TipoDeParceiro) ?? "").ToUpper(),
                    new PDFLocation(X, Y),
                    size: new PDFSize(Width, Height),
                    fonte: COURIER_BOLD_10,
                    alinhamento: PDFTextAlignment.TopLeft
                );

                Y += 20;


                foreach (var tipoParceiro in parceiro.listTipoparceiro)
                {
                    X = 30;

                    AdicionaTextoXY(
                            (tipoParceiro.Descricao ?? "").ToUpper(),
                            new PDFLocation(X, Y),
                            size: new PDFSize(Width, Height),
                            fonte: COURIER_BOLD_8,
                            foreColor: iTextSharp.text.Color.GRAY,
                            alinhamento: PDFTextAlignment.TopLeft
                        );


                    Y += 20;

                    Y = VerificaQuebraDePagina(Y);
                }
            }

            return Y;
        }

        /// <summary>
        /// Asset table with description at X 30, type at 260, year at 440 and value at 620. The
        /// first gap is 230 instead of 180 to fit longer descriptions.
        /// </summary>
        private float PreencheBens(Parceiro parceiro, float Y = 0, float Width = 180, float Height = 12)
        {

            float X;
            if (parceiro.listBemPatrimonial != null && parceiro.listBemPatrimonial.Count > 0)
            {
                X = 30;
                Espacamento = 180;
                AdicionaRetanguloXY(
                  location: new PDFLocation(X, Y),
                  size: new PDFSize(MaxWidth, 15),
                  borderColor: iTextSharp.text.Color.BLACK,
                  backgroundColor: new iTextSharp.text.Color(System.Drawing.Color.Gainsboro)
              );

                AdicionaTextoXY(
                    (Android.App.Application.Context.Resources.GetString(Resource.String.Bens) ?? "").ToUpper(),
                    new PDFLocation(X, Y),
                    size: new PDFSize(Width, Height),
                    fonte: COURIER_BOLD_10,
                    alinhamento: PDFTextAlignment.TopLeft
                );

                Y += 20;

                AdicionaTextoXY(
                    (TZ.TXT_DESCRICAO() ?? "").ToUpper(),
                    new PDFLocation(X, Y),
                    size: new PDFSize(Width, Height),
                    fonte: COURIER_BOLD_8,
                    alinhamento: PDFTextAlignment.TopLeft
                    );

                X += Espacamento + 50;

                AdicionaTextoXY(
                     (TZ.TXT_TIPO() ?? "").ToUpper(),
                    new PDFLocation(X, Y),
                    size: new PDFSize(Width, Height),
                    fonte: COURIER_BOLD_8,
                    alinhamento: PDFTextAlignment.TopLeft
                    );
                X += Espacamento;

                AdicionaTextoXY(
                     (TZ.TXT_ANO() ?? "").ToUpper(),
                    new PDFLocation(X, Y),
                    size: new PDFSize(Width, Height),
                    fonte: COURIER_BOLD_8,
                    alinhamento: PDFTextAlignment.TopLeft
                    );
                X += Espacamento;

                AdicionaTextoXY(
                     (TZ.TXT_VALOR() ?? "").ToUpper(),
                    new PDFLocation(X, Y),
                    size: new PDFSize(Width, Height),
                    fonte: COURIER_BOLD_8,
                    alinhamento: PDFTextAlignment.TopLeft
                    );

                X += Espacamento;

                Y += 20;


                foreach (var bens in parceiro.listBemPatrimonial)
                {
                    X = 30;
                    AdicionaTextoXY(
                            (bens.descricao ?? "").ToUpper(),
                            new PDFLocation(X, Y),
                            size: new PDFSize(Width, Height),
                            fonte: COURIER_BOLD_8,
                            foreColor: iTextSharp.text.Color.GRAY,
                            alinhamento: PDFTextAlignment.TopLeft
                        );

                    X += Espacamento + 50;

                    AdicionaTextoXY(
                            (bens.TipobempatrimonialEntidade.Descricao ?? "").ToUpper(),
                        new PDFLocation(X, Y),
                        size: new PDFSize(Width, Height),
                        fonte: COURIER_BOLD_8,
                        foreColor: iTextSharp.text.Color.GRAY,
                        alinhamento: PDFTextAlignment.TopLeft
                    );

                    X += Espacamento;

                    AdicionaTextoXY(
                            string.Format("{0}", bens.ano).ToUpper(),
                        new PDFLocation(X, Y),
                        size: new PDFSize(Width, Height),
                        fonte: COURIER_BOLD_8,
                        foreColor: iTextSharp.text.Color.GRAY,
                        alinhamento: PDFTextAlignment.TopLeft
                    );

                    X += Espacamento;

                    // A null valor prints nothing in this column. Unlike the revenue, works and
                    // machine tables, no currency symbol is added here.
                    AdicionaTextoXY(
                            (bens.valor?.ToString(string.Format("F{0}", configMonetaria.NumberDecimalDigits)) ?? "")?.ToUpper(),
                        new PDFLocation(X, Y),
                        size: new PDFSize(Width, Height),
                        fonte: COURIER_BOLD_8,
                        foreColor: iTextSharp.text.Color.GRAY,
                        alinhamento: PDFTextAlignment.TopLeft
                    );
                    X += Espacamento;

                    Y += 20;

                    Y = VerificaQuebraDePagina(Y);
                }
            }
            return Y;
        }

        /// <summary>
        /// Revenue table with activity, description, validity years, revenue and expense. The first
        /// gap from X 30 is 230 and each later gap is 180, with titles and rows using the same
        /// steps.
        /// </summary>
        private float PreencheReceitas(Parceiro parceiro, float Y = 0, float Width = 180, float Height = 12)
        {
            float X;
            if (parceiro.listReceita != null && parceiro.listReceita.Count > 0)
            {
               
                X = 30;
                Espacamento = 180;
                AdicionaRetanguloXY(
                  location: new PDFLocation(X, Y),
                  size: new PDFSize(MaxWidth, 15),
                  borderColor: iTextSharp.text.Color.BLACK,
                  backgroundColor: new iTextSharp.text.Color(System.Drawing.Color.Gainsboro)
              );

                AdicionaTextoXY(
                    (Android.App.Application.Context.Resources.GetString(Resource.String.Receitas) ?? "").ToUpper(),
                    new PDFLocation(X, Y),
                    size: new PDFSize(Width, Height),
                    fonte: COURIER_BOLD_10,
                    alinhamento: PDFTextAlignment.TopLeft
                );

                Y += 20;

                AdicionaTextoXY(
                    (TZ.TXT_ATIVIDADE() ?? "").ToUpper(),
                    new PDFLocation(X, Y),
                    size: new PDFSize(Width, Height),
                    fonte: COURIER_BOLD_8,
                    alinhamento: PDFTextAlignment.TopLeft
                    );

                X += Espacamento + 50;

                AdicionaTextoXY(
                     (TZ.TXT_DESCRICAO() ?? "").ToUpper(),
                    new PDFLocation(X, Y),
                    size: new PDFSize(Width, Height),
                    fonte: COURIER_BOLD_8,
                    alinhamento: PDFTextAlignment.TopLeft
                    );
                X += Espacamento;

                AdicionaTextoXY(
                    TZ.TXT_ANO().ToUpper() + " " + TZ.TXT_INICIO().ToUpper() + "/" + TZ.TXT_FIM().ToUpper(),
                    new PDFLocation(X, Y),
                    size: new PDFSize(Width, Height),
                    fonte: COURIER_BOLD_8,
                    alinhamento: PDFTextAlignment.TopLeft
                    );
                X += Espacamento;

                AdicionaTextoXY(
                     (TZ.TXT_RECEITA() ?? "").ToUpper(),
                    new PDFLocation(X, Y),
                    size: new PDFSize(Width, Height),
                    fonte: COURIER_BOLD_8,
                    alinhamento: PDFTextAlignment.TopLeft
                    );
                X += Espacamento;

                AdicionaTextoXY(
                     (TZ.TXT_DESPESA() ?? "").ToUpper(),
                    new PDFLocation(X, Y),
                    size: new PDFSize(Width, Height),
                    fonte: COURIER_BOLD_8,
                    alinhamento: PDFTextAlignment.TopLeft
                    );

                X += Espacamento;

                Y += 20;

                foreach (var receita in parceiro.listReceita)
                {
                    X = 30;
                    AdicionaTextoXY(
                            (receita.atividadeEconomica?.descricao ?? "").ToUpper(),
                            new PDFLocation(X, Y),
                            size: new PDFSize(Width, Height),
                            fonte: COURIER_BOLD_8,
                            foreColor: iTextSharp.text.Color.GRAY,
                            alinhamento: PDFTextAlignment.TopLeft
                        );

                    X += Espacamento + 50;

                    AdicionaTextoXY(
                            (receita.Descricao ?? "").ToUpper(),
                        new PDFLocation(X, Y),
                        size: new PDFSize(Width, Height),
                        fonte: COURIER_BOLD_8,
                        foreColor: iTextSharp.text.Color.GRAY,
                        alinhamento: PDFTextAlignment.TopLeft
                    );

                    X += Espacamento;

                    // Prints the start and end years joined by a slash, each converted with its
                    // own ToString.
                    AdicionaTextoXY(
                            (receita.anoInicioVigencia.ToString() + "/" + receita.anoFimVigencia.ToString()).ToUpper(),
                        new PDFLocation(X, Y),
                        size: new PDFSize(Width, Height),
                        fonte: COURIER_BOLD_8,
                        foreColor: iTextSharp.text.Color.GRAY,
                        alinhamento: PDFTextAlignment.TopLeft
                    );

                    X += Espacamento;

                    // The currency symbol is always prefixed. A null valor leaves just the symbol
                    // and a space, and custo below follows the same pattern.
                    AdicionaTextoXY(
                            (configMonetaria.CurrencySymbol + " " + receita.valor?.ToString(string.Format("F{0}", configMonetaria.NumberDecimalDigits))).ToUpper(),
                        new PDFLocation(X, Y),
                        size: new PDFSize(Width, Height),
                        fonte: COURIER_BOLD_8,
                        foreColor: iTextSharp.text.Color.GRAY,
                        alinhamento: PDFTextAlignment.TopLeft
                    );

                    X += Espacamento;

                    AdicionaTextoXY(
                           (configMonetaria.CurrencySymbol + " " + receita.custo?.ToString(string.Format("F{0}", configMonetaria.NumberDecimalDigits))).ToUpper(),
                        new PDFLocation(X, Y),
                        size: new PDFSize(Width, Height),
                        fonte: COURIER_BOLD_8,
                        foreColor: iTextSharp.text.Color.GRAY,
                        alinhamento: PDFTextAlignment.TopLeft
                    );
                    Y += 20;

                    Y = VerificaQuebraDePagina(Y);
                }
            }
            return Y;
        }

        /// <summary>
        /// Reference table with name at X 30, informant at 260, type at 440 and phone at 620.
        /// </summary>
        private float PreencheReferencias(Parceiro parceiro, float Y = 0, float Width = 180, float Height = 12)
        {
            float X;
            if (parceiro.listReferencia != null && parceiro.listReferencia.Count > 0)
            {

                X = 30;
                Espacamento = 180;
                AdicionaRetanguloXY(
                  location: new PDFLocation(X, Y),
                  size: new PDFSize(MaxWidth, 15),
                  borderColor: iTextSharp.text.Color.BLACK,
                  backgroundColor: new iTextSharp.text.Color(System.Drawing.Color.Gainsboro)
              );
                

                AdicionaTextoXY(
                    (Android.App.Application.Context.Resources.GetString(Resource.String.Referencias) ?? "").ToUpper(),
                    new PDFLocation(X, Y),
                    size: new PDFSize(Width, Height),
                    fonte: COURIER_BOLD_10,
                    alinhamento: PDFTextAlignment.TopLeft
                );

                Y += 20;

                AdicionaTextoXY(
                    (TZ.TXT_NOME() ?? "").ToUpper(),
                    new PDFLocation(X, Y),
                    size: new PDFSize(Width, Height),
                    fonte: COURIER_BOLD_8,
                    alinhamento: PDFTextAlignment.TopLeft
                    );

                X += Espacamento + 50;

                AdicionaTextoXY(
                     (TZ.TXT_INFORMANTE() ?? "").ToUpper(),
                    new PDFLocation(X, Y),
                    size: new PDFSize(Width, Height),
                    fonte: COURIER_BOLD_8,
                    alinhamento: PDFTextAlignment.TopLeft
                    );
                X += Espacamento;

                AdicionaTextoXY(
                     (TZ.TXT_TIPODEREFERENCIA() ?? "").ToUpper(),
                    new PDFLocation(X, Y),
                    size: new PDFSize(Width, Height),
                    fonte: COURIER_BOLD_8,
                    alinhamento: PDFTextAlignment.TopLeft
                    );
                X += Espacamento;

                AdicionaTextoXY(
                    (TZ.TXT_TELEFONE() ?? "").ToUpper(),
                    new PDFLocation(X, Y),
                    size: new PDFSize(Width, Height),
                    fonte: COURIER_BOLD_8,
                    alinhamento: PDFTextAlignment.TopLeft
                    );

                X += Espacamento;


                Y += 20;


                foreach (var referencia in parceiro.listReferencia)
                {
                    X = 30;
                    AdicionaTextoXY(
                            (referencia.Nome ?? "").ToUpper(),
                            new PDFLocation(X, Y),
                            size: new PDFSize(Width, Height),
                            fonte: COURIER_BOLD_8,
                            foreColor: iTextSharp.text.Color.GRAY,
                            alinhamento: PDFTextAlignment.TopLeft
                        );

                    X += Espacamento + 50;

                    AdicionaTextoXY(
                            (referencia.Informante ?? "").ToUpper(),
                        new PDFLocation(X, Y),
                        size: new PDFSize(Width, Height),
                        fonte: COURIER_BOLD_8,
                        foreColor: iTextSharp.text.Color.GRAY,
                        alinhamento: PDFTextAlignment.TopLeft
                    );

                    X += Espacamento;

                    AdicionaTextoXY(
                            (referencia.Tipo ?? "").ToUpper(),
                        new PDFLocation(X, Y),
                        size: new PDFSize(Width, Height),
                        fonte: COURIER_BOLD_8,
                        foreColor: iTextSharp.text.Color.GRAY,
                        alinhamento: PDFTextAlignment.TopLeft
                    );

                    X += Espacamento;

                    AdicionaTextoXY(
                            (referencia.Telefone ?? "").ToUpper(),
                        new PDFLocation(X, Y),
                        size: new PDFSize(Width, Height),
                        fonte: COURIER_BOLD_8,
                        foreColor: iTextSharp.text.Color.GRAY,
                        alinhamento: PDFTextAlignment.TopLeft
                    );

                    X += Espacamento;

                    Y += 20;

                    Y = VerificaQuebraDePagina(Y);
                }
            }

            return Y;
        }

        /// <summary>
        /// Crop plan table. Its column X values are 30, 160, 320, 390, 520 and 640 for safra,
        /// property, area, technology level, purchase potential and production, and the rows reuse
        /// the same steps.
        /// </summary>
        private float PreenchePlanoSafra(Parceiro parceiro, float Y = 0, float Width = 180, float Height = 12)
        {
            float X;

            if (parceiro.listPlanoSafra != null && parceiro.listPlanoSafra.Count > 0)
            {
                X = 30;
                // The 130 step is adjusted per column (+30 after the property, -60 after the area,
                // -10 after the potential) to fit seven headings in 720.
                Espacamento = 130;
                AdicionaRetanguloXY(
                  location: new PDFLocation(X, Y),
                  size: new PDFSize(MaxWidth, 15),
                  borderColor: iTextSharp.text.Color.BLACK,
                  backgroundColor: new iTextSharp.text.Color(System.Drawing.Color.Gainsboro)
              );

                AdicionaTextoXY(
                    (Android.App.Application.Context.Resources.GetString(Resource.String.PlanoAnualSafra) ?? "").ToUpper(),
                    new PDFLocation(X, Y),
                    size: new PDFSize(Width, Height),
                    fonte: COURIER_BOLD_10,
                    alinhamento: PDFTextAlignment.TopLeft
                );

                Y += 20;

                AdicionaTextoXY(
                    (TZ.TXT_SAFRA() ?? "").ToUpper(),
                    new PDFLocation(X, Y),
                    size: new PDFSize(Width, Height),
                    fonte: COURIER_BOLD_8,
                    alinhamento: PDFTextAlignment.TopLeft
                    );

                X += Espacamento;

                AdicionaTextoXY((TZ.TXT_PROPRIEDADE() ?? "").ToUpper(),
                new PDFLocation(X, Y),
                size: new PDFSize(Width, Height),
                fonte: COURIER_BOLD_8,
                alinhamento: PDFTextAlignment.TopLeft
                );

                X += Espacamento + 30;

                AdicionaTextoXY(
                     (TZ.TXT_AREA() ?? "").ToUpper(),
                    new PDFLocation(X, Y),
                    size: new PDFSize(Width, Height),
                    fonte: COURIER_BOLD_8,
                    alinhamento: PDFTextAlignment.TopLeft
                    );
                X += Espacamento - 60;
                AdicionaTextoXY(
                     (TZ.TXT_NIVELTECNOLOGICO() ?? "").ToUpper(),
                    new PDFLocation(X, Y),
                    size: new PDFSize(Width, Height),
                    fonte: COURIER_BOLD_8,
                    alinhamento: PDFTextAlignment.TopLeft
                    );
                X += Espacamento;
                AdicionaTextoXY(
                    (TZ.TXT_POTENCIAL() + " " + TZ.TXT_TOTAL()).ToUpper(),
                new PDFLocation(X, Y),
                size: new PDFSize(Width, Height),
                fonte: COURIER_BOLD_8,
                alinhamento: PDFTextAlignment.TopLeft
                );

                X += Espacamento - 10;
                AdicionaTextoXY(
                     (TZ.TXT_PRODUCAO() + " " + TZ.TXT_TOTAL()).ToUpper(),
                    new PDFLocation(X, Y),
                    size: new PDFSize(Width, Height),
                    fonte: COURIER_BOLD_8,
                    alinhamento: PDFTextAlignment.TopLeft
                    );

                X += Espacamento;
                Y += 20;

                foreach (var planoAnualSafra in parceiro.listPlanoSafra)
                {
                    X = 30;

                    AdicionaTextoXY(
                            (planoAnualSafra.SafraDescricao ?? "").ToUpper(),
                            new PDFLocation(X, Y),
                            size: new PDFSize(Width, Height),
                            fonte: COURIER_BOLD_8,
                            foreColor: iTextSharp.text.Color.GRAY,
                            alinhamento: PDFTextAlignment.TopLeft
                        );

                    X += Espacamento;

                    AdicionaTextoXY(
                            (planoAnualSafra.PropriedadeDescricao ?? "").ToUpper(),
                        new PDFLocation(X, Y),
                        size: new PDFSize(Width, Height),
                        fonte: COURIER_BOLD_8,
                        foreColor: iTextSharp.text.Color.GRAY,
                        alinhamento: PDFTextAlignment.TopLeft
                    );

                    X += Espacamento + 30;

                    // A null AreaEmHectare leaves just a space followed by the unit of measure.
                    AdicionaTextoXY(
                            ((planoAnualSafra.AreaEmHectare?.ToString(MascaraNumerica)) + " " + planoAnualSafra.UnidadeDeMedida).ToUpper(),
                        new PDFLocation(X, Y),
                        size: new PDFSize(Width, Height),
                        fonte: COURIER_BOLD_8,
                        foreColor: iTextSharp.text.Color.GRAY,
                        alinhamento: PDFTextAlignment.TopLeft
                    );

                    X += Espacamento - 60;

                    AdicionaTextoXY(
                            (planoAnualSafra.DescricaoNivelTecnologico ?? "").ToUpper(),
                        new PDFLocation(X, Y),
                        size: new PDFSize(Width, Height),
                        fonte: COURIER_BOLD_8,
                        foreColor: iTextSharp.text.Color.GRAY,
                        alinhamento: PDFTextAlignment.TopLeft
                    );

                    X += Espacamento;

                    // Potential and production are money values: the symbol, a space, then a
                    // fixed-point number with the configured decimal digits.
                    AdicionaTextoXY(
                              (configMonetaria.CurrencySymbol + " " + planoAnualSafra.PotencialDeCompraTotal?.ToString(string.Format("F{0}", configMonetaria.NumberDecimalDigits))).ToUpper(),
                        new PDFLocation(X, Y),
                        size: new PDFSize(Width, Height),
                        fonte: COURIER_BOLD_8,
                        foreColor: iTextSharp.text.Color.GRAY,
                        alinhamento: PDFTextAlignment.TopLeft
                    );

                    X += Espacamento - 10;

                    AdicionaTextoXY(
                            (configMonetaria.CurrencySymbol + " " + planoAnualSafra.ProducaoTotal?.ToString(string.Format("F{0}", configMonetaria.NumberDecimalDigits))).ToUpper(),
                        new PDFLocation(X, Y),
                        size: new PDFSize(Width, Height),
                        fonte: COURIER_BOLD_8,
                        foreColor: iTextSharp.text.Color.GRAY,
                        alinhamento: PDFTextAlignment.TopLeft
                    );

                    X += Espacamento;

                    Y += 20;

                    Y = VerificaQuebraDePagina(Y);
                }
            }
            return Y;
        }

        /// <summary>
        /// Works table with description at X 30, type at 210, start and end dates at 390, and
        /// contract value at 570.
        /// </summary>
        private float PreencheObras(Parceiro parceiro, float Y = 0, float Width = 180, float Height = 12)
        {
            float X;

            if (parceiro.listObras != null && parceiro.listObras.Count > 0)
            {
                X = 30;
                Espacamento = 180;
                AdicionaRetanguloXY(
                  location: new PDFLocation(X, Y),
                  size: new PDFSize(MaxWidth, 15),
                  borderColor: iTextSharp.text.Color.BLACK,
                  backgroundColor: new iTextSharp.text.Color(System.Drawing.Color.Gainsboro)
              );

                AdicionaTextoXY(
                    (Android.App.Application.Context.Resources.GetString(Resource.String.Obras) ?? "").ToUpper(),
                    new PDFLocation(X, Y),
                    size: new PDFSize(Width, Height),
                    fonte: COURIER_BOLD_10,
                    alinhamento: PDFTextAlignment.TopLeft
                );

                Y += 20;

                AdicionaTextoXY(
                    (TZ.TXT_DESCRICAO() ?? "").ToUpper(),
                    new PDFLocation(X, Y),
                    size: new PDFSize(Width, Height),
                    fonte: COURIER_BOLD_8,
                    alinhamento: PDFTextAlignment.TopLeft
                    );

                X += Espacamento;

                AdicionaTextoXY(
                     (TZ.TXT_TIPO() ?? "").ToUpper(),
                    new PDFLocation(X, Y),
                    size: new PDFSize(Width, Height),
                    fonte: COURIER_BOLD_8,
                    alinhamento: PDFTextAlignment.TopLeft
                    );
                X += Espacamento;

                AdicionaTextoXY(
                    TZ.TXT_DATA().ToUpper() + " " + TZ.TXT_INICIO().ToUpper() + "/" + TZ.TXT_FIM().ToUpper() ,
                    new PDFLocation(X, Y),
                    size: new PDFSize(Width, Height),
                    fonte: COURIER_BOLD_8,
                    alinhamento: PDFTextAlignment.TopLeft
                );
                X += Espacamento;

                AdicionaTextoXY(
                     (TZ.TXT_VALOR_CONTRATO() ?? "").ToUpper(),
                    new PDFLocation(X, Y),
                    size: new PDFSize(Width, Height),
                    fonte: COURIER_BOLD_8,
                    alinhamento: PDFTextAlignment.TopLeft
                    );

                X += Espacamento;
                Y += 20;


                foreach (var obra in parceiro.listObras)
                {
                    X = 30;
                        AdicionaTextoXY(
                                (obra.obraDescricao ?? "").ToUpper(),
                                new PDFLocation(X, Y),
                                size: new PDFSize(Width, Height),
                                fonte: COURIER_BOLD_8,
                                foreColor: iTextSharp.text.Color.GRAY,
                                alinhamento: PDFTextAlignment.TopLeft
                            );

                        X += Espacamento;

                        AdicionaTextoXY(
                                (obra.tipoDeObraDescricao ?? "").ToUpper(),
                            new PDFLocation(X, Y),
                            size: new PDFSize(Width, Height),
                            fonte: COURIER_BOLD_8,
                            foreColor: iTextSharp.text.Color.GRAY,
                            alinhamento: PDFTextAlignment.TopLeft
                        );

                        X += Espacamento;

                        // dataInicio is always printed. dataTermino is appended after " - " only
                        // when it has a value.
                        AdicionaTextoXY(
                            obra.dataInicio.ToShortDateString() + ((obra.dataTermino != null)? " - " + obra.dataTermino.Value.ToShortDateString(): "" ),
                            new PDFLocation(X, Y),
                            size: new PDFSize(Width, Height),
                            fonte: COURIER_BOLD_8,
                            foreColor: iTextSharp.text.Color.GRAY,
                            alinhamento: PDFTextAlignment.TopLeft
                        );

                        X += Espacamento;

                        AdicionaTextoXY(
                                (configMonetaria.CurrencySymbol + " " + obra.valorContrato?.ToString(string.Format("F{0}", configMonetaria.NumberDecimalDigits))).ToUpper(),
                            new PDFLocation(X, Y),
                            size: new PDFSize(Width, Height),
                            fonte: COURIER_BOLD_8,
                            foreColor: iTextSharp.text.Color.GRAY,
                            alinhamento: PDFTextAlignment.TopLeft
                            );

                        Y += 20;

                        Y = VerificaQuebraDePagina(Y);
                }
            }
            return Y;
        }

        /// <summary>
        /// Machine table with description at X 30, year at 330 after the wider first step, power at
        /// 470 and value at 610.
        /// </summary>
        private float PreencheMaquinarios(Parceiro parceiro, float Y = 0, float Width = 180, float Height = 12)
        {
            // U is a wider 300 first-column step so long machine descriptions have room before the
            // year column.
            float X, U;
            if (parceiro.listMaquina != null && parceiro.listMaquina.Count > 0)
            {
                
                Espacamento = 140;
                U = 300;
                X = 30;
                AdicionaRetanguloXY(
                  location: new PDFLocation(X, Y),
                  size: new PDFSize(MaxWidth, 15),
                  borderColor: iTextSharp.text.Color.BLACK,
                  backgroundColor: new iTextSharp.text.Color(System.Drawing.Color.Gainsboro)
              );

                AdicionaTextoXY(
                    (Android.App.Application.Context.Resources.GetString(Resource.String.Maquinarios) ?? "").ToUpper(),
                    new PDFLocation(X, Y),
                    size: new PDFSize(Width, Height),
                    fonte: COURIER_BOLD_10,
                    alinhamento: PDFTextAlignment.TopLeft
                );

                Y += 20;

                AdicionaTextoXY(
                    (TZ.TXT_MAQUINA() ?? "").ToUpper(),
                    new PDFLocation(X, Y),
                    size: new PDFSize(Width, Height),
                    fonte: COURIER_BOLD_8,
                    alinhamento: PDFTextAlignment.TopLeft
                    );

                X += U;

                AdicionaTextoXY(
                     (TZ.TXT_ANO() ?? "").ToUpper(),
                    new PDFLocation(X, Y),
                    size: new PDFSize(Width, Height),
                    fonte: COURIER_BOLD_8,
                    alinhamento: PDFTextAlignment.TopLeft
                    );
                X += Espacamento;

                AdicionaTextoXY(
                     (TZ.TXT_POTENCIA() ?? "").ToUpper(),
                    new PDFLocation(X, Y),
                    size: new PDFSize(Width, Height),
                    fonte: COURIER_BOLD_8,
                    alinhamento: PDFTextAlignment.TopLeft
                    );
                X += Espacamento;

                AdicionaTextoXY(
                     (TZ.TXT_VALOR() ?? "").ToUpper(),
                    new PDFLocation(X, Y),
                    size: new PDFSize(Width, Height),
                    fonte: COURIER_BOLD_8,
                    alinhamento: PDFTextAlignment.TopLeft
                    );

                X += Espacamento;

                Y += 20;


                foreach (var maquina in parceiro.listMaquina)
                {
                    X = 30;
                        AdicionaTextoXY(
                                (maquina.DescricaoProduto ?? "").ToUpper(),
                                new PDFLocation(X, Y),
                                size: new PDFSize(Width, Height),
                                fonte: COURIER_BOLD_8,
                                foreColor: iTextSharp.text.Color.GRAY,
                                alinhamento: PDFTextAlignment.TopLeft
                            );

                        X += U;

                        AdicionaTextoXY(
                                (maquina.Ano ?? "").ToUpper(),
                            new PDFLocation(X, Y),
                            size: new PDFSize(Width, Height),
                            fonte: COURIER_BOLD_8,
                            foreColor: iTextSharp.text.Color.GRAY,
                            alinhamento: PDFTextAlignment.TopLeft
                        );

                        X += Espacamento;

                        // Potencia is drawn as stored, with no upper-casing and no fallback, so a
                        // null value skips the cell.
                        AdicionaTextoXY(
                            maquina.Potencia,
                            new PDFLocation(X, Y),
                            size: new PDFSize(Width, Height),
                            fonte: COURIER_BOLD_8,
                            foreColor: iTextSharp.text.Color.GRAY,
                            alinhamento: PDFTextAlignment.TopLeft
                        );

                        X += Espacamento;

                        // Valor is read without ?., so every machine row shows a symbol and a
                        // formatted value.
                        AdicionaTextoXY(
                                (configMonetaria.CurrencySymbol + " " + maquina.Valor.ToString(string.Format("F{0}", configMonetaria.NumberDecimalDigits))).ToUpper(),
                            new PDFLocation(X, Y),
                            size: new PDFSize(Width, Height),
                            fonte: COURIER_BOLD_8,
                            foreColor: iTextSharp.text.Color.GRAY,
                            alinhamento: PDFTextAlignment.TopLeft
                            );

                        Y += 20;

                        Y = VerificaQuebraDePagina(Y);
                }
            }
            return Y;
        }

        /// <summary>
        /// Supplier table with six narrow columns at a 100 step. Cells wrap because the values can
        /// be longer than their width.
        /// </summary>
        private float PreencheFornecedores(Parceiro parceiro, float Y = 0, float Width = 100, float Height = 12)
        {
            float X;

            if (parceiro.listFornecedor != null && parceiro.listFornecedor.Count > 0)
            {
                // Column X values are 30, 130, 280, 380, 503 and 603 for supplier, type, safra,
                // product class, share and validity. The type cell is 150 wide to match its 150
                // gap.
                Espacamento = 100;

                X = 30;
                AdicionaRetanguloXY(
                  location: new PDFLocation(X, Y),
                  size: new PDFSize(MaxWidth, 15),
                  borderColor: iTextSharp.text.Color.BLACK,
                  backgroundColor: new iTextSharp.text.Color(System.Drawing.Color.Gainsboro)
              );

                AdicionaTextoXY(
                    (Android.App.Application.Context.Resources.GetString(Resource.String.Fornecedores) ?? "").ToUpper(),
                    new PDFLocation(X, Y),
                    size: new PDFSize(Width, Height),
                    fonte: COURIER_BOLD_10,
                    alinhamento: PDFTextAlignment.TopLeft
                );

                Y += 20;

                AdicionaTextoXY(
                    (TZ.TXT_FORNECEDOR() ?? "").ToUpper(),
                    new PDFLocation(X, Y),
                    size: new PDFSize(Width, Height),
                    fonte: COURIER_BOLD_8,
                    alinhamento: PDFTextAlignment.TopLeft
                    );

                X += Espacamento ;

                AdicionaTextoXY(
                     (TZ.TXT_TIPO() ?? "").ToUpper(),
                    new PDFLocation(X, Y),
                    size: new PDFSize(Width, Height),
                    fonte: COURIER_BOLD_8,
                    alinhamento: PDFTextAlignment.TopLeft
                    );
                X += Espacamento + 50;
                    

                AdicionaTextoXY(
                    (TZ.TXT_SAFRA() ?? "").ToUpper(),
                    new PDFLocation(X, Y),
                    size: new PDFSize(Width, Height),
                    fonte: COURIER_BOLD_8,
                    alinhamento: PDFTextAlignment.TopLeft
                    );
                X += Espacamento;

                AdicionaTextoXY(
                    (TZ.TXT_CLASSEDEPRODUTO() ?? "").ToUpper(),
                    new PDFLocation(X, Y),
                    size: new PDFSize(Width, Height),
                    fonte: COURIER_BOLD_8,
                    alinhamento: PDFTextAlignment.TopLeft
                    );
                X += Espacamento + 23;

                AdicionaTextoXY(
                    (TZ.TXT_PARTICIPACAO() + " %").ToUpper(),
                    new PDFLocation(X, Y),
                    size: new PDFSize(Width, Height),
                    fonte: COURIER_BOLD_8,
                    alinhamento: PDFTextAlignment.TopLeft
                    );
                    
                X += Espacamento;

                AdicionaTextoXY(
                     (TZ.TXT_VIGENCIA() ?? "").ToUpper(),
                    new PDFLocation(X, Y),
                    size: new PDFSize(Width, Height),
                    fonte: COURIER_BOLD_8,
                    alinhamento: PDFTextAlignment.TopLeft
                    );
                X += Espacamento;

                Y += 20;


                foreach (var fornecedor in parceiro.listFornecedor)
                {
                    X = 30;
                    // Wrapped cells do not report their height back, so Y moves by the fixed 40
                    // per row however many lines a cell wraps to.
                    AdicionaTextoXY(
                            (fornecedor.FornecedorEntidade.Descricao ?? "").ToUpper(),
                            new PDFLocation(X, Y),
                            size: new PDFSize(Width, Height),
                            fonte: COURIER_BOLD_8,
                            foreColor: iTextSharp.text.Color.GRAY,
                            alinhamento: PDFTextAlignment.TopLeft,
                            multiline: true
                        );

                    X += Espacamento;

                    AdicionaTextoXY(
                            (fornecedor.TipoFornecedorEntidade?.Descricao ?? "").ToUpper(),
                        new PDFLocation(X, Y),
                        size: new PDFSize(Width + 50, Height),
                        fonte: COURIER_BOLD_8,
                        foreColor: iTextSharp.text.Color.GRAY,
                        alinhamento: PDFTextAlignment.TopLeft,
                        multiline: true
                        );
                    
                    X += Espacamento + 50;

                    AdicionaTextoXY(
                            fornecedor.SafraEntidade?.Descricao,
                        new PDFLocation(X, Y),
                        size: new PDFSize(Width, Height),
                        fonte: COURIER_BOLD_8,
                        foreColor: iTextSharp.text.Color.GRAY,
                        alinhamento: PDFTextAlignment.TopLeft,
                        multiline: true
                    );

                    X += Espacamento;

                    AdicionaTextoXY(
                            fornecedor.ClasseDeProdutoEntidade?.Descricao,
                        new PDFLocation(X, Y),
                        size: new PDFSize(Width, Height),
                        fonte: COURIER_BOLD_8,
                        foreColor: iTextSharp.text.Color.GRAY,
                        alinhamento: PDFTextAlignment.TopLeft,
                        multiline: true
                        );

                    X += Espacamento + 23;

                    // Percentualparticipacao is printed followed by " %", and a null value leaves
                    // just " %".
                    AdicionaTextoXY(
                            string.Format("{0} %", fornecedor.Percentualparticipacao),
                        new PDFLocation(X, Y),
                        size: new PDFSize(Width, Height),
                        fonte: COURIER_BOLD_8,
                        foreColor: iTextSharp.text.Color.GRAY,
                        alinhamento: PDFTextAlignment.TopLeft,
                        multiline: true
                        );

                    string vigencia = string.Empty;
                    // Shows "start - end", just the start, or " - end" when only the end date
                    // exists.
                    vigencia += (fornecedor.DataInicioVigencia == null ? "" : fornecedor.DataInicioVigencia.Value.ToShortDateString());
                    vigencia += (fornecedor.DataFimVigencia == null ? "" : (" - " + fornecedor.DataFimVigencia.Value.ToShortDateString()));


                    X += Espacamento;


                    AdicionaTextoXY(
                            vigencia,
                        new PDFLocation(X, Y),
                        size: new PDFSize(Width, Height),
                        fonte: COURIER_BOLD_8,
                        foreColor: iTextSharp.text.Color.GRAY,
                        alinhamento: PDFTextAlignment.TopLeft
                    );

                    // Each row advances 40 instead of 20 to leave room for wrapped cell text.
                    Y += 40;

                    Y = VerificaQuebraDePagina(Y);
                }
                // Adds a gap after the supplier table, before MontaRelatorio's final break check
                // and the signature block.
                Y += 20;
            }
            return Y;
        }

        #region PRIMITIVAS
        /// <summary>
        /// Draws a box whose top-left is at location in layout space. PDF rectangles start at their
        /// lower-left corner, so the bottom edge (Y + Height) is flipped. Always returns true.
        /// </summary>
        public Boolean AdicionaRetanguloXY(PDFLocation location, PDFSize size, iTextSharp.text.Color borderColor = null, iTextSharp.text.Color backgroundColor = null)
        {
            // Saving and restoring the graphics state keeps line width and colours from leaking
            // into later text.
            this.contentByte.SaveState();

            // Example: a band at layout (30, 130) that is 15 high has its lower-left corner at
            // layout Y 145. PosicaoRealY turns that into the PDF Y passed here, together with the
            // unchanged width and height.
            this.contentByte.Rectangle(this.PosicaoRealX(location.X), this.PosicaoRealY(location.Y + size.Height), size.Width, size.Height);

            if (borderColor != null)
            {
                // 0.75 is the stroke width for every border drawn by this method.
                this.contentByte.SetLineWidth(0.75f);
                this.contentByte.SetColorStroke(borderColor);
            }

            if (backgroundColor != null)
            {
                this.contentByte.SetColorFill(backgroundColor);
            }

            // Fill and stroke are done in one operation when both colours are set. A second paint
            // call would find the path already consumed.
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
            // Restoring undoes the colour and line-width changes, so the next primitive starts
            // from the state saved above.
            this.contentByte.RestoreState();

            return true;
        }

        /// <summary>
        /// Places an image inside the box minus padding. A null image is a silent no-op that still
        /// returns true.
        /// </summary>
        public Boolean AdicionaImagemXY(byte[] imagem, PDFLocation location, PDFSize size, PDFPadding padding, PDFImageSizing sizing = PDFImageSizing.StretchImage)
        {
            if (imagem == null) { return true; }
            // A null padding means no inset at all.
            padding = padding ?? new PDFPadding(0);

            // The location moves in by the left and top padding, and the size shrinks by both
            // pairs of sides, so scaling and centring work on the padded inner box.
            PDFLocation inner_location = new PDFLocation(location.X + padding.Left, location.Y + padding.Top, PDFUnit.Points);
            PDFSize inner_size = new PDFSize(size.Width - (padding.Left + padding.Right), size.Height - (padding.Top + padding.Bottom), PDFUnit.Points);

            iTextSharp.text.Image image = iTextSharp.text.Image.GetInstance(imagem);

            image.BackgroundColor = iTextSharp.text.Color.WHITE;

            switch (sizing)
            {
                case PDFImageSizing.StretchImage:
                    // Stretch mode only shrinks, each axis separately, and centres horizontally
                    // when narrower. Aspect ratio may change.
                    image.ScaleAbsolute(Math.Min(image.Width, inner_size.Width), Math.Min(image.Height, inner_size.Height));
                    if (image.Width < inner_size.Width) { inner_location.X += (inner_size.Width - image.Width) / 2; }

                    // The PDF Y given is the image's bottom edge, which is the inner top plus the
                    // scaled height, flipped.
                    image.SetAbsolutePosition(this.PosicaoRealX(inner_location.X), this.PosicaoRealY(inner_location.Y + image.ScaledHeight));
                    break;
                case PDFImageSizing.Squeeze:
                    // Each ratio is the box dimension over the image's. This is the shrink factor
                    // when the image is larger and the growth factor when it is smaller.
                    float percentual_width = inner_size.Width / image.Width;
                    float percentual_height = inner_size.Height / image.Height;
                    float percentual_imagem;

                    // When the image overflows on any axis, the smaller ratio shrinks it enough
                    // for both axes. Otherwise the smaller ratio is used too. Example: 200x100 into
                    // 100x66 gives ratios 0.5 and 0.66, takes 0.5, and scales to 50%, i.e. 100x50.
                    if (image.Width > inner_size.Width || image.Height > inner_size.Height)
                    {
                        percentual_imagem = Math.Min(percentual_width, percentual_height);
                    }
                    else
                    {
                        percentual_imagem = Math.Min(percentual_width, percentual_height);
                    }


                    // Converted to a whole percent for ScalePercent. Flooring rounds down, so the
                    // result never exceeds the box.
                    percentual_imagem = (float) Math.Floor(percentual_imagem * 100);

                    image.ScalePercent(percentual_imagem);

                    // Centring example: a box 120 wide holding an image scaled to 100 wide moves X
                    // right by 10. The vertical offset is worked out the same way from the
                    // heights.
                    float posicao_centralizada_horizontal = (inner_size.Width / 2) - (image.ScaledWidth / 2);
                    inner_location.X += posicao_centralizada_horizontal;

                    float posicao_centralizada_vertical = (inner_size.Height / 2) - (image.ScaledHeight / 2);
                    // The image's PDF anchor is its lower-left corner, so the layout Y passed on
                    // is the bottom edge (centred top plus scaled height).
                    inner_location.Y += posicao_centralizada_vertical + image.ScaledHeight;

                    image.SetAbsolutePosition(this.PosicaoRealX(inner_location.X), this.PosicaoRealY(inner_location.Y));
                    break;
            }

            // AddImage draws the image at the absolute position set in the chosen sizing branch.
            this.contentByte.AddImage(image);

            return true;
        }
        /// <summary>
        /// Draws text relative to a layout box. Null or empty text draws nothing, and many callers
        /// rely on this for missing values.
        /// </summary>
        public void AdicionaTextoXY(
            String texto,
            PDFLocation location,
            PDFFont fonte,
            PDFSize size,
            PDFTextAlignment alinhamento = PDFTextAlignment.TopLeft,
            iTextSharp.text.Color foreColor = null,
            PDFPadding padding = null,
            Boolean multiline = false,
            PDFTextAngle angle = PDFTextAngle.Horizontal,
            bool simulate = false
        )
        {
            // Returning before anything is set means missing values also leave the current fill
            // colour unchanged.
            if (string.IsNullOrEmpty(texto))
                return;

            padding = padding ?? new PDFPadding(0);

            // 0, 1 and 2 are iTextSharp's left, centre and right alignment codes, which
            // ShowTextAligned reads.
            int horizontal_alignment;
            // The angle enum's numeric value is used directly as the rotation in degrees for
            // ShowTextAligned.
            float X, Y, Width, Height, angle_text = (int)angle;
            
            // Copies of size and padding in points. Only the multiline path uses them, to size its
            // column box.
            PDFSize inner_size = new PDFSize(size.Width, size.Height, PDFUnit.Points);
            PDFPadding inner_padding = new PDFPadding(padding.Top, padding.Left, padding.Bottom, padding.Right, PDFUnit.Points);

            // Vertical text is centred on the box. X goes at its middle plus the left padding and
            // 3, and Y at its middle plus half the font size, minus the bottom padding and 5.
            if (angle == PDFTextAngle.Vertical)
            {
                horizontal_alignment = 1;

                X = location.X + size.Width/2 + padding.Left + 3;
                Y = location.Y + size.Height/2 + (fonte.Size / 2) - padding.Bottom - 5;
            }
            else
            {
                switch (alinhamento)
                {
                    case PDFTextAlignment.TopLeft:
                        horizontal_alignment = 0;

                        X = location.X + padding.Left;
                        // Top alignments put the baseline one font size below the box top, so the
                        // glyphs sit inside the box.
                        Y = location.Y + fonte.Size + padding.Top;
                        break;

                    case PDFTextAlignment.TopCenter:
                        horizontal_alignment = 1;

                        // Centre alignments anchor at the box's horizontal middle, and
                        // ShowTextAligned centres the string on that X.
                        X = location.X + size.Width / 2;
                        Y = location.Y + fonte.Size + padding.Top;
                        break;

                    case PDFTextAlignment.TopRight:
                        horizontal_alignment = 2;

                        // Right alignments anchor at the right edge minus the right padding, so
                        // the text ends there.
                        X = location.X + size.Width - padding.Right;
                        Y = location.Y + fonte.Size + padding.Top;
                        break;

                    case PDFTextAlignment.MiddleLeft:
                        horizontal_alignment = 0;

                        X = location.X + padding.Left;
                        // Example: a box at Y 45 that is 20 high, with a size-8 font, puts the
                        // baseline at 45 + 10 + 4 = 59.
                        Y = location.Y + size.Height / 2 + (fonte.Size / 2);
                        break;

                    case PDFTextAlignment.MiddleCenter:
                        horizontal_alignment = 1;

                        X = location.X + size.Width / 2;
                        Y = location.Y + size.Height / 2 + (fonte.Size / 2);
                        break;

                    case PDFTextAlignment.MiddleRight:
                        horizontal_alignment = 2;

                        X = location.X + size.Width - padding.Right;
                        Y = location.Y + size.Height / 2 + (fonte.Size / 2);
                        break;

                    case PDFTextAlignment.BottomLeft:
                        horizontal_alignment = 0;

                        X = location.X + padding.Left;
                        // Bottom alignments put the baseline at the box bottom minus the padding,
                        // so descenders can fall below the box.
                        Y = location.Y + size.Height - padding.Bottom;
                        break;

                    case PDFTextAlignment.BottomCenter:
                        horizontal_alignment = 1;

                        X = location.X + size.Width / 2;
                        Y = location.Y + size.Height - padding.Bottom;
                        break;

                    case PDFTextAlignment.BottomRight:
                        horizontal_alignment = 2;

                        X = location.X + size.Width - padding.Right;
                        Y = location.Y + size.Height - padding.Bottom;
                        break;

                    default:
                        // Any alignment not listed above falls back to TopLeft placement.
                        horizontal_alignment = 0;

                        X = location.X + padding.Left;
                        Y = location.Y + fonte.Size + padding.Top;
                        break;
                }
            }

            // The fill colour is set outside the text block and not restored, so it stays in
            // effect for later drawing that does not set its own.
            contentByte.SetColorFill(foreColor ?? iTextSharp.text.Color.BLACK);

            // Single-line text is drawn once at the computed anchor with no wrapping, so a long
            // string runs past its box.
            if (!multiline)
            {
                if (!simulate)
                {
                    // When simulate is true in single-line mode, nothing is drawn at all.
                    contentByte.BeginText();

                    // The font and size must be set between BeginText and EndText, before any text
                    // is shown.
                    contentByte.SetFontAndSize(fonte.ToBaseFont(), fonte.Size);
                    // Both anchor coordinates are converted to PDF space here, and angle_text is
                    // passed as the rotation in degrees.
                    contentByte.ShowTextAligned(horizontal_alignment, texto, this.PosicaoRealX(X), this.PosicaoRealY(Y), angle_text);
                    contentByte.EndText();
                }            
            }
            else
            {
                // The phrase carries its own font, so ColumnText does not rely on a font set on
                // contentByte.
                var phrase = new iTextSharp.text.Phrase(texto, fonte.ToFont());

                // Leading is the font size plus 1.25, e.g. 9.25 for an 8-point font.
                var lineSpacing = fonte.Size + 1.25f;
                var columns = 4;

                // Moves Y up one font size to undo the baseline offset added above, so the column
                // starts at the box top.
                Y -= fonte.Size;

                // The column box is the given size minus the padding on each side.
                Width = inner_size.Width - (inner_padding.Left + inner_padding.Right);
                Height = inner_size.Height - (inner_padding.Top + inner_padding.Bottom);

                // Because layout Y is flipped, miny holds the PDF Y of the box top and maxy that
                // of its bottom. ColumnText's SetSimpleColumn sorts the corners itself, so this
                // order works.
                float minx = this.PosicaoRealX(X);
                float miny = this.PosicaoRealY(Y);
                float maxx = this.PosicaoRealX(X + Width);
                float maxy = this.PosicaoRealY(Y + Height);

                int status = 0;

                var columnText = new iTextSharp.text.pdf.ColumnText(contentByte);
                columnText.AddText(phrase);
                columnText.SetSimpleColumn(minx, miny, maxx, maxy, lineSpacing, columns);
                // A dry run (Go(true)) measures whether the phrase fits without writing anything.
                status = columnText.Go(true);

                // Each time text remains, the bottom edge is lowered by (size + leading) * 1.75
                // and the dry run is repeated, until everything fits.
                while (iTextSharp.text.pdf.ColumnText.HasMoreText(status))
                {
                    // Example: a size-8 font has a leading of 9.25, so each pass lowers the bottom
                    // by (8 + 9.25) * 1.75 = 30.1875 units.
                    maxy -= (fonte.Size + lineSpacing) * 1.75f;

                    // SetText puts back the phrase that the previous dry run consumed, before
                    // measuring again.
                    columnText.SetText(phrase);
                    columnText.SetSimpleColumn(minx, miny, maxx, maxy);

                    status = columnText.Go(true);
                }

                // The measured column height in PDF units: the top minus the bottom the loop
                // settled on.
                Height = miny - maxy;

                // PosicaoRealY(Y + Height) equals miny - Height, which is the maxy the loop
                // reached, so the real pass uses the measured box.
                maxy = this.PosicaoRealY(Y + Height);

                if (!simulate)
                {
                    // A new ColumnText is used because the measuring instance has already consumed
                    // the phrase.
                    var finalColumnText = new iTextSharp.text.pdf.ColumnText(contentByte);
                    // The real pass writes into contentByte with the same box, leading and
                    // alignment argument as the measuring pass.
                    finalColumnText.AddText(phrase);
                    finalColumnText.SetSimpleColumn(minx, miny, maxx, maxy, lineSpacing, columns);
                    status = finalColumnText.Go(false);
                }
            }
        }
        /// <summary>
        /// Grey bordered cell with a bold label. For multiline labels the text area is reduced to
        /// 75% in each direction.
        /// </summary>
        private Boolean AdicionaCabecalhoColunaXY(PDFLocation location, PDFSize size, String rotulo, Boolean Multiline = false, PDFTextAlignment Alinhamento = PDFTextAlignment.MiddleLeft)
        {
            // The cell is a grey bordered box, with the label drawn on top of it through
            // AdicionaTexto.
            AdicionaRetanguloXY(location, size, borderColor: iTextSharp.text.Color.BLACK, backgroundColor: new iTextSharp.text.Color(System.Drawing.Color.Gainsboro));

            if (Multiline)
            {
                // Example: a 200 by 20 cell gives a 150 by 15 text box anchored at the same
                // top-left corner.
                size = new PDFSize((float)(size.Width * 0.75), (float)(size.Height * 0.75), PDFUnit.Pixels);
            }

            this.AdicionaTexto
            (
            rotulo,
            fonte: COURIER_BOLD_8,
            location: location,
            size: size,
            foreColor: iTextSharp.text.Color.BLACK,
            MultiLine: Multiline,
            Alinhamento: Alinhamento
            );

            return true;
        }
        /// <summary>
        /// With no location, text is placed at half the page width at the last PosicaoY. With no
        /// size, the box is the full width and one font size high.
        /// </summary>
        public void AdicionaTexto(String texto, PDFFont fonte, PDFLocation location = null, PDFSize size = null, iTextSharp.text.Color foreColor = null, bool MultiLine=false, PDFTextAlignment Alinhamento = PDFTextAlignment.MiddleLeft)
        {
            // With no location, X is half of PageWidth and Y is ultimaPosicaoY, which CreateReport
            // sets only after the whole report is drawn.
            location = location ?? new PDFLocation((PageWidth / 2), ultimaPosicaoY, PDFUnit.Points);
            // With no size, the box is PageWidth wide and one font size high.
            size = size ?? new PDFSize(PageWidth, fonte.Size, PDFUnit.Points);
             
            // simulate is fixed to false, so this wrapper always draws when the text is not empty.
            this.AdicionaTextoXY(texto, location: location, fonte: fonte, size: size, alinhamento: Alinhamento, foreColor: foreColor, multiline: MultiLine, simulate: false);  
        }
        #endregion
    }
}
