/*
 * Builds an A4 sales-order PDF with iTextSharp on Android. The page has a three-box header (logo,
 * issuing company, and order code with currency and issue date), a client block, a product table,
 * and a footer with observation, barter value, legal terms and signatures. Callers construct it,
 * which fixes the output path and fonts, then call BeginPDF to open the file, CreateReport to
 * draw, EndPDF to close, and GetIntent to open the result in a viewer. All drawing goes through
 * AdicionaRetanguloXY, AdicionaTextoXY and AdicionaImagemXY. These take positions from the
 * top-left of the margin area, with Y growing downward, and convert them through PosicaoRealX and
 * PosicaoRealY. The table cursor Y_Produtos is advanced by the row loop, checked by the footer to
 * decide on a page break, and reset to zero by NovaPagina.
 */
using System;
using System.Collections.Generic;
using System.IO;
using System.Drawing.Text;
using com.pelnedex.crm.activities;
using com.pelnedex.crm.activities.relatorio;
using com.pelnedex.crm.arquitetura.cm.geral;
using com.pelnedex.crm.arquitetura.repository.configuracao;
using com.pelnedex.crm.arquitetura.repository.pedidovenda;
using com.pelnedex.crm.domain.pedidovenda;
using com.pelnedex.crm.utils;
using iTextSharp.text;
using iTextSharp.text.pdf;
using Android.Support.V4.Content;
using Android.OS;
using Android.Net;
using Android.App;
using Android.Content;
using Xamarin.Essentials;
using System.Linq;

namespace com.pelnedex.crm.activities.pedidovendaporprofissional
{
    /// <summary>
    /// Holds per-document state (stream, writer, content byte, cursors, page count), so one
    /// instance produces one file and its methods are meant to run in the order constructor,
    /// BeginPDF, CreateReport, EndPDF.
    /// </summary>
    public class PedidoVendaPorProfissionalPDF
    {
        /// <summary>
        /// Instância do PedidoVendaRepository;
        /// </summary>
        PedidoVendaRepository PedidoDAO = PedidoVendaRepository.Instance;

        /// <summary>
        /// Both this flag and a non-null assinatura on the order are needed for the signature box;
        /// when false the footer leaves it out even if an image exists.
        /// </summary>
        Boolean ExibirAssinatura;
        /// <summary>
        /// When true the unit price and line total cells are left blank; the order total below the
        /// table is still printed.
        /// </summary>
        Boolean ExibirSimplificado;

        /// <summary>
        /// Backing field for fileName; the setter also derives filePath from it.
        /// </summary>
        private String _fileName;

        /// <summary>
        /// Texto que será exibido no relatório;
        /// </summary>
        string Compromisso = "Compromisso – O(A) Comprador(a) se compromete a utilizar os produtos deste pedido apenas para fins agrícolas, observadas as restrições existentes na legislação ambiental, abstendo-se de utilizá-los em áreas protegidas e/ou embargadas.\u00A0\u00A0 \r\n"
            + "1 – Este pedido está sujeito a confirmação de preço, disponibilidade de entrega e aprovação de crédito pela Vendedora, bem como análise das regras ambientais aplicáveis ao Comprador(a).\u00A0 \r\n"
            + "2 –\u00A0A Vendedora poderá manifestar a recusa do Pedido no prazo de até 10 (dez) dias úteis da solicitação de faturamento do produto pelo(a) Comprador(a). \r\n"
            + "3 –\u00A0A alteração das condições pactuadas neste Pedido (quantidade, volume, produto, preço etc), parciais e/ou totais, através de adições, restrições, ou modificações, deverá ser processada através de novo pedido. \r\n"
            + "4 – O cancelamento verbal desse pedido pelo(a) Comprador(a) não será considerado, devendo a solicitação ser encaminhada por escrito através do e-mail ao responsável da Vendedora. \r\n"
            + "5 – Nas vendas a prazo poderá a Vendedora emitir títulos de crédito, correspondentes ao negócio ora formalizado, obrigando-se o(a) comprador(a) a aceita-las nas datas e, que se tornarem exigíveis, sob pena de se sujeitar a cobrança judicial. \r\n"
            + "6 – No caso de atraso na liquidação dos títulos decorrentes deste pedido, o(a) comprador(a) concorda, desde já, em pagar juros de 0,20% ao dia, mais multa de 2% após dez dias do vencimento. \r\n"
            + "7 – O(A) Comprador(a) declara-se ciente que deverá, na forma da lei, dar correta destinação aos vasilhames e embalagens onde acondicionam os produtos, notadamente daqueles que possuem toxicidade.\u00A0 \r\n"
            + "8 – Nas operações de trocas em grãos, fica estabelecido que correrão por conta do(a) comprador(a) todos os riscos e as despesas de transporte, armazenagem, secagem, limpeza transgenia etc, e tudo o mais que for cobrado pelo armazém depositário do produto. \r\n"
            + "9 –\u00A0O(A) Comprador(a) declara ciência de que os produtos ora adquiridos são produzidos pela indústria/fabricante e não pela Vendedora, que tem por atividade a revenda/distribuição de insumos/produtos, de modo que a não entrega e/ou o atraso na entrega de produtos e/ou a majoração dos preços praticados pela indústria/fabricante à VENDEDORA deverão ser entendidos como eventos alheios à vontade e poder de atuação da VENDEDORA, ficando a VENDEDORA isenta de qualquer ônus e/ou responsabilidade daí decorrentes e ainda, podendo a VENDEDORA repassar ao(a) Comprador(a) as novas condições informadas pela indústria/fabricante. \r\n"
            + "10 – Os produtos listados neste Pedido de Venda estão sujeitos à alteração do seu princípio ativo (composto) ou mudanças de concentração, de acordo com a disponibilidade de estoque da VENDEDORA, mediante ajuste do Preço, se aplicável; \r\n"
            + "11\u00A0–\u00A0A assinatura do(a) Comprador(a) neste pedido significa a aceitação total e irrestrita das condições nele descritas, comportando cancelamento, modificação, ou alteração do pedido, apenas caso seja feita em até 5 (cinco) dias após a assinatura do presente Pedido. Ressaltando que só serão aceitas devoluções de produtos em caso de produtos danificados e/ou contenham irregularidades encontradas no momento da entrega. \r\n"
            + "12 –\u00A0Se, entre a data da aceitação do pedido e sua entrega por parte da Vendedora, houver a criação ou alteração de legislação e/ou instruções normativas ou a criação de novo tributo, aumento na alíquota, modificação na base de cálculo, extinção de benefícios fiscais ou outra alteração que modifique as condições de tributos e/ou de formação do preço existentes no momento da venda, ou que nela interfira, referidos aumentos incorporarão automaticamente o valor do preço do produto, devendo ser pago pelo(a) Comprador(a). \r\n"
            + "13 –\u00A0A oscilação de preço dos insumos agrícolas é de conhecimento geral e notório no mercado e, portanto, não poderá ser considerado motivo justificável para cancelamento do pedido, uma vez transcorrido o prazo mencionado no item 10, sob pena do(a) Comprador(a) responder pelos prejuízos sofridos pela Vendedora daí decorrentes. \r\n"
            + "14 –\u00A0Nas compras de sementes serão obedecidos estritamente os critérios de germinação existentes nas determinações legais. \r\n"
            + "15 –\u00A0A Vendedora, em hipótese alguma será responsável por indenizar prejuízos causados ao comprador, ou a terceiros, em razão da utilização inadequada dos produtos adquiridos. \r\n"
            + "16 –\u00A0O pagamento pela aquisição dos produtos deverá ser realizado através de Cobrança Bancária, Ordem de Pagamento Bancário, Documento de Crédito (Doc) ou cheque nominativo à VENDEDORA ou cessionários, que não se responsabilizarão por pagamentos feitos de forma diversa da acima especificada. \r\n"
            + "17 –\u00A0Em caso de pedido vinculado a “Dólar”, fica convencionado que o mesmo deverá ser pago em moeda corrente nacional (Real) mediante a sua conversão de acordo com a PTAX equivalente à taxa de câmbio de reais por dólar cotação de fechamento do dia útil imediatamente anterior à data do pagamento, conforme divulgada pelo Banco Central do Brasil, por meio do seu sitio na rede mundial de computadores (www.bcb.gov.br; ver “Cotações e boletins”), como cotação “Fechamento PTAX”.\u00A0 \r\n"
            + "18 –\u00A0Caso o Comprador não realize a retirada dos produtos, após a confirmação do pedido, nem efetue o pagamento, este documento servirá como meio de prova para buscar a ação judicial para cobrança dos prejuízos que porventura a não retirada/falta de pagamento venha a causar à Vendedora.";

