/*
 * Wraps a CRM synchronization client. The constructor stores the server URL, credentials,
 * connection string and timeouts. Each public operation turns them into a ServiceConfig, builds a
 * short-lived dependency-injection provider and resolves SincronizadorManager,
 * SincronizadorEstatisticas or FileClientManager to do the work. Sincronizar, EnviarDados and
 * EnviarArquivos first call EfetuarLogin, which stores loginResponse; the private implementations
 * read its Success and AccessToken, so login must come before them. Before a sync, send or upload,
 * a server configuration value may override the request timeout, and after a sync or send the log
 * directory is uploaded and its files deleted.
 */
#region

using CRMSync.Client.Builders;
using CRMSync.Client.Configurations;
using CRMSync.Client.Enums;
using CRMSync.Client.Models;
using CRMSync.Client.Services;
using CRMSync.Client.WebApi;
using CRMSync.Common.Authentication;
using CRMSync.Common.Configuration;
using CRMSync.Common.Extensions;
using CRMSync.Common.Models;
using CRMSync.Common.User;
using CRMSync.Common.Utils;
using Microsoft.Extensions.DependencyInjection;
using Microsoft.Extensions.Logging;
using System;
using System.IO;
using System.Threading;
using System.Threading.Tasks;
using Drarator.Commom;

#endregion
namespace CRMSync.Client.Sincronizador
{
    /// <summary>
    /// Keeps per-instance state that later calls depend on: loginResponse and
    /// _requestTimeoutInSeconds are overwritten by each login or timeout lookup and reused by
    /// whatever runs next on the same instance.
    /// </summary>
    public class Sincronizador
    {
        /// <summary>
        /// URL da API de validação.
        /// </summary>
        private string url = "https://localhost:5157/graphql";

        /// <summary>
        /// CancelationToken para cancelar a importação.
        /// </summary>
        private static CancellationTokenSource cancellationTokenSource;

        /// <summary>
        /// Usuário para logar.
        /// </summary>
        private string userName;

        /// <summary>
        /// Senha para logar.
        /// </summary>
        private string password;

        /// <summary>
        /// String de conexão.
        /// </summary>
        private string connectionString;

        /// <summary>
        /// Diretório do executável.
        /// </summary>
        private string rootPath;

        /// <summary>
        /// Tempo de timeout das requisições.
        /// </summary>
        private int? requestTimeoutInSeconds;

        /// <summary>
        /// Tempo de timeout do cache de filtros.
        /// </summary>
        private int? filterTimeoutInMinutes;

        /// <summary>
        /// Habilita ou desabilita a gravação de mensagens logs.
        /// </summary>
        private bool? logMessages;

        /// <summary>
        /// Identificador do pool.
        /// </summary>
        private string threadId;

        /// <summary>
        /// TIMEOUT_SINCRONIZAR_SINCRONIZACAO.
        /// </summary>
        private int? _requestTimeoutInSeconds;

        /// <summary>
        /// Copied from the last login response. It is reset to false at the start of every
        /// EfetuarLogin, so it stays false if that login throws.
        /// </summary>
        public bool MudarSenhaLogin = false;
        /// <summary>
        /// Set by EfetuarLogin and read by SincronizarImpl, EnviarDadosImpl and Enviar. It is null
        /// until EfetuarLogin has run, so those methods require a prior login.
        /// </summary>
        public LoginResponse loginResponse;
        public UserResponse userResponse;
        public ConfigurationResponse configurationResponse;

