using System;
using System.Collections.Generic;
using System.Linq;
using System.Threading.Tasks;
using CRM.DAO.dao;
using CRM.Entidades.container;
using CRM.Entidades.entidades;
using CRM_Mobile.Domain.com.pelnedex.cm.interfaces;

namespace com.pelnedex.crm.interfacebo
{
    /// <summary>
    /// Campaign rules of the sales order screens (RegraPedidoVendaProduto.CampanhaBO), through the
    /// campaign DAOs. The lists hold the state of the order being edited: superior products with
    /// their quantities (ListaCampanhaProdutoSuperior / ...Complementar), the quantity tier reached
    /// (ListaCampanhaProdutoSuperiorQtdMin), and the Bayer and Corteva items with their loaded rules.
    /// </summary>
    public class CampanhaBOImpl : ICampanhaBO
    {
        /// <summary>A superior product of the order under a campaign and its summed quantity.</summary>
        public class ProdutoSuperiorCampanha
        {
            public long IDProdutoSuperior { get; set; }
            public long IDCampanha { get; set; }
            public decimal Quantidade { get; set; }
            public decimal QuantidadeMinima { get; set; }
            public decimal PercentualDesconto { get; set; }
        }

        public long IDCampanha { get; set; } = -1;
        public List<object> ListaItensPedidoVendaCampanhaPadrao { get; set; } = new List<object>();
        public List<object> ListaCampanhaProdutoSuperior { get; set; } = new List<object>();
        public List<object> ListaCampanhaProdutoSuperiorComplementar { get; set; } = new List<object>();
        public List<object> ListaCampanhaProdutoSuperiorQtdMin { get; set; } = new List<object>();
        public List<object> ListaItensPedidoVendaCampanhaBayer { get; set; } = new List<object>();
        public object ProdutoGatilho { get; set; }
        public List<object> ListaFaixasDesconto { get; set; } = new List<object>();
        public List<object> ListaProdutos { get; set; } = new List<object>();
        public List<object> ListaItensPedidoVendaCampanhaCorteva { get; set; } = new List<object>();
        public List<object> ListaRegrasDesconto { get; set; } = new List<object>();

        public Task<long> GetCampanhaCondicaoTabelaPrecoAsync(long IDTabelaDePreco, long IDCondicaoDePagamento)
        {
            return new CampanhaCondicaoTabelaPrecoDAO().GetCampanhaCondicaoTabelaPrecoAsync(IDTabelaDePreco, IDCondicaoDePagamento);
        }

        public async Task<object> GetCampanhaPorTabelaDePrecoECondicaoDePagamentoAsync(long IDTabelaDePreco, long IDCondicaoDePagamento)
        {
            return await new CampanhaDAO().GetCampanhaPorTabelaDePrecoECondicaoDePagamentoAsync(IDTabelaDePreco, IDCondicaoDePagamento, DateTime.Now);
        }

        public async Task<List<object>> GetListCampanhaPorTabelaDePrecoECondicaoDePagamentoAsync(long IDTabelaDePreco, long IDCondicaoDePagamento)
        {
            var Campanhas = await new CampanhaDAO().GetListCampanhaPorTabelaDePrecoECondicaoDePagamentoAsync(IDTabelaDePreco, IDCondicaoDePagamento, DateTime.Now);
            return (Campanhas ?? new List<Campanha>()).Cast<object>().ToList();
        }

        /// <summary>
        /// Acao 0 adds quantidade, 1 adds the change from QuantidadeAnterior to quantidade, 2 takes
        /// QuantidadeAnterior away; a superior product whose sum reaches 0 leaves the lists.
        /// </summary>
        public async Task ListaItensCampanhaProdutoSuperior_ComplementarAsync(long IDProdutoSuperior, decimal quantidade, decimal QuantidadeAnterior, long IDCondicaoTabelaPreco, int Acao = 0)
        {
            decimal Variacao = Acao == 0 ? quantidade : Acao == 1 ? quantidade - QuantidadeAnterior : -QuantidadeAnterior;

            var Superior = await new CampanhaProdutoSuperiorDAO().GetCampanhasProdutoSuperiorAsync(IDProdutoSuperior, IDCondicaoTabelaPreco);
            if (Superior?.IDCampanha != null)
            {
                IDCampanha = Superior.IDCampanha.Value;
                Acumula(ListaCampanhaProdutoSuperior, IDProdutoSuperior, Superior.IDCampanha.Value, Variacao, Superior.QuantidadeMinima ?? 0, 0);
            }

            var Complementar = await new CampanhaProdutoSuperiorComplementarDAO().GetCampanhasProdutoSuperiorComplementarAsync(IDProdutoSuperior, IDCondicaoTabelaPreco);
            if (Complementar?.IDCampanha != null)
                Acumula(ListaCampanhaProdutoSuperiorComplementar, IDProdutoSuperior, Complementar.IDCampanha.Value, Variacao, Complementar.QuantidadeMinima ?? 0, Complementar.PercentualDesconto ?? 0);
        }

