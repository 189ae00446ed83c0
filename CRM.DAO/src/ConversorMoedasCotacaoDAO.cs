/*
 * Reads and writes currency quotes in CONVERSORMOEDASCOTACAO, each tied to a converter in
 * CONVERSORMOEDAS through IDCONVERSORMOEDAS. Every method gets its own query object from
 * Contexto.Util.SQLQueryNewInstance using the constructor's TransactionDB, sets the SQL and named
 * parameters, runs it, and disposes the object when its using block ends. Salvar is the write
 * entry point: it looks the key up through Get and then calls the private Inserir or Atualizar.
 * The two lookups by currency pair and reference time return the most recent quote not later than
 * that time, and one of them is also limited to a single safra.
 */
namespace CRM.DAO.dao
{
    using CRM.Entidades.entidades;
    using System.Collections.Generic;
    using System;
    using CRM.DAO.interfaces;

    public class ConversorMoedasCotacaoDAO : AbstractDAO<ConversorMoedasCotacao>
    {
        /// <summary>
        /// Both optional arguments go straight to the base class. TransactionDB is what every
        /// method below passes to SQLQueryNewInstance, so all statements of one instance run
        /// against the same transaction object.
        /// </summary>
        public ConversorMoedasCotacaoDAO(ITransactionDB TransactionDB = null, DralaTraController Controller = null) : base(TransactionDB, Controller)
        {
        }

        /// <summary>
        /// Upsert by key. The caller must already have set IDConversorMoedasCotacao, because
        /// Inserir writes that value as the key. If Get finds a row with that key, the row is
        /// overwritten; otherwise a new row is inserted. The true/false from Inserir or Atualizar
        /// is not passed on, since this method returns void.
        /// </summary>
        public void Salvar(ConversorMoedasCotacao ConversorMoedasCotacao)
        {

            if (Get(ConversorMoedasCotacao.IDConversorMoedasCotacao) == null)
                Inserir(ConversorMoedasCotacao);
            else Atualizar(ConversorMoedasCotacao);
        }

        /// <summary>
        /// The LEFT JOIN keeps the quote even when IDUSUARIOCADASTRO has no USUARIO row, in which
        /// case NOMEUSUARIO is left empty. When no quote has the key, OpenFirstOrDefault yields the
        /// default, and Salvar treats that as not yet stored.
        /// </summary>
        public ConversorMoedasCotacao Get(long IDConversorMoedasCotacao)
        {
            using (var SQL = Contexto.Util.SQLQueryNewInstance(TransactionDB))
            {
                SQL.SQL = @"SELECT CMDC.IDCONVERSORMOEDASCOTACAO,
                                     CMDC.IDCONVERSORMOEDAS,                                 
	                                 CMDC.VALORCOTACAO,	
                                     CMDC.DATAHORACOTACAO,
	                                 CMDC.IDUSUARIOCADASTRO,
	                                 CMDC.DATAHORACADASTRO,
                                     U.NOME AS NOMEUSUARIO
                                FROM CONVERSORMOEDASCOTACAO CMDC                                        
                           LEFT JOIN USUARIO U ON U.IDUSUARIO = CMDC.IDUSUARIOCADASTRO
                               WHERE CMDC.IDCONVERSORMOEDASCOTACAO = @IDCONVERSORMOEDASCOTACAO";
                SQL.ParamByName["IDCONVERSORMOEDASCOTACAO"] = IDConversorMoedasCotacao;

                return SQL.OpenFirstOrDefault<ConversorMoedasCotacao>();
            }
        }

        /// <summary>
        /// Returns every quote of every converter. There is no ORDER BY, so the list comes back in
        /// whatever order the database produces.
        /// </summary>
        public List<ConversorMoedasCotacao> GetListaConversorMoedasCotacao()
        {
            using (var SQL = Contexto.Util.SQLQueryNewInstance(TransactionDB))
            {
                SQL.SQL = @"SELECT CMDC.IDCONVERSORMOEDASCOTACAO,
                                     CMDC.IDCONVERSORMOEDAS,                                 
	                                 CMDC.VALORCOTACAO,	
                                     CMDC.DATAHORACOTACAO,
	                                 CMDC.IDUSUARIOCADASTRO,
	                                 CMDC.DATAHORACADASTRO,
                                     U.NOME AS NOMEUSUARIO
                                FROM CONVERSORMOEDASCOTACAO CMDC                                        
                           LEFT JOIN USUARIO U ON U.IDUSUARIO = CMDC.IDUSUARIOCADASTRO";

                return SQL.Open<ConversorMoedasCotacao>();
            }
        }