        /// <summary>
        /// Builds the client state from two optional configs; neither the login config nor the app
        /// config has to be supplied.
        /// </summary>
        public Sincronizador(LoginConfig loginConfig, ApplicationConfig appConfig)
        {
            // When no login config is given, one is built from the app's root path (null if
            // appConfig is also null). Its Url, User and Password become the server URL and
            // credentials.
            loginConfig ??= new LoginConfigBuilder(appConfig?.RootPath).Build();

            var syncServer = loginConfig.Url;
            var apiKey = loginConfig.User;
            var password = loginConfig.Password;
            var connectionString = appConfig?.ConnectionString;
            var rootPath = appConfig?.RootPath;
            // The timeouts take defaults when appConfig or the value is missing. For example, a
            // null appConfig gives 30 seconds for requests and 20 minutes for the filter cache,
            // while connection string, root path, log flag and thread id stay null.
            var requestTimeoutInSeconds = appConfig?.RequestTimeoutInSeconds ?? 30;
            var filterTimeoutInMinutes = appConfig?.FilterTimeoutInMinutes ?? 20;
            var logMessages = appConfig?.LogMessages;
            var threadId = appConfig?.ThreadId;

            // The login config's User value is stored as userName and is the name EfetuarLogin
            // later sends.
            Init(syncServer, apiKey, password, connectionString, rootPath, requestTimeoutInSeconds, filterTimeoutInMinutes, logMessages, threadId);
        }

        /// <summary>
        /// Valida se a Url da api de importação é valida.
        /// </summary>
        /// <returns>Objeto ServiceHealthChecks.</returns>
        public async Task<bool> IsValidApi()
        {
            // Checks the URL taken from the login config, because Init, which the constructor
            // always calls, replaces the field's initial value.
            return await HttpClientFactory.IsValidSyncApi(this.url);
        }

        /// <summary>
        /// Runs login followed by SincronizarImpl inside a task started with Task.Factory.StartNew,
        /// so the caller gets control back at once. Login comes first because SincronizarImpl reads
        /// the loginResponse it sets.
        /// </summary>
        public Task Sincronizar(HostInfo hostInfo, Action<CallbackInfo> callbackProgress = null, Action onPreSynchronization = null, Action onPostSynchronization = null, Action<Exception> onException = null)
        {
            // The token source is static, so a new one replaces it on each call across all
            // instances, and Cancelar reaches only the most recently started Sincronizar or
            // EnviarDados run.
            cancellationTokenSource = new CancellationTokenSource();
            var token = cancellationTokenSource.Token;

            // The token given to StartNew keeps the task from starting if it is cancelled before
            // being scheduled. Once the task is running, cancellation reaches the work only
            // through the token argument of SincronizarImpl.
            return Task.Factory.StartNew(() =>
            {
                // Login Cliente.
                EfetuarLogin(hostInfo).WaitExecution();

                // Importa no cliente os dados do Banco de Dados do servidor que foi alterado.
                SincronizarImpl(hostInfo, callbackProgress, onPreSynchronization, onPostSynchronization, onException, token).WaitExecution();
            }, token);
        }

        /// <summary>
        /// Still callable but always throws InvalidOperationException. The Obsolete attribute with
        /// false only raises a compiler warning at call sites.
        /// </summary>
        [Obsolete("Método apenas para fins de compatibilidade e não faz mais nehum processamento!", false)]
        public Task Verificar(HostInfo hostInfo, Action<CallbackInfo> callbackProgress = null, Action<Exception> onException = null)
        {
            throw new InvalidOperationException("Operação Verificar não é mais suportada.");
        }

        /// <summary>
        /// Same login-then-run structure as Sincronizar, but the second step sends the client's
        /// changed data through EnviarDadosImpl instead of importing server changes.
        /// </summary>
        public Task EnviarDados(HostInfo hostInfo, Action<CallbackInfo> callbackProgress = null, Action onPreSynchronization = null, Action onPostSynchronization = null, Action<Exception> onException = null)
        {
            cancellationTokenSource = new CancellationTokenSource();
            var token = cancellationTokenSource.Token;

            return Task.Factory.StartNew(() =>
            {
                // Login Cliente.
                EfetuarLogin(hostInfo).WaitExecution();

                // Envia os dados que foram alterados no cliente.
                EnviarDadosImpl(hostInfo, callbackProgress, onPreSynchronization, onPostSynchronization, onException,  token).WaitExecution();
            }, token);
        }

