/*
 * Copies the app's .log files into its DCIM external folder and uploads them to a sync server,
 * showing each step in a list on screen. OnCreate fills login, password, host and port from the
 * user context and DCProperties. The send button checks the network and the form, then runs
 * ProcessarNewSync. That method copies the logs, sends every DCIM .log through CRMSync's
 * Sincronizador, reports progress through AtualizaProcessamentoNewSync, and then deletes the DCIM
 * copies. The message list and the error state live in the shared DCSincronizacao singleton, which
 * SincronizacaoIniciada clears at the start of each run.
 */
using Android.App;
using Android.Content;
using Android.Content.PM;
using Android.Graphics;
using Android.Net.Wifi;
using Android.OS;
using Android.Support.V4.Content;
using Android.Views;
using Android.Widget;
using com.pelnedex.crm.adapters.sincronizacao;
using com.pelnedex.crm.arquitetura.cm.geral;
using com.pelnedex.crm.arquitetura.repository.usuario;
using com.pelnedex.crm.domain.item;
using com.pelnedex.crm.domain.usuario;
using com.pelnedex.crm.utils;
using CRM.DAO;
using CRMSync.Client.Models;
using CRMSync.Client.Sincronizador;
using CRMSync.Common.Models;
using CRMSync.Common.Utils;
using PCLStorage;
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Threading.Tasks;
using Drarator.Commom;
using Java.Lang;
using com.pelnedex.crm.services.location;
using Exception = System.Exception;

namespace com.pelnedex.crm.activities.sincronizacao
{
    /// <summary>
    /// Rotation and screen-size changes do not recreate the activity, so the fields, the running
    /// Sincronizador and the adapter survive them.
    /// </summary>
    [Activity(Label = "SincronizacaoEnviarLogsActivity", ConfigurationChanges = ConfigChanges.Orientation | ConfigChanges.ScreenSize)]
    public class SincronizacaoEnviarLogsActivity : CRMActivity
    {
        /// <summary>
        /// Set to true when the first progress message arrives and back to false after the DCIM
        /// logs are deleted. OnBackPressed uses it to choose between leaving at once and asking for
        /// confirmation.
        /// </summary>
        bool emAndamento = false;
        /// <summary>
        /// Kept in a field so OnBackPressed can call Cancelar on the current run. It stays null
        /// until the first send reaches the point of creating it.
        /// </summary>
        private CRMSync.Client.Sincronizador.Sincronizador IniciaSincronizacaoNewSync;
        /// <summary>
        /// Created the first time a message is shown. After that it is only notified, because it
        /// wraps the same DCSincronizacao message list.
        /// </summary>
        private SincronizacaoAdapter sincronizacaoAdapter;
        private string senha { get; set; }
        private string login { get; set; }
        private int porta { get; set; }
        private string remoteHost { get; set; } = "";
        private decimal idVersaoSync { get; set; } = 1;
        private string Latitude { get; set; }
        private string Longitude { get; set; }

        /// <summary>
        /// Each of these properties calls FindViewById every time it is read, so it always returns
        /// the view from the current layout. It is only valid after SetContentView.
        /// </summary>
        private RadioButton ovCheckBox_IpExterno => FindViewById<RadioButton>(Resource.Id.ovCheckBox_IpExterno);
        private RadioButton ovCheckBox_IpInterno => FindViewById<RadioButton>(Resource.Id.ovCheckBox_IpInterno);
        private EditText ovTXT_Usuario => FindViewById<EditText>(Resource.Id.ovTXT_Usuario);
        private EditText ovTXT_Senha => FindViewById<EditText>(Resource.Id.ovTXT_Senha);
        private EditText ovTXT_Host => FindViewById<EditText>(Resource.Id.ovTXT_Host);
        private EditText ovTXT_Porta => FindViewById<EditText>(Resource.Id.ovTXT_Porta);
        private ListView ovLV_Processamento => FindViewById<ListView>(Resource.Id.ovLV_Processamento);
        private Button ovBTN_Sincronizar => FindViewById<Button>(Resource.Id.ovBTN_Sincronizar);
        private TableLayout ovTL_Parent => FindViewById<TableLayout>(Resource.Id.ovTL_parent);
        private TableRow ovRow_Login => FindViewById<TableRow>(Resource.Id.ovRow_Login);



        /// <summary>
        /// Passes the screen title resource and an empty string to the CRMActivity constructor.
        /// </summary>
        public SincronizacaoEnviarLogsActivity() : base(Resource.String.tela_sincronizacao, "") { }

