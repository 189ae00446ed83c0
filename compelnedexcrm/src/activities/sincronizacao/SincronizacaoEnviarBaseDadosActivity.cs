using System;
using System.IO;
using Android.App;
using Android.Content.PM;
using Android.OS;
using Android.Widget;
using com.pelnedex.crm.arquitetura.cm.geral;
using com.pelnedex.crm.arquitetura.repository.usuario;
using com.pelnedex.crm.utils;
using CRMSync.Client.Models;
using CRMSync.Client.Sincronizador;

namespace com.pelnedex.crm.activities.sincronizacao
{
    /// <summary>
    /// Sends the app's whole database file to the sync server (for support, or when an update
    /// of the database failed), under the login of the user of the base.
    /// </summary>
    [Activity(Label = "SincronizacaoEnviarBaseDadosActivity", ConfigurationChanges = ConfigChanges.Orientation | ConfigChanges.ScreenSize)]
    public class SincronizacaoEnviarBaseDadosActivity : CRMActivity
    {
        private bool emAndamento;

        private TextView ovTV_Status => FindViewById<TextView>(Resource.Id.ovTV_Status);
        private Button ovBTN_Enviar => FindViewById<Button>(Resource.Id.ovBTN_Enviar);

        public SincronizacaoEnviarBaseDadosActivity() : base(Resource.String.transmitir_base_dados, "") { }

        protected override void OnCreate(Bundle savedInstanceState)
        {
            base.OnCreate(savedInstanceState);
            if (FechandoActivity()) return;

            SetContentView(Resource.Layout.tela_enviar_base_dados);
            ovBTN_Enviar.Click += async (s, e) =>
            {
                if (emAndamento) return;
                emAndamento = true;
                ovBTN_Enviar.Enabled = false;
                try
                {
                    var pasta = PCLStorage.FileSystem.Current.LocalStorage.Path;
                    var usuario = await UsuarioRepository.Instance.findUsuarioDaBaseAsync();
                    var appConfig = new ApplicationConfig
                    {
                        ConnectionString = $"Filename={pasta}/database.db",
                        RootPath = pasta,
                        RequestTimeoutInSeconds = 60,
                    };
                    // The sync server's address as the sync screen builds it: the kept host (external
                    // when the sync's default says so) and the port of the protocol it last answered on.
                    var propriedades = DCProperties.getInstance();
                    var host = propriedades.getSincDefault() != null && propriedades.getSincDefault().Equals("EXTERNA") ? propriedades.getHostNewSyncExterno() : propriedades.getHostNewSyncInterno();
                    var porta = DroidUtils.TipoProtocoloNewSync() == "http://" ? propriedades.getPortHttpNewSync() : propriedades.getPortHttpsNewSync();
                    var loginConfig = new LoginConfig
                    {
                        User = usuario.login,
                        Password = Criptografia.DecodificaSenha(usuario.senha),
                        Url = await DroidUtils.CheckReturnAccessUrlApi(host, porta)
                    };
                    await new Sincronizador(loginConfig, appConfig).EnviarArquivos(new[] { Path.Combine(pasta, "database.db") }, DroidUtils.GetHostInfoNewSync(this),
                        mensagem => RunOnUiThread(() => ovTV_Status.Text = mensagem.Progressao >= 0 ? $"{mensagem.Mensagem} {mensagem.Progressao}%" : mensagem.Mensagem));
                    ovTV_Status.Text = GetString(Resource.String.base_dados_transmitida);
                }
                catch (Exception ex)
                {
                    ovTV_Status.Text = ex.GetBaseException().Message;
                }
                finally
                {
                    emAndamento = false;
                    ovBTN_Enviar.Enabled = true;
                }
            };
        }

        public override void OnBackPressed()
        {
            if (!emAndamento)
                base.OnBackPressed();
        }
    }
}
