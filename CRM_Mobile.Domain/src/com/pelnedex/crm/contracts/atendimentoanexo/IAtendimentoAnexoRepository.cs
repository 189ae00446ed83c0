using com.pelnedex.crm.domain.atendimentoanexo;

namespace com.pelnedex.crm.contracts.atendimentoanexo
{
    /// <summary>
    /// Contrato com o banco para a entidade anexo de atendimento
    /// </summary>
    public interface IAtendimentoAnexoRepository : IRepository<AtendimentoAnexo>
    {
        /// <summary>
        /// Deletes every attachment of a visit and returns the count removed.
        /// </summary>
        int deleteAtendimentoAnexo(long idAtendimento);
    }
}
