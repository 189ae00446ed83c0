/*
 * Uploads local files, such as the .db database, to the server's api/streamingdb endpoint, either
 * zipped in memory or as the raw file in a multipart form part. It also uploads and downloads
 * single binary field values through api/streaming, and downloads a sample database. Each upload
 * reads the current database id from a repository resolved out of the service provider and uses it
 * to name the uploaded part. Whole-file uploads then hand the multipart content to
 * EnviaRequisicaoDeUpload, which turns the server's reply into feedback or an exception. Messages
 * go to the optional callback through SincronizadorManager.MostrarFeedback and to the logger, and
 * all requests share the one injected HttpClient, whose relative paths depend on its base address.
 */
using System;
using System.IO;
using System.IO.Compression;
using System.Linq;
using System.Net.Http;
using System.Threading.Tasks;
using CRMSync.Common.Extensions;
using CRMSync.Common.Repository;
using CRM.Entidades.entidades;
using Microsoft.Extensions.DependencyInjection;
using Microsoft.Extensions.Logging;
using CRMSync.Common.Models;
using Drarator.Commom;
using CRMSync.Client.Models;
using CRMSync.Common.Utils;
using Newtonsoft.Json;

namespace CRMSync.Client.Services
{
    /// <summary>
    /// Every field is readonly and set once in the constructor, so calls share only the HttpClient
    /// and whatever the repository returns.
    /// </summary>
    public class FileClientManager
    {
        /// <summary>
        /// Resolves the database-id repository on every call rather than once, so each upload reads
        /// the id as it is stored at that moment.
        /// </summary>
        private readonly IServiceProvider serviceProvider;
        private readonly HttpClient httpClient;
        private readonly ILogger<FileClientManager> logger;

        public FileClientManager(HttpClient httpClient, IServiceProvider serviceProvider, ILogger<FileClientManager> logger)
        {
            this.serviceProvider = serviceProvider;
            this.logger = logger;
            this.httpClient = httpClient;
            // Timeout applies to every request made through this HttpClient instance. HttpClient
            // rejects a Timeout change once it has started sending requests, so this must run
            // before the first call.
            this.httpClient.Timeout = TimeSpan.FromMinutes(40);
        }

