/*
 * Reads notifications of one user from NOTIFICACAO. GetNotificacao and its async twin share
 * PreparaSQLGetNotificacao, which returns the newest 100 notifications. GetNotificacaoNaoLida
 * returns every unread one without a limit. Both of those joins also bring the name of the user
 * who created each notification, as NOMEUSUARIOCADASTRO.
 * ExisteNotificacaoQuestionarioGeralPendente answers a yes/no question on notifications of TIPO 13
 * that are unread or were created today.
 */
using System.Collections.Generic;
using System.Threading.Tasks;
using CRM.Entidades.entidades;
using CRM.DAO.interfaces;

namespace CRM.DAO.dao
{
    public class NotificacaoDAO : AbstractDAO<Notificacao>
    {
        public NotificacaoDAO(ITransactionDB TransactionDB = null, DralaTraController Controller = null) : base(TransactionDB, Controller)
        {

        }

        public bool ExisteNotificacaoQuestionarioGeralPendente(long IDUsuario)
        {
            using (var oSQL = Contexto.Util.SQLQueryNewInstance(this.TransactionDB))
            {
                oSQL.SQL = @"SELECT " + GetStringPersistableAttributes() + @" 
                                FROM NOTIFICACAO 
                                WHERE IDUSUARIO = @IDUSUARIO AND TIPO = 13 AND (LIDA = 0 OR DATE(CURRENT_DATE) = DATE(DATACADASTRO))";
                oSQL.ParamByName["IDUSUARIO"] = IDUsuario;

                return oSQL.OpenFirstOrDefault<int>() > 0;
            }
        }

        public List<Notificacao> GetNotificacao(long IDUsuario)
        {
            using (var oSQL = Contexto.Util.SQLQueryNewInstance(this.TransactionDB))
            {
                PreparaSQLGetNotificacao(IDUsuario, oSQL);
                return oSQL.Open<Notificacao>();
            }
        }
        public async Task<List<Notificacao>> GetNotificacaoAsync(long IDUsuario)
        {
            using (var oSQL = Contexto.Util.SQLQueryNewInstance(this.TransactionDB))
            {
                PreparaSQLGetNotificacao(IDUsuario, oSQL);
                return await oSQL.OpenAsync<Notificacao>();
            }
        }

        /// <summary>
        /// INNER JOIN on US keeps only notifications whose IDUSUARIO exists in USUARIO. LEFT JOIN
        /// on USC keeps notifications with no matching creator, whose NOMEUSUARIOCADASTRO is then
        /// null.
        /// </summary>
        private void PreparaSQLGetNotificacao(long IDUsuario, ISQLQuery oSQL)
        {
            oSQL.SQL = @"SELECT  " + GetStringPersistableAttributes() + @",
                                  USC.NOME AS NOMEUSUARIOCADASTRO              
                                FROM NOTIFICACAO
                               INNER JOIN USUARIO US ON NOTIFICACAO.IDUSUARIO = US.IDUSUARIO
                               LEFT JOIN USUARIO USC ON NOTIFICACAO.IDUSUARIOCADASTRO = USC.IDUSUARIO
                               WHERE US.IDUSUARIO = @IDUSUARIO
                               ORDER BY NOTIFICACAO.DATACADASTRO DESC LIMIT 100";
            oSQL.ParamByName["IDUSUARIO"] = IDUsuario;
        }

        public List<Notificacao> GetNotificacaoNaoLida(long IDUsuario)
        {
            using (var oSQL = Contexto.Util.SQLQueryNewInstance(this.TransactionDB))
            {
                // Same joins as PreparaSQLGetNotificacao, but only LIDA = 0 rows are kept and no
                // LIMIT is applied, so every unread notification is returned.
                oSQL.SQL = @"SELECT " + GetStringPersistableAttributes() + @",
                                      USC.NOME AS NOMEUSUARIOCADASTRO   
                                FROM NOTIFICACAO
                               INNER JOIN USUARIO US ON NOTIFICACAO.IDUSUARIO = US.IDUSUARIO
                               LEFT JOIN USUARIO USC ON NOTIFICACAO.IDUSUARIOCADASTRO = USC.IDUSUARIO
                               WHERE US.IDUSUARIO = @IDUSUARIO AND LIDA = 0
                               ORDER BY NOTIFICACAO.DATACADASTRO DESC";
                oSQL.ParamByName["IDUSUARIO"] = IDUsuario;
                return oSQL.Open<Notificacao>();
            }
        }
    }
}
