/*
 * Reads and writes PVTabelaPrecoFilial records through the AbstractDAO base: lookup by ID, a full
 * listing, a listing filtered by IDPVTABELAPRECO, and save and delete. Each query opens an
 * ISQLQuery on the DAO's TransactionDB and disposes it once the rows are read. The sync and async
 * filtered listings build their SQL through one shared helper, so both return the same rows in the
 * same order.
 */
using CRM.DAO.interfaces;
using CRM.Entidades.entidades;
using System;
using System.Collections.Generic;
using System.Threading.Tasks;

namespace CRM.DAO.dao
{
    /// <summary>
    /// DAO do objeto PVTabelaPrecoFilial do Sistema
    /// </summary>
    public class PVTabelaPrecoFilialDAO : AbstractDAO<PVTabelaPrecoFilial>
    {
        public PVTabelaPrecoFilialDAO(ITransactionDB TransactionDB = null, DralaTraController Controller = null) : base(TransactionDB, Controller)
        {
        }

        public PVTabelaPrecoFilial Get(long ID)
        {
            return GetGeneric(ID);
        }

        /// <summary>
        /// Returns every row of the table with no filter, ordered by IDPVTABELAPRECOFILIAL so the
        /// list comes back in ascending ID order.
        /// </summary>
        public List<PVTabelaPrecoFilial> GetPVTabelaPrecoFilials()
        {
            using (ISQLQuery oSQL = Contexto.Util.SQLQueryNewInstance(TransactionDB, true))
            {
                oSQL.SQL = "SELECT " + GetStringPersistableAttributes("P") + @"
                               FROM PVTABELAPRECOFILIAL P 
                              ORDER BY P.IDPVTABELAPRECOFILIAL";
                return oSQL.Open<PVTabelaPrecoFilial>();
            }
        }

        public List<PVTabelaPrecoFilial> GetListByPVTabelaPreco(long IDPVTabelaPreco)
        {
            using (ISQLQuery oSQL = Contexto.Util.SQLQueryNewInstance(TransactionDB, true))
            {
                PreparaSQLGetListByPVTabelaPreco(IDPVTabelaPreco, oSQL);
                return oSQL.Open<PVTabelaPrecoFilial>();
            }
        }

        public async Task<List<PVTabelaPrecoFilial>> GetListByPVTabelaPrecoAsync(long IDPVTabelaPreco)
        {
            using (ISQLQuery oSQL = Contexto.Util.SQLQueryNewInstance(TransactionDB, true))
            {
                PreparaSQLGetListByPVTabelaPreco(IDPVTabelaPreco, oSQL);
                return await oSQL.OpenAsync<PVTabelaPrecoFilial>();
            }
        }

        /// <summary>
        /// Sets both the SQL text and its IDPVTABELAPRECO parameter on the caller's query, so the
        /// caller only has to open it and the synchronous and async forms run the same statement.
        /// </summary>
        private void PreparaSQLGetListByPVTabelaPreco(long IDPVTabelaPreco, ISQLQuery oSQL)
        {
            oSQL.SQL = "SELECT " + GetStringPersistableAttributes("P") + @"
                               FROM PVTABELAPRECOFILIAL P 
                               WHERE P.IDPVTABELAPRECO = @IDPVTABELAPRECO
                              ORDER BY P.IDPVTABELAPRECOFILIAL";
            oSQL.ParamByName["IDPVTABELAPRECO"] = IDPVTabelaPreco;
        }

        /// <summary>
        /// Creation date and user are filled only when GetGenericExists reports the record as not
        /// yet stored, so saving an existing record keeps its original audit values; SaveChanges
        /// then persists it either way.
        /// </summary>
        public void Salvar(PVTabelaPrecoFilial PVTabelaPrecoFilial)
        {
            if (!GetGenericExists(PVTabelaPrecoFilial))
            {
                PVTabelaPrecoFilial.Datahoracadastro = Contexto.Instance.DataHoraAtual;
                PVTabelaPrecoFilial.idusuariocadastro = Contexto.Instance.IDUsuario;
            }

            SaveChanges(PVTabelaPrecoFilial);
        }

        public void Excluir(long ID)
        {
            Remove(ID);
        }
    }
}
