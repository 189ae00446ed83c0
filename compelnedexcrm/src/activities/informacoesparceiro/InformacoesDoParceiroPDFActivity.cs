using System;
using System.IO;
using Android.App;
using Android.Content.PM;
using Android.Graphics;
using Android.OS;
using Android.Views;
using Android.Widget;
using com.pelnedex.crm.utils;
using SignaturePad;

namespace com.pelnedex.crm.activities.informacoesparceiro
{
    /// <summary>
    /// Produces the partner information report of the partner InformacoesDoParceiroActivity last
    /// loaded: the signer's name and signature are taken here, the PDF is written
    /// (RelatorioInformacoesParceiro) and handed to a PDF viewer.
    /// </summary>
    [Activity(Label = "InformacoesDoParceiroPDFActivity", ConfigurationChanges = ConfigChanges.KeyboardHidden | ConfigChanges.Orientation | ConfigChanges.ScreenSize)]
    public class InformacoesDoParceiroPDFActivity : CRMActivity
    {
        /// <summary>
        /// The signature drawn here, as PNG; the report draws it once and clears it.
        /// </summary>
        public static byte[] Assinatura;

        private EditText ovTXT_NomeAssinatura => FindViewById<EditText>(Resource.Id.ovTXT_NomeAssinaturaInformacoesParceiro);
        private SignaturePadView ovSPV_Assinatura => FindViewById<SignaturePadView>(Resource.Id.ovSPV_AssinaturaInformacoesParceiro);
        private Button ovBTN_GerarPDF => FindViewById<Button>(Resource.Id.ovBTN_GerarPDFInformacoesParceiro);
        private Button ovBTN_Limpar => FindViewById<Button>(Resource.Id.ovBTN_LimparAssinaturaInformacoesParceiro);

        public InformacoesDoParceiroPDFActivity() : base(Resource.String.informacoes_parceiro_pdf_titulo, string.Empty, true, false) { }

        protected override void OnCreate(Bundle savedInstanceState)
        {
            base.OnCreate(savedInstanceState);
            if (FechandoActivity()) return;

            SetContentView(Resource.Layout.informacoes_parceiro_pdf);
            ovBTN_Limpar.Click += (sender, e) => ovSPV_Assinatura.Clear();
            ovBTN_GerarPDF.Click += (sender, e) => GerarPDF();
        }

        private void GerarPDF()
        {
            var parceiro = InformacoesDoParceiroActivity.parceiro;
            if (parceiro == null)
            {
                Finish();
                return;
            }
            try
            {
                Assinatura = null;
                if (!ovSPV_Assinatura.IsBlank)
                {
                    using (var stream = new MemoryStream())
                    {
                        ovSPV_Assinatura.GetImage(true, false).Compress(Bitmap.CompressFormat.Png, 100, stream);
                        Assinatura = stream.ToArray();
                    }
                }

                var relatorio = new RelatorioInformacoesParceiro(this, "InformacoesParceiro_" + parceiro.IDParceiro + ".pdf", ovTXT_NomeAssinatura.Text);
                relatorio.BeginPDF();
                relatorio.CreateReport(parceiro);
                relatorio.EndPDF();
                StartActivity(relatorio.GetIntent());
            }
            catch (Exception ex)
            {
                DroidUtils.MostraMensagem(ex.Message);
            }
        }
    }
}
