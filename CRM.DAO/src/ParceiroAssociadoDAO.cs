/*
 * Reads the Parceiroassociado record linked to a partner, in a blocking form and an awaitable form
 * that issue the same parameterised query. Both create the query object from Contexto.Util with
 * this DAO's TransactionDB. Both take the column list from the base-class helper, bind the partner
 * ID to @IDPARCEIRO and map the first row into the entity.
 */
using System;
using CRM.Entidades.entidades;
using CRM.DAO.interfaces;
using System.Threading.Tasks;
using Microsoft.Extensions.Caching.Memory;

namespace CRM.DAO.dao
{
    /// <summary>
    /// Classe de Acesso a Dados de Parceiro Associado
    /// </summary>
    public class ParceiroAssociadoDAO : AbstractDAO<Parceiroassociado>
    {

        /// <summary>
        /// Construtor da Classe
        /// </summary>
        /// <param name="TransactionDB">Controle de Transação MultiBanco</param>
        public ParceiroAssociadoDAO(ITransactionDB TransactionDB = null, DralaTraController Controller = null) : base(TransactionDB, Controller)
        {
        }

        public Parceiroassociado GetByParceiro(long IDParceiro)
        {
            // The using block disposes the query object once the row has been mapped, and also
            // when the mapping throws.
            using (ISQLQuery oSQL = Contexto.Util.SQLQueryNewInstance(TransactionDB, true))
            {
                oSQL.SQL = @"SELECT " + GetStringPersistableAttributes() + @"
                                FROM PARCEIROASSOCIADO
                                WHERE IDPARCEIRO = @IDPARCEIRO";

                oSQL.ParamByName["IDPARCEIRO"] = IDParceiro;

                return oSQL.OpenFirstOrDefault<Parceiroassociado>();
            }
        }

        public async Task<Parceiroassociado> GetByParceiroAsync(long IDParceiro)
        {
            using (ISQLQuery oSQL = Contexto.Util.SQLQueryNewInstance(TransactionDB, true))
            {
                oSQL.SQL = @"SELECT " + GetStringPersistableAttributes() + @"
                                FROM PARCEIROASSOCIADO
                                WHERE IDPARCEIRO = @IDPARCEIRO";

                oSQL.ParamByName["IDPARCEIRO"] = IDParceiro;

                // The read is awaited inside the using block so the query object stays alive until
                // it completes; returning the task without await would dispose the object before
                // the read runs.
                return await oSQL.OpenFirstOrDefaultAsync<Parceiroassociado>();
            }
        }

    }
}
