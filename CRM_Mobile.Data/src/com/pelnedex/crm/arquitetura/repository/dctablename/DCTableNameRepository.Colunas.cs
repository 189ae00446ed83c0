using com.pelnedex.crm.domain.pragmatableinfo;
using System.Collections.Generic;
using System.Linq;

namespace com.pelnedex.crm.arquitetura.repository.dctablename
{
    public partial class DCTableNameRepository
    {
        /// <summary>
        /// Column names of the table in the database's order; empty when the table does not exist.
        /// </summary>
        public List<string> findColumns(string tablename)
        {
            tablename = tablename.Trim().ToUpper();

            var colunas = Select<PragmaTableInfo>(string.Format("PRAGMA TABLE_INFO({0})", tablename));

            return colunas == null ? new List<string>() : colunas.OrderBy(c => c.cid).Select(c => c.name).ToList();
        }
    }
}
