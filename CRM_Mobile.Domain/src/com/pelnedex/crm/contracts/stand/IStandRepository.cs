/*
 * Declares one read, findStands, which takes no arguments and returns the Stand records as a list.
 */
using com.pelnedex.crm.domain.parceiro;
using System.Collections.Generic;
using System.Net.NetworkInformation;
using com.pelnedex.crm.domain.stand;

namespace com.pelnedex.crm.contracts.stand
{
    public interface IStandRepository
    {
        List<Stand> findStands();
    }
}