        /// <summary>
        /// Drawn separately from the main terms, in red, 65 units above the bottom edge of the
        /// terms box, so it sits under clauses 1 to 18 rather than flowing with them.
        /// </summary>
        string Compromisso19Vermelho = @"19 – Em caso de cancelamento dos pedidos de venda pelo(a) Comprador(a) será aplicada multa em valor correspondente a 20% (vinte por cento) sobre o valor do pedido, sem prejuízo das perdas e danos apurados.";

        /// <summary>
        /// Variáveis das posições em Y das quais os Itens irão ser exibidos em relação ao Cabeçalho;
        /// </summary>
        int Y_Produtos = 182;

        /// <summary>
        /// Kept so the constructor can build the PDF fonts.
        /// </summary>
        private Context context { get; set; }

        public string fileName
        {
            get { return _fileName; }
            // Only the constructor assigns it; each assignment makes sure the output folder exists
            // and recomputes filePath.
            private set
            {
                _fileName = value;

                // The folder CRM_Arquivos sits under the app-private data directory provided by
                // Xamarin.Essentials.
                Java.IO.File DiretorioApp = new Java.IO.File(System.IO.Path.Combine(FileSystem.AppDataDirectory, "CRM_Arquivos"));
                if (!DiretorioApp.Exists())
                {
                    // Mkdirs also creates missing parents; its boolean result is not checked, so a
                    // failure only surfaces when BeginPDF opens the FileStream.
                    DiretorioApp.Mkdirs();
                }

                // Example: a fileName of "pedido.pdf" gives
                // <AppDataDirectory>/CRM_Arquivos/pedido.pdf, the path BeginPDF writes and
                // GetIntent shares.
                filePath = System.IO.Path.Combine(DiretorioApp.AbsolutePath, _fileName);
            }
        }

        /// <summary>
        /// Caminho temporário onde o PDF será salvo;
        /// </summary>
        public String filePath { get; private set; }

        /// <summary>
        /// Página atual do documento;
        /// </summary>
        public int Pagina { get; private set; }

        /// <summary>
        /// Altura da página PDF;
        /// </summary>
        float PageHeight { get { return pageSize.Height - (margins.Top + margins.Bottom); } }

        /// <summary>
        /// Largura da página PDF;
        /// </summary>
        float PageWidth { get { return pageSize.Width - (margins.Left + margins.Right); } }

        /// <summary>
        /// Posição atual de Y na página do PDF;
        /// </summary>
        public float PosicaoY { get { return ultimaPosicaoY; } set { ultimaPosicaoYAnterior = ultimaPosicaoY; ultimaPosicaoY = value; } }

        /// <summary>
        /// Última posição de Y na página do PDF;
        /// </summary>
        float ultimaPosicaoY, ultimaPosicaoYAnterior;

        /// <summary>
        /// Stream do arquivo;
        /// </summary>
        FileStream fileStream;

        /// <summary>
        /// Documento do arquivo;
        /// </summary>
        Document document;

        /// <summary>
        /// Writer do arquivo;
        /// </summary>
        PdfWriter writer;

        /// <summary>
        /// Buffer do aquivo;
        /// </summary>
        PdfContentByte contentByte;

        /// <summary>
        /// Tamanho da página do PDF;
        /// </summary>
        Rectangle pageSize;

        /// <summary>
        /// Margens da página do PDF;
        /// </summary>
        PDFMargin margins;

        /// <summary>
        /// Horizontal inset applied to the text of the header boxes so it does not touch their left
        /// border.
        /// </summary>
        int VALUE_PADDING_5 = 5;
        /// <summary>
        /// Padding passed to AdicionaImagemXY for the logo so the image stays inside its frame.
        /// </summary>
        PDFPadding PADDING_5 = new PDFPadding(5, PDFUnit.Pixels);
        /// <summary>
        /// Built once per instance from the context. COURIER_7 serves table cells and legal text,
        /// the size 8 fonts the client block and footer, size 9 header lines and labels, and
        /// BOLD_14 the order code and simulation banner.
        /// </summary>
        PDFFont COURIER_7;
        PDFFont COURIER_8;
        PDFFont COURIER_9;
        PDFFont COURIER_BOLD_8;
        PDFFont COURIER_BOLD_9;
        PDFFont COURIER_BOLD_14;

        /// <summary>
        /// Only stores settings and builds fonts; nothing is written to disk until BeginPDF.
        /// </summary>
        public PedidoVendaPorProfissionalPDF(Context context, string fileName, Boolean _ExibirAssinatura, Boolean _Simplificado)
        {
            // Assigned first because its setter computes filePath, which BeginPDF needs.
            this.fileName = fileName;
            this.ExibirAssinatura = _ExibirAssinatura;
            this.ExibirSimplificado = _Simplificado;
            this.pageSize = PageSize.A4;
            // Same 30-pixel margin on all four sides; PageWidth, PageHeight and the two position
            // conversions all derive from it.
            this.margins = new PDFMargin(30, PDFUnit.Pixels);
            this.context = context;
            COURIER_7 = new PDFFont(context, PDFFontFamily.Courier, 7, false);
            COURIER_8 = new PDFFont(context, PDFFontFamily.Courier, 8, false);
            COURIER_BOLD_8 = new PDFFont(context, PDFFontFamily.Courier, 8, true);
            COURIER_9 = new PDFFont(context, PDFFontFamily.Courier, 9, false);
            COURIER_BOLD_9 = new PDFFont(context, PDFFontFamily.Courier, 9, true);
            COURIER_BOLD_14 = new PDFFont(context, PDFFontFamily.Courier, 14, true);
        }

        public void BeginPDF()
        {
            // FileMode.Create overwrites an existing file of the same name, so generating the same
            // file name again replaces the previous PDF.
            fileStream = new FileStream(filePath ?? string.Empty, FileMode.Create);
            // Replaces the shared A4 constant with a new Rectangle of the same width and height
            // before handing it to the Document.
            pageSize = new Rectangle(pageSize.Width, pageSize.Height);
            document = new Document(pageSize, margins.Left, margins.Right, margins.Top, margins.Bottom);
            // GetInstance binds the writer to the document and the stream; this has to happen
            // before document.Open.
            writer = PdfWriter.GetInstance(document, fileStream);
            document.AddAuthor(MobileContext.Instance.getEmpresaNome());
            document.AddCreator("Pelnedex Software - Clover CRM");
            document.Open();
            // Every drawing helper writes through contentByte, so any drawing before BeginPDF
            // fails on a null field.
            this.contentByte = writer.DirectContent;
            // Page counter starts at 1 and is increased only by NovaPagina.
            Pagina = 1;
        }

        /// <summary>
        /// Leftmost header box, 192 wide and 137 tall at the top-left corner of the drawing area.
        /// </summary>
        void Header_AdicionaPrimeiraCaixa()
        {
            AdicionaRetanguloXY(new PDFLocation(0, 0), new PDFSize(192, 137), iTextSharp.text.Color.BLACK);

            List<global::com.pelnedex.crm.domain.configuracao.ConfiguracaoLogo> retorno = ConfiguracaoRepository.Instance.GetLogo("PARAM_LOGOMARCA_RELATORIO", MobileContext.Instance.getIdGrupoEmpresarial());

            // Zero or several configuration entries leave the frame empty; a null logo byte array
            // is also skipped inside AdicionaImagemXY.
            if (retorno != null && retorno.Count == 1)
            {
                // Squeeze keeps the aspect ratio and centers the image inside the 5-unit padding.
                AdicionaImagemXY(retorno[0].logo, new PDFLocation(0, 0), new PDFSize(192, 137), PADDING_5, PDFImageSizing.Squeeze);
            }
        }

