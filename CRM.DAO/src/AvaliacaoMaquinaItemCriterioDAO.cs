/*
 * Saves and reads the criteria rows (table AVALIACAOMAQUINAITEMCRITERIO) attached to a machine
 * evaluation item, using AbstractDAO's generic save and existence check. The synchronous and
 * asynchronous lists share one private builder that adds parameterized filters. GetPorAvaliacao
 * writes its own SQL with the IDs formatted in.
 */
using CRM.DAO.interfaces;
using CRM.Entidades.entidades;
using System.Collections.Generic;
using System.Threading.Tasks;

namespace CRM.DAO.dao
{
    public class AvaliacaoMaquinaItemCriterioDAO : AbstractDAO<AvaliacaoMaquinaItemCriterio>
    {
        public AvaliacaoMaquinaItemCriterioDAO(ITransactionDB TransactionDB = null, DralaTraController Controller = null) : base(TransactionDB, Controller) { }

        /// <summary>
        /// Only a record not yet found by the existence check gets a new ID and creation stamps,
        /// all set before SaveChanges persists them. An existing record is saved as it is.
        /// </summary>
        public void Salvar(AvaliacaoMaquinaItemCriterio AvaliacaoMaquinaItemCriterio)
        {
            if (!GetGenericExists(AvaliacaoMaquinaItemCriterio))
            {
                AvaliacaoMaquinaItemCriterio.IDAvaliacaoMaquinaItemCriterio = Controller.GetNextID("AVALIACAOMAQUINAITEMCRITERIO", "");
                AvaliacaoMaquinaItemCriterio.IDUsuarioCadastro = Contexto.Instance.IDUsuario;
                AvaliacaoMaquinaItemCriterio.DataHoraCadastro = Contexto.Instance.DataHoraAtual;
            }
            SaveChanges(AvaliacaoMaquinaItemCriterio);
        }

        /// <summary>
        /// Each filter is added only when its ID has a value. With no filter at all, the query
        /// returns the whole table.
        /// </summary>
        private void PreparaSQLGet(ISQLQuery oSQL, long? IDAvaliacaoMaquinaItemCriterio = null, long? IDAvaliacaoMaquinaItem = null)
        {
            var qry = true;
            oSQL.SQL = @"SELECT " + GetStringPersistableAttributes() + @"
                            FROM AVALIACAOMAQUINAITEMCRITERIO
                           WHERE 1 = 1 ";
            if (IDAvaliacaoMaquinaItemCriterio.HasValue)
            {
                oSQL.SQL += " AND IDAVALIACAOMAQUINAITEMCRITERIO = @IDAVALIACAOMAQUINAITEMCRITERIO ";
                oSQL.ParamByName["IDAVALIACAOMAQUINAITEMCRITERIO"] = IDAvaliacaoMaquinaItemCriterio;
                qry = false;
            }


            if (IDAvaliacaoMaquinaItem.HasValue)
            {
                oSQL.SQL += " AND IDAVALIACAOMAQUINAITEM = @IDAVALIACAOMAQUINAITEM ";
                oSQL.ParamByName["IDAVALIACAOMAQUINAITEM"] = IDAvaliacaoMaquinaItem;
            }

            // Results are sorted by description only when no criterion ID was given. For example,
            // filtering by item alone sorts the rows, while filtering by a criterion ID leaves
            // them unsorted.
            if (qry)
            {
                oSQL.SQL += " ORDER BY DESCRICAO ASC";
            }
        }

        public List<AvaliacaoMaquinaItemCriterio> GetListPorAvaliacaoMaquinaItem(long IDAvaliacaoMaquinaItem)
        {
            using var query = Contexto.Util.SQLQueryNewInstance(TransactionDB);
            PreparaSQLGet(query, IDAvaliacaoMaquinaItem: IDAvaliacaoMaquinaItem);
            return query.Open<AvaliacaoMaquinaItemCriterio>();
        }

        /// <summary>
        /// Returns the first criterion row matching both formatted IDs, or null when none matches.
        /// </summary>
        public AvaliacaoMaquinaItemCriterio GetPorAvaliacao(long IDAvaliacaoMaquinaItem, long IDAvaliacaoTecnicaAplicada)
        {
            using (var query = Contexto.Util.SQLQueryNewInstance(TransactionDB))
            {
                query.SQL = string.Format(@"SELECT {0}
                            FROM AVALIACAOMAQUINAITEMCRITERIO
                           WHERE IDAVALIACAOMAQUINAITEMCRIERIO = {1} AND IDAVALIACAOTECNICAAPLICADA = {2}", GetStringPersistableAttributes(), IDAvaliacaoMaquinaItem, IDAvaliacaoTecnicaAplicada);
                return query.OpenFirstOrDefault<AvaliacaoMaquinaItemCriterio>();
            }
        }

        /// <summary>
        /// Asynchronous twin of GetListPorAvaliacaoMaquinaItem. Both use the same builder call, so
        /// both return the item's criteria sorted by description.
        /// </summary>
        public async Task<List<AvaliacaoMaquinaItemCriterio>> GetListPorAvaliacaoMaquinaItemAsync(long IDAvaliacaoMaquinaItem)
        {
            using var oSQL = Contexto.Util.SQLQueryNewInstance(TransactionDB);
            PreparaSQLGet(oSQL, IDAvaliacaoMaquinaItem: IDAvaliacaoMaquinaItem);
            return await oSQL.OpenAsync<AvaliacaoMaquinaItemCriterio>();
        }
    }
}
