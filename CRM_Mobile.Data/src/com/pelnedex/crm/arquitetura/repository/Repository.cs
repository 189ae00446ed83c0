/*
 * Runs SQL against the app's SQLite database for the data layer. Reads go straight to sqlite-net.
 * Synchronous ones use the connection property and asynchronous ones use
 * MobileConnection.connectionSync, and after reporting a failure they return null. Writes go
 * through DCConnectionSinc, and each write drops cached results tied to its SQL through
 * CacheRepository. Transactions are shared: BeginTransaction joins an open one, Commit first saves
 * pending sync logs, and the multi-row Delete overloads wrap their deletes so that any failure
 * rolls them all back. Dispose only clears DCConnectionSinc's shared parameter fields, and Insert
 * and Execute call it once their statement has run.
 */
using com.pelnedex.crm.arquitetura.cm.geral;
using com.pelnedex.crm.arquitetura.repository.configuracao;
using com.pelnedex.crm.arquitetura.repository.cache;
using CRM_Mobile.Domain;
using System;
using System.Collections.Generic;
using System.Linq;
using System.Text;
using System.Threading.Tasks;
using SQLite;

namespace com.pelnedex.crm.arquitetura.repository
{
    public partial class Repository : IDisposable
    {
        /// <summary>
        /// Shared singleton, which Commit reads the sync version setting from.
        /// </summary>
        private static ConfiguracaoRepository configuracaoDAO = ConfiguracaoRepository.Instance;

        /// <summary>
        /// Paired by position with SEM_ACENTOS. Both hold 46 characters, and the character at index
        /// i here is replaced by the one at index i there, e.g. 'ã' (index 10) by 'a' and 'Ç'
        /// (index 44) by 'C'.
        /// </summary>
        private const string COM_ACENTOS = "ÄÅÁÂÀÃäáâàãÉÊËÈéêëèÍÎÏÌíîïìÖÓÔÒÕöóôòõÜÚÛüúûùÇç";
        private const string SEM_ACENTOS = "AAAAAAaaaaaEEEEeeeeIIIIiiiiOOOOOoooooUUUuuuuCc";

        /// <summary>
        /// Synchronous reads, ExecuteScalar and the transaction methods use this connection, while
        /// the async methods use MobileConnection.connectionSync instead.
        /// </summary>
        public SQLiteConnectionWithLock connection
        {
            get
            {
                return MobileConnection.connection;
            }
        }

        /// <summary>
        /// A call made while a transaction is open joins it rather than starting another, so an
        /// inner caller's Commit or Rollback ends the outer caller's work too.
        /// </summary>
        public void BeginTransaction()
        {
            if (!connection.IsInTransaction)
            {
                connection.BeginTransaction();
            }
        }

        public void Commit(Boolean geraLog = true)
        {
            // Pending sync log entries are saved before committing, but only when the
            // VERSAO_SINCRONIZADOR setting is "1". A missing setting or value counts as "1". This
            // step runs even when no transaction is open.
            if (DCConnectionSinc.vQueryLogs.Count > 0)
            {
                string versao = configuracaoDAO.GetConfiguracao(DCConfiguracao.VERSAO_SINCRONIZADOR)?.valor ?? "1";
                if (versao == "1")
                {
                    DCConnectionSinc.saveLog(geraLog);
                }
            }

            if (connection.IsInTransaction)
            {
                // The commit runs under the connection's lock, as the rollback below does, so no
                // other statement on the connection interleaves with it.
                using (connection.Lock())
                {
                    connection.Commit();
                }
            }
        }

        /// <summary>
        /// Does not close the connection. It only resets the shared statics hParams and hpType,
        /// which Insert and Execute clear after their statement.
        /// </summary>
        public void Dispose()
        {
            DCConnectionSinc.hParams = null;
            DCConnectionSinc.hpType = null;
        }

        public void Rollback()
        {
            if (connection.IsInTransaction)
            {
                using (connection.Lock())
                {
                    connection.Rollback();
                }
            }
        }