        void Header_AdicionaSegundaCaixa(PedidoVenda pedidoVenda)
        {
            int X = 192;
            int Y = 0;

            AdicionaRetanguloXY(new PDFLocation(X, Y), new PDFSize(330, 137), iTextSharp.text.Color.BLACK);

            RelatorioPedidoVendaCabecalho dadosCabecalho = PedidoDAO.GetDadosCabecalho_PedidoVendaPorProfissional(pedidoVenda.idPedidoVenda);

            X += VALUE_PADDING_5;
            Y += 5;

            string texto = dadosCabecalho.Empresa;
            // Each line gets a 185-wide, 20-tall slot, vertically centered and inset by
            // VALUE_PADDING_5 from the box edge.
            AdicionaTextoXY(texto, new PDFLocation(X, Y), COURIER_BOLD_9, new PDFSize(185, 20), PDFTextAlignment.MiddleLeft);

            Y += 20;
            texto = dadosCabecalho.Endereco + " " + dadosCabecalho.Bairro;
            AdicionaTextoXY(texto, new PDFLocation(X, Y), COURIER_9, new PDFSize(185, 20), PDFTextAlignment.MiddleLeft);

            Y += 20;
            // Coalesce replaces a null or empty CEP, phone, CNPJ or state registration with "<Não
            // Informado>"; name, address, district, city and UF are printed as returned.
            texto = "CEP " + Coalesce(dadosCabecalho.CEP) + " - " + dadosCabecalho.Cidade + " - " + dadosCabecalho.UF;
            AdicionaTextoXY(texto, new PDFLocation(X, Y), COURIER_9, new PDFSize(185, 20), PDFTextAlignment.MiddleLeft);

            Y += 20;
            texto = "Fone " + Coalesce(dadosCabecalho.Telefone);
            AdicionaTextoXY(texto, new PDFLocation(X, Y), COURIER_9, new PDFSize(185, 20), PDFTextAlignment.MiddleLeft);

            Y += 20;
            texto = "CNPJ " + Coalesce(dadosCabecalho.CNPJ);
            AdicionaTextoXY(texto, new PDFLocation(X, Y), COURIER_9, new PDFSize(185, 20), PDFTextAlignment.MiddleLeft);

            Y += 20;
            texto = "Inscrição Estadual " + Coalesce(dadosCabecalho.InscricaoEstadual);
            AdicionaTextoXY(texto, new PDFLocation(X, Y), COURIER_9, new PDFSize(185, 20), PDFTextAlignment.MiddleLeft);
        }

        /// <summary>
        /// Right header box at X 522 (192 + 330) and 217 wide, so the three boxes span 739, the
        /// same total width the client block, table and footer use.
        /// </summary>
        void Header_AdicionaTerceiraCaixa(PedidoVenda pedidoVenda)
        {
            int X = 192 + 330;
            int Y = 0;

            AdicionaRetanguloXY(new PDFLocation(X, Y), new PDFSize(217, 137), iTextSharp.text.Color.BLACK);

            X += VALUE_PADDING_5;
            Y += 20;

            string texto = pedidoVenda.codigo;
            AdicionaTextoXY(texto, new PDFLocation(X, Y), COURIER_BOLD_14, new PDFSize(217, 30), PDFTextAlignment.MiddleCenter, iTextSharp.text.Color.RED);


            RelatorioPedidoVendaCliente Retorno = PedidoVendaRepository.Instance.GetDadosCliente_PedidoVendaPorProfissional(pedidoVenda.idPedidoVenda);

            X += VALUE_PADDING_5;
            Y += 20;

            // An empty string makes AdicionaTextoXY return without drawing, so non-simulation
            // orders leave this row blank.
            texto = Retorno.SimulacaoVenda == 1 ? "Simulação de Venda" : string.Empty;
            AdicionaTextoXY(texto, new PDFLocation(X, Y), COURIER_BOLD_14, new PDFSize(200, 30), PDFTextAlignment.MiddleCenter);

            // Y is now 90; the three currency checkboxes sit on this row.
            Y += 50;

            PDFLocation LocationReais = new PDFLocation(X, Y);
            AdicionaRetanguloXY(LocationReais, new PDFSize(15, 15), iTextSharp.text.Color.BLACK);

            // Each option takes a 15×15 box plus a 50-wide label; X advances 15 then 60, so the
            // boxes start 75 apart, at 532, 607 and 682.
            X += 15;
            AdicionaTextoXY("Reais", new PDFLocation(X, Y), COURIER_9, new PDFSize(50, 15), PDFTextAlignment.MiddleCenter);

            X += 60;

            PDFLocation LocationBarter = new PDFLocation(X, Y);
            AdicionaRetanguloXY(LocationBarter, new PDFSize(15, 15), iTextSharp.text.Color.BLACK);

            X += 15;
            AdicionaTextoXY("Barter", new PDFLocation(X, Y), COURIER_9, new PDFSize(50, 15), PDFTextAlignment.MiddleCenter);

            X += 60;

            PDFLocation LocationDolar = new PDFLocation(X, Y);
            AdicionaRetanguloXY(new PDFLocation(X, Y), new PDFSize(15, 15), iTextSharp.text.Color.BLACK);

            X += 15;
            AdicionaTextoXY("Dólar", new PDFLocation(X, Y), COURIER_9, new PDFSize(50, 15), PDFTextAlignment.MiddleCenter);

            RelatorioPedidoVendaIdentificacao RetornoPedidoVenda = PedidoVendaRepository.Instance.GetPedidoVendaIdentificacao(pedidoVenda.idPedidoVenda);

            // Barter takes precedence: a non-zero Troca marks Barter regardless of Dolar;
            // otherwise Dolar == 1 marks Dólar and any other value marks Reais.
            if (RetornoPedidoVenda.Troca == 0)
            {
                if (RetornoPedidoVenda.Dolar == 1)
                {
                    AdicionaTextoXY("X", LocationDolar, COURIER_9, new PDFSize(15, 15), PDFTextAlignment.MiddleCenter);
                }
                else
                {
                    AdicionaTextoXY("X", LocationReais, COURIER_9, new PDFSize(15, 15), PDFTextAlignment.MiddleCenter);
                }
            }
            else
            {
                AdicionaTextoXY("X", LocationBarter, COURIER_9, new PDFSize(15, 15), PDFTextAlignment.MiddleCenter);
            }

            // X returns to the box's inner left edge for the issue-date line at Y 120, which ends
            // at 135, just inside the 137-tall box.
            X = 192 + 330 + VALUE_PADDING_5;

            Y += 30;

            AdicionaTextoXY("Data de Emissão: ", new PDFLocation(X, Y), COURIER_BOLD_9, new PDFSize(100, 15), PDFTextAlignment.MiddleLeft);

            X += 125;

            // ToShortDateString follows the current culture's short date pattern.
            AdicionaTextoXY(pedidoVenda.dataCadastro.ToShortDateString(), new PDFLocation(X, Y), COURIER_9, new PDFSize(100, 15), PDFTextAlignment.MiddleLeft);
        }

        /// <summary>
        /// Draws the whole report on the already-open document: header boxes, client block, column
        /// headers, product rows, then the footer.
        /// </summary>
        public void CreateReport(PedidoVenda pedidoVenda)
        {
            Header_AdicionaPrimeiraCaixa();
            Header_AdicionaSegundaCaixa(pedidoVenda);
            Header_AdicionaTerceiraCaixa(pedidoVenda);

            // 147 clears the 137-tall header boxes plus a 10-unit gap; PosicaoY starts at 0 on a
            // new instance.
            PosicaoY += 147;
            // Example: when the payment condition fits a normal row, the client block returns 110,
            // so PosicaoY becomes 257 and the column headers are drawn there.
            PosicaoY += CreateDataHeaderCliente(pedidoVenda, PosicaoY);
            // From here the rows and footer use Y_Produtos. CreateDataHeader moves only PosicaoY,
            // so Y_Produtos gets the 35 header height separately (257 + 35 = 292 in the example).
            Y_Produtos = Convert.ToInt32(PosicaoY);

            CreateDataHeader(PosicaoY);
            Y_Produtos += 35;

            // The footer has to follow the rows because it compares its start against the final
            // Y_Produtos.
            CreateItensDataHeader(pedidoVenda);
            CreateDataFooter(pedidoVenda);
        }

