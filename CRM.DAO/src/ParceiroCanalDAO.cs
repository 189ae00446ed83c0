/*
 * Reads partner-channel links joined to the client partner they point at, so each result carries
 * that client's name in DESCRICAO. GetPorID and GetPorIDAsync look up one link by IDPARCEIROCANAL
 * and map the first row. GetListByIDParceiro returns every link whose IDPARCEIRO matches. All
 * three format the ID straight into the SQL text and create their query object with this DAO's
 * TransactionDB.
 */
using System;
using System.Collections.Generic;
using CRM.Entidades.entidades;
using CRM.DAO.interfaces;
using System.Threading.Tasks;
using Microsoft.Extensions.Caching.Memory;

namespace CRM.DAO.dao
{
    /// <summary>
    /// Classe de Acesso a Dados de Parceiro Canal
    /// </summary>
    public class ParceiroCanalDAO : AbstractDAO<ParceiroCanal>
    {

        /// <summary>
        /// Construtor da Classe
        /// </summary>
        /// <param name="TransactionDB">Controle de Transação MultiBanco</param>
        public ParceiroCanalDAO(ITransactionDB TransactionDB = null, DralaTraController Controller = null) : base(TransactionDB, Controller)
        {
        }

        public ParceiroCanal GetPorID(long? ID)
        {
            using (ISQLQuery oSQL = Contexto.Util.SQLQueryNewInstance(TransactionDB, true))
            {
                // The join is on IDPARCEIROCLIENTE, so P.NOME is the client partner's name, not
                // the owner's. A link whose client has no PARCEIRO row is not returned.
                oSQL.SQL = string.Format(@"SELECT C.IDPARCEIROCLIENTE, C.IDPARCEIROCANAL, P.NOME AS DESCRICAO
                              FROM PARCEIROCANAL C
                              INNER JOIN PARCEIRO P ON C.IDPARCEIROCLIENTE = P.IDPARCEIRO
                              WHERE C.IDPARCEIROCANAL = {0}", ID);
                return oSQL.OpenFirstOrDefault<ParceiroCanal>();
            }
        }
        public List<ParceiroCanal> GetListByIDParceiro(long IDParceiro)
        {
            using (ISQLQuery oSQL = Contexto.Util.SQLQueryNewInstance(TransactionDB, true))
            {
                // Filters on the owning partner C.IDPARCEIRO, while DESCRICAO still comes from the
                // client side of the link.
                oSQL.SQL = string.Format(@"SELECT C.IDPARCEIROCLIENTE, C.IDPARCEIROCANAL, P.NOME AS DESCRICAO
                              FROM PARCEIROCANAL C
                              INNER JOIN PARCEIRO P ON C.IDPARCEIROCLIENTE = P.IDPARCEIRO
                              WHERE C.IDPARCEIRO = {0}", IDParceiro);

                return oSQL.Open<ParceiroCanal>();

            }
        }
        public async Task<ParceiroCanal> GetPorIDAsync(long? ID)
        {
            using (ISQLQuery oSQL = Contexto.Util.SQLQueryNewInstance(TransactionDB, true))
            {
                oSQL.SQL = string.Format(@"SELECT C.IDPARCEIROCLIENTE, C.IDPARCEIROCANAL, P.NOME AS DESCRICAO
                              FROM PARCEIROCANAL C
                              INNER JOIN PARCEIRO P ON C.IDPARCEIROCLIENTE = P.IDPARCEIRO
                              WHERE C.IDPARCEIROCANAL = {0}", ID);

                return await oSQL.OpenFirstOrDefaultAsync<ParceiroCanal>();

            }
        }

    }
}