        /// <summary>
        /// Does nothing if no run has created a source yet or if cancellation was already
        /// requested. Otherwise it signals the token handed to the current run.
        /// </summary>
        public void Cancelar()
        {
            if (cancellationTokenSource != null && !cancellationTokenSource.IsCancellationRequested)
            {
                cancellationTokenSource.Cancel();
            }
        }

        /// <summary>
        /// Creates a new GetConfiguration service on each call against the stored URL, using the
        /// instance request timeout or 30 seconds when none was set. The sync and send paths read
        /// the Success and Valor of the response.
        /// </summary>
        public async Task<ConfigurationResponse> GetConfiguration(string chave, HostInfo hostInfo)
        {
            var graphQlEndpoint = this.url;

            var requestTimeout = TimeSpan.FromSeconds(requestTimeoutInSeconds ?? 30);
            var configurationService = new GetConfiguration(graphQlEndpoint, requestTimeout, hostInfo);
            return await configurationService.ExecutaConfiguration(chave);
        }

        /// <summary>
        /// Sends a UserRequest that sets only the change-password flag for the given user, with
        /// Dbid fixed at 0. A response without Success raises an exception, so the method returns
        /// true or throws and never returns false.
        /// </summary>
        public async Task<bool> MudarSenhaLoginServer(HostInfo hostInfo, long idusuario)
        {
            var graphQlEndpoint = this.url;

            var requestTimeout = TimeSpan.FromSeconds(requestTimeoutInSeconds ?? 30);
            var configurationService = new UserChange(graphQlEndpoint, requestTimeout, hostInfo);
            var request = new UserRequest() { IdUser = idusuario, Dbid = 0, MudarSenhaLogin = true, MudarEnviarBase = false };
            var response = await configurationService.ExecutaUserChange(request);
            if (!response.Success)
                throw new Exception($"Não foi possível efetuar o update do login ou senha para o usuário: {loginResponse.Message}.");

            return true;
        }

        /// <summary>
        /// Mirror of MudarSenhaLoginServer that sets only the MudarEnviarBase flag; it also returns
        /// true or throws.
        /// </summary>
        public async Task<bool> MudarConfiguracaoEnviarBaseSync(HostInfo hostInfo, long idusuario)
        {
            var graphQlEndpoint = this.url;

            var requestTimeout = TimeSpan.FromSeconds(requestTimeoutInSeconds ?? 30);
            var configurationService = new UserChange(graphQlEndpoint, requestTimeout, hostInfo);
            var request = new UserRequest() { IdUser = idusuario, Dbid = 0, MudarSenhaLogin = false, MudarEnviarBase = true };
            var response = await configurationService.ExecutaUserChange(request);
            if (!response.Success)
                throw new Exception($"Não foi possível efetuar o update na configuração do envio da base para o usuário: {loginResponse.Message}.");

            return true;
        }

        /// <summary>
        /// Logs in with the stored credentials and keeps the response in loginResponse for the
        /// later steps. On failure it throws with the server message, and the failed response stays
        /// stored.
        /// </summary>
        public async Task EfetuarLogin(HostInfo hostInfo)
        {
            MudarSenhaLogin = false;
            var graphQlEndpoint = this.url;

            var requestTimeout = TimeSpan.FromSeconds(requestTimeoutInSeconds ?? 30);
            var loginClient = new LoginClient(graphQlEndpoint, requestTimeout);
            loginResponse = await loginClient.ExecutaLogin(userName, password, hostInfo);
            if (!loginResponse.Success)
                throw new Exception($"Não foi possível efetuar o login para sincronização: {loginResponse.Message}.");

            MudarSenhaLogin = loginResponse.MudarSenhaLogin;
        }

        /// <summary>
        /// Reads the user's configuration for one database and returns its EnviarBaseDados value as
        /// an int. It throws when the lookup reports no success.
        /// </summary>
        public async Task<int> VerificarEnvioBaseDados(HostInfo hostInfo, long dbid, long idusuario)
        {
            var graphQlEndpoint = this.url;

            var requestTimeout = TimeSpan.FromSeconds(requestTimeoutInSeconds ?? 30);
            var configurationLogin = new GetConfigurationUser(graphQlEndpoint, requestTimeout, hostInfo);
            var result = await configurationLogin.ExecutaConfigurationUser(idusuario, dbid);
            if (!result.Success)
                throw new Exception($"Não foi possível efetuar o login: {loginResponse.Message}.");

            return result.EnviarBaseDados;
        }

