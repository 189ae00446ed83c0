using System;
using System.Diagnostics;
using System.IO;
using System.Linq;
using System.Net;
using System.Net.Sockets;
using System.Threading.Tasks;
using Microsoft.Data.Sqlite;
using IntegracaoServers;
using Newtonsoft.Json.Linq;
using SyncServer;
using Xunit;

namespace CRM.Tests
{
    /// <summary>
    /// The program from its start through the device runner (stubs/AndroidHost), typed as a user
    /// would, on an empty data folder.
    /// </summary>
    public class StartTests
    {
        /// <summary>The user the seed (Semente) gives the sync server, and its password there.</summary>
        public const string Usuario = "ana", Senha = "s3nha";

        [Fact]
        public void PrimeiroInicioLoginDemoChegaAoMenuPrincipal()
        {
            var dados = NovaPasta();
            var saida = Executar(dados, "screen", "type ovTXT_Usuario user01", "type ovTXT_Senha <demo-password>", "tap ovBTN_Sincronizar", "screen");

            // The splash found no user and opened the sync screen; the demo login ends on the menu.
            var sincronizacao = saida.IndexOf("activity: com.pelnedex.crm.activities.sincronizacao.SincronizacaoActivity", StringComparison.Ordinal);
            var menu = saida.IndexOf("activity: com.pelnedex.crm.activities.menuprincipal.MenuPrincipalActivity", StringComparison.Ordinal);
            Assert.True(sincronizacao >= 0 && menu > sincronizacao, saida);
            Assert.DoesNotContain("Não foi possivel concluir a operação", saida);
            // The demo user's branch profile grants the menu's entries.
            Assert.Matches(@"GridView #ovGV_ItemMenu \([1-9][0-9]* rows\)", saida);
            Assert.True(File.Exists(Path.Combine(dados, "files", "database.db")));
            Directory.Delete(dados, true);
        }

        [Fact]
        public async Task PrimeiroInicioLoginPorSincronizacaoChegaAoMenuESegundoInicioVaiDireto()
        {
            var dados = NovaPasta();
            var saida = await ExecutarComServidor(Semente(@"{ ""Cultura"": [ { ""IDCultura"": 10, ""Descricao"": ""Soja"" } ] }"), dados,
                LoginSincronizacao(Usuario, Senha).Append("screen").ToArray());

            Assert.Contains("activity: com.pelnedex.crm.activities.menuprincipal.MenuPrincipalActivity", saida);
            Assert.DoesNotContain("Não foi possivel concluir a operação", saida);
            // The synced branch profile grants the menu's entries.
            Assert.Matches(@"GridView #ovGV_ItemMenu \([1-9][0-9]* rows\)", saida);
            using (var banco = new SqliteConnection("Data Source=" + Path.Combine(dados, "files", "database.db") + ";Pooling=false"))
            {
                banco.Open();
                var comando = banco.CreateCommand();
                comando.CommandText = "select descricao from cultura where idcultura = 10";
                Assert.Equal("Soja", comando.ExecuteScalar());
                comando.CommandText = "select login from usuario where idusuario = 7";
                Assert.Equal(Usuario, comando.ExecuteScalar());
            }

            // The second start finds the synced user and goes from the splash to the menu.
            var segunda = Executar(dados, "screen");
            Assert.DoesNotContain("SincronizacaoActivity", segunda);
            Assert.DoesNotContain("fora da faixa", segunda);
            Assert.Contains("activity: com.pelnedex.crm.activities.menuprincipal.MenuPrincipalActivity", segunda);
            Directory.Delete(dados, true);
        }

        [Fact]
        public async Task SenhaErradaNaSincronizacaoFicaNaTelaComAMensagem()
        {
            var dados = NovaPasta();
            var saida = await ExecutarComServidor(Semente(), dados, LoginSincronizacao(Usuario, "errada", false).Append("screen").ToArray());

            Assert.Contains("Não foi possível efetuar o login para sincronização: Usuário ou senha inválidos", saida);
            Assert.DoesNotContain("MenuPrincipalActivity", saida);
            Assert.Contains("Button #ovBTN_Sincronizar \"Sincronizar\"\n", saida.Replace("\r", ""));
            Directory.Delete(dados, true);
        }

        [Fact]
        public void CRMServiceColetaOPontoDoGpsAposOLogin()
        {
            // The sync screen starts CRMService as it closes; its first tick (20 s) takes the
            // device's position and GravaPonto appends it to gps.txt in the personal folder.
            var dados = NovaPasta();
            ExecutarComOpcoes(dados, new[] { "--location", "-23.5,-46.6,760" },
                "type ovTXT_Usuario user01", "type ovTXT_Senha <demo-password>", "tap ovBTN_Sincronizar", "wait 23000");

            var pontos = Path.Combine(dados, "files", "gps.txt");
            Assert.True(File.Exists(pontos));
            Assert.Contains(";-23.5;-46.6;760", File.ReadAllText(pontos));
            Directory.Delete(dados, true);
        }

