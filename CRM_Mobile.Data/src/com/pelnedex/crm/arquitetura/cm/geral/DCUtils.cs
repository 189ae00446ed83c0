using com.pelnedex.crm.arquitetura.repository;
using com.pelnedex.crm.arquitetura.repository.configuracao;
using Microsoft.AppCenter.Crashes;
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Threading.Tasks;

namespace com.pelnedex.crm.arquitetura.cm.geral
{
    /// <summary>
    /// Helpers of the data stack: error reports, user messages (shown through the function the app
    /// registers), safe division, files under the app's local storage and plain SQL runs.
    /// </summary>
    public static partial class DCUtils
    {
        private static Action<string, string, DCMessagePosition> funcaoMostraMensagem;
        private static Action<bool, string> funcaoExibeMensagemAtualizandoBanco;

        /// <summary>
        /// The app registers how a message reaches the screen (title, text, position).
        /// </summary>
        public static void SetFuncaoMostraMensagem(Action<string, string, DCMessagePosition> funcao)
        {
            funcaoMostraMensagem = funcao;
        }

        /// <summary>
        /// The app registers how the progress text of a database update is shown.
        /// </summary>
        public static void SetFuncaoExibeMensagemAtualizandoBanco(Action<bool, string> funcao)
        {
            funcaoExibeMensagemAtualizandoBanco = funcao;
        }

        /// <summary>Shows (or hides) the "updating the database" notice; an error message is shown with it.</summary>
        public static void ExibeMensagemAtualizandoBanco(bool exibir, string mensagemErro = null)
        {
            funcaoExibeMensagemAtualizandoBanco?.Invoke(exibir, mensagemErro);
        }

        private static Action<object, DCMessagePosition, object[]> metodoTraduzir;
        private static Func<object> funcaoActivityAcessada;

        /// <summary>
        /// The app registers how a message given as a resource id (or a text) is translated and
        /// shown at a position, with its format arguments.
        /// </summary>
        public static void SetMetodoTraduzir(Action<object, DCMessagePosition, object[]> metodo)
        {
            metodoTraduzir = metodo;
        }

        /// <summary>
        /// The app registers how the screen in use is reached.
        /// </summary>
        public static void SetActivityAcessada(Func<object> funcao)
        {
            funcaoActivityAcessada = funcao;
        }

        /// <summary>
        /// The screen in use, or null when the app registered none.
        /// </summary>
        public static object GetActivityAcessada()
        {
            return funcaoActivityAcessada?.Invoke();
        }

        private static void Traduz(object mensagem, DCMessagePosition posicao, object[] argumentos)
        {
            if (metodoTraduzir != null)
                metodoTraduzir(mensagem, posicao, argumentos ?? new object[0]);
            else
                MostraMensagem(string.Empty, Convert.ToString(mensagem), posicao, argumentos);
        }

        /// <summary>
        /// A message given by its resource id, translated by the app.
        /// </summary>
        public static void MostraMensagem(int mensagem, DCMessagePosition posicao = DCMessagePosition.BOTTOM, params object[] argumentos)
        {
            Traduz(mensagem, posicao, argumentos);
        }

        /// <summary>
        /// A message given by its translation key, with format arguments, translated by the app.
        /// </summary>
        public static void MostraMensagem(string chave, DCMessagePosition posicao, params object[] argumentos)
        {
            Traduz(chave, posicao, argumentos);
        }

        /// <summary>
        /// Title and message given by resource id; the message is what reaches the screen.
        /// </summary>
        public static void MostraMensagem(int titulo, int mensagem, DCMessagePosition posicao = DCMessagePosition.BOTTOM)
        {
            Traduz(mensagem, posicao, null);
        }

        /// <summary>
        /// Title given by resource id, message as text; the message is what reaches the screen.
        /// </summary>
        public static void MostraMensagem(int titulo, string mensagem, DCMessagePosition posicao = DCMessagePosition.BOTTOM)
        {
            Traduz(mensagem, posicao, null);
        }

        /// <summary>
        /// Title as text, message given by resource id; the message is what reaches the screen.
        /// </summary>
        public static void MostraMensagem(string titulo, int mensagem, DCMessagePosition posicao = DCMessagePosition.BOTTOM)
        {
            Traduz(mensagem, posicao, null);
        }

        /// <summary>
        /// Points (1/72 inch, the PDF unit) to pixels at 96 per inch, and back.
        /// </summary>
        public static float pt2px(float pt)
        {
            return pt * 96f / 72f;
        }

        public static float px2pt(float px)
        {
            return px * 72f / 96f;
        }

