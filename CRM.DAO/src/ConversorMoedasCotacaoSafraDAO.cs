/*
 * Reads and writes rows of CONVERSORMOEDASCOTACAOSAFRA by running SQL text on query objects from
 * Contexto.Util. Each query object is built with the TransactionDB given to the constructor, which
 * is null by default. Salvar looks the row up with GetPorID and then sends it to the private
 * Inserir or Atualizar, so the two private writers are reached only through Salvar. Excluir is the
 * other write path. Three readers return one link by its own ID, every link, or the links of one
 * rate, mapping the selected columns onto ConversorMoedasCotacaoSafra. Each method opens and
 * disposes its own query object, so no query state is kept between calls.
 */
using CRM.Entidades.entidades;
using System.Collections.Generic;
using CRM.DAO.interfaces;

namespace CRM.DAO.dao
{
    /// <summary>
    /// Links an exchange rate to a crop season. One rate can hold several such links.
    /// </summary>
    public class ConversorMoedasCotacaoSafraDAO : AbstractDAO<ConversorMoedasCotacaoSafra>
    {
        /// <summary>
        /// Both arguments are passed unchanged to AbstractDAO, and TransactionDB is later handed to
        /// every query object this class creates.
        /// </summary>
        public ConversorMoedasCotacaoSafraDAO(ITransactionDB TransactionDB = null, DralaTraController Controller = null) : base(TransactionDB, Controller)
        {
        }

        /// <summary>
        /// Upsert keyed on IDConversorMoedasCotacaoSafra: insert when no row has that ID, otherwise
        /// overwrite. The ID must already be set, because Inserir writes it as given.
        /// </summary>
        public void Salvar(ConversorMoedasCotacaoSafra ConversorMoedasCotacaoSafra)
        {

            // Each save first runs a full SELECT through GetPorID. A null result, meaning no row
            // has this ID, chooses the insert path, and any found row chooses the update path.
            if (GetPorID(ConversorMoedasCotacaoSafra.IDConversorMoedasCotacaoSafra) == null)
                Inserir(ConversorMoedasCotacaoSafra);
            else Atualizar(ConversorMoedasCotacaoSafra);
        }

        public ConversorMoedasCotacaoSafra GetPorID(long IDConversorMoedasCotacaoSafra)
        {
            // The using block disposes the query object when the method leaves it, including
            // through the return inside it.
            using (var SQL = Contexto.Util.SQLQueryNewInstance(TransactionDB))
            {
                // The user join is LEFT, so a link whose registering user row is missing is still
                // found.
                SQL.SQL = @"SELECT CM.IDCONVERSORMOEDASCOTACAOSAFRA,
                                    CM.IDCONVERSORMOEDASCOTACAO,
                                    CM.IDSAFRA,
                                    CM.IDUSUARIOCADASTRO,
                                    CM.DATAHORACADASTRO,
                                    U.NOME AS NOMEUSUARIO
                           FROM CONVERSORMOEDASCOTACAOSAFRA CM
                      LEFT JOIN USUARIO U ON U.IDUSUARIO = CM.IDUSUARIOCADASTRO
                          WHERE CM.IDCONVERSORMOEDASCOTACAOSAFRA = @IDCONVERSORMOEDASCOTACAOSAFRA ";
                // The ID is bound as a named parameter instead of being written into the SQL text.
                SQL.ParamByName["IDCONVERSORMOEDASCOTACAOSAFRA"] = IDConversorMoedasCotacaoSafra;

                // Salvar reads a null result here as "no such row", so this call decides between
                // insert and update.
                return SQL.OpenFirstOrDefault<ConversorMoedasCotacaoSafra>();
            }
        }

        public List<ConversorMoedasCotacaoSafra> GetListaConversorMoedasCotacaoSafra()
        {
            using (var SQL = Contexto.Util.SQLQueryNewInstance(TransactionDB))
            {
                // The registration user ID and time are not selected, so those properties stay at
                // their defaults in every listed item.
                SQL.SQL = @"SELECT CMCS.IDCONVERSORMOEDASCOTACAOSAFRA,
                                     CMCS.IDCONVERSORMOEDASCOTACAO,
                                     CMCS.IDSAFRA,
                                     U.NOME AS NOMEUSUARIO
                                FROM CONVERSORMOEDASCOTACAOSAFRA CMCS
                           LEFT JOIN USUARIO U ON U.IDUSUARIO = CMCS.IDUSUARIOCADASTRO";

                // There is no WHERE or ORDER BY, so every link in the table is returned, in
                // whatever order the database yields.
                return SQL.Open<ConversorMoedasCotacaoSafra>();
            }
        }

        /// <summary>
        /// Gathers every season link of one rate. For example, if rate 7 has links 10 and 11 to two
        /// seasons, both rows come back. For a rate ID that matches nothing, no rows come back.
        /// </summary>
        public List<ConversorMoedasCotacaoSafra> GetListaByIDConversorMoedasCotacao(long IDConversorMoedasCotacao)
        {
            using (var SQL = Contexto.Util.SQLQueryNewInstance(TransactionDB))
            {
                // The inner join to CONVERSORMOEDASCOTACAO leaves out links whose rate row does
                // not exist.
                SQL.SQL = @"SELECT CMCS.IDCONVERSORMOEDASCOTACAOSAFRA,
                                     CMCS.IDCONVERSORMOEDASCOTACAO,
                                     CMCS.IDSAFRA,
                                     U.NOME AS NOMEUSUARIO
                                FROM CONVERSORMOEDASCOTACAOSAFRA CMCS
                           LEFT JOIN USUARIO U ON U.IDUSUARIO = CMCS.IDUSUARIOCADASTRO
                                JOIN CONVERSORMOEDASCOTACAO CMC ON CMC.IDCONVERSORMOEDASCOTACAO = CMCS.IDCONVERSORMOEDASCOTACAO
                               WHERE CMC.IDCONVERSORMOEDASCOTACAO = @IDCONVERSORMOEDASCOTACAO";
                // The filter uses the joined CMC column, which equals
                // CMCS.IDCONVERSORMOEDASCOTACAO through the join condition.
                SQL.ParamByName["IDCONVERSORMOEDASCOTACAO"] = IDConversorMoedasCotacao;

                return SQL.Open<ConversorMoedasCotacaoSafra>();
            }
        }

