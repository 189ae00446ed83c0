using System;
using System.IO;
using System.Linq;
using System.Threading.Tasks;
using Android.Content;
using Android.OS;
using Android.Support.V4.Content;
using com.pelnedex.crm.utils;
using CRM.Entidades.entidades;
using CRM.Regras.regras;
using Xamarin.Essentials;

namespace com.pelnedex.crm.activities.ordemcarregamento
{
    /// <summary>
    /// The loading order's report: its header (code, date, status, partner, carrier) and, for
    /// each sales order in it, the items to load with their delivery site and date. Call order
    /// is constructor, BeginPDF, CreateReport, EndPDF; GetIntent opens the file and GetContent
    /// gives its bytes (after EndPDF) for an e-mail attachment.
    /// </summary>
    public class OrdemCarregamentoPDF
    {
        private readonly Context context;
        private readonly string fileName;
        private reportPDF pdf;
        private bool terminado;

        public string filePath { get; private set; }

        public OrdemCarregamentoPDF(Context context, string fileName)
        {
            this.context = context;
            this.fileName = fileName;
            Java.IO.File diretorio = new Java.IO.File(System.IO.Path.Combine(FileSystem.AppDataDirectory, "CRM_Arquivos"));
            if (!diretorio.Exists())
                diretorio.Mkdirs();
            filePath = System.IO.Path.Combine(diretorio.AbsolutePath, fileName);
        }

        public void BeginPDF()
        {
            pdf = new reportPDF(fileName, 25, 25, 30, 30);
            pdf.IniciaPDF("Ordem de Carregamento");
            terminado = false;
        }

        public async Task CreateReport(OrdemCarregamento ordemCarregamento)
        {
            var pedidos = ordemCarregamento.ListaOrdemCarregamentoPedido;
            if (pedidos == null)
                pedidos = await new OrdemCarregamentoPedidoBO().GetListPorOrdemCarregamentoSmartAsync(ordemCarregamento.IDOrdemCarregamento, true);
            var parceiro = ordemCarregamento.ParceiroEntidade;
            if (parceiro == null && ordemCarregamento.IDParceiro.HasValue)
                parceiro = new ParceiroBO().Get(ordemCarregamento.IDParceiro.Value);

            pdf.AdicionaLabelTexto("CÓDIGO:", ordemCarregamento.Codigo.ToString(), 100, 0, 9, false, 100);
            pdf.AdicionaLabelTexto("DATA:", ordemCarregamento.DataHoraCadastro.ToString("dd/MM/yyyy HH:mm"), 100, 0, 9, false, 100);
            pdf.AdicionaLabelTexto("SITUAÇÃO:", ordemCarregamento.Status.ToString().Replace("_", " ").ToUpper(), 100, 0, 9, false, 100);
            pdf.AdicionaLabelTexto("PARCEIRO:", parceiro?.nome ?? string.Empty, 100, 0, 9, false, 100);
            pdf.AdicionaLabelTexto("TRANSPORTADORA:", ordemCarregamento.DescricaoTransportadora ?? string.Empty, 100, 0, 9, true, 100);
            pdf.AdicionaLinhaHorizontal(true);

            var pvPedidoItemBO = new PVPedidoItemBO();
            var produtoBO = new ProdutoBO();
            foreach (var pedido in pedidos ?? new System.Collections.Generic.List<OrdemCarregamentoPedido>())
            {
                if (pdf.VerificaNovaPagina(60 + pdf.PosicaoY))
                    pdf.NovaPagina();
                pdf.AdicionaTextoDestaque("PEDIDO " + (pedido.PVPedidoEntidade?.Codigo ?? pedido.IDPVPedido.ToString())
                    + (pedido.ParceiroEntidade != null ? " - " + pedido.ParceiroEntidade.nome : string.Empty), 9);
                CabecalhoItens();

                foreach (var item in pedido.ListaOrdemCarregamentoPedidoItem ?? new System.Collections.Generic.List<OrdemCarregamentoPedidoItem>())
                {
                    var pvPedidoItem = item.PVPedidoItemEntidade ?? await pvPedidoItemBO.GetAsync(item.IDPVPedidoItem);
                    var produto = pvPedidoItem?.ProdutoEntidade ?? (pvPedidoItem != null ? produtoBO.Get(pvPedidoItem.IDProduto) : null);

                    if (pdf.VerificaNovaPagina(40 + pdf.PosicaoY))
                    {
                        pdf.NovaPagina();
                        CabecalhoItens();
                    }
                    float posY = pdf.PosicaoY + 3;
                    pdf.AdicionaTextoXY(produto?.Descricao ?? string.Empty, 0, posY, false, 0, 7);
                    pdf.AdicionaTextoXY(item.TotalACarregar.ToString("N3"), 250, posY, false, 0, 7);
                    pdf.AdicionaTextoXY(item.SaldoACarregar.ToString("N3"), 320, posY, false, 0, 7);
                    pdf.AdicionaTextoXY(item.DescricaoLocalEntrega ?? item.LocalEntidade?.Descricao ?? string.Empty, 390, posY, false, 0, 7);
                    pdf.AdicionaTextoXY(item.DataEntrega != DateTime.MinValue ? item.DataEntrega.ToString("dd/MM/yyyy") : string.Empty, 490, posY, false, 0, 7);
                    if (!string.IsNullOrEmpty(item.Complemento))
                    {
                        pdf.AvancaPonteiro();
                        pdf.AdicionaTextoXY(item.Complemento, 10, pdf.PosicaoY + 3, false, 0, 7);
                    }
                }
                pdf.AvancaPonteiro();
                pdf.AdicionaLinhaHorizontal(true);
            }
        }

        private void CabecalhoItens()
        {
            float posY = pdf.PosicaoY;
            pdf.AdicionaTextoXY("PRODUTO", 0, posY, true, 0, 8);
            pdf.AdicionaTextoXY("A CARREGAR", 250, posY, true, 0, 8);
            pdf.AdicionaTextoXY("SALDO", 320, posY, true, 0, 8);
            pdf.AdicionaTextoXY("LOCAL DE ENTREGA", 390, posY, true, 0, 8);
            pdf.AdicionaTextoXY("ENTREGA", 490, posY, true, 0, 8);
            pdf.AdicionaLinhaHorizontal(false);
        }

        public void EndPDF()
        {
            if (pdf == null || terminado)
                return;
            pdf.TerminaPDF();
            terminado = true;
        }

        /// <summary>
        /// The report's bytes; the file is complete only after EndPDF.
        /// </summary>
        public byte[] GetContent()
        {
            return File.Exists(filePath) ? File.ReadAllBytes(filePath) : new byte[0];
        }

        public Intent GetIntent()
        {
            Java.IO.File arquivo = new Java.IO.File(filePath);
            Android.Net.Uri uri;
            if (Build.VERSION.SdkInt <= BuildVersionCodes.Kitkat)
                uri = Android.Net.Uri.FromFile(arquivo);
            else
                uri = FileProvider.GetUriForFile(Android.App.Application.Context, Android.App.Application.Context.PackageName + ".provider", arquivo);

            Intent intent = new Intent(Intent.ActionView);
            intent.SetDataAndType(uri, "application/pdf");
            intent.SetFlags(ActivityFlags.GrantReadUriPermission);
            return intent;
        }
    }
}
