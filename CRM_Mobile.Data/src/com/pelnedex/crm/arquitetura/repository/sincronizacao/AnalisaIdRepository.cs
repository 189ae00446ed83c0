/*
 * Keeps DCANALISALOG, a log of record ids with their table names, and compares it with
 * DCDATACHANGED to find entries that have no matching row there. Callers add entries with
 * InsereId, check or list them, and empty the whole log with LimpaTabela.
 */
using Newtonsoft.Json;
using SQLite;
using System;
using System.Collections.Generic;

namespace com.pelnedex.crm.arquitetura.repository.sincronizacao
{
    public class AnalisaIdRepository : Repository
    {
        private static AnalisaIdRepository _Instance = null;
        public static AnalisaIdRepository Instance
        {
            get
            {
                if (_Instance == null)
                {
                    _Instance = new AnalisaIdRepository();
                }
                return _Instance;
            }
        }
        public void InsereId(long id, string tablename)
        {
            // A null or empty table name is skipped silently, with no row written and no error
            // raised. Names are stored upper-cased, so "solicitacao" and "SOLICITACAO" end up as
            // the same value.
            if (string.IsNullOrEmpty(tablename)) return;

            Execute("INSERT INTO DCANALISALOG (IDTABLE, TABLENAME) VALUES (?, ?)", new object[] { id, tablename.ToUpper() }, false);
        }

        public bool GetLogIdExist(long id)
        {
            // Counts log rows whose IDTABLE is at least id, not equal to it, and reads that count
            // as a bool. With rows 5 and 9 logged, id 7 counts 1 row and id 10 counts 0.
            return ExecuteScalar<bool>(@"SELECT COUNT(IDDCANALISALOG) AS ID 
                                             FROM DCANALISALOG 
                                            WHERE IDTABLE >= ?", id);
        }

        public List<LogsPendentes> GetLogsPendentes()
        {
            // The LEFT JOIN with DC.ID IS NULL keeps only log rows that have no DCDATACHANGED row
            // with the same ID and COMMAND 1. PRIMARYKEY and ORDEM are constants so the rows fit
            // LogsPendentes, and results come lowest id first.
            return Select<LogsPendentes>(@"SELECT ID.ID AS ID,
                                                  ID.TABLENAME AS TABLENAME,
                                                  '' AS PRIMARYKEY,
                                                  0 AS ORDEM
                                             FROM DCANALISALOG ID
                                             LEFT JOIN DCDATACHANGED DC ON DC.ID = ID.ID AND DC.COMMAND = 1
                                            WHERE DC.ID IS NULL
                                           ORDER BY ID.ID ASC");
        }

        public void LimpaTabela()
        {
            Execute("DELETE FROM DCANALISALOG", new object[] { }, false);
        }

        /// <summary>
        /// Row shape for GetLogsPendentes; its Column names must match the aliases in that query.
        /// </summary>
        public class LogsPendentes
        {
            [PrimaryKey]
            [Column("ID")]
            public long Id { get; set; }

            [Column("TABLENAME")]
            public string Tablename { get; set; }

            [Column("PRIMARYKEY")]
            public string PrimaryKey { get; set; }

            [Column("ORDEM")]
            public decimal? Ordem { get; set; }

        }
    }
}
