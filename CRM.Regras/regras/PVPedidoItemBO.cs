using CRM.DAO;
using CRM.DAO.dao;
using CRM.DAO.interfaces;
using CRM.Entidades;
using CRM.Entidades.container;
using CRM.Entidades.entidades;
using System;
using System.Collections.Generic;
using System.Linq;
using System.Linq.Expressions;
using System.Threading.Tasks;

namespace CRM.Regras.regras
{
    /// <summary>
    /// Rules over PVPedidoItem: the reads and writes the screens make, through PVPedidoItemDAO.
    /// </summary>
    public partial class PVPedidoItemBO
    {
        private readonly PVPedidoItemDAO PVPedidoItemDAO;
        private readonly ITransactionDB TransactionDB;
        private readonly DralaTraController Controller;

        public PVPedidoItemBO(ITransactionDB transactionDB = null, DralaTraController Controller = null)
        {
            this.TransactionDB = transactionDB;
            this.Controller = Controller;
            PVPedidoItemDAO = new PVPedidoItemDAO(transactionDB, Controller);
        }

        public Task<PVPedidoItem> GetAsync(long IDPVPedidoItem)
        {
            return PVPedidoItemDAO.GetAsync(IDPVPedidoItem);
        }

        public List<PVPedidoItem> GetListByPedido(long IDPVPedido)
        {
            return PVPedidoItemDAO.GetListByPedido(IDPVPedido);
        }

        public Task<List<PVPedidoItem>> GetNewListByPedidoAsync(long IDPVPedido)
        {
            return PVPedidoItemDAO.GetNewListByPedidoAsync(IDPVPedido);
        }

        public Task<List<PVPedidoItem>> GetListByPedidoAsync(long IDPVPedido)
        {
            return PVPedidoItemDAO.GetListByPedidoAsync(IDPVPedido);
        }

        public Task<Boolean> GetExistsByPedido(long IDPVPedido)
        {
            return PVPedidoItemDAO.GetExistsByPedido(IDPVPedido);
        }

        public bool GetExistsByPedidoSync(long IDPVPedido)
        {
            return PVPedidoItemDAO.GetExistsByPedidoSync(IDPVPedido);
        }

        public Task Salvar(PVPedidoItem PVPedidoItem)
        {
            return PVPedidoItemDAO.Salvar(PVPedidoItem);
        }

        public void Excluir(long IDPVPedidoItem)
        {
            PVPedidoItemDAO.Excluir(IDPVPedidoItem);
        }

        /// <summary>
        /// Whether the item's freight is calculated: not for FOB or freight-free items, nor for
        /// freight built into the price, nor for products with no freight type.
        /// </summary>
        public bool DeveCalcularFrete(Produto Produto, Entidades.enums.PVFreteTipo? FreteTipo, Entidades.enums.PVFreteModalidade FreteModalidadeCobranca)
        {
            if (Produto == null || (int)Produto.TipoFrete < 0)
                return false;
            if (FreteTipo == Entidades.enums.PVFreteTipo.FOB || FreteTipo == Entidades.enums.PVFreteTipo.SEM_FRETE || FreteTipo == Entidades.enums.PVFreteTipo.SemFrete)
                return false;
            return FreteModalidadeCobranca != Entidades.enums.PVFreteModalidade.FOB &&
                   FreteModalidadeCobranca != Entidades.enums.PVFreteModalidade.SEM_FRETE &&
                   FreteModalidadeCobranca != Entidades.enums.PVFreteModalidade.EmbutidoNoPreco;
        }

        /// <summary>
        /// The freight of each of the order's items with the order's freight table, from the band
        /// of the table for the order's branch and the city of the item's delivery place (the
        /// order's, else its invoicing place) (CalculaFreteBO).
        /// </summary>
        public async Task<List<ContainerCalculaFreteItens>> GetListContainerFreteCalculadoPorPedidoAsync(PVPedido PVPedido)
        {
            var Itens = new List<ContainerCalculaFreteItens>();
            var CidadeDAO = new CidadeDAO(TransactionDB, Controller);
            foreach (var Item in (PVPedido.Itens ?? new List<PVPedidoItem>()).Where(x => !x.Excluido))
            {
                var IDLocal = Item.IDLocalEntrega ?? PVPedido.IDLocalEntrega ?? PVPedido.IDLocalFaturamento;
                Itens.Add(new ContainerCalculaFreteItens
                {
                    IDProduto = Item.IDProduto,
                    IDFilial = PVPedido.IDFilial,
                    IDLocalEntrega = IDLocal,
                    IDCidadeLocalFaturamento = (await CidadeDAO.GetPorIDLocalAsync(IDLocal))?.IDCidade,
                    IDTabelaPrecoFrete = PVPedido.IDTabelaPrecoFrete,
                    ModalidadeDeCobrancaFrete = Item.FreteModalidadeCobranca,
                    QuantidadeItem = Item.Quantidade,
                    PesoEmQuilos = (Item.ProdutoEntidade?.Peso ?? 0) * Item.Quantidade,
                    ValorTotalItem = Item.ValorTotalLiquido,
                    TipoFreteItem = Item.ProdutoEntidade?.TipoFrete ?? default,
                    DataEntrega = Item.DataPrevisaoEntrega
                });
            }

            new CalculaFreteBO(TransactionDB, Controller).CalculaFrete(new ContainerCalculaFrete { ListContainerItemCalculaFrete = Itens });
            return Itens;
        }

        /// <summary>The item's calculated freight per unit (the item's freight over its quantity).</summary>
        public async Task<decimal?> GetValorFreteCalculadoAsync(PVPedido PVPedido, PVPedidoItem PVPedidoItem)
        {
            var Pedido = new PVPedido
            {
                IDFilial = PVPedido.IDFilial,
                IDLocalEntrega = PVPedido.IDLocalEntrega,
                IDLocalFaturamento = PVPedido.IDLocalFaturamento,
                IDTabelaPrecoFrete = PVPedido.IDTabelaPrecoFrete,
                Itens = new List<PVPedidoItem> { PVPedidoItem }
            };
            var Item = (await GetListContainerFreteCalculadoPorPedidoAsync(Pedido)).FirstOrDefault();
            if (Item == null || PVPedidoItem.Quantidade == 0)
                return null;
            return Math.Round(Item.ValorFreteItemCalculado / PVPedidoItem.Quantidade, 4);
        }

    
        /// <summary>
        /// The order item with the parts the caller asks for: its order, its product, its
        /// delivery site and its crop.
        /// </summary>
        public async Task<PVPedidoItem> GetAsync(long IDPVPedidoItem, bool CarregaPedido, bool CarregaProduto, bool CarregaLocalEntrega, bool CarregaCultura)
        {
            var Item = await PVPedidoItemDAO.GetAsync(IDPVPedidoItem);
            if (Item == null)
                return null;
            if (CarregaPedido)
                Item.PVPedidoEntidade = new PVPedidoDAO(TransactionDB, Controller).GetPedido(Item.IDPVPedido);
            if (CarregaProduto)
                Item.ProdutoEntidade = await new ProdutoDAO(TransactionDB, Controller).GetGenericAsync(Item.IDProduto);
            if (CarregaLocalEntrega && Item.IDLocalEntrega.HasValue)
                Item.LocalEntregaEntidade = await new LocalDAO(TransactionDB, Controller).GetGenericAsync(Item.IDLocalEntrega.Value);
            if (CarregaCultura && Item.IDCultura.HasValue)
                Item.CulturaEntidade = await new CulturaDAO(TransactionDB, Controller).GetAsync(Item.IDCultura.Value);
            return Item;
        }
    }
}
