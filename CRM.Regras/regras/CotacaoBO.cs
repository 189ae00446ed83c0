using CRM.DAO;
using CRM.DAO.dao;
using CRM.Entidades.entidades;
using CRM.Regras.exception;
using System;
using System.Collections.Generic;
using System.Globalization;
using System.Linq;

namespace CRM.Regras.regras
{
    /// <summary>
    /// Rules of the quotation (COTACAO) being edited. The quotation screens share one open
    /// quotation: its header and the item being edited (CotacaoSelecionada), its stored row
    /// (DBCotacao), its items, due dates and item status history as held in memory while it is
    /// edited, and the parameters the item screen reads.
    /// </summary>
    public static class CotacaoBO
    {
        /// <summary>Status of a new quotation item ("Lançada").</summary>
        public const int STATUS_LANCADA = 2;

        public static CotacaoSelecionada CotacaoSelecionada { get; set; } = new CotacaoSelecionada();

        public static Cotacao DBCotacao { get; set; }

        public static List<CotacaoItem> DBCotacaoItens { get; set; } = new List<CotacaoItem>();

        public static List<CotacaoVencimento> DBCotacaoVencimento { get; set; } = new List<CotacaoVencimento>();

        public static List<CotacaoItemStatusHistorico> ListCotacaoItemStatusHistorico { get; set; } = new List<CotacaoItemStatusHistorico>();

        public static CotacaoParametros Parametros { get; set; } = new CotacaoParametros();

        /// <summary>
        /// The text of a quotation status (STATUSCOTACAO): its sigla when sigla is set, else its
        /// description; the number itself when the status is not in the table.
        /// </summary>
        public static string GetStatusString(long status, bool sigla)
        {
            var statusCotacao = new StatusCotacaoDAO().GetStatusCotacao(status);
            if (statusCotacao == null)
                return status.ToString();
            return (sigla ? statusCotacao.Sigla : statusCotacao.Descricao) ?? status.ToString();
        }

        /// <summary>
        /// Finds the price of the item being edited: the in-force price table item of its product
        /// for its distribution branch and the state of its delivery place's city. The item's
        /// table is null when none is in force.
        /// </summary>
        public static void BuscaTabelaPreco()
        {
            var item = CotacaoSelecionada.Item;
            item.TabelaDePreco = null;

            if (item.Produto == null || item.CentroDistribuicao == null || item.LocalFaturamentoEntrega == null)
                return;
            if (item.LocalFaturamentoEntrega.IDCidade == null)
                throw new RegraNegocioException("O local de faturamento/entrega não possui cidade informada.");

            var itemTabelaDAO = new PVTabelaPrecoItemDAO();
            var encontrado = itemTabelaDAO.GetTabelaPrecoItem_FormuladorAsync(item.Produto.IDProduto, item.CentroDistribuicao.IDFilial, item.LocalFaturamentoEntrega.IDCidade.Value)
                                          .GetAwaiter().GetResult()
                                          .FirstOrDefault();
            if (encontrado == null)
                return;

            // The query carries the table's description and price; the stored row adds the
            // minimum price.
            var tabelaPrecoItem = itemTabelaDAO.Get(encontrado.IDPVTabelaPrecoItem) ?? encontrado;
            tabelaPrecoItem.Descricao = encontrado.Descricao;
            tabelaPrecoItem.Preco = encontrado.Preco ?? tabelaPrecoItem.Preco;
            item.TabelaDePreco = tabelaPrecoItem;
        }

        /// <summary>
        /// Keeps an item of the open quotation: a new item takes the next id and every item takes
        /// the quotation's id. With gravarNoBanco, when the quotation is already stored, the item
        /// is written to COTACAOITEM at once.
        /// </summary>
        public static bool SalvarItensCotacao(CotacaoItem cotacaoItem, bool gravarNoBanco)
        {
            if (cotacaoItem == null)
                return false;

            if (cotacaoItem.IDCotacaoItem <= 0)
                cotacaoItem.IDCotacaoItem = DralaTraController.Instance.GetNextID("COTACAOITEM", "", null, null);

            if (DBCotacao != null)
                cotacaoItem.IDCotacao = DBCotacao.IDCotacao;

            if (gravarNoBanco && DBCotacao != null && DBCotacao.IDCotacao > 0)
                return new CotacaoItemDAO().Salvar(cotacaoItem);

            return true;
        }
    }

