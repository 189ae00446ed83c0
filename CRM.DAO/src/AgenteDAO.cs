/*
 * Reads agent records from the AGENTE table. Lookups by ID go through the generic base-class
 * loaders. Both list queries take their columns from GetSQLSelectTabelaAgente, so they map rows to
 * Agente the same way.
 */
using System.Collections.Generic;
using System.Threading.Tasks;
using CRM.DAO.interfaces;
using CRM.Entidades.entidades;

namespace CRM.DAO.dao
{
    public class AgenteDAO : AbstractDAO<Agente>
    {
        public AgenteDAO(ITransactionDB TransactionDB = null, DralaTraController Controller = null)
            : base(TransactionDB, Controller)
        {
        }

        public Agente Get(long idAgente)
        {
            // The as cast yields null instead of throwing if the base loader's result is not an
            // Agente.
            return GetGeneric(idAgente) as Agente;
        }

        public async Task<Agente> GetAsync(long idAgente)
        {
            return await GetGenericAsync(idAgente) as Agente;
        }

        public List<Entidades.entidades.Agente> GetListAtivos()
        {
            using (var oSQL = Contexto.Util.SQLQueryNewInstance(TransactionDB, true, false))
            {
                // COALESCE turns a null ATIVO into 0, so agents with no flag count as inactive and
                // are left out.
                oSQL.SQL = @"SELECT " + GetSQLSelectTabelaAgente() + @"
                              FROM AGENTE
                              WHERE COALESCE(ATIVO, 0) = 1";

                return oSQL.Open<Entidades.entidades.Agente>();
            }
        }

        /// <summary>
        /// Returns a comma-separated column list qualified by Alias, for use in joins. A null or
        /// blank alias falls back to AGENTE, so "AG" yields AG.IDAGENTE, AG.TELEFONE and so on.
        /// </summary>
        public string GetSQLSelectTabelaAgente(string Alias = null)
        {
            if (string.IsNullOrWhiteSpace(Alias))
            {
                Alias = "AGENTE";
            }

            return $@"  {Alias}.IDAGENTE,
                        {Alias}.TELEFONE,
                        {Alias}.TELEFONE2,
                        {Alias}.CELULAR,
                        {Alias}.CELULAR2,
                        {Alias}.NOME,
                        {Alias}.EMAIL,
                        {Alias}.EMAIL2,
                        {Alias}.DATACADASTRO,
                        {Alias}.ATIVO,
                        {Alias}.CNPJ_CPF,
                        {Alias}.ENDERECO,
                        {Alias}.IDCIDADE,
                        {Alias}.OBSERVACAO ";
        }

        public List<Agente> findAgentesAsync()
        {
            using (ISQLQuery oSQL = Contexto.Util.SQLQueryNewInstance(TransactionDB, true, false))
            {
                oSQL.SQL = $@"SELECT {GetSQLSelectTabelaAgente()}
                                      FROM AGENTE
                                     WHERE ATIVO = 1";

                return oSQL.Open<Agente>();
            }
        }
    }
}
