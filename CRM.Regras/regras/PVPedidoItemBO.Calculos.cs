using System.Threading.Tasks;
using CRM.DAO.dao;
using CRM.DAO.utils;
using CRM.Entidades.entidades;
using System;
using CRM.Regras.exception;

namespace CRM.Regras.regras
{
    /// <summary>
    /// Price arithmetic of an order item: percentages are of the reference price (the table
    /// price, or the unit price when no table is used).
    /// </summary>
    public partial class PVPedidoItemBO
    {
        /// <summary>
        /// Discount as a percentage of the reference price; 0 when there is no reference price.
        /// </summary>
        public decimal? GetPercentualDesconto(decimal ValorDesconto, decimal PrecoReferencia)
        {
            return Percentual(ValorDesconto, PrecoReferencia);
        }

        /// <summary>
        /// Discount value from its percentage of the reference price.
        /// </summary>
        public decimal? GetCalcularValorDesconto(decimal PercentualDesconto, decimal PrecoReferencia)
        {
            return PrecoReferencia * PercentualDesconto / 100m;
        }

        /// <summary>
        /// Surcharge as a percentage of the reference price; 0 when there is no reference price.
        /// </summary>
        public decimal? GetPercentualAcrescimo(decimal? ValorAcrescimo, decimal PrecoReferencia)
        {
            return Percentual(ValorAcrescimo ?? 0m, PrecoReferencia);
        }

        /// <summary>
        /// Surcharge value from its percentage of the reference price.
        /// </summary>
        public decimal? GetCalcularValorAcrescimo(decimal PercentualAcrescimo, decimal PrecoReferencia)
        {
            return PrecoReferencia * PercentualAcrescimo / 100m;
        }

        /// <summary>
        /// Commercial discount given by a unit price below the table price (0 when it is not
        /// below).
        /// </summary>
        public decimal? GetDescontoComercialValor(decimal PrecoTabela, decimal ValorUnitario)
        {
            return PrecoTabela > ValorUnitario ? PrecoTabela - ValorUnitario : 0m;
        }

        /// <summary>
        /// Percentage by which the unit price falls below the reference price; null without a
        /// reference price, 0 when the unit price is not below it.
        /// </summary>
        public decimal? GetDescontoComercialPercentual(decimal ValorUnitario, decimal PrecoReferencia)
        {
            if (PrecoReferencia <= 0m)
                return null;
            return ValorUnitario < PrecoReferencia ? (PrecoReferencia - ValorUnitario) / PrecoReferencia * 100m : 0m;
        }

        /// <summary>
        /// Unit price after a surcharge, less the commercial discount passed along with it.
        /// </summary>
        public decimal? GetValorUnitarioAcrescimo(decimal? ValorBase, decimal? ValorAcrescimo, decimal? ValorDescontoComercial)
        {
            return (ValorBase ?? 0m) + (ValorAcrescimo ?? 0m) - (ValorDescontoComercial ?? 0m);
        }

        /// <summary>
        /// Unit price after the commercial discount, plus the surcharge passed along with it.
        /// </summary>
        public decimal? GetValorUnitarioDescontoComercial(decimal? ValorBase, decimal? ValorDescontoComercial, decimal? ValorAcrescimo)
        {
            return (ValorBase ?? 0m) - (ValorDescontoComercial ?? 0m) + (ValorAcrescimo ?? 0m);
        }

        /// <summary>
        /// Net unit price of an item sold without a price table: the typed unit price plus
        /// surcharge less commercial discount.
        /// </summary>
        public decimal GetValorUnitarioLiquidoSemTabelaPreco(decimal ValorAcrescimo, decimal ValorUnitario, decimal? ValorDescontoComercial)
        {
            return ValorUnitario + ValorAcrescimo - (ValorDescontoComercial ?? 0m);
        }

        /// <summary>
        /// Drops the item's delivery data (place, forecast date and detailed schedule) so it is
        /// chosen again.
        /// </summary>
        public void LimparInformacoesEntrega(PVPedidoItem PVPedidoItem)
        {
            PVPedidoItem.IDLocalEntrega = null;
            PVPedidoItem.LocalEntregaEntidade = null;
            PVPedidoItem.DataPrevisaoEntrega = null;
            PVPedidoItem.ListaPrevisaoEntregaDetalhada = null;
        }

        /// <summary>
        /// Net total of the item: quantity times net unit price.
        /// </summary>
        public void RecalcularValorTotalItemLiquido(PVPedidoItem PVPedidoItem)
        {
            PVPedidoItem.ValorTotalLiquido = PVPedidoItem.Quantidade * PVPedidoItem.ValorUnitarioLiquido;
        }