        [Fact]
        public async Task LocationServiceGravaOPontoQueColetaNoInicio()
        {
            // A start with a logged-in base starts LocationService; its first fix (at once, before
            // CRMService's first tick at 20 s) is appended to gps.txt.
            var dados = NovaPasta();
            Assert.Contains("MenuPrincipalActivity", await ExecutarComServidor(Semente(), dados, LoginSincronizacao(Usuario, Senha).Append("screen").ToArray()));
            ExecutarComOpcoes(dados, new[] { "--location", "-23.5,-46.6,760" }, "wait 8000");

            var pontos = Path.Combine(dados, "files", "gps.txt");
            Assert.True(File.Exists(pontos));
            Assert.Contains(";-23.5;-46.6;760", File.ReadAllText(pontos));
            Directory.Delete(dados, true);
        }

        [Fact]
        public async Task InicioNoBootEnviaOsPontosAoServicoDeColetaDePonto()
        {
            // On a boot BootReceiver starts AndroidLocationService, which posts the device's
            // position every 10 s in working hours (8:00 to 18:18, out of lunch) to the string
            // url_api_coleta_ponto_boot (127.0.0.1:5302); the device's zone makes it ten o'clock.
            var dados = NovaPasta();
            var pontos = dados + "-pontos.txt";
            await using var coletaPonto = new ColetaPontoServer(pontos);
            await coletaPonto.StartAsync(5302);
            Assert.Contains("MenuPrincipalActivity", await ExecutarComServidor(Semente(), dados, LoginSincronizacao(Usuario, Senha).Append("screen").ToArray()));

            int horas = ((10 - DateTime.UtcNow.Hour) % 24 + 24) % 24;
            if (horas > 14) horas -= 24;
            ExecutarComOpcoes(dados, new[] { "--boot", "--location", "-23.5,-46.6,760", "--timezone", "Etc/GMT" + (horas > 0 ? "-" : "+") + Math.Abs(horas) }, "wait 15000");

            var ponto = JObject.Parse(File.ReadLines(pontos).First());
            Assert.Equal(234, (long)ponto["IDUsuario"]);
            Assert.Equal(-23.5, (double)ponto["Latitude"]);
            Assert.Equal(-46.6, (double)ponto["Longitude"]);
            Directory.Delete(dados, true);
            File.Delete(pontos);
        }

        // ---- shared by the tests that drive the runner ----

        /// <summary>A new, empty data folder for the runner.</summary>
        public static string NovaPasta() => Path.Combine(Path.GetTempPath(), "crm-start-" + Guid.NewGuid().ToString("N"));

        /// <summary>A new folder holding a copy of the data folder (a logged-in base the flow tests share).</summary>
        public static string CopiaDe(string dados)
        {
            var copia = NovaPasta();
            foreach (var arquivo in Directory.GetFiles(dados, "*", SearchOption.AllDirectories))
            {
                var destino = Path.Combine(copia, Path.GetRelativePath(dados, arquivo));
                Directory.CreateDirectory(Path.GetDirectoryName(destino));
                File.Copy(arquivo, destino);
            }
            return copia;
        }

        /// <summary>The first value of a query on the folder's database.db, as text.</summary>
        public static string Valor(string dados, string sql)
        {
            using var banco = new SqliteConnection("Data Source=" + Path.Combine(dados, "files", "database.db") + ";Pooling=false");
            banco.Open();
            using var comando = banco.CreateCommand();
            comando.CommandText = sql;
            return Convert.ToString(comando.ExecuteScalar());
        }

        /// <summary>
        /// The sync screen's login against the sync server: protocol 2.0, host 127.0.0.1, the
        /// server's port ("{porta}", filled by ExecutarComServidor), user and password, then the
        /// button. A good login ends on the main menu, which the runner waits for (the sync's
        /// network waits leave the app idle) unless the login is expected to fail.
        /// </summary>
        public static string[] LoginSincronizacao(string usuario, string senha, bool chegaAoMenu = true) => new[]
        {
            "tap ovSP_VersaoSync", "pick LV_Itens 1", "type ovTXT_Host 127.0.0.1", "type ovTXT_Porta {porta}",
            "type ovTXT_Usuario " + usuario, "type ovTXT_Senha " + senha, "tap ovBTN_Sincronizar"
        }.Concat(chegaAoMenu ? new[] { "wait 100000 MenuPrincipalActivity" } : new string[0]).ToArray();

