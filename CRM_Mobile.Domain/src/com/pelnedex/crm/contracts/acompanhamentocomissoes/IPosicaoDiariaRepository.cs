using com.pelnedex.crm.domain.acompanhamentocomissoes;

namespace com.pelnedex.crm.contracts.acompanhamentocomissoes
{
    /// <summary>
    /// Contrato com o banco para a entidade posicao diaria
    /// </summary>
    public interface IPosicaoDiariaRepository : IRepository<PosicaoDiaria>
    {
        PosicaoDiaria findPosicaoDiaria();
    }
}
