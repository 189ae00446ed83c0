/*
 * Handles data access for the freight tables linked to price-table conditions, using the shared
 * generic base for fetch by ID, save and single-row removal. Lists can be read for every row, for
 * one condition, or for a set of conditions in a single query. The one-condition lists exist in
 * sync and async forms that share one SQL builder and return newest first. Saving stamps the
 * creation time and user only for rows not yet stored. Removal deletes either one row by its own
 * ID or, with a direct DELETE, every row under one condition.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Threading.Tasks;
using CRM.Entidades.entidades;
using CRM.DAO.interfaces;

namespace CRM.DAO.dao
{
    public class PVTabelaPrecoCondicaoTabelaFreteDAO : AbstractDAO<PVTabelaPrecoCondicaoTabelaFrete>
    {
        public PVTabelaPrecoCondicaoTabelaFreteDAO(ITransactionDB TransactionDB = null, DralaTraController Controller = null) : base(TransactionDB, Controller) { }

        public List<PVTabelaPrecoCondicaoTabelaFrete> GetPVTabelaPrecoCondicaoTabelaFretes()
        {
            using (ISQLQuery oSQL = Contexto.Util.SQLQueryNewInstance(this.TransactionDB, true))
            {
                oSQL.SQL = @"SELECT " + this.GetStringPersistableAttributes("P") + @"
                               FROM PVTABELAPRECOCONDICAOTABELAFRETE P 
                              ORDER BY P.IDPVTABELAPRECOCONDICAOTABELAFRETE";
                return oSQL.Open<PVTabelaPrecoCondicaoTabelaFrete>();
            }
        }
        public List<PVTabelaPrecoCondicaoTabelaFrete> GetListByPVTabelaPrecoCondicao(long IDPVTabelaPrecoCondicao)
        {
            using (ISQLQuery oSQL = Contexto.Util.SQLQueryNewInstance(this.TransactionDB, true))
            {
                this.PreparaSQLGetListByPVTabelaPrecoCondicao(IDPVTabelaPrecoCondicao, oSQL);
                return oSQL.Open<PVTabelaPrecoCondicaoTabelaFrete>();
            }
        }

        public async Task<List<PVTabelaPrecoCondicaoTabelaFrete>> GetListByPVTabelaPrecoCondicaoAsync(long IDPVTabelaPrecoCondicao)
        {
            using (ISQLQuery oSQL = Contexto.Util.SQLQueryNewInstance(this.TransactionDB, true))
            {
                this.PreparaSQLGetListByPVTabelaPrecoCondicao(IDPVTabelaPrecoCondicao, oSQL);
                return await oSQL.OpenAsync<PVTabelaPrecoCondicaoTabelaFrete>();
            }
        }

        void PreparaSQLGetListByPVTabelaPrecoCondicao(long IDPVTabelaPrecoCondicao, ISQLQuery oSQL)
        {
            oSQL.SQL = @"SELECT " + this.GetStringPersistableAttributes("P") + @"
                               FROM PVTABELAPRECOCONDICAOTABELAFRETE P
                               WHERE P.IDPVTABELAPRECOCONDICAO = @IDPVTABELAPRECOCONDICAO
                               ORDER BY P.DATAHORACADASTRO DESC";
            oSQL.ParamByName["IDPVTABELAPRECOCONDICAO"] = IDPVTabelaPrecoCondicao;
        }

        public async Task<List<PVTabelaPrecoCondicaoTabelaFrete>> GetListByListIDPVTabelaPrecoCondicaoAsync(long[] IDsPVTabelaPrecoCondicao)
        {
            // A null or empty list becomes {0} so the IN clause below is never empty, which would
            // be invalid SQL. In that case only rows with condition ID 0 can match.
            if (IDsPVTabelaPrecoCondicao == null || IDsPVTabelaPrecoCondicao.Length == 0)
                IDsPVTabelaPrecoCondicao = new long[] { 0 };
            using (ISQLQuery oSQL = Contexto.Util.SQLQueryNewInstance(this.TransactionDB, true))
            {
                // The IDs are written into the SQL text instead of being bound as parameters, so
                // {12, 40} gives IN (12, 40). Rows of all listed conditions come back interleaved,
                // ordered by creation time with the newest first.
                oSQL.SQL = @"SELECT " + this.GetStringPersistableAttributes("P") + @"
                               FROM PVTABELAPRECOCONDICAOTABELAFRETE P
                               WHERE P.IDPVTABELAPRECOCONDICAO IN (" + string.Join(", ", IDsPVTabelaPrecoCondicao) + @")
                              ORDER BY P.DATAHORACADASTRO DESC";
                return await oSQL.OpenAsync<PVTabelaPrecoCondicaoTabelaFrete>();
            }
        }

        public PVTabelaPrecoCondicaoTabelaFrete Get(long ID)
        {
            return this.GetGeneric(ID);
        }

        public void Salvar(PVTabelaPrecoCondicaoTabelaFrete PVTabelaPrecoCondicaoTabelaFrete)
        {
            // New rows alone get the creation time and user, so saving the row again keeps the
            // first values.
            if (!this.GetGenericExists(PVTabelaPrecoCondicaoTabelaFrete))
            {
                PVTabelaPrecoCondicaoTabelaFrete.Datahoracadastro = Contexto.Instance.DataHoraAtual;
                PVTabelaPrecoCondicaoTabelaFrete.idusuariocadastro = Contexto.Instance.IDUsuario;
            }
            this.SaveChanges(PVTabelaPrecoCondicaoTabelaFrete);
        }

        public void Excluir(long ID)
        {
            this.Remove(ID);
        }

        /// <summary>
        /// Unlike Excluir, the parameter here is a condition ID, and one statement deletes every
        /// freight row of that condition. The query is built with this DAO's TransactionDB, the
        /// same as the reads.
        /// </summary>
        public void ExcluirPelaCondicao(long ID)
        {
            using (ISQLQuery oSQL = Contexto.Util.SQLQueryNewInstance(this.TransactionDB, true))
            {
                oSQL.SQL = @"DELETE FROM PVTABELAPRECOCONDICAOTABELAFRETE WHERE IDPVTABELAPRECOCONDICAO = @IDPVTABELAPRECOCONDICAO";
                oSQL.ParamByName["IDPVTABELAPRECOCONDICAO"] = ID;
                oSQL.ExecSQL();
            }
        }
    }
}