        /// <summary>
        /// Same lookup as VerificarEnvioBaseDados, but returns the ValidarBaseDados flag instead.
        /// </summary>
        public async Task<bool> VerificarValidacaoBaseDados(HostInfo hostInfo, long dbid, long idusuario)
        {
            var graphQlEndpoint = this.url;

            var requestTimeout = TimeSpan.FromSeconds(requestTimeoutInSeconds ?? 30);
            var configurationLogin = new GetConfigurationUser(graphQlEndpoint, requestTimeout, hostInfo);
            var result = await configurationLogin.ExecutaConfigurationUser(idusuario, dbid);
            if (!result.Success)
                throw new Exception($"Não foi possível efetuar o login: {loginResponse.Message}.");

            return result.ValidarBaseDados;
        }

        /// <summary>
        /// Runs SincronizadorManager.Migrate synchronously without a login, passing both step
        /// callbacks through unchanged.
        /// </summary>
        public void Migrate(HostInfo hostInfo, Action<string, int> PassoExterno = null, Action<string> PassoInterno = null)
        {
            // Migrate, Ping and IsMigrationPending never call EfetuarLogin, so they pass this
            // fixed literal as the service token instead of loginResponse.AccessToken.
            var token = "ignorado";

            var config = new ServiceConfigBuilder(this.rootPath)
                .WithServiceUrl(this.url)
                .WithConnectionString(this.connectionString)
                .WithRequestTimeoutInSeconds(this.requestTimeoutInSeconds)
                .WithFilterTimeoutInMinutes(this.filterTimeoutInMinutes)
                .WithLogMessages(this.logMessages)
                .WithServiceToken(token)
                .WithThreadId(this.threadId)
                .Build();

            // The logger provider, provider factory and service provider are disposed in reverse
            // order when the block exits, so each call gets fresh services.
            using (var loggerProvider = new LoggerProviderFactory())
            using (var factory = new ClientServiceProviderFactory(loggerProvider))
            using (var serviceProvider = factory.CreateProvider(config, hostInfo))
            {
                var sincronizadorManager = serviceProvider.GetService<SincronizadorManager>();
                sincronizadorManager.Migrate(PassoExterno, PassoInterno);
            }
        }

        /// <summary>
        /// Unlike Sincronizar, this runs on the caller's async flow and takes no cancellation
        /// token. Login is awaited first because Enviar requires a successful loginResponse.
        /// </summary>
        public async Task EnviarArquivos(string[] fileNames, HostInfo hostInfo, Action<CallbackInfo> callbackProgress = null)
        {
            // Login Cliente.
            await this.EfetuarLogin(hostInfo);

            await this.Enviar(fileNames, hostInfo, callbackProgress);
        }

        /// <summary>
        /// Builds the same login-free configuration as Migrate and hands both the config and the
        /// host info to SincronizadorEstatisticas.Ping.
        /// </summary>
        public void Ping(HostInfo hostInfo, Action<CallbackInfo> callbackProgress = null, Action<Exception> onException = null)
        {
            var token = "ignorado";

            var config = new ServiceConfigBuilder(this.rootPath)
                .WithServiceUrl(this.url)
                .WithConnectionString(this.connectionString)
                .WithRequestTimeoutInSeconds(this.requestTimeoutInSeconds)
                .WithFilterTimeoutInMinutes(this.filterTimeoutInMinutes)
                .WithLogMessages(this.logMessages)
                .WithServiceToken(token)
                .WithThreadId(this.threadId)
                .Build();

            using (var loggerProvider = new LoggerProviderFactory())
            using (var factory = new ClientServiceProviderFactory(loggerProvider))
            using (var serviceProvider = factory.CreateProvider(config, hostInfo))
            {
                var sincronizadorPing = serviceProvider.GetService<SincronizadorEstatisticas>();
                sincronizadorPing.Ping(config, hostInfo);
            }
        }