        /// <summary>
        /// Reads a stream to its end (asset files, for instance).
        /// </summary>
        public static byte[] ReadByteArray(Stream entrada)
        {
            using (var memoria = new MemoryStream())
            {
                entrada.CopyTo(memoria);
                return memoria.ToArray();
            }
        }

        /// <summary>
        /// A zip archive holding the data as one entry with the given name; level 0 stores, 1 to 5
        /// compress fast, 6 to 9 compress most.
        /// </summary>
        public static byte[] Zip(byte[] dados, string nomeEntrada, int nivel)
        {
            var compressao = nivel <= 0 ? System.IO.Compression.CompressionLevel.NoCompression
                           : nivel <= 5 ? System.IO.Compression.CompressionLevel.Fastest
                           : System.IO.Compression.CompressionLevel.Optimal;
            using (var memoria = new MemoryStream())
            {
                using (var zip = new System.IO.Compression.ZipArchive(memoria, System.IO.Compression.ZipArchiveMode.Create, true))
                using (var entrada = zip.CreateEntry(nomeEntrada, compressao).Open())
                    entrada.Write(dados, 0, dados.Length);
                return memoria.ToArray();
            }
        }

        /// <summary>
        /// The text of the first entry of a zip archive made by Zip, in the given encoding.
        /// </summary>
        public static string UnzipToString(byte[] dados, System.Text.Encoding codificacao)
        {
            using (var zip = new System.IO.Compression.ZipArchive(new MemoryStream(dados), System.IO.Compression.ZipArchiveMode.Read))
            using (var leitor = new StreamReader(zip.Entries[0].Open(), codificacao))
                return leitor.ReadToEnd();
        }

        public static void MostraMensagem(string mensagem, DCMessagePosition posicao = DCMessagePosition.BOTTOM)
        {
            MostraMensagem(string.Empty, mensagem, posicao);
        }

        /// <summary>
        /// The arguments fill the {0}, {1}... places of the message.
        /// </summary>
        public static void MostraMensagem(string titulo, string mensagem, DCMessagePosition posicao = DCMessagePosition.BOTTOM, params object[] argumentos)
        {
            if (argumentos != null && argumentos.Length > 0)
                mensagem = string.Format(mensagem, argumentos);

            if (funcaoMostraMensagem != null)
                funcaoMostraMensagem(titulo, mensagem, posicao);
            else
                Console.WriteLine(string.IsNullOrEmpty(titulo) ? mensagem : titulo + ": " + mensagem);
        }

        // The named forms the screens call (msg:, message:, messageFormat:, position:, posicaoMensagem:);
        // each shows the message as the forms above do.
        /// <summary>The string resource's message, with the argument named as callers name it (msg: or message:).</summary>
        public static void MostraMensagem(int? msg = null, int? message = null)
        {
            MostraMensagem((msg ?? message).Value, DCMessagePosition.BOTTOM);
        }

        /// <summary>The message of any value (its text) at the position.</summary>
        public static void MostraMensagem(object mensagem, DCMessagePosition posicao)
        {
            MostraMensagem(mensagem?.ToString(), posicao);
        }

        public static void MostraMensagem(string msg)
        {
            MostraMensagem(string.Empty, msg, DCMessagePosition.BOTTOM);
        }

        public static void MostraMensagem(string message, DCMessagePosition? position = null, DCMessagePosition? posicaoMensagem = null)
        {
            MostraMensagem(string.Empty, message, position ?? posicaoMensagem ?? DCMessagePosition.BOTTOM);
        }

        public static void MostraMensagem(string messageFormat, DCMessagePosition? position = null, params object[] args)
        {
            MostraMensagem(string.Empty, messageFormat, position ?? DCMessagePosition.BOTTOM, args);
        }

        public static void MostraMensagem(string titulo, string mensagem, DCMessagePosition position)
        {
            MostraMensagem(titulo, mensagem, position, new object[0]);
        }

        public static void MostraMensagem(string titulo, string mensagem, DCMessagePosition? posicaoMensagem)
        {
            MostraMensagem(titulo, mensagem, posicaoMensagem ?? DCMessagePosition.BOTTOM, new object[0]);
        }

        /// <summary>
        /// Reports a handled error with where it happened and the SQL and values that ran.
        /// </summary>
        public static void EnviaInsights(Exception ex, string mensagem = null, string sql = null, object[] valores = null)
        {
            var propriedades = new Dictionary<string, string>();
            if (!string.IsNullOrEmpty(mensagem)) propriedades["Mensagem"] = mensagem;
            if (!string.IsNullOrEmpty(sql)) propriedades["SQL"] = sql;
            if (valores != null && valores.Length > 0) propriedades["Valores"] = string.Join(", ", valores.Select(v => v?.ToString() ?? "null"));
            if (MobileContext.Instance != null) propriedades["IDUsuario"] = MobileContext.Instance.getIdUsuario().ToString();

            Crashes.TrackError(ex, propriedades);
        }

