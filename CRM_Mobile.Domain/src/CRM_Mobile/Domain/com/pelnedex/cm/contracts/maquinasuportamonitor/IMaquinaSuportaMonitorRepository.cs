/*
 * Extends IRepository for MaquinaSuportaMonitor with one extra query that returns the list of
 * MaquinaSuportaMonitor records for a given IDMaquina.
 */
using CRM_Mobile.Domain.com.pelnedex.cm.domain.maquinasuportamonitor;
using com.pelnedex.crm.contracts;
using System.Collections.Generic;

namespace CRM_Mobile.Domain.com.pelnedex.cm.contracts.maquinasuportamonitor
{
    public interface IMaquinaSuportaMonitorRepository : IRepository<MaquinaSuportaMonitor>
    {
        List<MaquinaSuportaMonitor> GetMaquinaSuportaMonitor(long IDMaquina);
    }
}
