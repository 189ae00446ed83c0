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
    public static class DCUtils
    {
        private static Action<string, string, DCMessagePosition> funcaoMostraMensagem;
        private static Action<string> funcaoExibeMensagemAtualizandoBanco;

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
        public static void SetFuncaoExibeMensagemAtualizandoBanco(Action<string> funcao)
        {
            funcaoExibeMensagemAtualizandoBanco = funcao;
        }

        public static void ExibeMensagemAtualizandoBanco(string mensagem)
        {
            funcaoExibeMensagemAtualizandoBanco?.Invoke(mensagem);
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
