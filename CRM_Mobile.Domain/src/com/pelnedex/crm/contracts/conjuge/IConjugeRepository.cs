using com.pelnedex.crm.domain.conjuge;
using System.Collections.Generic;

namespace com.pelnedex.crm.contracts.conjuge
{
    /// <summary>
    /// Contrato com o banco para a entidade conjuge
    /// </summary>
    public interface IConjugeRepository
    {
        /// <summary>
        /// Every spouse record of a partner, while the next method returns one for an individual
        /// partner.
        /// </summary>
        List<Conjuge> findConjugeParceiro(long IDParceiro);
        Conjuge findConjugePessoaFisica(long IDParceiro);
        Conjuge GetPorID(long IDConjuge);
    }
}
