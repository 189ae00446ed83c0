using CRM.DAO;
using CRM.DAO.dao;
using CRM.DAO.interfaces;
using CRM.Entidades.container;
using CRM.Entidades.enums;
using CRM.Regras.exception;

namespace CRM.Regras.regras
{
    /// <summary>
    /// Freight of order and quotation items from the freight table's band (FAIXAPRECOFRETE) for
    /// the item's branch and destination city.
    /// </summary>
    public class CalculaFreteBO
    {
        private readonly FaixaPrecoFreteDAO FaixaPrecoFreteDAO;

        public CalculaFreteBO(ITransactionDB TransactionDB = null, DralaTraController Controller = null)
        {
            FaixaPrecoFreteDAO = new FaixaPrecoFreteDAO(TransactionDB, Controller);
        }

        /// <summary>
        /// Sets each item's ValorFreteItemCalculado: nothing for FOB or no-freight items; else the
        /// band's price per unit for per-unit tables, or per ton of the item's weight in kilos
        /// for the others. An item with no branch, city or table, or with no band in force,
        /// stops the calculation with a RegraNegocioException.
        /// </summary>
        public ContainerCalculaFrete CalculaFrete(ContainerCalculaFrete containerCalculaFrete)
        {
            foreach (var item in containerCalculaFrete.ListContainerItemCalculaFrete)
            {
                item.ValorFreteItemCalculado = 0;
                if (item.ModalidadeDeCobrancaFrete == PVFreteModalidade.FOB || item.ModalidadeDeCobrancaFrete == PVFreteModalidade.SEM_FRETE)
                    continue;

                if (item.IDTabelaPrecoFrete == null || item.IDCidadeLocalFaturamento == null || item.IDFilial == null)
                    throw new RegraNegocioException("Informe a tabela de frete, a filial e a cidade de entrega para calcular o frete.");

                var faixa = FaixaPrecoFreteDAO.GetByIDTabelaPrecoFreteIDCidadeIDFilial(item.IDTabelaPrecoFrete.Value, item.IDCidadeLocalFaturamento.Value, item.IDFilial.Value);
                if (faixa == null || faixa.Preco == null)
                    throw new RegraNegocioException("Não há faixa de frete vigente para a filial e a cidade de entrega.");

                if (item.TipoFreteItem == TabelaPrecoTipoFrete.POR_UNIDADE || item.ModalidadeDeCobrancaFrete == PVFreteModalidade.Unidade || item.ModalidadeDeCobrancaFrete == PVFreteModalidade.POR_QUANTIDADE)
                    item.ValorFreteItemCalculado = faixa.Preco.Value * item.QuantidadeItem.GetValueOrDefault();
                else
                    item.ValorFreteItemCalculado = faixa.Preco.Value * item.PesoEmQuilos.GetValueOrDefault() / 1000M;
            }
            return containerCalculaFrete;
        }
    }
}