        protected override void OnCreate(Bundle bundle)
        {
            base.OnCreate(bundle);

            // Stops before the layout is set when the base class reports that the activity is
            // closing, so no view lookups below run in that case.
            if (FechandoActivity()) return;

            SetContentView(Resource.Layout.tela_enviar_logs);

            // FormElements is kept so that fv.Validate can check the same elements before each
            // send.
            FormElements = el.ItensMenu(ovTL_Parent, false, false, false);
            fv.PrepareValidation(FormElements);

            login = MobileContext.Instance.getUsuarioLogin();
            senha = MobileContext.Instance.getUsuarioSenha();
            // The login row is always hidden. The user and password fields are still filled and
            // read later, so the values come from the context, not from typing.
            ovRow_Login.Visibility = ViewStates.Gone;
            // With no logged-in user, the code falls back to the user saved in the local database.
            // If there is none, it uses fixed literal credentials so the fields are never empty.
            if (string.IsNullOrEmpty(login))
            {
                Usuario usuarioNaBase = UsuarioRepository.Instance.findUsuarioDaBase();
                if (usuarioNaBase != null)
                {
                    login = usuarioNaBase.login;
                    senha = usuarioNaBase.senha;
                }
                else
                {
                    login = "database";
                    senha = "123";
                }
            }

            try
            {
                ovTXT_Usuario.Text = login;
                ovTXT_Senha.Text = senha;
                ovTXT_Porta.Text = DCProperties.getInstance().getPortHttpNewSync();               

                // The host type is compared after trimming and upper-casing, so " ip " also
                // selects the internal host. Any other value shows the external host.
                if (DCProperties.getInstance().getHostType().Trim().ToUpper().Equals("IP"))
                    ovCheckBox_IpInterno.Checked = true;
                else
                    ovCheckBox_IpInterno.Checked = false;

                // The external radio always starts unchecked, whatever the host type.
                ovCheckBox_IpExterno.Checked = false;

                if (DCProperties.getInstance().getHostType().Trim().ToUpper().Equals("IP"))
                    ovTXT_Host.Text = DCProperties.getInstance().getHostNewSyncInterno();
                else
                    ovTXT_Host.Text = DCProperties.getInstance().getHostNewSyncExterno();

            }
            catch (Exception ex)
            {
                DCUtils.MostraMensagem(string.Empty, Resource.String.label_erro_new_sync);
                DCUtils.EnviaInsights(ex, GetString(Resource.String.label_erro_new_sync));
            }

            // Only the external radio has a handler. Its CheckedChange swaps the host text between
            // the external and internal addresses.
            ovCheckBox_IpExterno.CheckedChange += new EventHandler<CompoundButton.CheckedChangeEventArgs>(ovCheckBox_IpExterno_Checked);
            ovBTN_Sincronizar.Click += new EventHandler(ovBTN_Sincronizar_Click);
        }

        private async void ovBTN_Sincronizar_Click(object sender, EventArgs e)
        {
            // The connectivity check runs through DroidUtils.ExecuteTask before form validation.
            // SincronizarNewSync repeats both checks before any work starts.
            if (await DroidUtils.ExecuteTask(() => !DroidUtils.IsNetworkConnected(this)))
            {
                AtualizaProcessamentoNewSync(new ItemSinc { descricao = GetString(Resource.String.nao_tem_conexao_internet), erro = true });
                return;
            }

            if (!fv.Validate(FormElements)) return;

            IniciarSincronizacao();
        }


        private void IniciarSincronizacao()
        {
            SincronizarNewSync();
        }


        private void ovCheckBox_IpExterno_Checked(object sender, CompoundButton.CheckedChangeEventArgs e)
        {
            if (ovCheckBox_IpExterno.Checked)
                ovTXT_Host.Text = DCProperties.getInstance().getHostNewSyncExterno();
            else
                ovTXT_Host.Text = DCProperties.getInstance().getHostNewSyncInterno();
        }

        /// <summary>
        /// Runs on the calling thread and re-enables every input, including user and password.
        /// SincronizacaoFinalizada re-enables only the controls that SincronizacaoIniciada
        /// disabled.
        /// </summary>
        private void SincronizacaoEncerrada()
        {
            ovBTN_Sincronizar.Enabled = true;
            ovBTN_Sincronizar.Text = GetString(Resource.String.label_enviar_logs);
            ovCheckBox_IpExterno.Enabled = true;
            ovCheckBox_IpInterno.Enabled = true;
            ovTXT_Usuario.Enabled = true;
            ovTXT_Senha.Enabled = true;
            ovTXT_Host.Enabled = true;
            ovTXT_Porta.Enabled = true;
        }

