/*
 * Reads the tables registered in DCTABLENAME and prepares each of them for change tracking.
 * GetCreateColumn walks the given tables and checks information_schema.columns for the sync
 * columns that Column_sync lists. It adds any missing column through CreateColumn and indexes
 * UPDATED_AT and SYNCHRONIZATION_KEY through GetCreateINDEX. It then drops and recreates each
 * crmsync trigger that the GetSchemaTriggers snapshot does not show for that table.
 * GetTableNameUltimaSync returns the newer of the latest insert and delete timestamps across those
 * tables, and SetControleSincronizacao marks tables with unsynced rows in controlesincronizacao.
 * Every query runs on the DAO's TransactionDB.
 */
namespace CRM.DAO.dao
{
    using CRM.DAO.interfaces;
    using CRM.Entidades.entidades;
    using System;
    using System.Collections.Generic;
    using System.Linq;
    using System.Threading.Tasks;

    public class DCTableNameDAO : AbstractDAO<DCTableName>
    {
        /// <summary>
        /// Column names that CreateColumn matches by exact upper-case string; the DDL and the
        /// information_schema lookup use their lower-case form.
        /// </summary>
        public const string Column_Created_at = "CREATED_AT";
        public const string Column_Updated_at = "UPDATED_AT";
        public const string Column_VersionSync_at = "VERSIONSYNC";
        public const string Column_Synchronation_key = "SYNCHRONIZATION_KEY";
        /// <summary>
        /// SYNCED is not in the list built by Column_sync, so GetCreateColumn never checks for it
        /// or adds it; it appears only in the SQL of the SetControleSincronizacao methods.
        /// </summary>
        public const string Column_Synced = "SYNCED";
        /// <summary>
        /// Trigger names compared with trigger_name from information_schema in GetCreateColumn; the
        /// create methods repeat the same names as literals in their SQL.
        /// </summary>
        public const string Trigger_Update_Start = "crmsync_update_start";
        public const string Trigger_Delete_Start = "crmsync_delete_start";
        public const string Trigger_Insert_Start = "crmsync_insert_start";

        /// <summary>
        /// Null until Column_sync runs, which is why GetCreateColumn calls Column_sync before
        /// iterating over it.
        /// </summary>
        public List<String> unsorted;
        /// <summary>
        /// Builds a new list on each call in the order CREATED_AT, UPDATED_AT, VERSIONSYNC,
        /// SYNCHRONIZATION_KEY, and that is the order in which columns are checked and created for
        /// each table.
        /// </summary>
        public List<String> Column_sync()
        {
            unsorted = new List<String>();
            unsorted.Add(Column_Created_at);
            unsorted.Add(Column_Updated_at);
            unsorted.Add(Column_VersionSync_at);
            unsorted.Add(Column_Synchronation_key);
            return this.unsorted;
        }

        public DCTableNameDAO(ITransactionDB TransactionDB = null, DralaTraController Controller = null) :
            base(TransactionDB, Controller)
        {
        }

        /// <summary>
        /// Returns the tables with ORDEM &gt; 0, leaving out the bookkeeping tables named in the
        /// NOT IN clause; the async twin uses the same SQL through PreparaSQLGet.
        /// </summary>
        public List<DCTableName> GetListTableName()
        {
            using (ISQLQuery oSQL = Contexto.Util.SQLQueryNewInstance(this.TransactionDB))
            {
                PreparaSQLGet(oSQL);

                return oSQL.Open<DCTableName>();
            }
        }

        public async Task<List<DCTableName>> GetListTableNameAsync()
        {
            using (ISQLQuery oSQL = Contexto.Util.SQLQueryNewInstance(this.TransactionDB))
            {
                PreparaSQLGet(oSQL);

                return await oSQL.OpenAsync<DCTableName>();
            }
        }

        /// <summary>
        /// Uses GetSQLSelectTabelaDCTableName with its default alias, which is the table name
        /// itself, so the qualified columns resolve against FROM DCTABLENAME.
        /// </summary>
        private void PreparaSQLGet(ISQLQuery oSQL)
        {
            oSQL.SQL = "SELECT " + this.GetSQLSelectTabelaDCTableName() + @"
                              FROM DCTABLENAME WHERE ORDEM > 0 
                             AND TABLENAME NOT IN 
                             ('DDL','DCTABLENAME', 'DCDATACHANGEDLOG','DCTABLEFILTERDELETE','DCLOGERRORMOBILE','DCERROSCRIPT') ";
        }