        /// <summary>
        /// a / b, or 0 when b is 0.
        /// </summary>
        public static decimal Dividir(decimal dividendo, decimal divisor)
        {
            return divisor == 0 ? 0 : dividendo / divisor;
        }

        /// <summary>
        /// Smallest multiple of multiplo that is not below valor (valor itself when multiplo is 0
        /// or null).
        /// </summary>
        public static decimal? GetProximoMultiplo(decimal? valor, decimal? multiplo)
        {
            if (valor == null) return null;
            if (multiplo == null || multiplo == 0) return valor;
            return Math.Ceiling(valor.Value / multiplo.Value) * multiplo.Value;
        }

        /// <summary>
        /// Version of the synchronizer in use (configuration VERSAO_SINCRONIZADOR, 1 when unset).
        /// </summary>
        public static int VersaoSync()
        {
            string versao = ConfiguracaoRepository.Instance.GetConfiguracao(DCConfiguracao.VERSAO_SINCRONIZADOR)?.valor;
            return int.TryParse(versao, out int v) ? v : 1;
        }

        public static int Executa(string sql, object[] valores = null, bool geraLog = true)
        {
            using (var repository = new Repository())
                return repository.Execute(sql, valores ?? new object[] { }, geraLog);
        }

        /// <summary>
        /// Runs a script of several statements separated by ';' in one transaction.
        /// </summary>
        public static async Task<bool> ExecutaMultiAsync(string script)
        {
            var comandos = script.Split(';').Select(s => s.Trim()).Where(s => s.Length > 0).ToList();
            await MobileConnection.connectionSync.RunInTransactionAsync(cx =>
            {
                foreach (var comando in comandos)
                    cx.Execute(comando);
            });
            return true;
        }

        public static async Task<bool> TabelaBancoExisteAsync(string tabela)
        {
            int total = await MobileConnection.connectionSync.ExecuteScalarAsync<int>(
                "SELECT COUNT(1) FROM sqlite_master WHERE type = 'table' AND UPPER(name) = UPPER(?)", tabela);
            return total > 0;
        }

        /// <summary>
        /// Turns the enforcement of foreign keys on the shared connection on or off.
        /// </summary>
        public static void GetSQLite_foreign_keys(bool ativo)
        {
            MobileConnection.connection.Execute("PRAGMA foreign_keys = " + (ativo ? "ON" : "OFF"));
        }

        /// <summary>
        /// A name without folder is taken inside the app's local storage.
        /// </summary>
        private static string Caminho(string arquivo)
        {
            if (Path.IsPathRooted(arquivo))
                return arquivo;
            var fs = MobileContext.Instance.getFileSystem();
            return fs == null ? arquivo : Path.Combine(fs.LocalStorage.Path, arquivo);
        }

        /// <summary>The app's local storage folder (where database.db lives).</summary>
        public static PCLStorage.IFolder GetLocalStorage()
        {
            return (MobileContext.Instance?.getFileSystem() ?? PCLStorage.FileSystem.Current).LocalStorage;
        }

        /// <summary>Path of the app's database, database.db in the local storage.</summary>
        public static Task<string> SetupBanco()
        {
            return Task.FromResult(Path.Combine(GetLocalStorage().Path, "database.db"));
        }

        /// <summary>True in a debug build.</summary>
        public static bool isDebug()
        {
#if DEBUG
            return true;
#else
            return false;
#endif
        }

        public static Task<bool> ExisteArquivo(string arquivo)
        {
            return Task.FromResult(File.Exists(Caminho(arquivo)));
        }

        public static Task ExcluirArquivo(string arquivo)
        {
            string caminho = Caminho(arquivo);
            if (File.Exists(caminho))
                File.Delete(caminho);
            return Task.CompletedTask;
        }

        public static Task CopiarArquivo(string origem, string destino)
        {
            File.Copy(Caminho(origem), Caminho(destino), true);
            return Task.CompletedTask;
        }

        public static Task<Stream> AbrirArquivo(string arquivo, PCLStorage.FileAccess acesso = PCLStorage.FileAccess.Read)
        {
            return new PCLStorage.FileSystemFile(Caminho(arquivo)).OpenAsync(acesso);
        }
    }
}