        /// <summary>
        /// Gets its answer from SincronizadorManager.IsMigrationPending, using a provider created
        /// only for this query and disposed before the result is returned.
        /// </summary>
        public bool IsMigrationPending(HostInfo hostInfo)
        {
            var token = "ignorado";

            var config = new ServiceConfigBuilder(this.rootPath)
                .WithServiceUrl(this.url)
                .WithConnectionString(this.connectionString)
                .WithRequestTimeoutInSeconds(this.requestTimeoutInSeconds)
                .WithFilterTimeoutInMinutes(this.filterTimeoutInMinutes)
                .WithLogMessages(this.logMessages)
                .WithServiceToken(token)
                .WithThreadId(this.threadId)
                .Build();

            using (var loggerProvider = new LoggerProviderFactory())
            using (var factory = new ClientServiceProviderFactory(loggerProvider))
            using (var serviceProvider = factory.CreateProvider(config, hostInfo))
            {
                var sincronizadorManager = serviceProvider.GetService<SincronizadorManager>();
                return sincronizadorManager.IsMigrationPending();
            }
        }

        /// <summary>
        /// Copies the resolved values into the fields. The nullable timeouts and log flag stay null
        /// when passed null, and the config builders receive them as they are.
        /// </summary>
        private void Init(string url, string userName, string password, string connectionString, string rootPath,
            int? requestTimeoutInSeconds = null, int? filterTimeoutInMinutes = null, bool? logMessages = null, string threadId = null)
        {
            this.url = url;
            this.userName = userName;
            this.password = password;
            this.connectionString = connectionString;
            this.rootPath = rootPath;
            this.requestTimeoutInSeconds = requestTimeoutInSeconds;
            this.filterTimeoutInMinutes = filterTimeoutInMinutes;
            this.logMessages = logMessages;
            this.threadId = threadId;
        }

        /// <summary>
        /// Precondition: EfetuarLogin has succeeded. Otherwise the else branch throws before any
        /// service is created.
        /// </summary>
        private async Task SincronizarImpl(HostInfo hostInfo, Action<CallbackInfo> callbackProgress, Action onPreSynchronization = null, Action onPostSynchronization = null, Action<Exception> onException = null, CancellationToken token = default)
        {
            if (loginResponse.Success)
            {
                // When the server has a TIMEOUT_SINCRONIZAR_SINCRONIZACAO value, it overrides the
                // request timeout for this run and for later runs of this instance. For example,
                // Valor "120" gives 120 seconds, and int.Parse throws FormatException for a
                // non-numeric value.
                var configTimeout = await GetConfiguration("TIMEOUT_SINCRONIZAR_SINCRONIZACAO", hostInfo);
                if (configTimeout.Success)
                    _requestTimeoutInSeconds = int.Parse(configTimeout.Valor);

                var graphQlEndpoint = url;
                var accessToken = loginResponse.AccessToken;
                // With no server value stored, the configured timeout (30 seconds by default) is
                // used, and the access token from the login is passed as the service token.
                var config = new ServiceConfigBuilder(rootPath)
                    .WithServiceUrl(graphQlEndpoint)
                    .WithServiceToken(accessToken)
                    .WithConnectionString(connectionString)
                    .WithRequestTimeoutInSeconds(_requestTimeoutInSeconds ?? requestTimeoutInSeconds)
                    .WithFilterTimeoutInMinutes(filterTimeoutInMinutes)
                    .WithLogMessages(logMessages)
                    .WithThreadId(threadId)
                    .Build();

                using (var loggerProviderFactory = new LoggerProviderFactory())
                using (var clientServiceProviderFactory = new ClientServiceProviderFactory(loggerProviderFactory))
                using (var serviceProvider = clientServiceProviderFactory.CreateProvider(config, hostInfo))
                {
                    var service = serviceProvider.GetService<SincronizadorManager>();

                    var logger = serviceProvider.GetService<ILogger<Sincronizador>>();

                    // The try/finally makes the log upload happen whether the sync completes or
                    // throws.
                    try
                    {
                        DiagnosticUtils.LogMemory(logger);

                        // Each host callback is wrapped so that it is logged, and the post and
                        // exception hooks cannot throw into the sync. The cancellation token from
                        // Sincronizar is passed through.
                        await service.Sincronizar(
                            mensagem => ExecuteCallbackProgress(callbackProgress, mensagem, logger), 
                            () => ExecutePreSynchronization(onPreSynchronization, logger), 
                            () => ExecutePostSynchronization(onPostSynchronization, logger), 
                            (ex) => ExecuteOnException(onException, ex, logger),
                            token);
                    }
                    finally
                    {
                        // The logger is flushed and closed first so the log files are complete
                        // before EnviarLog reads and deletes them.
                        loggerProviderFactory.CloseAndFlush();
                        var syncId = service.sincronizadorControles.sessionInfoHolder.SyncId;
                        // As with any throw inside a finally block, an exception from EnviarLog
                        // here replaces any exception already thrown by service.Sincronizar.
                        await EnviarLog(serviceProvider, config, callbackProgress);
                    }
                }
            }
            else
            {
                throw new Exception($"É necessário que seja feito login para continuação do processo: {loginResponse.Message}.");
            }
        }

