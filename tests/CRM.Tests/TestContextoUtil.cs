using System.Collections.Generic;
using System.Threading.Tasks;
using CRM.DAO;
using CRM.DAO.contexto;
using CRM.DAO.interfaces;
using CRM.DAO.SQLite;

namespace CRM.Tests
{
    /// <summary>
    /// What the app's ContextoUtil does for queries and transactions; statement logging
    /// (which needs the sync log tables) stays off. The session is the one a test sets (none by default).
    /// </summary>
    internal class TestContextoUtil : IContextoUtil
    {
        public ContextoSessao Sessao { get; set; }
        public ContextoSessao GetContextoAtual() => Sessao;
        public Task<ContextoSessao> GetContextoAtualAsync() => Task.FromResult(Sessao);
        public void LimparContextoAtual() { }
        public void EnviarEmail(string Modulo, string Assunto, string Conteudo, IEnumerable<string> EmailsDestinatarios) { }
        public ISQLQuery SQLQueryNewInstance(ITransactionDB ITransactionDB = null, bool GravarLog = true, bool UsarTransacaoEmQueries = false)
            => new SQLQuery(ITransactionDB, false, UsarTransacaoEmQueries);
        public ITransactionDB TransactionDBNewInstance() => new TransactionDB();
    }
}
