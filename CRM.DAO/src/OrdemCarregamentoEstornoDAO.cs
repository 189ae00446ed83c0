/*
 * Reads, saves and removes the reversal records of loading orders held in
 * ORDEMCARREGAMENTOESTORNO. Single lookups use the generic base getters, while the lists use
 * PreparaSQLGet to build a WHERE 1 = 1 query with optional ID filters. Salvar and SalvarAsync
 * follow the same steps: a record not yet stored gets a new ID, the current user and the current
 * time, and is then passed to the base save.
 */
using System.Threading.Tasks;
using CRM.DAO.interfaces;

using CRM.Entidades.entidades;
using System.Collections.Generic;

namespace CRM.DAO.dao
{
    public class OrdemCarregamentoEstornoDAO : AbstractDAO<OrdemCarregamentoEstorno>
    {
        public OrdemCarregamentoEstornoDAO(ITransactionDB TransactionDB = null, DralaTraController Controller = null)
            : base(TransactionDB, Controller)
        {
        }

        public OrdemCarregamentoEstorno Get(long IDOrdemCarregamentoEstorno)
        {
            return GetGeneric(IDOrdemCarregamentoEstorno);
        }

        public async Task<OrdemCarregamentoEstorno> GetAsync(long IDOrdemCarregamentoEstorno)
        {
            return await GetGenericAsync(IDOrdemCarregamentoEstorno);
        }

        /// <summary>
        /// Each non-null argument appends its AND clause and binds its parameter; with neither
        /// argument every reversal is selected. The IDORDEMCARREGAMENTO condition is qualified with
        /// the table name.
        /// </summary>
        private void PreparaSQLGet(ISQLQuery oSQL, long? IDOrdemCarregamentoEstorno = null, long? IDOrdemCarregamento = null)
        {
            oSQL.SQL = @"SELECT " + GetStringPersistableAttributes() + @"
                            FROM ORDEMCARREGAMENTOESTORNO
                           WHERE 1 = 1 ";

            if (IDOrdemCarregamentoEstorno != null)
            {
                oSQL.SQL += " AND IDORDEMCARREGAMENTOESTORNO = @IDORDEMCARREGAMENTOESTORNO ";
                oSQL.ParamByName["IDORDEMCARREGAMENTOESTORNO"] = IDOrdemCarregamentoEstorno.GetValueOrDefault();
            }

            if (IDOrdemCarregamento != null)
            {
                oSQL.SQL += " AND ORDEMCARREGAMENTOESTORNO.IDORDEMCARREGAMENTO = @IDORDEMCARREGAMENTO ";
                oSQL.ParamByName["IDORDEMCARREGAMENTO"] = IDOrdemCarregamento.GetValueOrDefault();
            }
        }
        
        public List<OrdemCarregamentoEstorno> GetList()
        {
            using (var oSQL = Contexto.Util.SQLQueryNewInstance(TransactionDB, true))
            {
                PreparaSQLGet(oSQL);

                return oSQL.Open<OrdemCarregamentoEstorno>();
            }
        }

        /// <summary>
        /// Returns every reversal recorded for one loading order. This is the same table the
        /// report's Chave filter in OrdemCarregamentoDAO checks for membership.
        /// </summary>
        public List<OrdemCarregamentoEstorno> GetListByIdOrdemCarregamento(long idOrdemCarregamento)
        {
            using (var oSQL = Contexto.Util.SQLQueryNewInstance(TransactionDB, true))
            {
                PreparaSQLGet(oSQL, null, idOrdemCarregamento);

                return oSQL.Open<OrdemCarregamentoEstorno>();
            }
        }

        public async Task<List<OrdemCarregamentoEstorno>> GetListAsync(long IDOrdemCarregamentoPedido)
        {
            using (var oSQL = Contexto.Util.SQLQueryNewInstance(TransactionDB, true))
            {
                PreparaSQLGet(oSQL);

                return await oSQL.OpenAsync<OrdemCarregamentoEstorno>(false);
            }
        }

        /// <summary>
        /// The new ID, user and timestamp are set only when GetGenericExists finds no stored
        /// record, and before SaveChanges, so the insert carries its key.
        /// </summary>
        public void Salvar(OrdemCarregamentoEstorno OrdemCarregamentoEstorno)
        {
            if (!GetGenericExists(OrdemCarregamentoEstorno))
            {
                OrdemCarregamentoEstorno.IDOrdemCarregamentoEstorno = Controller.GetNextID("ORDEMCARREGAMENTOESTORNO", "", TransactionDB: TransactionDB);
                OrdemCarregamentoEstorno.IDUsuarioCadastro = Contexto.Instance.IDUsuario;
                OrdemCarregamentoEstorno.DataHoraCadastro = Contexto.Instance.DataHoraAtual;
            }
                        
            SaveChanges(OrdemCarregamentoEstorno);
        }


        /// <summary>
        /// Works like Salvar, with the existence check and the save awaited. The new ID still comes
        /// from the synchronous GetNextID on the same TransactionDB.
        /// </summary>
        public async Task SalvarAsync(OrdemCarregamentoEstorno OrdemCarregamentoEstorno)
        {
            if (!(await GetGenericExistsAsync(OrdemCarregamentoEstorno)))
            {
                OrdemCarregamentoEstorno.IDOrdemCarregamentoEstorno = Controller.GetNextID("ORDEMCARREGAMENTOESTORNO", "", TransactionDB: TransactionDB);
                OrdemCarregamentoEstorno.IDUsuarioCadastro = Contexto.Instance.IDUsuario;
                OrdemCarregamentoEstorno.DataHoraCadastro = Contexto.Instance.DataHoraAtual;
            }

            await SaveChangesAsync(OrdemCarregamentoEstorno);
        }


        public void Remover(long IDOrdemCarregamentoEstorno)
        {
            Remove(IDOrdemCarregamentoEstorno);
        }
    }
}
