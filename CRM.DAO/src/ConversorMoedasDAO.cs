/*
 * Stores and reads currency converters in CONVERSORMOEDAS, each pairing an origin and a
 * destination PVMOEDA currency. Every method builds a query through
 * Contexto.Util.SQLQueryNewInstance on the constructor's TransactionDB, binds named parameters,
 * and disposes the query in a using block. Salvar checks the key with GetPorID and then calls the
 * private Inserir or Atualizar. The reads join PVMOEDA twice to add both currency descriptions,
 * and one lookup searches for another converter with the same pair while excluding a given key.
 */
using CRM.Entidades.entidades;
using System.Collections.Generic;
using CRM.DAO.interfaces;

namespace CRM.DAO.dao
{
    public class ConversorMoedasDAO : AbstractDAO<ConversorMoedas>
    {
        public ConversorMoedasDAO(ITransactionDB TransactionDB = null, DralaTraController Controller = null) : base(TransactionDB, Controller)
        {
        }

        /// <summary>
        /// The caller sets IDConversorMoedas, and that value decides between update and insert.
        /// GetPorID inner-joins both PVMOEDA rows, so a stored converter whose origin or
        /// destination currency row is missing reads as absent. Salvar then calls Inserir with a
        /// key that already exists.
        /// </summary>
        public void Salvar(ConversorMoedas ConversorMoedas)
        {

            if (GetPorID(ConversorMoedas.IDConversorMoedas) == null)
                Inserir(ConversorMoedas);
            else Atualizar(ConversorMoedas);
        }

        /// <summary>
        /// Both PVMOEDA joins are inner, so the converter is returned only when both currencies
        /// exist. The USUARIO join is LEFT, so a missing user only leaves NOMEUSUARIO empty.
        /// IDUSUARIOCADASTRO and DATAHORACADASTRO are not selected, so those properties are not
        /// filled by this read.
        /// </summary>
        public ConversorMoedas GetPorID(long IDConversorMoedas)
        {
            using (var SQL = Contexto.Util.SQLQueryNewInstance(TransactionDB))
            {
                SQL.SQL = @"SELECT CM.IDCONVERSORMOEDAS,
                                    CM.IDPVMOEDAORIGEM,
                                    PVMO.DESCRICAO AS DESCRICAOMOEDAORIGEM,
                                    CM.IDPVMOEDADESTINO,
                                    PVMD.DESCRICAO AS DESCRICAOMOEDADESTINO,
                                    U.NOME AS NOMEUSUARIO
                               FROM CONVERSORMOEDAS CM
                          LEFT JOIN USUARIO U ON U.IDUSUARIO = CM.IDUSUARIOCADASTRO
                               JOIN PVMOEDA PVMO ON PVMO.IDPVMOEDA = CM.IDPVMOEDAORIGEM
                               JOIN PVMOEDA PVMD ON PVMD.IDPVMOEDA = CM.IDPVMOEDADESTINO
                              WHERE CM.IDCONVERSORMOEDAS = @IDCONVERSORMOEDAS ";
                SQL.ParamByName["IDCONVERSORMOEDAS"] = IDConversorMoedas;

                return SQL.OpenFirstOrDefault<ConversorMoedas>();
            }
        }

        /// <summary>
        /// The list is ordered by origin currency id only, so converters that share an origin have
        /// no defined order among themselves.
        /// </summary>
        public List<ConversorMoedas> GetListaConversorMoedas()
        {
            using (var SQL = Contexto.Util.SQLQueryNewInstance(TransactionDB))
            {
                SQL.SQL = @"SELECT CM.IDCONVERSORMOEDAS,
                                     CM.IDPVMOEDAORIGEM,
                                     PVMO.DESCRICAO AS DESCRICAOMOEDAORIGEM,
                                     CM.IDPVMOEDADESTINO,
                                     PVMD.DESCRICAO AS DESCRICAOMOEDADESTINO,
                                     U.NOME AS NOMEUSUARIO
                                FROM CONVERSORMOEDAS CM
                           LEFT JOIN USUARIO U ON U.IDUSUARIO = CM.IDUSUARIOCADASTRO
                                JOIN PVMOEDA PVMO ON PVMO.IDPVMOEDA = CM.IDPVMOEDAORIGEM
                                JOIN PVMOEDA PVMD ON PVMD.IDPVMOEDA = CM.IDPVMOEDADESTINO
                            ORDER BY CM.IDPVMOEDAORIGEM";

                return SQL.Open<ConversorMoedas>();
            }
        }

