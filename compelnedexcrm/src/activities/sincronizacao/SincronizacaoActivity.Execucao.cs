/*
 * Runs the CRMSync client operations behind the synchronization screen: full sync, data
 * validation, data upload, server-side checks, password and send-base settings, and upload of the
 * local database file. Most operations build a Sincronizador from the login and app configs and
 * store it in a shared field (IniciaSincronizacaoNewSync, or a dedicated field for automatic
 * validation and base upload). They report progress through OnProgress and
 * AtualizaProcessamentoNewSync, and finish in a ContinueWith that turns faults into on-screen
 * error lines. The shared finalizadoOK flag is reset at the start of a run and then picks the
 * error or success call to exitNewSync. The base upload copies database.db into the app's external
 * DCIM folder, sends that copy, then deletes it.
 */
using Android.Gms.Maps;
using Android.Support.V4.Content;
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Threading.Tasks;
using CRM.DAO;
using CRM.Regras;
using com.pelnedex.crm.arquitetura.cm.geral;
using com.pelnedex.crm.arquitetura.repository.sincronizacao;
using com.pelnedex.crm.arquitetura.repository.usuario;
using com.pelnedex.crm.domain.item;
using com.pelnedex.crm.domain.usuario;
using com.pelnedex.crm.utils;
using com.pelnedex.crm.utils.componentes;
using CRMSync.Client.Models;
using CRMSync.Client.Sincronizador;
using CRMSync.Common.Utils;
using Java.IO;
using Javax.Net.Ssl;
using Drarator.Commom;

namespace com.pelnedex.crm.activities.sincronizacao
{
    public partial class SincronizacaoActivity : CRMActivity, IOnMapReadyCallback
    {
        /// <summary>
        /// Carries a corrected query string together with the deParaParametros mapping between int
        /// keys and an optional exception; the error defaults to null when only the correction is
        /// known.
        /// </summary>
        class ErroCorrigido
        {
            public string consultaCorreta { get; set; }
            public Dictionary<int, int> deParaParametros { get; set; }

            public Exception erro { get; set; }

            public ErroCorrigido(string consultaCorreta, Dictionary<int,int> deParaParametros, Exception erro = null)
            {
                this.consultaCorreta = consultaCorreta;
                this.deParaParametros = deParaParametros;
                this.erro = erro;
            }
        }

        /// <summary>
        /// Retorna se existe algum pendente de Sincronizacao
        /// </summary>
        private async Task<int> ExecutarValidarEnvioBaseNewSync(LoginConfig loginConfig, ApplicationConfig appConfig,long dbid,long idusuario)
        {
            // Replaces the shared IniciaSincronizacaoNewSync instance, so
            // ExecutarValidarBaseNewSync, which reuses that field without creating one, depends on
            // this method or another creator having run first.
            try
            {
                IniciaSincronizacaoNewSync = new Sincronizador(loginConfig, appConfig);
                return await IniciaSincronizacaoNewSync.VerificarEnvioBaseDados(DroidUtils.GetHostInfoNewSync(this),dbid,idusuario);
            }
            catch (Exception e)
            {
                // Prefers the inner exception's text, because wrapped failures usually carry the
                // useful message one level down. Returning 0 makes a failed check look like
                // "nothing pending" to the caller.
                var msg = e.InnerException != null ?e.InnerException.Message :e.Message;
                AtualizaProcessamentoNewSync(new ItemSinc { descricao = msg });
                return 0;
            }
        }

        private async Task<bool> ExecutarValidarBaseNewSync(LoginConfig loginConfig, ApplicationConfig appConfig, long dbid, long idusuario)
        {
            try
            {
                // Uses the instance left in IniciaSincronizacaoNewSync by an earlier call; if none
                // exists, the resulting NullReferenceException lands in the catch below and the
                // method reports false.
                return await IniciaSincronizacaoNewSync.VerificarValidacaoBaseDados(DroidUtils.GetHostInfoNewSync(this), dbid, idusuario);
            }
            catch (Exception e)
            {
                var msg = e.InnerException != null ? e.InnerException.Message : e.Message;
                AtualizaProcessamentoNewSync(new ItemSinc { descricao = msg });
                return false;
            }
        }

