/*
 * Handles data access for the conditions of a price table, using the shared generic base for
 * single-row fetch, save and removal. Reads come in three forms: all rows ordered by ID, and a
 * sync and an async list by price table. The two per-table lists call one SQL builder, so they
 * return the same rows in the same order. Saving stamps the creation time and user only for new
 * rows, then passes the entity to the base.
 */
using System;
using System.Collections.Generic;
using System.Threading.Tasks;
using CRM.Entidades.entidades;
using CRM.DAO.interfaces;

namespace CRM.DAO.dao
{
    public class PVTabelaPrecoCondicaoDAO : AbstractDAO<PVTabelaPrecoCondicao>
    {
        public PVTabelaPrecoCondicaoDAO(ITransactionDB TransactionDB = null, DralaTraController Controller = null) : base(TransactionDB, Controller) { }

        public List<PVTabelaPrecoCondicao> GetPVTabelaPrecoCondicaos()
        {
            using (ISQLQuery oSQL = Contexto.Util.SQLQueryNewInstance(this.TransactionDB, true))
            {
                oSQL.SQL = @"SELECT " + this.GetStringPersistableAttributes("P") + @"
                               FROM PVTABELAPRECOCONDICAO P 
                              ORDER BY P.IDPVTABELAPRECOCONDICAO";
                return oSQL.Open<PVTabelaPrecoCondicao>();
            }
        }

        public PVTabelaPrecoCondicao Get(long ID)
        {
            return this.GetGeneric(ID);
        }

        public List<PVTabelaPrecoCondicao> GetListByPVTabelaPreco(long IDPVTabelPreco)
        {
            using (ISQLQuery oSQL = Contexto.Util.SQLQueryNewInstance(this.TransactionDB, true))
            {
                this.PreparaSQLGetListByPVTabelaPreco(IDPVTabelPreco, oSQL);
                return oSQL.Open<PVTabelaPrecoCondicao>();
            }
        }

        public async Task<List<PVTabelaPrecoCondicao>> GetListByPVTabelaPrecoAsync(long IDPVTabelPreco)
        {
            using (ISQLQuery oSQL = Contexto.Util.SQLQueryNewInstance(this.TransactionDB, true))
            {
                this.PreparaSQLGetListByPVTabelaPreco(IDPVTabelPreco, oSQL);
                return await oSQL.OpenAsync<PVTabelaPrecoCondicao>();
            }
        }

        /// <summary>
        /// Fills a query object owned by the caller with the per-table SELECT. Ordering by
        /// DATAHORACADASTRO DESC puts the most recently created condition first, unlike the ID
        /// ordering of the full listing.
        /// </summary>
        void PreparaSQLGetListByPVTabelaPreco(long IDPVTabelPreco, ISQLQuery oSQL)
        {
            oSQL.SQL = @"SELECT " + this.GetStringPersistableAttributes("TC") + @"
                               FROM PVTABELAPRECOCONDICAO TC 
                               WHERE TC.IDPVTABELAPRECO = @IDPVTABELAPRECO
                               ORDER BY TC.DATAHORACADASTRO DESC";
            oSQL.ParamByName["IDPVTABELAPRECO"] = IDPVTabelPreco;
        }

        public void Salvar(PVTabelaPrecoCondicao PVTabelaPrecoCondicao)
        {
            // This step is skipped for existing rows, so an update never overwrites who created
            // the condition and when.
            if (!this.GetGenericExists(PVTabelaPrecoCondicao))
            {
                PVTabelaPrecoCondicao.DataHoraCadastro = Contexto.Instance.DataHoraAtual;
                PVTabelaPrecoCondicao.IDUsuarioCadastro = Contexto.Instance.IDUsuario;
            }
            this.SaveChanges(PVTabelaPrecoCondicao);
        }

        public void Excluir(long ID)
        {
            this.Remove(ID);
        }
    }
}
