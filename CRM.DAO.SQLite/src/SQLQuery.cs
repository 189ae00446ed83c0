/*
 * Runs SQL against SQLite through named parameters held in ParamByName and keeps the rows of the
 * last query in IListDadosConsulta. ExecSQL binds names directly on a command and wraps the call
 * in its own transaction unless TransactionDB already has one open. The Open methods rewrite SQL
 * into positional "?" markers with a matching value list, which also serves as the cache key, then
 * read through the transaction's connection, a factory connection or a scalar read for primitive
 * and enum types. Array values are expanded into numbered placeholders for IN lists. Several steps
 * rewrite the SQL property in place, so it must be set again before each new query.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using System.ComponentModel.DataAnnotations.Schema;
using System.Linq;
using System.Reflection;
using System.Text.RegularExpressions;
using System.Threading;
using System.Threading.Tasks;
using CRM.DAO.contexto;
using CRM.DAO.dao;
using CRM.DAO.interfaces;
using CRM.DAO.log;
using CRM.DAO.utils;
using CRM.Entidades;
using SQLite;

namespace CRM.DAO.SQLite
{
    public class SQLQuery : ISQLQuery, IDisposable
    {
        public IList IListDadosConsulta { get; set; }
        public Dictionary<string, object> FieldByName { get; set; }
        public Dictionary<string, object> ParamByName { get; set; }
        public string SQL { get; set; }
        /// <summary>
        /// When true, the constructor keeps it, but no method shown here reads it.
        /// </summary>
        private bool UsarTransacaoEmQueries = false;
        private bool Localizado { get; set; }
        private int RecordIndex { get; set; }
        private SQLiteCommand CommandSmart { get; set; }
        private bool GravarLog { get; set; }
        /// <summary>
        /// Supplies the connection and the transaction state that ExecSQL, OpenSmart and
        /// ReadeQueryAsync test before choosing a connection.
        /// </summary>
        private TransactionDB TransactionDB { get; set; }
        /// <summary>
        /// ParamByName uses the default case-sensitive comparer, while FieldByName ignores case.
        /// </summary>
        public SQLQuery(ITransactionDB TransactionDB = null, bool GravarLog = true, bool UsarTransacaoEmQueries = false)
        {
            this.RecordIndex = -1;
            this.GravarLog = GravarLog;
            if (this.ParamByName == null)
            {
                this.ParamByName = new Dictionary<string, object>();
            }
            this.ParamByName.Clear();
            if (this.FieldByName == null)
            {
                this.FieldByName = new Dictionary<string, object>(StringComparer.InvariantCultureIgnoreCase);
            }
            this.FieldByName.Clear();
            // An ITransactionDB that is not a TransactionDB is replaced by a new TransactionDB
            // rather than used.
            this.TransactionDB = TransactionDB as TransactionDB ?? new TransactionDB();
            this.UsarTransacaoEmQueries = UsarTransacaoEmQueries;
        }
        /// <summary>
        /// Resets the query state so the instance can be reused, and turns logging back on;
        /// TransactionDB is kept.
        /// </summary>
        public void ClearAll()
        {
            this.SQL = null;
            this.GravarLog = true;
            if (this.ParamByName != null)
            {
                this.ParamByName.Clear();
            }
            if (this.FieldByName != null)
            {
                this.FieldByName.Clear();
            }
            this.IListDadosConsulta = null;
        }
        /// <summary>
        /// Leaves SQL as it is, including any IN expansion or "?" markers already written into it.
        /// </summary>
        public void ClearParameters()
        {
            this.ParamByName.Clear();
        }
        /// <summary>
        /// Builds a readable copy of the statement with the parameter values written in place of
        /// their names; SQL itself is not changed.
        /// </summary>
        public override string ToString()
        {
            if (ParamByName == null || ParamByName.Count == 0)
                return SQL;

            var result = SQL;
            // Longest names are replaced first, so with keys "id" and "idCliente" the text
            // "@idCliente" is replaced whole and not broken up by "@id".
            foreach (var pb in ParamByName.OrderByDescending(pb => pb.Key.Length))
            {
                var paramName = "@" + pb.Key;
                var paramValue = "NULL";
                if (pb.Value != null)
                {
                    // Dates are quoted, null becomes NULL, and any other value, strings included,
                    // is inserted through its own ToString without quotes.
                    if (pb.Value is DateTime)
                    {
                        paramValue = "'" + ((DateTime)pb.Value).ToString() + "'";
                    }
                    else
                    {
                        paramValue = pb.Value.ToString();
                    }
                }
                result = result.Replace(paramName, paramValue);
            }
            return result;
        }
        /// <summary>
        /// Only these exact array types count as IN lists; a List&lt;int&gt; or a byte[] is bound
        /// as one single value.
        /// </summary>
        private bool IsParametroIn(object Value)
        {
            return Value != null && (Value.GetType() == typeof(int[])
               || Value.GetType() == typeof(long[])
               || Value.GetType() == typeof(string[])
               || Value.GetType() == typeof(double[])
               || Value.GetType() == typeof(float[])
               || Value.GetType() == typeof(char[])
               || Value.GetType() == typeof(object[])
               || Value.GetType() == typeof(decimal[])
               );
        }
        /// <summary>
        /// Boxes each element into an object[] so every array type can be handled the same way;
        /// callers check IsParametroIn first because an unlisted type has no entry in the lookup.
        /// </summary>
        private object[] ConverteParametrosIN(object o)
        {
            Dictionary<Type, Delegate> tiposConversorIN =
            new Dictionary<Type, Delegate>()
            {
            { typeof(int[]),new Func<object, object[]>((obj)=> ((int[])obj).Select(s => (object)s).ToArray()) },
            { typeof(long[]),new Func<object, object[]>((obj)=> (obj as long[]).Select(s => (object)s).ToArray()) },
            { typeof(string[]),new Func<object, object[]>((obj)=> (object[])obj) },
            { typeof(double[]),new Func<object, object[]>((obj)=> (obj as double[]).Select(s => (object)s).ToArray()) },
            { typeof(float[]),new Func<object, object[]>((obj)=> (obj as float[]).Select(s => (object)s).ToArray()) },
            { typeof(char[]),new Func<object, object[]>((obj)=> (obj as char[]).Select(s => (object)s).ToArray()) },
            { typeof(object[]),new Func<object, object[]>((obj)=> (obj as object[]) )},
            { typeof(decimal[]),new Func<object, object[]>((obj)=>(obj as decimal[]).Select(s => (object)s).ToArray()) },


            };
            // A string[] or object[] is cast as it is (array covariance); other arrays are copied
            // element by element into new boxed arrays.
            return (object[])tiposConversorIN[o.GetType()].DynamicInvoke(o);
        }

        /// <summary>
        /// Binds ParamByName onto CommandSmart by name for ExecSQL, expanding array values in both
        /// the bindings and the command text.
        /// </summary>
        private void AtualizaParametrosSmart()
        {
            foreach (var param in ParamByName)
            {
                if (IsParametroIn(param.Value))
                {
                    var ListParam = ConverteParametrosIN(param.Value);
                    // Key "ids" with {4, 7} gives "@ids0" and "@ids1", so "IN (@ids)" becomes "IN
                    // (@ids0,@ids1)".
                    var parametros = ListParam.Select((s, i) => string.Format("@{0}{1}", param.Key, i)).ToArray();
                    var strParams = string.Join(",", parametros);

                    for (int i = 0; i < parametros.Length; i++)
                    {
                        // Null elements are bound as DBNull, and string elements have the runs of
                        // characters outside the pattern's class removed before binding.
                        var vr = ListParam[i] != null ? (ListParam[i] is string ? Regex.Replace(ListParam[i].ToString(), @"[^\x20-\xff-\x09-\x0a]+", "") : ListParam[i]
                            ) : DBNull.Value;
                        CommandSmart.Bind(parametros[i], vr);
                    }
                    // SQL itself is rewritten, so the later log entry and the cache removal in
                    // ExecSQLSmart see the expanded text.
                    SQL = ((SQL).Replace("@" + param.Key, strParams));
                    CommandSmart.CommandText = (SQL);
                }
                else
                {
                    // Scalar values are bound as they are, with no character filtering.
                    CommandSmart.Bind("@" + param.Key, param.Value);
                }
            }
        }
        /// <summary>
        /// Turns named parameters into the positional "?" form that the Query and ExecuteScalar
        /// calls take, returning values in the same order as the markers.
        /// </summary>
        private List<object> AtualizaParametrosSmartERetornaListaParametros()
        {
            var _ListaParameterValuesRetorno = new List<object>();
            // Holds the value of each numbered IN element, keyed by its name without "@" and
            // looked up ignoring case.
            var _ValoresIN = new Dictionary<string, object>(StringComparer.InvariantCultureIgnoreCase);
            foreach (var param in ParamByName)
            {
                if (IsParametroIn(param.Value))
                {
                    // Each element gets a numbered name whose value the lookup below adds.
                    var parametros = ConverteParametrosIN(param.Value).Select((s, i) => string.Format("@{0}{1}", param.Key, i)).ToArray();
                    // Converted a second time so each numbered name lines up with its element by
                    // index.
                    var valores = ConverteParametrosIN(param.Value);
                    for (int i = 0; i < parametros.Length; i++)
                        _ValoresIN[parametros[i].Substring(1)] = valores[i];
                    var strParams = string.Join(",", parametros);
                    SQL = ((SQL).Replace("@" + param.Key, strParams));
                }
            }

            // Line breaks and tabs become spaces and runs of whitespace collapse to one, so the
            // stored SQL and cache key do not depend on formatting.
            SQL = Regex.Replace(SQL.Replace("\n", " ").Replace("\r", " ").Replace("\t", " "), @"\s+", " ");
            // Matches are found before any replacement and are read left to right, which sets the
            // order of the returned values.
            var MatchCollection = Regex.Matches(SQL, @"[@]\w*");

            // Example: "a = @x AND b IN (@ids)" with x = 5 and ids = {1, 2} ends as "a = ? AND b
            // IN (?,?)" with values [5, 1, 2].
            for (int i = 0; i < MatchCollection.Count; i++)
            {
                string _ParamNameComArroba = MatchCollection[i].Value;
                SQL = SQL.ReplaceDC(_ParamNameComArroba, "?");
                // A placeholder that is neither a key nor an IN-list element gets a "?" but adds
                // no value, which leaves fewer values than "?" markers. Keys are compared ignoring
                // case.
                if (_ValoresIN.TryGetValue(_ParamNameComArroba.Substring(1), out var _ValorIN))
                {
                    _ListaParameterValuesRetorno.Add(_ValorIN);
                }
                else if (ParamByName.Any(x => x.Key.Equals(_ParamNameComArroba.Replace("@", ""), StringComparison.InvariantCultureIgnoreCase)))
                {
                    var _ParammItem = ParamByName.FirstOrDefault(x => x.Key.Equals(_ParamNameComArroba.Replace("@", ""), StringComparison.InvariantCultureIgnoreCase));
                    _ListaParameterValuesRetorno.Add(_ParammItem.Value);
                }
            }

            return _ListaParameterValuesRetorno;
        }
        /// <summary>
        /// Does the same rewrite as AtualizaParametrosSmartERetornaListaParametros, running it on
        /// the thread pool.
        /// </summary>
        private async Task<List<object>> AtualizaParametrosSmartERetornaListaParametrosAsync()
        {
            var _ListaParameterValuesRetorno = new List<object>();
            var _ValoresIN = new Dictionary<string, object>(StringComparer.InvariantCultureIgnoreCase);
            // SQL is changed inside the task, so it is only final once the await completes.
            await Task.Run(() =>
            {
                foreach (var param in ParamByName)
                {
                    if (IsParametroIn(param.Value))
                    {
                        var parametros = ConverteParametrosIN(param.Value).Select((s, i) => string.Format("@{0}{1}", param.Key, i)).ToArray();
                        var valores = ConverteParametrosIN(param.Value);
                        for (int i = 0; i < parametros.Length; i++)
                            _ValoresIN[parametros[i].Substring(1)] = valores[i];
                        var strParams = string.Join(",", parametros);
                        SQL = ((SQL).Replace("@" + param.Key, strParams));
                    }
                }

                SQL = Regex.Replace(SQL.Replace("\n", " ").Replace("\r", " ").Replace("\t", " "), @"\s+", " ");
                var MatchCollection = Regex.Matches(SQL, @"[@]\w*");

                for (int i = 0; i < MatchCollection.Count; i++)
                {
                    string _ParamNameComArroba = MatchCollection[i].Value;
                    SQL = SQL.ReplaceDC(_ParamNameComArroba, "?");
                    if (_ValoresIN.TryGetValue(_ParamNameComArroba.Substring(1), out var _ValorIN))
                    {
                        _ListaParameterValuesRetorno.Add(_ValorIN);
                    }
                    else if (ParamByName.Any(x => x.Key.Equals(_ParamNameComArroba.Replace("@", ""), StringComparison.InvariantCultureIgnoreCase)))
                    {
                        var _ParammItem = ParamByName.FirstOrDefault(x => x.Key.Equals(_ParamNameComArroba.Replace("@", ""), StringComparison.InvariantCultureIgnoreCase));
                        _ListaParameterValuesRetorno.Add(_ParammItem.Value);
                    }
                }
            });
            return _ListaParameterValuesRetorno;
        }
        #region ExecSQL
        /// <summary>
        /// Runs with T set to object.
        /// </summary>
        public int ExecSQL()
        {
            return this.ExecSQL<object>();
        }
        /// <summary>
        /// Joins a transaction that is already open; otherwise the statement gets a transaction of
        /// its own.
        /// </summary>
        public int ExecSQL<T>()
        {
            int result = 0;
            if (this.TransactionDB.InTransaction)
            {
                result = this.ExecSQLWithoutTransaction<T>();
                return result;
            }
            result = this.ExecSQLWithTransaction<T>();
            return result;
        }
        /// <summary>
        /// SQLite has no sequences, so this call always throws.
        /// </summary>
        public int CreateSequence()
        {
            throw new InvalidOperationException("SQLite");
        }
        /// <summary>
        /// Commits on success; on any exception it rolls back and rethrows, and TransactionDB is
        /// disposed in every case.
        /// </summary>
        private int ExecSQLWithTransaction<T>()
        {
            int result;
            try
            {
                this.TransactionDB.BeginTransaction();
                result = this.ExecSQLWithoutTransaction<T>();
                this.TransactionDB.Commit();
            }
            catch (Exception anyException)
            {
                this.TransactionDB.Rollback();
                throw anyException;
            }
            finally
            {
                this.TransactionDB.Dispose();
            }
            return result;
        }
        /// <summary>
        /// Logging runs only after the statement succeeds, with the SQL text as rewritten by the
        /// binding step.
        /// </summary>
        private int ExecSQLWithoutTransaction<T>()
        {
            int result = ExecSQLSmart<T>();
            if (this.GravarLog)
            {
                LogController.AdicionaLogSeAplicavel(this.SQL, this.ParamByName);
            }
            return result;
        }
        /// <summary>
        /// The command is created on TransactionDB's connection, so ExecSQLWithTransaction must
        /// have begun its transaction before this runs.
        /// </summary>
        private int ExecSQLSmart<T>()
        {
            this.CommandSmart = this.TransactionDB.ConnectionSQLite.CreateCommand(SQL);
            this.AtualizaParametrosSmart();
            var result = CommandSmart.ExecuteNonQuery();
            if (result > 0)
            {
                // Cached reads tied to this SQL are dropped only when at least one row was
                // changed; a statement that affects zero rows leaves the cache alone.
                this.cacheDAO.RemoveCacheBySQL(SQL);
            }
            return result;
        }


        #endregion
        #region Open
        public List<T> Open<T>() where T : new()
        {
            return OpenSmart<T>();
        }

        /// <summary>
        /// Appends " LIMIT 1 " to SQL when no LIMIT is found, then returns the first row, or
        /// default(T) when there are no rows.
        /// </summary>
        public T OpenFirstOrDefault<T>() where T : new()
        {
            var sqlUpper = Regex.Replace(SQL.Replace("\n", " ").Replace("\r", " ").Replace("\t", " "), @"\s+", " ").ToUpper();

            // The pattern needs whitespace on both sides of LIMIT, so "... LIMIT 10" counts as
            // already limited.
            if (Regex.Matches(SQL, @"(\sLIMIT\s)\d*").Count == 0)
            {
                SQL += " LIMIT 1 ";
            }

            List<T> _listaDados = Open<T>();

            if (_listaDados == null)
            {
                _listaDados = new List<T>();
            }

            return _listaDados.FirstOrDefault();
        }

        /// <summary>
        /// Retorna os valores do banco. Utiliza Reflection para isso
        /// </summary>
        private List<T> OpenSmart<T>() where T : new()
        {
            // Returns rows of T and stores them in IListDadosConsulta; a cache hit returns early
            // and leaves IListDadosConsulta as it was.
            try
            {
                Type type = typeof(T);

                // Must run first, because the cache lookup and every read below use the rewritten
                // SQL and the positional value list.
                var ListaObjects = AtualizaParametrosSmartERetornaListaParametros();

                var _listaDados = new List<T>();

                // The cache key is the positional SQL together with the ordered values, so the
                // same query with different values is stored as a separate entry.
                if (cacheDAO.DeveFazerCache<T>())
                {
                    var _list = cacheDAO.GetCache<T>(SQL, ListaObjects);
                    if (_list != null)
                        return _list;
                }

                // Primitive and enum types are read as a single scalar on a new factory connection
                // that is disposed after the read.
                if (type.IsPrimitiveOrEnum())
                {
                    using (var _Connection = ConnectionFactory.Instance.SQLiteConnection)
                    {
                        _listaDados =
                            OpenSmartPrimitiveType<T>(_Connection, ListaObjects, type);
                        this.IListDadosConsulta = _listaDados;

                        if (cacheDAO.DeveFazerCache<T>())
                        {
                            cacheDAO.AddCache<T>(SQL, ListaObjects, _listaDados);
                        }

                        return _listaDados;
                    }
                }
                // While a transaction is open its connection is reused, so the read runs inside
                // that transaction.
                if (this.TransactionDB != null && this.TransactionDB.InTransaction && TransactionDB.ConnectionSQLite.Handle != null)
                {
                    _listaDados = this.TransactionDB.ConnectionSQLite.CreateCommand(SQL, ListaObjects.ToArray()).ExecuteQuery<T>();
                    this.IListDadosConsulta = _listaDados;
                    if (cacheDAO.DeveFazerCache<T>())
                    {
                        cacheDAO.AddCache<T>(SQL, ListaObjects, _listaDados);
                    }
                    return _listaDados;
                }
                // With no open transaction, the read uses a new factory connection that is
                // disposed once the rows are read.
                using (var _Connection = ConnectionFactory.Instance.SQLiteConnection)
                {
                    _listaDados = _Connection.Query<T>(SQL, ListaObjects.ToArray());
                    this.IListDadosConsulta = _listaDados;
                    if (cacheDAO.DeveFazerCache<T>())
                    {
                        cacheDAO.AddCache<T>(SQL, ListaObjects, _listaDados);
                    }
                    return _listaDados;
                }
            }
            catch (Exception ex)
            {
                throw ex;
            }
        }
        /// <summary>
        /// Always returns a list of exactly one item, built from the first column of the first row.
        /// </summary>
        private List<T> OpenSmartPrimitiveType<T>(SQLiteConnection Connection, List<object> ListaObjects, Type _Type) where T : new()
        {
            List<T> listaDados = new List<T>();
            // Non-null when T is Nullable<X>; non-nullable types go straight to ExecuteScalar<T>.
            var _RealType = Nullable.GetUnderlyingType(_Type);
            if (_RealType == null)
            {
                listaDados.Add(Connection.ExecuteScalar<T>(SQL, ListaObjects.ToArray()));
                return listaDados;
            }

            // For a Nullable<X>, Activator.CreateInstance gives null, so every empty or unparsable
            // result below maps to null.
            T NullableNewInstance = (T)Activator.CreateInstance(typeof(T));

            // The value is first read as text, which lets empty and null results be told apart
            // from real values.
            var result = Connection.ExecuteScalar<string>(SQL, ListaObjects.ToArray());

            if (String.IsNullOrEmpty(result))
            {
                listaDados.Add(NullableNewInstance);
                return listaDados;
            }
            if (_RealType.IsEnum)
            {
                listaDados.Add((T)OpenSmartPrimitiveTypeGetEnumResult(_RealType, (object)NullableNewInstance, result));
                return listaDados;
            }

            TypeCode typeCodeValue = Type.GetTypeCode(_RealType);
            switch (typeCodeValue)
            {
                // Only these type codes are converted by hand; Decimal, Double, DateTime and the
                // default case run the query a second time with the target type.
                case TypeCode.Decimal:
                case TypeCode.Double:
                    listaDados.Add((T)(object)Connection.ExecuteScalar<decimal>(SQL, ListaObjects.ToArray()));
                    break;
                case TypeCode.Int32:
                case TypeCode.Int16:
                    // Parsed from the text already read, so a result such as "12.5" throws
                    // FormatException here.
                    listaDados.Add((T)(object)int.Parse(result));
                    break;
                case TypeCode.Int64:
                    listaDados.Add((T)(object)long.Parse(result));
                    break;
                case TypeCode.Boolean:
                    // "1", "true" or "TRUE" give true; any other text, such as "0" or "yes", gives
                    // false.
                    listaDados.Add((T)(object)(("1".Equals(result) || "true".Equals(result.ToLower()))));
                    break;
                case TypeCode.DateTime:
                    listaDados.Add((T)(object)Connection.ExecuteScalar<DateTime>(SQL, ListaObjects.ToArray()));
                    break;
                default:
                    listaDados.Add(Connection.ExecuteScalar<T>(SQL, ListaObjects.ToArray()));
                    break;
            }
            return listaDados;
        }
        /// <summary>
        /// Returns the enum value for a numeric or named result, or NullableNewInstance when the
        /// enum does not define it.
        /// </summary>
        private object OpenSmartPrimitiveTypeGetEnumResult(
            Type _RealType,
            object NullableNewInstance,
            string result)
        {
            // Numeric text such as "2" is checked against the defined values, so "9" for an enum
            // with no 9 yields the fallback instead of an undefined value.
            if (int.TryParse(result, out var _ValueTestEnumInt))
            {
                if (_RealType.IsEnumDefined(_ValueTestEnumInt))
                    return Enum.Parse(_RealType, result);
                else
                    return NullableNewInstance;
            }
            else
            {
                // Names are matched exactly, so "ativo" does not match a member named Ativo.
                if (_RealType.IsEnumDefined(result))
                    return Enum.Parse(_RealType, result);
                else
                    return NullableNewInstance;
            }
        }
        #endregion
        #region Properties
        /// <summary>
        /// Counts the rows kept from the last Open that stored a result; 0 before any query and
        /// after ClearAll or Dispose.
        /// </summary>
        public int RecordCount
        {
            get
            {
                if (this.IListDadosConsulta == null)
                {
                    return 0;
                }
                return this.IListDadosConsulta.Count;
            }
        }
        /// <summary>
        /// True when there is no stored result or the stored list has no rows.
        /// </summary>
        public bool IsEmpty
        {
            get
            {
                return (this.IListDadosConsulta?.Count ?? 0) == 0;
            }
        }
        #endregion
        #region Dispose
        /// <summary>
        /// Clears and drops the parameter, field and result collections; TransactionDB is not
        /// disposed here.
        /// </summary>
        public void Dispose()
        {
            if (this != null)
            {
                if (this.IListDadosConsulta != null)
                {
                    this.IListDadosConsulta = null;
                }
                if (this.FieldByName != null)
                {
                    this.FieldByName.Clear();
                }
                this.FieldByName = null;
                if (this.ParamByName != null)
                {
                    this.ParamByName.Clear();
                }
                this.ParamByName = null;
                this.SQL = null;
            }
        }
        #endregion
        #region  EF interface

        /// <summary>
        /// Model sync is not supported for SQLite, so both methods in this region always throw.
        /// </summary>
        public void ValidateSyncModel(int syncVersion, IDbContextOptionsBuilderDC IDbContextOptionsBuilderDC)
        {
            throw new NotImplementedException("SQLite");
        }

        public void ValidateSyncContext(int syncVersion)
        {
            throw new NotImplementedException("SQLite");
        }

        #endregion
        #region Async
        /// <summary>
        /// Each access builds a new CacheDAO bound to the current TransactionDB.
        /// </summary>
        private CacheDAO cacheDAO
        {
            get { return new CacheDAO(this.TransactionDB, null); }
        }
        /// <summary>
        /// With auto set, the named parameters are handed to ExecuteReaderAsync unchanged;
        /// otherwise they are rewritten to positional form first.
        /// </summary>
        public async Task<List<T>> OpenAsync<T>(bool auto = false) where T : new()
        {
            if (auto)
                return await OpenSmartAutoAsync<T>();

            return await OpenSmartAsync<T>();
        }
        /// <summary>
        /// In auto mode no LIMIT is added, so the whole result is read and only its first row
        /// returned.
        /// </summary>
        public async Task<T> OpenFirstOrDefaultAsync<T>(bool auto = false) where T : new()
        {
            var sqlUpper = Regex.Replace(SQL.Replace("\n", " ").Replace("\r", " ").Replace("\t", " "), @"\s+", " ").ToUpper();

            if (Regex.Matches(SQL, @"(\sLIMIT\s)\d*").Count == 0 && !auto)
            {
                SQL += " LIMIT 1 ";
            }

            List<T> _listaDados = await OpenAsync<T>(auto);

            if (_listaDados == null)
            {
                _listaDados = new List<T>();
            }

            return _listaDados.FirstOrDefault();
        }
        /// <summary>
        /// Retorna os valores do banco. Utiliza Reflection para isso
        /// </summary>
        private async Task<List<T>> OpenSmartAsync<T>() where T : new()
        {
            // Async form of OpenSmart: rewrite parameters, check the cache, read, then store the
            // rows in IListDadosConsulta and the cache.
            try
            {
                var ListaObjects = await AtualizaParametrosSmartERetornaListaParametrosAsync();

                if (cacheDAO.DeveFazerCache<T>())
                {
                    var _list = cacheDAO.GetCache<T>(SQL, ListaObjects);
                    if (_list != null)
                        return _list;
                }
                var _listaDados = new List<T>();

                // Fetched before the branches although the transaction branch does not use it.
                var _Connection = ConnectionFactory.Instance.ConexaoSQLiteAsync;

                if (typeof(T).IsPrimitiveOrEnum())
                {
                    _listaDados = await OpenSmartPrimitiveTypeAsync<T>(_Connection, ListaObjects, typeof(T));
                }
                else if (this.TransactionDB != null && this.TransactionDB.InTransaction && TransactionDB.ConnectionSQLite.Handle != null)
                {
                    // Goes through ReadeQueryAsync, which uses the transaction connection only if
                    // that connection also reports an open transaction, and the factory connection
                    // otherwise.
                    _listaDados = await ExecuteQuery<T>(SQL, ListaObjects.ToArray());
                }
                else
                    _listaDados = await _Connection.QueryAsync<T>(SQL, ListaObjects.ToArray());

                // Unlike OpenSmart, the primitive and enum path also sets IListDadosConsulta here.
                this.IListDadosConsulta = _listaDados;
                if (cacheDAO.DeveFazerCache<T>())
                {
                    await cacheDAO.AddCacheAsync<T>(SQL, ListaObjects, _listaDados);
                }
                return _listaDados;
            }
            catch (Exception ex)
            {
                throw ex;
            }
        }
        /// <summary>
        /// Reads with the original named SQL; the cache key is that SQL plus the parameter values
        /// in dictionary order, with their names left out.
        /// </summary>
        private async Task<List<T>> OpenSmartAutoAsync<T>() where T : new()
        {
            try
            {
                var _Connection = ConnectionFactory.Instance.ConexaoSQLiteAsync;

                var ListaObjectsValues = ParamByName.Select(s => s.Value).ToList();
                if (cacheDAO.DeveFazerCache<T>())
                {
                    var _list = cacheDAO.GetCache<T>(SQL, ListaObjectsValues);
                    if (_list != null)
                        return _list;
                }

                // IListDadosConsulta is not set on this path, so RecordCount still describes an
                // earlier query.
                List<T> listaDados = (await ExecuteReaderAsync<T>(SQL, ParamByName)).ToList();

                if (cacheDAO.DeveFazerCache<T>())
                {
                    await cacheDAO.AddCacheAsync<T>(SQL, ListaObjectsValues, listaDados);
                }
                return listaDados;
            }
            catch (Exception ex)
            {
                throw ex;
            }
        }
        /// <summary>
        /// Async form of OpenSmartPrimitiveType with the same one-item result and the same
        /// conversion rules.
        /// </summary>
        private async Task<List<T>> OpenSmartPrimitiveTypeAsync<T>(SQLiteAsyncConnection Connection, List<object> ListaObjects, Type _Type) where T : new()
        {
            List<T> listaDados = new List<T>();
            var _RealType = Nullable.GetUnderlyingType(_Type);
            if (_RealType == null)
            {
                listaDados.Add(await Connection.ExecuteScalarAsync<T>(SQL, ListaObjects.ToArray()));
                return listaDados;
            }

            T NullableNewInstance = (T)Activator.CreateInstance(typeof(T));

            var result = await Connection.ExecuteScalarAsync<string>(SQL, ListaObjects.ToArray());

            if (String.IsNullOrEmpty(result))
            {
                listaDados.Add(NullableNewInstance);
                return listaDados;
            }
            if (_RealType.IsEnum)
            {
                listaDados.Add((T)OpenSmartPrimitiveTypeGetEnumResult(_RealType, (object)NullableNewInstance, result));
                return listaDados;
            }

            TypeCode typeCodeValue = Type.GetTypeCode(_RealType);
            switch (typeCodeValue)
            {
                case TypeCode.Decimal:
                case TypeCode.Double:
                    listaDados.Add((T)(object)(await Connection.ExecuteScalarAsync<decimal>(SQL, ListaObjects.ToArray())));
                    break;
                case TypeCode.Int32:
                case TypeCode.Int16:
                    listaDados.Add((T)(object)int.Parse(result));
                    break;
                case TypeCode.Int64:
                    listaDados.Add((T)(object)long.Parse(result));
                    break;
                case TypeCode.Boolean:
                    listaDados.Add((T)(object)(("1".Equals(result) || "true".Equals(result.ToLower()))));
                    break;
                case TypeCode.DateTime:
                    listaDados.Add((T)(object)(await Connection.ExecuteScalarAsync<DateTime>(SQL, ListaObjects.ToArray())));
                    break;
                default:
                    listaDados.Add(await Connection.ExecuteScalarAsync<T>(SQL, ListaObjects.ToArray()));
                    break;
            }
            return listaDados;
        }
        /// <summary>
        /// Runs the reader on the thread pool through ReadeQueryAsync, passing the named parameters
        /// without rewriting them.
        /// </summary>
        private async Task<IEnumerable<T>> ExecuteReaderAsync<T>(string query, Dictionary<string, object> paramByName)
        {
            return await ReadeQueryAsync<List<T>>(conn =>
            {
                return conn.ExecuteReader<T>(query, paramByName);
            });
        }
        /// <summary>
        /// Copies each reader field into the entity or into a nested object reached from it, and
        /// returns the same entidadePrincipal instance.
        /// </summary>
        internal static object SetValorCamposEntidade(ReaderItem readerItem, object entidadePrincipal)
        {
            string[] listEntidades = new string[0];
            var _Campo = String.Empty;
            for (int i = 0; i < readerItem.Fields.Count; i++)
            {
                var _Field = readerItem.Fields[i];
                // A field name holds "_X_"-separated segments, and empty segments are dropped by
                // the split.
                listEntidades = _Field.Split(new string[] { "_X_" }, StringSplitOptions.RemoveEmptyEntries);
                _Campo = listEntidades.LastOrDefault(); //sempre o último vai ser o campo

                object _Objeto = new object();
                // "Cliente_X_Endereco_X_Cidade" sets Cidade on the object at path "Endereco";
                // "Cliente_X_Nome" or "Nome" sets Nome on entidadePrincipal itself.
                if (listEntidades.Count() > 2)
                {
                    // The first segment is skipped and the middle ones are joined with dots to
                    // form the property path.
                    var _Entidade = String.Join(".", listEntidades.Where(s => s != listEntidades.FirstOrDefault() && s != listEntidades.LastOrDefault()));
                    _Objeto = new PropertyCacheDC<object>().GetPropertyValue(entidadePrincipal, _Entidade ?? "");
                }
                else
                    _Objeto = entidadePrincipal;

                // The property whose column attribute names the field (lowercased) is preferred
                // over the raw alias (created_at is CreatedAt), and is found by its own name
                // before any casing (an entity may also hold a lower-case alias of it).
                var _CampoAjustado = PropertyCacheDC<object>.GetListPersistableTablePropertiesAllColumnAttribute(_Objeto.GetType()).FirstOrDefault(s => s.Key == _Campo.ToLower()).Value?.Name;
                if (_CampoAjustado != null)
                    _Campo = _CampoAjustado;
                // If neither lookup finds a property, _Property is null and the SetValue below
                // throws.
                var _Property = _Objeto.GetType().GetProperty(_Campo, BindingFlags.Public | BindingFlags.Instance) ?? _Objeto.GetType().GetProperty(_Campo, BindingFlags.Public | BindingFlags.IgnoreCase | BindingFlags.Instance);
                var _ValueReaderItem = readerItem[_Field];

                // The reader value is converted to the property's declared type before it is
                // assigned.
                _Property.SetValue(_Objeto, _ValueReaderItem.ChangeType(_Property.PropertyType), null);
            }
            return entidadePrincipal;
        }
        #region Leitor Assinc direto
        /// <summary>
        /// Takes positional arguments, so the query must already use "?" markers, as the rewritten
        /// SQL does.
        /// </summary>
        public Task<List<T>> ExecuteQuery<T>(string query, params object[] args) where T : new()
        {
            return ReadeQueryAsync(conn =>
            {
                return conn.CreateCommand(query, args).ExecuteQuery<T>();
            });
        }
        /// <summary>
        /// Runs the read on the default thread-pool scheduler without attaching to a parent task,
        /// and returns its result.
        /// </summary>
        public Task<T> ReadeQueryAsync<T>(Func<SQLiteConnection, T> read)
        {
            return Task.Factory.StartNew(() =>
            {
                // The transaction connection is used only while TransactionDB and the connection
                // itself both report an open transaction; otherwise a factory connection is used
                // and is not disposed here.
                var _conn = TransactionDB?.InTransaction == true && TransactionDB?.ConnectionSQLite?.Handle != null && TransactionDB?.ConnectionSQLite?.IsInTransaction == true ? TransactionDB?.ConnectionSQLite : ConnectionFactory.Instance.SQLiteConnection;
                return read(_conn);
            }, CancellationToken.None, TaskCreationOptions.DenyChildAttach, TaskScheduler.Default);
        }
        #endregion
        #endregion
    }
}