        private async Task ExecutarNewSync(LoginConfig loginConfig, ApplicationConfig appConfig, int enviarBase)
        {
            try
            {
                // Reset before the run so that the run counts as finished only if the flag is set
                // again while it executes; if it stays false, the run ends through the error exit
                // below.
                finalizadoOK = false;
                IniciaSincronizacaoNewSync = new Sincronizador(loginConfig, appConfig);
                // A new base is synced into an empty file: its schema comes from the migrations first.
                if (_novaBase)
                    IniciaSincronizacaoNewSync.Migrate(DroidUtils.GetHostInfoNewSync(this));
                // Posted after Migrate so the first progress line appears once the schema work for
                // a new base is done.
                AtualizaProcessamentoNewSync(new ItemSinc { descricao = TZ.TXT_INICIANDOPROCESSODESINCRONIZACAODABASEDEDADOS(), finalizado = false });
                // The sync-control table is prepared only for an ordinary sync: no pending base
                // upload (enviarBase 0), sync type 0, and an existing base. A new base skips it.
                if (enviarBase == 0 && tipoSync == 0 && !_novaBase)
                {
                    DCTableNameBO tableNameBO = new DCTableNameBO();
                    await tableNameBO.SetControleSincronizacao();
                }
                // The progress callback forwards message and percentage to OnProgress, and the
                // exception callback cancels the running synchronizer through OnExceptionSync.
                await IniciaSincronizacaoNewSync.Sincronizar(DroidUtils.GetHostInfoNewSync(this),
                    (callback) => OnProgress(callback.Mensagem, callback.Progressao)
                    , () => OnPreSync()
                    , () => OnPostSync()
                    , (e) => OnExceptionSync(e)).ContinueWith(async t =>
                    {
                        // A faulted sync first gets a chance to be an invalid-password case, then
                        // every inner exception is shown as an error line.
                        if (t.IsFaulted)
                        {
                            AvaliaSenhaInvalidaESolicitaSenhaAtual(t);

                            // Returning true from Handle marks each inner exception as observed,
                            // so the continuation completes normally and the outer catch never
                            // sees sync failures; they surface only as messages and through
                            // finalizadoOK.
                            t.Exception.Handle(exception =>
                            {
                                AtualizaProcessamentoNewSync(new ItemSinc { descricao = exception.Message, erro = true });
                                return true;
                            });
                            return;
                        }

                        AtualizaProcessamentoNewSync(new ItemSinc { descricao = TZ.TXT_PROCESSODESINCRONIZACAOFINALIZADO(), finalizado = true });

                        // Runs only after a successful sync, on the log file under the app's root
                        // path. The continuation is async, so Unwrap makes the outer await also
                        // wait for this call.
                        await VerificarScripts(appConfig.RootPath + Preferencias.LOGSFilename);
                    }).Unwrap()
                    ;

                // When the server had asked for the base (enviarBase -1) and the sync finished,
                // the send-base setting is changed on the server for the current user. That call
                // replaces IniciaSincronizacaoNewSync with a new instance.
                if(enviarBase == -1 && finalizadoOK) {
                    await MudarConfiguracaoEnviarBaseSync(loginConfig, appConfig, contexto.getIdUsuario());
                }

                // The extra end-of-run line appears only in debug builds.
                if (DroidUtils.isDebug())
                    AtualizaProcessamentoNewSync(new ItemSinc { descricao = TZ.TXT_FIM() + ".", finalizado = true });
                if (!finalizadoOK) {
                    await exitNewSync(new ItemSinc { finalizado = true,erro = true });
                    return;
                }

                await exitNewSync(new ItemSinc { finalizado = true,erro = false });
            } catch (Exception e) {
                // GetBaseException walks InnerException down to the innermost exception, so the
                // deepest message is shown.
                var msg = e.GetBaseException().Message != null ? e.GetBaseException().Message : e.Message;
                AtualizaProcessamentoNewSync(new ItemSinc { descricao = msg });
                // On an unexpected failure the transmission for the current base is still flagged
                // as finished, so its state does not stay open.
                DCDbidRepositoryDAO.updateTrasmisacaoFinalizada(DCSincronizacao.Instance.novaBase, true);
            }
        }