        /// <summary>
        /// Re-enables the inputs only when the item is flagged as an error. The OnBackPressed call
        /// with finalizado = false changes nothing on screen.
        /// </summary>
        public async Task exitNewSync(ItemSinc item)
        {
            try
            {
                if (item.erro)
                    SincronizacaoEncerrada();
            }
            catch (Exception ex)
            {
                AtualizaProcessamentoNewSync(new ItemSinc { descricao = "Não foi possível desconectar do servidor. Motivo: " + ex.Message, erro = true });
                DCUtils.EnviaInsights(ex);
            }
        }

        /// <summary>
        /// Clears the shared messages, error ids, error fields, dbid and idSync before each run.
        /// Without this, messages from a previous run would stay in the list.
        /// </summary>
        private void SincronizacaoIniciada()
        {
            DCSincronizacao.Instance.mensagens.Clear();
            DCSincronizacao.Instance.idErro.Clear();
            DCSincronizacao.Instance.campoErro.Clear();
            DCSincronizacao.Instance.dbid = 0;
            DCSincronizacao.Instance.idSync = 0;

            // The disabling is posted to the UI thread, so the method can be called off it.
            RunOnUiThread(() =>
            {
                ovBTN_Sincronizar.Enabled = false;
                ovBTN_Sincronizar.Text = GetString(Resource.String.label_sincronizando);
                ovCheckBox_IpExterno.Enabled = false;
                ovCheckBox_IpInterno.Enabled = false;
                ovTXT_Host.Enabled = false; ovTXT_Host.ClearFocus();
                ovTXT_Porta.Enabled = false; ovTXT_Porta.ClearFocus();
            });
        }

        private void SincronizacaoFinalizada()
        {
            RunOnUiThread(() =>
            {
                ovBTN_Sincronizar.Enabled = true;
                ovBTN_Sincronizar.Text = GetString(Resource.String.label_enviar_logs);
                ovCheckBox_IpExterno.Enabled = true;
                ovCheckBox_IpInterno.Enabled = true;
                ovTXT_Host.Enabled = true;
                ovTXT_Porta.Enabled = true;
            });
        }


        public override void OnBackPressed()
        {
            // When no transfer is running, the method cancels any existing Sincronizador and
            // closes the screen at once.
            if (!emAndamento)
            {
                RunOnUiThread(async () =>
                {
                    IniciaSincronizacaoNewSync?.Cancelar();
                    await exitNewSync(new ItemSinc { finalizado = false });
                });
                base.OnBackPressed();
            }
            else            
                abreConfirmacao(Resource.Drawable.logomarca, Resource.String.txt_confirma_sai_processo, (s1, e1) =>
                {
                    RunOnUiThread(async () =>
                    {
                        await exitNewSync(new ItemSinc { descricao = "Processo interrompido pelo usuário", erro = true, finalizado = true });
                    });
                    base.OnBackPressed();
                }, (s1, e1) => { });
        }

        /// <summary>
        /// Records an optional message in the shared list and refreshes the ListView. The whole
        /// body is posted to the UI thread, so callbacks from the sync library can call it
        /// directly. A null item only refreshes the list.
        /// </summary>
        private void AtualizaProcessamentoNewSync(ItemSinc item = null)
        {
            RunOnUiThread(() =>
            {
                if (item != null && item.descricao != null)
                {
                    // Any description containing "syncid 0", in any letter case, is replaced by
                    // the localized "synchronizing" title.
                    if (item.descricao.ToLower().Contains("syncid 0"))
                        item.descricao = GetString(Resource.String.title_pl_sincronizando);

                    ItemSinc ultimoItem = DCSincronizacao.Instance.mensagens?.LastOrDefault();
                    // When both the new message and the last stored one start with the
                    // export-processed text, the older one is removed first. A run of such updates
                    // then takes a single row that keeps being replaced.
                    if (ultimoItem != null && item.descricao.StartsWith(GetString(Resource.String.msg_exportacao_processada)) && ultimoItem.descricao.StartsWith(GetString(Resource.String.msg_exportacao_processada)))
                        DCSincronizacao.Instance.mensagens.Remove(ultimoItem);

                    DCSincronizacao.Instance.mensagens.Add(item);
                }

                try
                {
                    if (sincronizacaoAdapter == null)
                    {
                        sincronizacaoAdapter = new SincronizacaoAdapter(this, DCSincronizacao.Instance.mensagens);
                        ovLV_Processamento.Adapter = sincronizacaoAdapter;
                    }
                    else
                        sincronizacaoAdapter.NotifyDataSetChanged();
                }
                catch (Exception ex)
                {
                    // If the list cannot be bound, the latest description is shown as a message
                    // instead.
                    DCUtils.MostraMensagem(string.Empty, DCSincronizacao.Instance.mensagens?.Select(s => s.descricao)?.LastOrDefault());
                    DCUtils.EnviaInsights(ex);
                }

                if (item != null)
                {
                    // An error or final item re-enables the controls through
                    // SincronizacaoFinalizada.
                    if (item.erro || item.finalizado)
                    {
                        RunOnUiThread(() =>
                        {
                            SincronizacaoFinalizada();
                        });
                    }
                }
            });
        }

