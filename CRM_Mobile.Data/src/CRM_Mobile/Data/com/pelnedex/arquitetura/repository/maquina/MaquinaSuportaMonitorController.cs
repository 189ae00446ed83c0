/*
 * Static list of MaquinaSuportaMonitor records, read, edited and replaced by
 * RegraMaquinaSuportaMonitor as its in-memory store.
 */
using CRM_Mobile.Domain.com.pelnedex.cm.domain.maquinasuportamonitor;
using System.Collections.Generic;

namespace CRM_Mobile.Data.com.pelnedex.arquitetura.repository.maquina
{
    public static class MaquinaSuportaMonitorController
    {
        public static List<MaquinaSuportaMonitor> listmaquinaSuportaMonitor { get; set; } = new List<MaquinaSuportaMonitor>();
    }
}