        /// <summary>
        /// Unlike ExecutarValidarDadosNewSync, this runs on its own
        /// IniciaValidarDadosSincronizacaoNewSync instance, reports success with finalizado false
        /// and never calls exitNewSync, so the screen is not closed out by this method.
        /// </summary>
        private async Task ExecutarValidarDadosAutomaticoNewSync(LoginConfig loginConfig, ApplicationConfig appConfig)
        {
	        try
	        {
		        finalizadoOK = false;
                IniciaValidarDadosSincronizacaoNewSync = new CRMSync.Client.Sincronizador.Sincronizador(loginConfig, appConfig);
                AtualizaProcessamentoNewSync(new ItemSinc { descricao = TZ.TXT_INICIANDOPROCESSODEVALIDACAODOSDADOS(), finalizado = false });
                // OnExceptionSync cancels through IniciaSincronizacaoNewSync, so it acts on
                // whatever that field holds, not on the validation instance created here.
                await IniciaValidarDadosSincronizacaoNewSync.Verificar(DroidUtils.GetHostInfoNewSync(this),
                    (calback) => OnProgress(calback.Mensagem, calback.Progressao)
                    , (e) => OnExceptionSync(e)).ContinueWith(t =>
                    {
                        // Fault handling is the same as in the full sync: password check first,
                        // then each inner exception is shown and marked handled.
                        if (t.IsFaulted)
                        {
                            AvaliaSenhaInvalidaESolicitaSenhaAtual(t);

                            t.Exception.Handle(exception =>
                            {
                                AtualizaProcessamentoNewSync(new ItemSinc { descricao = exception.Message, erro = true });
                                    return true;
                            });
                            return;
                        }

                        AtualizaProcessamentoNewSync(new ItemSinc { descricao = TZ.TXT_PROCESSODEVALIDACAODOSDADOSCONCLUIDO(), finalizado = false });
                    })
                    ;
                 
            }
            catch (Exception e)
            {
                var msg = e.InnerException != null ? e.InnerException.Message : e.Message;
                AtualizaProcessamentoNewSync(new ItemSinc { descricao = msg });
                DCDbidRepositoryDAO.updateTrasmisacaoFinalizada(DCSincronizacao.Instance.novaBase, true);
	        }
        }

        /// <summary>
        /// Manual data validation. It shares the IniciaSincronizacaoNewSync field with the full
        /// sync and closes the run through exitNewSync, like ExecutarNewSync.
        /// </summary>
        private async Task ExecutarValidarDadosNewSync(LoginConfig loginConfig, ApplicationConfig appConfig)
        {
	        try
	        {
		        finalizadoOK = false;
                IniciaSincronizacaoNewSync = new Sincronizador(loginConfig, appConfig);
                AtualizaProcessamentoNewSync(new ItemSinc { descricao = TZ.TXT_INICIANDOPROCESSODEVALIDACAODOSDADOS(), finalizado = false });
                await IniciaSincronizacaoNewSync.Verificar(DroidUtils.GetHostInfoNewSync(this),
                    (calback) => OnProgress(calback.Mensagem, calback.Progressao)
                    , (e) => OnExceptionSync(e)).ContinueWith(t =>
                    {
                        if (t.IsFaulted)
                        {
                            AvaliaSenhaInvalidaESolicitaSenhaAtual(t);

                            t.Exception.Handle(exception =>
                            {
                                AtualizaProcessamentoNewSync(new ItemSinc { descricao = exception.Message, erro = true });
                                    return true;
                            });
                            return;
                        }

                        AtualizaProcessamentoNewSync(new ItemSinc { descricao = TZ.TXT_PROCESSODEVALIDACAODOSDADOSCONCLUIDO(), finalizado = true });
                    })
                    ;

                // The success message from the continuation does not decide the outcome; only
                // finalizadoOK chooses the error or success exit.
                if (!finalizadoOK)
                {
                    await exitNewSync(new ItemSinc { finalizado = true, erro = true });
                    return;
                }

                await exitNewSync(new ItemSinc { finalizado = true, erro = false });
            }
            catch (Exception e)
            {
                var msg = e.InnerException != null ? e.InnerException.Message : e.Message;
                AtualizaProcessamentoNewSync(new ItemSinc { descricao = msg });
                DCDbidRepositoryDAO.updateTrasmisacaoFinalizada(DCSincronizacao.Instance.novaBase, true);
	        }
        }

