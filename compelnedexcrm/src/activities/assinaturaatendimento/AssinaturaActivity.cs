using System;
using System.IO;
using Android.App;
using Android.Graphics;
using Android.OS;
using Android.Views;
using Android.Widget;
using com.pelnedex.crm.arquitetura.regras.atendimento;
using com.pelnedex.crm.arquitetura.repository.atendimento;
using com.pelnedex.crm.utils;
using SignaturePad;

namespace com.pelnedex.crm.activities.assinaturaatendimento
{
    /// <summary>
    /// The partner's signature on the visit held in RegraAtendimento.atendimento (the visit screen,
    /// an inspection or a post-sale questionnaire open it). A stored signature is shown; drawing a
    /// new one and saving stores it on the visit.
    /// </summary>
    [Activity(Label = "AssinaturaActivity", ConfigurationChanges = Android.Content.PM.ConfigChanges.Orientation | Android.Content.PM.ConfigChanges.ScreenSize)]
    public class AssinaturaActivity : CRMActivity
    {
        private SignaturePadView ovSP_Assinatura => FindViewById<SignaturePadView>(Resource.Id.assinaturaatendimento_SP_Assinatura);
        private ImageView ovIV_Assinatura => FindViewById<ImageView>(Resource.Id.assinaturaatendimento_IV_Assinatura);
        private Button ovBTN_Limpar => FindViewById<Button>(Resource.Id.assinaturaatendimento_BTN_Limpar);
        private Button ovBTN_Salvar => FindViewById<Button>(Resource.Id.assinaturaatendimento_BTN_Salvar);

        public AssinaturaActivity() : base(Resource.String.assinaturaatendimento_titulo, string.Empty, false, false) { }

        protected override void OnCreate(Bundle savedInstanceState)
        {
            base.OnCreate(savedInstanceState);
            if (FechandoActivity()) return;

            SetContentView(Resource.Layout.activity_assinatura_atendimento);

            var assinatura = RegraAtendimento.atendimento?.assinatura;
            if (assinatura != null && assinatura.Length > 0)
            {
                ovIV_Assinatura.SetImageBitmap(BitmapFactory.DecodeByteArray(assinatura, 0, assinatura.Length));
                ovIV_Assinatura.Visibility = ViewStates.Visible;
            }
            else
            {
                ovIV_Assinatura.Visibility = ViewStates.Gone;
            }

            ovBTN_Limpar.Click += (s, e) =>
            {
                ovSP_Assinatura.Clear();
                ovIV_Assinatura.Visibility = ViewStates.Gone;
            };
            ovBTN_Salvar.Click += (s, e) => Salvar();
        }

        private void Salvar()
        {
            if (ovSP_Assinatura.IsBlank)
            {
                DroidUtils.MostraMensagem(GetString(Resource.String.assinaturaatendimento_vazia), GravityFlags.Center);
                return;
            }

            using (var stream = new MemoryStream())
            {
                // Bytes are read after Compress has written the whole image.
                ovSP_Assinatura.GetImage(true, false).Compress(Bitmap.CompressFormat.Png, 100, stream);
                RegraAtendimento.atendimento.assinatura = stream.ToArray();
            }

            // A visit already stored gets the signature at once; a new one keeps it until saved.
            if (RegraAtendimento.atendimento.idAtendimento > 0 && !RegraAtendimento.atendimento.novo)
                AtendimentoRepository.Instance.updateAssinaturaAtendimento(RegraAtendimento.atendimento);

            SetResult(Result.Ok);
            Finish();
        }
    }
}
