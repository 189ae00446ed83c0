using System;
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using System.Threading.Tasks;
using Android.Content;
using Android.OS;
using Android.Support.V4.Content;
using com.pelnedex.crm.utils;
using CRM.Entidades.entidades;

namespace com.pelnedex.crm.activities.campodemonstrativo
{
    public partial class CampoDemonstrativoActivity
    {
        /// <summary>
        /// The report of the field on screen (runs on its own thread): code, status, partner,
        /// property, season, area, cultivar and result, then its products and the competitors'
        /// products; the PDF then opens in the device's viewer.
        /// </summary>
        private void CriaRelatorio()
        {
            var campo = CampoDemonstrativoController.CampoDemonstrativo;
            if (campo == null)
                return;
            try
            {
                var pdf = new reportPDF($"CampoDemonstrativo_{campo.Codigo ?? campo.IDCampoDemonstrativo.ToString()}.pdf", 25, 25, 30, 30);
                pdf.IniciaPDF(GetString(Resource.String.campodemonstrativo_relatorio_titulo));
                Campo(pdf, GetString(Resource.String.campodemonstrativo_relatorio_codigo), campo.Codigo);
                Campo(pdf, GetString(Resource.String.campodemonstrativo_relatorio_situacao), campo.Situacao.ToString());
                Campo(pdf, nomenclaturaParceiro, ParceiroSelecionado?.nome);
                Campo(pdf, GetString(Resource.String.Propriedade), PropriedadeSelecionado?.Nome);
                Campo(pdf, GetString(Resource.String.campodemonstrativo_relatorio_safra), SafraSelecionada?.Descricao);
                Campo(pdf, GetString(Resource.String.campodemonstrativo_relatorio_area), campo.AreaCampoDemonstrativo.ToString("N2"));
                Campo(pdf, GetString(Resource.String.campodemonstrativo_relatorio_cultivar), campo.Cultivar);
                Campo(pdf, GetString(Resource.String.campodemonstrativo_relatorio_resultado), campo.ObservacaoResultado);

                foreach (var produto in campo.ListaProduto ?? new List<CampoDemonstrativoProduto>())
                    Campo(pdf, GetString(Resource.String.campodemonstrativo_relatorio_produto), $"{produto.ProdutoEntidade?.Descricao ?? produto.Produto} - {produto.Dose?.ToString("N2")}");
                foreach (var concorrente in campo.ListaProdutoConcorrente ?? new List<CampoDemonstrativoProdutoConcorrente>())
                    Campo(pdf, GetString(Resource.String.campodemonstrativo_relatorio_concorrente), $"{concorrente.ProdutoEntidade?.Descricao ?? concorrente.Produto} - {concorrente.Dose?.ToString("N2")}");

                var caminho = pdf.TerminaPDF();
                RunOnUiThread(() =>
                {
                    var arquivo = new Java.IO.File(caminho);
                    Android.Net.Uri uri = Build.VERSION.SdkInt <= BuildVersionCodes.Kitkat
                        ? Android.Net.Uri.FromFile(arquivo)
                        : FileProvider.GetUriForFile(Android.App.Application.Context, Android.App.Application.Context.PackageName + ".provider", arquivo);
                    var intent = new Intent(Intent.ActionView);
                    intent.SetDataAndType(uri, "application/pdf");
                    intent.SetFlags(ActivityFlags.GrantReadUriPermission);
                    StartActivity(intent);
                });
            }
            catch (Exception ex)
            {
                RunOnUiThread(() => DroidUtils.MostraMensagem(ex.Message));
            }
        }

        private static void Campo(reportPDF pdf, string label, string texto)
        {
            if (pdf.VerificaNovaPagina(30 + pdf.PosicaoY))
                pdf.NovaPagina();
            pdf.AdicionaLabelTexto(label.ToUpper(), texto ?? string.Empty, 130, 0, 9, true, 90);
        }

        /// <summary>
        /// The cultivar check when the form is filled from a stored field (which may have been
        /// copied from another, at originalIDCampodemoPath): the stored cultivar is shown.
        /// </summary>
        private void VerificarCultivar(object sender, string originalIDCampodemoPath)
        {
            VerificarCultivar(sender, null, true);
        }
    }
}