        /// <summary>
        /// Upload of pending local changes. It always prepares the sync-control table first, with
        /// none of the conditions ExecutarNewSync checks.
        /// </summary>
        private async Task ExecutarEnviarDadosNewSync(LoginConfig loginConfig, ApplicationConfig appConfig)
        {
	        try
	        {
                finalizadoOK = false;
                IniciaSincronizacaoNewSync = new Sincronizador(loginConfig, appConfig);
                AtualizaProcessamentoNewSync(new ItemSinc { descricao = TZ.TXT_INICIANDOPROCESSODEENVIODOSDADOS(), finalizado = false });
                DCTableNameBO tableNameBO = new DCTableNameBO();
                await tableNameBO.SetControleSincronizacao();
                await IniciaSincronizacaoNewSync.EnviarDados(DroidUtils.GetHostInfoNewSync(this),
                (calback) => OnProgress(calback.Mensagem, calback.Progressao),
                 () => OnPreSync(),
                 () => OnPostSync(),
                 (e) => OnExceptionSync(e)
                 ).ContinueWith(
                  (t) =>
                  {
                      // A faulted upload is reported line by line and marked handled, so execution
                      // continues to the finalizadoOK check below instead of the catch.
                      if (t.IsFaulted)
                      {
                          AvaliaSenhaInvalidaESolicitaSenhaAtual(t);

                          t.Exception.Handle(exception =>
                          {
                              AtualizaProcessamentoNewSync(new ItemSinc { descricao = exception.Message, erro = true });
                              return true;
                          });
                          return;
                      }
                      AtualizaProcessamentoNewSync(new ItemSinc { descricao = TZ.TXT_PROCESSODEENVIODEDADOSFINALIZADO(), finalizado = true });
                  }
                 );
                if (DroidUtils.isDebug())
                    AtualizaProcessamentoNewSync(new ItemSinc { descricao = TZ.TXT_FIM() + ".", finalizado = true });
                
                if (!finalizadoOK)
                {
                    await exitNewSync(new ItemSinc { finalizado = true, erro = true });
                    return;
                }

                await exitNewSync(new ItemSinc { finalizado = true, erro = false });
            }
            catch (Exception e)
            {
                var msg = e.InnerException != null ? e.InnerException.Message : e.Message;
                AtualizaProcessamentoNewSync(new ItemSinc { descricao = msg });
                DCDbidRepositoryDAO.updateTrasmisacaoFinalizada(DCSincronizacao.Instance.novaBase, true);
	        }
        }

        /// <summary>
        /// Pre-sync hook passed to Sincronizar and EnviarDados; it has no body.
        /// </summary>
        public async void OnPreSync()
        {

        }

        /// <summary>
        /// Post-sync hook passed to the same calls; it has no body.
        /// </summary>
        public void OnPostSync()
        {
            
        }

        public void OnExceptionSync(Exception ex)
        {
            // Cancellation is posted to the UI thread. The null-conditional call does nothing when
            // no synchronizer has been stored yet.
            RunOnUiThread(async () =>
            {
                IniciaSincronizacaoNewSync?.Cancelar();
            });
        }