        /// <summary>
        /// Each query sorts its timestamp column in descending order and takes the first row, which
        /// gives that column's maximum over the filtered tables. A column with no non-null value
        /// falls back to the fixed early date in the code.
        /// </summary>
        public DateTime GetTableNameUltimaSync()
        {
            // Created outside a using block, so the finally below disposes it whether the method
            // returns or throws.
            var oSQL = Contexto.Util.SQLQueryNewInstance(this.TransactionDB);
            try
            {
                oSQL.SQL = @"SELECT LASTRECORDTIMESTAMP
                              FROM DCTABLENAME WHERE ORDEM > 0 AND LASTRECORDTIMESTAMP is not null
                              AND TABLENAME NOT IN 
                              ('DDL','DCTABLENAME', 'DCDATACHANGEDLOG','DCTABLEFILTERDELETE','DCLOGERRORMOBILE','DCERROSCRIPT') ORDER BY LASTRECORDTIMESTAMP desc";

                // Null when no row has a timestamp; when a row comes back, .Value is present
                // because the WHERE clause excludes null timestamps.
                var UltimaDataInsert = oSQL.OpenFirstOrDefault<DCTableName>();
                DateTime UltimaDataInsertPegadada;
                if (UltimaDataInsert != null)
                {
                    UltimaDataInsertPegadada = Convert.ToDateTime(UltimaDataInsert.LastRecordTimestamp.Value);
                }
                else
                {
                    UltimaDataInsertPegadada = Convert.ToDateTime("1901-01-01");
                }

                // Reuses the same query object; assigning SQL replaces the previous statement.
                oSQL.SQL = @"SELECT LASTDELETETIMESTAMP
                              FROM DCTABLENAME WHERE ORDEM > 0 AND LASTDELETETIMESTAMP is not null
                             AND TABLENAME NOT IN 
                             ('DDL','DCTABLENAME', 'DCDATACHANGEDLOG','DCTABLEFILTERDELETE','DCLOGERRORMOBILE','DCERROSCRIPT') ORDER BY LASTDELETETIMESTAMP desc ";

                var UltimaDatadeleta = oSQL.OpenFirstOrDefault<DCTableName>();

                DateTime UltimaDatadeletaPegadada;
                if (UltimaDatadeleta != null)
                {
                    UltimaDatadeletaPegadada = Convert.ToDateTime(UltimaDatadeleta.LastDeleteTimestamp.Value);
                }
                else
                {
                    UltimaDatadeletaPegadada = Convert.ToDateTime("1901-01-01");
                }

                // A tie goes to the insert timestamp. If neither query finds a row, both fallbacks
                // are equal and the fallback date is returned.
                if (UltimaDataInsertPegadada >= UltimaDatadeletaPegadada)
                    return UltimaDataInsertPegadada;
                else
                    return UltimaDatadeletaPegadada;
            }
            finally
            {
                if (oSQL != null)
                {
                    oSQL.Dispose();
                    oSQL = null;
                }
            }
        }

        /// <summary>
        /// A null, empty or whitespace alias becomes DCTABLENAME. Example: alias T yields "
        /// T.IDTABLE, T.TABLENAME, T.ORDEM", with line breaks and padding between the columns.
        /// </summary>
        public string GetSQLSelectTabelaDCTableName(string Alias = null)
        {
            if (string.IsNullOrWhiteSpace(Alias))
                Alias = "DCTABLENAME";

            return "  " + Alias + @".IDTABLE,
                        " + Alias + @".TABLENAME,
                        " + Alias + ".ORDEM";
        }

        /// <summary>
        /// Reads every trigger visible through information_schema, with no filter by table or
        /// schema; GetCreateColumn loads this once and checks each table against it in memory.
        /// </summary>
        public List<InformationSchemaTriggers> GetSchemaTriggers()
        {
            using (ISQLQuery oSQL = Contexto.Util.SQLQueryNewInstance(this.TransactionDB))
            {
                oSQL.SQL = @"SELECT 
                               trigger_schema, trigger_name, event_object_table
                               FROM 
                               information_schema.triggers ";

                return oSQL.Open<InformationSchemaTriggers>();
            }
        }

