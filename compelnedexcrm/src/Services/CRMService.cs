using System;
using System.Text;
using System.Text.Json.Serialization;
using System.Threading;
using Android;
using Android.App;
using Android.Content;
using Android.Content.PM;
using Android.Locations;
using Android.Net;
using Android.OS;
using Android.Provider;
using Android.Runtime;
using Android.Util;
using Android.Views;
using Android.Widget;
using com.pelnedex.crm.activities;
using CRM.DAO;
using com.pelnedex.crm.domain.configuracao;
using com.pelnedex.crm.domain.geocoordinatecrm;
using com.pelnedex.crm.services.location;
using com.pelnedex.crm.utils;
using com.pelnedex.crm.utils.enuns;
using System.Collections.Generic;

using PCLStorage;
using com.pelnedex.crm.arquitetura.cm.geral;
using CRM.Regras.utils;
using System.Threading.Tasks;
using System.IO;
using com.pelnedex.crm.arquitetura.repository.configuracao;
using com.pelnedex.crm.arquitetura.repository.dclogstate;
using com.pelnedex.crm.arquitetura.repository.usuario;
using com.pelnedex.crm.activities.sincronizacao;
using CRM_Mobile.Domain;
using com.pelnedex.crm.services;
using CRM.Regras;
using com.pelnedex.crm.arquitetura.repository.arquitetura;
using CRMChat.ClientRocket.Chat;
using DDPClient;
using CRM.Regras.regras;
using System.Net.Http;
using com.pelnedex.crm.arquitetura.repository.pedido;
using CRM.DAO.interfaces;

namespace com.pelnedex.crm.services
{
    [Service]
    public class CRMService : Service
    {
        private static System.Timers.Timer timerColetaPontosProdutor = new System.Timers.Timer();

        public static System.Timers.Timer aTimerMensagens = new System.Timers.Timer();
        public static System.Timers.Timer aTimerBuscaContexto = new System.Timers.Timer();

        public static int TentativaContexto = 0;

        private static double _intervaloColeta = -1;

        static Android.App.Service currentService;

        private LocationGps locationGps;
        private string[] mensagemAtivarLocalizacao;

        public static CRM.DAO.Contexto contextoChat;

        public class Ponto
        {
            [JsonPropertyName("idUsuario")]
            public long IdUsuario { get; set; }

            [JsonPropertyName("dataHora")]
            public DateTime DataHora { get; set; }

            [JsonPropertyName("latitude")]
            public string Latitude { get; set; }

            [JsonPropertyName("longitude")]
            public string Longitude { get; set; }

            [JsonPropertyName("altitude")]
            public string Altitude { get; set; }

            [JsonPropertyName("plataforma")]
            public string Plataforma { get; set; }

            [JsonPropertyName("versao")]
            public string Versao { get; set; }
        }

        public static Service CurrentService()
        {
            return currentService;
        }

        PowerManager.WakeLock mWakeLock;
        int countTimerColeta = 0;

        string gpsProvider;

        private bool stopLocation;

        private void StartLocationUpdates()
        {
            mensagemAtivarLocalizacao = new string[2]
            {
                Android.App.Application.Context.GetString(Resource.String.activar_localizacao_msg),
                Android.App.Application.Context.GetString(Resource.String.activar_localizacao_msg2)
            };

            locationGps = LocationGps.Instance;

            // Removing the handlers before adding them keeps one subscription per handler on the
            // shared LocationGps instance, even though this method runs on every timer tick.
            locationGps.LocationChanged -= LocationChanged;
            locationGps.ProviderDisabled -= ProviderDisabled;
            locationGps.ProviderEnabled -= ProviderEnabled;
            locationGps.StatusChanged -= StatusChanged;

            locationGps.LocationChanged += LocationChanged;
            locationGps.ProviderDisabled += ProviderDisabled;
            locationGps.ProviderEnabled += ProviderEnabled;
            locationGps.StatusChanged += StatusChanged;

            // A false result means updates could not start, and the GPS notification is then
            // shown. A true result clears any notification already shown.
            bool locacaoAtivada = locationGps.StartLocationUpdates();

            DroidUtils.LogCat(DCNotificacao.GPS.ToString(), "CRM_03");
            DroidUtils.LogCat(mensagemAtivarLocalizacao[0], "CRM_04");
            DroidUtils.LogCat(mensagemAtivarLocalizacao[1], "CRM_05");

            if (!locacaoAtivada)
            {
                DroidUtils.EnviarNotificacao(DCNotificacao.GPS, mensagemAtivarLocalizacao[0], mensagemAtivarLocalizacao[1], this);
            } else
            {
                DroidUtils.CancelarNotificacao(DCNotificacao.GPS);
            }

            // LocationChanged ignores fixes while this flag is set, so it is cleared only after
            // the listeners are in place.
            stopLocation = false;
        }



