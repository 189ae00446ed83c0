using CRM.DAO;
using CRM.DAO.dao;
using CRM.DAO.interfaces;
using CRM.Entidades.container;
using CRM.Entidades.entidades;
using CRM.Entidades.enums;
using System;
using System.Collections.Generic;
using System.Globalization;
using System.Linq;
using System.Threading.Tasks;

namespace CRM.Regras.regras
{
    /// <summary>
    /// Freight of an order item: the item's freight is its unit freight (negotiated, else
    /// calculated) times its quantity.
    /// </summary>
    public class BOPVPedido
    {
        public Task CalcularFrete(PVPedido PVPedido, PVPedidoItem PVPedidoItem)
        {
            decimal? Unitario = PVPedidoItem.FreteValorUnitarioNegociado ?? PVPedidoItem.FreteValorUnitarioCalculado;
            if (Unitario == null && PVPedido?.FreteValorCalculado != null)
            {
                // Without an item freight, the order's calculated freight is shared by quantity.
                decimal QuantidadeTotal = PVPedido.Itens?.Sum(i => i.Quantidade) ?? 0m;
                if (QuantidadeTotal > 0m)
                    Unitario = PVPedido.FreteValorCalculado.Value / QuantidadeTotal;
            }
            PVPedidoItem.FreteValorUnitarioCalculado ??= Unitario;
            PVPedidoItem.FreteValor = Unitario == null ? (decimal?)null : Math.Round(Unitario.Value * PVPedidoItem.Quantidade, 2, MidpointRounding.AwayFromZero);
            return Task.CompletedTask;
        }
    }

    /// <summary>
    /// Tax rates of a product in the current order: the ICMS of the user's branch state (the
    /// internal rate, origin and destination the same state).
    /// </summary>
    public class PVGlobalBO
    {
        private readonly ITransactionDB TransactionDB;
        private readonly DralaTraController Controller;

        public PVGlobalBO(ITransactionDB TransactionDB = null, DralaTraController Controller = null)
        {
            this.TransactionDB = TransactionDB;
            this.Controller = Controller;
        }

        public async Task CarregarAliquotasParaProduto(Produto Produto)
        {
            if (Produto == null)
                return;
            var Filial = await new FilialDAO(TransactionDB, Controller).GetGenericAsync(Contexto.Instance.IDFilial);
            var Local = Filial != null && Filial.IDLocal > 0 ? await new LocalDAO(TransactionDB, Controller).GetGenericAsync(Filial.IDLocal) : null;
            var Cidade = Local?.IDCidade != null ? await new CidadeDAO(TransactionDB, Controller).GetGenericAsync(Local.IDCidade.Value) : null;
            if (Cidade == null)
                return;
            var Icms = await new IcmsPorEstadoDAO(TransactionDB, Controller).GetICMSPorEstadoAtivoByOrigemDestinoAsync(Cidade.IDUnidadeFederativa, Cidade.IDUnidadeFederativa);
            if (Icms != null && decimal.TryParse(Icms.Icms, NumberStyles.Any, CultureInfo.InvariantCulture, out decimal Aliquota))
                Produto.AliquotaICMS = Aliquota;
        }
    }

    /// <summary>
    /// Consignment (conditional sale) codes: the partner's latest open order with a conditional
    /// output code that carries the product.
    /// </summary>
    public class PCondicionalBO
    {
        private readonly ITransactionDB TransactionDB;
        private readonly DralaTraController Controller;

        public PCondicionalBO(ITransactionDB TransactionDB = null, DralaTraController Controller = null)
        {
            this.TransactionDB = TransactionDB;
            this.Controller = Controller;
        }

