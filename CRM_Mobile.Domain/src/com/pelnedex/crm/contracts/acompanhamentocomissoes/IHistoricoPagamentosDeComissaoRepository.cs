using com.pelnedex.crm.domain.acompanhamentocomissoes;
using System.Collections.Generic;

namespace com.pelnedex.crm.contracts.acompanhamentocomissoes
{
    /// <summary>
    /// Contrato com o banco para a entidade historico pagamentos de comissao
    /// </summary>
    public interface IHistoricoPagamentosDeComissaoRepository : IRepository<HistoricoPagamentosDeComissao>
    {
        List<HistoricoPagamentosDeComissao> findHistoricoPagamentosDeComissao();
    }
}