        /// <summary>
        /// When hostInfo is null, memory is not checked and compression is always attempted. If an
        /// OutOfMemoryException occurs while zipping or sending the zip, the raw file is uploaded
        /// instead.
        /// </summary>
        public async Task EnviarUmArquivo(string filePath, Action<CallbackInfo> callbackProgress = null, HostInfo hostInfo = null)
        {
            var fileName = Path.GetFileName(filePath);
            // Progress messages appear only for .db files or in debug builds. The dbId warning and
            // the server response text are shown regardless.
            var mostraFeedbackBanco = filePath.EndsWith(".db") || DiagnosticUtils.IsDebug();
            // A missing row and a stored id of 0 both give 0. The upload still goes ahead, and the
            // part is then named 0.zip or 0.db.
            var dbId = serviceProvider.GetRequiredService<ISimpleRepository<DCDbId>>().GetFirst()?.DbId ?? 0;
            if (dbId == 0)
            {
                SincronizadorManager.MostrarFeedback(callbackProgress, TZ.TXT_ENVIODELOGCOMDBIDNAOIDENTIFICADOENVIANDOCOMDBID0());
            }

            logger.LogInformation($"Iniciando upload de arquivo para {dbId}.");
            using (FileStream fileStream = File.OpenRead(filePath))
            {
                var tamanhoDoArquivo = fileStream.Length;
                // Integer division truncates, e.g. 5,242,880 bytes gives 5 and 1,572,864 bytes
                // gives 1. The MB values in logs and messages are therefore whole numbers, and
                // files under 1 MB show 0.
                var tamanhoDoArquivoEmMB = tamanhoDoArquivo / 1024 / 1024;

                //LOG
                bool temMemoriaSuficiente = true;
                var totalRamMBDisponivel = hostInfo?.Device.AvailMem;
                if (totalRamMBDisponivel != null)
                {
                    // The estimate is twice the file size, e.g. a 300,000,000-byte file needs more
                    // than 600,000,000 bytes of AvailMem. Because the comparison is strict, equal
                    // values count as not enough.
                    long totalRamMBNecessario = tamanhoDoArquivo * 2;
                    logger.LogInformation($"É necessário {totalRamMBNecessario} bytes de memória RAM disponível para compactar o arquivo antes do envio.");
                    logger.LogInformation($"Tem disponível {totalRamMBDisponivel} bytes de memória RAM.");
                    temMemoriaSuficiente = totalRamMBDisponivel > totalRamMBNecessario;
                    logger.LogInformation((temMemoriaSuficiente ? "É" : "ÑÃO É") + " possível compactar o arquivo antes do envio...");
                }
                //LOG
                try
                {
                    if (temMemoriaSuficiente)
                    {
                        using (MemoryStream zipStream = new MemoryStream())
                        {
                            logger.LogInformation("Preparando empacotamento para envio...");
                            logger.LogInformation($"Adicionado arquivo {fileName} ({tamanhoDoArquivoEmMB}MB)...");
                            // leaveOpen true keeps zipStream usable after the archive is disposed.
                            // Disposing the archive writes the zip's central directory, so
                            // zipStream's Length and contents are complete only after this block
                            // ends.
                            using (var archive = new ZipArchive(zipStream, ZipArchiveMode.Create, true))
                            {
                                using (var entryStream = archive.CreateEntry(fileName, CompressionLevel.Optimal).Open())
                                {
                                    await fileStream.CopyToAsync(entryStream);
                                }
                            }
                            if (mostraFeedbackBanco)
                            {
                                var totalMBZip = zipStream.Length / 1024 / 1024;
                                SincronizadorManager.MostrarFeedback(callbackProgress, string.Format(TZ.TXT_ENVIANDOARQUIVOCOMPACTADODE0MB(), $"{totalMBZip:0.###}"));
                            }

                            // Rewinds the finished zip so StreamContent reads it from the start.
                            // Without this, the position would sit at the end and an empty body
                            // would be sent.
                            zipStream.Seek(0, SeekOrigin.Begin);

                            logger.LogInformation($"Concluindo preparação de arquivos...");

                            using (var multiContent = new MultipartFormDataContent())
                            {
                                // Disposing multiContent at the end of this block also disposes
                                // the StreamContent and the zipStream it wraps.
                                multiContent.Add(new StreamContent(zipStream), "file", $"{dbId}.zip");
                                await EnviaRequisicaoDeUpload(callbackProgress, multiContent).ConfigureAwait(false);
                            }
                        }
                    }
                    else
                    {
                        logger.LogInformation($"Não há memória disponível para compactar o arquivo antes do envio. Enviando o arquivo com {tamanhoDoArquivoEmMB:0.###}MB sem compactação...");
                        if (mostraFeedbackBanco)
                        {
                            SincronizadorManager.MostrarFeedback(callbackProgress, string.Format(TZ.TXT_NAOHAMEMORIADISPONIVELPARACOMPACTAROARQUIVOANTESDO(), $"{tamanhoDoArquivoEmMB:0.###}"));
                        }

                        // Nothing has read fileStream on this path, so the seek only guarantees
                        // the upload starts at byte 0.
                        fileStream.Seek(0, SeekOrigin.Begin);
                        using (var multiContent = new MultipartFormDataContent())
                        {
                            // The raw part is always named with a .db extension, whatever the
                            // original file's extension.
                            multiContent.Add(new StreamContent(fileStream), "file", $"{dbId}.db");
                            await EnviaRequisicaoDeUpload(callbackProgress, multiContent).ConfigureAwait(false);
                        }
                    }
                }
                catch (OutOfMemoryException)
                {
                    logger.LogInformation($"O processo de compactação do arquivo {fileName} excedeu a memória disponível no aparelho. Enviando o arquivo com {tamanhoDoArquivoEmMB:0.###}MB sem compactação...");
                    if (mostraFeedbackBanco)
                    {
                        SincronizadorManager.MostrarFeedback(callbackProgress, string.Format(TZ.TXT_OPROCESSODECOMPACTACAODOARQUIVO0EXCEDEUAMEMORIAD(), fileName, $"{tamanhoDoArquivoEmMB:0.###}"));
                    }

                    // The zip attempt may have read fileStream partly or fully, so it must be
                    // rewound before it is sent raw.
                    fileStream.Seek(0, SeekOrigin.Begin);
                    using (var multiContent = new MultipartFormDataContent())
                    {
                        multiContent.Add(new StreamContent(fileStream), "file", $"{dbId}.db");
                        await EnviaRequisicaoDeUpload(callbackProgress, multiContent).ConfigureAwait(false);
                    }
                }

                // Reached only when one of the three upload paths returned without throwing.
                if (mostraFeedbackBanco)
                {
                    SincronizadorManager.MostrarFeedback(callbackProgress, TZ.TXT_ENVIOFINALIZADO());
                }
            }
        }

