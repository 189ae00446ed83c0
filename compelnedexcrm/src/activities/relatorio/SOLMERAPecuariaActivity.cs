using System;
using System.Collections.Generic;
using System.Threading.Tasks;
using Android.App;
using Android.Content.PM;
using com.pelnedex.crm.arquitetura.cm.geral;
using com.pelnedex.crm.arquitetura.repository.rebanholeiteiro;
using com.pelnedex.crm.utils;
using CRM.DAO.dao;
using CRM.Entidades.entidades;
using CRM.Regras.regras;

namespace com.pelnedex.crm.activities.relatorio
{
    /// <summary>
    /// The livestock SOLMERA report opened from the main menu: one section a dairy herd inspection
    /// (property, animal type, production system, herd, weight) with its herd history, written with
    /// ReportSOLMERAPecuariaPdf into the app's CRM_Arquivos folder and then shown in the PDF viewer.
    /// </summary>
    [Activity(Label = "SOLMERAPecuariaActivity", ConfigurationChanges = ConfigChanges.Orientation | ConfigChanges.ScreenSize)]
    public class SOLMERAPecuariaActivity : CRMActivity
    {
        protected override void OnCreate(global::Android.OS.Bundle bundle)
        {
            base.OnCreate(bundle);
            ExibirProgressBar(true);
            Task.Run(async () =>
            {
                string caminho = null;
                try
                {
                    caminho = await CriarRelatorio();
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

        /// <summary>
        /// Titled with the business group's livestock SOLMERA name; the file is named after the
        /// report and the time it was made.
        /// </summary>
        public async Task<string> CriarRelatorio()
        {
            var titulo = new ConfiguradorSOLMERAPecuariaBO().GetByIDGrupoEmpresarial()?.NomenclaturaSOLMERAPecuaria;
            if (string.IsNullOrEmpty(titulo))
                titulo = "SOLMERA Pecuária";

            var pdf = new ReportSOLMERAPecuariaPdf($"SOLMERAPecuaria_{DateTime.Now:yyyyMMddHHmmss}.pdf");
            pdf.IniciaPDF(titulo);
            pdf.AdicionaTextoDestaqueXY(titulo, 0, pdf.PosicaoY, 10);
            pdf.AvancaPonteiro(20);

            var historicoBO = new RebanhoLeiteiroHistoricoBO();
            foreach (var idVistoria in await new VistoriaRebanhoLeiteiroDAO().GetPorIDVistoriaAsync())
            {
                var vistoria = VistoriaRebanhoLeiteiroRepository.Instance.GetPorID(idVistoria);
                if (vistoria == null)
                    continue;

                await pdf.VerificaNovaPagina(pdf.PosicaoY + 90);
                pdf.AdicionaTextoDestaqueXY(vistoria.Descricao_Propriedade ?? string.Empty, 0, pdf.PosicaoY);
                pdf.AvancaPonteiro(16);
                await Linha(pdf, "Data", vistoria.DataCadastro.ToShortDateString());
                await Linha(pdf, "Tipo animal", vistoria.Descricao_TipoAnimal);
                await Linha(pdf, "Sistema", vistoria.Descricao_SistemaProducao);
                await Linha(pdf, "Plantel", vistoria.Plantel_Animais.ToString());
                await Linha(pdf, "Lactantes", vistoria.Plantel_Lactantes.ToString());
                await Linha(pdf, "Peso unidade", vistoria.PesoUnidadeAnimal.ToString());
                pdf.AvancaPonteiro(6);

                foreach (RebanhoLeiteiroHistorico historico in await historicoBO.GetHistoricosPorIdVistoriaAsync(idVistoria) ?? new List<RebanhoLeiteiroHistorico>())
                {
                    await pdf.VerificaNovaPagina(pdf.PosicaoY + 12);
                    pdf.AdicionaTextoXY(historico.DataHistorico.ToShortDateString(), 0, pdf.PosicaoY);
                    pdf.AdicionaTextoXY(historico.Descricao_CategoriaAnimal ?? string.Empty, 70, pdf.PosicaoY);
                    pdf.AdicionaTextoXY(historico.Descricao_Raca ?? string.Empty, 220, pdf.PosicaoY);
                    pdf.AdicionaTextoXY(historico.Descricao_Talhao ?? string.Empty, 340, pdf.PosicaoY);
                    pdf.AdicionaTextoXY(historico.NumeroAnimais.ToString("0.##"), 460, pdf.PosicaoY);
                    pdf.AdicionaTextoXY(historico.Situacao.ToString(), 500, pdf.PosicaoY);
                    pdf.AvancaPonteiro(12);
                }
                pdf.AvancaPonteiro(10);
            }

            return pdf.TerminaPDF();
        }

        private static async Task Linha(ReportSOLMERAPecuariaPdf pdf, string rotulo, string valor)
        {
            if (string.IsNullOrEmpty(valor))
                return;
            await pdf.VerificaNovaPagina(pdf.PosicaoY + 12);
            pdf.AdicionaLabelTextoXY(rotulo + ":", valor, 80, 0, pdf.PosicaoY);
            pdf.AvancaPonteiro(12);
        }
    }
}
