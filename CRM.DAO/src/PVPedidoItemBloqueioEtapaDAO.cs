/*
 * Reads, saves and deletes PVPedidoItemBloqueioEtapa records on top of AbstractDAO. Single-record
 * get, save and delete go to the base class's generic helpers, while the list lookups write their
 * own SQL against the PVPEDIDOITEMBLOQUEIOETAPA table. Each list lookup creates an ISQLQuery
 * through Contexto.Util with this DAO's TransactionDB, binds one ID parameter, maps the rows to
 * entities, and disposes the query when the using block ends. Sync and async versions of each
 * lookup run the same SQL.
 */
using CRM.DAO.interfaces;
using CRM.Entidades.entidades;
using System.Threading.Tasks;
using System.Collections.Generic;
using System;

namespace CRM.DAO.dao
{
    public class PVPedidoItemBloqueioEtapaDAO : AbstractDAO<PVPedidoItemBloqueioEtapa>
    {

        /// <summary>
        /// TransactionDB and Controller default to null and are passed straight to the base
        /// constructor, which shares the TransactionDB with every query created here.
        /// </summary>
        public PVPedidoItemBloqueioEtapaDAO(ITransactionDB TransactionDB = null, DralaTraController Controller = null, int LimitResultados = 0) : base(TransactionDB, Controller)
        {
        }

        public PVPedidoItemBloqueioEtapa Get(long IDPVPedidoItemBloqueioEtapa)
        {
            return GetGeneric(IDPVPedidoItemBloqueioEtapa);
        }
        public async Task<PVPedidoItemBloqueioEtapa> GetAsync(long IDPVPedidoItemBloqueioEtapa)
        {
            return await GetGenericAsync(IDPVPedidoItemBloqueioEtapa);
        }

        public async Task<List<PVPedidoItemBloqueioEtapa>> GetListByIDPVPedidoBloqueioEtapaAsync(long IDPVPedidoBloqueioEtapa)
        {
            using (ISQLQuery oSQL = Contexto.Util.SQLQueryNewInstance(TransactionDB))
            {
                // The column list is built with the alias "P" so it matches the FROM alias. The ID
                // goes in as a bound parameter rather than being concatenated into the SQL text.
                oSQL.SQL = @"SELECT " + GetStringPersistableAttributes("P") + @"
                               FROM PVPEDIDOITEMBLOQUEIOETAPA P
                               WHERE P.IDPVPEDIDOBLOQUEIOETAPA = @IDPVPEDIDOBLOQUEIOETAPA";
                oSQL.ParamByName["IDPVPEDIDOBLOQUEIOETAPA"] = IDPVPedidoBloqueioEtapa;
                return await oSQL.OpenAsync<PVPedidoItemBloqueioEtapa>();
            }
        }

        public List<PVPedidoItemBloqueioEtapa> GetListByIDPVPedidoBloqueioEtapa(long IDPVPedidoBloqueioEtapa)
        {
            using (ISQLQuery oSQL = Contexto.Util.SQLQueryNewInstance(TransactionDB))
            {
                oSQL.SQL = @"SELECT " + GetStringPersistableAttributes("P") + @"
                               FROM PVPEDIDOITEMBLOQUEIOETAPA P
                               WHERE P.IDPVPEDIDOBLOQUEIOETAPA = @IDPVPEDIDOBLOQUEIOETAPA";
                oSQL.ParamByName["IDPVPEDIDOBLOQUEIOETAPA"] = IDPVPedidoBloqueioEtapa;
                return oSQL.Open<PVPedidoItemBloqueioEtapa>();
            }
        }

        /// <summary>
        /// Salva as mudanças feitas aos objetos
        /// </summary>
        /// <param name="PVPedidoItemBloqueioEtapa"></param>
        /// <returns></returns>
        public async Task SalvarAsync(PVPedidoItemBloqueioEtapa PVPedidoItemBloqueioEtapa)
        {
            // Persistence is left to the base SaveChangesAsync, so this method adds no checks of
            // its own.
            await SaveChangesAsync(PVPedidoItemBloqueioEtapa);
        }

        /// <summary>
        /// This filters on IDPVPEDIDOITEMBLOQUEIOETAPA, the same key Get uses, but returns the
        /// matches as a list. It shares its SQL with the async version through
        /// PreparaSQLGetListPVPedidoItemBloqueioEtapa.
        /// </summary>
        public List<PVPedidoItemBloqueioEtapa> GetListPVPedidoItemBloqueioEtapa(long IDPVPedidoItemBloqueioEtapa)
        {
            using (ISQLQuery oSQL = Contexto.Util.SQLQueryNewInstance(TransactionDB))
            {
                PreparaSQLGetListPVPedidoItemBloqueioEtapa(IDPVPedidoItemBloqueioEtapa, oSQL);
                return oSQL.Open<PVPedidoItemBloqueioEtapa>();
            }
        }

        public async Task<List<PVPedidoItemBloqueioEtapa>> GetListPVPedidoItemBloqueioEtapaAsync(long IDPVPedidoItemBloqueioEtapa)
        {
            using (ISQLQuery oSQL = Contexto.Util.SQLQueryNewInstance(TransactionDB))
            {
                PreparaSQLGetListPVPedidoItemBloqueioEtapa(IDPVPedidoItemBloqueioEtapa, oSQL);
                return await oSQL.OpenAsync<PVPedidoItemBloqueioEtapa>();
            }
        }

        /// <summary>
        /// This only sets the SQL text and the parameter on the caller's query and never opens it.
        /// The caller therefore chooses sync or async execution and owns disposal.
        /// </summary>
        private void PreparaSQLGetListPVPedidoItemBloqueioEtapa(long IDPVPedidoItemBloqueioEtapa, ISQLQuery oSQL)
        {
            oSQL.SQL = @"SELECT " + GetStringPersistableAttributes("PIBE") + @"
                               FROM PVPEDIDOITEMBLOQUEIOETAPA PIBE
                               WHERE PIBE.IDPVPEDIDOITEMBLOQUEIOETAPA = @IDPVPEDIDOITEMBLOQUEIOETAPA";
            oSQL.ParamByName["IDPVPEDIDOITEMBLOQUEIOETAPA"] = IDPVPedidoItemBloqueioEtapa;
        }

        public void Excluir(long IDPVPedidoItemBloqueioEtapa)
        {
            // Deletion by ID is delegated to the base Remove.
            this.Remove(IDPVPedidoItemBloqueioEtapa);
        }

        /// <summary>
        /// Obtem a lista de bloqueio de itens de pedido a partir do item pedido pai de uma grade
        /// </summary>
        /// <param name="IDPVPedidoItem"></param>
        /// <returns></returns>
        public async Task<List<PVPedidoItemBloqueioEtapa>> GetListByPedidoItemAsync(long IDPVPedidoItem)
        {
            using (ISQLQuery oSQL = Contexto.Util.SQLQueryNewInstance(TransactionDB))
            {
                // There is no alias here, so the column list is unprefixed and the table name
                // comes from GetEntityName upper-cased. Rows are filtered on their parent
                // IDPVPEDIDOITEM rather than on the block-step ID.
                oSQL.SQL = @"  SELECT 
                                    " + GetStringPersistableAttributes() + @"
                                FROM 
                                    " + GetEntityName().ToUpper() + @"
                                WHERE 
                                    IDPVPEDIDOITEM = @IDPVPEDIDOITEM";
                oSQL.ParamByName["IDPVPEDIDOITEM"] = IDPVPedidoItem;
                return await oSQL.OpenAsync<PVPedidoItemBloqueioEtapa>();
            }
        }
    }
}