        /// <summary>
        /// A List&lt;object&gt; is spread into one value per placeholder, any other non-null value
        /// binds as the single parameter, and null binds none. The order clause is appended after a
        /// space, e.g. "SELECT * FROM X" with "ORDER BY NOME" becomes "SELECT * FROM X ORDER BY
        /// NOME".
        /// </summary>
        public List<T> Select<T>(string sql, object value = null, string order = "") where T : new()
        {
            object[] arrValue = new object[] { };
            if (value != null)
            {
                if (value is List<object>)
                {
                    arrValue = ((List<object>)value).ToArray();
                }
                else {
                    arrValue = new object[] { value };
                }
            }

            var sqlOrd = sql;

            if (!string.IsNullOrEmpty(order))
            {
                sqlOrd += " " + order;
            }

            // The order is already in sqlOrd, so the array overload gets its empty default order
            // and appends nothing more.
            return Select<T>(sqlOrd, arrValue);
        }

        /// <summary>
        /// Several values given one by one bind to the placeholders in the same order.
        /// </summary>
        public List<T> Select<T>(string sql, object valor1, object valor2, params object[] valores) where T : new()
        {
            return Select<T>(sql, new object[] { valor1, valor2 }.Concat(valores).ToArray(), "");
        }

        public Task<List<T>> SelectAsync<T>(string sql, object valor1, object valor2, params object[] valores) where T : new()
        {
            return SelectAsync<T>(sql, new object[] { valor1, valor2 }.Concat(valores).ToArray(), "");
        }

        /// <summary>
        /// Values bind in the order given, and geraLog is passed as true.
        /// </summary>
        public Int32 Execute(String sql, Object valor1, Object valor2, params Object[] valores)
        {
            return Execute(sql, new object[] { valor1, valor2 }.Concat(valores).ToArray(), true);
        }

        /// <summary>
        /// On any failure the error is reported with the SQL and values, and null is returned
        /// rather than an empty list, so callers must check for null.
        /// </summary>
        public List<T> Select<T>(string sql, object[] values, string order = "") where T : new()
        {
            try
            {
                var sqlOrd = sql;

                if (!string.IsNullOrEmpty(order))
                {
                    sqlOrd += " " + order;
                }

                values = values ?? new object[] { };
                return this.connection.Query<T>(sqlOrd, values);
            }
            catch (Exception ex)
            {

                DCUtils.EnviaInsights(ex, "Durante o método Select<T>", sql, values);
                return null;

            }
        }

        /// <summary>
        /// Unlike the synchronous Select, a List&lt;object&gt; value is not spread here; it binds
        /// as one value.
        /// </summary>
        public async Task<List<T>> SelectAsync<T>(string sql, object value = null, string order = "") where T : new()
        {
            var arrValue = new object[] { };
            if (value != null)
            {
                arrValue = new object[] { value };
            }

            var sqlOrd = sql;

            if (!string.IsNullOrEmpty(order))
            {
                sqlOrd += " " + order;
            }

            return await SelectAsync<T>(sqlOrd, arrValue);
        }

        /// <summary>
        /// The order is appended to the query itself. As in the synchronous version, failures are
        /// reported and return null.
        /// </summary>
        public async Task<List<T>> SelectAsync<T>(string query, object[] parameters, string order = "") where T : new()
        {
            try
            {
                if (!string.IsNullOrEmpty(order))
                {
                    query += " " + order;
                }

                parameters = parameters ?? new object[] { };
                return await MobileConnection.connectionSync.QueryAsync<T>(query, parameters);
            }
            catch (Exception ex)
            {

                DCUtils.EnviaInsights(ex, "Durante o método SelectSync<T>", query, parameters);
                return null;

            }
        }

        /// <summary>
        /// Creates the index on the given columns of the table unless it exists. The index is named
        /// IDX_table_name, or IDX_table_columns when no name is given. An index is only a speed-up:
        /// a failure is reported and the query that asked for it runs without it.
        /// </summary>
        public async Task CreateTableIndexIfNotExistsAsync(string tabela, string nomeIndice, string colunas)
        {
            // For example, table "pedido" and columns "idcliente, data" with no name give
            // IDX_PEDIDO_IDCLIENTE_DATA, and with the name "cli" the index is IDX_PEDIDO_CLI. The
            // column list itself goes into the SQL as given.
            string nome = "IDX_" + tabela.ToUpper() + "_" + (string.IsNullOrWhiteSpace(nomeIndice)
                ? string.Join("_", colunas.Split(',').Select(c => c.Trim().ToUpper()))
                : nomeIndice.ToUpper());
            string sql = "CREATE INDEX IF NOT EXISTS " + nome + " ON " + tabela + " (" + colunas + ")";
            try
            {
                await MobileConnection.connectionSync.ExecuteAsync(sql);
            }
            catch (Exception ex)
            {
                DCUtils.EnviaInsights(ex, "CreateTableIndexIfNotExistsAsync", sql);
            }
        }