        /// <summary>
        /// Packs all given files into one in-memory zip and uploads it as dbId.zip. There is no
        /// memory check and no raw fallback, so the whole archive must fit in RAM. An empty array
        /// still uploads an archive with no entries.
        /// </summary>
        public async Task EnviarVariosArquivos(string[] fileNames, Action<CallbackInfo> callbackProgress = null)
        {
            // Only the first path decides whether progress is shown. Comparing with true turns a
            // null array or null first element into false.
            var mostraFeedbackBanco = fileNames?.FirstOrDefault()?.EndsWith(".db") == true || DiagnosticUtils.IsDebug();
            if (mostraFeedbackBanco)
            {
                SincronizadorManager.MostrarFeedback(callbackProgress, string.Format(TZ.TXT_INICIANDOENVIODE0ARQUIVOS(), fileNames.Length));
            }

            // As in EnviarUmArquivo, a missing id is reported and the upload proceeds with 0.
            var dbId = serviceProvider.GetRequiredService<ISimpleRepository<DCDbId>>().GetFirst()?.DbId ?? 0;
            if (dbId == 0)
            {
                SincronizadorManager.MostrarFeedback(callbackProgress, TZ.TXT_ENVIODELOGCOMDBIDNAOIDENTIFICADOENVIANDOCOMDBID0());
            }

            logger.LogInformation($"Iniciando upload de arquivos para {dbId}.");
            using (var multiContent = new MultipartFormDataContent())
            {
                using (MemoryStream zipStream = new MemoryStream())
                {
                    logger.LogInformation("Preparando empacotamento para envio...");
                    using (var archive = new ZipArchive(zipStream, ZipArchiveMode.Create, true))
                    {
                        foreach (var filePath in fileNames)
                        {
                            var fileName = Path.GetFileName(filePath);
                            // Each file is opened, copied into its own entry and closed before the
                            // next one, so at most one source file is open at a time.
                            using (FileStream fileStream = File.OpenRead(filePath))
                            {
                                var tamanhoDoArquivoInMB = fileStream.Length / 1024 / 1024;
                                if (mostraFeedbackBanco)
                                {
                                    SincronizadorManager.MostrarFeedback(callbackProgress, string.Format(TZ.TXT_COMPACTANDOARQUIVO0COM1MB(), fileName, $"{tamanhoDoArquivoInMB: 0.###}"));
                                }
                                logger.LogInformation($"Adicionado arquivo {fileName} ({tamanhoDoArquivoInMB}MB)...");
                                using (var entryStream = archive.CreateEntry(fileName, CompressionLevel.Optimal).Open())
                                {
                                    await fileStream.CopyToAsync(entryStream);
                                }
                            }
                        }
                    }

                    logger.LogInformation($"Concluindo preparação de arquivos...");

                    // The archive was disposed above, so the central directory is already written
                    // and the stream can be rewound and sent whole.
                    zipStream.Seek(0, SeekOrigin.Begin);
                    multiContent.Add(new StreamContent(zipStream), "file", $"{dbId}.zip");
                    if (mostraFeedbackBanco)
                    {
                        var totalMB = zipStream.Length / 1024 / 1024;
                        SincronizadorManager.MostrarFeedback(callbackProgress, string.Format(TZ.TXT_ENVIANDOARQUIVOCOMPACTADODE0MB(), $"{totalMB:0.###}"));
                    }

                    await EnviaRequisicaoDeUpload(callbackProgress, multiContent).ConfigureAwait(false);

                    if (mostraFeedbackBanco)
                    {
                        SincronizadorManager.MostrarFeedback(callbackProgress, TZ.TXT_ENVIOFINALIZADO());
                    }
                }
            }
        }

