using CRM.DAO;
using CRM.DAO.dao;
using CRM.DAO.interfaces;
using CRM.Entidades.entidades;
using System.Threading.Tasks;

namespace CRM.Regras.regras
{
    /// <summary>
    /// Rules of order replacement (PVPEDIDOSUBSTITUICAO): an order (destination) that replaces
    /// items of another (origin).
    /// </summary>
    public class PVPedidoSubstituicaoBO
    {
        private readonly PVPedidoSubstituicaoDAO PVPedidoSubstituicaoDAO;

        private readonly ITransactionDB TransactionDB;
        private readonly DralaTraController Controller;

        public PVPedidoSubstituicaoBO(ITransactionDB TransactionDB = null, DralaTraController Controller = null)
        {
            this.TransactionDB = TransactionDB;
            this.Controller = Controller;
            PVPedidoSubstituicaoDAO = new PVPedidoSubstituicaoDAO(TransactionDB, Controller);
        }

        /// <summary>
        /// The replacement whose destination is the given order; null when the order replaces
        /// nothing.
        /// </summary>
        public Task<PVPedidoSubstituicao> GetPorPedidoDestino(long IDPVPedido)
        {
            return PVPedidoSubstituicaoDAO.GetPVPedidoSubstituicaoPorDestinoAsync(IDPVPedido);
        }

        /// <summary>
        /// Whether the replacement being edited differs from what is saved: the items chosen to
        /// be replaced are not the ones stored as replacement items, or the order's items in
        /// memory differ from the stored ones (count, product, quantity or net unit price).
        /// </summary>
        public async Task<bool> AlterouItensSubstituidos(PVPedido PVPedido)
        {
            var Selecionados = PVPedido.ItensSelecionadosSubstituicao ?? new System.Collections.Generic.List<PVPedidoItem>();
            var SubstituicaoItens = await new PVPedidoSubstituicaoItemDAO(TransactionDB, Controller).GetListByPedidoAsync(PVPedido.IDPVPedido);
            if (SubstituicaoItens.Count != Selecionados.Count)
                return true;

            var Salvos = await new PVPedidoItemDAO(TransactionDB, Controller).GetListByPedidoAsync(PVPedido.IDPVPedido);
            var EmEdicao = PVPedido.Itens ?? new System.Collections.Generic.List<PVPedidoItem>();
            if (Salvos.Count != EmEdicao.Count)
                return true;
            foreach (var Item in EmEdicao)
            {
                var Salvo = Salvos.Find(s => s.IDPVPedidoItem == Item.IDPVPedidoItem);
                if (Salvo == null || Salvo.IDProduto != Item.IDProduto || Salvo.Quantidade != Item.Quantidade || Salvo.ValorUnitarioLiquido != Item.ValorUnitarioLiquido)
                    return true;
            }
            return false;
        }
    }
}