        private static void Acumula(List<object> Lista, long IDProdutoSuperior, long IDCampanhaProduto, decimal Variacao, decimal QuantidadeMinima, decimal PercentualDesconto)
        {
            var Entrada = Lista.OfType<ProdutoSuperiorCampanha>().FirstOrDefault(x => x.IDProdutoSuperior == IDProdutoSuperior && x.IDCampanha == IDCampanhaProduto);
            if (Entrada == null)
            {
                Entrada = new ProdutoSuperiorCampanha { IDProdutoSuperior = IDProdutoSuperior, IDCampanha = IDCampanhaProduto };
                Lista.Add(Entrada);
            }
            Entrada.Quantidade += Variacao;
            Entrada.QuantidadeMinima = QuantidadeMinima;
            Entrada.PercentualDesconto = PercentualDesconto;
            if (Entrada.Quantidade <= 0)
                Lista.Remove(Entrada);
        }

        /// <summary>
        /// The tier of the campaign reached by the summed quantity of the superior products that
        /// reach their own minimum.
        /// </summary>
        public async Task ItensCampanhaProdutoSuperiorQtdMinAsync()
        {
            ListaCampanhaProdutoSuperiorQtdMin = new List<object>();
            if (IDCampanha <= 0)
                return;

            decimal Total = ListaCampanhaProdutoSuperior.OfType<ProdutoSuperiorCampanha>()
                .Where(x => x.IDCampanha == IDCampanha && x.Quantidade >= x.QuantidadeMinima)
                .Sum(x => x.Quantidade);
            if (Total <= 0)
                return;

            var Faixas = await new CampanhaProdutoSuperiorQtdMinDAO().GetCampanhaProdutoSuperiorQtdMinAsync(IDCampanha, Total);
            if (Faixas != null)
                ListaCampanhaProdutoSuperiorQtdMin = Faixas.Cast<object>().ToList();
        }

        public void CarregaRegrasCampanhaBayer(object campanha)
        {
            var Campanha = (Campanha)campanha;
            IDCampanha = Campanha.IDCampanha;
            var ProdutoDAO = new CampanhaProdutoDAO();
            ListaFaixasDesconto = new CampanhaFaixaDescontoDAO().GetListPorCampanha(Campanha.IDCampanha).Cast<object>().ToList();
            ProdutoGatilho = ProdutoDAO.GetListGatilhosPorCampanha(Campanha.IDCampanha).FirstOrDefault();
            ListaProdutos = ProdutoDAO.GetListPorCampanha(Campanha.IDCampanha).Cast<object>().ToList();
        }

        public void AdicionarItemListaItensPedidoVendaCampanhaBayer(object item)
        {
            var Item = (ContainerItemPedidoVenda)item;
            RemoverItemListaItensPedidoVendaCampanhaBayer(Item.IDProduto);
            ListaItensPedidoVendaCampanhaBayer.Add(Item);
        }

        public void RemoverItemListaItensPedidoVendaCampanhaBayer(long IDProduto)
        {
            ListaItensPedidoVendaCampanhaBayer.RemoveAll(x => x is ContainerItemPedidoVenda i && i.IDProduto == IDProduto);
        }

        public async Task CarregaRegrasCampanhaCorteva(object campanha)
        {
            var Campanha = (Campanha)campanha;
            IDCampanha = Campanha.IDCampanha;
            var Regras = await new CampanhaRegraDescontoDAO().GetListPorCampanhaAsync(Campanha.IDCampanha) ?? new List<CampanhaRegraDesconto>();
            ListaRegrasDesconto = Regras.Cast<object>().ToList();
            var Produtos = await new CampanhaRegraDescontoProdutoDAO().GetByListIDCampanhaRegraDescontoAsync(Regras.Select(x => x.IDCampanhaRegraDesconto).ToArray());
            ListaProdutos = (Produtos ?? new List<CampanhaRegraDescontoProduto>()).Cast<object>().ToList();
        }

        public void AdicionarItemListaItensPedidoVendaCampanhaCorteva(object item)
        {
            var Item = (ContainerItemPedidoVenda)item;
            RemoverItemListaItensPedidoVendaCampanhaCorteva(Item.IDProduto);
            ListaItensPedidoVendaCampanhaCorteva.Add(Item);
        }