        /// <summary>
        /// Closes document, then writer, then stream. The document goes first so iTextSharp writes
        /// the remaining page content and trailer; GetIntent should be used only after this, so the
        /// viewer gets a complete file.
        /// </summary>
        public void EndPDF()
        {
            document.Close();
            writer.Close();
            fileStream.Close();
        }

        /// <summary>
        /// Builds a view intent for the generated file; it does not start an activity itself.
        /// </summary>
        public Android.Content.Intent GetIntent()
        {
            Java.IO.File Arquivo = new Java.IO.File(filePath);
            Android.Net.Uri uri;

            // Up to KitKat a plain file URI is used. Newer versions go through FileProvider, which
            // needs a provider declared with the authority "<package>.provider" whose paths
            // include the CRM_Arquivos folder; otherwise GetUriForFile throws.
            if (Build.VERSION.SdkInt <= BuildVersionCodes.Kitkat)
            {
                uri = Android.Net.Uri.FromFile(Arquivo);
            }
            else
            {
                uri = FileProvider.GetUriForFile(Application.Context, Application.Context.PackageName + ".provider", Arquivo);
            }

            Android.Content.Intent viewPdfIntent = new Android.Content.Intent(Android.Content.Intent.ActionView);
            viewPdfIntent.SetDataAndType(uri, "application/pdf");
            // Grants the receiving viewer read access to the content URI; SetFlags replaces any
            // flags already on the intent.
            viewPdfIntent.SetFlags(Android.Content.ActivityFlags.GrantReadUriPermission);

            return viewPdfIntent;
        }

        /// <summary>
        /// Draws the client block as bordered label/value cells in rows of Height starting at Y,
        /// and returns how far the caller should move down. Rows: code and name, location, farm and
        /// city, CPF/CNPJ with IE and CEP, then crop season, payment condition and due date.
        /// </summary>
        float CreateDataHeaderCliente(PedidoVenda pedidoVenda, float Y = 0, float Height = 20)
        {
            RelatorioPedidoVendaCliente dadosCliente = PedidoVendaRepository.Instance.GetDadosCliente_PedidoVendaPorProfissional(pedidoVenda.idPedidoVenda);

            AdicionaCaixaTextoComBorda(new PDFLocation(0, Y), new PDFSize(93, Height), COURIER_BOLD_8, "Cód. Cliente:");
            AdicionaCaixaTextoComBorda(new PDFLocation(93, Y), new PDFSize(89, Height), COURIER_8, dadosCliente.CodCliente.ToString());

            AdicionaCaixaTextoComBorda(new PDFLocation(182, Y), new PDFSize(65, Height), COURIER_BOLD_8, "Cliente:");
            AdicionaCaixaTextoComBorda(new PDFLocation(247, Y), new PDFSize(492, Height), COURIER_8, dadosCliente.Cliente.ToString());

            Y += Height;
            AdicionaCaixaTextoComBorda(new PDFLocation(0, Y), new PDFSize(80, Height), COURIER_BOLD_8, "Local:");
            // A null value is passed on as null, which AdicionaTextoXY skips, so the cell keeps
            // only its border.
            AdicionaCaixaTextoComBorda(new PDFLocation(80, Y), new PDFSize(397, Height), COURIER_8, dadosCliente.Local);

            Y += Height;
            AdicionaCaixaTextoComBorda(new PDFLocation(0, Y), new PDFSize(80, Height), COURIER_BOLD_8, "Fazenda:");
            AdicionaCaixaTextoComBorda(new PDFLocation(80, Y), new PDFSize(397, Height), COURIER_8, dadosCliente.LocalFaturamento);

            AdicionaCaixaTextoComBorda(new PDFLocation(477, Y), new PDFSize(80, Height), COURIER_BOLD_8, "Município:");
            AdicionaCaixaTextoComBorda(new PDFLocation(557, Y), new PDFSize(182, Height), COURIER_8, dadosCliente.Cidade_Estado);

            Y += Height;
            AdicionaCaixaTextoComBorda(new PDFLocation(0, Y), new PDFSize(80, Height), COURIER_BOLD_8, "CPF/CNPJ:");
            AdicionaCaixaTextoComBorda(new PDFLocation(80, Y), new PDFSize(173, Height), COURIER_8, dadosCliente.CPFCNPJ);

            AdicionaCaixaTextoComBorda(new PDFLocation(253, Y), new PDFSize(35, Height), COURIER_BOLD_8, "IE:");
            AdicionaCaixaTextoComBorda(new PDFLocation(288, Y), new PDFSize(189, Height), COURIER_8, dadosCliente.InscricaoEstadual);

            AdicionaCaixaTextoComBorda(new PDFLocation(477, Y), new PDFSize(37, Height), COURIER_BOLD_8, "CEP:");
            AdicionaCaixaTextoComBorda(new PDFLocation(514, Y), new PDFSize(225, Height), COURIER_8, dadosCliente.CEP);


            Y += Height;

            // The payment condition is measured at size 8 in a 145-wide column. If it needs more
            // than 30 of height, it is measured again at size 10, and that height becomes the
            // height of the whole last row, making room for the wrapped text.
            System.Drawing.Size tamanhoCondicao = TextMeter.MeasureTextSize(dadosCliente.CondicaoDePagamento, 145, 8, "Courier");
            if (tamanhoCondicao.Height > 30)
            {
                tamanhoCondicao = TextMeter.MeasureTextSize(dadosCliente.CondicaoDePagamento, 145, 10, "Courier");
                Height = tamanhoCondicao.Height;
            }

            AdicionaCaixaTextoComBorda(new PDFLocation(0, Y), new PDFSize(70, Height), COURIER_BOLD_8, "Safra:");
            AdicionaCaixaTextoComBorda(new PDFLocation(70, Y), new PDFSize(183, Height), COURIER_8, dadosCliente.Safra);

            AdicionaCaixaTextoComBorda(new PDFLocation(253, Y), new PDFSize(135, Height), COURIER_BOLD_8, "Cond. de Pagamento:");

            // Measured again at size 8 because the earlier result may have been replaced by the
            // size-10 one; a tall condition is drawn top-aligned, a short one vertically centered.
            tamanhoCondicao = TextMeter.MeasureTextSize(dadosCliente.CondicaoDePagamento, 145, 8, "Courier");
            if (tamanhoCondicao.Height > 30)
            {
                // ConverterParaPoints false keeps the full 145×Height box for wrapping instead of
                // the 0.75 reduction applied to other multiline cells.
                AdicionaCaixaTextoComBorda(new PDFLocation(388, Y), new PDFSize(145, Height), COURIER_8, dadosCliente.CondicaoDePagamento, true, PDFTextAlignment.TopLeft, false);
            }
            else
            {
                AdicionaCaixaTextoComBorda(new PDFLocation(388, Y), new PDFSize(145, Height), COURIER_8, dadosCliente.CondicaoDePagamento, true, PDFTextAlignment.MiddleLeft, false);
            }

            AdicionaCaixaTextoComBorda(new PDFLocation(533, Y), new PDFSize(79, Height), COURIER_BOLD_8, "Vencimento:");
            // DataVencimento is nullable; a null date yields null text and the cell is left empty.
            AdicionaCaixaTextoComBorda(new PDFLocation(612, Y), new PDFSize(127, Height), COURIER_8, dadosCliente.DataVencimento?.ToString("dd/MM/yyyy"));

            Y += Height;

            // Four fixed rows of 20 plus a 20-tall last row and a 10 gap make 110, and a taller
            // last row adds its excess. Example: Height 44 returns 110 + 24 = 134. The local Y is
            // not used after this.
            return 110 + (Height > 30 ? Height - 20 : 0);
        }

