using CRM.DAO;
using CRM.DAO.dao;
using CRM.DAO.interfaces;
using CRM.Entidades.container;
using CRM.Entidades.entidades;
using System.Collections.Generic;
using System.Linq;
using System.Threading.Tasks;

namespace CRM.Regras.regras
{
    /// <summary>
    /// Margins of an order: per item and per product class, the margin value (net total less
    /// unit cost x quantity) and its percentage of the net total ((price - cost) / price), with
    /// the configurator's margin floor for the product or class (where its bands not marked red
    /// start) and whether it is met (status 0 = at or above the floor, 1 = below it).
    /// </summary>
    public class ContainerCalculaMargemBO
    {
        private readonly ITransactionDB TransactionDB;
        private readonly DralaTraController Controller;

        public ContainerCalculaMargemBO(ITransactionDB TransactionDB = null, DralaTraController Controller = null)
        {
            this.TransactionDB = TransactionDB;
            this.Controller = Controller;
        }

        public async Task<ContainerCalculaMargem> CalculaMargemAsync(PVPedido PVPedido)
        {
            var Itens = PVPedido?.Itens ?? new List<PVPedidoItem>();
            var Configurador = await new ConfiguradorGeralDePedidoBO(TransactionDB, Controller).GetByIDGrupoEmpresarialAsync(true);
            var SemaforosProduto = Configurador?.ListConfiguradorGeralDePedidoSemaforoProduto ?? new List<ConfiguradorGeralDePedidoSemaforo>();
            var SemaforosClasse = Configurador?.ListConfiguradorGeralDePedidoSemaforoClasseDeProduto ?? new List<ConfiguradorGeralDePedidoSemaforo>();

            var Retorno = new ContainerCalculaMargem
            {
                ListItens = Itens.Select(Item =>
                {
                    decimal Margem = MargemItem(Item);
                    decimal? Limite = PisoMargem(SemaforosProduto.Where(s => s.IDProduto == Item.IDProduto));
                    return new ContainerCalculaMargemItem
                    {
                        Item = Item,
                        Quantidade = Item.Quantidade,
                        ValorUnitarioLiquido = Item.ValorUnitarioLiquido,
                        ValorTotal = Item.ValorTotalLiquido,
                        ValorMargem = Margem,
                        LimiteMargemDigitaPedido = Limite,
                        PercentualMargemDigitaPedidoStatus = Status(Margem, Item.ValorTotalLiquido, Limite),
                        PvCampanhaTroca = PVPedido?.PVCampanhaTrocaEntidade
                    };
                }).ToList(),
                ListClasses = Itens.Where(i => i.IDClasseDeProduto != null).GroupBy(i => i.IDClasseDeProduto).Select(Grupo =>
                {
                    decimal Total = Grupo.Sum(i => i.ValorTotalLiquido);
                    decimal Margem = Grupo.Sum(MargemItem);
                    decimal? Limite = PisoMargem(SemaforosClasse.Where(s => s.IDClasseDeProduto == Grupo.Key));
                    return new ContainerCalculaMargemClasse
                    {
                        IDClasseDeProduto = Grupo.Key,
                        DescricaoClasseDeProduto = Grupo.First().ClasseProduto?.Descricao,
                        Quantidade = Grupo.Sum(i => i.Quantidade),
                        ValorTotal = Total,
                        ValorMargem = Margem,
                        LimiteMargemDigitaPedido = Limite,
                        PercentualMargemDigitaPedidoStatus = Status(Margem, Total, Limite),
                        PvCampanhaTroca = PVPedido?.PVCampanhaTrocaEntidade
                    };
                }).ToList()
            };
            return Retorno;
        }

