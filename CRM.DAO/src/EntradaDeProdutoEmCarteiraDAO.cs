/*
 * Stores and reads product-into-portfolio entry records in table ENTRADADEPRODUTOEMCARTEIRA. Get,
 * Salvar and Remover hand off to the generic AbstractDAO operations. The list methods build a
 * SELECT of all persisted columns, either over the whole table or limited to the entries of one
 * parent record, in synchronous and asynchronous forms.
 */
using System.Collections.Generic;
using System.Threading.Tasks;
using CRM.Entidades.entidades;

namespace CRM.DAO.dao
{
    public class EntradaDeProdutoEmCarteiraDAO : AbstractDAO<EntradaDeProdutoEmCarteira>
    {
        public EntradaDeProdutoEmCarteiraDAO(DAO.interfaces.ITransactionDB TransactionDB = null, DralaTraController Controller = null)
            : base(TransactionDB, Controller)
        {
        }

        public EntradaDeProdutoEmCarteira Get(long IDEntradaDeProdutoEmCarteira)
        {
            return GetGeneric(IDEntradaDeProdutoEmCarteira);
        }

        public async System.Threading.Tasks.Task<EntradaDeProdutoEmCarteira> GetAsync(long IDEntradaDeProdutoEmCarteira)
        {
            return await GetGenericAsync(IDEntradaDeProdutoEmCarteira);
        }

        public void Salvar(EntradaDeProdutoEmCarteira EntradaDeProdutoEmCarteira)
        {
            SaveChanges(EntradaDeProdutoEmCarteira);
        }

        public async Task SalvarAsync(EntradaDeProdutoEmCarteira EntradaDeProdutoEmCarteira)
        {
            await SaveChangesAsync(EntradaDeProdutoEmCarteira);
        }

        public void Remover(long IDEntradaDeProdutoEmCarteira)
        {
            Remove(IDEntradaDeProdutoEmCarteira);
        }

        public List<EntradaDeProdutoEmCarteira> GetList()
        {
            using (var oSQL = Contexto.Util.SQLQueryNewInstance(TransactionDB, true, false))
            {
                // There is no WHERE clause, so every row of the table is loaded at once and the
                // cost grows with the table size.
                oSQL.SQL = "SELECT " + GetStringPersistableAttributes() + @"
                                FROM ENTRADADEPRODUTOEMCARTEIRA";

                return oSQL.Open<EntradaDeProdutoEmCarteira>();
            }
        }

        public List<EntradaDeProdutoEmCarteira> GetListByPai(long IDControleEntradasProdutosEmCarteiraESaidasInsumosAplicados)
        {
            using (var oSQL = Contexto.Util.SQLQueryNewInstance(TransactionDB, true, false))
            {
                // Returns only entries whose
                // IDCONTROLEENTRADASPRODUTOSEMCARTEIRAESAIDASINSUMOSAPLICADOS equals the given
                // parent id. A parent with no entries yields no rows.
                oSQL.SQL = "SELECT " + GetStringPersistableAttributes() + @"
                                FROM ENTRADADEPRODUTOEMCARTEIRA
                                WHERE IDCONTROLEENTRADASPRODUTOSEMCARTEIRAESAIDASINSUMOSAPLICADOS = @IDCONTROLEENTRADASPRODUTOSEMCARTEIRAESAIDASINSUMOSAPLICADOS";
                oSQL.ParamByName["IDCONTROLEENTRADASPRODUTOSEMCARTEIRAESAIDASINSUMOSAPLICADOS"] = IDControleEntradasProdutosEmCarteiraESaidasInsumosAplicados;

                return oSQL.Open<EntradaDeProdutoEmCarteira>();
            }
        }

        public async Task<List<EntradaDeProdutoEmCarteira>> GetListByPaiAsync(long IDControleEntradasProdutosEmCarteiraESaidasInsumosAplicados)
        {
            using (var oSQL = Contexto.Util.SQLQueryNewInstance(TransactionDB, true, false))
            {
                // Uses the same query and parameter as GetListByPai. The query object stays
                // undisposed until OpenAsync finishes, because the await sits inside the using
                // block.
                oSQL.SQL = "SELECT " + GetStringPersistableAttributes() + @"
                                FROM ENTRADADEPRODUTOEMCARTEIRA
                                WHERE IDCONTROLEENTRADASPRODUTOSEMCARTEIRAESAIDASINSUMOSAPLICADOS = @IDCONTROLEENTRADASPRODUTOSEMCARTEIRAESAIDASINSUMOSAPLICADOS";

                oSQL.ParamByName["IDCONTROLEENTRADASPRODUTOSEMCARTEIRAESAIDASINSUMOSAPLICADOS"] = IDControleEntradasProdutosEmCarteiraESaidasInsumosAplicados;

                return await oSQL.OpenAsync<EntradaDeProdutoEmCarteira>();
            }
        }
    }
}
