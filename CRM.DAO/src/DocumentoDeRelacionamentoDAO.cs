/*
 * Reads DocumentoDeRelacionamento rows; the only write is whatever the base AbstractDAO offers.
 * Get and GetAsync fetch one document by key through PreparaSQLGet, whatever its validity dates.
 * The list methods return only documents in force today and add the branch description from a
 * join. Each list method builds the same SQL text inline, so the sync and async versions must be
 * edited together.
 */
using CRM.DAO.interfaces;
using CRM.Entidades.entidades;
using System;
using System.Collections.Generic;
using System.Threading.Tasks;

namespace CRM.DAO.dao
{
    /// <summary>
    /// Classe de DAO da DocumentoDeRelacionamento
    /// </summary>
    public class DocumentoDeRelacionamentoDAO : AbstractDAO<DocumentoDeRelacionamento>
    {
        public DocumentoDeRelacionamentoDAO(ITransactionDB TransactionDB = null, DralaTraController Controller = null) : base(TransactionDB, Controller) { }
        /// <summary>
        /// Retorna um DocumentoDeRelacionamento
        /// </summary>
        /// <param name="IDDocumentoDeRelacionamento">ID do DocumentoDeRelacionamento a ser retornado</param>
        /// <returns>DocumentoDeRelacionamento</returns>
        public DocumentoDeRelacionamento Get(long IDDocumentoDeRelacionamento)
        {
            // The query goes through the current TransactionDB, so the read takes part in the
            // caller's transaction when one was given to the constructor.
            using (ISQLQuery oSQL = Contexto.Util.SQLQueryNewInstance(TransactionDB, true))
            {
                PreparaSQLGet(IDDocumentoDeRelacionamento, oSQL);
                // With a key filter the query gives zero or one row, so OpenFirstOrDefault returns
                // the document or null.
                return oSQL.OpenFirstOrDefault<DocumentoDeRelacionamento>();
            }
        }
        /// <summary>
        /// This has the same query and null-on-missing result as Get, but it runs asynchronously.
        /// </summary>
        public async Task<DocumentoDeRelacionamento> GetAsync(long IDDocumentoDeRelacionamento)
        {
            using (var oSQL = Contexto.Util.SQLQueryNewInstance(TransactionDB, true))
            {
                PreparaSQLGet(IDDocumentoDeRelacionamento, oSQL);
                return await oSQL.OpenFirstOrDefaultAsync<DocumentoDeRelacionamento>();
            }
        }
        