        /// <summary>
        /// Adds one sync column with a NOT NULL default so that existing rows get a value: now()
        /// for the timestamps, 1 for VERSIONSYNC and uuid_generate_v4() for SYNCHRONIZATION_KEY.
        /// Returns "success", or "info|" plus the error message after rolling back.
        /// </summary>
        public string CreateColumn(string _DCTableName, string Column_Created)
        {
            try
            {
                using (ISQLQuery oSQL = Contexto.Util.SQLQueryNewInstance(this.TransactionDB))
                {
                    // A Column_Created that matches none of the four constants appends no
                    // definition, so the statement stops at "ADD column" and ends in the catch
                    // path.
                    String SQL = " ALTER TABLE " + _DCTableName.ToLower() + " ADD column ";
                    if (Column_Created == DCTableNameDAO.Column_Created_at)
                    {
                        SQL += Column_Created.ToLower() + " timestamp NOT NULL DEFAULT now()";

                    }
                    if (Column_Created == DCTableNameDAO.Column_Updated_at)
                    {

                        SQL += Column_Updated_at.ToLower() + " timestamp NOT NULL DEFAULT now()";

                    }
                    if (Column_Created == DCTableNameDAO.Column_VersionSync_at)
                    {

                        SQL += Column_VersionSync_at.ToLower() + "  bigint NOT NULL DEFAULT 1";
                    }
                    if (Column_Created == DCTableNameDAO.Column_Synchronation_key)
                    {
                        SQL += Column_Synchronation_key.ToLower() + " uuid NOT NULL DEFAULT uuid_generate_v4()";
                    }
                    oSQL.SQL = SQL;
                    oSQL.ExecSQL();
                }

                return "success";
            }
            catch (Exception ex)
            {
                // Rolls back the whole TransactionDB given to the constructor, so earlier work in
                // the same transaction is undone as well, not just this ALTER.
                base.TransactionDB.Rollback();
                return "info|" + ex.Message;
            }
        }

        /// <summary>
        /// For each table, each sync column is looked up in information_schema.columns. A missing
        /// column, or any error from the lookup, leads to the column being created. Returns false
        /// when a column or index cannot be created, true otherwise.
        /// </summary>
        public bool GetCreateColumn(List<DCTableName> ListDCTableName)
        {
            Column_sync();

            // The snapshot is taken once before the loop. The lambdas below compare table names
            // with case-sensitive ==, so a TABLENAME whose case differs from event_object_table
            // counts as having no trigger.
            List<InformationSchemaTriggers> ListTriggers = GetSchemaTriggers();

            using (ISQLQuery oSQL = Contexto.Util.SQLQueryNewInstance(this.TransactionDB))
            {
                foreach (DCTableName TableName in ListDCTableName)
                {
                    foreach (String SccRow in unsorted)
                    {
                        try
                        {
                            oSQL.SQL = @"SELECT column_name FROM information_schema.columns
                                                      WHERE table_schema = current_schema() AND table_name = @TABLE_NAME
                                                      AND column_name = @COLUMN_NAME";
                            // Parameters are reassigned on each pass, which overwrites the
                            // previous table and column values on the reused query.
                            oSQL.ParamByName["TABLE_NAME"] = TableName.TableName.ToLower();
                            oSQL.ParamByName["COLUMN_NAME"] = SccRow.ToString().ToLower();
                            // An empty result is turned into an exception so that the catch below
                            // treats a missing column and a failed lookup the same way.
                            if (oSQL.Open<EntidadeGenerica>().Count == 0)
                                throw new InvalidOperationException("Column not found");

                        }
                        catch
                        {

                            // The first failure ends the whole method with false and skips the
                            // remaining columns, tables and triggers; CreateColumn or
                            // GetCreateINDEX has already rolled back by then.
                            if (CreateColumn(TableName.TableName, SccRow.ToString()) != "success")
                                return false;

                            // Indexes are built only right after their column is added: a plain
                            // descending index for UPDATED_AT and a unique one for
                            // SYNCHRONIZATION_KEY.
                            if (SccRow.ToString() == Column_Updated_at)
                            {
                                if (GetCreateINDEX(TableName.TableName, SccRow.ToString(), false) != "success")
                                    return false;
                            }
                            if (SccRow.ToString() == Column_Synchronation_key)
                            {
                                if (GetCreateINDEX(TableName.TableName, SccRow.ToString(), true) != "success")
                                    return false;
                            }

                        }
                    }
                    // Errors from the trigger methods are not caught here, so they propagate to
                    // the caller instead of returning false.
                    if (!(ListTriggers.AsEnumerable().Where(x => x.Event_Object_Table == TableName.TableName && x.Trigger_Name == DCTableNameDAO.Trigger_Update_Start).Any()))
                    {
                        GetCreateTRIGGER_crmsync_update_start(TableName.TableName);
                    }

                    if (!(ListTriggers.AsEnumerable().Where(x => x.Event_Object_Table == TableName.TableName && x.Trigger_Name == DCTableNameDAO.Trigger_Delete_Start).Any()))
                    {
                        GetCreateTRIGGER_crmsync_delete_start(TableName.TableName);
                    }

                    if (!(ListTriggers.AsEnumerable().Where(x => x.Event_Object_Table == TableName.TableName && x.Trigger_Name == DCTableNameDAO.Trigger_Insert_Start).Any()))
                    {
                        GetCreateTRIGGER_crmsync_insert_start(TableName.TableName);
                    }
                }
                return true;
            }
        }

