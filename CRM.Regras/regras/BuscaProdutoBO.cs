using CRM.DAO;
using CRM.DAO.dao;
using CRM.DAO.interfaces;
using CRM.Entidades.container;
using CRM.Entidades.entidades;
using System.Collections.Generic;
using System.Threading.Tasks;

namespace CRM.Regras.regras
{
    /// <summary>
    /// Product searches of the order screens.
    /// </summary>
    public class BuscaProdutoBO
    {
        private readonly ProdutoDAO ProdutoDAO;

        public BuscaProdutoBO(ITransactionDB TransactionDB = null, DralaTraController Controller = null, int LimitResultados = 0)
        {
            ProdutoDAO = new ProdutoDAO(TransactionDB, Controller, LimitResultados);
        }

        /// <summary>
        /// The active products in force that the user may sell in the branch, narrowed by the
        /// search parameters (class, search key, currency, ...).
        /// </summary>
        public Task<List<Produto>> BuscaProdutoAsync(ContainerBuscaProdutoParametro ContainerBuscaProdutoParametro)
        {
            return ProdutoDAO.GetListAtivosVigentesByUsuarioFilialAsync(ContainerBuscaProdutoParametro);
        }

        /// <summary>
        /// The same search as BuscaProdutoAsync, synchronous; BuscaProdutosDeClasseInferiores also
        /// takes products of the classes below the chosen one, and filtrarSuperiorDiferente keeps
        /// out products whose superior product differs.
        /// </summary>
        public List<Produto> BuscaProduto(ContainerBuscaProdutoParametro ContainerBuscaProdutoParametro, bool BuscaProdutosDeClasseInferiores, bool filtrarSuperiorDiferente = false)
        {
            ContainerBuscaProdutoParametro.BuscaProdutosDeClasseInferiores = BuscaProdutosDeClasseInferiores;
            return ProdutoDAO.GetListAtivosVigentesByUsuarioFilial(ContainerBuscaProdutoParametro, filtrarSuperiorDiferente);
        }
    }
}
