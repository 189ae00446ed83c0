/*
 * Reads and writes the products attached to campaign discount rules in
 * CAMPANHAREGRADESCONTOPRODUTO. Rows can be fetched by their own ID, by one rule, or by several
 * rules in a single query, each in sync and async form. All lookups select only the base class's
 * persistable columns with no joins, and saving and removing are delegated to AbstractDAO.
 */
using CRM.DAO.interfaces;
using CRM.Entidades.entidades;
using System.Collections.Generic;
using System.Threading.Tasks;

namespace CRM.DAO.dao
{
    public class CampanhaRegraDescontoProdutoDAO : AbstractDAO<CampanhaRegraDescontoProduto>
    {
        public CampanhaRegraDescontoProdutoDAO(ITransactionDB TransactionDB = null, DralaTraController Controller = null) : base(TransactionDB, Controller)
        { }

        /// <summary>
        /// Looks up one row by primary key through OpenFirstOrDefault.
        /// </summary>
        public CampanhaRegraDescontoProduto Get(long IDCampanhaRegraDescontoProduto)
        {
            using (ISQLQuery oSQL = Contexto.Util.SQLQueryNewInstance(TransactionDB))
            {
                oSQL.SQL = "SELECT " + GetStringPersistableAttributes() + @"
                                FROM CAMPANHAREGRADESCONTOPRODUTO
                               WHERE IDCAMPANHAREGRADESCONTOPRODUTO = @IDCAMPANHAREGRADESCONTOPRODUTO";
                oSQL.ParamByName["IDCAMPANHAREGRADESCONTOPRODUTO"] = IDCampanhaRegraDescontoProduto;
                return oSQL.OpenFirstOrDefault<CampanhaRegraDescontoProduto>();
            }
        }

        /// <summary>
        /// Returns all products of one discount rule.
        /// </summary>
        public List<CampanhaRegraDescontoProduto> GetListPorCampanhaRegraDesconto(long IDCampanhaRegraDesconto)
        {
            using (ISQLQuery oSQL = Contexto.Util.SQLQueryNewInstance(TransactionDB))
            {
                oSQL.SQL = "SELECT " + GetStringPersistableAttributes() + @"
                                FROM CAMPANHAREGRADESCONTOPRODUTO
                               WHERE IDCAMPANHAREGRADESCONTO = @IDCAMPANHAREGRADESCONTO";
                oSQL.ParamByName["IDCAMPANHAREGRADESCONTO"] = IDCampanhaRegraDesconto;
                return oSQL.Open<CampanhaRegraDescontoProduto>();
            }
        }

        /// <summary>
        /// Async twin of GetListPorCampanhaRegraDesconto with the same SQL.
        /// </summary>
        public async Task<List<CampanhaRegraDescontoProduto>> GetListPorCampanhaRegraDescontoAsync(long IDCampanhaRegraDesconto)
        {
            using (ISQLQuery oSQL = Contexto.Util.SQLQueryNewInstance(TransactionDB))
            {
                oSQL.SQL = "SELECT " + GetStringPersistableAttributes() + @"
                                FROM CAMPANHAREGRADESCONTOPRODUTO
                               WHERE IDCAMPANHAREGRADESCONTO = @IDCAMPANHAREGRADESCONTO";
                oSQL.ParamByName["IDCAMPANHAREGRADESCONTO"] = IDCampanhaRegraDesconto;
                return await oSQL.OpenAsync<CampanhaRegraDescontoProduto>();
            }
        }

        /// <summary>
        /// Fetches the products of several rules at once. A null or empty array returns a new empty
        /// list without touching the database, which also avoids building "IN ()", a syntax error
        /// in SQL.
        /// </summary>
        public List<CampanhaRegraDescontoProduto> GetByListIDCampanhaRegraDesconto(long[] IDsCampanhaRegraDesconto)
        {
            if (IDsCampanhaRegraDesconto == null || IDsCampanhaRegraDesconto.Length == 0)
                return new List<CampanhaRegraDescontoProduto>();

            using (ISQLQuery oSQL = Contexto.Util.SQLQueryNewInstance(TransactionDB))
            {
                // The IDs are joined as literals: [3, 7, 12] becomes "IN (3, 7, 12)". Repeated IDs
                // do no harm because IN still matches each row once.
                oSQL.SQL = "SELECT " + GetStringPersistableAttributes() + @"
                                FROM CAMPANHAREGRADESCONTOPRODUTO
                               WHERE IDCAMPANHAREGRADESCONTO IN (" + string.Join(", ", IDsCampanhaRegraDesconto) + ")";
                return oSQL.Open<CampanhaRegraDescontoProduto>();
            }
        }

        /// <summary>
        /// Async twin of GetByListIDCampanhaRegraDesconto with the same empty-input shortcut and
        /// the same inline ID list.
        /// </summary>
        public async Task<List<CampanhaRegraDescontoProduto>> GetByListIDCampanhaRegraDescontoAsync(long[] IDsCampanhaRegraDesconto)
        {
            if (IDsCampanhaRegraDesconto == null || IDsCampanhaRegraDesconto.Length == 0)
                return new List<CampanhaRegraDescontoProduto>();

            using (ISQLQuery oSQL = Contexto.Util.SQLQueryNewInstance(TransactionDB))
            {
                oSQL.SQL = "SELECT " + GetStringPersistableAttributes() + @"
                                FROM CAMPANHAREGRADESCONTOPRODUTO
                               WHERE IDCAMPANHAREGRADESCONTO IN (" + string.Join(", ", IDsCampanhaRegraDesconto) + ")";
                return await oSQL.OpenAsync<CampanhaRegraDescontoProduto>();
            }
        }

        /// <summary>
        /// Delegates to the base SaveChanges.
        /// </summary>
        public void Salvar(CampanhaRegraDescontoProduto CampanhaRegraDescontoProduto)
        {
            SaveChanges(CampanhaRegraDescontoProduto);
        }

        /// <summary>
        /// Delegates deletion by primary key to the base Remove.
        /// </summary>
        public void Remover(long IDCampanhaRegraDescontoProduto)
        {
            Remove(IDCampanhaRegraDescontoProduto);
        }
    }
}