        /// <summary>
        /// The inner JOIN to CONVERSORMOEDAS filters on the converter's key, which equals the
        /// quote's own IDCONVERSORMOEDAS, so the result is the quotes of one converter. A quote
        /// whose converter row does not exist is left out, and no ORDER BY is applied.
        /// </summary>
        public List<ConversorMoedasCotacao> GetListaByIDConversorMoedas(long IDConversorMoedas)
        {
            using (var SQL = Contexto.Util.SQLQueryNewInstance(TransactionDB))
            {
                SQL.SQL = @"SELECT CMDC.IDCONVERSORMOEDASCOTACAO,
                                     CMDC.IDCONVERSORMOEDAS,                                 
	                                 CMDC.VALORCOTACAO,	
                                     CMDC.DATAHORACOTACAO,
	                                 CMDC.IDUSUARIOCADASTRO,
	                                 CMDC.DATAHORACADASTRO,
                                     U.NOME AS NOMEUSUARIO
                                FROM CONVERSORMOEDASCOTACAO CMDC
                                JOIN CONVERSORMOEDAS CM ON CM.IDCONVERSORMOEDAS = CMDC.IDCONVERSORMOEDAS
                           LEFT JOIN USUARIO U ON U.IDUSUARIO = CMDC.IDUSUARIOCADASTRO
                               WHERE CM.IDCONVERSORMOEDAS = @IDCONVERSORMOEDAS";
                SQL.ParamByName["IDCONVERSORMOEDAS"] = IDConversorMoedas;

                return SQL.Open<ConversorMoedasCotacao>();
            }
        }

        /// <summary>
        /// The key value comes from the entity and is not generated here. ExecSQL's affected-row
        /// count is compared with 1, so true means exactly one row was written.
        /// </summary>
        private bool Inserir(ConversorMoedasCotacao ConversorMoedasCotacao)
        {
            using (var SQL = Contexto.Util.SQLQueryNewInstance(TransactionDB))
            {
                SQL.SQL = @"INSERT
                                    INTO CONVERSORMOEDASCOTACAO (IDCONVERSORMOEDASCOTACAO,		                                                            
		                                                         IDCONVERSORMOEDAS,
		                                                         VALORCOTACAO,	
                                                                 DATAHORACOTACAO,
		                                                         IDUSUARIOCADASTRO,
		                                                         DATAHORACADASTRO)
	                              VALUES (@IDCONVERSORMOEDASCOTACAO,
	                                      @IDCONVERSORMOEDAS,
	                                      @VALORCOTACAO,	
                                          @DATAHORACOTACAO,
	                                      @IDUSUARIOCADASTRO,
	                                      @DATAHORACADASTRO)";
                SQL.ParamByName["IDCONVERSORMOEDASCOTACAO"] = ConversorMoedasCotacao.IDConversorMoedasCotacao;
                SQL.ParamByName["IDCONVERSORMOEDAS"] = ConversorMoedasCotacao.IDConversorMoedas;
                SQL.ParamByName["VALORCOTACAO"] = ConversorMoedasCotacao.ValorCotacao;
                SQL.ParamByName["DATAHORACOTACAO"] = ConversorMoedasCotacao.DataHoraCotacao;
                SQL.ParamByName["IDUSUARIOCADASTRO"] = ConversorMoedasCotacao.IDUsuarioCadastro;
                SQL.ParamByName["DATAHORACADASTRO"] = ConversorMoedasCotacao.DataHoraCadastro;

                return SQL.ExecSQL() == 1;
            }
        }

        /// <summary>
        /// The key appears in both SET and WHERE with the same parameter, so it is rewritten to its
        /// current value and cannot be changed by this method. All other columns, including the
        /// registration user and time, are overwritten from the entity. The method returns false
        /// unless exactly one row matched.
        /// </summary>
        private bool Atualizar(ConversorMoedasCotacao ConversorMoedasCotacao)
        {
            using (var SQL = Contexto.Util.SQLQueryNewInstance(TransactionDB))
            {
                SQL.SQL = @"UPDATE CONVERSORMOEDASCOTACAO
                                     SET IDCONVERSORMOEDASCOTACAO = @IDCONVERSORMOEDASCOTACAO,
                                    	 IDCONVERSORMOEDAS = @IDCONVERSORMOEDAS,	                                                            
		                                 VALORCOTACAO = @VALORCOTACAO,      
                                         DATAHORACOTACAO = @DATAHORACOTACAO,
		                                 IDUSUARIOCADASTRO = @IDUSUARIOCADASTRO,
                                         DATAHORACADASTRO = @DATAHORACADASTRO
                                  WHERE IDCONVERSORMOEDASCOTACAO = @IDCONVERSORMOEDASCOTACAO";
                SQL.ParamByName["IDCONVERSORMOEDASCOTACAO"] = ConversorMoedasCotacao.IDConversorMoedasCotacao;
                SQL.ParamByName["IDCONVERSORMOEDAS"] = ConversorMoedasCotacao.IDConversorMoedas;
                SQL.ParamByName["VALORCOTACAO"] = ConversorMoedasCotacao.ValorCotacao;
                SQL.ParamByName["DATAHORACOTACAO"] = ConversorMoedasCotacao.DataHoraCotacao;
                SQL.ParamByName["IDUSUARIOCADASTRO"] = ConversorMoedasCotacao.IDUsuarioCadastro;
                SQL.ParamByName["DATAHORACADASTRO"] = ConversorMoedasCotacao.DataHoraCadastro;

                return SQL.ExecSQL() == 1;
            }
        }