        /// <summary>
        /// Same steps as SincronizarImpl, including the server timeout override and the log upload
        /// in finally, but it calls SincronizadorManager.EnviarDados to send the client's changes.
        /// </summary>
        private async Task EnviarDadosImpl(HostInfo hostInfo, Action<CallbackInfo> callbackProgress, Action onPreSynchronization = null, Action onPostSynchronization = null, Action<Exception> onException = null, CancellationToken token = default)
        {
            if (loginResponse.Success)
            {
                var configTimeout = await GetConfiguration("TIMEOUT_SINCRONIZAR_SINCRONIZACAO", hostInfo);
                if (configTimeout.Success)
                    _requestTimeoutInSeconds = int.Parse(configTimeout.Valor);

                var graphQlEndpoint = url;
                var accessToken = loginResponse.AccessToken;
                var config = new ServiceConfigBuilder(rootPath)
                    .WithServiceUrl(graphQlEndpoint)
                    .WithServiceToken(accessToken)
                    .WithConnectionString(connectionString)
                    .WithRequestTimeoutInSeconds(_requestTimeoutInSeconds ?? requestTimeoutInSeconds)
                    .WithFilterTimeoutInMinutes(filterTimeoutInMinutes)
                    .WithLogMessages(logMessages)
                    .WithThreadId(threadId)
                    .Build();

                using (var loggerProviderFactory = new LoggerProviderFactory())
                using (var clientServiceProviderFactory = new ClientServiceProviderFactory(loggerProviderFactory))
                using (var serviceProvider = clientServiceProviderFactory.CreateProvider(config, hostInfo))
                {
                    var service = serviceProvider.GetService<SincronizadorManager>();

                    var logger = serviceProvider.GetService<ILogger<Sincronizador>>();

                    try
                    {
                        DiagnosticUtils.LogMemory(logger);

                        await service.EnviarDados(
                            mensagem => ExecuteCallbackProgress(callbackProgress, mensagem, logger), 
                            ()=> ExecutePreSynchronization(onPreSynchronization, logger), 
                            () => ExecutePostSynchronization(onPostSynchronization, logger), 
                            (ex) => ExecuteOnException(onException, ex, logger), 
                            token);
                    }
                    finally
                    {
                        // The logger is flushed before the upload for the same reason as in
                        // SincronizarImpl: the log files must be complete before they are read.
                        loggerProviderFactory.CloseAndFlush();
                        await EnviarLog(serviceProvider, config, callbackProgress);
                    }
                }
            }
            else
            {
                throw new Exception($"É necessário que seja feito login para continuação do processo: {loginResponse.Message}.");
            }
        }