        /// <summary>
        /// indica o progresso da sicronização
        /// </summary>
        public void OnProgress(string messagem, double? progressao, string messagemExtra = "")
        {
            // All work is posted to the UI thread. The outer catch only covers the posting;
            // exceptions inside the lambda are not caught here.
            try
            {
                RunOnUiThread(() =>
            {

                // Each line is prefixed with the current context time and the sync message.
                string txt = DateUtils.ToFormatedTime(Contexto.Instance.DataHoraAtual) + "  - " + messagem;
                // A null progress compares as false, so null and negative values both produce a
                // plain non-processing line.
                if (progressao >= 0)
                {
                    List<int> contadores = new List<int>();
                    try
                    {
                        // Rounds to one decimal for display, e.g. 45.67 becomes 45.7.
                        if(progressao != null) progressao = Math.Round((double)progressao, 1);
                        // Throttling applies only when the extra text looks like a "(n X m)"
                        // counter, where X is the lowercased TXT_DE text.
                        if (!string.IsNullOrEmpty(messagemExtra) && messagemExtra.Contains(TZ.TXT_DE().ToLower()) && messagemExtra.Contains("("))
                        {
                            // Parentheses are removed and the text is split on the separator: "(3
                            // X 10)" gives "3 " and " 10". Convert.ToInt32 accepts surrounding
                            // spaces, so the counters are 3 and 10.
                            var array = messagemExtra.Replace("(", string.Empty).Replace(")", string.Empty).Split(TZ.TXT_DE().ToLower());
                            if (array != null)
                            {
                                contadores.Add(Convert.ToInt32(array[0]));
                                contadores.Add(Convert.ToInt32(array[1]));
                            }
                            // An unfinished counter (3 of 10) is dropped if the last shown update
                            // was at most 500 ms ago. A finished one (10 of 10) is always shown,
                            // so the final count is never lost.
                            if ((contadores.Count == 0) || (contadores[0] != contadores[1]))
                            {
                                // This return leaves only the UI lambda and skips the update;
                                // original holds the time of the last update shown.
                                if ((Java.Lang.JavaSystem.CurrentTimeMillis() - original) <= 500)
                                    return;
                            }
                            original = Java.Lang.JavaSystem.CurrentTimeMillis();
                        }
                    }
                    catch { }
                    // The percentage is appended as " 45.7%", followed by the raw extra text.
                    txt += string.Format(" {0}%", progressao);
                    txt += " " + messagemExtra;
                    AtualizaProcessamentoNewSync(new ItemSinc { descricao = txt, processando = true });
                    return;
                }
                AtualizaProcessamentoNewSync(new ItemSinc { descricao = txt, processando = false });
            });
            }
            catch (System.Exception) { }
        }

        /// <summary>
        /// Has no try/catch, unlike its siblings, so a failed API check propagates to the caller.
        /// It also replaces the shared synchronizer instance.
        /// </summary>
        private async Task<bool> VerificarSyncAtivaAsync(LoginConfig loginConfig, ApplicationConfig appConfig)
        {
            IniciaSincronizacaoNewSync = new Sincronizador(loginConfig, appConfig);
            return await IniciaSincronizacaoNewSync.IsValidApi();    
        }

        /// <summary>
        /// Muda no servidor as informações de usuairo  e senha
        /// </summary>
        private async Task<bool> MudarSenhaLoginSync(LoginConfig loginConfig, ApplicationConfig appConfig,long idusuario)
        {
            try
            {
                // The server-side password change is keyed by the user id. Any failure is shown on
                // screen and reported as false.
                IniciaSincronizacaoNewSync = new Sincronizador(loginConfig, appConfig);
                return await IniciaSincronizacaoNewSync.MudarSenhaLoginServer(DroidUtils.GetHostInfoNewSync(this), idusuario);
            }
            catch (Exception e)
            {
                var msg = e.InnerException != null ? e.InnerException.Message : e.Message;
                AtualizaProcessamentoNewSync(new ItemSinc { descricao = msg });
                return false;
            }
        }

        /// <summary>
        /// Muda a informações se é para enviar a base de dados para o servidor
        /// </summary>
        private async Task<bool> MudarConfiguracaoEnviarBaseSync(LoginConfig loginConfig, ApplicationConfig appConfig, long idusuario)
        {
            try
            {
                // Creates a fresh instance before the call, so after ExecutarNewSync calls this,
                // IniciaSincronizacaoNewSync no longer refers to the synchronizer that ran the
                // sync.
                IniciaSincronizacaoNewSync = new Sincronizador(loginConfig, appConfig);
                return await IniciaSincronizacaoNewSync.MudarConfiguracaoEnviarBaseSync(DroidUtils.GetHostInfoNewSync(this), idusuario);
            }
            catch (Exception e)
            {
                var msg = e.InnerException != null ? e.InnerException.Message : e.Message;
                AtualizaProcessamentoNewSync(new ItemSinc { descricao = msg });
                return false;
            }
        }

