/*
 * Connection and shutdown half of the sync screen. It checks the network and the form, builds the
 * sync client's login and application settings from the host, port, user and password fields, and
 * then dispatches on the sync type: sync (with an optional full-base upload), new base, old sync,
 * send data, validate data, or a probe of whether the new sync is active. Progress and errors
 * arrive as ItemSinc entries through AtualizaProcessamentoNewSync, which rewrites known transport
 * messages, updates the shared message list on the UI thread, and ends or completes the screen.
 * Back press, destroy and the exit methods cancel the running sync, mark the transmission finished
 * in the DBId repository and, for a new base, rename or prepare the database files.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Threading.Tasks;
using System.Xml.Linq;
using Android.App;
using Android.Content;
using Android.Content.PM;
using Android.OS;
using Android.Runtime;
using Android.Views;
using Android.Widget;
using com.pelnedex.crm.adapters.sincronizacao;
using com.pelnedex.crm.arquitetura.cm.geral;
using com.pelnedex.crm.arquitetura.repository.configuracao;
using com.pelnedex.crm.arquitetura.repository.dcdbid;
using com.pelnedex.crm.domain.item;
using com.pelnedex.crm.services;
using com.pelnedex.crm.services.location;
using com.pelnedex.crm.utils;
using com.pelnedex.crm.utils.componentes;
using com.pelnedex.crm.utils.maps;
using CRMSync.Client.Models;
using CRMSync.Client.Sincronizador;
using Android.Gms.Maps;
using Drarator.Commom;

namespace com.pelnedex.crm.activities.sincronizacao
{
    public partial class SincronizacaoActivity : CRMActivity, IOnMapReadyCallback
    {

        /// <summary>
        /// Shutdown path for sync version 1. It clears the alive flag, closes the socket if one
        /// exists, and renames the new database into place only when the sync succeeded (sincOK)
        /// and a new base was being built. Any exception becomes an error line in the processing
        /// list and is also sent to DCUtils.EnviaInsights.
        /// </summary>
        public async Task exit()
        {
            try
            {
                // Cleared first, so it is already false even if closing the socket or renaming the
                // database throws.
                alive = false;

                if (socket is not null)
                {
                    socket.Close();
                }
                if (sincOK && DCSincronizacao.Instance.novaBase)
                {
                    await DCSincronizacao.Instance.renameDataBaseNew();
                }
            }
            catch (Exception ex)
            {
                AtualizaProcessamento(new ItemSinc
                {
                    descricao = TZ.TXT_NAOFOIPOSSIVELDESCONECTARDOSERVIDORMOTIVO() + " " + ex.Message,
                    erro = true
                });
                DCUtils.EnviaInsights(ex);
            }
        }

        /// <summary>
        /// Shutdown path for the newer sync, driven by the flags of the ItemSinc passed in. An
        /// error-free cancel only marks the transmission finished. An error-free, non-cancelled
        /// item also renames the new database when it is finalizado and novaBase is set. Any item
        /// with erro set marks the transmission finished and ends the screen. For example,
        /// {erro=false, cancelado=false, finalizado=false} skips the rename but is still marked
        /// finished.
        /// </summary>
        public async Task exitNewSync(ItemSinc item)
        {
            try
            {
                if (!item.erro && item.cancelado == true)
                {
                    DCDbidRepositoryDAO.updateTrasmisacaoFinalizada(DCSincronizacao.Instance.novaBase, true);
                }
                else
                    if (!item.erro && item.cancelado == false)
                {

                    if (item.finalizado && DCSincronizacao.Instance.novaBase)
                    {
                        await DCSincronizacao.Instance.renameDataBaseNewsncy();
                    }

                    DCDbidRepositoryDAO.updateTrasmisacaoFinalizada(DCSincronizacao.Instance.novaBase, true);
                }
                else
                {
                    DCDbidRepositoryDAO.updateTrasmisacaoFinalizada(DCSincronizacao.Instance.novaBase, true);
                    SincronizacaoEncerrada();
                }

                // Only a clean, non-cancelled run on a new base stores the encoded typed password
                // and refreshes the context, so a cancel or an error leaves the stored password as
                // it was.
                if (!item.erro && !item.cancelado && DCSincronizacao.Instance.novaBase)
                {
                    SalvaSenhaDoUsuarioEAtualizaContexto(Criptografia.CodificaSenha(ovTXT_Senha.Text));
                }
            }
            catch (Exception ex)
            {
                AtualizaProcessamento(new ItemSinc
                {
                    descricao = TZ.TXT_NAOFOIPOSSIVELDESCONECTARDOSERVIDORMOTIVO() + " " + ex.Message,
                    erro = true
                });
                DCUtils.EnviaInsights(ex);
            }
        }

        /// <summary>
        /// Once a sync has started (iniciouSinc), leaving asks for confirmation. Before that, it
        /// cancels straight away. Version 1 uses exit(); any other version goes through exitNewSync
        /// with a cancelled item.
        /// </summary>
        public override async void OnBackPressed()
        {
            if (iniciouSinc)
            {
                this.abreConfirmacao(ref builder, Resource.String.app_name, TZ.TEXT_DESEJACANCELARSINCRONIZACAO(), async (s1, e1) =>
                {
                    if (idVersaoSync == 1)
                    {
                        await exit();
                    }
                    else
                    {
                        CanceladoOK = true;
                        await exitNewSync(new ItemSinc
                        {
                            descricao = TZ.TXT_PROCESSOINTERROMPIDOPELOUSUARIO(),
                            erro = false,
                            finalizado = true,
                            cancelado = true
                        });
                        // Marked finished again after exitNewSync. Repeating it has the same
                        // effect.
                        DCDbidRepositoryDAO.updateTrasmisacaoFinalizada(DCSincronizacao.Instance.novaBase, true);
                    }
                    // With an existing base, the whole task is closed and the process is killed
                    // rather than just popping this activity.
                    if (jaPossuiBase)
                    {
                        FinishAffinity();
                        Android.OS.Process.KillProcess(Android.OS.Process.MyPid());
                    }
                    else
                    {
                        base.OnBackPressed();
                    }
                }, (s1, e1) => { }, false, false);
            }
            else
            {
                // No sync is running, so there is no confirmation dialog.
                if (idVersaoSync == 1)
                {
                    await exit();
                }
                else
                {
                    CanceladoOK = true;
                    // The running sync is cancelled before exitNewSync so it stops posting updates
                    // while the activity closes.
                    IniciaSincronizacaoNewSync?.Cancelar();
                    // finalizado=false here, so exitNewSync never renames the database on this
                    // path.
                    await exitNewSync(new ItemSinc
                    {
                        finalizado = false,
                        erro = false,
                        cancelado = true
                    });
                }

                base.OnBackPressed();
            }
        }

        /// <summary>
        /// The log text is cleared and the socket is closed. CRMService is restarted because
        /// TipoSync 1 and 2 stop it before syncing, and it is given the current data context for
        /// chat.
        /// </summary>
        protected override void OnDestroy()
        {
            DCSincronizacao.Instance.logAtual = "";
            if (socket is not null)
            {
                socket.Close();
            }
            StartService(new Intent(this, typeof(CRMService)));
            CRMService.contextoChat = CRM.DAO.Contexto.Instance;
            base.OnDestroy();
        }

        /// <summary>
        /// Reads the whole database file at MobileContext.Instance.databasePath into one byte array
        /// and reports its size. Unless the TRANSMISSAODEBASE_DESABILITARCOMPACTACAOBANCODEDADOS
        /// setting is true, it returns the result of DCUtils.Zip over those bytes, named after the
        /// user login plus ".db", and reports the compressed size. Otherwise it returns the raw
        /// bytes.
        /// </summary>
        private async Task<byte[]> RecuperaBancoDeDados()
        {
            using var stream = await DCUtils.AbrirArquivo(MobileContext.Instance.databasePath);
            long length = stream.Length;
            AtualizaProcessamento($"{TZ.TXT_TAMANHOORIGINAL()} {length.ToHumanReadableByteCount()}");
            // The buffer is sized to the full file length, so memory use grows with the database
            // size.
            byte[] buffer = new byte[length];

            stream.Read(buffer, 0, buffer.Length);
            stream.Flush();
            stream.Close();
            stream.Dispose();
            if (!ConfiguracaoRepository.Instance.GetConfiguracaoBool(DCConfiguracao.TRANSMISSAODEBASE_DESABILITARCOMPACTACAOBANCODEDADOS))
            {
                AtualizaProcessamento(TZ.TXT_COMPACTANDO());

                var compacted = DCUtils.Zip(buffer, MobileContext.Instance.getUsuarioLogin() + ".db", 9);

                long length2 = compacted.Length;
                AtualizaProcessamento($"{TZ.TXT_TAMANHOCOMPACTADO()} {length2.ToHumanReadableByteCount()}");
                return compacted;
            }
            return buffer;
        }

        /// <summary>
        /// Appends the session fields Login, DataBaseSize, FinalizarSessao and TIPO_DISPOSITIVO to
        /// objNode as child elements. FinalizarSessao is always "0" here. A failure is shown as the
        /// generic sync-problem message rather than being thrown.
        /// </summary>
        private void initContext(XElement objNode, long size)
        {
            try
            {
                objNode.Add(new XElement("Login", this.login));
                objNode.Add(new XElement("DataBaseSize", size.ToString()));
                objNode.Add(new XElement("FinalizarSessao", "0"));
                objNode.Add(new XElement("TIPO_DISPOSITIVO", DCSincronizacao.Instance.TIPO_DISPOSITIVO));
            }
            catch (Exception ex)
            {
                AtualizaProcessamento(new ItemSinc
                {
                    descricao = GetString(Resource.String.problemas_sync),
                    erro = true
                });
                DCUtils.EnviaInsights(ex, "initContext EnviarBaseDeDados");
            }
        }

        /// <summary>
        /// Adds a MapFragment built from Maps.InicializaGoogleMapOptions under the tag "map", with
        /// no container view. Failures are only sent to DCUtils.EnviaInsights, so the screen keeps
        /// working without the map.
        /// </summary>
        private void InicializaMaps()
        {
            try
            {
                var options = Maps.InicializaGoogleMapOptions();
                var mapFragmentTransaction = this.FragmentManager.BeginTransaction();
                var mapFragment = MapFragment.NewInstance(options);
                mapFragmentTransaction.Add(mapFragment, "map");
                mapFragmentTransaction.Commit();
            }
            catch (Exception ex)
            {
                DCUtils.EnviaInsights(ex, $"InicializaMaps()- SincronizacaoActivity");
            }
        }

        public override void OnRequestPermissionsResult(int requestCode, string[] permissions, [GeneratedEnum] Android.Content.PM.Permission[] grantResults)
        {
            DroidUtils.OnRequestPermissionsResult(this, requestCode, permissions, grantResults);
        }

        /// <summary>
        /// Central progress sink for the newer sync. On the UI thread it replaces the last message
        /// when the new item is processando, translates known transport error texts into localized
        /// ones, appends the item to the shared DCSincronizacao.Instance.mensagens list, and
        /// creates or refreshes the adapter. It then ends the screen on an unfinished error,
        /// finishes it on a version rejection or a final completion message, and may offer a
        /// restart.
        /// </summary>
        private void AtualizaProcessamentoNewSync(ItemSinc item = null)
        {
            item.exibirSeReiniciaSinc = false;
            RunOnUiThread(() =>
            {
                if (item is not null && item.descricao is not null)
                {
                    // Progress items replace the previous entry. For example, two consecutive
                    // processando updates leave a single line in the list instead of two.
                    var s = DCSincronizacao.Instance.mensagens.LastOrDefault();
                    if (s is not null && item.processando)
                    {
                        DCSincronizacao.Instance.mensagens.Remove(s);
                    }

                    // Each check tests the current descricao, so after a replacement the later
                    // checks see the localized text, not the raw exception message.
                    if (item.descricao.Contains("Http request timeout") || item.descricao.Contains("No such host is known") || item.descricao.Contains("Invalid port"))
                    {
                        item.descricao = TZ.TXT_OIPOUPORTAINFORMADANAOESTAORESPONDENDO();
                    }
                    if (item.descricao.Contains("failed to connect") || item.descricao.Contains("refused"))
                    {
                        item.descricao = TZ.TXT_NAOFOIPOSSIESTABCONEXVERIFIQUEAPORTAEIP();
                    }
                    if (item.descricao.Contains("Connection timed out"))
                    {
                        item.descricao = TZ.TXT_SUACONEXAOESTAMUITOLENTAPORFAVORTENTARNOVAMENTE();
                    }
                    if (item.descricao.Contains("Insufficient memory"))
                    {
                        item.descricao = TZ.TXT_MEMORIAINSUFICIENTEPARAREALIZARASINCRONIZACAO();
                    }
                    if (item.descricao.Contains("Network subsystem is down") || item.descricao.Contains("Unable to resolve host") || item.descricao.Contains("Conexão falhou"))
                    {
                        item.descricao = TZ.TXT_HOSTSERVIDORINFORMADOESTAINACESSIVEL();
                        // Only this host-unreachable case sets the flag that offers a restart
                        // prompt further down.
                        item.exibirSeReiniciaSinc = true;
                    }
                    if (item.descricao.Contains("Reading the request body timed out due to data arriving too slowly"))
                    {
                        item.descricao = TZ.TXT_SUACONEXAOESTAMUITOLENTAFAVORVERIFICARASUACONEXAO();
                    }
                    if (item.descricao.Contains("400 (Bad"))
                    {
                        item.descricao = TZ.TXT_SUACONEXAOESTACOMPROBLEMAESERAINTERROMPIDA();
                    }
                    if (item.descricao.Contains("401 Unauthorized"))
                    {
                        item.descricao = TZ.TXT_SUACONEXAONAOPOSSUIASCREDENCIAISDEAUTENTICACAOVALIDA();
                    }
                    if (item.descricao.Contains("Unable to read data from the transport"))
                    {
                        item.descricao = TZ.TXT_IMPOSSIVELLERAMENSAGEMCOMOSDADOSENVIADOSSUACONEXAO();
                    }
                    if (item.descricao.Contains("The SSL connection could not be established"))
                    {
                        item.descricao = TZ.TXT_SERVIDORCOMCONEXAOSSLNAOCONFIGURADA();
                    }

                    DCSincronizacao.Instance.mensagens.Add(item);
                }
                try
                {
                    if (sincronizacaoAdapter is null)
                    {
                        sincronizacaoAdapter = new SincronizacaoAdapter(this, DCSincronizacao.Instance.mensagens);
                        ovLV_Processamento.Adapter = sincronizacaoAdapter;
                    }
                    else
                    {
                        sincronizacaoAdapter.NotifyDataSetChanged();
                    }
                }
                catch (Exception ex)
                {
                    // If the adapter cannot be bound or refreshed, the newest message text is
                    // shown in a plain message box instead.
                    DCUtils.MostraMensagem(string.Empty, DCSincronizacao.Instance.mensagens?.Select(s => s.descricao).LastOrDefault());
                    DCUtils.EnviaInsights(ex);
                }

                // An error on an item that is not finalizado ends the sync screen with
                // finalizadoOK=false.
                if (item is not null && item.erro && !item.finalizado)
                {
                    RunOnUiThread(() =>
                    {
                        finalizadoOK = false;
                        SincronizacaoEncerrada();
                    });
                }

                // A server rejection of the API or app version counts as finished
                // (finalizadoOK=true), then leads to the mandatory-update flow in
                // OnVersaoMinimaSync.
                if (item.descricao.Contains("Versão de API inválida") || item.descricao.Contains("Versão do sistema não atende aos requisitos mínimos da loja"))
                {
                    RunOnUiThread(() =>
                    {
                        finalizadoOK = true;
                        SincronizacaoFinalizada();
                        OnVersaoMinimaSync();
                    });
                }

                // Only the three completion texts, together with finalizado=true, mark the sync as
                // successfully finished. Other finalizado items are just listed.
                if (item.descricao == TZ.TXT_PROCESSODESINCRONIZACAOFINALIZADO() || item.descricao == TZ.TXT_PROCESSODEENVIODABASEDEDADOSFINALIZADO() || item.descricao == TZ.TXT_PROCESSODEENVIODEDADOSFINALIZADO())
                {
                    if (item.finalizado)
                    {
                        RunOnUiThread(() =>
                        {
                            finalizadoOK = true;
                            SincronizacaoFinalizada();
                        });
                    }
                }
            });


            // This is read after RunOnUiThread returns. Android runs that lambda inline when the
            // caller is already on the UI thread and queues it otherwise, so the flag set above is
            // seen here only in the inline case. On confirmation, the prompt restarts the sync by
            // clicking the sync button.
            if (item.exibirSeReiniciaSinc)
            {
                this.abreConfirmacao(Resource.String.app_name, item.descricao, (s1, e1) =>
                {
                    ovBTN_Sincronizar.PerformClick();
                }, (s1, e1) => { });
            }
        }

        public void OnVersaoMinimaSync()
        {
            RunOnUiThread(async () =>
            {
                await exitNewSync(new ItemSinc
                {
                    finalizado = false,
                    erro = true,
                    cancelado = false
                });
                IniciaSincronizacaoNewSync?.Cancelar();
            });

            RunOnUiThread(() =>
            {
                this.abreConfirmacao(ref builder, Resource.String.app_name, TZ.TEXT_OAPLICATIVOESTADESATUALIZADOBAIXEAULTIMA(), (s1, e1) =>
                {
                    string uri = Start.currentActivity.PackageName;
                    try
                    {
                        StartActivity(new Intent(Intent.ActionView, Android.Net.Uri.Parse("market://details?id=" + uri)));
                    }
                    catch (ActivityNotFoundException)
                    {
                        StartActivity(new Intent(Intent.ActionView, Android.Net.Uri.Parse("https://play.google.com/store/apps/details?id=" + uri)));
                    }
                }, (s1, e1) => { });
            });
        }

        /// <summary>
        /// Entry point for the newer sync. It needs a network connection and a valid form, and each
        /// failure ends the screen before any server contact. Only then does ConectarNewSync run
        /// for the given type.
        /// </summary>
        private async void SincronizarNewSync(int TipoSync)
        {
            bool conectado = await DroidUtils.ExecuteTask(() => DroidUtils.IsNetworkConnected(this));
            if (!conectado)
            {
                AtualizaProcessamentoNewSync(new ItemSinc
                {
                    descricao = GetString(Resource.String.nao_possui_conexao_com_internet),
                    erro = true
                });
                SincronizacaoEncerrada();
                return;
            }

            if (!fv.Validate(FormElements))
            {
                SincronizacaoEncerrada();
                return;
            }

            await ConectarNewSync(TipoSync);
        }

        /// <summary>
        /// Fills the shared appConfig. With a new base, the connection string points at
        /// databaseNewSync.db in local storage; otherwise it points at _databasePath. Message
        /// logging is attached only when DroidUtils.LogMessagesSync returns 1 for the user. The
        /// filter timeout defaults to 20 minutes, and an existing base may override it from
        /// SINC_FILTROTIMEOUT_MINUTOS.
        /// </summary>
        private async Task<ApplicationConfig> SetAppConfig()
        {
            if (DCSincronizacao.Instance.novaBase)
            {
                appConfig.ConnectionString = "Filename=" + DCUtils.GetLocalStorage().Path + "/" + "databaseNewSync.db";
            }
            else
            {
                appConfig.ConnectionString = "Filename=" + _databasePath;
            }

            appConfig.RootPath = DCUtils.GetLocalStorage().Path;
            if (DroidUtils.LogMessagesSync(contexto.getIdUsuario()) == 1)
            {
                appConfig.LogMessages = LogMessages();
            }
            appConfig.FilterTimeoutInMinutes = 20;

            if (!DCSincronizacao.Instance.novaBase)
            {
                // A missing setting falls back to "20". A non-numeric value makes Convert.ToInt32
                // throw, and the exception reaches ConectarNewSync's outer catch.
                appConfig.FilterTimeoutInMinutes = Convert.ToInt32(await ConfiguracaoRepository.Instance.GetValorConfiguracaoAsync("SINC_FILTROTIMEOUT_MINUTOS") ?? 20.ToString());
            }

            return appConfig;
        }

        /// <summary>
        /// Prepares the login and app config and then dispatches on TipoSync: 0 sync, 1 new base, 2
        /// old sync, 3 send data, 8 validate data after confirmation, 9 check whether the sync is
        /// active. Any other value is reported as an invalid type and returns false. The result
        /// only says whether a path was started, not whether it succeeded, except for type 9, which
        /// returns the check's result.
        /// </summary>
        private async Task<bool> ConectarNewSync(int TipoSync)
        {
            try
            {
                SincronizacaoIniciada();
                // The retry counter is reset on every attempt, so each new connection starts with
                // a fresh count.
                numeroMaxTentativas = 0;
                tipoSync = TipoSync;
                await SetAppConfig();
                var Prototolo = DroidUtils.TipoProtocoloNewSync();

                loginConfig.User = ovTXT_Usuario.Text;
                loginConfig.Password = ovTXT_Senha.Text;

                try
                {
                    AtualizaProcessamentoNewSync(new ItemSinc { descricao = TZ.TXT_VERIFICANDOCONEXAO() });

                    // Probes the typed host and port and stores the reachable API URL. The
                    // protocol is then re-read from that URL, so the later branches use the probed
                    // scheme.
                    loginConfig.Url = await DroidUtils.CheckReturnAccessUrlApi(ovTXT_Host.Text, ovTXT_Porta.Text);

                    DroidUtils.SetTipoProtocoloNewSync(loginConfig.Url);
                    Prototolo = DroidUtils.TipoProtocoloNewSync();
                }
                catch (System.Exception ex)
                {
                    // Exceptions whose message contains "Unexpected status line" or "unrecognized"
                    // are swallowed, and the flow continues with the earlier Url and protocol.
                    // Every other probe failure is reported as an error and stops here.
                    if (!ex.Message.Contains("Unexpected status line") && !ex.Message.Contains("unrecognized"))
                    {
                        var msgCheckLocal = ex.Message;
                        AtualizaProcessamentoNewSync(new ItemSinc
                        {
                            erro = true,
                            descricao = msgCheckLocal
                        });
                        return false;
                    }
                }

                var _EnviarBase = 0;

                if (TipoSync == 0)
                {

                    // Without a new base, the stored password is decoded. With a new base, both
                    // branches end up with the typed text: if decoding changes it, the raw text is
                    // used; if not, the decoded value already equals it.
                    if (!DCSincronizacao.Instance.novaBase)
                    {
                        loginConfig.Password = Criptografia.DecodificaSenha(ovTXT_Senha.Text);
                    }
                    else if (Criptografia.DecodificaSenha(ovTXT_Senha.Text) != ovTXT_Senha.Text)
                    {
                        loginConfig.Password = ovTXT_Senha.Text;
                    }
                    else
                    {
                        loginConfig.Password = Criptografia.DecodificaSenha(ovTXT_Senha.Text);
                    }

                    // The GPS tracker is a process-wide singleton: it is created and started once,
                    // and later screens only rebind its controls to this activity.
                    if (DroidUtils.crm_Gps is null)
                    {
                        DroidUtils.crm_Gps = new CRM_GPS();
                        DroidUtils.crm_Gps.Start(this);
                    }
                    else
                    {
                        CRM_GPS.SetControles(this);
                    }

                    // Not awaited. Only the steps before its first await are done when the call
                    // returns, so copying the backup and deleting database.db can finish while the
                    // sync proceeds.
                    SolicitarCriacaoNovaBase();

                    if (!DCSincronizacao.Instance.novaBase)
                    {
                        // A non-zero result means the server wants the whole base. It is sent
                        // first and passed on to ExecutarNewSync.
                        _EnviarBase = await ExecutarValidarEnvioBaseNewSync(loginConfig, appConfig, Convert.ToInt64(contexto.getDbid()), contexto.getIdUsuario());

                        if (_EnviarBase != 0)
                        {
                            await EnviarBaseAutomaticoNewSync(loginConfig, appConfig);
                        }

                        if (await ExecutarValidarBaseNewSync(loginConfig, appConfig, Convert.ToInt64(contexto.getDbid()), contexto.getIdUsuario()))
                        {
                            await ExecutarValidarDadosAutomaticoNewSync(loginConfig, appConfig);
                        }
                    }

                    // _EnviarBase carries the server's full-base answer into the sync. It stays 0
                    // when a new base is built, because the validation steps above are skipped.
                    ExecutarNewSync(loginConfig, appConfig, _EnviarBase);
                    return true;
                }
                else if (TipoSync == 1)//Nova Base
                {
                    loginConfig.Password = ovTXT_Senha.Text;
                    // Types 1 and 2 switch the connection to database.db and stop CRMService
                    // before rebuilding. OnDestroy starts the service again.
                    DCConnectionSinc.GetConnectionSinc().ChangeDatabase("database.db");
                    StopService(new Intent(this, typeof(CRMService)));
                    SolicitarCriacaoNovaBase();
                    ExecutarNewSync(loginConfig, appConfig, 0);
                    return true;
                }
                else if (TipoSync == 2)//Sincronização Antiga
                {
                    loginConfig.Password = Criptografia.DecodificaSenha(ovTXT_Senha.Text);
                    DCConnectionSinc.GetConnectionSinc().ChangeDatabase("database.db");
                    AtualizaProcessamentoNewSync(new ItemSinc { descricao = GetString(Resource.String.SolicitouSincAntiga), erro = false });
                    StopService(new Intent(this, typeof(CRMService)));
                    SolicitarCriacaoNovaBase();
                    ExecutarNewSync(loginConfig, appConfig, 0);
                    // Records that the old sync was requested, so it can be told apart from the
                    // current idVersaoSync.
                    idVersaoSync_old = 2;
                    return true;
                }
                else if (TipoSync == 3)//Enviar dados
                {
                    if (!DCSincronizacao.Instance.novaBase)
                    {
                        loginConfig.Password = Criptografia.DecodificaSenha(ovTXT_Senha.Text);
                    }
                    else if (Criptografia.DecodificaSenha(ovTXT_Senha.Text) != ovTXT_Senha.Text)
                    {
                        loginConfig.Password = ovTXT_Senha.Text;
                    }
                    else
                    {
                        loginConfig.Password = Criptografia.DecodificaSenha(ovTXT_Senha.Text);
                    }

                    if (DroidUtils.crm_Gps is null)
                    {
                        DroidUtils.crm_Gps = new CRM_GPS();
                        DroidUtils.crm_Gps.Start(this);
                    }
                    else
                    {
                        CRM_GPS.SetControles(this);
                    }

                    ExecutarEnviarDadosNewSync(loginConfig, appConfig);

                    return true;
                }
                else if (TipoSync == 8)//Validação de dados
                {
                    // Returns true as soon as the dialog is shown. The password setup, GPS setup
                    // and data validation run only if the user confirms.
                    this.abreConfirmacao(Resource.String.app_name, Resource.String.nao_foi_possivel_localizar_as_transferencias_do_usu_rio, (s1, e1) =>
                    {
                        if (!DCSincronizacao.Instance.novaBase)
                        {
                            loginConfig.Password = Criptografia.DecodificaSenha(ovTXT_Senha.Text);
                        }
                        else if (Criptografia.DecodificaSenha(ovTXT_Senha.Text) != ovTXT_Senha.Text)
                        {
                            loginConfig.Password = ovTXT_Senha.Text;
                        }
                        else
                        {
                            loginConfig.Password = Criptografia.DecodificaSenha(ovTXT_Senha.Text);
                        }

                        if (DroidUtils.crm_Gps is null)
                        {
                            DroidUtils.crm_Gps = new CRM_GPS();
                            DroidUtils.crm_Gps.Start(this);
                        }
                        else
                        {
                            CRM_GPS.SetControles(this);
                        }

                        ExecutarValidarDadosNewSync(loginConfig, appConfig);
                    }, (s1, e1) => { });


                    return true;
                }
                else if (TipoSync == 9)//Habilitar Sync
                {
                    if (DCSincronizacao.Instance.novaBase)
                    {
                        loginConfig.Url = Prototolo + ovTXT_Host.Text + ":" + ovTXT_Porta.Text + "/graphql";
                    }
                    else
                    {
                        loginConfig.Url = Prototolo + ovTXT_Host.Text + ":" + (Prototolo == "http://" ? DCProperties.getInstance().getPortHttpNewSync() : DCProperties.getInstance().getPortHttpsNewSync()) + "/graphql";
                    }

                    return await VerificarSyncAtivaAsync(loginConfig, appConfig);
                }
                else
                {
                    AtualizaProcessamentoNewSync(new ItemSinc
                    {
                        descricao = GetString(Resource.String.tipo_transmiss_o_invalida),
                        erro = true,
                        finalizado = true
                    });
                    return false;
                }
            }
            catch (Exception ex)
            {
                // The inner exception's message is preferred because it usually holds the
                // transport text that AtualizaProcessamentoNewSync knows how to translate.
                var msgCheckLocal = (ex.InnerException != null) ? ex.InnerException.Message : ex.Message;
                AtualizaProcessamentoNewSync(new ItemSinc
                {
                    descricao = msgCheckLocal
                });
                SincronizacaoEncerrada();
                // Even a failed attempt marks the transmission finished, so the DBId record is not
                // left in progress.
                DCDbidRepositoryDAO.updateTrasmisacaoFinalizada(DCSincronizacao.Instance.novaBase, true);
                return false;
            }
        }

        /// <summary>
        /// Only for a new base. It sets iniciouSinc so that back press asks for confirmation, and
        /// it points the connection at database.db. It then deletes any leftover databaseNewSync.db
        /// in the personal folder, copies an existing database.db to databaseBackup.db, and deletes
        /// database.db only after that copy.
        /// </summary>
        private async void SolicitarCriacaoNovaBase()
        {
            if (DCSincronizacao.Instance.novaBase)
            {
                iniciouSinc = true;

                DCConnectionSinc.GetConnectionSinc().ChangeDatabase("database.db");

                string folderPath = System.Environment.GetFolderPath(System.Environment.SpecialFolder.Personal);
                var pathDatabase = System.IO.Path.Combine(folderPath, "database.db");
                System.IO.Path.Combine(folderPath, "databaseNew.db");
                var pathDatabaseNewSync = System.IO.Path.Combine(folderPath, "databaseNewSync.db");

                if (System.IO.File.Exists(pathDatabaseNewSync))
                {
                    System.IO.File.Delete(pathDatabaseNewSync);
                }
                if (System.IO.File.Exists(pathDatabase))
                {
                    await DCUtils.CopiarArquivo("database.db", "databaseBackup.db");
                    System.IO.File.Delete(pathDatabase);
                }
            }
        }
    }
}
