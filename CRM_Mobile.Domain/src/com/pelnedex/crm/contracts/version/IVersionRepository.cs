/*
 * Extends the generic repository for Version with one method that stores a version string.
 */
using System;
using System.Net.NetworkInformation;
using com.pelnedex.crm.domain.uniformidade;

namespace com.pelnedex.crm.contracts.version
{
    public interface IVersionRepository : IRepository<Version>
    {
        void updateVersion(string version);
    }
}
