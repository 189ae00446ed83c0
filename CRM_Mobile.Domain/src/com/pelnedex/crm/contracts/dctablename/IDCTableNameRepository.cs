/*
 * Answers schema questions for a table name: its primary key as a string and its columns as a list
 * of names.
 */
using System.Collections.Generic;
using com.pelnedex.crm.domain.dctablename;
using com.pelnedex.crm.contracts;

namespace com.pelnedex.crm.contracts.dctablename
{
    public interface IDCTableNameRepository : IRepository<DCTableName>
    {
        string findPrimaryKey(string tablename);
        List<string> findColumns(string tablename);
    }
}