        /// <summary>
        /// Draws the seven green column headers across 739 units; the X positions and widths must
        /// match those in CreateItensDataHeader so the cells line up.
        /// </summary>
        public void CreateDataHeader(float Y = 0, float Height = 35)
        {
            // Multiline lets "Cód. Produto" and "Unid. Medida" wrap within their narrower columns.
            AdicionaCabecalhoColunaXY(new PDFLocation(0, Y), new PDFSize(90, Height), "Cód. Produto", true, PDFTextAlignment.MiddleCenter);
            AdicionaCabecalhoColunaXY(new PDFLocation(90, Y), new PDFSize(241, Height), "Descrição", false, PDFTextAlignment.MiddleCenter);
            AdicionaCabecalhoColunaXY(new PDFLocation(331, Y), new PDFSize(84, Height), "Cultura", false, PDFTextAlignment.MiddleCenter);
            AdicionaCabecalhoColunaXY(new PDFLocation(415, Y), new PDFSize(80, Height), "Unid. Medida", true, PDFTextAlignment.MiddleCenter);
            AdicionaCabecalhoColunaXY(new PDFLocation(495, Y), new PDFSize(60, Height), "Quant.", false, PDFTextAlignment.MiddleRight);
            AdicionaCabecalhoColunaXY(new PDFLocation(555, Y), new PDFSize(90, Height), "Preço Unit.", false, PDFTextAlignment.MiddleRight);
            AdicionaCabecalhoColunaXY(new PDFLocation(645, Y), new PDFSize(94, Height), "Valor Total", false, PDFTextAlignment.MiddleRight);
            // Advances PosicaoY only; CreateReport moves Y_Produtos by the same 35 on its own.
            PosicaoY += Height;
        }

        /// <summary>
        /// Loads the order's products and draws one 20-tall row per product at Y_Produtos, then a
        /// total box 30 below the last row.
        /// </summary>
        public void CreateItensDataHeader(PedidoVenda pedidoVenda)
        {
            List<RelatorioPedidoVendaProdutos> produtos = PedidoVendaRepository.Instance.GetProdutosPedidoVendaPorProfissional(pedidoVenda.idPedidoVenda);

            foreach (RelatorioPedidoVendaProdutos produto in produtos)
            {
                // Checked before each row. When the row's top, converted to points, passes
                // PageHeight, a new page starts and Y_Produtos returns to 0, so later rows
                // continue at the top of the new page without repeated column headers.
                VerificaNovaPagina(Y_Produtos);
                AdicionaColunaData(new PDFLocation(0, Y_Produtos), new PDFSize(90, 20), produto.Codigo);
                AdicionaColunaData(new PDFLocation(90, Y_Produtos), new PDFSize(241, 20), produto.Produto);
                AdicionaColunaData(new PDFLocation(331, Y_Produtos), new PDFSize(84, 20), produto.Cultura, false, PDFTextAlignment.MiddleCenter);
                AdicionaColunaData(new PDFLocation(415, Y_Produtos), new PDFSize(80, 20), produto.UnidadeMedida, true, PDFTextAlignment.MiddleCenter);
                // Two decimals in the current culture's number format, e.g. 1234.5 becomes
                // 1,234.50 in en-US or 1.234,50 in pt-BR.
                AdicionaColunaData(new PDFLocation(495, Y_Produtos), new PDFSize(60, 20), produto.Quantidade.ToString("n2"), false, PDFTextAlignment.MiddleRight);
                // Each price cell calls GetValorFormatado, which queries the order identification
                // again, so the currency decision is repeated for every cell.
                AdicionaColunaData(new PDFLocation(555, Y_Produtos), new PDFSize(90, 20), ExibirSimplificado ? String.Empty : GetValorFormatado(pedidoVenda.idPedidoVenda, produto.ValorUnitario), false, PDFTextAlignment.MiddleRight);
                AdicionaColunaData(new PDFLocation(645, Y_Produtos), new PDFSize(94, 20), ExibirSimplificado ? String.Empty : GetValorFormatado(pedidoVenda.idPedidoVenda, produto.ValorTotal), false, PDFTextAlignment.MiddleRight);

                Y_Produtos += 20;
            }

            // Checks for a page break using the position the total will occupy after its 30-unit
            // gap.
            VerificaNovaPagina(Y_Produtos + 30);
            Y_Produtos += 30;

            AdicionaTextoXY("Valor Total do Pedido: ", new PDFLocation(380, Y_Produtos), COURIER_BOLD_9, new PDFSize(210, 25), PDFTextAlignment.MiddleRight);
            AdicionaRetanguloXY(new PDFLocation(590, Y_Produtos), new PDFSize(149, 25), iTextSharp.text.Color.BLACK);
            // Sum over an empty list yields 0, so an order without products still shows a
            // formatted zero total; the total is printed even in simplified mode.
            AdicionaTextoXY(GetValorFormatado(pedidoVenda.idPedidoVenda, produtos.Sum(o => o.ValorTotal)), new PDFLocation(590, Y_Produtos), COURIER_9, new PDFSize(149, 25), PDFTextAlignment.MiddleRight);
        }