        /// <summary>
        /// Even a null value becomes a one-element array, so the array overload sees a length of 1,
        /// leaves accents in the SQL and binds that value. A bare ExecuteScalar&lt;T&gt;(sql) call
        /// takes this path.
        /// </summary>
        public T ExecuteScalar<T>(string sql, object value = null, string order = "") where T : new()
        {
            return ExecuteScalar<T>(sql, new object[] { value }, order);
        }

        public T ExecuteScalar<T>(string sql, object[] values, string order = "") where T : new()
        {
            // Accents are stripped only when the SQL has no bound values. In that case any
            // literals are part of the text. For example, WHERE NOME = 'São' becomes WHERE NOME =
            // 'Sao'. Bound values are never altered. A null array (a bare null argument binds
            // here) counts as no values, as in ExecuteScalarAsync.
            if (values == null || values.Length == 0)
            {
                sql = RemoveAcentos(sql);
            }
            // The order is appended after a space even when it is empty, which only adds a
            // trailing space.
            return this.connection.ExecuteScalar<T>(sql + " " + order, values ?? new object[] { });
        }

        public Task<T> ExecuteScalarAsync<T>(string sql, object value, string order = "") where T : new()
        {
            // The single value is wrapped, as in the synchronous ExecuteScalar.
            return ExecuteScalarAsync<T>(sql, new object[] { value }, order);
        }

        /// <summary>
        /// A call with only the SQL binds here with values null, so accents are stripped, unlike
        /// the bare synchronous call.
        /// </summary>
        public async Task<T> ExecuteScalarAsync<T>(string sql, object[] values = null, string order = "") where T : new()
        {
            if (values == null || values.Length == 0)
            {
                sql = RemoveAcentos(sql);
            }
            return await MobileConnection.connectionSync.ExecuteScalarAsync<T>(sql + " " + order, values ?? new object[] { });
        }

        /// <summary>
        /// Makes one Replace pass over the whole text for each of the 46 characters in COM_ACENTOS.
        /// Quoted literals, identifiers and keywords are changed alike.
        /// </summary>
        private string RemoveAcentos(string texto)
        {
            for (int i = 0; i < COM_ACENTOS.Length; i++)
            {
                char c = COM_ACENTOS[i];
                texto = texto.Replace(c, SEM_ACENTOS[COM_ACENTOS.IndexOf(c)]);
            }
            return texto;
        }