    /// <summary>
    /// Parameters of the quotation screens: the name given to the product class and the unit of
    /// measure the packaging and freight values are reckoned in (KG).
    /// </summary>
    public class CotacaoParametros
    {
        public const string SIGLA_KG = "KG";

        private UnidadeDeMedida unidadeMedidaKG;

        public string NomenclaturaClasseProduto { get; set; }

        public UnidadeDeMedida UnidadeMedidaKG
        {
            get
            {
                if (unidadeMedidaKG == null)
                    unidadeMedidaKG = new UnidadeDeMedidaDAO().Get(SIGLA_KG) ?? new UnidadeDeMedida { Sigla = SIGLA_KG, Descricao = SIGLA_KG };
                return unidadeMedidaKG;
            }
            set { unidadeMedidaKG = value; }
        }
    }

    /// <summary>
    /// The header of the quotation being edited, as the item screen reads it, and the item being
    /// edited.
    /// </summary>
    public class CotacaoSelecionada
    {
        public Parceiro Parceiro { get; set; }
        public PVMoeda PVMoeda { get; set; }
        public string Moeda { get; set; }
        public DateTime? DataEntrega { get; set; }
        /// <summary>Freight type of the quotation: "CIF" or "FOB".</summary>
        public string TipoFrete { get; set; }
        public Embalagem Embalagem { get; set; }
        public Filial CentroDistribuicao { get; set; }
        public Local LocalFaturamentoEntrega { get; set; }
        public Safra Safra { get; set; }
        public CotacaoItemSelecionado Item { get; set; } = new CotacaoItemSelecionado();
    }

    /// <summary>
    /// The quotation item being edited, with the chosen records behind its ids, and the values
    /// the item computes from them: net unit price, line total and line discount.
    /// </summary>
    public class CotacaoItemSelecionado
    {
        public long IDCotacaoItem { get; set; }
        public CotacaoItem.EnumTipoItem TipoItem { get; set; } = CotacaoItem.EnumTipoItem.Item;
        public CotacaoItem.EnumTipoRegistro TipoRegistro { get; set; }
        public int Status { get; set; }
        public int? StatusAnterior { get; set; }
        public DateTime? DataEntrega { get; set; }

        public ClasseDeProduto ClasseProduto { get; set; }
        public Produto Produto { get; set; }
        public string UnidadeMedidaVenda { get; set; }
        public decimal? FatorConversaoParaKG { get; set; }
        public Local LocalFaturamentoEntrega { get; set; }
        public Filial CentroDistribuicao { get; set; }
        public PVTabelaPrecoItem TabelaDePreco { get; set; }
        public Embalagem Embalagem { get; set; }
        public Safra Safra { get; set; }
        public Agente Agente { get; set; }
        public decimal? AgenteComissao { get; set; }
        public string Observacao { get; set; }

        public decimal? Quantidade { get; set; }
        public decimal? ValorTabela { get; set; }
        /// <summary>Discount per unit.</summary>
        public decimal? DescontoValor { get; set; }
        /// <summary>Discount in percent of the table price (0 to 100).</summary>
        public decimal? DescontoPercentual { get; set; }
        public decimal? AlvoValor { get; set; }
        public decimal? AlvoDesconto { get; set; }
        /// <summary>Packaging discount per unit.</summary>
        public decimal? EmbalagemValor { get; set; }
        public decimal? FreteUnitarioTabelaValor { get; set; }
        public decimal? FreteUnitarioNegociadoValor { get; set; }

        /// <summary>Net unit price: table price less the unit discount.</summary>
        public decimal? ValorUnitario => ValorTabela.HasValue ? ValorTabela.Value - DescontoValor.GetValueOrDefault() : (decimal?)null;

        /// <summary>Discount of the whole line: unit discount times quantity.</summary>
        public decimal? DescontoValorTotal => DescontoValor * Quantidade;

        /// <summary>Line total: quantity times the net unit price.</summary>
        public decimal TotalValor => Quantidade.GetValueOrDefault() * ValorUnitario.GetValueOrDefault();

