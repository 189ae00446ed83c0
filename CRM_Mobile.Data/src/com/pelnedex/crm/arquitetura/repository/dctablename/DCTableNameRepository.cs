using com.pelnedex.crm.arquitetura.repository;
using com.pelnedex.crm.contracts.dctablename;
using com.pelnedex.crm.contracts;
using com.pelnedex.crm.domain.dctablename;
using System.Collections.Generic;
using System.Linq;
using System;
using com.pelnedex.crm.domain.pragmatableinfo;

namespace com.pelnedex.crm.arquitetura.repository.dctablename
{
    public partial class DCTableNameRepository : Repository<DCTableName>, IDCTableNameRepository
    {
        private static DCTableNameRepository _Instance;
        public static DCTableNameRepository Instance
        {
            get
            {
                if (_Instance == null)
                    _Instance = new DCTableNameRepository();

                return _Instance;
            }
        }

        public string findPrimaryKey(string tablename)
        {
            try
            {
                tablename = tablename.Trim().ToUpper();

                var primarykey = Select<PragmaTableInfo>(string.Format("PRAGMA TABLE_INFO({0})", tablename))
                              .Where(s => s.pk == 1)
                              .FirstOrDefault();

                if (primarykey != null)
                    return primarykey.name;

                // This runs when no column is marked as the key. The name is then built from
                // "ID{0}" and the upper-cased table name.
                return "ID{0}".format(tablename);
            }
            catch
            {
                // Any failure, including a null tablename at Trim, returns null instead of
                // throwing.
                return null;
            }

        }

        public List<DCTableName> Select()
        {
            return base.Select<DCTableName>("SELECT TABLENAME, PRIMARYKEY FROM DCTABLENAME");
        }

        /// <summary>
        /// Returns null for an unknown table. Only this query reads LIMITEDIASENVIOCAMPOIMAGEM; the
        /// list from Select() leaves it unset.
        /// </summary>
        public DCTableName SelectByTableName(String tableName)
        {
            string sql = "SELECT TABLENAME, PRIMARYKEY, LIMITEDIASENVIOCAMPOIMAGEM FROM DCTABLENAME WHERE TABLENAME = ?";

            return base.Select<DCTableName>(sql, tableName).FirstOrDefault();
        }
    }
}
