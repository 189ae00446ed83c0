/*
 * Declares the session-context service: reading and clearing the current ContextoSessao, sending
 * module e-mails, and creating ISQLQuery and ITransactionDB instances.
 */
using CRM.DAO.contexto;
using CRM.DAO.interfaces;
using System.Collections.Generic;
using System.Threading.Tasks;

namespace CRM.DAO
{
    public interface IContextoUtil
    {
        ContextoSessao GetContextoAtual();
        Task<ContextoSessao> GetContextoAtualAsync();
        void LimparContextoAtual();

        void EnviarEmail(string Modulo, string Assunto, string Conteudo, IEnumerable<string> EmailsDestinatarios);

        /// <summary>
        /// A query can join an existing transaction; logging defaults to on and transactional
        /// queries default to off.
        /// </summary>
        ISQLQuery SQLQueryNewInstance(ITransactionDB ITransactionDB = null, bool GravarLog = true, bool UsarTransacaoEmQueries = false);
        ITransactionDB TransactionDBNewInstance();
    }
}
