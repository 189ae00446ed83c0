/*
 * Declares a single read that returns the SituacaoBem records as a list, with no filter argument.
 */
using System.Collections.Generic;
using System.Net.NetworkInformation;
using com.pelnedex.crm.domain.situacaobem;

namespace com.pelnedex.crm.contracts.situacaobem
{
    public interface ISituacaoBemRepository
    {
        List<SituacaoBem> Select();
    }
}
