using System;
using System.Text;
using System.Threading.Tasks;
using Android.App;
using Android.Content;
using Android.Content.PM;
using Android.OS;
using Android.Widget;
using com.pelnedex.crm.arquitetura.cm.geral;
using com.pelnedex.crm.arquitetura.regras.atendimento;
using com.pelnedex.crm.utils;

namespace com.pelnedex.crm.activities.credito
{
    /// <summary>
    /// The credit situation of the partner of the visit being edited (the "idParceiro" extra),
    /// read online from the credit service (parameter CREDITO_URL, 127.0.0.1 by default).
    /// GetToken signs in to the service with the user's login and, once it answers with a token,
    /// opens this screen, which asks the service for the partner's limit, used and available
    /// values.
    /// </summary>
    [Activity(Label = "CreditoActivity", ConfigurationChanges = ConfigChanges.Orientation | ConfigChanges.KeyboardHidden | ConfigChanges.ScreenSize)]
    public class CreditoActivity : CRMActivity
    {
        public const string PARAM_CREDITO_URL = "CREDITO_URL";
        public const string URL_PADRAO = "http://127.0.0.1:8091/";

        /// <summary>The token of the last sign-in to the credit service.</summary>
        static string token;

        TextView ovTXT_Credito => FindViewById<TextView>(Resource.Id.ovTXT_Credito);

        /// <summary>The credit service's answer for a partner.</summary>
        public class CreditoParceiro
        {
            public decimal? Limite { get; set; }
            public decimal? Utilizado { get; set; }
            public decimal? Disponivel { get; set; }
            public string Situacao { get; set; }
            public DateTime? Vencimento { get; set; }
        }

        class TokenCredito
        {
            public string Token { get; set; }
        }

        static string Url(string caminho)
        {
            return (ConfiguracaoApp.Valor(PARAM_CREDITO_URL) ?? URL_PADRAO).TrimEnd('/') + "/" + caminho;
        }

        /// <summary>
        /// Signs in to the credit service; with a token the credit screen opens, otherwise the
        /// user is told the service did not answer.
        /// </summary>
        public static async void GetToken()
        {
            var activity = Start.currentActivity;
            try
            {
                var resposta = await DCRestClient.GetData<TokenCredito>(Url("token"), MobileContext.Instance.getUsuarioLogin(), MobileContext.Instance.getUsuarioSenha());
                token = resposta?.Token;
                if (string.IsNullOrEmpty(token))
                {
                    DroidUtils.MostraMensagem(activity.GetString(Resource.String.credito_sem_token));
                    return;
                }
                // The partner picked on the visit screen in front, else the visit's own.
                var intent = new Intent(activity, typeof(CreditoActivity));
                intent.PutExtra("idParceiro", ((activity as atendimento.AtendimentoActivity)?.IDParceiroSelecionado ?? RegraAtendimento.atendimento?.idParceiro ?? 0).ToString());
                activity.StartActivity(intent);
            }
            catch (Exception ex)
            {
                DroidUtils.MostraMensagem(activity.GetString(Resource.String.credito_sem_token) + " " + ex.Message);
            }
        }

        protected override async void OnCreate(Bundle bundle)
        {
            base.OnCreate(bundle);
            if (FechandoActivity())
                return;

            SetContentView(Resource.Layout.credito);
            Title = GetString(Resource.String.credito_titulo);

            long idParceiro = Convert.ToInt64(Intent.GetStringExtra("idParceiro") ?? "0");
            try
            {
                var credito = await DCRestClient.GetData<CreditoParceiro>(Url($"credito?idParceiro={idParceiro}&token={Uri.EscapeDataString(token ?? string.Empty)}"),
                    MobileContext.Instance.getUsuarioLogin(), MobileContext.Instance.getUsuarioSenha());
                var texto = new StringBuilder();
                texto.AppendLine($"{GetString(Resource.String.credito_limite)}: {credito?.Limite?.ToString("N2")}");
                texto.AppendLine($"{GetString(Resource.String.credito_utilizado)}: {credito?.Utilizado?.ToString("N2")}");
                texto.AppendLine($"{GetString(Resource.String.credito_disponivel)}: {credito?.Disponivel?.ToString("N2")}");
                texto.AppendLine($"{GetString(Resource.String.credito_situacao)}: {credito?.Situacao}");
                if (credito?.Vencimento != null)
                    texto.AppendLine($"{GetString(Resource.String.credito_vencimento)}: {credito.Vencimento.Value:dd/MM/yyyy}");
                ovTXT_Credito.Text = texto.ToString();
            }
            catch (Exception ex)
            {
                ovTXT_Credito.Text = GetString(Resource.String.credito_sem_resposta) + " " + ex.Message;
            }
        }
    }
}
