using System;
using System.Collections.Generic;
using System.IO;
using System.Threading.Tasks;
using Android.App;
using Android.Content.PM;
using Android.Views;
using com.pelnedex.crm.arquitetura.cm.geral;
using com.pelnedex.crm.arquitetura.repository.parceiro;
using com.pelnedex.crm.domain.parceiro;
using com.pelnedex.crm.arquitetura.repository.servicoatendimento;
using com.pelnedex.crm.domain.servicoatendimento;
using com.pelnedex.crm.utils;
using CRM.Regras.regras;
using iTextSharp.text;

namespace com.pelnedex.crm.activities.relatorio
{
    /// <summary>
    /// The SOLMERA report of a visit's records, written with ReportSolmeraPdf into the app's
    /// CRM_Arquivos folder: CriarRelatorio builds it and gives back the file's path, GetContent
    /// reads the file for the e-mail attachment. Opened as a screen (main menu, a lead's timeline with
    /// IDLEAD, or IDPARCEIRO) it reports the user's services with pictures of that partner or lead
    /// and shows the PDF; from the main menu, of the partner the user picks.
    /// </summary>
    [Activity(Label = "SOLMERAActivity", ConfigurationChanges = ConfigChanges.Orientation | ConfigChanges.ScreenSize)]
    public class SOLMERAActivity : CRMActivity
    {
        private const float LARGURA_IMAGEM = 160;
        private const float ALTURA_IMAGEM = 120;

        private readonly Activity context;

        protected override async void OnCreate(global::Android.OS.Bundle bundle)
        {
            base.OnCreate(bundle);
            long? IDLead = long.TryParse(Intent.GetStringExtra("IDLEAD"), out long lead) ? lead : (long?)null;
            long IDParceiro = Intent.GetLongExtra("IDPARCEIRO", 0);
            if (IDLead != null || IDParceiro != 0)
            {
                Gerar(IDParceiro, IDLead);
                return;
            }

            // The main menu names no partner: the user picks one of theirs, as on the other
            // partner screens, and the report is of that partner; closing the picker leaves.
            var parceiros = await ParceiroRepository.Instance.FindParceirosDoUsuarioSuperiorAsync(null, null, true, null, 200);
            abreSeletorPopup<DBNull>(MobileContext.Instance.getNomenclaturaProdutor(GetString(Resource.String.default_partner_terminology)), parceiros, (View)null, (s1, e1) =>
            {
                Gerar(ObjectTypeHelper.Cast<Parceiro>(e1.Parent.GetItemAtPosition(e1.Position)).idParceiro, null);
            }, eventoFechar: (s1, e1) => Finish());
        }

        private void Gerar(long IDParceiro, long? IDLead)
        {
            ExibirProgressBar(true);
            Task.Run(async () =>
            {
                string caminho = null;
                try
                {
                    var servicos = ServicoAtendimentoRepository.Instance.findServicosSOLMERA(null, IDParceiro, null, true, IDLead);
                    foreach (var servico in servicos)
                        servico.listServicoAtendimentoImagem = ServicoAtendimentoRepository.Instance.findServicoAtendimentoImagens(servico.idServicoAtendimento.Value);
                    caminho = await CriarRelatorio("SOLMERA", servicos);
                }
                catch (Exception ex)
                {
                    RunOnUiThread(() => DCUtils.MostraMensagem(string.Empty, ex.Message));
                }

                RunOnUiThread(() =>
                {
                    ExibirProgressBar(false);
                    try
                    {
                        if (!string.IsNullOrEmpty(caminho))
                            StartActivity(GetIntentPDF(caminho));
                    }
                    catch (Exception)
                    {
                        DCUtils.MostraMensagem(string.Empty, GetString(Resource.String.MSG_INFORME_ERROABRIRARQUIVO));
                    }
                    Finish();
                });
            });
        }

        public SOLMERAActivity()
        {
        }

        public SOLMERAActivity(Activity context)
        {
            this.context = context;
        }