        /// <summary>
        /// Lays out the footer from the bottom up. It adds up the heights of the observation,
        /// terms, barter, signature and signature-line sections, subtracts them from 1013 to get
        /// the start Y, and draws downward from there, so the footer sits toward the page bottom
        /// instead of following the table.
        /// </summary>
        void CreateDataFooter(PedidoVenda pedidoVenda)
        {
            Boolean IsTroca = this.IsTroca(pedidoVenda.idPedidoVenda);

            int Y_ComecoRodape = 1013;
            int Y_RodapeTroca = IsTroca ? 30 : 0;
            int Y_RodapeAssinatura = pedidoVenda.assinatura != null && ExibirAssinatura ? 82 : 0;
            // 20 for the "Obs:" label row, plus the wrapped height of the observation measured at
            // size 8 across the full 739 width.
            int Y_RodapeObservacao = 20 + TextMeter.MeasureTextSize(pedidoVenda.observacao, 739, 8, "Courier").Height;
            int Y_Compromisso = 620;
            int Y_RodapeFooter = 60;

            // Example: an observation of measured height 12 gives 32; without barter or signature,
            // Y = 1013 − (32 + 620 + 0 + 0 + 60) = 301.
            int Y = Y_ComecoRodape
                - (
                    (Y_RodapeObservacao)
                    + (Y_Compromisso)
                    + Y_RodapeTroca
                    + Y_RodapeAssinatura
                    + Y_RodapeFooter
                );

            // If the rows already passed the footer start, a new page begins; the footer is still
            // drawn at the same computed Y on that page, since Y is not recalculated.
            VerificaNovaPagina(Y_Produtos, Y);

            #region RODAPE

            AdicionaRetanguloXY(new PDFLocation(0, Y), new PDFSize(739, Y_RodapeObservacao), iTextSharp.text.Color.BLACK);

            AdicionaTextoXY("Obs: ", new PDFLocation(10, Y), COURIER_BOLD_8, new PDFSize(100, 20), PDFTextAlignment.MiddleLeft);
            Y += 20;

            AdicionaTextoXY(pedidoVenda.observacao, new PDFLocation(10, Y), COURIER_8, new PDFSize(729, Y_RodapeObservacao), PDFTextAlignment.TopLeft);
            Y += Y_RodapeObservacao;

            RelatorioPedidoVendaCliente dadosCliente = PedidoVendaRepository.Instance.GetDadosCliente_PedidoVendaPorProfissional(pedidoVenda.idPedidoVenda);

            // Barter section only: the commodity value, formatted by
            // GetValorFormatadoReaisOuDolar, and an "Armazém de Entrega" label, followed by 10
            // units of spacing below the 30-tall box.
            if (IsTroca)
            {
                AdicionaRetanguloXY(new PDFLocation(0, Y), new PDFSize(739, Y_RodapeTroca), iTextSharp.text.Color.BLACK);

                AdicionaTextoXY("Valor Commodities: ", new PDFLocation(10, Y), COURIER_BOLD_8, new PDFSize(130, Y_RodapeTroca), PDFTextAlignment.MiddleLeft);
                // GetValueOrDefault turns a null commodity value into 0.
                AdicionaTextoXY(GetValorFormatadoReaisOuDolar(pedidoVenda.idPedidoVenda, dadosCliente.ValorCommodity.GetValueOrDefault()), new PDFLocation(145, Y), COURIER_8, new PDFSize(130, Y_RodapeTroca), PDFTextAlignment.MiddleLeft);

                AdicionaTextoXY("Armazém de Entrega", new PDFLocation(310, Y), COURIER_BOLD_8, new PDFSize(133, Y_RodapeTroca), PDFTextAlignment.MiddleLeft);
                Y += Y_RodapeTroca + 10;

            }

            AdicionaRetanguloXY(new PDFLocation(0, Y), new PDFSize(739, Y_Compromisso), iTextSharp.text.Color.BLACK);
            // The legal terms are wrapped in COURIER_7 inside a 729-wide column inset by 5 from
            // the box; the line breaks in Compromisso start each clause on a new line.
            AdicionaTextArea(new PDFLocation(5, Y + 5), new PDFSize(729, Y_Compromisso), Compromisso, true, PDFTextAlignment.TopLeft);
            // Wrapped at size 7, top-left aligned, starting 65 above the bottom of the terms box.
            AdicionaTextoXY(Compromisso19Vermelho, new PDFLocation(5, (Y + Y_Compromisso) - 65), COURIER_7, new PDFSize(729, Y_Compromisso), PDFTextAlignment.TopLeft, iTextSharp.text.Color.RED, null, true);

            Y += Y_Compromisso + 20;

            #endregion

            #region FOOTER

            // Signature-line block: the consultant's name is centered above the left line, and the
            // labels "Consultor de Vendas" and "Cliente" go below the lines at X 30 and 469, each
            // 240 wide.
            AdicionaRetanguloXY(new PDFLocation(0, Y), new PDFSize(739, Y_RodapeFooter), iTextSharp.text.Color.BLACK);
            Y += 15;
            AdicionaTextoXY(dadosCliente.ConsultorVendas, new PDFLocation(30, Y), COURIER_8, new PDFSize(240, 20), PDFTextAlignment.TopCenter);
            Y += 5;
            AdicionaTexto("____________________________________", COURIER_8, new PDFLocation(30, Y), new PDFSize(240, 5), iTextSharp.text.Color.BLACK, false, PDFTextAlignment.TopCenter);
            AdicionaTexto("____________________________________", COURIER_8, new PDFLocation(469, Y), new PDFSize(240, 5), iTextSharp.text.Color.BLACK, false, PDFTextAlignment.TopCenter);
            Y += 20;
            AdicionaTextoXY("Consultor de Vendas", new PDFLocation(30, Y), COURIER_BOLD_8, new PDFSize(240, 20), PDFTextAlignment.TopCenter);
            AdicionaTextoXY("Cliente", new PDFLocation(469, Y), COURIER_BOLD_8, new PDFSize(240, 20), PDFTextAlignment.TopCenter);

            // The signature image is squeezed into a 649×82 area right of the "Assinatura:" label,
            // 40 below the label row.
            if (pedidoVenda.assinatura != null && ExibirAssinatura)
            {
                Y += 40;
                AdicionaRetanguloXY(new PDFLocation(0, Y), new PDFSize(739, Y_RodapeAssinatura), iTextSharp.text.Color.BLACK);
                AdicionaTextoXY("Assinatura: ", new PDFLocation(10, Y), COURIER_BOLD_8, new PDFSize(80, Y_RodapeAssinatura), PDFTextAlignment.TopLeft);
                AdicionaImagemXY(pedidoVenda.assinatura, new PDFLocation(90, Y), new PDFSize(649, Y_RodapeAssinatura), null, PDFImageSizing.Squeeze);
            }

            #endregion
        }

        /// <summary>
        /// Queries the identification on each call; only the value 1 counts as barter here.
        /// </summary>
        private bool IsTroca(long IDPedidoVenda)
        {
            return PedidoVendaRepository.Instance.GetPedidoVendaIdentificacao(IDPedidoVenda).Troca == 1;
        }

        /// <summary>
        /// Picks the formatter by the Dolar flag alone. Dolar == 1 prefixes "US$ " and uses the
        /// formatter built with false; anything else uses the one built with true. Both come from
        /// the Real default currency settings for TipoMonetario.Venda_Produtos.
        /// </summary>
        private string GetValorFormatadoReaisOuDolar(long IDPedidoVenda, decimal ValorFormatar)
        {
            var FormatoReal = DCConfiguracoesMonetarias.GetNumberFormatter(true, DCConfiguracoesMonetarias.GetMoedaPadrao(EnumMoedaPadrao.Real), TipoMonetario.Venda_Produtos);
            var FormatoDolar = DCConfiguracoesMonetarias.GetNumberFormatter(false, DCConfiguracoesMonetarias.GetMoedaPadrao(EnumMoedaPadrao.Real), TipoMonetario.Venda_Produtos);
            if (PedidoVendaRepository.Instance.GetPedidoVendaIdentificacao(IDPedidoVenda).Dolar == 1) //Verifica se o pedido é dólar = 1, caso for, utiliza as configurações do dólar.
            {
                // The {0:C} pattern takes its currency symbol and separators from the formatter
                // passed as provider.
                return "US$ " + String.Format(FormatoDolar, "{0:C}", ValorFormatar);
            }
            else
            {
                return String.Format(FormatoReal, "{0:C}", ValorFormatar);
            }
        }

        /// <summary>
        /// Three outcomes: non-barter dollar orders get "US$ " plus the false-flag formatter, other
        /// non-barter orders the true-flag formatter, and barter orders the false-flag formatter
        /// with " SC" appended. Each call queries the identification once or twice.
        /// </summary>
        private string GetValorFormatado(long IDPedidoVenda, decimal ValorFormatar)
        {
            var FormatoReal = DCConfiguracoesMonetarias.GetNumberFormatter(true, DCConfiguracoesMonetarias.GetMoedaPadrao(EnumMoedaPadrao.Real), TipoMonetario.Venda_Produtos);
            var FormatoDolar = DCConfiguracoesMonetarias.GetNumberFormatter(false, DCConfiguracoesMonetarias.GetMoedaPadrao(EnumMoedaPadrao.Real), TipoMonetario.Venda_Produtos);
            if (PedidoVendaRepository.Instance.GetPedidoVendaIdentificacao(IDPedidoVenda).Troca == 0)
            {
                if (PedidoVendaRepository.Instance.GetPedidoVendaIdentificacao(IDPedidoVenda).Dolar == 1) //Verifica se o pedido é dólar = 1, caso for, utiliza as configurações do dólar.
                {
                    return "US$ " + String.Format(FormatoDolar, "{0:C}", ValorFormatar);
                }
                else
                {
                    return String.Format(FormatoReal, "{0:C}", ValorFormatar);
                }
            }
            else
            {
                return String.Format(FormatoDolar, "{0:C}", ValorFormatar) + " SC";
            }
        }

        /// <summary>
        /// Método que escreve textos que representam cabeçalhos de colunas no PDF.
        /// </summary>
        private bool AdicionaCabecalhoColunaXY(PDFLocation location, PDFSize size, string rotulo, bool Multiline = false, PDFTextAlignment Alinhamento = PDFTextAlignment.MiddleLeft)
        {
            // Green fill with black border; the label is then drawn over it in white bold 9.
            AdicionaRetanguloXY(location, size, iTextSharp.text.Color.BLACK, new iTextSharp.text.Color(System.Drawing.Color.Green));

            if (Multiline == true)
            {
                // For wrapped labels the layout box is cut to 75%, e.g. a 90×35 header becomes
                // 67.5×26.25, which narrows the wrap width.
                size = new PDFSize((float)(size.Width * 0.75), (float)(size.Height * 0.75), PDFUnit.Pixels);
            }

            AdicionaTexto(rotulo, COURIER_BOLD_9, location, size, iTextSharp.text.Color.WHITE, Multiline, Alinhamento);

            // Always returns true; callers ignore the result.
            return true;
        }

