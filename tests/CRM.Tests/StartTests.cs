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
        [Fact]
        public void PrimeiroInicioLoginDemoChegaAoMenuPrincipal()
        {
            var saidaTeste = AppContext.BaseDirectory.TrimEnd(Path.DirectorySeparatorChar);
            var configuracao = Path.GetFileName(Path.GetDirectoryName(saidaTeste));
            var raiz = saidaTeste;
            while (!File.Exists(Path.Combine(raiz, "CRM.sln")))
                raiz = Path.GetDirectoryName(raiz);
            var runner = Path.Combine(raiz, "stubs", "AndroidHost", "bin", configuracao, Path.GetFileName(saidaTeste), "AndroidHost.dll");
            var dados = Path.Combine(Path.GetTempPath(), "crm-start-" + Guid.NewGuid().ToString("N"));

            var inicio = new ProcessStartInfo("dotnet") { RedirectStandardInput = true, RedirectStandardOutput = true, RedirectStandardError = true };
            foreach (var a in new[] { runner, "--data", dados }) inicio.ArgumentList.Add(a);
            using var processo = Process.Start(inicio);
            processo.StandardInput.WriteLine("screen");
            processo.StandardInput.WriteLine("type ovTXT_Usuario user01");
            processo.StandardInput.WriteLine("type ovTXT_Senha <demo-password>");
            processo.StandardInput.WriteLine("tap ovBTN_Sincronizar");
            processo.StandardInput.WriteLine("screen");
            processo.StandardInput.WriteLine("quit");
            processo.StandardInput.Close();
            processo.StandardError.ReadToEndAsync();
            var saida = processo.StandardOutput.ReadToEnd();
            Assert.True(processo.WaitForExit(120000));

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
    }
}
