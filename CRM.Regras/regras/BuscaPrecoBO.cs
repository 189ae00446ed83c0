using CRM.DAO;
using CRM.DAO.dao;
using CRM.DAO.interfaces;
using CRM.Entidades.container;
using CRM.Entidades.entidades;
using System.Collections.Generic;
using System.Linq;

namespace CRM.Regras.regras
{
    /// <summary>
    /// Price searches over the sales price tables (PVTabelaPreco / PVTabelaPrecoItem).
    /// </summary>
    public partial class BuscaPrecoBO
    {
        private readonly ITransactionDB TransactionDB;
        private readonly DralaTraController Controller;

        public BuscaPrecoBO(ITransactionDB TransactionDB = null, DralaTraController Controller = null)
        {
            this.TransactionDB = TransactionDB;
            this.Controller = Controller;
        }

        /// <summary>
        /// The price tables in force in the business group that price the product (the used
        /// machine's part), each with the product's items; only the tables of the currency asked
        /// for when one is given (IDMoeda above 0). Tables in id order.
        /// </summary>
        public List<PVTabelaPreco> BuscaPrecoAvaliacaoMaquinaUsada(ContainerBuscaPrecoParametro Parametro)
        {
            var Itens = new PVTabelaPrecoItemDAO(TransactionDB, Controller).GetListVigentesDoGrupoEmpresarialByProdutoTabela(Parametro.IDProduto)
                        ?? new List<PVTabelaPrecoItem>();
            var TabelaDAO = new PVTabelaPrecoDAO(TransactionDB, Controller);
            HashSet<long> TabelasDaMoeda = Parametro.IDMoeda > 0
                ? new HashSet<long>(TabelaDAO.GetTabelaPrecoVigentePorMoeda(Parametro.IDMoeda).Select(t => t.IDPVTabelaPreco))
                : null;

            var Tabelas = new List<PVTabelaPreco>();
            foreach (var Grupo in Itens.Where(i => i.IDProduto == Parametro.IDProduto).GroupBy(i => i.IDPVTabelaPreco).OrderBy(g => g.Key))
            {
                if (TabelasDaMoeda != null && !TabelasDaMoeda.Contains(Grupo.Key))
                    continue;
                var Tabela = TabelaDAO.Get(Grupo.Key) ?? new PVTabelaPreco { IDPVTabelaPreco = Grupo.Key };
                Tabela.ListPVTabelaPrecoItem = Grupo.ToList();
                Tabelas.Add(Tabela);
            }
            return Tabelas;
        }
    }
}
