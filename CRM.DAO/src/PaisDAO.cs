/*
 * Looks up PAIS rows in two ways: a substring search on NACIONALIDADE, and an async match on
 * CHAVEERP. The Contexto alias pins that name to CRM.DAO.Contexto. Both queries bind their input
 * as parameters and run on the constructor's TransactionDB.
 */
using CRM.DAO;
using CRM.DAO.interfaces;
using CRM.Entidades;
using CRM.DAO.dao;
using CRM.Entidades.entidades;
using System.Collections.Generic;
using System.Threading.Tasks;
using Contexto = CRM.DAO.Contexto;

namespace CRM.DAO.dao
{
    public class PaisDAO : AbstractDAO<Pais>
    {
        public PaisDAO(ITransactionDB TransactionDB = null, DralaTraController Controller = null) : base(TransactionDB, Controller)
        {
        }

        public List<Pais> GetNacionalidade(string q)
        {
            using (ISQLQuery oSQL = Contexto.Util.SQLQueryNewInstance(TransactionDB, true))
            {
                oSQL.SQL = @"SELECT DISTINCT P.IDPAIS,
                                              P.NACIONALIDADE
                                FROM PAIS p
                               WHERE P.NACIONALIDADE LIKE @NACIONALIDADE
                               ORDER BY NACIONALIDADE ASC";
                // The input is wrapped in % for a contains-match, so "bra" becomes "%bra%". A null
                // q becomes "%%" through C# string concatenation, and any % or _ inside q acts as
                // a LIKE wildcard.
                oSQL.ParamByName["NACIONALIDADE"] = "%" + q + "%";

                return oSQL.Open<Pais>();
            }
        }

        public async Task<Pais> GetPorChaveIntegracaoAsync(string chave)
        {
            using (ISQLQuery oSQL = Contexto.Util.SQLQueryNewInstance(TransactionDB, true))
            {
                oSQL.SQL = "SELECT "+ base.GetStringPersistableAttributes() + " FROM PAIS WHERE CHAVEERP = @CHAVEERP";
                oSQL.ParamByName["CHAVEERP"] = chave;
                return await oSQL.OpenFirstOrDefaultAsync<Pais>();
            }
        }
    }
}
