using com.pelnedex.crm.domain.resumofinanceiro;
using com.pelnedex.crm.domain.titulo;

namespace com.pelnedex.crm.contracts.resumofinanceiro
{
    /// <summary>
    /// Contract for a partner's financial summary and overdue titles.
    /// </summary>
    public interface IResumoFinanceiroRepository : IRepository<ResumoFinanceiro>
    {
        /// <returns>
        /// Retorna o resumo financeiro.
        /// </returns>
        /// <param name='idParceiro'>
        /// Id do parceiro
        /// </param>
        ResumoFinanceiro findResumoFinanceiro(long idParceiro);
        
        /// <returns>
        /// Retorna os titulos atrasados.
        /// </returns>
        /// <param name='idParceiro'>
        /// Id do parceiro
        /// </param>
        Titulo findTitulosAtrasados(long idParceiro);
    }
}
