/*
 * Reads and writes the data fields attached to a non-closing motive in
 * OPORTUNIDADEMOTIVODADONAOFECHAMENTO, each with ORDEM, NOMENCLATURA, DADODENAOFECHAMENTO and
 * OBRIGATORIO. Lookup by a motive's id comes in sync and async forms with the same SQL, and a
 * batch form covers several motives at once. Every list comes back sorted by ORDEM ascending.
 * Saving and deleting go through AbstractDAO.
 */
using CRM.DAO.dao;
using CRM.DAO.interfaces;
using System.Collections.Generic;
using System.Linq;
using CRM.Entidades.entidades;
using CRM.DAO.contexto;
using System.Threading.Tasks;
using System;

namespace CRM.DAO.dao
{
    public class OportunidadeMotivoDadoNaoFechamentoDAO : AbstractDAO<OportunidadeMotivoDadoNaoFechamento>
    {
        public OportunidadeMotivoDadoNaoFechamentoDAO(ITransactionDB TransactionDB = null, DralaTraController Controller = null) : base(TransactionDB, Controller)
        {
        }

        public async Task<OportunidadeMotivoDadoNaoFechamento> GetAsync(long ID)
        {
            using (ISQLQuery oSQL = Util.SQLQueryNewInstance(TransactionDB))
            {
                // The id is formatted into the SQL text, and the first matching row is mapped.
                oSQL.SQL = string.Format(@"SELECT IDOPORTUNIDADEMOTIVODADONAOFECHAMENTO,
                                      IDOPORTUNIDADEMOTIVO,
                                      ORDEM,
                                      NOMENCLATURA,
                                      DADODENAOFECHAMENTO,
                                      OBRIGATORIO
                               FROM OPORTUNIDADEMOTIVODADONAOFECHAMENTO 
                               WHERE IDOPORTUNIDADEMOTIVODADONAOFECHAMENTO = {0}", ID);

                return await oSQL.OpenFirstOrDefaultAsync<OportunidadeMotivoDadoNaoFechamento>(false);
            }
        }

        
        /// <summary>
        /// Returns the fields of one motive in ORDEM order. Its SQL is repeated in
        /// GetListByIDOportunidadeMotivo, so a change to one must be made to both.
        /// </summary>
        public async Task<List<OportunidadeMotivoDadoNaoFechamento>> GetListByIDOportunidadeMotivoAsync(long IDOportunidadeMotivo)
        {
            using (ISQLQuery oSQL = Util.SQLQueryNewInstance(TransactionDB))
            {
                oSQL.SQL = @"SELECT O.IDOPORTUNIDADEMOTIVODADONAOFECHAMENTO,
                                      O.IDOPORTUNIDADEMOTIVO,
                                      O.ORDEM,
                                      O.NOMENCLATURA,
                                      O.DADODENAOFECHAMENTO,
                                      O.OBRIGATORIO
                            FROM OPORTUNIDADEMOTIVODADONAOFECHAMENTO O
                            WHERE O.IDOPORTUNIDADEMOTIVO = @IDOPORTUNIDADEMOTIVO
                            ORDER BY O.ORDEM ASC";

                oSQL.ParamByName["IDOPORTUNIDADEMOTIVO"] = IDOportunidadeMotivo;

                return await oSQL.OpenAsync<OportunidadeMotivoDadoNaoFechamento>(false);
            }
        }

        /// <summary>
        /// Blocking counterpart of GetListByIDOportunidadeMotivoAsync, returning the same rows in
        /// the same order.
        /// </summary>
        public List<OportunidadeMotivoDadoNaoFechamento> GetListByIDOportunidadeMotivo(long IDOportunidadeMotivo)
        {
            using (ISQLQuery oSQL = Util.SQLQueryNewInstance(TransactionDB))
            {
                oSQL.SQL = @"SELECT O.IDOPORTUNIDADEMOTIVODADONAOFECHAMENTO,
                                      O.IDOPORTUNIDADEMOTIVO,
                                      O.ORDEM,
                                      O.NOMENCLATURA,
                                      O.DADODENAOFECHAMENTO,
                                      O.OBRIGATORIO
                            FROM OPORTUNIDADEMOTIVODADONAOFECHAMENTO O
                            WHERE O.IDOPORTUNIDADEMOTIVO = @IDOPORTUNIDADEMOTIVO
                            ORDER BY O.ORDEM ASC";

                oSQL.ParamByName["IDOPORTUNIDADEMOTIVO"] = IDOportunidadeMotivo;

                return oSQL.Open<OportunidadeMotivoDadoNaoFechamento>();
            }
        }

        /// <summary>
        /// The ids are joined with commas into the IN list, so [2, 9] gives IN(2,9). Sorting uses
        /// ORDEM alone across all motives, so fields of different motives interleave. Callers that
        /// need them per motive must split the result by IDOPORTUNIDADEMOTIVO.
        /// </summary>
        public List<OportunidadeMotivoDadoNaoFechamento> GetListPorIdsMotivos(List<long> idsMotivos)
        {
            using (ISQLQuery oSQL = Util.SQLQueryNewInstance(TransactionDB))
            {
                oSQL.SQL = @"SELECT O.IDOPORTUNIDADEMOTIVODADONAOFECHAMENTO,
                                      O.IDOPORTUNIDADEMOTIVO,
                                      O.ORDEM,
                                      O.NOMENCLATURA,
                                      O.DADODENAOFECHAMENTO,
                                      O.OBRIGATORIO
                            FROM OPORTUNIDADEMOTIVODADONAOFECHAMENTO O
                            WHERE O.IDOPORTUNIDADEMOTIVO IN(" + string.Join(",", idsMotivos) + @")
                            ORDER BY O.ORDEM ASC";

                return oSQL.Open<OportunidadeMotivoDadoNaoFechamento>();
            }
        }
        public void Salvar(OportunidadeMotivoDadoNaoFechamento OportunidadeMotivoDadoNaoFechamento)
        {
            SaveChanges(OportunidadeMotivoDadoNaoFechamento);
        }

        public void Excluir(long IDOportunidadeMotivo)
        {
            Remove(IDOportunidadeMotivo);
        }

    }
}
