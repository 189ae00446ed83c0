using CRM.DAO.interfaces;
using CRM.Entidades.entidades;

namespace CRM.DAO.dao
{
    /// <summary>
    /// Classe DAO para a tabela TIPOBLOQUEIOPEDIDOVENDA
    /// </summary>
    public class TipoBloqueioPedidoVendaDAO : AbstractDAO<TipoBloqueioPedidoVenda>
    {
        /// <summary>
        /// Set once in the constructor, with 0 as the default.
        /// </summary>
        private readonly int LimitResultados;

        /// <summary>
        /// Construtor da classe TipoBloqueioPedidoVendaDAO
        /// </summary>
        /// <param name="TransactionDB"></param>
        /// <param name="Controller"></param>
        /// <param name="LimitResultados"></param>
        public TipoBloqueioPedidoVendaDAO(ITransactionDB TransactionDB = null, DralaTraController Controller = null, int LimitResultados = 0) : base(TransactionDB, Controller)
        {
            this.LimitResultados = LimitResultados;
        }

        /// <summary>
        /// Método para buscar um objeto TipoBloqueioPedidoVenda
        /// </summary>
        /// <param name="ID"></param>
        /// <returns></returns>
        public TipoBloqueioPedidoVenda Get(long ID)
        {
            return GetGeneric(ID);
        }

        /// <summary>
        /// Método para salvar um objeto TipoBloqueioPedidoVenda
        /// </summary>
        /// <param name="TipoBloqueioPedidoVenda"></param>
        public void Salvar(TipoBloqueioPedidoVenda TipoBloqueioPedidoVenda)
        {
            // Persistence is handled by the base class SaveChanges. The entity is passed
            // unchanged.
            SaveChanges(TipoBloqueioPedidoVenda);
        }

        /// <summary>
        /// Método para excluir um objeto TipoBloqueioPedidoVenda
        /// </summary>
        /// <param name="ID"></param>
        public void Excluir(long ID)
        {
            // Deletes by key through the base class Remove.
            Remove(ID);
        }
    }
}