        protected readonly string logTag = "CRMService";

        Handler handlerColetaGps = new Handler();

        public DateTime ultimaColeta = new DateTime(1900, 01, 01);
        public string ultimoGuid = "*";

        public override void OnCreate()
        {
            var power = (PowerManager)GetSystemService(Context.PowerService);
            this.mWakeLock = power.NewWakeLock(WakeLockFlags.Partial, "PartialWakeLockTag");
            // The partial wake lock keeps the CPU running while the screen is off, so the timers
            // keep firing. It is held from OnCreate until OnDestroy.
            this.mWakeLock.Acquire();

            Log.Debug(logTag, "Chamou OnCreate");
        }

        public override void UnbindService(IServiceConnection conn)
        {
            base.UnbindService(conn);
            Toast.MakeText(this, "Chamou UnbindService", ToastLength.Long).Show();
        }

        public override StartCommandResult OnStartCommand(Intent intent, StartCommandFlags flags, int startId)
        {
            ColetaGps();
            IniciaChat();
            // The static reference is set only after collection and chat have started, and
            // OnDestroy clears it.
            currentService = this;
            // Sticky asks Android to recreate the service after it is killed. OnStartCommand then
            // runs again and calls ColetaGps and IniciaChat again.
            return StartCommandResult.Sticky;
        }

        public void setGPSInterval()
        {
            // This replaces the fixed 40-second tick, but only until the next Elapsed handler sets
            // 40 seconds again.
            timerColetaPontosProdutor.Interval = IntervaloColeta;
        }

        public double GetGPSInterval()
        {
            return IntervaloColeta;
        }

        public void IniciaChat()
        {
            ClientRocketStart.ListAtendimentoViaChatConversa = new List<CRM.Entidades.entidades.AtendimentoViaChatConversa>();
            DroidChat.ContextoService = this;

            Handler mainHandler = new Handler();
            DroidChat.IniciandoChat();
        }

        string ApplicationProduct
        {
            get { return "_Pelnedex CRM"; }
        }

        public void LogCat(string mensagem)
        {
            Log.Info(ApplicationProduct, string.Format("{0} | {1}", CRM.DAO.Contexto.Instance.DataHoraAtual.TimeOfDay, mensagem));
        }

        public void ColetaGps()
        {
            try
            {
                timerColetaPontosProdutor.Interval = 20 * 1000;
                //roda esse evento de x em x segundos
                timerColetaPontosProdutor.Elapsed += (object e, System.Timers.ElapsedEventArgs a) =>
                {
                    // The first tick fires after 20 seconds; every later tick uses 40 seconds,
                    // because this interval is set before the timer restarts.
                    timerColetaPontosProdutor.Interval = 40 * 1000;
                    // Stopping before the posted work runs means a slow StartLocationUpdates never
                    // overlaps the next tick; the handler restarts the timer when it finishes.
                    timerColetaPontosProdutor.Stop();

                    // Elapsed runs on a thread-pool thread, so the location work is posted to the
                    // handler built when the service was created. That handler's looper is where
                    // the event subscriptions and notifications are handled.
                    handlerColetaGps.Post(() =>
                    {
                        LogCat("StartLocationUpdates");
                        StartLocationUpdates();

                        timerColetaPontosProdutor.Start();
                        countTimerColeta++;
                    });

                };
                timerColetaPontosProdutor.Start();
            }
            catch (Exception ex)
            {
                // If setup fails, the exception notification is shown and the timer is started
                // anyway, so collection is still attempted.
                DroidUtils.EnviarNotificacao(DCNotificacao.EXCEPTION, "CRMService.ColetaGps: " + ex.Message, ex.StackTrace, this);
                DCUtils.EnviaInsights(ex, "Erro no método ColetaGps do CRMService");
                LogCat("Exception Coleta ponto: " + ex.Message);
                timerColetaPontosProdutor.Start();
            }
        }