        /// <summary>
        /// One section a service: its description, partner, date, season, property, location and
        /// observation, then its pictures (each with its observation), two a row. The file is
        /// named after the kind of record and the first service's visit.
        /// </summary>
        public async Task<string> CriarRelatorio(string tipo, List<ServicoAtendimento> servicos)
        {
            var titulo = new ConfiguradorRTRBO().GetNomenclatura();
            if (string.IsNullOrEmpty(titulo))
                titulo = "SOLMERA";

            long idAtendimento = servicos.Count > 0 ? servicos[0].idAtendimento ?? 0 : 0;
            var pdf = new ReportSolmeraPdf($"{tipo}_{idAtendimento}_{DateTime.Now:yyyyMMddHHmmss}.pdf");
            pdf.IniciaPDF($"{titulo} - {tipo}");
            pdf.AdicionaTextoDestaqueXY(titulo, 0, pdf.PosicaoY, 10);
            pdf.AvancaPonteiro(20);

            foreach (var servico in servicos)
            {
                await pdf.VerificaNovaPagina(pdf.PosicaoY + 90);
                pdf.AdicionaTextoDestaqueXY(servico.servico_descricao, 0, pdf.PosicaoY);
                pdf.AvancaPonteiro(16);
                await Linha(pdf, "Parceiro", servico.parceiro_nome);
                await Linha(pdf, "Data", servico.dataAtendimento?.ToShortDateString());
                await Linha(pdf, "Safra", servico.safra_descricao);
                await Linha(pdf, "Propriedade", servico.propriedade_descricao);
                await Linha(pdf, "Local", servico.local_descricao);
                await Linha(pdf, "Observação", servico.observacao);
                pdf.AvancaPonteiro(6);

                // Both pictures of a row and their observations are placed from the row's top (a
                // text stands on its Y, so an observation's Y is 10 points under the picture);
                // drawing moves PosicaoY down to the lower of the two observations, and the next
                // row starts 5 points under it.
                int coluna = 0;
                float topo = 0;
                foreach (var imagem in servico.listServicoAtendimentoImagem ?? new List<global::com.pelnedex.crm.domain.servicoatendimentoimagem.ServicoAtendimentoImagem>())
                {
                    if (imagem.imagem == null || imagem.imagem.Length == 0)
                        continue;
                    if (coluna == 0)
                    {
                        await pdf.VerificaNovaPagina(pdf.PosicaoY + ALTURA_IMAGEM + 20);
                        topo = pdf.PosicaoY;
                    }
                    float x = coluna * (pdf.LarguraUtildaPagina / 2);
                    pdf.AdicionaImagemXY(imagem.imagem, x, topo, LARGURA_IMAGEM, ALTURA_IMAGEM, Element.ALIGN_CENTER);
                    pdf.AdicionaTextoXY(imagem.observacao ?? string.Empty, x, topo + ALTURA_IMAGEM + 10);
                    coluna++;
                    if (coluna == 2)
                    {
                        coluna = 0;
                        pdf.AvancaPonteiro(5);
                    }
                }
                if (coluna != 0)
                    pdf.AvancaPonteiro(5);
                pdf.AvancaPonteiro(10);
            }

            return pdf.TerminaPDF();
        }

        /// <summary>The bytes of the report file at caminho; none when there is no such file.</summary>
        public byte[] GetContent(string caminho)
        {
            if (string.IsNullOrEmpty(caminho) || !File.Exists(caminho))
                return null;
            return File.ReadAllBytes(caminho);
        }

        private static async Task Linha(ReportSolmeraPdf pdf, string rotulo, string valor)
        {
            if (string.IsNullOrEmpty(valor))
                return;
            await pdf.VerificaNovaPagina(pdf.PosicaoY + 12);
            pdf.AdicionaLabelTextoXY(rotulo + ":", valor, 80, 0, pdf.PosicaoY);
            pdf.AvancaPonteiro(12);
        }
    }
}