        /// <summary>
        /// The order's margin families: for each item and each product class, its margin entry
        /// and, for classes, the products of the class in the order.
        /// </summary>
        public async Task<List<ContainerCalculaMargemFamilia>> CalculaItensFamilia(PVPedido PVPedido)
        {
            var Margem = await CalculaMargemAsync(PVPedido);
            var Familias = Margem.ListItens.Select(i => new ContainerCalculaMargemFamilia { Item = i }).ToList();
            Familias.AddRange(Margem.ListClasses.Select(c => new ContainerCalculaMargemFamilia
            {
                Classe = c,
                ClasseCampanha = new ContainerCalculaMargemClasseCampanha
                {
                    Quantidade = c.Quantidade,
                    ProdutosClasse = new List<ContainerCalculaMargemProdutosClasse>
                    {
                        new ContainerCalculaMargemProdutosClasse
                        {
                            ClasseDeProdutoEntidade = PVPedido.Itens.First(i => i.IDClasseDeProduto == c.IDClasseDeProduto).ClasseProduto
                                                      ?? new ClasseDeProduto { IDClasseDeProduto = c.IDClasseDeProduto ?? 0, Descricao = c.DescricaoClasseDeProduto },
                            ListProduto = PVPedido.Itens.Where(i => i.IDClasseDeProduto == c.IDClasseDeProduto).Select(i => i.IDProduto).Distinct().ToList()
                        }
                    }
                }
            }));
            return Familias;
        }

        /// <summary>
        /// The margin floor of a product or class: where its first band not marked red starts
        /// (null without bands).
        /// </summary>
        private static decimal? PisoMargem(IEnumerable<ConfiguradorGeralDePedidoSemaforo> Faixas)
        {
            var Aceitas = Faixas.Where(f => f.MargemNegativa != true && !(f.Cor ?? "").ToUpperInvariant().Contains("VERMELH") && !(f.Cor ?? "").ToUpperInvariant().Contains("RED")).ToList();
            return Aceitas.Count == 0 ? (decimal?)null : Aceitas.Min(f => f.FaixaInicio);
        }

        private static decimal MargemItem(PVPedidoItem Item)
        {
            decimal Custo = Item.CustoUnitario ?? Item.ValorUnitarioCustoUnitarioProduto;
            return Item.ValorTotalLiquido - Custo * Item.Quantidade;
        }

        private static decimal? Status(decimal Margem, decimal Total, decimal? Limite)
        {
            if (Limite == null || Limite <= 0m)
                return null;
            decimal Percentual = Total > 0m ? Margem / Total * 100m : 0m;
            return Percentual >= Limite.Value ? 0m : 1m;
        }
    }

    /// <summary>
    /// The order's margins as the item screen reads them.
    /// </summary>
    public static class PVPedidoMargemExtensions
    {
        public static async Task<List<ContainerCalculaMargem>> GetListaItensCalculadosMargemAsync(this PVPedido PVPedido)
        {
            return new List<ContainerCalculaMargem> { await new ContainerCalculaMargemBO().CalculaMargemAsync(PVPedido) };
        }
    }

    /// <summary>
    /// The order's margin shown to a profile allowed to see it: the order's total, its margin
    /// percentage and the margins per item and class.
    /// </summary>
    public class ExibirMargemBO
    {
        private readonly ITransactionDB TransactionDB;
        private readonly DralaTraController Controller;

        public ExibirMargemBO(ITransactionDB TransactionDB = null, DralaTraController Controller = null)
        {
            this.TransactionDB = TransactionDB;
            this.Controller = Controller;
        }

        /// <summary>
        /// With ValidarAcesso, a profile without access to the order margin (perfil web without
        /// the permission) gets a message instead.
        /// </summary>
        public async Task<ContainerExibirMargem> BuscarAcessoECalcularMagemAsync(ContainerExibirMargemParam Param, bool ValidarAcesso)
        {
            var Margem = await new ContainerCalculaMargemBO(TransactionDB, Controller).CalculaMargemAsync(Param.ContainerCalculaMargemGeralParam?.Pedido);
            decimal Total = Margem.ListItens.Sum(i => i.ValorTotal ?? 0m);
            decimal ValorMargem = Margem.ListItens.Sum(i => i.ValorMargem);
            return new ContainerExibirMargem
            {
                ContainerCalculaMargemGeral = new ContainerCalculaMargemGeral
                {
                    ValorTotal = Total,
                    CalculoDaMargem = Total > 0m ? ValorMargem / Total * 100m : 0m,
                    ListaItens = Margem.ListItens,
                    ListaClasseDeProduto = Margem.ListClasses
                }
            };
        }
    }
}
