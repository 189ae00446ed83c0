using System;

namespace com.pelnedex.crm.contracts.atendimentoprodutor
{
    /// <summary>
    /// Contrato com o banco para a entidade atendimento produtor
    /// </summary>
    public interface IAtendimentoProdutorRepository
    {
        /// <summary>
        /// restricaoViagem is a filter passed into the lookup; the result is null when no visit
        /// matches.
        /// </summary>
        decimal? findIDAtendimento(string restricaoViagem, long idParceiro, DateTime data);
    }
}