        public async Task<PVPedido> GetConsignacaoPorProdutoSaida(long IDProduto, long IDParceiro)
        {
            var Pedidos = await new PVPedidoDAO(TransactionDB, Controller).GetPVPedidosPorParceiroAsync(IDParceiro);
            var ItemDAO = new PVPedidoItemDAO(TransactionDB, Controller);
            foreach (var Pedido in Pedidos.Where(p => !string.IsNullOrWhiteSpace(p.CondicionalSaida)).OrderByDescending(p => p.DataVenda))
            {
                if ((await ItemDAO.GetListByPedidoAsync(Pedido.IDPVPedido)).Any(i => i.IDProduto == IDProduto))
                    return new PVPedido { IDPVPedido = Pedido.IDPVPedido, Codigo = Pedido.CondicionalSaida, CondicionalSaida = Pedido.CondicionalSaida };
            }
            return null;
        }
    }

    /// <summary>
    /// The product as the order item screen reads it.
    /// </summary>
    public static class ProdutoPedidoExtensions
    {
        /// <summary>
        /// The rate of the product's currency in the order: the order's exchange-table rate when
        /// the order is priced through one, else 1.
        /// </summary>
        public static Task CarregarCotacaoDaMoedaDoProduto(this Produto Produto, PVPedido PVPedido)
        {
            var Cambio = PVPedido?.TabelaDeCambioItemEntidade;
            Produto.CotacaoMoeda = Cambio != null && Cambio.Cotacao > 0m ? Cambio.Cotacao : 1m;
            return Task.CompletedTask;
        }

        /// <summary>
        /// Whether the product leaves the branch on consignment (conditional output).
        /// </summary>
        public static bool IsCondicionalFilialSaida(this Produto Produto)
        {
            return Produto?.CondicionalFilialSaida == true;
        }
    }

    /// <summary>
    /// The quotas taken by an order's items.
    /// </summary>
    public class BuscaCotaPorIDPVPedidoBO
    {
        private readonly ITransactionDB TransactionDB;
        private readonly DralaTraController Controller;

        public BuscaCotaPorIDPVPedidoBO(ITransactionDB TransactionDB = null, DralaTraController Controller = null)
        {
            this.TransactionDB = TransactionDB;
            this.Controller = Controller;
        }

        /// <summary>
        /// The quota movements of the order's items (from the given start; of any quota kind when
        /// the kind is 0).
        /// </summary>
        public async Task<List<ContainerCotaPedidoItem>> ExecuteAsync(int Inicio, long IDCotaTipoGramatura, long IDPVPedido)
        {
            var Lista = await new PVPedidoCotaMovimentoDAO(TransactionDB, Controller).GetListPorPedidoAsync(IDPVPedido);
            return Lista.Skip(Math.Max(0, Inicio)).ToList();
        }
    }

    /// <summary>
    /// The price lookup of an order item on the device: for each request, the price tables in
    /// force for the branch and seller with an item for the product (only the asked table when
    /// one is asked), each as a linked commercial condition with its price.
    /// </summary>
    public class BuscaPrecoWS
    {
        private readonly ITransactionDB TransactionDB;
        private readonly DralaTraController Controller;

        public BuscaPrecoWS(ITransactionDB TransactionDB = null, DralaTraController Controller = null)
        {
            this.TransactionDB = TransactionDB;
            this.Controller = Controller;
        }