        public override IBinder OnBind(Intent intent)
        {
            return null;
        }

        public override void OnDestroy()
        {
            base.OnDestroy();
            mWakeLock.Release();
            currentService = null;

            Log.Debug(logTag, "Terminou Servico");
        }

        void StatusChanged(object sender, StatusChangedEventArgs e)
        {
        }

        void ProviderEnabled(object sender, ProviderEnabledEventArgs e)
        {
            DroidUtils.CancelarNotificacao(DCNotificacao.GPS);
        }

        void ProviderDisabled(object sender, ProviderDisabledEventArgs e)
        {
            DroidUtils.EnviarNotificacao(DCNotificacao.GPS, mensagemAtivarLocalizacao[0], mensagemAtivarLocalizacao[1], this);
        }

        void LocationChanged(object sender, LocationChangedEventArgs e)
        {
            try
            {
                if (!stopLocation)
                {

                    DroidUtils.LogCat("Coletando informação do GPS", "CRM_GPS");
                    // The culture must be set before GravaPonto runs, because getNumberFormat
                    // reads this field and fails until the field is assigned.
                    setRegionalSettings();
                    CRM_GPS.coordenadas = new GeoCoordinateCrm(e.Location.Latitude, e.Location.Longitude, e.Location.Altitude);
                    CRM_GPS.location = e.Location;
                    CRM_GPS.ultimaHora = CRM.DAO.Contexto.Instance.DataHoraAtual.ToString("HH:mm");
                    CRM_GPS.ultimaHoraDateTime = CRM.DAO.Contexto.Instance.DataHoraAtual;
                    CRM_GPS.ultimaAcuracia = e.Location.Accuracy;
                    // Each fix gets a new Guid, so ultimoGuid in GravaPonto can tell which fix was
                    // last written.
                    CRM_GPS.guidCoordenada = Guid.NewGuid().ToString();

                    if (CRM_GPS.ultimoStatus != Availability.Available)
                    {
                        CRM_GPS.GPS_ativo = true;
                        CRM_GPS.ultimoStatus = Availability.Available;
                    }

                    CRM_GPS.AtualizaStatus();
                    ultimaColeta = CRM.DAO.Contexto.Instance.DataHoraAtual;
                    GravaPonto();
                }
            }
            catch (Exception ex)
            {
                DCUtils.EnviaInsights(ex, "Erro no método LocationChanged().");
                DroidUtils.Loga("Catch do LocationChanged: " + ex.Message);
                DroidUtils.EnviarNotificacao(DCNotificacao.EXCEPTION, "CL: " + ex.Message, ex.StackTrace, this);
                // The timer is restarted here so that an error in this handler cannot leave
                // collection stopped.
                timerColetaPontosProdutor.Start();
            }
        }

