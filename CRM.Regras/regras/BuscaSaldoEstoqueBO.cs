using CRM.DAO;
using CRM.DAO.dao;
using CRM.DAO.interfaces;
using CRM.Entidades.container;
using System.Collections.Generic;
using System.Linq;
using System.Threading.Tasks;

namespace CRM.Regras.regras
{
    /// <summary>
    /// Stock of products at branches: per product, the stock of each branch asked (quantity,
    /// physical balance and the branch's last update).
    /// </summary>
    public class BuscaSaldoEstoqueBO
    {
        private readonly ITransactionDB TransactionDB;
        private readonly DralaTraController Controller;

        public BuscaSaldoEstoqueBO(ITransactionDB TransactionDB = null, DralaTraController Controller = null)
        {
            this.TransactionDB = TransactionDB;
            this.Controller = Controller;
        }

        public async Task<List<ContainerBuscaSaldoEstoque>> BuscarSaldoProduto(ContainerBuscaSaldoEstoqueParam Param)
        {
            var Estoques = await new EstoqueDAO(TransactionDB, Controller).GetPorProdutosEFiliaisAsync(Param.ListaIDProduto, Param.ListaIDFilial, Param.IDCicloEstoque);
            var FilialDAO = new FilialDAO(TransactionDB, Controller);
            return Param.ListaIDProduto.Select(IDProduto => new ContainerBuscaSaldoEstoque
            {
                ListaEstoques = Estoques.Where(e => e.IDProduto == IDProduto).Select(e => new ContainerBuscaSaldoEstoqueFilial
                {
                    Filial = e.IDFilial != null ? FilialDAO.GetGeneric(e.IDFilial.Value) : null,
                    DataHoraAtualizacao = e.DataHoraAtualizacao,
                    Quantidade = e.Quantidade,
                    SaldoDisponivelFisico = e.Quantidade,
                    SaidaPrevista = 0m
                }).ToList()
            }).ToList();
        }
    }
}
