using System;
using System.IO;
using System.Linq;
using Android.Content;
using Android.OS;
using Android.Support.V4.Content;
using com.pelnedex.crm.utils;
using CRM.Entidades.container;
using CRM.Entidades.entidades;
using Xamarin.Essentials;

namespace com.pelnedex.crm.activities.execucaodeservicos
{
    /// <summary>
    /// The service request's report: the request's data (code, partner, site, type, priority,
    /// machine stopped, situation, description, cause, diagnosis, work done) and its services with
    /// their hour entries and signatures. Call order is constructor, BeginPDF, CreateReport,
    /// EndPDF; GetIntent opens the file.
    /// </summary>
    public class RelatorioSolicitacaoDeServicosPDF
    {
        private readonly Context context;
        private readonly string fileName;
        private reportPDF pdf;
        private bool terminado;

        public string filePath { get; private set; }

        public RelatorioSolicitacaoDeServicosPDF(Context context, string fileName)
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
            pdf.IniciaPDF("Solicitação de Serviços");
            terminado = false;
        }

        public void EndPDF()
        {
            if (pdf == null || terminado)
                return;
            pdf.TerminaPDF();
            terminado = true;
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

        private void Campo(string label, string texto)
        {
            if (pdf.VerificaNovaPagina(30 + pdf.PosicaoY))
                pdf.NovaPagina();
            pdf.AdicionaLabelTexto(label.ToUpper(), texto ?? string.Empty, 130, 0, 9, true, 90);
        }

        public void CreateReport(SSSolicitacao solicitacao)
        {
            if (solicitacao == null)
                return;
            Campo("Código:", solicitacao.Codigo);
            Campo("Documento de origem:", solicitacao.DocumentoDeOrigem);
            Campo("Parceiro:", solicitacao.ParceiroEntidade?.nome);
            Campo("Local:", solicitacao.LocalEntidade?.Descricao);
            Campo("Endereço:", solicitacao.Endereco);
            Campo("Tipo de solicitação:", solicitacao.TiposDeSolicitacaoDeServicoEntidade?.Descricao);
            Campo("Prioridade:", solicitacao.Prioridade.ToString());
            Campo("Máquina parada:", solicitacao.MaquinaParada?.ToString());
            Campo("Situação:", solicitacao.Situacao.HasValue ? ((CRM.Entidades.enums.SSSolicitacao_Situacao)solicitacao.Situacao.Value).ToString() : string.Empty);
            Campo("Solicitação:", solicitacao.DescricaoDaSolicitacao);
            Campo("Causa:", solicitacao.Causa);
            Campo("Diagnóstico:", solicitacao.Diagnostico);
            Campo("Trabalho realizado:", solicitacao.TrabalhoRealizado);
            Campo("Ajudante/auxiliar:", solicitacao.AjudanteAuxiliar);
            pdf.AdicionaLinhaHorizontal(true);

            foreach (var servico in solicitacao.SSServicoLista ?? new System.Collections.Generic.List<SSServico>())
            {
                if (pdf.VerificaNovaPagina(60 + pdf.PosicaoY))
                    pdf.NovaPagina();
                pdf.AdicionaTextoDestaque((servico.ServicoEntidade?.Descricao ?? servico.IDServico.ToString()) + " - " + servico.Situacao.ToString(), 9);
                foreach (var lancamento in (servico.listLancamentos ?? new System.Collections.Generic.List<SSServicoLancamento>()).OrderBy(l => l.DataHoraInicio))
                {
                    if (pdf.VerificaNovaPagina(30 + pdf.PosicaoY))
                        pdf.NovaPagina();
                    float posY = pdf.PosicaoY + 3;
                    pdf.AdicionaTextoXY("Início: " + lancamento.DataHoraInicio.ToString("dd/MM/yyyy HH:mm"), 10, posY, false, 0, 8);
                    pdf.AdicionaTextoXY("Fim: " + (lancamento.DataHoraFim?.ToString("dd/MM/yyyy HH:mm") ?? string.Empty), 200, posY, false, 0, 8);
                    pdf.AvancaPonteiro();
                }
                if (servico.Assinatura != null && servico.Assinatura.Length > 0)
                {
                    if (pdf.VerificaNovaPagina(110 + pdf.PosicaoY))
                        pdf.NovaPagina();
                    pdf.AdicionaAssinatura(servico.Assinatura, pdf.PosicaoY + 5);
                }
                pdf.AvancaPonteiro();
            }
        }
    }
}
