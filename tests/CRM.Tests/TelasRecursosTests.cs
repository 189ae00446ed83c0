using System.IO;
using System.Linq;
using System.Threading.Tasks;
using Xunit;

namespace CRM.Tests
{
    /// <summary>
    /// Screens whose layouts and menus hold what their code looks up: a new request and a new
    /// mail saved with nothing filled show their form's "required" message instead of failing,
    /// and the visit's options menu offers the entries its handler opens (planting, ...).
    /// </summary>
    public class TelasRecursosTests
    {
        [Fact]
        public async Task FormulariosVaziosMostramOsObrigatoriosEAVisitaOfereceSeusItens()
        {
            var dados = StartTests.NovaPasta();
            await StartTests.ExecutarComServidor(StartTests.Semente(), dados, StartTests.LoginSincronizacao(StartTests.Usuario, StartTests.Senha));

            // two starts on the synced folder: leaving an unsaved request asks through a dialog
            // of the host's own layout, so the request goes alone
            var saida = StartTests.Executar(dados,
                "tap \"Correio de mensagens\"", "menu action_nova", "menu menuEditarDados", "screen", "back", "back",
                "tap \"Consultas\"", "menu adicionarAtendimento", "menu menu_plantio", "screen")
                + StartTests.Executar(dados, "tap \"Solicitações\"", "menu action_add", "menu ovM_Salvar", "screen");
            var telas = saida.Split("activity: ").Skip(1).ToList();

            Assert.Equal(3, telas.Count);
            Assert.StartsWith("com.pelnedex.crm.activities.correiomensagem.MensagemActivity", telas[0]);
            Assert.Contains("#ovTXT_Destinatarios error=\"Campo obrigatório\"", telas[0]);
            // the planting item ran its handler: with no partner picked the form says so
            Assert.StartsWith("com.pelnedex.crm.activities.atendimento.AtendimentoActivity", telas[1]);
            Assert.Contains("#ovTXT_Produtor error=", telas[1]);
            Assert.Contains("#menu_plantio \"Plantio\"", telas[1]);
            Assert.Contains("#menu_prePlantio \"Pré-plantio\"", telas[1]);
            Assert.StartsWith("com.pelnedex.crm.activities.sincronizacao.solicitacao.SolicitacaoActivity", telas[2]);
            Assert.Contains("#ovTXT_AreaDeNegocio error=\"Campo obrigatório\"", telas[2]);
            Assert.DoesNotContain("toast:", saida);

            Directory.Delete(dados, true);
        }
    }
}