        /// <summary>
        /// Escreve um texto nas colunas de um PDF...
        /// </summary>
        private bool AdicionaColunaData(PDFLocation location, PDFSize size, string rotulo, bool Multiline = false, PDFTextAlignment Alinhamento = PDFTextAlignment.MiddleLeft)
        {
            // Border only, no fill; the text uses COURIER_7 and falls back to black inside
            // AdicionaTextoXY.
            AdicionaRetanguloXY(location, size, iTextSharp.text.Color.BLACK, null);

            if (Multiline == true)
            {
                size = new PDFSize((float)(size.Width * 0.75), (float)(size.Height * 0.75), PDFUnit.Pixels);
            }

            AdicionaTexto(rotulo, COURIER_7, location, size, null, Multiline, Alinhamento);

            return true;
        }

        /// <summary>
        /// Método que escreve caixas de texto com bordar na formatação PDF.
        /// </summary>
        private bool AdicionaCaixaTextoComBorda(PDFLocation location, PDFSize size, PDFFont fonte, string rotulo, bool Multiline = false, PDFTextAlignment Alinhamento = PDFTextAlignment.MiddleLeft, bool ConverterParaPoints = true)
        {
            AdicionaRetanguloXY(location, size, iTextSharp.text.Color.BLACK, null);

            // The 75% reduction applies only when Multiline and ConverterParaPoints are both true.
            if (Multiline && ConverterParaPoints)
            {
                size = new PDFSize((float)(size.Width * 0.75), (float)(size.Height * 0.75), PDFUnit.Pixels);
            }

            AdicionaTexto(rotulo, fonte, location, size, null, Multiline, Alinhamento);

            return true;
        }

        /// <summary>
        /// Unlike the other helpers, it draws no rectangle; the caller draws the frame.
        /// </summary>
        private bool AdicionaTextArea(PDFLocation location, PDFSize size, string rotulo, bool Multiline = false, PDFTextAlignment Alinhamento = PDFTextAlignment.MiddleLeft)
        {
            AdicionaTexto(rotulo, COURIER_7, location, size, null, Multiline, Alinhamento);

            return true;
        }

        /// <summary>
        /// Converte as medidas de posição Y para o atual documento PDF em curso;
        /// </summary>
        float PosicaoRealY(float Y)
        {
            // Turns a top-down Y into iTextSharp's bottom-up page coordinate, so a larger Y lands
            // lower on the page. Shapes and images are placed by their bottom edge, so callers
            // pass Y plus the object's height.
            return (PageHeight + global::com.pelnedex.crm.arquitetura.cm.geral.DCUtils.pt2px((float)margins.Top)) - Y;
        }

        /// <summary>
        /// Converte as medidas de posição X para o atual documento PDF em curso;
        /// </summary>
        float PosicaoRealX(float X)
        {
            // X needs only the left-margin offset, since both coordinate systems grow to the
            // right.
            return margins.Left + X;
        }