        public void RemoverItemListaItensPedidoVendaCampanhaCorteva(long IDProduto)
        {
            ListaItensPedidoVendaCampanhaCorteva.RemoveAll(x => x is ContainerItemPedidoVenda i && i.IDProduto == IDProduto);
        }

        /// <summary>
        /// The item's campaign figures from the loaded state: the quantity tier's discount when its
        /// superior product reached its minimum, the complementary discount when the superior
        /// product reached the complementary minimum, the Bayer/Corteva campaign the item is in (and
        /// the Corteva rule in force); the unit cost is lowered by the campaign discounts. IDCampanha 0 means no campaign.
        /// </summary>
        public Task<IDictionary<string, object>> GetMargemECustoAsync(long IDProduto, long IDProdutoSuperior, long IDCondicaoDePagamento, long IDTabelaDePreco, decimal CustoUnitario, DateTime? DataVencimentoPedido, decimal ValorUnitario, decimal ValorTotal, decimal Quantidade)
        {
            long IDCampanhaItem = 0;
            long? IDCampanhaRegraDesconto = null;
            decimal? PercentualDescontoCampanha = null, ValorDescontoCampanha = null;
            decimal? PercentualDescontoComplementar = null, ValorDescontoComplementar = null;

            var Superior = ListaCampanhaProdutoSuperior.OfType<ProdutoSuperiorCampanha>()
                .FirstOrDefault(x => x.IDProdutoSuperior == IDProdutoSuperior && x.Quantidade >= x.QuantidadeMinima);
            var Faixa = ListaCampanhaProdutoSuperiorQtdMin.OfType<CampanhaProdutoSuperiorQtdMin>().FirstOrDefault(x => Superior != null && x.IDCampanha == Superior.IDCampanha);
            if (Faixa != null)
            {
                IDCampanhaItem = Superior.IDCampanha;
                PercentualDescontoCampanha = Faixa.PercentualDesconto ?? 0;
                ValorDescontoCampanha = Math.Round(ValorTotal * PercentualDescontoCampanha.Value / 100, 2);
            }

            var Complementar = ListaCampanhaProdutoSuperiorComplementar.OfType<ProdutoSuperiorCampanha>()
                .FirstOrDefault(x => x.IDProdutoSuperior == IDProdutoSuperior && x.Quantidade >= x.QuantidadeMinima);
            if (Complementar != null)
            {
                IDCampanhaItem = Complementar.IDCampanha;
                PercentualDescontoComplementar = Complementar.PercentualDesconto;
                ValorDescontoComplementar = Math.Round(ValorTotal * Complementar.PercentualDesconto / 100, 2);
            }

            var Bayer = ListaItensPedidoVendaCampanhaBayer.OfType<ContainerItemPedidoVenda>().FirstOrDefault(x => x.IDProduto == IDProduto);
            if (Bayer != null)
                IDCampanhaItem = Bayer.IDCampanha;

            var Corteva = ListaItensPedidoVendaCampanhaCorteva.OfType<ContainerItemPedidoVenda>().FirstOrDefault(x => x.IDProduto == IDProduto);
            if (Corteva != null)
            {
                IDCampanhaItem = Corteva.IDCampanha;
                DateTime Agora = DateTime.Now;
                IDCampanhaRegraDesconto = ListaRegrasDesconto.OfType<CampanhaRegraDesconto>()
                    .FirstOrDefault(x => x.IDCampanha == Corteva.IDCampanha
                        && (x.DataInicioVigencia == null || x.DataInicioVigencia <= Agora)
                        && (x.DataFimVigencia == null || x.DataFimVigencia >= Agora))?.IDCampanhaRegraDesconto;
            }

            decimal PercentualTotal = (PercentualDescontoCampanha ?? 0) + (PercentualDescontoComplementar ?? 0);

            IDictionary<string, object> Retorno = new Dictionary<string, object>
            {
                ["IDCampanha"] = IDCampanhaItem,
                ["IDCampanhaRegraDesconto"] = IDCampanhaRegraDesconto,
                ["CustoUnitario"] = CustoUnitario * (1 - PercentualTotal / 100),
                ["PercentualDescontoCampanha"] = PercentualDescontoCampanha,
                ["ValorDescontoCampanha"] = ValorDescontoCampanha,
                ["PercentualDescontoCampanhaComplementar"] = PercentualDescontoComplementar,
                ["ValorDescontoCampanhaComplementar"] = ValorDescontoComplementar,
                ["QuantidadeExcedente"] = null,
                ["ValorUnitario"] = ValorUnitario
            };
            return Task.FromResult(Retorno);
        }
    }
}
