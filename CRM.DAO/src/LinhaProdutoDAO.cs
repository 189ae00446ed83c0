/*
 * Reads and saves product line records in the LINHAPRODUTO table through the generic base DAO,
 * with each operation in a synchronous and an asynchronous form. Single-record reads and saving go
 * through base helpers. List queries write SQL text into a fresh query object created against the
 * optional transaction, open it into entities, and dispose it.
 */
using CRM.DAO.interfaces;
using CRM.Entidades.entidades;
using System.Collections.Generic;
using System.Threading.Tasks;

namespace CRM.DAO.dao
{
    public class LinhaProdutoDAO : AbstractDAO<LinhaProduto>
    {
        /// <summary>
        /// Both arguments may be null and are passed unchanged to the base constructor.
        /// </summary>
        public LinhaProdutoDAO(ITransactionDB TransactionDB = null, DralaTraController Controller = null)
            : base(TransactionDB, Controller)
        {
        }

        public LinhaProduto Get(long IDLinhaProduto)
        {
            return GetGeneric(IDLinhaProduto);
        }

        public async Task<LinhaProduto> GetAsync(long IDLinhaProduto)
        {
            return await GetGenericAsync(IDLinhaProduto);
        }

        /// <summary>
        /// With no ID, the "WHERE 1 = 1" clause keeps the text valid and every row is returned.
        /// With an ID, the filter is appended and bound as a named parameter.
        /// </summary>
        private void PreparaSQLGet(ISQLQuery oSQL, long? IDLinhaProduto = null)
        {
            oSQL.SQL = "SELECT " + base.GetStringPersistableAttributes() + @"
                            FROM LINHAPRODUTO
                           WHERE 1 = 1 ";

            if (IDLinhaProduto != null)
            {
                oSQL.SQL += " AND IDLINHAPRODUTO = @IDLINHAPRODUTO ";
                oSQL.ParamByName["IDLINHAPRODUTO"] = IDLinhaProduto;
            }
        }

        public List<LinhaProduto> GetList()
        {
            using (ISQLQuery oSQL = Contexto.Util.SQLQueryNewInstance(TransactionDB))
            {
                PreparaSQLGet(oSQL);
                return oSQL.Open<LinhaProduto>();
            }
        }

        public async Task<List<LinhaProduto>> GetListAsync()
        {
            using (ISQLQuery oSQL = Contexto.Util.SQLQueryNewInstance(TransactionDB))
            {
                PreparaSQLGet(oSQL);
                return await oSQL.OpenAsync<LinhaProduto>();
            }
        }

        public void Salvar(LinhaProduto LinhaProduto)
        {
            // If the existence check does not find the record, its ID is replaced by the next
            // value for IDLINHAPRODUTO before saving. A record that is found keeps its ID.
            if (!GetGenericExists(LinhaProduto))
                LinhaProduto.IDLinhaProduto = Controller.GetNextID("LINHAPRODUTO", "IDLINHAPRODUTO", null, TransactionDB);

            SaveChanges(LinhaProduto);
        }

        public async Task SalvarAsync(LinhaProduto LinhaProduto)
        {
            // The existence check is awaited here, but obtaining the next ID is still a
            // synchronous call.
            if (!await GetGenericExistsAsync(LinhaProduto))
                LinhaProduto.IDLinhaProduto = Controller.GetNextID("LINHAPRODUTO", "IDLINHAPRODUTO", null, TransactionDB);

            await SaveChangesAsync(LinhaProduto);
        }

        /// <summary>
        /// Selects only active lines that have at least one active product. DISTINCT collapses the
        /// repeated rows the join yields when a line has several products, and the results are
        /// sorted by description.
        /// </summary>
        private void GetSQLLinhasProdutoAtivasEVinculadasAProdutos(ISQLQuery oSQL)
        {
            oSQL.SQL = "SELECT DISTINCT " + base.GetStringPersistableAttributes("LP") + @"
                            FROM LINHAPRODUTO LP 
                           INNER JOIN PRODUTO P ON P.IDLINHAPRODUTO = LP.IDLINHAPRODUTO
                                               AND P.ATIVO = 1
                           WHERE LP.ATIVO = 1                                           
                           ORDER BY LP.DESCRICAO";
        }

        public List<LinhaProduto> GetLinhasProdutoAtivasEVinculadasAProdutos()
        {
            using (ISQLQuery oSQL = Contexto.Util.SQLQueryNewInstance(TransactionDB))
            {
                GetSQLLinhasProdutoAtivasEVinculadasAProdutos(oSQL);
                return oSQL.Open<LinhaProduto>();
            }
        }

        public async Task<List<LinhaProduto>> GetLinhasProdutoAtivasEVinculadasAProdutosAsync()
        {
            using (ISQLQuery oSQL = Contexto.Util.SQLQueryNewInstance(TransactionDB))
            {
                GetSQLLinhasProdutoAtivasEVinculadasAProdutos(oSQL);
                return await oSQL.OpenAsync<LinhaProduto>();
            }
        }
    }
}