        /// <summary>
        /// The affected-row count is discarded, so deleting a key that does not exist completes
        /// without any signal.
        /// </summary>
        public void Excluir(long IDConversorMoedasCotacao)
        {
            using (var SQL = Contexto.Util.SQLQueryNewInstance(TransactionDB))
            {
                SQL.SQL = "DELETE FROM CONVERSORMOEDASCOTACAO WHERE IDCONVERSORMOEDASCOTACAO = @IDCONVERSORMOEDASCOTACAO";
                SQL.ParamByName["IDCONVERSORMOEDASCOTACAO"] = IDConversorMoedasCotacao;
                SQL.ExecSQL();
            }
        }

        /// <summary>
        /// Picks the latest quote for the origin/destination currency pair at or before
        /// DataHoraReferencia: rows are sorted newest first and OpenFirstOrDefault keeps the first
        /// one. Example: with quotes at 08:00, 12:00 and 18:00 and a reference of 15:00, the 12:00
        /// row is returned; with a reference of 07:00 nothing qualifies and the default comes back.
        /// Only the four selected columns are filled. Two quotes with the same DATAHORACOTACAO have
        /// no defined order between them.
        /// </summary>
        public ConversorMoedasCotacao GetPorIDMoedaOrigemIDMoedaDestinoDataHoraReferencia(long IDPVMoedaOrigem, long IDPVMoedaDestino, DateTime DataHoraReferencia)
        {
            using (var SQL = Contexto.Util.SQLQueryNewInstance(TransactionDB))
            {
                SQL.SQL = @"SELECT DISTINCT CMC.IDCONVERSORMOEDASCOTACAO, 	
			                                 CMC.IDCONVERSORMOEDAS,
			                                 CMC.DATAHORACOTACAO,
			                                 CMC.VALORCOTACAO
		                                FROM CONVERSORMOEDASCOTACAO CMC	
		                                JOIN CONVERSORMOEDAS CM ON CM.IDCONVERSORMOEDAS = CMC.IDCONVERSORMOEDAS		  
                                       WHERE CM.IDPVMOEDAORIGEM = @IDPVMOEDAORIGEM
	                                     AND CM.IDPVMOEDADESTINO = @IDPVMOEDADESTINO
	                                     AND CMC.DATAHORACOTACAO <= @DATAHORAREFERENCIA
                                    ORDER BY CMC.DATAHORACOTACAO DESC";
                SQL.ParamByName["IDPVMOEDAORIGEM"] = IDPVMoedaOrigem;
                SQL.ParamByName["IDPVMOEDADESTINO"] = IDPVMoedaDestino;
                SQL.ParamByName["DATAHORAREFERENCIA"] = DataHoraReferencia;

                return SQL.OpenFirstOrDefault<ConversorMoedasCotacao>();
            }
        }

        /// <summary>
        /// Uses the same newest-not-after-reference rule, but the inner JOIN to
        /// CONVERSORMOEDASCOTACAOSAFRA keeps only quotes linked to IDSafra. A quote with no link to
        /// that safra is skipped even if it is the latest overall. DISTINCT collapses repeated rows
        /// when the link table holds the same quote and safra more than once.
        /// </summary>
        public ConversorMoedasCotacao GetPorIDMoedaOrigemIDMoedaDestinoIDSafraDataHoraReferencia(long IDPVMoedaOrigem, long IDPVMoedaDestino, long IDSafra, DateTime DataHoraReferencia)
        {
            using (var SQL = Contexto.Util.SQLQueryNewInstance(TransactionDB))
            {
                SQL.SQL = @"SELECT DISTINCT CMC.IDCONVERSORMOEDASCOTACAO, 	
			                                 CMC.IDCONVERSORMOEDAS,
			                                 CMC.DATAHORACOTACAO,
			                                 CMC.VALORCOTACAO
		                                FROM CONVERSORMOEDASCOTACAO CMC	
		                                JOIN CONVERSORMOEDAS CM ON CM.IDCONVERSORMOEDAS = CMC.IDCONVERSORMOEDAS	
                                        JOIN CONVERSORMOEDASCOTACAOSAFRA CMCS ON CMCS.IDCONVERSORMOEDASCOTACAO = CMC.IDCONVERSORMOEDASCOTACAO
                                       WHERE CM.IDPVMOEDAORIGEM = @IDPVMOEDAORIGEM
	                                     AND CM.IDPVMOEDADESTINO = @IDPVMOEDADESTINO
                                         AND CMCS.IDSAFRA = @IDSAFRA
	                                     AND CMC.DATAHORACOTACAO <= @DATAHORAREFERENCIA
                                    ORDER BY CMC.DATAHORACOTACAO DESC";

                SQL.ParamByName["IDPVMOEDAORIGEM"] = IDPVMoedaOrigem;
                SQL.ParamByName["IDPVMOEDADESTINO"] = IDPVMoedaDestino;
                SQL.ParamByName["IDSAFRA"] = IDSafra;
                SQL.ParamByName["DATAHORAREFERENCIA"] = DataHoraReferencia;

                return SQL.OpenFirstOrDefault<ConversorMoedasCotacao>();
            }
        }
    }
}