        /// <summary>
        /// The index name is idx_&lt;table&gt;_&lt;column&gt; in lower case; for example, table
        /// Cliente with UPDATED_AT gives idx_cliente_updated_at. IF NOT EXISTS turns a repeat call
        /// into a no-op, and failures roll back and return "info|message" like CreateColumn.
        /// </summary>
        public string GetCreateINDEX(string _DCTableName, string Column_Created, bool _UNIQUE)
        {
            try
            {
                using (ISQLQuery oSQL = Contexto.Util.SQLQueryNewInstance(this.TransactionDB))
                {
                    String SQL = null;
                    if (_UNIQUE)
                    {
                        SQL = " CREATE UNIQUE INDEX IF NOT EXISTS " +
                             "idx_" + _DCTableName.ToLower() + "_" + Column_Created.ToLower() +
                             " ON " + _DCTableName.ToLower() + "(" + Column_Created.ToLower() + ")";
                    }
                    else
                    {
                        SQL = " CREATE INDEX IF NOT EXISTS " +
                              "idx_" + _DCTableName.ToLower() + "_" + Column_Created.ToLower() +
                              " ON " + _DCTableName.ToLower() + "(" + Column_Created.ToLower() + " DESC) ";
                    }
                    oSQL.SQL = SQL;
                    oSQL.ExecSQL();
                }
                return "success";
            }
            catch (Exception ex)
            {
                base.TransactionDB.Rollback();
                return "info|" + ex.Message;
            }
        }

        /// <summary>
        /// Drops any trigger of this name on public.&lt;table&gt; first so that the CREATE cannot
        /// collide with it, then attaches a BEFORE UPDATE row trigger that runs crmsync_update().
        /// </summary>
        public void GetCreateTRIGGER_crmsync_update_start(String _DCTableName)
        {
            using (ISQLQuery oSQL = Contexto.Util.SQLQueryNewInstance(this.TransactionDB))
            {
                String SQL = null;
                SQL = "DROP TRIGGER IF EXISTS crmsync_update_start on public." + _DCTableName.ToLower();
                oSQL.SQL = SQL;
                oSQL.ExecSQL();
                SQL = "CREATE TRIGGER crmsync_update_start BEFORE UPDATE ON " + _DCTableName.ToLower() + " for each ROW " +
                                                                                "EXECUTE PROCEDURE crmsync_update()";
                oSQL.SQL = SQL;
                oSQL.ExecSQL();

            }
        }

        /// <summary>
        /// Same drop-then-create pattern, except that the trigger fires AFTER DELETE and runs
        /// crmsync_delete().
        /// </summary>
        public void GetCreateTRIGGER_crmsync_delete_start(String _DCTableName)
        {
            using (ISQLQuery oSQL = Contexto.Util.SQLQueryNewInstance(this.TransactionDB))
            {
                String SQL = null;
                SQL = "DROP TRIGGER IF EXISTS crmsync_delete_start on public." + _DCTableName.ToLower();
                oSQL.SQL = SQL;
                oSQL.ExecSQL();
                SQL = "CREATE TRIGGER crmsync_delete_start AFTER DELETE ON " + _DCTableName.ToLower() + " for each ROW " +
                                                                                "EXECUTE PROCEDURE crmsync_delete()";
                oSQL.SQL = SQL;
                oSQL.ExecSQL();
            }
        }

