/*
 * Lists the commercial references of a partner. A commercial reference is a REFERENCIACOMERCIAL
 * row whose IDREFERENCIACOMERCIAL equals the IDREFERENCIA of a REFERENCIA row, and the partner
 * filter is applied to that REFERENCIA row.
 */
using CRM.DAO.interfaces;
using CRM.Entidades.entidades;
using System.Collections.Generic;

namespace CRM.DAO.dao
{
    public class ReferenciaComercialDAO : AbstractDAO<ReferenciaComercial>
    {
        public ReferenciaComercialDAO(ITransactionDB TransactionDB = null, DralaTraController Controller = null)
            : base(TransactionDB, Controller) { }

        public List<ReferenciaComercial> GetReferenciasComerciaisByIDParceiro(long IDParceiro)
        {
            using (ISQLQuery oSQL = Contexto.Util.SQLQueryNewInstance(TransactionDB, true, false))
            {
                // Only REFERENCIACOMERCIAL columns are selected, through the list the inherited
                // GetStringPersistableAttributes builds for alias RC; the join to REFERENCIA
                // serves only the partner filter.
                oSQL.SQL = $@"SELECT 
                                    {GetStringPersistableAttributes("RC")} 
                                FROM
                                    REFERENCIACOMERCIAL RC
                                INNER JOIN REFERENCIA R ON R.IDREFERENCIA = RC.IDREFERENCIACOMERCIAL
                                WHERE 
                                    R.IDPARCEIRO = @IDPARCEIRO";
                oSQL.ParamByName["IDPARCEIRO"] = IDParceiro;
                return oSQL.Open<ReferenciaComercial>();
            }
        }
    }
}
