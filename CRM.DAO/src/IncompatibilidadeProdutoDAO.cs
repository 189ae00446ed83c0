/*
 * Reads and saves product incompatibility pairs from INCOMPATIBILIDADEPRODUTO, each row linking
 * IDPRODUTO1 to IDPRODUTO2. Single reads use the base GetGeneric helpers, and full lists use
 * PreparaSQLGet with no key. Saving gives an entity not yet stored a new ID from Controller before
 * SaveChanges. Two more queries answer questions at the level of a product line: which pairs hold
 * inside a line, and whether a set of products contains any active pair.
 */
using CRM.DAO.interfaces;
using CRM.Entidades.entidades;
using System.Collections.Generic;
using System.Linq;
using System.Threading.Tasks;

namespace CRM.DAO.dao
{
    public class IncompatibilidadeProdutoDAO : AbstractDAO<IncompatibilidadeProduto>
    {
        public IncompatibilidadeProdutoDAO(ITransactionDB TransactionDB = null, DralaTraController Controller = null) : base(TransactionDB, Controller)
        { 
        }
        public IncompatibilidadeProduto Get(long IDIncompatibilidadeProduto)
        {
            return GetGeneric(IDIncompatibilidadeProduto);
        }

        public async Task<IncompatibilidadeProduto> GetAsync(long IDIncompatibilidadeProduto)
        {
            return await GetGenericAsync(IDIncompatibilidadeProduto);
        }

        /// <summary>
        /// With no key, WHERE 1 = 1 keeps every row. With a key, the filter and its parameter are
        /// appended together.
        /// </summary>
        private void PreparaSQLGet(ISQLQuery oSQL, long? IDIncompatibilidadeProduto = null)
        {
            oSQL.SQL = @"SELECT " + GetStringPersistableAttributes() + @"
                            FROM INCOMPATIBILIDADEPRODUTO
                           WHERE 1 = 1 ";

            if (IDIncompatibilidadeProduto != null)
            {
                oSQL.SQL += " AND IDINCOMPATIBILIDADEPRODUTO = @IDINCOMPATIBILIDADEPRODUTO ";
                oSQL.ParamByName["IDINCOMPATIBILIDADEPRODUTO"] = IDIncompatibilidadeProduto;
            }
        }
        public List<IncompatibilidadeProduto> GetList()
        {
            using (var oSQL = Contexto.Util.SQLQueryNewInstance(TransactionDB, true))
            {
                PreparaSQLGet(oSQL);

                return oSQL.Open<IncompatibilidadeProduto>();
            }
        }

        public async Task<List<IncompatibilidadeProduto>> GetListAsync()
        {
            using (var oSQL = Contexto.Util.SQLQueryNewInstance(TransactionDB, true))
            {
                PreparaSQLGet(oSQL);

                return await oSQL.OpenAsync<IncompatibilidadeProduto>();
            }
        }

        /// <summary>
        /// GetGenericExists decides whether the row is already stored. If it is not, a new ID
        /// replaces any ID the caller set, and SaveChanges then writes the entity.
        /// </summary>
        public void Salvar(IncompatibilidadeProduto IncompatibilidadeProduto)
        {
            if (!GetGenericExists(IncompatibilidadeProduto))
                IncompatibilidadeProduto.IDIncompatibilidadeProduto = Controller.GetNextID("INCOMPATIBILIDADEPRODUTO", "IDINCOMPATIBILIDADEPRODUTO", TransactionDB: TransactionDB);
            SaveChanges(IncompatibilidadeProduto);
        }

        public async Task SalvarAsync(IncompatibilidadeProduto IncompatibilidadeProduto)
        {
            if (!await GetGenericExistsAsync(IncompatibilidadeProduto))
                IncompatibilidadeProduto.IDIncompatibilidadeProduto = Controller.GetNextID("INCOMPATIBILIDADEPRODUTO", TransactionDB: TransactionDB);
            await SaveChangesAsync(IncompatibilidadeProduto);
        }

        /// <summary>
        /// Keeps only active pairs whose two products are both active and belong to this same line;
        /// COALESCE makes a NULL ATIVO count as active. The HashSet uses a new
        /// IncompatibilidadeProduto as its equality comparer, so rows that comparer treats as equal
        /// are kept once.
        /// </summary>
        public HashSet<IncompatibilidadeProduto> GetPorLinhaProduto(long IDLinhaProduto)
        {
            string SQL = @"SELECT DISTINCT IP.IDINCOMPATIBILIDADEPRODUTO,
                                            IP.IDPRODUTO1,
                                            IP.IDPRODUTO2                                                                
                              FROM INCOMPATIBILIDADEPRODUTO IP
                             INNER JOIN PRODUTO P1 ON P1.IDPRODUTO = IP.IDPRODUTO1
                                                  AND COALESCE(P1.ATIVO, 1) = 1
                             INNER JOIN PRODUTO P2 ON P2.IDPRODUTO = IP.IDPRODUTO2
                                                  AND COALESCE(P2.ATIVO, 1) = 1
                             INNER JOIN LINHAPRODUTO LP ON LP.IDLINHAPRODUTO = P1.IDLINHAPRODUTO
                                                       AND LP.IDLINHAPRODUTO = P2.IDLINHAPRODUTO
                             WHERE COALESCE(IP.ATIVO, 1) = 1
                               AND LP.IDLINHAPRODUTO = @IDLINHAPRODUTO";
            using (ISQLQuery oSQL = Contexto.Util.SQLQueryNewInstance(TransactionDB, true))
            {
                oSQL.SQL = SQL;
                oSQL.ParamByName["IDLINHAPRODUTO"] = IDLinhaProduto;
                return new HashSet<IncompatibilidadeProduto>(oSQL.Open<IncompatibilidadeProduto>(), new IncompatibilidadeProduto());
            }
        }

        /// <summary>
        /// Returns true when no active row has both of its products inside the list. For [1, 2, 5],
        /// a row pairing 2 with 5 makes the result false, while a row pairing 2 with 9 does not.
        /// The key is read into both CHAVELONG and VALORLONG of EntidadeGenerica, and only the row
        /// count is used.
        /// </summary>
        public bool VerificaCompatibilidadeDeProdutos(List<long> Produtos)
        {
            string sProdutos = string.Join(", ", Produtos);

            string SQL = @"SELECT IDINCOMPATIBILIDADEPRODUTO AS CHAVELONG,
                                   IDINCOMPATIBILIDADEPRODUTO AS VALORLONG
                              FROM INCOMPATIBILIDADEPRODUTO
                             WHERE IDPRODUTO1 IN (" + sProdutos + @") 
                               AND IDPRODUTO2 IN (" + sProdutos + @")
                               AND ATIVO = 1";
            using (ISQLQuery oSQL = Contexto.Util.SQLQueryNewInstance(TransactionDB, true))
            {
                oSQL.SQL = SQL;

                return oSQL.Open<EntidadeGenerica>().Count == 0;
            }
        }
    }
}