        /// <summary>
        /// verificarDadosPreenchidos rejects a value left empty before anything runs;
        /// checarResultadoAfetado fails when no row was inserted; inforUltimaAlteracao sets the
        /// saved-record flag as Execute does; useTransaction rolls the insert back on failure
        /// instead of committing it; isProcessoSincronizadorApp puts the row in the sync log.
        /// </summary>
        public int Insert(string sql, object[] values, Boolean geraLog = true, Boolean comitar = true, bool inforUltimaAlteracao = false, bool checarResultadoAfetado = false, bool verificarDadosPreenchidos = false, bool useTransaction = false, bool isProcessoSincronizadorApp = false)
        {
            // This check runs before the try, so its exception is neither reported nor followed by
            // Dispose. A null value fails, and so does any value whose ToString is empty.
            if (verificarDadosPreenchidos && values.Any(v => v == null || v.ToString().Equals(string.Empty)))
                throw new Exception("Erro durante a inserção. Dados não preenchidos.");
            // An insert made by the sync process is always logged, whatever geraLog was.
            geraLog |= isProcessoSincronizadorApp;
            try
            {
                if (useTransaction)
                    this.BeginTransaction();
                // As in ExecuteScalar, accents are stripped only when nothing is bound, so inline
                // literals lose their accents while bound values keep theirs.
                if (values.Length == 0)
                {
                    sql = RemoveAcentos(sql);
                }
                DCConnectionSinc cnn = DCConnectionSinc.GetConnectionSinc();
                cnn.CreateCommand(sql, values);

                CacheRepository cacheRepository = new CacheRepository();
                // Cached results tied to this SQL are dropped before the insert runs, whereas
                // Execute drops them after its statement.
                cacheRepository.RemoveCacheBySQL(sql);

                // The last argument is false whenever useTransaction is set, which leaves the
                // commit to the Commit call below. It is also false when comitar is false.
                int result = cnn.ExecuteNonQuery(geraLog, false, comitar && !useTransaction);
                // These throws are inside the try, so they also go through the catch: any
                // transaction is rolled back and the error is reported before it is rethrown.
                if (checarResultadoAfetado && result == 0)
                    throw new Exception("Erro durante a inserção. Nenhum registro afetado.");
                if (inforUltimaAlteracao && result > 0)
                    DCStatics.salvouRegistro = true;
                if (useTransaction)
                    this.Commit(geraLog);
                return result;
            }
            catch (Exception ex)
            {
                // The rollback comes before the message is examined, so it happens for every kind
                // of failure.
                if (useTransaction)
                    this.Rollback();
                // SQLite error text is mapped to typed exceptions so that callers can react to a
                // missing column or table or to a now() default, e.g. "table X has no column named
                // Y" becomes DCCampoNaoEncontrado. These three cases are rethrown without being
                // reported.
                if (ex.Message.Contains("has no column") || ex.Message.Contains("no such column")) {
                    throw new DCCampoNaoEncontrado(ex);
                }
                else if (ex.Message.Contains("no such table"))
                { 
                    throw new DCTabelaNaoEncontrada(ex);
                }
                else if ("unknown function: now()".Equals(ex.Message))
                {
                    throw new SQLiteDateTimeDefaultNowException(ex, sql, values);
                }
                else
                {
                    DCUtils.EnviaInsights(ex, "ERRO EM: Insert(string sql, object[] values, bool geraLog = true)", sql, values);
                    throw ex;
                }
            }
            finally
            {
                // Runs on success and on every throw inside the try, clearing the shared parameter
                // statics.
                this.Dispose();
            }
        }

        protected bool Insert(String table, Array fields, Object[] values, bool geraLog = true)
        {
            // For table "cliente" the key column is IDCLIENTE, and a field matching it in any case
            // with the value "0" stops the insert. Only the first matching field is checked, and a
            // field list without the key skips the check. This throw is outside the try, so it is
            // neither reported nor followed by Dispose.
            String PKName = ("ID" + table).ToUpper();

            for (int i = 0; i < fields.Length; i++)
            {
                if (PKName.Equals(fields.GetValue(i).ToString().ToUpper()))
                {
                    if (values.GetValue(i).ToString().Equals("0"))
                        throw new Exception("Erro durante a inserção. Chave Primária inválida.");
                    else
                        break;
                }
            }

            // Declared outside the try so the catch can report it. It stays null if the failure
            // comes before the query is built.
            String sql = null;

            try
            {
                DCConnectionSinc cnn = DCConnectionSinc.GetConnectionSinc();
                sql = this.GetQueryInsert(table, fields);

                cnn.CreateCommand(sql, values);
                cnn.CommandText = sql;

                CacheRepository cacheRepository = new CacheRepository();
                cacheRepository.RemoveCacheBySQL(sql);

                // True only when exactly one row was inserted, and the last argument is always
                // true here.
                return cnn.ExecuteNonQuery(geraLog, false, true) == 1;
            }
            catch (Exception ex)
            {
                // Same message mapping as the other Insert, without the now() case.
                if (ex.Message.Contains("has no column") || ex.Message.Contains("no such column"))
                {
                    throw new DCCampoNaoEncontrado(ex);
                }
                else if (ex.Message.Contains("no such table"))
                {
                    throw new DCTabelaNaoEncontrada(ex);
                }
                else
                {
                    DCUtils.EnviaInsights(ex, "ERRO EM: Insert(string table, Array fields, object[] values, bool geraLog = true)", sql, values);
                    throw ex;
                }
            }
            finally
            {
                this.Dispose();
            }
        }

        /// <summary>
        /// Row shape for the id lookups in Delete and Update. Their queries alias the key column as
        /// id so that it maps to this property.
        /// </summary>
        public class ObjectSelect
        {
            public long id { get; set; }
        }