        public async Task<bool> EnviaPontoParaWebService()
        {
            if (!DroidUtils.IsInternetConnected(this))
            {
                DroidUtils.Loga("PontoWS: Conexao não encontrada");
                return false;
            }

            // A null or empty URL turns off sending, and the method returns false without making a
            // request.
            string url = await new ConfiguracoesBO(null, null).GetValorConfiguracaoAsync(DCConfiguracao.URL_WEBSERVICE_COLETAPONTO);

            if (string.IsNullOrEmpty(url))
            {
                DroidUtils.Loga("PontoWS: URL não configurada");
                return false;
            }

            Ponto PontoWS = new Ponto();

            PontoWS.Plataforma = "Android";
            PontoWS.DataHora = CRM.DAO.Contexto.Instance.DataHoraAtual;

            try
            {
                // Each field falls back to "?" on its own, so a missing value or culture still
                // lets the point be sent.
                PontoWS.Altitude = CRM_GPS.coordenadas.Altitude?.ToString(getNumberFormat());
            }
            catch
            {
                DroidUtils.Loga("PontoWS: Não foi possível recuperar a Altitude atual");
                PontoWS.Altitude = "?";
            }

            try
            {
                PontoWS.Latitude = CRM_GPS.coordenadas.Latitude.ToString(getNumberFormat());
            }
            catch
            {
                DroidUtils.Loga("PontoWS: Não foi possível recuperar a Latitude atual");
                PontoWS.Latitude = "?";
            }

            try
            {
                PontoWS.Longitude = CRM_GPS.coordenadas.Longitude.ToString(getNumberFormat());
            }
            catch
            {
                DroidUtils.Loga("PontoWS: Não foi possível recuperar a Longitude atual");
                PontoWS.Longitude = "?";
            }

            try
            {
                PontoWS.Versao = DroidUtils.VersaoAplicativo(this);
            }
            catch
            {
                DroidUtils.Loga("PontoWS: Não foi possível recuperar a Versão da Aplicação atual");
                PontoWS.Versao = "?";
            }

            PontoWS.IdUsuario = CRM.DAO.Contexto.Instance.IDUsuario;

            var userName = CRM.DAO.Contexto.Instance.Usuario.Login;
            var passwordEncoded = Criptografia.CodificaSenha("<COLETA_PONTO_PASSWORD>");

            return await DCRestClient.SendData<Ponto>(url, userName, passwordEncoded, PontoWS);
        }

        /// <summary>
        /// This method is async void, so callers cannot await it. Exceptions raised after the first
        /// await are handled only by the catch at the end of this method.
        /// </summary>
        public async void GravaPonto()
        {
            try
            {
                // When the service runs with no UI process context, the database and culture
                // context are built here before any repository or parameter is read. GetContext
                // performs the same sequence.
                if (MobileContext.Instance == null)
                {
                    MobileContext mobContext = new MobileContext(new CRMActivity().SetupBanco("CRMService -> GravaPonto()"), "pt-BR");
                    mobContext.setFileSystem(FileSystem.Current);
                    mobContext.ResetContext();

                    // The current DAO context is cleared before IniciaContextoComumSmart rebuilds
                    // it from the local database file.
                    CRM.DAO.Contexto.LimparContextoAtual();

                    CRM.Regras.Application.IniciaContextoComumSmart(ContextoUtil.Instance, Path.Combine(FileSystem.Current.LocalStorage.Path, "database.db"), null, null);

                    var culture = ContextoUtil.Instance.GetContextoAtual().GetCultura();

                    CRM.Regras.Application.DemaisInicializacoes(culture);

                    mobContext.setUserLocale(culture);

                    ArquiteturaRepository.Instance.NextIdSmart = CRM.DAO.Contexto.NextIDSmart;
                    CRM_Mobile.Domain.Contexto.AssignNewInstance();
                }

                try
                {
                    DroidUtils.DeveColetarPonto();
                }
                catch (Exception) { }

                // Nothing is written until at least one fix has arrived.
                if (CRM_GPS.coordenadas == null)
                {
                    return;
                }

                ultimoGuid = CRM_GPS.guidCoordenada;

                // Each line is "dateTime;lat;lon;alt" with '.' as the decimal separator. An
                // example is "…;-23.5;-46.6;760". The altitude field is left empty when the
                // altitude is null.
                string info = $"{CRM.DAO.Contexto.Instance.DataHoraAtual};{CRM_GPS.coordenadas.Latitude.ToString(getNumberFormat())};{CRM_GPS.coordenadas.Longitude.ToString(getNumberFormat())};{CRM_GPS.coordenadas?.Altitude?.ToString(getNumberFormat())}\n";
                DroidUtils.CriarRegistro("gps.txt", info, false);

                try
                {
                    DroidUtils.Loga("Enviando posição!");
                    // A failed send is only logged. The point stays in gps.txt and this method
                    // does not retry it.
                    if (!await EnviaPontoParaWebService())
                    {
                        DroidUtils.Loga("Falha no envio!");
                    }
                }
                catch (Exception) { }

                string valor;

                try
                {
                    valor = DataUtils.GetParameterValue("EXIBIR_NOTIFICACOES_COLETA_PONTO", null, true);
                }
                catch (Exception)
                {
                    valor = "0";
                }

                // A missing parameter is treated as "0", which means no notification.
                if (valor == null)
                {
                    valor = "0";
                }

                if (valor.Equals("1"))
                {
                    DroidUtils.EnviarNotificacao(DCNotificacao.EXCEPTION, "Coleta de Ponto", info, Android.App.Application.Context);
                }

                DroidUtils.Loga("Ponto Coletado: " + info);

            }
            catch (Exception e)
            {
                // This reads the parameter again without a guard, so an exception here escapes the
                // catch block.
                if ((DataUtils.GetParameterValue("EXIBIR_NOTIFICACOES_COLETA_PONTO", null, true) ?? "0").Equals("1"))
                {
                    DroidUtils.EnviarNotificacao(DCNotificacao.EXCEPTION, "Não foi possível coletar ponto", e.Message, Android.App.Application.Context);
                }
                DCUtils.EnviaInsights(e, "GravaPonto()");
            }
        }