        /// <summary>
        /// Builds the device, app, network and location description that is sent with the files.
        /// </summary>
        private HostInfo GetHostInfoNewSync(Context context)
        {
            var manager = (Android.Net.ConnectivityManager)context.GetSystemService(Context.ConnectivityService);
            var info = manager.ActiveNetworkInfo;

            string wifiLevel;
            try
            {
                // CalculateSignalLevel with 10 levels returns 0 to 9, so a strong signal gives
                // text such as "9/10". Any failure, such as having no Wi-Fi service, gives "?/?".
                wifiLevel = string.Format(@"{0}/10", WifiManager.CalculateSignalLevel(((WifiManager)Application.Context.GetSystemService(Context.WifiService)).ConnectionInfo.Rssi, 10));
            }
            catch (Exception)
            {
                wifiLevel = @"?/?";
            }

            // Uses the last coordinates from CRM_GPS. Without them, latitude and longitude are
            // sent as "0".
            if (CRM_GPS.coordenadas != null)
            {
                Latitude = CRM_GPS.coordenadas.Latitude.ToString();
                Longitude = CRM_GPS.coordenadas.Longitude.ToString();
            }
            else
            {
                Latitude = "0";
                Longitude = "0";
            }

            // Package, version and package-manager data are read from Start.currentActivity, not
            // from this activity. An empty network type or extra info is replaced by fixed default
            // text.
            return new HostInfo
            {
                HostTime = Contexto.Instance.DataHoraAtual,
                Latitude = Latitude,
                Longitude = Longitude,
                Altitude = "0",
                App = new AppInfo
                {
                    PackageName = Start.currentActivity.PackageName,
                    VersionCode = Start.currentActivity.PackageManager.GetPackageInfo(Start.currentActivity.PackageName, PackageInfoFlags.MetaData).VersionCode.ToString(),
                    VersionName = Start.currentActivity.PackageManager.GetPackageInfo(Start.currentActivity.PackageName, PackageInfoFlags.MetaData).VersionName,
                    Plataforma = "Android"
                },
                Device = new DeviceInfo
                {
                    Brand = Build.Brand,
                    Manufacturer = Build.Manufacturer,
                    Model = Build.Model,
                    VersionRelease = Build.VERSION.Release,
                    VersionSdk = Build.VERSION.Sdk
                },
                NetworkInfo = new NetworkInfo
                {
                    TypeName = string.IsNullOrEmpty(info.TypeName) ? "MOBILE" : info.TypeName,
                    ExtraInfo = string.IsNullOrEmpty(info.ExtraInfo) ? "\"DC-Interno\"" : info.ExtraInfo,
                    WiFiLevel = string.IsNullOrEmpty(wifiLevel) ? "0/10" : wifiLevel
                }
            };
        }

        /// <summary>
        /// Repeats the network and form checks from the click handler. When there is no network, it
        /// reports an error and re-enables the inputs before returning.
        /// </summary>
        private async void SincronizarNewSync()
        {
            if (await DroidUtils.ExecuteTask(() => !DroidUtils.IsNetworkConnected(this)))
            {
                AtualizaProcessamentoNewSync(new ItemSinc { descricao = GetString(Resource.String.nao_tem_conexao_internet), erro = true });
                SincronizacaoEncerrada();
                return;
            }

            if (!fv.Validate(FormElements)) return;

            ProcessarNewSync();
        }

