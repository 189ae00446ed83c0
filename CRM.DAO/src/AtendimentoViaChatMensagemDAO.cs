/*
 * Reads and writes ATENDIMENTOVIACHATMENSAGEM rows with the same per-call ISQLQuery pattern as the
 * conversation DAO. Each method opens a query on the DAO's TransactionDB, fills in the SQL and
 * named parameters, and disposes the query after reading. Messages can be fetched by their numeric
 * key, by their IDMSGSERVIDOR string, page by page for one conversation, or as the newest sent or
 * received message of a conversation. Saving and deleting pass the entity or id straight to the
 * base class.
 */
using CRM.DAO.interfaces;
using CRM.Entidades.entidades;

using System;
using System.Threading.Tasks;
using System.Collections.Generic;

using CRM.Entidades.enums;
using CRM.Entidades.enums.AtendimentoViaChat;

namespace CRM.DAO.dao
{
    public class AtendimentoViaChatMensagemDAO : AbstractDAO<AtendimentoViaChatMensagem>
    {
        public AtendimentoViaChatMensagemDAO(ITransactionDB TransactionDB = null, DralaTraController Controller = null) : base(TransactionDB, Controller)
        {
        }

        private void PreparaSQLGet(ISQLQuery oSQL, long IDAtendimentoViaChatMensagem)
        {
            oSQL.SQL = @"SELECT " + GetStringPersistableAttributes() + @"
                            FROM ATENDIMENTOVIACHATMENSAGEM
                           WHERE IDATENDIMENTOVIACHATMENSAGEM = @IDATENDIMENTOVIACHATMENSAGEM ";
            oSQL.ParamByName["IDATENDIMENTOVIACHATMENSAGEM"] = IDAtendimentoViaChatMensagem;
        }

        public AtendimentoViaChatMensagem Get(long IDUsuario)
        {
            using (ISQLQuery oSQL = Contexto.Util.SQLQueryNewInstance(this.TransactionDB))
            {
                this.PreparaSQLGet(oSQL, Contexto.Instance.IDUsuario);
                return oSQL.OpenFirstOrDefault<AtendimentoViaChatMensagem>();
            }
        }

        public async Task<AtendimentoViaChatMensagem> GetAsync(long IDMensagem)
        {
            using (ISQLQuery oSQL = Contexto.Util.SQLQueryNewInstance(this.TransactionDB))
            {
                this.PreparaSQLGet(oSQL, IDMensagem);
                return await oSQL.OpenFirstOrDefaultAsync<AtendimentoViaChatMensagem>();
            }
        }

        /// <summary>
        /// Returns a conversation's messages newest first by DATASERVIDOR, each with the user's and
        /// the partner's e-mail added from USUARIO and PARCEIRO. Both are inner joins, so a message
        /// with no matching user or partner row is left out.
        /// </summary>
        public async Task<List<AtendimentoViaChatMensagem>> GetListByConversaAsync(long IDAtendimentoViaChatConversa, object[] parametros = null)
        {
            using (ISQLQuery oSQL = Contexto.Util.SQLQueryNewInstance(this.TransactionDB))
            {
                oSQL.SQL = @"SELECT " + GetStringPersistableAttributes("A") + @",
                                 U.EMAIL AS EMAILUSUARIO,
                                 P.EMAIL AS EMAILPARCEIRO
                            FROM ATENDIMENTOVIACHATMENSAGEM A
                            INNER JOIN USUARIO U ON U.IDUSUARIO = A.IDUSUARIO
                            INNER JOIN PARCEIRO P ON P.IDPARCEIRO = A.IDPARCEIRO 
                           WHERE A.IDATENDIMENTOVIACHATCONVERSA = @IDATENDIMENTOVIACHATCONVERSA " +
                            " ORDER BY A.DATASERVIDOR DESC ";

                // With no parametros the whole conversation is returned. Otherwise parametros[0]
                // is the row offset and the page size is fixed at 10: for example, parametros = {
                // 20 } appends " LIMIT 20, 10" and yields the 21st to 30th newest messages. A
                // non-null array must hold at least one element convertible to int.
                if (parametros != null)
                {
                    oSQL.SQL += String.Format(" LIMIT {0}, {1}", Convert.ToInt32(parametros[0]), 10);
                }

                oSQL.ParamByName["IDATENDIMENTOVIACHATCONVERSA"] = IDAtendimentoViaChatConversa;
                return await oSQL.OpenAsync<AtendimentoViaChatMensagem>();
            }
        }

        /// <summary>
        /// Finds a message by its IDMSGSERVIDOR string rather than by the numeric
        /// IDATENDIMENTOVIACHATMENSAGEM key; the string is bound as a parameter, not concatenated
        /// into the SQL.
        /// </summary>
        public async Task<AtendimentoViaChatMensagem> GetByIDServidorAsync(string IDMensagem)
        {
            using (ISQLQuery oSQL = Contexto.Util.SQLQueryNewInstance(this.TransactionDB))
            {
                oSQL.SQL = @"SELECT " + GetStringPersistableAttributes() + @"
                            FROM ATENDIMENTOVIACHATMENSAGEM
                           WHERE IDMSGSERVIDOR = @IDMSGSERVIDOR ";
                oSQL.ParamByName["IDMSGSERVIDOR"] = IDMensagem;
                return await oSQL.OpenFirstOrDefaultAsync<AtendimentoViaChatMensagem>();
            }
        }

        public async Task<AtendimentoViaChatMensagem> GetUltimaMensagemGrupoAsync(long IDAtendimentoViaChatConversa)
        {
            using (ISQLQuery oSQL = Contexto.Util.SQLQueryNewInstance(this.TransactionDB))
            {
                // The enum values ENVIADA and RECEBIDA are written into the SQL as integers
                // through Convert.ToInt32, so only rows whose ORIGEM is one of those two count.
                // Newest here means highest IDATENDIMENTOVIACHATMENSAGEM, not latest DATASERVIDOR,
                // and LIMIT 1 keeps a single row.
                oSQL.SQL = $@"  SELECT 
                                    { GetStringPersistableAttributes() }
                                FROM 
                                    ATENDIMENTOVIACHATMENSAGEM
                                WHERE 
                                    IDATENDIMENTOVIACHATCONVERSA = @IDATENDIMENTOVIACHATCONVERSA AND 
                                    (ORIGEM = { Convert.ToInt32(EOrigemMensagemAtendimentoViaChat.ENVIADA) } OR 
                                    (ORIGEM = { Convert.ToInt32(EOrigemMensagemAtendimentoViaChat.RECEBIDA) } ))
                                ORDER BY  
                                    IDATENDIMENTOVIACHATMENSAGEM DESC
                                LIMIT 1; ";
                oSQL.ParamByName["IDATENDIMENTOVIACHATCONVERSA"] = IDAtendimentoViaChatConversa;
                oSQL.ParamByName["IDUSUARIO"] = Contexto.Instance.IDUsuario;
                return await oSQL.OpenFirstOrDefaultAsync<AtendimentoViaChatMensagem>();
            }
        }

        public async Task SalvarConversaAsync(AtendimentoViaChatMensagem ChatConversa)
        {
            await SaveChangesAsync(ChatConversa);
        }

        public void SalvarConversa(AtendimentoViaChatMensagem ChatConversa)
        {
            SaveChanges(ChatConversa);
        }

        public void Excluir(long IDChatConversa)
        {
            Remove(IDChatConversa);
        }
    }
}