        /// <summary>
        /// Same drop-then-create pattern, with a BEFORE INSERT row trigger that runs
        /// crmsync_insert().
        /// </summary>
        public void GetCreateTRIGGER_crmsync_insert_start(String _DCTableName)
        {
            using (ISQLQuery oSQL = Contexto.Util.SQLQueryNewInstance(this.TransactionDB))
            {
                String SQL = null;
                SQL = "DROP TRIGGER IF EXISTS crmsync_insert_start on public." + _DCTableName.ToLower();
                oSQL.SQL = SQL;
                oSQL.ExecSQL();
                SQL = "CREATE TRIGGER crmsync_insert_start BEFORE INSERT ON " + _DCTableName.ToLower() + " for each ROW " +
                                                                                "EXECUTE PROCEDURE crmsync_insert()";
                oSQL.SQL = SQL;
                oSQL.ExecSQL();
            }
        }

        /// <summary>
        /// For each table, checks for any row that has no SYNCHRONIZATION_KEY or has SYNCED = 0. If
        /// one exists, the table gets a controlesincronizacao row through SQLite's INSERT OR
        /// IGNORE, and then local_synced is forced to 0. The UPDATE is needed because INSERT OR
        /// IGNORE leaves an existing row unchanged.
        /// </summary>
        public async Task SetControleSincronizacao()
        {
            List<DCTableName> ListOfTables = await GetListTableNameAsync();

            foreach (DCTableName TableName in ListOfTables)
            {
                // Creates a new query object for each table, so a failure on one table leaves
                // nothing pending for the next.
                using (ISQLQuery oSQL = Contexto.Util.SQLQueryNewInstance(this.TransactionDB))
                {
                    try
                    {
                        oSQL.SQL = "SELECT 1 FROM " + TableName.TableName + " WHERE SYNCHRONIZATION_KEY IS NULL OR SYNCED = 0 LIMIT 1 ";

                        if ((await oSQL.OpenAsync<EntidadeGenerica>(false)).Count != 0)
                        {
                            oSQL.SQL = @"INSERT OR IGNORE INTO controlesincronizacao 
                                                    (table_name, local_timestamp,local_synced) 
                                                    VALUES ('" + TableName.TableName.ToLower() + @"', datetime('now','localtime'),0);";
                            oSQL.ExecSQL();

                            oSQL.SQL = @"UPDATE controlesincronizacao
                                                     SET local_synced = 0
                                                     WHERE table_name = '" + TableName.TableName.ToLower() + @"';";
                            oSQL.ExecSQL();
                        }
                    }
                    catch (Exception)
                    {
                        // Any error on a table is swallowed and the loop moves on, so one failing
                        // table does not stop the others from being marked.
                        continue;
                    }
                }
            }
        }

        public void SetControleSincronizacaoOld()
        {
            List<DCTableName> ListTabelaSinc = GetListTableName();

            using (ISQLQuery oSQL = Contexto.Util.SQLQueryNewInstance(this.TransactionDB))
            {

                foreach (var item in ListTabelaSinc)
                {
                    oSQL.SQL = String.Format("SELECT * FROM pragma_table_info('" + item.TableName.ToLower() + "') where name = 'synchronization_key'");

                    if (oSQL.Open<EntidadeGenerica>().Count != 0)
                    {
                        oSQL.SQL = "SELECT 1 FROM " + item.TableName + " WHERE SYNCHRONIZATION_KEY IS NULL OR SYNCED = 0 LIMIT 1 ";

                        if (oSQL.Open<EntidadeGenerica>().Count != 0)
                        {
                            oSQL.SQL = "UPDATE CONTROLESINCRONIZACAO SET " +
                            " local_synced = 0 WHERE TABLE_NAME = '" + item.TableName.ToLower() + "'";
                            oSQL.ExecSQL();
                        }

                    }
                }
            }

        }
    }
}