        /// <summary>
        /// Returns a converter other than IDConversorMoedas that has the same origin and
        /// destination, or the default when there is none. Example: converter 5 holds pair (1, 2).
        /// A call with (5, 1, 2) finds nothing unless a second converter also holds (1, 2), while a
        /// call with a new key 9 and (1, 2) returns converter 5. The pair is directional, so (2, 1)
        /// does not match (1, 2).
        /// </summary>
        public ConversorMoedas GetNotIDConversorMoedasByIDPVMoedaOrigemIDPVMoedaDestino(long IDConversorMoedas, long IDPVMoedaOrigem, long IDPVMoedaDestino)
        {
            using (var SQL = Contexto.Util.SQLQueryNewInstance(TransactionDB))
            {
                SQL.SQL = @"SELECT CM.IDCONVERSORMOEDAS,
                                     CM.IDPVMOEDAORIGEM,
                                     PVMO.DESCRICAO AS DESCRICAOMOEDAORIGEM,
                                     CM.IDPVMOEDADESTINO,
                                     PVMD.DESCRICAO AS DESCRICAOMOEDADESTINO,
                                     U.NOME AS NOMEUSUARIO
                                FROM CONVERSORMOEDAS CM
                           LEFT JOIN USUARIO U ON U.IDUSUARIO = CM.IDUSUARIOCADASTRO
                                JOIN PVMOEDA PVMO ON PVMO.IDPVMOEDA = CM.IDPVMOEDAORIGEM
                                JOIN PVMOEDA PVMD ON PVMD.IDPVMOEDA = CM.IDPVMOEDADESTINO
                               WHERE CM.IDCONVERSORMOEDAS != @IDCONVERSORMOEDAS
                                 AND PVMO.IDPVMOEDA = @IDPVMOEDAORIGEM
                                 AND PVMD.IDPVMOEDA = @IDPVMOEDADESTINO";
                // Parameters are bound by name, so the order of these assignments does not have to
                // follow the SQL.
                SQL.ParamByName["IDCONVERSORMOEDAS"] = IDConversorMoedas;
                SQL.ParamByName["IDPVMOEDADESTINO"] = IDPVMoedaDestino;
                SQL.ParamByName["IDPVMOEDAORIGEM"] = IDPVMoedaOrigem;

                return SQL.OpenFirstOrDefault<ConversorMoedas>();
            }
        }

        /// <summary>
        /// The column list puts destination before origin, but values are matched by parameter
        /// name, so each currency still lands in its own column. The key is written from the
        /// entity, and true means exactly one row was inserted.
        /// </summary>
        private bool Inserir(ConversorMoedas ConversorMoedas)
        {
            using (var SQL = Contexto.Util.SQLQueryNewInstance(TransactionDB))
            {
                SQL.SQL = @"INSERT
                                    INTO CONVERSORMOEDAS (IDCONVERSORMOEDAS,		                                                            
		                                                  IDPVMOEDADESTINO,
		                                                  IDPVMOEDAORIGEM,		                                                          		                                                               
		                                                  IDUSUARIOCADASTRO,
		                                                  DATAHORACADASTRO)
	                              VALUES (@IDCONVERSORMOEDAS,
	                                      @IDPVMOEDADESTINO,
	                                      @IDPVMOEDAORIGEM,	                                                                 
	                                      @IDUSUARIOCADASTRO,
	                                      @DATAHORACADASTRO)";
                SQL.ParamByName["IDCONVERSORMOEDAS"] = ConversorMoedas.IDConversorMoedas;
                SQL.ParamByName["IDPVMOEDADESTINO"] = ConversorMoedas.IDPVMoedaDestino;
                SQL.ParamByName["IDPVMOEDAORIGEM"] = ConversorMoedas.IDPVMoedaOrigem;
                SQL.ParamByName["IDUSUARIOCADASTRO"] = ConversorMoedas.IDUsuarioCadastro;
                SQL.ParamByName["DATAHORACADASTRO"] = ConversorMoedas.DataHoraCadastro;

                return SQL.ExecSQL() == 1;
            }
        }

        /// <summary>
        /// The key is set to itself and used in WHERE, so it cannot change here. The currency pair
        /// and the registration user and time are all replaced by the entity's values, and the
        /// method returns false unless exactly one row matched.
        /// </summary>
        private bool Atualizar(ConversorMoedas ConversorMoedas)
        {
            using (var SQL = Contexto.Util.SQLQueryNewInstance(TransactionDB))
            {
                SQL.SQL = @"UPDATE CONVERSORMOEDAS
                                     SET IDCONVERSORMOEDAS = @IDCONVERSORMOEDAS,
                                    	 IDPVMOEDADESTINO = @IDPVMOEDADESTINO,	                                                            
		                                 IDPVMOEDAORIGEM = @IDPVMOEDAORIGEM,                        		                                
		                                 IDUSUARIOCADASTRO = @IDUSUARIOCADASTRO,
                                         DATAHORACADASTRO = @DATAHORACADASTRO
                                  WHERE IDCONVERSORMOEDAS = @IDCONVERSORMOEDAS";
                SQL.ParamByName["IDCONVERSORMOEDAS"] = ConversorMoedas.IDConversorMoedas;
                SQL.ParamByName["IDPVMOEDADESTINO"] = ConversorMoedas.IDPVMoedaDestino;
                SQL.ParamByName["IDPVMOEDAORIGEM"] = ConversorMoedas.IDPVMoedaOrigem;
                SQL.ParamByName["IDUSUARIOCADASTRO"] = ConversorMoedas.IDUsuarioCadastro;
                SQL.ParamByName["DATAHORACADASTRO"] = ConversorMoedas.DataHoraCadastro;

                return SQL.ExecSQL() == 1;
            }
        }

        /// <summary>
        /// This statement removes only the converter row and leaves its quotes in
        /// CONVERSORMOEDASCOTACAO untouched. The affected-row count is discarded.
        /// </summary>
        public void Excluir(long IDConversorMoedas)
        {
            using (var SQL = Contexto.Util.SQLQueryNewInstance(TransactionDB))
            {
                SQL.SQL = "DELETE FROM CONVERSORMOEDAS WHERE IDCONVERSORMOEDAS = @IDCONVERSORMOEDAS";
                SQL.ParamByName["IDCONVERSORMOEDAS"] = IDConversorMoedas;
                SQL.ExecSQL();
            }
        }
    }
}