        /// <summary>
        /// This builds the shared context the same way GravaPonto does, so that static members can
        /// read settings before any fix has arrived.
        /// </summary>
        public static void GetContext()
        {
            if (MobileContext.Instance == null)
            {
                MobileContext mobContext = new MobileContext(new CRMActivity().SetupBanco("CRMService -> IntervaloColeta"), "pt-BR");
                mobContext.setFileSystem(FileSystem.Current);
                mobContext.ResetContext();

                CRM.DAO.Contexto.LimparContextoAtual();

                CRM.Regras.Application.IniciaContextoComumSmart(ContextoUtil.Instance, Path.Combine(FileSystem.Current.LocalStorage.Path, "database.db"), null, null);

                var culture = ContextoUtil.Instance.GetContextoAtual().GetCultura();

                CRM.Regras.Application.DemaisInicializacoes(culture);

                mobContext.setUserLocale(culture);

                ArquiteturaRepository.Instance.NextIdSmart = CRM.DAO.Contexto.NextIDSmart;
                CRM_Mobile.Domain.Contexto.AssignNewInstance();
            }
        }

        public static double IntervaloColeta
        {
            get
            {
                GetContext();

                // The value is computed once and cached in the static field. A negative value
                // means it is not loaded yet, and assigning the setter skips the lookup.
                if (_intervaloColeta < 0)
                {
                    string intervalo = "60";
                    try
                    {
                        // Lookup order is the configuration value, then the branch parameter, then
                        // "60". Any exception also falls back to "60".
                        string intervaloConfiguracao = new ConfiguracoesBO(null, null).GetConfiguracao(DCConfiguracao.TEMPO_COLETA_PONTO_USUARIO)?.Valor;
                        if (string.IsNullOrEmpty(intervaloConfiguracao))
                        {
                            string parametroIntervalo = DataUtils.GetParameterValue("TEMPO_COLETA_PONTO_USUARIO", MobileContext.Instance.getIdFilial(), false);

                            if (string.IsNullOrEmpty(parametroIntervalo))
                            {
                                intervalo = "60";
                            }
                            else
                            {
                                intervalo = parametroIntervalo;
                            }
                        }
                        else
                        {
                            intervalo = intervaloConfiguracao;
                        }
                    }
                    catch
                    {
                        intervalo = "60";
                    }

                    // The setting is in minutes and is converted to milliseconds. For example,
                    // "60" gives 60 × 1000 × 60 = 3,600,000. A non-numeric value throws here,
                    // outside the try.
                    _intervaloColeta = (Convert.ToDouble(intervalo) * 1) * 1000 * 60;
                }

                return _intervaloColeta;
            }
            set
            {
                _intervaloColeta = value;
            }
        }