        /// <summary>
        /// A product sold in fractions (QuantidadeFracao) takes only whole multiples of that
        /// fraction.
        /// </summary>
        public void ValidarItemQuantidade(Produto Produto, decimal Quantidade)
        {
            var Fracao = Produto?.QuantidadeFracao ?? 0m;
            if (Fracao > 0m && Quantidade % Fracao != 0m)
                throw new RegraNegocioException($"A quantidade deve ser múltipla de {Fracao:0.####}.");
        }

        /// <summary>
        /// A price with the item's surcharge applied: its surcharge value per unit, or else its
        /// surcharge percentage.
        /// </summary>
        public decimal? AjustaValorComAcrescimos(PVPedidoItem PVPedidoItem, decimal Valor)
        {
            if ((PVPedidoItem.AcrescimoValor ?? 0m) != 0m)
                return Valor + PVPedidoItem.AcrescimoValor.Value;
            if ((PVPedidoItem.AcrescimoPercentual ?? 0m) != 0m)
                return Valor * (1m + PVPedidoItem.AcrescimoPercentual.Value / 100m);
            return Valor;
        }

        /// <summary>
        /// A money value rounded to the order's decimal places (CONFIG_MONETARIA_CASAS_DECIMAIS_PEDIDO,
        /// else CONFIG_MONETARIA_CASAS_DECIMAIS, else 2).
        /// </summary>
        public decimal FormatarMoedaDecimal(decimal Valor)
        {
            var Configuracoes = new ConfiguracoesDAO(TransactionDB, Controller);
            int Casas = 2;
            foreach (var Chave in new[] { DCConfiguracao.CONFIG_MONETARIA_CASAS_DECIMAIS_PEDIDO, DCConfiguracao.CONFIG_MONETARIA_CASAS_DECIMAIS })
            {
                if (int.TryParse(Configuracoes.GetValorConfiguracao(Chave), out int CasasConfiguradas) && CasasConfiguradas >= 0)
                {
                    Casas = CasasConfiguradas;
                    break;
                }
            }
            return Math.Round(Valor, Casas, MidpointRounding.AwayFromZero);
        }

        private static decimal Percentual(decimal Valor, decimal PrecoReferencia)
        {
            return PrecoReferencia == 0m ? 0m : Valor / PrecoReferencia * 100m;
        }

        /// <summary>
        /// Unit cost of a bonus (free) item: the unit cost configured for it, else the base
        /// price (0 without either).
        /// </summary>
        public decimal GetCustoUnitarioDosItensBonificados(decimal? PrecoBase, decimal? CustoUnitario)
        {
            return CustoUnitario ?? PrecoBase ?? 0m;
        }

        /// <summary>
        /// A price stored in the base currency expressed in the order's currency: divided by the
        /// rate of the exchange-table item. Without an item (or a rate) the price is kept.
        /// </summary>
        public decimal MontarValorConvertido(TabelaDeCambioItem TabelaDeCambioItem, decimal PrecoBase)
        {
            if (TabelaDeCambioItem == null || TabelaDeCambioItem.Cotacao <= 0m)
                return PrecoBase;
            return PrecoBase / TabelaDeCambioItem.Cotacao;
        }

        /// <summary>
        /// Replaces the order's item list with the items stored for it.
        /// </summary>
        public async Task RecuperaListaItensDB(PVPedido PVPedido)
        {
            PVPedido.Itens = await PVPedidoItemDAO.GetListByPedidoAsync(PVPedido.IDPVPedido);
        }

        /// <summary>
        /// Copies every readable and writable property of Origem onto Destino (a shallow copy:
        /// lists and entities are shared) and returns Destino.
        /// </summary>
        public object ClonarEntidade(object Origem, object Destino)
        {
            foreach (var Propriedade in Origem.GetType().GetProperties())
            {
                if (!Propriedade.CanRead || !Propriedade.CanWrite || Propriedade.GetIndexParameters().Length > 0)
                    continue;
                var PropriedadeDestino = Destino.GetType().GetProperty(Propriedade.Name);
                if (PropriedadeDestino != null && PropriedadeDestino.CanWrite && PropriedadeDestino.PropertyType.IsAssignableFrom(Propriedade.PropertyType))
                    PropriedadeDestino.SetValue(Destino, Propriedade.GetValue(Origem));
            }
            return Destino;
        }
    }
}