        private bool Inserir(ConversorMoedasCotacaoSafra ConversorMoedasCotacaoSafra)
        {
            using (var SQL = Contexto.Util.SQLQueryNewInstance(TransactionDB))
            {
                // The registration user and time are written exactly as they are on the entity.
                // Nothing here fills in the current user or the current time.
                SQL.SQL = @"INSERT
                                    INTO CONVERSORMOEDASCOTACAOSAFRA (IDCONVERSORMOEDASCOTACAOSAFRA,		                                                            
		                                                              IDCONVERSORMOEDASCOTACAO,
		                                                              IDSAFRA,		                                                          		                                                               
		                                                              IDUSUARIOCADASTRO,
		                                                              DATAHORACADASTRO)
	                              VALUES (@IDCONVERSORMOEDASCOTACAOSAFRA,
	                                      @IDCONVERSORMOEDASCOTACAO,
	                                      @IDSAFRA,	                                                                 
	                                      @IDUSUARIOCADASTRO,
	                                      @DATAHORACADASTRO)";
                SQL.ParamByName["IDCONVERSORMOEDASCOTACAOSAFRA"] = ConversorMoedasCotacaoSafra.IDConversorMoedasCotacaoSafra;
                SQL.ParamByName["IDCONVERSORMOEDASCOTACAO"] = ConversorMoedasCotacaoSafra.IDConversorMoedasCotacao;
                SQL.ParamByName["IDSAFRA"] = ConversorMoedasCotacaoSafra.IDSafra;
                SQL.ParamByName["IDUSUARIOCADASTRO"] = ConversorMoedasCotacaoSafra.IDUsuarioCadastro;
                SQL.ParamByName["DATAHORACADASTRO"] = ConversorMoedasCotacaoSafra.DataHoraCadastro;

                // True only when exactly one row was inserted.
                return SQL.ExecSQL() == 1;
            }
        }

        private bool Atualizar(ConversorMoedasCotacaoSafra ConversorMoedasCotacaoSafra)
        {
            using (var SQL = Contexto.Util.SQLQueryNewInstance(TransactionDB))
            {
                // The SET list writes the key column with the same value it is matched on. It also
                // overwrites the registration user and time, so an update meant to change only the
                // season must carry the original registration values on the entity or they are
                // replaced.
                SQL.SQL = @"UPDATE CONVERSORMOEDASCOTACAOSAFRA
                                     SET IDCONVERSORMOEDASCOTACAOSAFRA = @IDCONVERSORMOEDASCOTACAOSAFRA,
                                    	 IDCONVERSORMOEDASCOTACAO = @IDCONVERSORMOEDASCOTACAO,	                                                            
		                                 IDSAFRA = @IDSAFRA,                        		                                
		                                 IDUSUARIOCADASTRO = @IDUSUARIOCADASTRO,
                                         DATAHORACADASTRO = @DATAHORACADASTRO
                                  WHERE IDCONVERSORMOEDASCOTACAOSAFRA = @IDCONVERSORMOEDASCOTACAOSAFRA";
                SQL.ParamByName["IDCONVERSORMOEDASCOTACAOSAFRA"] = ConversorMoedasCotacaoSafra.IDConversorMoedasCotacaoSafra;
                SQL.ParamByName["IDCONVERSORMOEDASCOTACAO"] = ConversorMoedasCotacaoSafra.IDConversorMoedasCotacao;
                SQL.ParamByName["IDSAFRA"] = ConversorMoedasCotacaoSafra.IDSafra;
                SQL.ParamByName["IDUSUARIOCADASTRO"] = ConversorMoedasCotacaoSafra.IDUsuarioCadastro;
                SQL.ParamByName["DATAHORACADASTRO"] = ConversorMoedasCotacaoSafra.DataHoraCadastro;

                // As in Inserir, this is true only when exactly one row changed, and Salvar does
                // not read the result.
                return SQL.ExecSQL() == 1;
            }
        }

        public void Excluir(long IDConversorMoedasCotacaoSafra)
        {
            using (var SQL = Contexto.Util.SQLQueryNewInstance(TransactionDB))
            {
                // Removes only the season link. The rate it points to is untouched.
                SQL.SQL = "DELETE FROM CONVERSORMOEDASCOTACAOSAFRA WHERE IDCONVERSORMOEDASCOTACAOSAFRA = @IDCONVERSORMOEDASCOTACAOSAFRA";
                SQL.ParamByName["IDCONVERSORMOEDASCOTACAOSAFRA"] = IDConversorMoedasCotacaoSafra;
                // The affected-row count is not checked, so deleting an ID that has no row
                // finishes without any signal to the caller.
                SQL.ExecSQL();
            }
        }
    }
}