        /// <summary>
        /// The seed (JSON text, stubs/SyncServer/README.md) of the user Usuario/Senha with what its
        /// login and main menu read, plus the given records: a JSON object of entity name to rows,
        /// e.g. { "Parceiro": [ { "IDParceiro": 1, "Nome": "..." } ] }; each entity named is sent.
        /// </summary>
        public static string Semente(string registros = null)
        {
            var semente = JObject.Parse(File.ReadAllText(Path.Combine(Raiz(), "stubs", "SyncServer", "seed.example.json")));
            foreach (var entidade in JObject.Parse(registros ?? "{}").Properties())
            {
                if (!((JArray)semente["tabelas"]).Any(t => (string)t == entidade.Name))
                    ((JArray)semente["tabelas"]).Add(entidade.Name);
                var linhas = (JArray)(semente["registros"][entidade.Name] ??= new JArray());
                foreach (var linha in (JArray)entidade.Value)
                    linhas.Add(linha);
            }
            return semente.ToString();
        }

        /// <summary>
        /// Starts the sync server stand-in on a free port of 127.0.0.1 with the seed (JSON text),
        /// runs the runner on the data folder with the commands ("{porta}" becomes the server's
        /// port), stops the server and gives the runner's output.
        /// </summary>
        public static async Task<string> ExecutarComServidor(string semente, string dados, params string[] comandos)
        {
            var pasta = Path.Combine(Path.GetTempPath(), "crm-servidor-" + Guid.NewGuid().ToString("N"));
            Directory.CreateDirectory(pasta);
            File.WriteAllText(Path.Combine(pasta, "semente.json"), semente);
            var listener = new TcpListener(IPAddress.Loopback, 0);
            listener.Start();
            var porta = ((IPEndPoint)listener.LocalEndpoint).Port;
            listener.Stop();

            var servidor = await SyncServerHost.StartAsync(porta, Path.Combine(pasta, "semente.json"), Path.Combine(pasta, "servidor.db"));
            try
            {
                return await Task.Run(() => Executar(dados, comandos.Select(c => c.Replace("{porta}", porta.ToString())).ToArray()));
            }
            finally
            {
                await servidor.StopAsync();
                await servidor.DisposeAsync();
                SqliteConnection.ClearAllPools();
                try { Directory.Delete(pasta, true); } catch (IOException) { }
            }
        }

        /// <summary>
        /// Writes into the data folder's database.db (after a login) what the sync does not deliver
        /// (tables with no CRM.Entidades entity): the SQL, with its values as @p0, @p1, ...
        /// </summary>
        public static void Gravar(string dados, string sql, params object[] valores)
        {
            using var banco = new SqliteConnection("Data Source=" + Path.Combine(dados, "files", "database.db") + ";Pooling=false");
            banco.Open();
            using var comando = banco.CreateCommand();
            comando.CommandText = sql;
            for (int i = 0; i < valores.Length; i++)
                comando.Parameters.AddWithValue("@p" + i, valores[i] ?? DBNull.Value);
            comando.ExecuteNonQuery();
        }

        /// <summary>The built runner on the data folder with the commands typed in, one a line; its output.</summary>
        public static string Executar(string dados, params string[] comandos) => ExecutarComOpcoes(dados, new string[0], comandos);

        /// <summary>As Executar, with the runner's options (--location, --boot).</summary>
        public static string ExecutarComOpcoes(string dados, string[] opcoes, params string[] comandos)
        {
            var saidaTeste = AppContext.BaseDirectory.TrimEnd(Path.DirectorySeparatorChar);
            var configuracao = Path.GetFileName(Path.GetDirectoryName(saidaTeste));
            var runner = Path.Combine(Raiz(), "stubs", "AndroidHost", "bin", configuracao, Path.GetFileName(saidaTeste), "AndroidHost.dll");

            var inicio = new ProcessStartInfo("dotnet") { RedirectStandardInput = true, RedirectStandardOutput = true, RedirectStandardError = true };
            foreach (var a in new[] { runner, "--data", dados }.Concat(opcoes)) inicio.ArgumentList.Add(a);
            using var processo = Process.Start(inicio);
            foreach (var comando in comandos)
                processo.StandardInput.WriteLine(comando);
            processo.StandardInput.WriteLine("quit");
            processo.StandardInput.Close();
            processo.StandardError.ReadToEndAsync();
            var saida = processo.StandardOutput.ReadToEnd();
            Assert.True(processo.WaitForExit(120000));
            return saida;
        }

        private static string Raiz()
        {
            var raiz = AppContext.BaseDirectory;
            while (!File.Exists(Path.Combine(raiz, "CRM.sln")))
                raiz = Path.GetDirectoryName(raiz);
            return raiz;
        }
    }
}