        /// <summary>
        /// Both the zip and raw whole-file uploads go through this method. The body is read as text
        /// before the status is checked, so a 400 message can be reported.
        /// </summary>
        private async Task EnviaRequisicaoDeUpload(Action<CallbackInfo> callbackProgress, MultipartFormDataContent multiContent)
        {
            logger.LogInformation("Executando envio de arquivos...");

            using (var response = await httpClient.PostAsync("api/streamingdb", multiContent).ConfigureAwait(false))
            {
                var responseData = await response.Content.ReadAsStringAsync();
                // 200 and 400 are handled specially. Any other non-success status, such as 500,
                // raises an error.
                switch (response.StatusCode)
                {
                    case System.Net.HttpStatusCode.OK:
                        if (!string.IsNullOrEmpty(responseData))
                        {
                            SincronizadorManager.MostrarFeedback(callbackProgress, TZ.TXT_RETORNODOSERVIDOR() + " " + responseData);
                        }
                        // An OK with an empty body shows nothing.
                        break;
                    case System.Net.HttpStatusCode.BadRequest:
                        // A 400 body is parsed as JSON. When it has a File property, the first
                        // element of that array becomes the exception message, e.g. {"File":["too
                        // large"]} throws "too large". Otherwise the raw body text is the message.
                        dynamic dynamicObj = JsonConvert.DeserializeObject(responseData);
                        if (dynamicObj != null && dynamicObj.File != null)
                        {
                            throw new System.Exception(dynamicObj.File[0].ToString());
                        }
                        else
                        {
                            throw new System.Exception(responseData);
                        }
                    default:
                        // Success codes other than 200, such as 201 or 204, fall through without
                        // feedback.
                        if (!response.IsSuccessStatusCode)
                        {
                            throw new System.Exception("HttpClient.PostAsync Error - Status: " + response.StatusCode);
                        }
                        break;
                }

                logger.LogInformation($"Envio de arquivos finalizado...");
            }
        }

        /// <summary>
        /// Downloads a zip from api/streamingdb and writes its sample-database.db entry to
        /// pathToSave. File.Create creates or truncates the target before the entry is looked up.
        /// </summary>
        public async Task BaixarExemploBanco(string pathToSave)
        {
            using (var response = await httpClient.GetAsync("api/streamingdb"))
            {
                // CheckSucess is awaited before the body is read, so the zip is parsed only after
                // that call returns.
                await response.CheckSucess();
                using (var streamContent = await response.Content.ReadAsStreamAsync())
                {
                    // Opens the archive in read mode over the response stream. When that stream
                    // cannot seek, ZipArchive reads it fully into memory before entries are
                    // available.
                    using (ZipArchive archive = new ZipArchive(streamContent))
                    {
                        const string fileName = "sample-database.db";
                        using (var fileStream = File.Create(pathToSave))
                        {
                            var file = archive.GetEntry(fileName);
                            using (var entryStream = file.Open())
                            {
                                await entryStream.CopyToAsync(fileStream);
                            }
                        }
                    }
                }
            }
        }