        /// <summary>
        /// Runs the host's exception hook between two log entries. Any exception from the hook is
        /// logged and swallowed, so it never replaces the original error.
        /// </summary>
        private void ExecuteOnException(Action<Exception> onException, Exception ex, ILogger<Sincronizador> logger)
        {
            if (onException is not null)
            {
                try
                {
                    logger.LogInformation("Executando pós processamento de exceção...");
                    onException.Invoke(ex);
                    logger.LogInformation("Pós-processamento de exceção concluído.");
                }
                catch (Exception ex2)
                {
                    logger.LogError(ex2, "Erro ao executar pós processamento de exceção.");
                }
            }
        }

        /// <summary>
        /// There is no try/catch here, so an exception from onPreSynchronization propagates to the
        /// code that invoked this wrapper inside SincronizadorManager.
        /// </summary>
        private void ExecutePreSynchronization(Action onPreSynchronization, ILogger<Sincronizador> logger)
        {
            if (onPreSynchronization is not null)
            {
                logger.LogInformation("Executando pré-processamento...");
                onPreSynchronization.Invoke();
                logger.LogInformation("Pré-processamento concluído.");
            }
        }

        /// <summary>
        /// Like ExecuteOnException, logs and swallows a failure of the hook, so a failing
        /// post-processing step does not turn the end of the run into an error.
        /// </summary>
        private void ExecutePostSynchronization(Action onPostSynchronization, ILogger<Sincronizador> logger)
        {
            if (onPostSynchronization is not null)
            {
                try
                {
                    logger.LogInformation("Executando pós-processamento de finalização...");
                    onPostSynchronization.Invoke();
                    logger.LogInformation("Pós-processamento de finalização concluído.");
                }
                catch (Exception ex2)
                {
                    logger.LogError(ex2, "Erro ao executar pós-processamento de finalização");
                }
            }
        }

        /// <summary>
        /// Forwards every message to the host callback when one is present, but logs only messages
        /// without a Progressao value. Progress updates reach the callback without being written to
        /// the log.
        /// </summary>
        private void ExecuteCallbackProgress(Action<CallbackInfo> callbackProgress, CallbackInfo mensagem, ILogger<Sincronizador> logger)
        {
            if (callbackProgress is not null)
            {
                callbackProgress.Invoke(mensagem);
            }
            
            if (!mensagem.Progressao.HasValue)
            {
                logger.LogInformation(mensagem.Mensagem);
            }
        }

        /// <summary>
        /// Uploads every file in the run's log directory and then deletes those files. On any
        /// failure it reports through the callback and rethrows.
        /// </summary>
        private async Task EnviarLog(ServiceProvider serviceProvider, ServiceConfig config, Action<CallbackInfo> callbackProgress)
        {
            try
            {
                // With RootPath "/opt/crm" and ThreadId "7" the directory is "/opt/crm/logs/7";
                // with no thread id it is "/opt/crm/logs".
                var rootPathLog = string.IsNullOrEmpty(config.ThreadId) ? config.RootPath + "/logs" : config.RootPath + "/logs/" + config.ThreadId;
                if (DiagnosticUtils.IsDebug())
                {
                    callbackProgress?.Invoke(new CallbackInfo($"{TZ.TXT_ENVIANDOARQUIVODELOGDODIRETORIO()} {rootPathLog}..."));
                }

                var fileClientManager = serviceProvider.GetService<FileClientManager>();

                // Files are listed only once, so files written after this line are neither sent
                // nor deleted. A missing directory makes GetFiles throw, which the catch below
                // reports.
                string[] fileNames = Directory.GetFiles(rootPathLog);
                await fileClientManager.EnviarVariosArquivos(fileNames, callbackProgress);

                if (DiagnosticUtils.IsDebug())
                {
                    callbackProgress?.Invoke(new CallbackInfo($"{TZ.TXT_PRONTO()}"));
                }

                // Deletar logs antigos após o envio.
                DeleteOldLogs(fileNames);
            }
            catch (Exception e)
            {
                callbackProgress?.Invoke(new CallbackInfo($"{TZ.TXT_ERROAOREALIZARUPLOAD()} {e.GetBaseException().Message}", exception: e));
                throw;
            }
        }