        /// <summary>
        /// Makes a stored or listed quotation item the one being edited, loading the records behind
        /// its ids.
        /// </summary>
        public void Selecionar(CotacaoItem item)
        {
            IDCotacaoItem = item.IDCotacaoItem;
            TipoItem = Enum.IsDefined(typeof(CotacaoItem.EnumTipoItem), item.TipoItem) ? (CotacaoItem.EnumTipoItem)item.TipoItem : CotacaoItem.EnumTipoItem.Item;
            TipoRegistro = item.TipoRegistro;
            Status = item.IDStatusCotacao.HasValue ? (int)item.IDStatusCotacao.Value : item.Status;
            StatusAnterior = item.StatusAnterior ?? Status;
            DataEntrega = item.DataEntrega;

            Produto = item.IDProduto > 0 ? new ProdutoDAO().GetGeneric(item.IDProduto) : null;
            ClasseProduto = Produto != null && Produto.IDClasseDeProduto > 0 ? new ClasseDeProdutoDAO().GetGeneric(Produto.IDClasseDeProduto.Value) : null;
            if (Produto != null)
                Produto.Descricao_ClasseDeProduto = ClasseProduto?.Descricao;
            UnidadeMedidaVenda = item.UnidadeMedidaVenda;
            LocalFaturamentoEntrega = item.IDLocalEntrega > 0 ? new LocalDAO().GetGeneric(item.IDLocalEntrega) : null;
            if (LocalFaturamentoEntrega != null)
                LocalFaturamentoEntrega.Restrito = new LocalDAO().IsLocalRestrito(LocalFaturamentoEntrega.IDLocal) ? 1 : 0;
            CentroDistribuicao = item.IDFilialDistribuicao > 0 ? new FilialDAO().GetGeneric(item.IDFilialDistribuicao) : null;
            if (CentroDistribuicao != null && string.IsNullOrEmpty(CentroDistribuicao.Descricao))
                CentroDistribuicao.Descricao = item.FilialDistribuicao;
            TabelaDePreco = null;
            if (item.IDTabelaDePreco > 0 && item.IDProduto > 0)
            {
                TabelaDePreco = new PVTabelaPrecoItemDAO().GetVigentePorTabelaPrecoProduto(item.IDTabelaDePreco, item.IDProduto).FirstOrDefault();
                if (TabelaDePreco != null)
                    TabelaDePreco.Descricao = new PVTabelaPrecoDAO().Get(item.IDTabelaDePreco)?.Descricao;
            }
            Embalagem = item.IDEmbalagem > 0 ? new EmbalagemDAO().GetGeneric(item.IDEmbalagem) : null;
            Safra = item.IDSafra > 0 ? new SafraDAO().GetGeneric(item.IDSafra) : null;
            Agente = item.IDAgente > 0 ? new AgenteDAO().GetGeneric(item.IDAgente) : null;
            AgenteComissao = item.PercentualComissaoAgente;
            Observacao = item.Observacao;

            Quantidade = item.Quantidade;
            ValorTabela = item.ValorTabela;
            DescontoValor = item.ValorDesconto;
            DescontoPercentual = item.PercentualDesconto;
            AlvoValor = item.ValorAlvo;
            AlvoDesconto = item.PercentualAlvo;
            EmbalagemValor = item.DescontoEmbalagemPorTon;
            FreteUnitarioTabelaValor = ParseValor(item.FreteUnitarioPorTon);
            FreteUnitarioNegociadoValor = ParseValor(item.FreteNegociadoPorTon);

            FatorConversaoParaKG = string.IsNullOrEmpty(UnidadeMedidaVenda) ? (decimal?)null
                : UnidadeMedidaVenda.Equals(CotacaoBO.Parametros.UnidadeMedidaKG.Sigla) ? 1
                : new UnidadeDeMedidaDAO().FindFatorConveraoEntreUnidades(UnidadeMedidaVenda, CotacaoBO.Parametros.UnidadeMedidaKG.Sigla, false);
        }

