/*
 * Reads, saves and deletes rows of the ATIVIDADESSERVICOPOSTODETRABALHO table through the generic
 * AbstractDAO base. Each read opens a query from Contexto.Util bound to this DAO's TransactionDB,
 * has PreparaSQLGet write its SQL, then maps the result rows to entities. The query object is
 * disposed when its using block ends. Saving and deleting hand the entity or id straight to the
 * base methods SaveChanges and Remove.
 */
using CRM.DAO.interfaces;
using CRM.Entidades.entidades;
using System;
using System.Collections.Generic;
using System.Threading.Tasks;

namespace CRM.DAO.dao
{
    public class AtividadesServicoPostoDeTrabalhoDAO : AbstractDAO<AtividadesServicoPostoDeTrabalho>
    {
        /// <summary>
        /// The transaction and controller go to the base class, and its TransactionDB is what every
        /// query in this class is opened on.
        /// </summary>
        public AtividadesServicoPostoDeTrabalhoDAO(ITransactionDB TransactionDB = null, DralaTraController Controller = null, int LimitResultados = 0) : base(TransactionDB:TransactionDB, Controller:Controller)
        {
        }

        /// <summary>
        /// "WHERE 1 = 1" lets each optional filter be appended as " AND ..." without checking
        /// whether it is the first. A null id adds no filter, so with no ids every row is selected;
        /// with IDPostoDeTrabalho 7 the text ends "WHERE 1 = 1 AND IDPOSTODETRABALHO = 7".
        /// </summary>
        private void PreparaSQLGet(ISQLQuery oSQL, long? IDAtividadesServicoPostoDeTrabalho = null, long? IDPostoDeTrabalho = null)
        {
            oSQL.SQL = String.Format(@"SELECT {0}
                            FROM ATIVIDADESSERVICOPOSTODETRABALHO
                           WHERE 1 = 1 ", GetStringPersistableAttributes());

            if (IDAtividadesServicoPostoDeTrabalho != null)
                oSQL.SQL += String.Format(" AND IDATIVIDADESSERVICOPOSTODETRABALHO = {0} ", IDAtividadesServicoPostoDeTrabalho);

            if (IDPostoDeTrabalho != null)
                oSQL.SQL += String.Format(" AND IDPOSTODETRABALHO = {0} ", IDPostoDeTrabalho);
        }

        public async Task<List<AtividadesServicoPostoDeTrabalho>> GetListAsync()
        {
            using (ISQLQuery oSQL = Contexto.Util.SQLQueryNewInstance(TransactionDB))
            {
                // No id is passed, so the whole table is returned.
                PreparaSQLGet(oSQL);
                return await oSQL.OpenAsync<AtividadesServicoPostoDeTrabalho>();
            }
        }

        public void Salvar(AtividadesServicoPostoDeTrabalho AtividadesServicoPostoDeTrabalho) => SaveChanges(AtividadesServicoPostoDeTrabalho);

        /// <summary>
        /// Exclui o AtividadesServicoPostoDeTrabalho
        /// </summary>
        /// <param name="IDAtividadesServicoPostoDeTrabalho">ID do AtividadesServicoPostoDeTrabalho que será excluido</param>
        public void Excluir(Int64 IDAtividadesServicoPostoDeTrabalho)
        {
            Remove(IDAtividadesServicoPostoDeTrabalho);
        }

        /// <summary>
        /// Retorna a lista de AtividadesServicoPostoDeTrabalho por PostoDeTrabalho
        /// </summary>
        /// <returns>Entidade AtividadesServicoPostoDeTrabalho</returns>
        public List<AtividadesServicoPostoDeTrabalho> GetListPorPostoDeTrabalho(Int64 IDPostoDeTrabalho)
        {
            using (ISQLQuery oSQL = Contexto.Util.SQLQueryNewInstance(TransactionDB))
            {
                // Only the work post filter is set; the activity id stays null and adds no
                // condition.
                PreparaSQLGet(oSQL, IDPostoDeTrabalho:IDPostoDeTrabalho);
                return oSQL.Open<AtividadesServicoPostoDeTrabalho>();
            }
        }

    }
}