        public async Task<ContainerBuscaPrecoPorPedidoOuContacaoRetornoWS> BuscaPrecoPorPedidoOuContacaoAsync(ContainerBuscaPrecoPorPedidoOuContacaoParametro Parametro)
        {
            var TabelaDAO = new PVTabelaPrecoDAO(TransactionDB, Controller);
            var ItemDAO = new PVTabelaPrecoItemDAO(TransactionDB, Controller);
            var Retorno = new ContainerBuscaPrecoPorPedidoOuContacaoRetornoWS { ListConteiner = new List<ContainerBuscaPrecoPorPedidoOuContacaoPreco>() };
            foreach (var Pedido in Parametro?.ListConteiner ?? new List<ContainerBuscaPrecoPorPedidoOuContacaoPreco>())
            {
                var Tabelas = await TabelaDAO.GetListDisponiveisParaFilialEParaUsuarioAsync(Pedido.IDFilial, Pedido.IDUsuario, Pedido.IDProduto, null);
                if (Pedido.IDPVTabelaPreco != -1)
                    Tabelas = Tabelas.Where(t => t.IDPVTabelaPreco == Pedido.IDPVTabelaPreco).ToList();
                Pedido.ListCondicaoComercialVinculada = new List<ContainerBuscaPrecoRetorno>();
                foreach (var Tabela in Tabelas)
                {
                    var Item = ItemDAO.GetVigentePorTabelaPrecoProduto(Tabela.IDPVTabelaPreco, Pedido.IDProduto).FirstOrDefault();
                    if (Item?.Preco == null)
                        continue;
                    Pedido.ListCondicaoComercialVinculada.Add(new ContainerBuscaPrecoRetorno
                    {
                        IDPVTabelaPreco = Tabela.IDPVTabelaPreco,
                        DataModificacao = Tabela.DataHoraInicioVigencia,
                        encontrado = true,
                        valorOriginalTabelaPreco = Item.Preco
                    });
                }
                Retorno.ListConteiner.Add(Pedido);
                Retorno.Filial ??= await new FilialDAO(TransactionDB, Controller).GetGenericAsync(Pedido.IDFilial);
            }
            if (Retorno.Filial != null && Retorno.Filial.IDLocal > 0)
            {
                var Local = await new LocalDAO(TransactionDB, Controller).GetGenericAsync(Retorno.Filial.IDLocal);
                var Cidade = Local?.IDCidade != null ? await new CidadeDAO(TransactionDB, Controller).GetGenericAsync(Local.IDCidade.Value) : null;
                var UF = Cidade != null ? await new UnidadeFederativaDAO(TransactionDB, Controller).GetGenericAsync(Cidade.IDUnidadeFederativa) : null;
                Retorno.EmpresaSistemaParametro.RegionalidadeVendedor = new RegionalidadeVendedor { UF = UF?.Sigla };
            }
            return Retorno;
        }
    }

    /// <summary>
    /// The server module's variables for an order type, kept in CONFIGURACOES under their names
    /// ("N" when not set).
    /// </summary>
    public class WriteVariaveisModuloServerBO
    {
        private static readonly string[] Variaveis = { "FN_FILTRA_UF_TABELA_PRECO_COND_COMERCIAL" };
        private readonly ConfiguracoesDAO ConfiguracoesDAO;

        public WriteVariaveisModuloServerBO(ITransactionDB TransactionDB = null, DralaTraController Controller = null)
        {
            ConfiguracoesDAO = new ConfiguracoesDAO(TransactionDB, Controller);
        }

        public Dictionary<string, string> GetVariaveisModuloServer(long IDPVTipoPedido)
        {
            return Variaveis.ToDictionary(v => v, v => ConfiguracoesDAO.GetValorConfiguracao(v) ?? "N");
        }
    }

    /// <summary>
    /// Branch conditions of price tables: whether a table may be sold by a branch (it names the
    /// branch, or names no branch).
    /// </summary>
    public class PVCondicaoPVFilialBO
    {
        private readonly PVTabelaPrecoDAO PVTabelaPrecoDAO;

        public PVCondicaoPVFilialBO(ITransactionDB TransactionDB = null, DralaTraController Controller = null)
        {
            PVTabelaPrecoDAO = new PVTabelaPrecoDAO(TransactionDB, Controller);
        }

        /// <summary>
        /// The table's id when the branch may sell it (no branch condition, or one for the
        /// branch); empty otherwise. The order type, seller's state and customer are the lookup's
        /// context.
        /// </summary>
        public List<long> PecFimLoad(long IDPVTipoPedido, long? IDPVTabelaPreco, long IDFilial, string UF, long IDCliente)
        {
            if (IDPVTabelaPreco == null)
                return new List<long>();
            var IDs = new[] { IDPVTabelaPreco.Value };
            return PVTabelaPrecoDAO.GetListIDsComFilialVigente(IDs, IDFilial)
                .Union(PVTabelaPrecoDAO.GetListIDsSemFilialVigente(IDs)).ToList();
        }
    }
}
