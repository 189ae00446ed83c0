/*
 * Reports when the last synchronisation finished by taking the latest DATAHORAFIM in DCLOGSTATE.
 * The answer is null when no end time is recorded.
 */
using com.pelnedex.crm.arquitetura.repository;
using com.pelnedex.crm.domain.dclogstate;
using System;
using System.Linq;
using System.Text;

namespace com.pelnedex.crm.arquitetura.repository.dclogstate
{
    public class DCLogStateRepository : Repository
    {
        private static DCLogStateRepository _Instance;
        public static DCLogStateRepository Instance
        {
            get
            {
                if (_Instance == null)
                    _Instance = new DCLogStateRepository();

                return _Instance;
            }
        }

        public DateTime? findDataHoraFimUltimaSincronizacao()
        {
            string sql = new StringBuilder()
                .AppendLine("SELECT MAX(DATAHORAFIM) AS DATAHORAFIM FROM DCLOGSTATE ")
                .ToString();
            var itens = Select<DCLogState>(sql);

            if (itens?.Count > 0)
            {
                // MAX always yields one row. On an empty table, or when every end time is null,
                // that row holds null, and so does the returned value.
                return itens.Select(s => s.dataHoraFim).FirstOrDefault();
            }
            return null;
        }
    }
}