        /// <summary>
        /// Lists the columns by name, so this lookup leaves out the FILIAL alias that the list
        /// queries add, and it has no date filter. An expired document can still be loaded here.
        /// </summary>
        private void PreparaSQLGet(long IDDocumentoDeRelacionamento, ISQLQuery oSQL)
        {
            oSQL.SQL = @"SELECT IDDOCUMENTODERELACIONAMENTO,
                                 DESCRICAO,
                                 IDFILIAL,
                                 DATAINICIOVIGENCIA,
                                 DATAFIMVIGENCIA,
                                 TEXTO,
                                 IDUSUARIO,
                                 DATAHORACADASTRO,
                                 DATAHORAULTIMAALTERACAO
                            FROM DOCUMENTODERELACIONAMENTO
                            WHERE 1 = 1 
                              AND IDDOCUMENTODERELACIONAMENTO = @IDDOCUMENTODERELACIONAMENTO";

            // The key is always bound, because the WHERE clause always refers to the parameter.
            oSQL.ParamByName["IDDOCUMENTODERELACIONAMENTO"] = IDDocumentoDeRelacionamento;
        }
        /// <summary>
        /// Retorna a lista de DocumentoDeRelacionamento
        /// </summary>       
        /// <returns>DocumentosDeRelacionamento</returns>
        public List<DocumentoDeRelacionamento> GetListaDocumentoDeRelacionamento(long? IDDocumentoRelacionamento = null)
        {
            // The optional ID narrows the result to one document. The date filter still applies,
            // so an expired document gives an empty list here while Get would still return it.
            using (ISQLQuery oSQL = Contexto.Util.SQLQueryNewInstance(TransactionDB, true))
            {
                // string.Format has no arguments and the text has no braces, so the SQL passes
                // through unchanged. A document counts as in force when its start date is today or
                // earlier and its end date is null or today or later. The LEFT JOINs keep
                // documents that have no matching branch, and their FILIAL is then null.
                oSQL.SQL = string.Format(@"SELECT IDDOCUMENTODERELACIONAMENTO,
                                                   DOCUMENTODERELACIONAMENTO.DESCRICAO,
                                                   DOCUMENTODERELACIONAMENTO.IDFILIAL,
                                                   DATAINICIOVIGENCIA,
                                                   DATAFIMVIGENCIA,
                                                   TEXTO,
                                                   DOCUMENTODERELACIONAMENTO.IDUSUARIO,
                                                   DATAHORACADASTRO,
                                                   LOCAL.DESCRICAO AS FILIAL
                                              FROM DOCUMENTODERELACIONAMENTO 
                                              LEFT JOIN FILIAL ON FILIAL.IDFILIAL = DOCUMENTODERELACIONAMENTO.IDFILIAL
                                              LEFT JOIN LOCAL ON LOCAL.IDLOCAL = FILIAL.IDFILIAL
                                            WHERE 1 = 1 
                                              AND DATAINICIOVIGENCIA <= CURRENT_DATE
                                              AND(DATAFIMVIGENCIA IS NULL OR DATAFIMVIGENCIA >= CURRENT_DATE)");

                // The clause is appended after the date conditions, so the result must also pass
                // the validity filter.
                if (IDDocumentoRelacionamento.HasValue)
                {
                    oSQL.SQL += @" AND DOCUMENTODERELACIONAMENTO.IDDOCUMENTODERELACIONAMENTO = @IDDOCUMENTODERELACIONAMENTO ";
                    oSQL.ParamByName["IDDOCUMENTODERELACIONAMENTO"] = IDDocumentoRelacionamento.Value;
                }

                return oSQL.Open<DocumentoDeRelacionamento>();
            }
        }

        /// <summary>
        /// Async copy of GetListaDocumentoDeRelacionamento; the SQL, the validity rule and the
        /// optional ID filter are the same.
        /// </summary>
        public async Task<List<DocumentoDeRelacionamento>> GetListaDocumentoDeRelacionamentoAsync(long? IDDocumentoRelacionamento = null)
        {
            using (var oSQL = Contexto.Util.SQLQueryNewInstance(TransactionDB, true))
            {
                oSQL.SQL = string.Format(@"SELECT IDDOCUMENTODERELACIONAMENTO,
                                                   DOCUMENTODERELACIONAMENTO.DESCRICAO,
                                                   DOCUMENTODERELACIONAMENTO.IDFILIAL,
                                                   DATAINICIOVIGENCIA,
                                                   DATAFIMVIGENCIA,
                                                   TEXTO,
                                                   DOCUMENTODERELACIONAMENTO.IDUSUARIO,
                                                   DATAHORACADASTRO,
                                                   LOCAL.DESCRICAO AS FILIAL
                                              FROM DOCUMENTODERELACIONAMENTO 
                                              LEFT JOIN FILIAL ON FILIAL.IDFILIAL = DOCUMENTODERELACIONAMENTO.IDFILIAL
                                              LEFT JOIN LOCAL ON LOCAL.IDLOCAL = FILIAL.IDFILIAL
                                            WHERE 1 = 1 
                                              AND DATAINICIOVIGENCIA <= CURRENT_DATE
                                              AND(DATAFIMVIGENCIA IS NULL OR DATAFIMVIGENCIA >= CURRENT_DATE)");

                // Same optional key filter as the synchronous list: it is only added and bound
                // when an ID is given.
                if (IDDocumentoRelacionamento.HasValue)
                {
                    oSQL.SQL += @" AND DOCUMENTODERELACIONAMENTO.IDDOCUMENTODERELACIONAMENTO = @IDDOCUMENTODERELACIONAMENTO ";
                    oSQL.ParamByName["IDDOCUMENTODERELACIONAMENTO"] = IDDocumentoRelacionamento.Value;
                }

                return await oSQL.OpenAsync<DocumentoDeRelacionamento>();
            }
        }
    }
}