        private async void ProcessarNewSync()
        {
            try
            {
                SincronizacaoIniciada();
                // The sync client receives the local database path as a SQLite-style connection
                // string, the local storage root and a 60-second request timeout.
                ApplicationConfig appConfig = new ApplicationConfig
                {
                    ConnectionString = "Filename=" + MobileContext.Instance.databasePath,
                    RootPath = DCUtils.GetLocalStorage().Path,
                    RequestTimeoutInSeconds = 60,
                };

                LoginConfig loginConfig = new LoginConfig();

                loginConfig.User = ovTXT_Usuario.Text;
                // The password field is decoded before it is sent. The field holds the value as
                // stored, not as typed.
                loginConfig.Password = Criptografia.DecodificaSenha(ovTXT_Senha.Text);
                loginConfig.Url = "http://" + ovTXT_Host.Text + ":" + ovTXT_Porta.Text + "/graphql";

                // GPS is started on first use, or its controls are rebound to this activity. This
                // keeps coordinates available for GetHostInfoNewSync.
                if (DroidUtils.crm_Gps == null)
                {
                    DroidUtils.crm_Gps = new CRM_GPS();
                    DroidUtils.crm_Gps.Start(this);
                }
                else
                    CRM_GPS.SetControles(this);

                // Copying happens before the send. When RootPath/logs has no .log files, the run
                // stops with an informative row and the inputs are re-enabled.
                if (await PrepararEnvidoLogs(appConfig.RootPath) == false) {
                    AtualizaProcessamentoNewSync(new ItemSinc { descricao = "Não existe arquivos de logs para serem enviados.", processando = false });
                    SincronizacaoEncerrada();
                    return;
                } 

                string pathLogsDCIM = Convert.ToString(Application.Context.GetExternalFilesDir(Android.OS.Environment.DirectoryDcim));
                
                // Every .log file in the DCIM folder is sent, not only the files copied in this
                // run.
                string[] fileLogsDCIM = System.IO.Directory.GetFiles(pathLogsDCIM, "*.log");
                var fileLogs = new List<string>();

                for (int f = 0; f < fileLogsDCIM.Count(); f++)
                {
                    fileLogs.Add(fileLogsDCIM[f]);
                }

                IniciaSincronizacaoNewSync = new CRMSync.Client.Sincronizador.Sincronizador(loginConfig, appConfig);
                // The callback runs for each progress message. A Progressao of 0 or more adds a
                // percentage, for example "<time> - <message> 40%", and marks the row as
                // processing. A negative value adds the message alone.
                await IniciaSincronizacaoNewSync.EnviarArquivos(fileLogs.ToArray(), GetHostInfoNewSync(this), mensagem =>
                {
                    emAndamento = true;
                    string s = DateUtils.ToFormatedTime(Contexto.Instance.DataHoraAtual) + " - " + mensagem.Mensagem;
                    if (mensagem.Progressao >= 0)
                    {
                        s += string.Format(" {0}%", mensagem.Progressao);
                        AtualizaProcessamentoNewSync(new ItemSinc { descricao = s, processando = true });
                    }
                    else
                    {
                        AtualizaProcessamentoNewSync(new ItemSinc { descricao = s, processando = false });
                    }
                }).ContinueWith(t =>
                {
                    // On failure the code first checks for an invalid password. It then adds two
                    // error rows for each inner exception. Handle returns true for all of them, so
                    // the awaited continuation completes normally.
                    if (t.IsFaulted)
                    {
                        AvaliaSenhaInvalidaESolicitaSenhaAtual(t);
                        t.Exception.Handle(exception =>
                        {
                            AtualizaProcessamentoNewSync(new ItemSinc { descricao = exception.GetBaseException().Message, erro = true });
                            AtualizaProcessamentoNewSync(new ItemSinc { descricao = "Verifique com seu administrador.", erro = true });

                            return true;
                        });
                    }
                    else
                    {
                        AtualizaProcessamentoNewSync(new ItemSinc { descricao = "Processo de sincronização Finalizado com sucesso.", finalizado = true });
                    }

                });
                // Reached after the continuation for both success and failure, so "Fim." is added
                // and the DCIM logs are deleted either way.
                AtualizaProcessamentoNewSync(new ItemSinc { descricao = "Fim.", finalizado = true });
                await ExcluirLogsDCIM(pathLogsDCIM);
                emAndamento = false;
            }
            catch (Exception ex)
            {
                // Errors thrown before or around the send show the inner exception's message when
                // there is one. The row has no error flag, and the inputs are re-enabled directly.
                var msg = ex.InnerException != null ? ex.InnerException.Message : ex.Message;
                AtualizaProcessamentoNewSync(new ItemSinc { descricao = msg });
                SincronizacaoEncerrada();
            }
        }

