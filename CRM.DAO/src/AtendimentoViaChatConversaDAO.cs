/*
 * Reads and writes ATENDIMENTOVIACHATCONVERSA rows through the base class's query and persistence
 * helpers. Each read opens its own ISQLQuery on the DAO's TransactionDB inside a using block. That
 * way it runs in the caller's transaction when one was passed, and the query object is disposed
 * once the rows are read. Two private builders fill in the SQL and its single parameter: one
 * selects by conversation key, the other by owning user. Both list columns through
 * GetStringPersistableAttributes, so the select matches the entity's mapped fields, while saves
 * and deletes go straight to SaveChanges, SaveChangesAsync and Remove.
 */
using CRM.DAO.interfaces;
using CRM.Entidades.entidades;

using System;
using System.Threading.Tasks;
using System.Collections.Generic;


namespace CRM.DAO.dao
{
    public class AtendimentoViaChatConversaDAO : AbstractDAO<AtendimentoViaChatConversa>
    {
        public AtendimentoViaChatConversaDAO(ITransactionDB TransactionDB = null, DralaTraController Controller = null) : base(TransactionDB, Controller)
        {
        }

        /// <summary>
        /// Keeps only conversations whose IDUSUARIO equals the given id. GetList and GetLisAsync
        /// both pass the logged-in user from Contexto.Instance, so neither returns another user's
        /// conversations.
        /// </summary>
        private void PreparaSQLConversas(ISQLQuery oSQL, long IDUsuario)
        {
            oSQL.SQL = @"SELECT " + GetStringPersistableAttributes() + @"
                            FROM ATENDIMENTOVIACHATCONVERSA
                           WHERE IDUSUARIO = @IDUSUARIO ";
            oSQL.ParamByName["IDUSUARIO"] = IDUsuario;
        }

        private void PreparaSQLGet(ISQLQuery oSQL, long IDAtendimentoViaChatConversa)
        {
            oSQL.SQL = @"SELECT " + GetStringPersistableAttributes() + @"
                            FROM ATENDIMENTOVIACHATCONVERSA
                           WHERE IDATENDIMENTOVIACHATCONVERSA = @IDATENDIMENTOVIACHATCONVERSA ";
            oSQL.ParamByName["IDATENDIMENTOVIACHATCONVERSA"] = IDAtendimentoViaChatConversa;
        }

        public AtendimentoViaChatConversa Get(long IDUsuario)
        {
            using (ISQLQuery oSQL = Contexto.Util.SQLQueryNewInstance(this.TransactionDB))
            {
                this.PreparaSQLGet(oSQL, Contexto.Instance.IDUsuario);
                return oSQL.OpenFirstOrDefault<AtendimentoViaChatConversa>();
            }
        }

        /// <summary>
        /// Looks up by the CANAL column with no ORDER BY, so if several rows share the same channel
        /// the SQL fixes no order among them.
        /// </summary>
        public async Task<AtendimentoViaChatConversa> GetPorCanalDescricaoAsync(string Canal)
        {
            using (ISQLQuery oSQL = Contexto.Util.SQLQueryNewInstance(this.TransactionDB))
            {
                oSQL.SQL = @"SELECT " + GetStringPersistableAttributes() + @"
                            FROM ATENDIMENTOVIACHATCONVERSA
                           WHERE CANAL = @CANAL ";
                oSQL.ParamByName["CANAL"] = Canal;
                return await oSQL.OpenFirstOrDefaultAsync<AtendimentoViaChatConversa>();
            }
        }

        /// <summary>
        /// Reads one conversation by its IDATENDIMENTOVIACHATCONVERSA value, reusing PreparaSQLGet
        /// for the SQL and parameter.
        /// </summary>
        public async Task<AtendimentoViaChatConversa> GetAsync(long IDChatConversa)
        {
            using (ISQLQuery oSQL = Contexto.Util.SQLQueryNewInstance(this.TransactionDB))
            {
                this.PreparaSQLGet(oSQL, IDChatConversa);
                return await oSQL.OpenFirstOrDefaultAsync<AtendimentoViaChatConversa>();
            }
        }

        public List<AtendimentoViaChatConversa> GetList()
        {
            using (ISQLQuery oSQL = Contexto.Util.SQLQueryNewInstance(this.TransactionDB))
            {
                this.PreparaSQLConversas(oSQL, Contexto.Instance.IDUsuario);
                return oSQL.Open<AtendimentoViaChatConversa>();
            }
        }

        public async Task<List<AtendimentoViaChatConversa>> GetLisAsync()
        {
            using (ISQLQuery oSQL = Contexto.Util.SQLQueryNewInstance(this.TransactionDB))
            {
                this.PreparaSQLConversas(oSQL, Contexto.Instance.IDUsuario);
                return await oSQL.OpenAsync<AtendimentoViaChatConversa>();
            }
        }

        public async Task SalvarConversaAsync(AtendimentoViaChatConversa ChatConversa)
        {
            await SaveChangesAsync(ChatConversa);
        }

        public void SalvarConversa(AtendimentoViaChatConversa ChatConversa)
        {
            SaveChanges(ChatConversa);
        }

        public void Excluir(long IDChatConversa)
        {
            Remove(IDChatConversa);
        }
    }
}
