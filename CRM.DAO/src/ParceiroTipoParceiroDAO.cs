/*
 * Reads the partner-type links held in PARCEIROTIPOPARCEIRO for a single partner through the
 * generic AbstractDAO, with one synchronous query on the current transaction.
 */
using CRM.DAO.interfaces;
using CRM.Entidades.entidades;
using System.Collections.Generic;

namespace CRM.DAO.dao
{
    public class ParceiroTipoParceiroDAO : AbstractDAO<Parceirotipoparceiro>
    {
        public ParceiroTipoParceiroDAO(ITransactionDB TransactionDB = null, DralaTraController Controller = null) : base(TransactionDB, Controller)
        {
        }

        public List<Parceirotipoparceiro> GetParceiroTipoParceiroByIDParceiro(long IDParceiro)
        {
            using (ISQLQuery oSQL = Contexto.Util.SQLQueryNewInstance(TransactionDB))
            {
                // GetStringPersistableAttributes gets the alias PTP, the same alias given to the
                // table in the FROM clause.
                oSQL.SQL = $@"SELECT 
                                    {GetStringPersistableAttributes("PTP")} 
                                FROM
                                    PARCEIROTIPOPARCEIRO PTP
                                WHERE 
                                    PTP.IDPARCEIRO = @IDPARCEIRO";
                oSQL.ParamByName["IDPARCEIRO"] = IDParceiro;
                return oSQL.Open<Parceirotipoparceiro>();
            }
        }
    }
}