        /// <summary>
        /// Tabela may list several tables separated by '|'. Each is handled by a recursive call,
        /// and the first failure stops the rest with false. For a single table, rows whose
        /// ChaveEstrangeira column equals IDChaveEstrangeira are found and deleted one by one
        /// through their own key. No transaction is opened here, so deletions made before a failure
        /// remain unless the caller rolls back.
        /// </summary>
        public bool RemoverFilhos(string Tabela, string ChaveEstrangeira, long IDChaveEstrangeira)
        {
            string[] arrTabela = Tabela.Split('|');

            if (arrTabela.Length > 1)
            {
                foreach (var tab in arrTabela)
                {
                    if (RemoverFilhos(tab, ChaveEstrangeira, IDChaveEstrangeira) == false)
                    {
                        return false;
                    }
                }
                return true;
            }
            else
            {

                var field = "ID" + Tabela;
                // This table's key column does not follow the ID-plus-table pattern, so it is
                // named here.
                if (Tabela == "OPORTUNIDADE_MAQUINA")
                    field = "IDOPORTUNIDADEMAQUINA";


                // The id is written into the SQL text rather than bound. For example, "CONTATO",
                // "IDCLIENTE" and 5 give SELECT IDCONTATO AS ID FROM CONTATO WHERE IDCLIENTE = 5.
                var registros = this.Select<ItemSeletor>(
                    string.Format(@"SELECT {0} AS ID 
                                                              FROM {1} 
                                                             WHERE {2} = {3}", field, Tabela, ChaveEstrangeira, IDChaveEstrangeira));

                //Foreach Registros da tabela selecionada
                foreach (var registro in registros)
                {
                    //Execute de deleção dos registros
                    int result = this.Execute("DELETE FROM " + Tabela + " WHERE " + field + " = ?", registro.Id);
                    // Each delete must remove exactly one row; otherwise false is returned at
                    // once.
                    if (result != 1)
                    {
                        return false;
                    }
                }

                return true;
            }

        }

        /// <summary>
        /// Returns the number of rows deleted by key, and a delete made by the sync process is
        /// always logged.
        /// </summary>
        public int Delete(String table, long id, bool geraLog = true, bool isProcessoSincronizadorApp = false)
        {
            return this.Execute(GetQueryDelete(table), id, geraLog || isProcessoSincronizadorApp);
        }

        /// <summary>
        /// Deletes every row of table whose field equals valor, or whose field is NULL when valor
        /// is null. All the deletes run in one transaction, which is joined if one is already open.
        /// Returns false after a rollback when any delete fails.
        /// </summary>
        protected bool Delete(String table, String field, String valor, bool geraLog = true)
        {
            this.BeginTransaction();

            try
            {
                // When field is the table's own key, e.g. "idcliente" for table "cliente", the row
                // is deleted directly, and true means that exactly one row was removed.
                if (("id" + table).ToUpper().Equals(field.ToUpper()))
                {
                    return this.Execute(this.GetQueryDelete(table), valor, geraLog) == 1;
                }

                // The key is cast to NUMERIC(18) so that it reads as a whole number into
                // ObjectSelect.id. With valor null no value is bound, which matches the IS NULL
                // form.
                String query = "SELECT CAST(ID" + (table.ToUpper()) + " AS NUMERIC(18)) AS id FROM " + (table.ToUpper()) + " WHERE " + field + " IS NULL";
                if (valor != null)
                {
                    query = "SELECT CAST(ID" + (table.ToUpper()) + " AS NUMERIC(18)) AS id FROM " + (table.ToUpper()) + " WHERE " + field + " = ?";
                }
                var ids = this.Select<ObjectSelect>(query, valor);

                foreach (ObjectSelect obj in ids)
                {
                    // A delete that does not remove exactly one row throws so that the catch rolls
                    // every delete back. A null result from Select, meaning the query failed, also
                    // throws in the loop and ends the same way.
                    if (this.Execute(this.GetQueryDelete(table), obj.id, geraLog) != 1)
                    {
                        throw new Exception();
                    }
                }

                this.Commit();

                return true;
            }
            catch (Exception)
            {
                this.Rollback();
                return false;
            }
        }

        /// <summary>
        /// Same as the string overload, but it matches a numeric value, has no IS NULL case and
        /// also reports failures.
        /// </summary>
        protected bool Delete(String table, String field, long id, bool geraLog = true, bool isProcessoSincronizadorApp = false)
        {
            geraLog |= isProcessoSincronizadorApp;
            this.BeginTransaction();

            try
            {
                if (("id" + table).ToUpper().Equals(field.ToUpper()))
                {
                    return this.Execute(this.GetQueryDelete(table), id, geraLog) == 1;
                }

                String query = "SELECT CAST(ID" + (table.ToUpper()) + " AS NUMERIC(18)) AS id FROM " + (table.ToUpper()) + " WHERE " + field + " = ?";
                var ids = this.Select<ObjectSelect>(query, id);

                foreach (ObjectSelect obj in ids)
                {
                    if (this.Execute(this.GetQueryDelete(table), obj.id, geraLog) != 1)
                    {
                        throw new Exception();
                    }
                }

                this.Commit();

                return true;
            }
            catch (Exception ex)
            {
                this.Rollback();
                DCUtils.EnviaInsights(ex, "Delete(string table, string field, long id)", null, null);
                return false;
            }
        }

        /// <summary>
        /// Deletes the rows matching both field = id and field2 = id2 in one transaction. There is
        /// no direct key shortcut, and each delete passes geraLog as true.
        /// </summary>
        protected bool Delete(String table, String field, String field2, long id, long id2)
        {
            this.BeginTransaction();

            try
            {

                String query = @"SELECT CAST(ID" + (table.ToUpper()) + @" AS NUMERIC(18)) AS id 
                                                                    FROM " + (table.ToUpper()) + @" 
                                                                   WHERE " + field + @" = ? 
                                                                     AND " + field2 + @" = ?";
                // The array binds id to the first placeholder and id2 to the second.
                var ids = this.Select<ObjectSelect>(query, new object[] { id, id2 });

                foreach (ObjectSelect obj in ids)
                {
                    if (this.Execute(this.GetQueryDelete(table), obj.id) != 1)
                    {
                        throw new Exception();
                    }
                }

                this.Commit();

                return true;
            }
            catch (Exception ex)
            {
                this.Rollback();
                DCUtils.EnviaInsights(ex, "Delete(string table, string field, string field2, long id, long id2)", null, null);
                return false;
            }
        }

        /// <summary>
        /// Sets field to newValue, which may be null, on every row whose field equals id, updating
        /// one row at a time by its key. For example, "PEDIDO", "IDCLIENTE", 7 and null clear
        /// IDCLIENTE on every PEDIDO row with IDCLIENTE 7. There is no transaction, so it returns
        /// false at the first update that does not touch exactly one row and keeps the earlier
        /// updates.
        /// </summary>
        protected bool Update(String table, String field, long id, decimal? newValue)
        {
            try
            {

                String query = @"SELECT ID" + (table.ToUpper()) + @" AS id 
                                                                    FROM " + (table.ToUpper()) + @" 
                                                                   WHERE " + field + @" = ?";
                var ids = this.Select<ObjectSelect>(query, id);

                foreach (ObjectSelect obj in ids)
                {
                    if (this.Execute("UPDATE " + (table) + " SET " + (field) + " = ? WHERE ID" + (table) + " = ?", new Object[] { newValue, obj.id }) != 1)
                    {
                        return false;
                    }
                }

                return true;
            }
            catch (Exception ex)
            {
                DCUtils.EnviaInsights(ex, "Update(string table, string field, long id, decimal? newValue)", null, null);
                return false;
            }
        }

        /// <summary>
        /// Builds an UPDATE with one placeholder per field and the key last. For example, table
        /// "CLIENTE" with fields NOME and CIDADE gives UPDATE CLIENTE SET NOME = ?,CIDADE = ? WHERE
        /// IDCLIENTE = ?, so values must be bound in that order. pk defaults to ID plus the table
        /// name.
        /// </summary>
        private String GetQueryUpdate(String table, Array fields, String pk = null)
        {
            if (fields == null || fields.Length == 0)
                throw new Exception("Erro na montagem da consulta.");


            StringBuilder s = new StringBuilder();
            s.AppendFormat("UPDATE {0} SET ", table);

            for (int i = 0; i < (fields.Length - 1); i++)
            {
                s.AppendFormat("{0} = ?,", fields.GetValue(i));
            }

            s.AppendFormat("{0} = ?", fields.GetValue(fields.Length - 1));

            if (string.IsNullOrEmpty(pk))
            {
                pk = "ID" + table;
            }
            s.AppendFormat(" WHERE {0} = ?", pk.ToUpper());

            return s.ToString();
        }

        /// <summary>
        /// For "cliente" this gives DELETE FROM CLIENTE WHERE IDCLIENTE = ?.
        /// </summary>
        private String GetQueryDelete(string table)
        {
            return "DELETE FROM " + table.ToUpper() + " WHERE ID" + table.ToUpper() + " = ?";
        }

        /// <summary>
        /// Only an exact List&lt;Object&gt; is spread into separate values; any other value binds
        /// as a single parameter.
        /// </summary>
        public Int32 Execute(String sql, Object value, bool geraLog = true)
        {
            Object[] arrValue;
            if (value.GetType() == typeof(List<Object>))
            {
                arrValue = ((List<Object>)value).ToArray();
            }
            else
            {
                arrValue = new object[] { value };
            }
            return this.Execute(sql, arrValue, geraLog);
        }

        /// <summary>
        /// Runs any write through DCConnectionSinc. The last argument is always true here, the same
        /// value Insert passes when comitar is set and no transaction is used. Accents are not
        /// stripped here. The cache entries for the SQL are dropped and the shared statics cleared
        /// only after the statement has run without throwing.
        /// </summary>
        public Int32 Execute(String sql, Object[] values = null, bool geraLog = true, bool inforUltimaAlteracao = true)
        {
            values = values ?? new object[] { };
            DCConnectionSinc cnn = DCConnectionSinc.GetConnectionSinc();
            cnn.CreateCommand(sql, values);
            cnn.CommandText = sql;

            int result = cnn.ExecuteNonQuery(geraLog, false, true);

            if (result > 0 && inforUltimaAlteracao)
            {
                // The global flag is set only when at least one row was affected (and the caller
                // did not ask to leave it). A statement that affects no rows leaves it as it was.
                DCStatics.salvouRegistro = true;
            }

            CacheRepository cacheRepository = new CacheRepository();
            cacheRepository.RemoveCacheBySQL(sql);

            this.Dispose();

            return result;
        }

        /// <summary>
        /// For table T and fields A, B and C this gives INSERT INTO T (A,B,C) VALUES (?, ?,  ?).
        /// There is one placeholder per field in field order, so values must follow the same order.
        /// </summary>
        private String GetQueryInsert(String table, Array fields)
        {
            if (fields == null || fields.Length == 0)
                throw new Exception("Erro na montagem da consulta.");

            StringBuilder s = new StringBuilder();

            s.AppendFormat("INSERT INTO {0} (", table);

            for (int i = 0; i < (fields.Length - 1); i++)
            {
                s.AppendFormat("{0},", fields.GetValue(i));
            }

            s.AppendFormat("{0}) VALUES (", fields.GetValue(fields.Length - 1));

            for (int i = 0; i < (fields.Length - 1); i++)
            {
                s.Append("?, ");
            }

            s.Append(" ?)");

            return s.ToString();
        }
        #region "Datahora Última Atualização Principal Tabela"

        /// <summary>
        /// Sets the parent table's DATAULTIMAATUALIZACAO to the date part of
        /// Contexto.Instance.DataHoraAtual, finding the parent row through the child's foreign key.
        /// For example, "PEDIDO", "ITEMPEDIDO" and 12 read SELECT IDPEDIDO FROM ITEMPEDIDO WHERE
        /// IDITEMPEDIDO = 12 LIMIT 1 and then update that PEDIDO row.
        /// </summary>
        public void UpdateDataHoraUltimaAtualizacao(string tabelaPrincipal, string tabelaFilha, long idRegistroTabelaFilha)
        {
            string sqlGetIdRegistroTabelaPrincipal = string.Format("SELECT ID{0} FROM {1} WHERE ID{2} = {3} LIMIT 1", tabelaPrincipal, tabelaFilha, tabelaFilha, idRegistroTabelaFilha);

            // This bare call goes through the single-value ExecuteScalar, so the SQL keeps its
            // accents.
            long idRegistroTabelaPrincipal = ExecuteScalar<long>(sqlGetIdRegistroTabelaPrincipal);

            string sqlUpdateDataHoraUltimaAtualizacao = "UPDATE " + tabelaPrincipal + " SET " + "DATAULTIMAATUALIZACAO" + " = ? WHERE " + "ID" + tabelaPrincipal + " = ?";

            // Goes through Execute, so the statement is passed with geraLog true, and
            // salvouRegistro is set when the parent row is updated.
            Execute(sqlUpdateDataHoraUltimaAtualizacao, new object[] { CRM_Mobile.Domain.Contexto.Instance.DataHoraAtual.Date, idRegistroTabelaPrincipal });
        }
        #endregion
    }
}