        /// <summary>
        /// Uploads one binary field value to api/streaming, with a part name built by
        /// UploadUtils.GetFileName from the table, sync id and field. progressao and total are
        /// passed unchanged to every feedback message. Unlike the whole-file uploads, an unknown
        /// dbId stops this upload. dbId is only checked and logged here, not sent.
        /// </summary>
        public async Task EnviarBinario(string tabela, long idSync, string campo, byte[] valor, Action<CallbackInfo> callbackProgress = null, int progressao = 0, int total = 0)
        {
            SincronizadorManager.MostrarFeedback(callbackProgress, TZ.TXT_PREPARANDOENVIODEDADOS(), progressao, total, TZ.TXT_ENVIANDOBINARIOSPARATABELA() + " " + tabela + "...");

            // A null or empty value sends nothing and returns normally, and the callback is told
            // the binary is empty.
            if (valor is null || valor.Length == 0)
            {
                SincronizadorManager.MostrarFeedback(callbackProgress, TZ.TXT_PREPARANDOENVIODEDADOS(), progressao, total, TZ.TXT_BINARIOVAZIO());
                return;
            }

            var dbId = serviceProvider.GetRequiredService<ISimpleRepository<DCDbId>>().GetFirst()?.DbId ?? 0;
            if (dbId == 0)
            {
                SincronizadorManager.MostrarFeedback(callbackProgress, TZ.TXT_PREPARANDOENVIODEDADOS(), progressao, total, TZ.TXT_ENVIOBINARIOSCOMDBIDNAOIDENTIFICADOABORDANDO());
                return;
            }

            logger.LogInformation($"Iniciando envio de binários para dbId {dbId}, tabela {tabela}, campo {campo}.");
            using (var multiContent = new MultipartFormDataContent())
            {
                // MemoryStream(byte[]) wraps the caller's array without copying, so valor must not
                // change until the request completes.
                using (MemoryStream memoryStream = new MemoryStream(valor))
                {
                    memoryStream.Seek(0, SeekOrigin.Begin);

                    string fileName = UploadUtils.GetFileName(tabela, idSync.ToString(), campo);
                    multiContent.Add(new StreamContent(memoryStream), "file", fileName);

                    logger.LogInformation($"Enviando binário para tabela {tabela}, campo {campo} de {memoryStream.Length} bytes...");
                    SincronizadorManager.MostrarFeedback(callbackProgress, TZ.TXT_PREPARANDOENVIODEDADOS(), progressao, total, string.Format(TZ.TXT_ENVIANDOBINARIOPARATABELA0CAMPO1DE2BYTES(), tabela, campo, memoryStream.Length));

                    try
                    {
                        // This call does not go through EnviaRequisicaoDeUpload, so 400 bodies get
                        // no JSON parsing here.
                        using (var result = await httpClient.PostAsync("api/streaming", multiContent).ConfigureAwait(false))
                        {
                            if (result.IsSuccessStatusCode)
                            {
                                var response = await result.Content.ReadAsStringAsync();
                                SincronizadorManager.MostrarFeedback(callbackProgress, TZ.TXT_PREPARANDOENVIODEDADOS(), progressao, total, TZ.TXT_RETORNODOSERVIDOR() + " " + response);
                            }
                            else
                            {
                                throw new Exception("HttpClient.PostAsync Error - Status: " + result.StatusCode);
                            }
                        }
                    }
                    catch (Exception ex)
                    {
                        logger.LogInformation("ERRO AO ENVIAR A IMAGEM / BINARIO - " + ex.Message);
                        throw new Exception("Falha ao enviar anexos. Dados parcialmente sincronizados. Aguarde alguns instantes e tente novamente.");
                    }

                    logger.LogInformation("Envio de binário finalizado.");
                    SincronizadorManager.MostrarFeedback(callbackProgress, TZ.TXT_PREPARANDOENVIODEDADOS(), progressao, total, TZ.TXT_ENVIODEBINARIOFINALIZADO());
                }
            }
        }

        /// <summary>
        /// Fetches one binary field, with table, sync id and field placed in the URL path as given,
        /// and returns it fully buffered as a byte array.
        /// </summary>
        public async Task<byte[]> BaixarBinario(string tabela, long idSync, string campo)
        {
            using (var response = await httpClient.GetAsync($"api/streaming/{tabela}/{idSync}/{campo}"))
            {
                await response.CheckSucess();
                using (var streamContent = await response.Content.ReadAsStreamAsync())
                {
                    // Copies the body into memory so the returned array outlives the response
                    // stream, which is disposed when the using blocks end.
                    MemoryStream mem = new MemoryStream();
                    await streamContent.CopyToAsync(mem);
                    return mem.ToArray();
                }
            }
        }
    }
}