        /// <summary>
        /// Builds a new list on each call with two fixed entries, ids 1 and 2 described as "1.0"
        /// and "2.0".
        /// </summary>
        public List<VersaoSync> UtilizaVersaoSync()
        {
            List<VersaoSync> versaoSyncs = new List<VersaoSync>() { 
                new VersaoSync{ idVersaoSync = 1,descricao="1.0"}, 
                new VersaoSync{ idVersaoSync = 2,descricao="2.0"} };

            return versaoSyncs;
        }

        public static Boolean LogMessages()
        {
            // Only the exact, case-sensitive value "true" enables logging; an absent variable or
            // "True" gives false.
            var logEntry = System.Environment.GetEnvironmentVariable("LogMessages");
            if ("true".Equals(logEntry)) {
                return true;
            }
            return false;
        }
     

        /// <summary>
        /// HTTP handler that keeps the base SSL socket factory and supplies BypassHostnameVerifier
        /// for hostname checks.
        /// </summary>
        public class BypassSslValidationClientHandler : Xamarin.Android.Net.AndroidClientHandler
        {
            protected override Javax.Net.Ssl.SSLSocketFactory ConfigureCustomSSLSocketFactory(Javax.Net.Ssl.HttpsURLConnection connection)
            {
                return base.ConfigureCustomSSLSocketFactory(connection);
            }

            protected override IHostnameVerifier GetSSLHostnameVerifier(HttpsURLConnection connection)
            {
                return new BypassHostnameVerifier();
            }
        }

        public class BypassHostnameVerifier : Java.Lang.Object, IHostnameVerifier
        {
            /// <summary>
            /// Delegates to HttpsURLConnection.DefaultHostnameVerifier, so each hostname gets the
            /// same result as the platform default check.
            /// </summary>
            public bool Verify(string hostname, ISSLSession session)
            {
                return HttpsURLConnection.DefaultHostnameVerifier.Verify(hostname, session);
            }
        }


        /// <summary>
        /// Present to satisfy IOnMapReadyCallback; the map callback does nothing here.
        /// </summary>
        public void OnMapReady(GoogleMap googleMap)
        {
        }

