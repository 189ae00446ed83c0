using CRM.DAO;
using CRM.DAO.dao;
using CRM.DAO.interfaces;
using CRM.Entidades.container;
using System;
using System.Linq;
using System.Threading.Tasks;

namespace CRM.Regras.regras
{
    /// <summary>
    /// Sales quotas (PEDIDOVENDACOTA): the quota a product of an order falls under.
    /// </summary>
    public class PedidoVendaCotaBO
    {
        private readonly ITransactionDB TransactionDB;
        private readonly DralaTraController Controller;

        public PedidoVendaCotaBO(ITransactionDB TransactionDB = null, DralaTraController Controller = null)
        {
            this.TransactionDB = TransactionDB;
            this.Controller = Controller;
        }

        private static bool Vigente(DateTime? inicio, DateTime? fim, DateTime data)
        {
            return (!inicio.HasValue || inicio.Value.Date <= data.Date) && (!fim.HasValue || fim.Value.Date >= data.Date);
        }

        /// <summary>
        /// The product's quota on the date for the branch and price table: the first quota in
        /// force that names the branch and the price table and has the product in force; what
        /// remains of it and whether it locks discounts and the unit price. Null when the product
        /// has no quota.
        /// </summary>
        public async Task<ContainerPedidoVendaCotaConsulta> GetCotaItemAsync(long IDProduto, long IDTabelaDePreco, long IDFilial, DateTime Data)
        {
            var filialDAO = new PedidoVendaCotaFilialDAO(TransactionDB, Controller);
            var tabelaDAO = new PedidoVendaCotaTabelaDePrecoDAO(TransactionDB, Controller);
            var produtoDAO = new PedidoVendaCotaProdutoDAO(TransactionDB, Controller);
            foreach (var cota in new PedidoVendaCotaDAO(TransactionDB, Controller).GetList().Where(c => Vigente(c.DataInicioVigencia, c.DataFimVigencia, Data)))
            {
                if (!filialDAO.GetListByIDPedidoVendaCota(cota.IDPedidoVendaCota).Any(f => f.IDFilial == IDFilial))
                    continue;
                if (!(await tabelaDAO.GetListByIDPedidoVendaCota(cota.IDPedidoVendaCota)).Any(t => t.IDTabelaDePreco == IDTabelaDePreco))
                    continue;
                var produto = (await produtoDAO.GetListPorPedidoVendaCotaAsync(cota.IDPedidoVendaCota))
                    .FirstOrDefault(p => p.IDProduto == IDProduto && Vigente(p.DataInicioVigencia, p.DataFimVigencia, Data));
                if (produto == null)
                    continue;
                return new ContainerPedidoVendaCotaConsulta
                {
                    IDPRODUTO = produto.IDProduto,
                    IDPEDIDOVENDACOTAPRODUTO = produto.IDPedidoVendaCotaProduto,
                    QuantidadeRestante = produto.QuantidadeRestante ?? produto.Quantidade ?? 0M,
                    BloqueiaDescontos = produto.BloqueiaDescontos ?? false,
                    BloqueiaValorUnitario = produto.BloqueiaValorUnitario ?? false
                };
            }
            return null;
        }
    }
}