        /// <summary>
        /// Método que escreve um retângulo no PDF.
        /// </summary>
        public bool AdicionaRetanguloXY(PDFLocation location, PDFSize size, iTextSharp.text.Color borderColor = null, iTextSharp.text.Color backgroundColor = null)
        {
            // SaveState and RestoreState keep the line width and colors set here from carrying
            // over to later text and shapes.
            contentByte.SaveState();

            // iTextSharp rectangles start at the lower-left corner, so the bottom edge location.Y
            // + size.Height is converted; a box at Y 0 that is 137 tall passes 137.
            contentByte.Rectangle(PosicaoRealX(location.X), PosicaoRealY(location.Y + size.Height), size.Width, size.Height);

            if (borderColor != null)
            {
                contentByte.SetLineWidth(0.75F);
                contentByte.SetColorStroke(borderColor);
            }

            if (backgroundColor != null)
            {
                contentByte.SetColorFill(backgroundColor);
            }

            // With both colors the path is filled and stroked in one operation; with one color
            // only that paint runs; with neither, no paint operation is issued.
            if (borderColor != null && backgroundColor != null)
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
        /// Método que escreve uma imagem em um PDF.
        /// </summary>
        public bool AdicionaImagemXY(byte[] imagem, PDFLocation location, PDFSize size, PDFPadding padding, PDFImageSizing sizing = PDFImageSizing.StretchImage)
        {
            // A null image returns without drawing; the method returns true in every case.
            if (imagem == null)
                return true;

            padding = padding ?? new PDFPadding(0, PDFUnit.Pixels);

            // Padding moves the origin inward and shrinks the available area on both sides.
            PDFLocation location2 = new PDFLocation(location.X + +padding.Left, location.Y + padding.Top, PDFUnit.Points);
            PDFSize size2 = new PDFSize(size.Width - (padding.Left + padding.Right), size.Height - (padding.Top + padding.Bottom), PDFUnit.Points);

            Image image = Image.GetInstance(imagem);
            image.BackgroundColor = iTextSharp.text.Color.WHITE;

            switch (sizing)
            {
                case PDFImageSizing.StretchImage:
                    // StretchImage caps width and height separately at the available area, which
                    // can change the aspect ratio, and centers horizontally when the image is
                    // narrower.
                    image.ScaleAbsolute(Math.Min(image.Width, size2.Width), Math.Min(image.Height, size2.Height));
                    if (image.Width < size2.Width)
                    {
                        location2.X += ((size2.Width - image.Width) / 2);
                    }
                    // SetAbsolutePosition takes the lower-left corner, hence the top plus the
                    // scaled height.
                    image.SetAbsolutePosition(PosicaoRealX(location2.X), PosicaoRealY(location2.Y + image.ScaledHeight));
                    break;
                case PDFImageSizing.Squeeze:
                    float scaleWidth = Math.Min(image.Width, size2.Width) / Math.Max(image.Width, size2.Width);
                    float scaleHeight = Math.Min(image.Height, size2.Height) / Math.Max(image.Height, size2.Height);
                    float scalePercent;
                    // An image larger than the area takes the smaller of the two ratios so it fits
                    // both ways. Example: 400×300 into 182×127 gives 0.455 and 0.4233; 0.4233
                    // wins, floored to 42%, so the image becomes 168×126.
                    if (image.Width > size2.Width || image.Height > size2.Height)
                    {
                        scalePercent = Math.Min(scaleWidth, scaleHeight);
                    }
                    else
                    {
                        scalePercent = Math.Max(scaleWidth, scaleHeight);
                    }
                    // Flooring to a whole percent can only shrink the image, so rounding never
                    // pushes it past the area.
                    scalePercent = (float)Math.Floor(scalePercent * 100);
                    image.ScalePercent(scalePercent);

                    // Centers in both directions: in the example, adjustX = 91 − 84 = 7 and
                    // adjustY = 63.5 − 63 = 0.5. Adding ScaledHeight turns the top into the bottom
                    // Y that SetAbsolutePosition expects.
                    float adjustX = size2.Width / 2 - image.ScaledWidth / 2;
                    location2.X += adjustX;

                    float adjustY = size2.Height / 2 - image.ScaledHeight / 2;
                    location2.Y += adjustY + image.ScaledHeight;

                    image.SetAbsolutePosition(PosicaoRealX(location2.X), PosicaoRealY(location2.Y));
                    break;
            }

            // Drawn on the direct content at the absolute position, independent of the document's
            // text flow.
            contentByte.AddImage(image);

            return true;
        }

        /// <summary>
        /// Método que escreve um texto em um PDF.
        /// </summary>
        public void AdicionaTextoXY(string texto, PDFLocation location, PDFFont fonte, PDFSize size, PDFTextAlignment alinhamento = PDFTextAlignment.TopLeft, iTextSharp.text.Color foreColor = null, PDFPadding padding = null, bool multiline = false, PDFTextAngle angle = PDFTextAngle.Horizontal, bool simulate = false)
        {
            // Null or empty text draws nothing; several callers rely on this to leave cells blank.
            if (string.IsNullOrEmpty(texto))
                return;

            padding = padding ?? new PDFPadding(0, PDFUnit.Pixels);

            int ipdfTextAlignment;
            float x, y;

            // The enum's integer value goes to ShowTextAligned as the rotation in degrees.
            float _angle = (int)angle;

            // sizePoints and paddingPoints are used only by the multiline branch to size the
            // column.
            PDFSize sizePoints = new PDFSize(size.Width, size.Height, PDFUnit.Points);

            PDFPadding paddingPoints = new PDFPadding(padding.Top, padding.Left, padding.Bottom, padding.Right, PDFUnit.Points);

            // Vertical text is always centered on the box midpoint, with small fixed offsets of 3
            // and −5.
            if (angle == PDFTextAngle.Vertical)
            {
                ipdfTextAlignment = Element.ALIGN_CENTER;
                x = location.X + (size.Width / 2) + padding.Left + 3;
                y = location.Y + (size.Height / 2) + (fonte.Size / 2) - padding.Bottom - 5;
            }
            else
            {
                // x is the anchor the text aligns against (left edge, center or right edge) and y
                // is the baseline. Top alignment adds the font size, middle puts the baseline half
                // a font size below the box center, bottom uses the box bottom. Example:
                // MiddleLeft, box at Y 0 and 20 tall, font 9 gives a baseline at 10 + 4.5 = 14.5.
                switch (alinhamento)
                {
                    case PDFTextAlignment.TopLeft:
                        ipdfTextAlignment = Element.ALIGN_LEFT;
                        x = location.X + padding.Left;
                        y = location.Y + fonte.Size + padding.Top;
                        break;
                    case PDFTextAlignment.TopCenter:
                        ipdfTextAlignment = Element.ALIGN_CENTER;
                        x = location.X + (size.Width / 2);
                        y = location.Y + fonte.Size + padding.Top;
                        break;
                    case PDFTextAlignment.TopRight:
                        ipdfTextAlignment = Element.ALIGN_RIGHT;
                        x = location.X + size.Width - padding.Right;
                        y = location.Y + fonte.Size + padding.Top;
                        break;
                    case PDFTextAlignment.MiddleLeft:
                        ipdfTextAlignment = Element.ALIGN_LEFT;
                        x = location.X + padding.Left;
                        y = location.Y + (size.Height / 2) + (fonte.Size / 2);
                        break;
                    case PDFTextAlignment.MiddleCenter:
                        ipdfTextAlignment = Element.ALIGN_CENTER;
                        x = location.X + (size.Width / 2);
                        y = location.Y + (size.Height / 2) + (fonte.Size / 2);
                        break;
                    case PDFTextAlignment.MiddleRight:
                        ipdfTextAlignment = Element.ALIGN_RIGHT;
                        x = location.X + size.Width - padding.Right;
                        y = location.Y + (size.Height / 2) + (fonte.Size / 2);
                        break;
                    case PDFTextAlignment.BottomLeft:
                        ipdfTextAlignment = Element.ALIGN_LEFT;
                        x = location.X + padding.Left;
                        y = location.Y + size.Height - padding.Bottom;
                        break;
                    case PDFTextAlignment.BottomCenter:
                        ipdfTextAlignment = Element.ALIGN_CENTER;
                        x = location.X + (size.Width / 2);
                        y = location.Y + size.Height - padding.Bottom;
                        break;
                    case PDFTextAlignment.BottomRight:
                        ipdfTextAlignment = Element.ALIGN_RIGHT;
                        x = location.X + size.Width - padding.Right;
                        y = location.Y + size.Height - padding.Bottom;
                        break;
                    default:
                        ipdfTextAlignment = Element.ALIGN_LEFT;
                        x = location.X + padding.Left;
                        y = location.Y + fonte.Size + padding.Top;
                        break;
                }
            }

            // Text is painted with the fill color, so it is set here; black when no color is
            // given.
            contentByte.SetColorFill(foreColor ?? iTextSharp.text.Color.BLACK);

            if (!multiline)
            {
                if (!simulate)
                {
                    contentByte.BeginText();
                    contentByte.SetFontAndSize(fonte.ToBaseFont(), fonte.Size);
                    // Single-line text is neither wrapped nor clipped; a long value runs past its
                    // cell.
                    contentByte.ShowTextAligned(ipdfTextAlignment, texto, PosicaoRealX(x), PosicaoRealY(y), _angle);
                    contentByte.EndText();
                }
            }
            else
            {
                Phrase phrase = new Phrase(texto, fonte.ToFont());

                // Leading is the font size plus 1.25, e.g. 8.25 for COURIER_7.
                float leadingFator = fonte.Size + 1.25f;
                int alignment = Element.ALIGN_TOP;

                // Moves y back from the baseline to the top edge (for TopLeft, location.Y +
                // padding.Top), since ColumnText needs the column's top.
                y -= fonte.Size;

                var width = sizePoints.Width - (paddingPoints.Left + paddingPoints.Right);
                var height = sizePoints.Height - (paddingPoints.Top + paddingPoints.Bottom);

                var ulx = PosicaoRealX(x);
                var uly = PosicaoRealY(y);
                var lrx = PosicaoRealX(x + width);
                var lry = PosicaoRealY(y + height);

                int status = 0;
                ColumnText columnText = new ColumnText(contentByte);
                columnText.AddText(phrase);
                columnText.SetSimpleColumn(ulx, uly, lrx, lry, leadingFator, alignment);

                // Go(true) only simulates. While text is left over, the loop lowers the bottom
                // edge by (size + leading) × 1.75, or 26.6875 for COURIER_7, and retries,
                // re-adding the phrase because Go consumes the text it places even when
                // simulating.
                status = columnText.Go(true);

                while (ColumnText.HasMoreText(status))
                {
                    lry -= (fonte.Size + leadingFator) * 1.75f;
                    columnText.SetText(phrase);
                    columnText.SetSimpleColumn(ulx, uly, lrx, lry);
                    status = columnText.Go(true);
                }

                // The final height covers all the text, so the column can end up taller than the
                // size passed in.
                height = uly - lry;
                lry = PosicaoRealY(y + height);

                if (!simulate)
                {
                    // A fresh ColumnText does the real pass in the grown rectangle, since the
                    // simulated one already consumed the phrase; nothing is written when simulate
                    // is true.
                    ColumnText columnText2 = new ColumnText(contentByte);
                    columnText2.AddText(phrase);
                    columnText2.SetSimpleColumn(ulx, uly, lrx, lry, leadingFator, alignment);

                    status = columnText2.Go(false);
                }
            }
        }

        /// <summary>
        /// Método que escreve um texto em um PDF (sobrecarga) com informações simples para a posição do texto.
        /// </summary>
        public void AdicionaTexto(string texto, PDFFont fonte, PDFLocation location = null, PDFSize size = null, iTextSharp.text.Color foreColor = null, bool MultiLine = false, PDFTextAlignment Alinhamento = PDFTextAlignment.MiddleLeft)
        {
            // Without a location the text goes at half the page width and the last PosicaoY;
            // without a size it gets the full page width and one font size of height. No padding
            // is passed, so AdicionaTextoXY uses zero.
            location = location ?? new PDFLocation((PageWidth / 2), ultimaPosicaoY, PDFUnit.Points);
            size = size ?? new PDFSize(PageWidth, fonte.Size, PDFUnit.Points);

            AdicionaTextoXY(texto, location, fonte, size, Alinhamento, foreColor, null, MultiLine);
        }

        string Coalesce(string Valor)
        {
            if (!string.IsNullOrEmpty(Valor))
                return Valor;
            return ("<Não Informado>");
        }

        /// <summary>
        /// Verifica a necessidade de uma nova página;
        /// </summary>
        bool VerificaNovaPagina(float Y, float? Y_ComecoRodape = null)
        {
            // When a footer start is given, Y and that start are both converted from pixels to
            // points and compared first; otherwise Y in points is compared with PageHeight. Every
            // caller in this class ignores the returned flag.
            if (Y_ComecoRodape != null && DCUtils.px2pt(Y) > DCUtils.px2pt((float)Y_ComecoRodape))
            {
                NovaPagina();
                return true;
            }
            if (DCUtils.px2pt(Y) > PageHeight)
            {
                NovaPagina();
                return true;
            }

            return false;
        }

        /// <summary>
        /// Cria nova página no metódo PDF
        /// </summary>
        public void NovaPagina()
        {
            // After the break, Y_Produtos restarts at 0 for the next row. PosicaoY and the header
            // are left alone, so later pages carry only table rows and the footer.
            document.NewPage();
            Y_Produtos = 0;
            Pagina++;
        }
    }
}
