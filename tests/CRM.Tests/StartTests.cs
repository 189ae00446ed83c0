using System;
using System.Diagnostics;
using System.IO;
using Xunit;

namespace CRM.Tests
{
    /// <summary>
    /// The program from its start through the device runner (stubs/AndroidHost), typed as a user
    /// would, on an empty data folder.
    /// </summary>
    public class StartTests
    {
        static readonly string[] LoginDemo = { "type ovTXT_Usuario user01", "type ovTXT_Senha <demo-password>", "tap ovBTN_Sincronizar" };

        /// <summary>Runs the built runner on the data folder with the options, types the commands
        /// and quits; gives back what it printed.</summary>
        static string Executa(string dados, string[] opcoes, params string[] comandos)
        {
            var saidaTeste = AppContext.BaseDirectory.TrimEnd(Path.DirectorySeparatorChar);
            var configuracao = Path.GetFileName(Path.GetDirectoryName(saidaTeste));
            var raiz = saidaTeste;
            while (!File.Exists(Path.Combine(raiz, "CRM.sln")))
                raiz = Path.GetDirectoryName(raiz);
            var runner = Path.Combine(raiz, "stubs", "AndroidHost", "bin", configuracao, Path.GetFileName(saidaTeste), "AndroidHost.dll");

            var inicio = new ProcessStartInfo("dotnet") { RedirectStandardInput = true, RedirectStandardOutput = true, RedirectStandardError = true };
            foreach (var a in new[] { runner, "--data", dados }) inicio.ArgumentList.Add(a);
            foreach (var a in opcoes) inicio.ArgumentList.Add(a);
            using var processo = Process.Start(inicio);
            foreach (var c in comandos) processo.StandardInput.WriteLine(c);
            processo.StandardInput.WriteLine("quit");
            processo.StandardInput.Close();
            processo.StandardError.ReadToEndAsync();
            var saida = processo.StandardOutput.ReadToEnd();
            Assert.True(processo.WaitForExit(120000));
            return saida;
        }

        static string NovaPastaDeDados() => Path.Combine(Path.GetTempPath(), "crm-start-" + Guid.NewGuid().ToString("N"));

        [Fact]
        public void PrimeiroInicioLoginDemoChegaAoMenuPrincipal()
        {
            var dados = NovaPastaDeDados();
            var saida = Executa(dados, new string[0], "screen", LoginDemo[0], LoginDemo[1], LoginDemo[2], "screen");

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
        public void CRMServiceColetaOPontoDoGpsAposOLogin()
        {
            // The sync screen starts CRMService as it closes; its first tick (20 s) takes the
            // device's position and GravaPonto appends it to gps.txt in the personal folder.
            var dados = NovaPastaDeDados();
            Executa(dados, new[] { "--location", "-23.5,-46.6,760" }, LoginDemo[0], LoginDemo[1], LoginDemo[2], "wait 23000");

            var pontos = Path.Combine(dados, "files", "gps.txt");
            Assert.True(File.Exists(pontos));
            Assert.Contains(";-23.5;-46.6;760", File.ReadAllText(pontos));
            Directory.Delete(dados, true);
        }
    }
}
