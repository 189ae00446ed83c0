using System;
using System.IO;
using System.Linq;
using System.Net;
using System.Net.Sockets;
using System.Threading.Tasks;
using Microsoft.Data.Sqlite;
using Newtonsoft.Json.Linq;
using SyncServer;
using Xunit;

namespace CRM.Tests
{
    /// <summary>
    /// The sync screen's two protocols typed as a user would, through the runner, against the
    /// sync server stand-in: the first protocol (1.0, its socket listener) from the login on an
    /// empty data folder, the new protocol's (2.0) sync from the main menu.
    /// </summary>
    public class SincronizacaoTelaTests
    {
        [Fact]
        public async Task Protocolo10LoginDepoisDeSenhaErradaAlteracaoDoAparelhoChegaAoServidorEBaseETransmitida()
        {
            var hoje = DateTime.Today.ToString("yyyy-MM-dd");
            var semente = JObject.Parse(StartTests.Semente(@"{
                ""Parceiro"": [ { ""IDParceiro"": 100, ""nome"": ""Produtor Semente"", ""ativo"": 1, ""Eliminado"": false, ""IDGrupoEmpresarial"": 1 } ],
                ""Agenda"": [ { ""idagenda"": 1, ""Descricao"": ""Visita semeada"", ""IDParceiro"": 100, ""IDFilial"": 1, ""IDUsuario"": 7, ""Idusuarioagendador"": 7,
                                ""DataHoraInicio"": """ + hoje + @"T09:00:00"", ""DataHoraFim"": """ + hoje + @"T10:00:00"", ""Realizada"": false, ""Cancelada"": false } ]
            }"));
            // a device of the first protocol logs its changes for it
            semente["registros"]["Configuracao"].First(c => (string)c["Chave"] == "VERSAO_SINCRONIZADOR")["Valor"] = "1";
            var dados = StartTests.NovaPasta();
            string descricao = null;
            long envios = 0;

            var saida = await ExecutarComServidor10(semente.ToString(), dados, servidor =>
            {
                using var comando = servidor.CreateCommand();
                comando.CommandText = "select dados from registro where tipo = 'Agenda' and id = 1";
                descricao = (string)JObject.Parse((string)comando.ExecuteScalar())["descricao"];
                comando.CommandText = "select count(*) from envio";
                envios = (long)comando.ExecuteScalar();
            },
                "type ovTXT_Host 127.0.0.1", "type ovTXT_Porta {socket}", "type ovTXT_Usuario " + StartTests.Usuario, "type ovTXT_Senha errada", "tap ovBTN_Sincronizar", "screen",
                "type ovTXT_Senha " + StartTests.Senha, "tap ovBTN_Sincronizar", "wait 60000 MenuPrincipalActivity", "screen",
                // the seeded appointment, changed on the device
                "pick ovGV_ItemMenu 0", "screen", "pick consultaagenda_LV_Agenda 0", "type agenda_TXT_Descricao Visita alterada no aparelho", "menu menu_salvar", "back",
                // the next sync from the menu, on the address the base kept, then the database sent
                "tap \"Base de dados\"", "tap BTN_Sincronizacao", "screen", "tap ovBTN_Sincronizar", "wait 60000 MenuPrincipalActivity",
                "tap \"Base de dados\"", "tap BTN_TransmitirBaseDeDados", "tap ovBTN_Enviar", "screen");

            var telas = saida.Replace("\r", "").Split("activity: ").Skip(1).ToList();
            Assert.True(telas.Count == 5, saida);
            // the wrong password: the app's message, the screen ready for another try
            Assert.StartsWith("com.pelnedex.crm.activities.sincronizacao.SincronizacaoActivity", telas[0]);
            Assert.Contains("Senha inválida", telas[0]);
            Assert.Contains("Button #ovBTN_Sincronizar \"Sincronizar\"\n", telas[0]);
            // the main menu, and the seeded appointment on the device
            Assert.StartsWith("com.pelnedex.crm.activities.menuprincipal.MenuPrincipalActivity", telas[1]);
            Assert.Matches(@"GridView #ovGV_ItemMenu \([1-9][0-9]* rows\)", telas[1]);
            Assert.Contains("Visita semeada", telas[2]);
            // the sync screen from the menu shows the kept address
            Assert.StartsWith("com.pelnedex.crm.activities.sincronizacao.SincronizacaoActivity", telas[3]);
            Assert.Contains("EditText #ovTXT_Host \"127.0.0.1\"", telas[3]);
            Assert.Contains("CustomFormEditText #ovSP_VersaoSync \"1.0\"", telas[3]);
            Assert.Contains("Base de dados transmitida.", telas[4]);
            Assert.DoesNotContain("Não foi possivel concluir a operação", saida);
            Assert.Equal("Visita alterada no aparelho", descricao);
            Assert.Equal(1, envios);
            Directory.Delete(dados, true);
        }

        [Fact]
        public async Task SincronizacaoIncrementalDoMenuTerminaSemLinhaDeErro()
        {
            var dados = StartTests.NovaPasta();
            var saida = await StartTests.ExecutarComServidor(StartTests.Semente(), dados, StartTests.LoginSincronizacao(StartTests.Usuario, StartTests.Senha)
                .Concat(new[] { "tap \"Base de dados\"", "tap BTN_Sincronizacao", "type ovTXT_Host 127.0.0.1", "type ovTXT_Porta {porta}", "tap ovBTN_Sincronizar",
                    "wait 60000 MenuPrincipalActivity", "screen" }).ToArray());

            Assert.DoesNotContain("Erro ao executar", saida);
            Assert.StartsWith("com.pelnedex.crm.activities.menuprincipal.MenuPrincipalActivity", saida.Split("activity: ").Last());
            Directory.Delete(dados, true);
        }

        /// <summary>
        /// As StartTests.ExecutarComServidor, with the server's first-protocol listener on a port of
        /// its own ("{socket}" in the commands); noServidor reads the server's store before it stops.
        /// </summary>
        private static async Task<string> ExecutarComServidor10(string semente, string dados, Action<SqliteConnection> noServidor, params string[] comandos)
        {
            var pasta = Path.Combine(Path.GetTempPath(), "crm-servidor-" + Guid.NewGuid().ToString("N"));
            Directory.CreateDirectory(pasta);
            File.WriteAllText(Path.Combine(pasta, "semente.json"), semente);
            var livres = new[] { new TcpListener(IPAddress.Loopback, 0), new TcpListener(IPAddress.Loopback, 0) };
            foreach (var livre in livres)
                livre.Start();
            var portaHttp = ((IPEndPoint)livres[0].LocalEndpoint).Port;
            var portaSocket = ((IPEndPoint)livres[1].LocalEndpoint).Port;
            foreach (var livre in livres)
                livre.Stop();

            var servidor = await SyncServerHost.StartAsync(portaHttp, Path.Combine(pasta, "semente.json"), Path.Combine(pasta, "servidor.db"), portaSocket);
            try
            {
                var saida = await Task.Run(() => StartTests.Executar(dados, comandos.Select(c => c.Replace("{socket}", portaSocket.ToString())).ToArray()));
                using (var banco = new SqliteConnection("Data Source=" + Path.Combine(pasta, "servidor.db") + ";Pooling=false"))
                {
                    banco.Open();
                    noServidor(banco);
                }
                return saida;
            }
            finally
            {
                await servidor.StopAsync();
                await servidor.DisposeAsync();
                SqliteConnection.ClearAllPools();
                try { Directory.Delete(pasta, true); } catch (IOException) { }
            }
        }
    }
}