        System.Globalization.CultureInfo culture;
        /// <summary>
        /// This is pt-BR with '.' as the decimal separator and ',' as the group separator, so
        /// coordinates written to the file and sent to the service always use '.'. The date pattern
        /// follows the device culture.
        /// </summary>
        void setRegionalSettings()
        {
            culture = new System.Globalization.CultureInfo("pt-BR");
            culture.NumberFormat.CurrencyDecimalSeparator = ".";
            culture.NumberFormat.CurrencyGroupSeparator = ",";
            culture.NumberFormat.NumberDecimalSeparator = ".";
            culture.NumberFormat.NumberGroupSeparator = ",";
            culture.DateTimeFormat.ShortTimePattern = "HH:mm";
            culture.DateTimeFormat.ShortDatePattern = new System.Globalization.CultureInfo(System.Globalization.CultureInfo.CurrentCulture.Name).DateTimeFormat.ShortDatePattern;
        }

        public System.Globalization.CultureInfo getRegionalSettings()
        {
            return culture;
        }

        public System.Globalization.NumberFormatInfo getNumberFormat()
        {
            return culture.NumberFormat;
        }

        public System.Globalization.DateTimeFormatInfo getDateTimeFormat()
        {
            return culture.DateTimeFormat;
        }

        private void SincronizacaoEnviarDados()
        {
            try
            {
                string viewAberta = DroidUtils.GetActivityAberta();

                if (viewAberta.Equals(nameof(SincronizacaoActivity)))
                {
                    // When the sync screen is open, it is asked to finish. If it reports one of
                    // these outcomes, the automatic send is skipped for this pass.
                    string afterMessage = DroidUtils.FinishSincronizacaoActivity?.Invoke() ?? string.Empty;
                    bool continueExecuting = afterMessage == GetString(Resource.String.message_finishSincronization)
                                            || afterMessage == GetString(Resource.String.msg_pending_files)
                                            || afterMessage == GetString(Resource.String.msg_open_attendances);
                    if (continueExecuting)
                        return;
                }

                if (viewAberta.Equals(nameof(SincronizacaoEnviarBaseDadosActivity)))
                {
                    return;
                }

                Configuracao configSincronizacaoAutomatica = ConfiguracaoRepository.Instance.GetConfiguracao(DCConfiguracao.SINCRONIZACAO_TEMPO_INTERVALOVERIFICACAOREDE);
                if(configSincronizacaoAutomatica == null || configSincronizacaoAutomatica.valor.IsNullOrEmpty())
                {
                    return;
                }

                // The interval is in minutes and is compared with the time since the last sync
                // ended. A value of 0 turns automatic sending off.
                var timeInterval = Convert.ToDouble(configSincronizacaoAutomatica.valor);

                if (timeInterval == 0)
                {
                    return;
                }

                if (!UsuarioRepository.Instance.EnviarAtendimentoAutomatico())
                {
                    return;
                }

                DateTime? dataHoraFimUltimaSincronizacao = DCLogStateRepository.Instance.findDataHoraFimUltimaSincronizacao();
                // With no completed sync on record, automatic sending never starts.
                if(dataHoraFimUltimaSincronizacao == null)
                {
                    return;
                }

                if ((CRM.DAO.Contexto.Instance.DataHoraAtual - dataHoraFimUltimaSincronizacao.Value).TotalMinutes < timeInterval)
                {
                    return;
                }

                if (!DroidUtils.VerificaMenuPermissaoView(DCPermissao.PermissaoAtendimentoEnviarAutomatico))
                {
                    return;
                }

                // The sync screen opens only when there are pending order logs to send.
                if (!PedidoRepository.Instance.ExisteLogPedido())
                {
                    return;
                }

                if (DroidUtils.IsNetworkConnected(this))
                {
                    Intent it = new Intent(this, typeof(SincronizacaoActivity));
                    // NewTask is required to start an activity from a service context.
                    it.SetFlags(ActivityFlags.NewTask);
                    it.PutExtra(nameof(SincronizacaoActivity.EnviarDados), true);
                    it.PutExtra("EnviarAutomatico", "1");
                    StartActivity(it);
                }
            }
            catch { }
        }
    }

}