        /// <summary>
        /// Deletes exactly the uploaded paths. File.Delete does not throw for a file that is
        /// already gone, but any other failure stops the remaining deletions and reaches
        /// EnviarLog's catch.
        /// </summary>
        private static void DeleteOldLogs(string[] fileNames)
        {
            foreach (var fileName in fileNames)
            {
                File.Delete(fileName);
            }
        }

        /// <summary>
        /// Requires a successful login and reads the TIMEOUT_ENVIARBASE_SINCRONIZACAO key instead
        /// of the sync timeout key. The result goes into the same _requestTimeoutInSeconds field,
        /// so it also applies to later syncs from this instance when their own lookup fails.
        /// </summary>
        private async Task Enviar(string[] fileNames, HostInfo hostInfo, Action<CallbackInfo> callbackProgress = null)
        {
            if (!loginResponse.Success)
                throw new Exception($"{TZ.TXT_ENECESSARIOQUESEJAFEITOLOGINPARACONTINUACAODOPROCES()} {loginResponse.Message}.");

            var graphQlEndpoint = url;
            var token = loginResponse.AccessToken;

            var configTimeout = await GetConfiguration("TIMEOUT_ENVIARBASE_SINCRONIZACAO", hostInfo);
            if (configTimeout.Success)
                _requestTimeoutInSeconds = int.Parse(configTimeout.Valor);

            // Falls back to 30 seconds, not to the constructor's requestTimeoutInSeconds, when no
            // server timeout is stored. No log option is set, and the provider factory below gets
            // no logger provider.
            var config = new ServiceConfigBuilder(rootPath)
                .WithConnectionString(connectionString)
                .WithServiceUrl(graphQlEndpoint)
                .WithRequestTimeoutInSeconds(_requestTimeoutInSeconds ?? 30)
                .WithFilterTimeoutInMinutes(filterTimeoutInMinutes)
                .WithServiceToken(token)
                .WithThreadId(threadId)
                .Build();

            using (var clientServiceProviderFactory = new ClientServiceProviderFactory())
            using (var serviceProvider = clientServiceProviderFactory.CreateProvider(config, hostInfo))
            {
                try
                {
                    var fileClientManager = serviceProvider.GetService<FileClientManager>();

                    // A single path goes through EnviarUmArquivo, which also receives hostInfo.
                    // Any other count, including an empty array, goes through
                    // EnviarVariosArquivos.
                    if (fileNames.Length == 1)
                    {
                        await fileClientManager.EnviarUmArquivo(
                            fileNames[0],
                            mensagem => callbackProgress?.Invoke(mensagem), hostInfo);
                    }
                    else
                    {
                        await fileClientManager.EnviarVariosArquivos(fileNames, mensagem => callbackProgress?.Invoke(mensagem));
                    }
                }
                catch (OutOfMemoryException ex)
                {
                    // Out-of-memory gets its own message before the rethrow. This catch must come
                    // before the general Exception catch, which would otherwise take it.
                    callbackProgress?.Invoke(new CallbackInfo($"{TZ.TXT_NAOHAMEMORIASUFICIENTEPARATRANSMITIROBANCODEDADOS()}", exception: ex));
                    throw;
                }
                catch (ApplicationException ex)
                {
                    // An ApplicationException's own message is shown as it is, without the generic
                    // upload-error prefix, and then rethrown.
                    callbackProgress?.Invoke(new CallbackInfo($"{ex.Message}", exception: ex));
                    throw;
                }
                catch (Exception ex)
                {
                    // Any other failure is reported with its innermost message and rethrown, so
                    // the caller still sees the exception.
                    callbackProgress?.Invoke(new CallbackInfo($"{TZ.TXT_ERROAOREALIZAROENVIODEARQUIVOS()} {ex.GetBaseException().Message}.", exception: ex));
                    throw;
                }
            }
        }
    }
}