        /// <summary>
        /// Deletes every .log file in the given folder. It runs synchronously despite its Task
        /// signature.
        /// </summary>
        private async Task ExcluirLogsDCIM(string Path)
        {
            string[] fileLog = System.IO.Directory.GetFiles(Path, "*.log");

            for (int f = 0; f < fileLog.Count(); f++)
            {
                System.IO.File.Delete(fileLog[f]);
            }
        }

        /// <summary>
        /// Copies each .log file from Path/logs into DCIM under its own file name. The result is
        /// true when the source folder had at least one log, even if a copy did not happen.
        /// </summary>
        private async Task<bool> PrepararEnvidoLogs(string Path)
        {
            string[] fileLog = System.IO.Directory.GetFiles(Path + "/logs", "*.log");
           
            for (int f = 0; f < fileLog.Count(); f++)
            {
                System.IO.FileInfo fInfo = new System.IO.FileInfo(fileLog[f]);                
                await CopiarLogParaDCIM(fileLog[f], fInfo.Name);
            }
           
            if (fileLog.Count() > 0)
                return true;
            else
                return false;
        }

        private async Task CopiarLogParaDCIM(string filePathLog, string FileName) {            
            try
            {
                // Without the WriteExternalStorage permission the file is skipped silently. Any
                // other failure is also swallowed, so one bad file does not stop the others.
                if (ContextCompat.CheckSelfPermission(Android.App.Application.Context, Android.Manifest.Permission.WriteExternalStorage) != Android.Content.PM.Permission.Granted)
                    return;

                var toFile = Application.Context.GetExternalFilesDir(Android.OS.Environment.DirectoryDcim);

                // The copy overwrites a DCIM file that has the same name.
                using (Java.IO.FileOutputStream fileOut = new Java.IO.FileOutputStream(System.IO.Path.Combine(toFile.AbsolutePath, FileName)))
                {
                    var stream = await FileStream(filePathLog);
                    await fileOut.WriteAsync(stream);
                }
            }
            catch
            {
            }  
        }
        
        /// <summary>
        /// Reads the whole file into memory. The buffer is sized to the stream Length and filled
        /// with one Read call.
        /// </summary>
        private async Task<byte[]> FileStream(string fileLog)
        {
            using (Stream streamLog = await DCUtils.AbrirArquivo(fileLog))
            {                
                var bytes = new byte[streamLog.Length];
                streamLog.Read(bytes, 0, bytes.Length);
                streamLog.Flush();

                return bytes;
            }
        }

        private void AvaliaSenhaInvalidaESolicitaSenhaAtual(Task t)
        {
            // The check is skipped entirely when DCSincronizacao marks a new database.
            if (DCSincronizacao.Instance.novaBase) return;

            // Matches by substring against the text from TZ.MSG_LOGIN_SENHA_INVALIDA() in the
            // innermost exception message.
            if (t.Exception.GetBaseException().Message.Contains(TZ.MSG_LOGIN_SENHA_INVALIDA()))
            {
                AtualizaProcessamentoNewSync(new ItemSinc { descricao = "Senha inválida. Informe a senha correta!", erro = true });
                // Asks the user for the password, saves it, then clicks the send button in code.
                // This reruns the full click flow with the new password in the field.
                RunOnUiThread(async () =>
                {
                    SalvaSenhaDoUsuarioEAtualizaContexto(await Show_Dialog.AbreDialogSenhaAsync());
                    ovBTN_Sincronizar.PerformClick();
                });
            }
        }

        /// <summary>
        /// Finds the user by the context id, or else by the login in the field. It does nothing
        /// when no user is found or the password is unchanged.
        /// </summary>
        private void SalvaSenhaDoUsuarioEAtualizaContexto(string senha)
        {
            Usuario usuario = UsuarioRepository.Instance.GetPorID(MobileContext.Instance.getIdUsuario());
            if (usuario == null)
                usuario = UsuarioRepository.Instance.GetPorLogin(ovTXT_Usuario.Text);

            if (usuario == null)
                return;

            if (usuario.senha == senha)
                return;

            usuario.senha = senha;
            // The new password is written to the repository and to MobileContext, and the field is
            // then reloaded from the context so all three match.
            UsuarioRepository.Instance.updateUsuario(usuario.login, usuario.senha, usuario.idUsuario);
            MobileContext.Instance.setUsuarioSenha(usuario.senha);

            ovTXT_Senha.Text = MobileContext.Instance.getUsuarioSenha();
        }
    }
}
