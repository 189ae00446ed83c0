/*
 * Reads TESTEUNITARIOCATEGORIAPARAMETRO rows, selecting only IDTESTEUNITARIOCATEGORIAPARAMETRO and
 * NOME, either one row by ID or a list by a name fragment; each method writes its own SQL and
 * opens and disposes its own ISQLQuery on the DAO's TransactionDB.
 */
using CRM.DAO.interfaces;
using System.Collections.Generic;
using CRM.Entidades.entidades;

namespace CRM.DAO.dao
{
    /// <summary>
    /// Classe DAO para a tabela TESTEUNITARIOCATEGORIAPARAMETRO
    /// </summary>
    public class TesteUnitarioCategoriaParametroDAO : AbstractDAO<TesteUnitarioCategoriaParametro>
    {
        /// <summary>
        /// Construtor da classe TesteUnitarioCategoriaParametroDAO
        /// </summary>
        /// <param name="TransactionDB"></param>
        /// <param name="Controller"></param>
        public TesteUnitarioCategoriaParametroDAO(ITransactionDB TransactionDB = null, DralaTraController Controller = null) : base(TransactionDB, Controller)
        {
        }

        /// <summary>
        /// Método para buscar um objeto TesteUnitarioCategoriaParametro
        /// </summary>
        /// <param name="IDTesteUnitarioCategoriaParametro"></param>
        /// <returns></returns>
        public TesteUnitarioCategoriaParametro Get(long IDTesteUnitarioCategoriaParametro)
        {
            using (ISQLQuery oSQL = Contexto.Util.SQLQueryNewInstance(TransactionDB))
            {
                oSQL.SQL = @"SELECT 
 	                                IDTESTEUNITARIOCATEGORIAPARAMETRO, 
 	                                NOME 
                                FROM 
	                                TESTEUNITARIOCATEGORIAPARAMETRO
                                WHERE
	                                IDTESTEUNITARIOCATEGORIAPARAMETRO = @IDTESTEUNITARIOCATEGORIAPARAMETRO";

                oSQL.ParamByName["IDTESTEUNITARIOCATEGORIAPARAMETRO"] = IDTesteUnitarioCategoriaParametro;
                // Only the first mapped row is returned; GetListByNome below is the method that
                // returns every match.
                return oSQL.OpenFirstOrDefault<TesteUnitarioCategoriaParametro>();
            }
        }

        public List<TesteUnitarioCategoriaParametro> GetListByNome(string Nome)
        {
            using (ISQLQuery oSQL = Contexto.Util.SQLQueryNewInstance(TransactionDB))
            {
                oSQL.SQL = @"SELECT 
 	                                IDTESTEUNITARIOCATEGORIAPARAMETRO, 
 	                                NOME 
                                FROM 
	                                TESTEUNITARIOCATEGORIAPARAMETRO
                                WHERE
	                                NOME ILIKE @NOME";
                // Wrapping the term in % makes ILIKE, PostgreSQL's case-insensitive LIKE, match it
                // anywhere in NOME: "mil" finds "Milho". A null Nome concatenates as empty, giving
                // "%%", which matches every non-null name. A % or _ typed in Nome also acts as a
                // wildcard.
                oSQL.ParamByName["NOME"] = "%" + Nome + "%";
                
                return oSQL.Open<TesteUnitarioCategoriaParametro>();
            }
        }
    }
}