        private async Task EnviarBaseAutomaticoNewSync(LoginConfig loginConfig, ApplicationConfig appConfig)
        {
            try
            {
                // Cleared first so that only the success branch of the upload continuation marks
                // the base as sent.
                EnvioBaseRealizada = false;

                // The database is vacuumed before it is copied, so the uploaded file is compacted.
                await SincronizacaoRepository.Instance.VacuumAsync();

                IniciaEnviarBaseSincronizacaoNewSync = new Sincronizador(loginConfig, appConfig);
                List<string> filesDB = new List<string>();

                filesDB.Add(Path.GetFullPath(appConfig.RootPath + "/database.db"));
                // Switches the sync connection to database.db, the same file name that is copied
                // and sent below.
                DCConnectionSinc.GetConnectionSinc().ChangeDatabase("database.db");

                AtualizaProcessamentoNewSync(new ItemSinc { descricao = TZ.TXT_INICIANDOPROCESSODEENVIODABASEDEDADOS(), finalizado = false });

                // Copies root-folder database.db files into DCIM. A false result means no
                // database.db exists under the root path, and the upload ends with a message and
                // SincronizacaoEncerrada.
                if (!await PrepararEnvidoLogs(appConfig.RootPath))
                {
                    AtualizaProcessamentoNewSync(new ItemSinc { descricao = TZ.TXT_NAOEXISTEBANCODEDADOSPARASERENVIADO(), processando = false });
                    SincronizacaoEncerrada();
                    return;
                }

                // GetExternalFilesDir with the DCIM type gives the app-specific external DCIM
                // folder, the same folder CopiarDataBaseParaDCIM writes to.
                var pathDBDCIM = Android.App.Application.Context.GetExternalFilesDir(
                    Android.OS.Environment.DirectoryDcim).ToString();

                // An exact file name in one folder matches at most one file. Each loop pass
                // appends the whole match array, so the list ends with zero or one path.
                String[] DBInDCIM = Directory.GetFiles(pathDBDCIM, "database.db");
                List<string> DBsfilter = new List<string>();
                for (var i = 0; i < DBInDCIM.Count(); i++)
                    DBsfilter.AddRange(DBInDCIM);
                
                // Only the DCIM copies are sent. If the copy was skipped for lack of storage
                // permission, an empty array is passed.
                await IniciaEnviarBaseSincronizacaoNewSync.EnviarArquivos(DBsfilter.ToArray(), DroidUtils.GetHostInfoNewSync(this),
                (mensagem) =>
                    {
                        var txt = DateUtils.ToFormatedTime(Contexto.Instance.DataHoraAtual) + " - " + mensagem.Mensagem;
                        // Progress works like OnProgress without rounding or throttling: a
                        // non-negative value adds a percentage and marks the line as processing.
                        if (mensagem.Progressao >= 0)
                        {
                            txt += string.Format(" {0}%", mensagem.Progressao);
                            AtualizaProcessamentoNewSync(new ItemSinc { descricao = txt, processando = true });
                            return;
                        }
                        AtualizaProcessamentoNewSync(new ItemSinc { descricao = txt, processando = false });
                    })
                .ContinueWith(t =>
                {
                    if (t.IsFaulted)
                    {
                        AvaliaSenhaInvalidaESolicitaSenhaAtual(t);

                        t.Exception.Handle(exception =>
                        {
                            AtualizaProcessamentoNewSync(new ItemSinc { descricao = exception.Message, erro = true });
                            return true;
                        });
                        return;
                    }

                    AtualizaProcessamentoNewSync(new ItemSinc { descricao = TZ.TXT_PROCESSODEENVIODABASEDEDADOSFINALIZADO(), finalizado = true, erro = false });
                    // Records the end of the last base transmission and flags the upload as done,
                    // only on success.
                    DCDbidRepositoryDAO.updateFimUltimaTransmissaoBase();
                    EnvioBaseRealizada = true;
                })
                ;

                if (DroidUtils.isDebug())
                    AtualizaProcessamentoNewSync(new ItemSinc { descricao = TZ.TXT_FIM() + ".", finalizado = true });

                // Runs after the upload whether it succeeded or failed, because faults are handled
                // inside the continuation; the DCIM copy is removed either way.
                await ExcluirDataBaseDCIM(pathDBDCIM);
            }
            catch (Exception e)
            {
                var msg = e.GetBaseException().Message != null ? e.GetBaseException().Message : e.Message;
                AtualizaProcessamentoNewSync(new ItemSinc { descricao = msg });

            }
        }

        private async Task CopiarDataBaseParaDCIM(string filePathDB,string FileName)
        {
            try
            {
                // Without external-storage write permission the copy silently does nothing.
                if (ContextCompat.CheckSelfPermission(Android.App.Application.Context, Android.Manifest.Permission.WriteExternalStorage) != Android.Content.PM.Permission.Granted)
                {
                    return;
                }

                Java.IO.File path = Android.App.Application.Context.GetExternalFilesDir(Android.OS.Environment.DirectoryDcim);

                // The target keeps the source file name inside the external DCIM folder and
                // overwrites any existing file of that name.
                using (FileOutputStream writer3 = new FileOutputStream(System.IO.Path.Combine(path.AbsolutePath, FileName)))
                {
                    await writer3.WriteAsync(await FileStream(filePathDB));
                }
            }
            catch { }
        }

        private async Task CopiarDatabaseParaDCIM()
        {
            try
            {
                // Runs only when the host text ends with "*". The marker is stripped first, e.g.
                // "servidor*" becomes "servidor", so the copy is one-shot per marked entry.
                if (!ovTXT_Host.Text.EndsWith("*"))
                {
                    return;
                }
                ovTXT_Host.Text = ovTXT_Host.Text.Replace("*", string.Empty);
                if (ContextCompat.CheckSelfPermission(Android.App.Application.Context, Android.Manifest.Permission.WriteExternalStorage) != Android.Content.PM.Permission.Granted)
                {
                    return;
                }
                Java.IO.File path = Android.App.Application.Context.GetExternalFilesDir(Android.OS.Environment.DirectoryDcim);

                // The database bytes come from RecuperaBancoDeDados and are written as
                // DCIM/database.db.
                var fileDB = await RecuperaBancoDeDados();
        
                using (FileOutputStream writer3 = new FileOutputStream(System.IO.Path.Combine(path.AbsolutePath, "database.db")))
                {
                    await writer3.WriteAsync(fileDB);
                }
                AtualizaProcessamento(new ItemSinc { descricao = TZ.TXT_COPIADOPARAAPASTADCIMDATABASEDB() });
            }
            catch { }
        }

