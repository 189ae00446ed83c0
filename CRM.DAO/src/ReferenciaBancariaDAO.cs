/*
 * Lists the bank references of a partner. A bank reference is a REFERENCIABANCARIA row whose
 * IDREFERENCIABANCARIA equals the IDREFERENCIA of a REFERENCIA row, and the partner filter is
 * applied to that REFERENCIA row.
 */
using CRM.DAO.interfaces;
using CRM.Entidades.entidades;
using System.Collections.Generic;

namespace CRM.DAO.dao
{
    public class ReferenciaBancariaDAO : AbstractDAO<ReferenciaBancaria>
    {
        public ReferenciaBancariaDAO(ITransactionDB TransactionDB = null, DralaTraController Controller = null)
            : base(TransactionDB, Controller) { }

        public List<ReferenciaBancaria> GetReferenciasBancariaByIDParceiro(long IDParceiro)
        {
            using (ISQLQuery oSQL = Contexto.Util.SQLQueryNewInstance(TransactionDB, true, false))
            {
                // Only REFERENCIABANCARIA columns are selected, through the list the inherited
                // GetStringPersistableAttributes builds for alias RB; the join to REFERENCIA
                // serves only the partner filter.
                oSQL.SQL = $@"SELECT 
                                    {GetStringPersistableAttributes("RB")} 
                                FROM
                                    REFERENCIABANCARIA RB
                                INNER JOIN REFERENCIA R ON R.IDREFERENCIA = RB.IDREFERENCIABANCARIA
                                WHERE 
                                    R.IDPARCEIRO = @IDPARCEIRO";
                oSQL.ParamByName["IDPARCEIRO"] = IDParceiro;
                return oSQL.Open<ReferenciaBancaria>();
            }
        }
    }
}
