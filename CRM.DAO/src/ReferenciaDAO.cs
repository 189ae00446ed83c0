/*
 * Reads and removes partner references stored in REFERENCIA. A row counts as bank or commercial
 * when a REFERENCIABANCARIA or REFERENCIACOMERCIAL row shares its id, and as personal otherwise.
 * The synchronous query returns only personal references, while the asynchronous one returns all
 * of them tagged with their kind.
 */
using CRM.DAO.interfaces;
using CRM.Entidades.entidades;
using System.Collections.Generic;
using System.Threading.Tasks;

namespace CRM.DAO.dao
{
    public class ReferenciaDAO : AbstractDAO<Referencia>
    {
        public ReferenciaDAO(ITransactionDB TransactionDB = null, DralaTraController Controller = null)
            : base(TransactionDB, Controller) { }

        public List<Referencia> GetReferenciasPessoaisByIDParceiro(long IDParceiro)
        {
            using (ISQLQuery oSQL = Contexto.Util.SQLQueryNewInstance(TransactionDB, true, false))
            {
                // The two NOT EXISTS checks keep only references with no bank or commercial row
                // sharing their id. This is the same rule that tags a row PESSOAL in the
                // asynchronous query.
                oSQL.SQL = $@"SELECT 
                                    {GetStringPersistableAttributes("R")} 
                                FROM
                                    REFERENCIA R
                                WHERE 
                                    NOT EXISTS(SELECT 1 FROM REFERENCIABANCARIA RB WHERE RB.IDREFERENCIABANCARIA = R.IDREFERENCIA )
                                    AND NOT EXISTS(SELECT 1 FROM REFERENCIACOMERCIAL RC WHERE RC.IDREFERENCIACOMERCIAL = R.IDREFERENCIA )
                                    AND R.IDPARCEIRO = @IDPARCEIRO";
                oSQL.ParamByName["IDPARCEIRO"] = IDParceiro;
                return oSQL.Open<Referencia>();
            }
        }

        public async Task<List<Referencia>> GetReferenciasByIDParceiroAsync(long IDParceiro)
        {
            using (ISQLQuery oSQL = Contexto.Util.SQLQueryNewInstance(TransactionDB, true, false))
            {
                // The CASE checks bank before commercial, so a reference with rows in both tables
                // is tagged BANCARIA, and one with neither is PESSOAL. TIPO is appended after the
                // persistable column list.
                oSQL.SQL = $@"SELECT 
                                    {GetStringPersistableAttributes("R")},
                                CASE
                                    WHEN (SELECT COUNT(1) > 0 FROM REFERENCIABANCARIA RF WHERE RF.IDREFERENCIABANCARIA = R.IDREFERENCIA) THEN 'BANCARIA'
                                    WHEN (SELECT COUNT(1) > 0 FROM REFERENCIACOMERCIAL RC WHERE RC.IDREFERENCIACOMERCIAL = R.IDREFERENCIA) THEN 'COMERCIAL'
                                    ELSE 'PESSOAL' 
                                END AS TIPO
                                FROM
                                    REFERENCIA R
                                WHERE R.IDPARCEIRO = @IDPARCEIRO";
                oSQL.ParamByName["IDPARCEIRO"] = IDParceiro;
                // The await sits inside the using block, so the query is disposed only after the
                // rows have been read.
                return await oSQL.OpenAsync<Referencia>(false);
            }
        }

        /// <summary>
        /// Passes the id to the inherited Remove. Nothing here touches REFERENCIABANCARIA or
        /// REFERENCIACOMERCIAL rows that share the id.
        /// </summary>
        public void Remover(long IDReferencia)
        {
            Remove(IDReferencia);
        }
    }
}