        /// <summary>
        /// The item as a COTACAOITEM row, or null with the reason in mensagem when a required
        /// value is missing.
        /// </summary>
        public CotacaoItem GetItemValidado(out string mensagem)
        {
            mensagem = null;
            if (TipoItem == CotacaoItem.EnumTipoItem.Item)
            {
                if (Produto == null)
                    mensagem = "Informe o produto.";
                else if (TabelaDePreco == null)
                    mensagem = "Não há tabela de preço vigente para o produto.";
                else if (FatorConversaoParaKG == null)
                    mensagem = "Este item não poderá ser gravado pois não possui fator de conversão entre unidades!";
            }
            if (mensagem == null && CentroDistribuicao == null)
                mensagem = "Informe o centro de distribuição.";
            if (mensagem == null && LocalFaturamentoEntrega == null)
                mensagem = "Informe o local de faturamento/entrega.";
            if (mensagem == null && Quantidade.GetValueOrDefault() <= 0)
                mensagem = "Informe a quantidade.";
            if (mensagem != null)
                return null;

            return new CotacaoItem
            {
                IDCotacaoItem = IDCotacaoItem,
                IDCotacao = CotacaoBO.DBCotacao?.IDCotacao ?? 0,
                TipoItem = (int)TipoItem,
                TipoRegistro = TipoRegistro,
                IDProduto = Produto?.IDProduto ?? 0,
                Produto = Produto?.Descricao,
                UnidadeMedidaVenda = UnidadeMedidaVenda,
                IDLocalEntrega = LocalFaturamentoEntrega.IDLocal,
                LocalEntrega = LocalFaturamentoEntrega.Descricao,
                IDFilialDistribuicao = CentroDistribuicao.IDFilial,
                FilialDistribuicao = CentroDistribuicao.Descricao,
                IDTabelaDePreco = TabelaDePreco?.IDPVTabelaPreco ?? 0,
                Quantidade = Quantidade.Value,
                QuantidadeSaldo = Quantidade.Value,
                ValorTabela = ValorTabela.GetValueOrDefault(),
                ValorUnitario = ValorUnitario.GetValueOrDefault(),
                ValorDesconto = DescontoValor.GetValueOrDefault(),
                PercentualDesconto = DescontoPercentual.GetValueOrDefault(),
                ValorAlvo = AlvoValor.GetValueOrDefault(),
                PercentualAlvo = AlvoDesconto.GetValueOrDefault(),
                ValorTotal = TotalValor,
                ValorFinanceiro = TotalValor,
                IDEmbalagem = Embalagem?.IDEmbalagem ?? 0,
                DescontoEmbalagemPorTon = EmbalagemValor.GetValueOrDefault(),
                FreteUnitarioPorTon = FreteUnitarioTabelaValor?.ToString(CultureInfo.InvariantCulture),
                FreteNegociadoPorTon = FreteUnitarioNegociadoValor?.ToString(CultureInfo.InvariantCulture),
                IDSafra = Safra?.IDSafra ?? 0,
                IDAgente = Agente?.IDAgente ?? 0,
                PercentualComissaoAgente = AgenteComissao.GetValueOrDefault(),
                Observacao = Observacao,
                DataEntrega = DataEntrega ?? CotacaoBO.CotacaoSelecionada.DataEntrega ?? DateTime.Today,
                Status = Status,
                StatusAnterior = StatusAnterior,
                IDStatusCotacao = Status
            };
        }

        /// <summary>
        /// The status history row of this edit: from the status the item had to the one it has.
        /// </summary>
        public CotacaoItemStatusHistorico GeraItemStatusHistorico()
        {
            return new CotacaoItemStatusHistorico
            {
                idCotacaoItem = IDCotacaoItem,
                idStatusCotacaoAnterior = StatusAnterior ?? 0,
                idStatusCotacaoNovo = Status,
                DataHora = DateTime.Now,
                IDUsuario = Contexto.Instance.IDUsuario
            };
        }

        /// <summary>
        /// An item may be removed while it is still only launched ("Lançada") or was never stored,
        /// and no part of it has been turned into an order (its balance is still its quantity).
        /// </summary>
        public bool PodeExcluir(CotacaoItem item, ref string mensagem)
        {
            var status = item.IDStatusCotacao ?? item.Status;
            if (item.TipoRegistro != CotacaoItem.EnumTipoRegistro.Insert && status != CotacaoBO.STATUS_LANCADA)
            {
                mensagem = "O item não pode ser excluído: sua situação não é mais Lançada.";
                return false;
            }
            if (item.QuantidadeSaldo < item.Quantidade)
            {
                mensagem = "O item não pode ser excluído: parte dele já foi atendida.";
                return false;
            }
            return true;
        }

        private static decimal? ParseValor(string valor)
        {
            return decimal.TryParse(valor, NumberStyles.Number, CultureInfo.InvariantCulture, out var resultado) ? resultado : (decimal?)null;
        }
    }
}
