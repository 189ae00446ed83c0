/*
 * Saves PastagemProdutoMes records through the AbstractDAO base, and can empty the whole
 * PASTAGEMPRODUTOMES table with one raw SQL delete.
 */
using CRM.DAO.interfaces;
using CRM.Entidades.entidades;
using System.Threading.Tasks;

namespace CRM.DAO.dao
{
    public class PastagemProdutoMesDAO : AbstractDAO<PastagemProdutoMes>
    {
        public PastagemProdutoMesDAO(ITransactionDB TransactionDB = null, DralaTraController Controller = null) : base(TransactionDB, Controller) { }

        public async Task SalvarAsync(PastagemProdutoMes PastagemProdutoMes)
        {
            await SaveChangesAsync(PastagemProdutoMes);
        }

        public void ExcluirTodosDados()
        {
            // The query runs on this DAO's TransactionDB and is disposed once the delete finishes.
            using (ISQLQuery oSql = Contexto.Util.SQLQueryNewInstance(TransactionDB))
            {
                // With no WHERE clause, every row is removed.
                oSql.SQL = @"DELETE FROM PASTAGEMPRODUTOMES";
                oSql.ExecSQL();
            }
        }
    }
}
