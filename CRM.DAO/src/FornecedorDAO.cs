/*
 * Reads and writes suppliers. Lookups go by key through the base, or by raw SQL over the base's
 * persistable columns, filtered by description, product class or supplier type. Saving a new
 * supplier takes its key and its code from the controller's sequences first. Every query is opened
 * on the instance's TransactionDB and disposed once the rows are mapped.
 */
using CRM.DAO.dao;
using CRM.DAO.interfaces;
using CRM.Entidades.entidades;
using System.Collections.Generic;
using System.Threading.Tasks;

namespace CRM.DAO.dao
{
    public class FornecedorDAO : AbstractDAO<Fornecedor>
    {
        public FornecedorDAO(ITransactionDB TransactionDB = null, DralaTraController Controller = null) : base(TransactionDB, Controller)
        { }

        public new Fornecedor Get(long IDFornecedor) => base.GetGeneric(IDFornecedor);

        public new async Task<Fornecedor> GetAsync(long IDFornecedor) => await base.GetGenericAsync(IDFornecedor);

        /// <summary>
        /// A null or empty Descricao lists every supplier. Otherwise both sides are upper-cased and
        /// wrapped in wildcards, so "aco" becomes "%ACO%" and matches anywhere in the description,
        /// whatever the case.
        /// </summary>
        public List<Fornecedor> GetList(string Descricao = "")
        {
            using (ISQLQuery oSQL = Contexto.Util.SQLQueryNewInstance(TransactionDB))
            {
                // WHERE 1 = 1 lets the optional filter start with AND. Each fragment ends in
                // whitespace so the next one can be appended directly.
                oSQL.SQL = " SELECT " + base.GetStringPersistableAttributes() + @"
                                FROM FORNECEDOR 
                               WHERE 1 = 1 ";

                if (!string.IsNullOrEmpty(Descricao))
                {
                    oSQL.SQL += " AND UPPER(FORNECEDOR.DESCRICAO) LIKE @DESCRICAO ";
                    oSQL.ParamByName["DESCRICAO"] = "%" + Descricao.ToUpper() + "%";
                }

                oSQL.SQL += "ORDER BY DESCRICAO";

                return oSQL.Open<Fornecedor>();
            }
        }

        /// <summary>
        /// Async twin of GetList, with the same filter and ordering.
        /// </summary>
        public async Task<List<Fornecedor>> GetListAsync(string Descricao = "")
        {
            using (ISQLQuery oSQL = Contexto.Util.SQLQueryNewInstance(TransactionDB))
            {
                oSQL.SQL = " SELECT " + base.GetStringPersistableAttributes() + @"
                                FROM FORNECEDOR 
                               WHERE 1 = 1 ";

                if (!string.IsNullOrEmpty(Descricao))
                {
                    oSQL.SQL += " AND UPPER(FORNECEDOR.DESCRICAO) LIKE @DESCRICAO ";
                    oSQL.ParamByName["DESCRICAO"] = "%" + Descricao.ToUpper() + "%";
                }

                oSQL.SQL += "ORDER BY DESCRICAO";

                return await oSQL.OpenAsync<Fornecedor>();
            }
        }

        /// <summary>
        /// This query has no ORDER BY, so the row order is whatever the database returns.
        /// </summary>
        public List<Fornecedor> GetListPorClasseDeProduto(long IDClasseDeProduto)
        {
            using (ISQLQuery oSQL = Contexto.Util.SQLQueryNewInstance(TransactionDB))
            {
                oSQL.SQL = " SELECT " + base.GetStringPersistableAttributes() + @"
                                FROM FORNECEDOR 
                               WHERE IDCLASSEDEPRODUTO = @IDCLASSEDEPRODUTO ";

                oSQL.ParamByName["IDCLASSEDEPRODUTO"] = IDClasseDeProduto;

                return oSQL.Open<Fornecedor>();
            }
        }

        /// <summary>
        /// Suppliers of one type, sorted by description.
        /// </summary>
        public List<Fornecedor> GetListPorTipoFornecedor(long IDTipoFornecedor)
        {
            using (ISQLQuery oSQL = Contexto.Util.SQLQueryNewInstance(TransactionDB))
            {
                oSQL.SQL = " SELECT " + base.GetStringPersistableAttributes() + @"
                                FROM FORNECEDOR
                               WHERE IDTIPOFORNECEDOR = @IDTIPOFORNECEDOR
                            ORDER BY DESCRICAO";

                oSQL.ParamByName["IDTIPOFORNECEDOR"] = IDTipoFornecedor;

                return oSQL.Open<Fornecedor>();
            }
        }

        public void Salvar(Fornecedor Fornecedor)
        {
            // A supplier not found by the base gets the next FORNECEDOR key and the next CODIGO
            // before saving. An existing one keeps both, so the code never changes on update.
            if (!base.GetGenericExists(Fornecedor))
            {
                Fornecedor.idfornecedor = Controller.GetNextID("FORNECEDOR", "", TransactionDB: TransactionDB);
                Fornecedor.Codigo = Controller.GetProxCodigoS("FORNECEDOR", "CODIGO");
            }
            base.SaveChanges(Fornecedor);
        }

        /// <summary>
        /// Deletes a supplier by key through the base.
        /// </summary>
        public void Remover(long IDFornecedor) => base.Remove(IDFornecedor);
    }
}