        /// <summary>
        /// Reads the opened file into one array sized by stream.Length with a single Read call. The
        /// using block disposes the stream after the bytes are returned.
        /// </summary>
        private async Task<byte[]> FileStream(string fileDB)
        {
            using (Stream stream = await DCUtils.AbrirArquivo(fileDB))
            {
                var data = new byte[stream.Length];
                stream.Read(data, 0, data.Length);
                stream.Flush();

                return data;
            }
        }

        /// <summary>
        /// Deletes each database.db found directly in the given folder; subfolders are not
        /// searched.
        /// </summary>
        private async Task ExcluirDataBaseDCIM(string Path)
        {
           String[] DBInDCIM = Directory.GetFiles(Path, "database.db");

           for (var i = 0; i < DBInDCIM.Count(); i++)
               System.IO.File.Delete(DBInDCIM[i]);
        }

        /// <summary>
        /// Copies each root-folder database.db into DCIM and reports whether any was found. The
        /// result does not depend on whether the copy itself succeeded.
        /// </summary>
        private async Task<Boolean> PrepararEnvidoLogs(String Path)
        {
            String[] fileDB = Directory.GetFiles(Path, "database.db");
            for (var i = 0; i < fileDB.Count(); i++)
            {
                FileInfo pinfo = new FileInfo(fileDB[i]);
                await CopiarDataBaseParaDCIM(fileDB[i], pinfo.Name);
            }
            if (fileDB.Count() > 0) return true;
            return false;
        }

        private void AvaliaSenhaInvalidaESolicitaSenhaAtual(Task t)
        {
            // Skipped for a new base, so no password dialog is raised while a base is being
            // created.
            if (DCSincronizacao.Instance.novaBase) return; 

            // The fault is read as an invalid login when its innermost message contains the
            // localized invalid-password text.
            if (t.Exception.GetBaseException().Message.Contains(TZ.MSG_LOGIN_SENHA_INVALIDA()))
            {
                AtualizaProcessamentoNewSync(new ItemSinc { descricao = TZ.TXT_SENHAINVALIDAINFORMEASENHACORRETA(), erro = true });

                // The dialog has to run on the UI thread. After the password is saved, the sync
                // button is clicked again, so the whole sync restarts with the new password.
                RunOnUiThread(async () =>
                {
                    string senhaUsuario = await Show_Dialog.AbreDialogSenhaAsync();
                    SalvaSenhaDoUsuarioEAtualizaContexto(senhaUsuario);

                    ovBTN_Sincronizar.PerformClick();
                });
            }
        }

        private void SalvaSenhaDoUsuarioEAtualizaContexto(string senha)
        {
            // The user is looked up by the session user id first, then by the login typed on
            // screen. If neither is found, nothing is changed.
            Usuario usuario = UsuarioRepository.Instance.GetPorID(MobileContext.Instance.getIdUsuario());

            if (usuario == null)
                usuario = UsuarioRepository.Instance.GetPorLogin(ovTXT_Usuario.Text);

            if (usuario == null) return;
            // An unchanged password is not written, which avoids a repository update and session
            // refresh.
            if (usuario.senha == senha) return;

            usuario.senha = senha;
            UsuarioRepository.Instance.updateUsuario(usuario.login, usuario.senha, usuario.idUsuario);

            //Atualiza a session
            MobileContext.Instance.setUsuarioSenha(usuario.senha);
            // The screen field is refilled from the session, so it shows the value actually stored
            // there.
            ovTXT_Senha.Text = MobileContext.Instance.getUsuarioSenha();
        }
    }
}
