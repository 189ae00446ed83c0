/*
 * Data access for CLASSIFICACAOPRODUTO rows. Every read except GetByListAsync-style batches goes
 * through one query builder, PreparaSQLGet, whose optional arguments decide the filter. Those
 * filters are an exact id match, a duplicate-description check that excludes one id, and
 * active-only. Results are always sorted by DESCRICAO. Each read has a sync and an async form, and
 * saving goes to the AbstractDAO base.
 */
using CRM.DAO.interfaces;
using CRM.Entidades.entidades;
using System.Collections.Generic;
using System.Linq;
using System.Threading.Tasks;

namespace CRM.DAO.dao
{
    public class ClassificacaoProdutoDAO : AbstractDAO<ClassificacaoProduto>
    {
        public ClassificacaoProdutoDAO(ITransactionDB TransactionDB = null, DralaTraController Controller = null)
            : base(TransactionDB, Controller)
        { }

        /// <summary>
        /// Returns every row, active or not.
        /// </summary>
        public List<ClassificacaoProduto> GetListClassificacaoProduto()
        {
            using (var oSQL = Contexto.Util.SQLQueryNewInstance(TransactionDB))
            {
                PreparaSQLGet(oSQL);

                return oSQL.Open<ClassificacaoProduto>();
            }
        }

        /// <summary>
        /// With the default false the result is the same as GetListClassificacaoProduto. Passing
        /// true keeps only rows whose ATIVO equals 1.
        /// </summary>
        public List<ClassificacaoProduto> GetListClassificacaoProdutoAtivos(bool apenasAtivos = false)
        {
            using (var oSQL = Contexto.Util.SQLQueryNewInstance(TransactionDB))
            {
                PreparaSQLGet(oSQL, apenasAtivos: apenasAtivos);

                return oSQL.Open<ClassificacaoProduto>();
            }
        }
        public async Task<List<ClassificacaoProduto>> GetListClassificacaoProdutoAsync(bool apenasAtivos = false)
        {
            using (var oSQL = Contexto.Util.SQLQueryNewInstance(TransactionDB))
            {
                PreparaSQLGet(oSQL, apenasAtivos: apenasAtivos);

                return await oSQL.OpenAsync<ClassificacaoProduto>(false);
            }
        }

        /// <summary>
        /// Returns the row with this id, or null when none exists.
        /// </summary>
        public ClassificacaoProduto GetClassificacaoProdutoPorId(long IDClassificacaoProduto)
        {
            using (var oSQL = Contexto.Util.SQLQueryNewInstance(TransactionDB))
            {
                PreparaSQLGet(oSQL, IDClassificacaoProduto);

                return oSQL.Open<ClassificacaoProduto>().FirstOrDefault();
            }
        }

        public async Task<ClassificacaoProduto> GetClassificacaoProdutoPorIdAsync(long IDClassificacaoProduto)
        {
            using (var oSQL = Contexto.Util.SQLQueryNewInstance(TransactionDB))
            {
                PreparaSQLGet(oSQL, IDClassificacaoProduto);

                return (await oSQL.OpenAsync<ClassificacaoProduto>(false)).ToList().FirstOrDefault();
            }
        }

        /// <summary>
        /// Duplicate-description check. It looks for rows other than IDClassificacaoProduto whose
        /// description matches through ILIKE, which ignores case. For example, saving id 5 as
        /// "Bebidas" while row 7 holds "bebidas" returns true. Row 5 itself never counts.
        /// </summary>
        public bool PossuiClassificacaoProdutoDescricao(long IDClassificacaoProduto, string Descricao)
        {
            using (var oSQL = Contexto.Util.SQLQueryNewInstance(TransactionDB))
            {
                PreparaSQLGet(oSQL, IDClassificacaoProduto, Descricao);

                return oSQL.Open<ClassificacaoProduto>().Count() > 0;
            }
        }
        public void Salvar(ClassificacaoProduto ClassificacaoProduto) => SaveChanges(ClassificacaoProduto);
        public async Task SalvarAsync(ClassificacaoProduto ClassificacaoProduto) => await SaveChangesAsync(ClassificacaoProduto);
        /// <summary>
        /// Which filter applies depends on the mix of arguments. An id alone gives an exact match.
        /// An id with a description gives "other ids with this description". A description alone
        /// adds no filter at all. apenasAtivos adds ATIVO = 1, so rows with a null ATIVO are left
        /// out, unlike the COALESCE rule used for service classes. ORDER BY is added last so that
        /// it follows every WHERE condition.
        /// </summary>
        private void PreparaSQLGet(ISQLQuery oSQL, long? IDClassificacaoProduto = null, string Descricao = null, bool apenasAtivos = false)
        {
            oSQL.SQL = $@"SELECT {GetStringPersistableAttributes()}
                            FROM CLASSIFICACAOPRODUTO
                           WHERE 1 = 1 ";

            if (IDClassificacaoProduto != null && Descricao is null)
            {
                oSQL.SQL += " AND IDCLASSIFICACAOPRODUTO = @IDCLASSIFICACAOPRODUTO ";
                oSQL.ParamByName["IDCLASSIFICACAOPRODUTO"] = IDClassificacaoProduto;
            }

            if (IDClassificacaoProduto != null && Descricao != null)
            {
                oSQL.SQL += " AND IDCLASSIFICACAOPRODUTO <> @IDCLASSIFICACAOPRODUTO AND DESCRICAO ILIKE @DESCRICAO ";
                oSQL.ParamByName["DESCRICAO"] = Descricao;
                oSQL.ParamByName["IDCLASSIFICACAOPRODUTO"] = IDClassificacaoProduto;
            }

            if (apenasAtivos)
            {
                oSQL.SQL += $@" AND ATIVO = 1";
            }

            oSQL.SQL += " ORDER BY DESCRICAO";
        }
    }
}
