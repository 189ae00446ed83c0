/*
 * Generic base data-access class that builds SQL text from the reflected persistable properties of
 * T and runs it through ISQLQuery objects from Contexto.Util, all created on this DAO's one lazily
 * created TransactionDB. Reads (by ID, all rows, ERP key lists, existence) select each column
 * aliased back to its property name so rows map onto T. SaveChanges checks existence first, then
 * either inserts every persistable column or loads the stored row and updates only the columns
 * that changed. In a smart context, GetGenericAsync can instead build a joined query from property
 * expressions, turning a lambda condition into a parenthesized WHERE clause with named parameters.
 * GetCreateUpdateDate finds the tables that hold a given key column from the schema and counts
 * rows created after the last sync end time.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Linq.Expressions;
using System.Reflection;
using System.Threading.Tasks;
using CRM.DAO.interfaces;
using CRM.DAO.utils;
using CRM.Entidades;
using CRM.Entidades.anotacoes;
using CRM.Entidades.entidades;
using Microsoft.CSharp.RuntimeBinder;

namespace CRM.DAO
{
    /// <summary>
    /// T needs a parameterless constructor. The table name comes from TableAttribute or the class
    /// name, and the ID property is resolved through PropertyCacheDC&lt;T&gt;.GetPropertyID.
    /// </summary>
    public abstract class AbstractDAO<T> : IAbstractDAO<T> where T : new()
    {
        #region Atributos

        /// <summary>
        /// Backing field for TransactionDB. It stays null until something is assigned or the
        /// property is first read.
        /// </summary>
        private ITransactionDB _TransactionDB;
        private DralaTraController _Controller;
        /// <summary>
        /// Passed as the third argument to SQLQueryNewInstance by the read methods. Remove, Update,
        /// Insert and the schema queries always pass false there instead.
        /// </summary>
        protected bool UsarTransacaoEmQueries;
        private string condicaoConsulta;

        /// <summary>
        /// The IContextoUtil the app set on Contexto, which DAOs also reach as plain Util.
        /// </summary>
        protected static IContextoUtil Util => Contexto.Util;

        /// <summary>
        /// Reading this while nothing is set asks Contexto.Util for a new instance and keeps it. A
        /// DAO constructed with a null TransactionDB therefore still runs all its queries on one
        /// shared instance.
        /// </summary>
        public ITransactionDB TransactionDB
        {
            get
            {
                if (_TransactionDB == null)
                {
                    _TransactionDB = Contexto.Util.TransactionDBNewInstance();
                }

                return _TransactionDB;
            }
            set
            {
                _TransactionDB = value;
            }
        }

        /// <summary>
        /// Resolved on first read. In a web context a new DralaTraController is built around this
        /// DAO's TransactionDB, which may itself be created at that moment; otherwise the shared
        /// DralaTraController.Instance is used.
        /// </summary>
        public DralaTraController Controller
        {
            get
            {
                if (_Controller == null)
                {
                    if (Contexto.Instance.ContextoWeb())
                    {
                        // _Controller deve ter o mesmo transactionDB da requisição!+
                        // a transactionDB da requisição so é setada no controller na sua primeira inicialização por causa do método Instance
                        _Controller = new DralaTraController(TransactionDB, null);
                    }
                    else
                    {
                        _Controller = DralaTraController.Instance;
                    }
                }

                return _Controller;
            }
            set
            {
                _Controller = value;
            }
        }


        #endregion

        #region Construtores

        readonly Type type = typeof(T);

        List<string> listPathType = new List<string>();
        List<string> listFiltroExpression = new List<string>();
        List<string> atributos = new List<string>();
        string INNERJOIN = string.Empty;
        List<string> caminhoEntidade = new List<string>();

        /// <summary>
        /// Both arguments may be null. A null only leaves the lazy getters to create or fetch the
        /// instance on first read, since the setters store the value as given.
        /// </summary>
        public AbstractDAO(ITransactionDB TransactionDB = null, DralaTraController Controller = null)
        {
            this.TransactionDB = TransactionDB;
            this.Controller = Controller;
        }

        #endregion

        #region Metodos Publicos

        /// <summary>
        /// Selects the row whose ID column equals ID, with every persistable column, and maps the
        /// first returned row onto T.
        /// </summary>
        public T GetGeneric(long ID)
        {
            using (ISQLQuery oSQL = Contexto.Util.SQLQueryNewInstance(TransactionDB, true, UsarTransacaoEmQueries))
            {
                PrepareSQLQueryToGetGeneric(ID, oSQL);
                return oSQL.OpenFirstOrDefault<T>();
            }
        }

        /// <summary>
        /// The expression-based joined query runs only in a smart context with at least one field
        /// expression. Otherwise the plain by-ID SELECT runs and CondicaoConsulta is not used. The
        /// flag passed to OpenFirstOrDefaultAsync is true only on the joined path.
        /// </summary>
        public async Task<T> GetGenericAsync(long ID, Expression<Func<T, object>>[] CamposConsulta = null, Expression<Func<T, object>> CondicaoConsulta = null)
        {
            using (ISQLQuery oSQL = Contexto.Util.SQLQueryNewInstance(TransactionDB, true, UsarTransacaoEmQueries))
            {
                // A null CamposConsulta counts as zero expressions through the ?? 0 fallback.
                if(Contexto.Instance.ContextoSmart() && (CamposConsulta?.Count() ?? 0) > 0)
                {
                    await PrepareSQLQueryToGetGenericFullAsync(ID, oSQL, CamposConsulta, CondicaoConsulta);
                    return await oSQL.OpenFirstOrDefaultAsync<T>(true);
                }
                else
                {
                    PrepareSQLQueryToGetGeneric(ID, oSQL);
                    return await oSQL.OpenFirstOrDefaultAsync<T>(false);
                }
            }
        }

        /// <summary>
        /// Selects every row of the entity table with all persistable columns. The query object is
        /// disposed when the using block ends.
        /// </summary>
        public IEnumerable<T> GetAll()
        {
            using (ISQLQuery oSQL = Contexto.Util.SQLQueryNewInstance(TransactionDB, true, UsarTransacaoEmQueries))
            {
                PrepareSQLQueryToGetAll(oSQL);
                return oSQL.Open<T>();
            }
        }

        public async Task<IEnumerable<T>> GetAllAsync()
        {
            using (ISQLQuery oSQL = Contexto.Util.SQLQueryNewInstance(TransactionDB, true, UsarTransacaoEmQueries))
            {
                PrepareSQLQueryToGetAll(oSQL);
                return await oSQL.OpenAsync<T>(false);
            }
        }

        /// <summary>
        /// Looks up a single entity by its CHAVEERP column, taking the first matching row.
        /// </summary>
        public T GetPorChaveERP(String chave)
        {
            using (ISQLQuery oSQL = Contexto.Util.SQLQueryNewInstance(TransactionDB, true, UsarTransacaoEmQueries))
            {
                PrepareSQLQueryToGetPorChaveERP(oSQL, chave);
                return oSQL.OpenFirstOrDefault<T>();
            }
        }

        public async Task<T> GetPorChaveERPAsync(String chave)
        {
            using (ISQLQuery oSQL = Contexto.Util.SQLQueryNewInstance(TransactionDB, true, UsarTransacaoEmQueries))
            {
                PrepareSQLQueryToGetPorChaveERP(oSQL, chave);
                return await oSQL.OpenFirstOrDefaultAsync<T>(false);
            }
        }

        public async Task<IEnumerable<T>> GetPorChaveERPListAsync(List<String> chaves)
        {
            using (ISQLQuery oSQL = Contexto.Util.SQLQueryNewInstance(TransactionDB, true, UsarTransacaoEmQueries))
            {
                PrepareSQLQueryToGetPorChaveERPList(oSQL, chaves);
                return await oSQL.OpenAsync<T>(false);
            }
        }

        /// <summary>
        /// Matches rows whose IDUSUARIO belongs to a USUARIO row whose CHAVEERP is in chaves. T's
        /// table must therefore have an IDUSUARIO column.
        /// </summary>
        public async Task<IEnumerable<T>> GetPorChaveUsuarioListAsync(List<String> chaves)
        {
            using (ISQLQuery oSQL = Contexto.Util.SQLQueryNewInstance(TransactionDB, true, UsarTransacaoEmQueries))
            {
                PrepareSQLQueryToGetPorChaveUsuarioList(oSQL, chaves);
                return await oSQL.OpenAsync<T>(false);
            }
        }

        private void PrepareSQLQueryToGetPorChaveERP(ISQLQuery oSQL, String chave)
        {
            // The text is uppercased before binding, so the parameter is bound under the uppercase
            // name it now carries.
            string SQL = $"SELECT { GetStringPersistableAttributes() } FROM {GetEntityName()} WHERE CHAVEERP = @CHAVEERP";
            oSQL.SQL = SQL.ToUpper();
            oSQL.ParamByName["CHAVEERP"] = chave;
        }

        private void PrepareSQLQueryToGetPorChaveERPList(ISQLQuery oSQL, List<String> chaves)
        {
            string SQL = $"SELECT { GetStringPersistableAttributes() } FROM {GetEntityName()} WHERE CHAVEERP IN ";
            // Only the fixed part passes through ToUpper; the appended parameter list is already
            // uppercase. An empty chaves list gives IN (  ) with no parameters bound.
            string SQLFinal = SQL.ToUpper() +
                              "( " + String.Join(", ", chaves.Select((t, i) => "@CHAVEERP" + i)) + " )";
            oSQL.SQL = SQLFinal;
            for (int i = 0; i < chaves.Count; i++)
            {
                oSQL.ParamByName["CHAVEERP" + i] = chaves[i];
            }
        }

        private void PrepareSQLQueryToGetPorChaveUsuarioList(ISQLQuery oSQL, List<String> chaves)
        {
            string SQL = $"SELECT { GetStringPersistableAttributes() } FROM {GetEntityName()} WHERE IDUSUARIO IN ( SELECT IDUSUARIO FROM USUARIO WHERE CHAVEERP IN ";
            // Same numbering scheme as the ERP list. The extra closing parenthesis ends the
            // USUARIO subquery.
            string SQLFinal = SQL.ToUpper() +
                              "(" + String.Join(", ", chaves.Select((t, i) => "@CHAVEERP" + i)) + ") )";
            oSQL.SQL = SQLFinal;
            for (int i = 0; i < chaves.Count; i++)
            {
                oSQL.ParamByName["CHAVEERP" + i] = chaves[i];
            }
        }

        /// <summary>
        /// Runs SELECT 1 ... LIMIT 1 on the entity's ID value and reads the first cell as bool.
        /// </summary>
        public bool GetGenericExists(T entity)
        {
            using (ISQLQuery oSQL = Contexto.Util.SQLQueryNewInstance(TransactionDB, true, UsarTransacaoEmQueries))
            {
                PrepareSQLQueryToGetGenericExists(entity, oSQL);
                return oSQL.OpenFirstOrDefault<bool>();
            }
        }

        public async Task<bool> GetGenericExistsAsync(T entity)
        {
            using (ISQLQuery oSQL = Contexto.Util.SQLQueryNewInstance(TransactionDB, true, UsarTransacaoEmQueries))
            {
                PrepareSQLQueryToGetGenericExists(entity, oSQL);
                return await oSQL.OpenFirstOrDefaultAsync<bool>(false);
            }
        }

        /// <summary>
        /// Works as an upsert keyed on the ID property. When no row has that ID, every persistable
        /// column is inserted. Otherwise the stored row is reloaded and passed to Update, which
        /// writes only the changed columns.
        /// </summary>
        public void SaveChanges(T entity)
        {
            if (!GetGenericExists(entity))
            {
                Insert(entity);
            }
            else
            {
                // The boxed ID value is unboxed straight to long, so an ID property of any other
                // type throws InvalidCastException here.
                long ID = (long)PropertyCacheDC<T>.GetPropertyID(type).GetValue(entity);
                T entityOld = GetGeneric(ID);
                Update(entity, entityOld);
            }
        }

        /// <summary>
        /// Follows the same flow as SaveChanges using the async reads. Insert and Update themselves
        /// still run synchronously.
        /// </summary>
        public async Task SaveChangesAsync(T entity)
        {
            if (!await GetGenericExistsAsync(entity))
            {
                Insert(entity);
            }
            else
            {
                long ID = (long)PropertyCacheDC<T>.GetPropertyID(type).GetValue(entity);
                T entityOld = await GetGenericAsync(ID);
                Update(entity, entityOld);
            }
        }

        /// <summary>
        /// Returns true only when ExecSQL reports exactly one row. Zero rows, or more than one,
        /// gives false.
        /// </summary>
        public bool Remove(long ID)
        {
            using (ISQLQuery oSQL = Contexto.Util.SQLQueryNewInstance(TransactionDB, true, false))
            {
                // The ID column name serves as both the column and the parameter name. After
                // ToUpper, the parameter key is bound in uppercase to match.
                string SQL = $"DELETE FROM {GetEntityName()} WHERE {GetEntityIDName()} = @{GetEntityIDName()}";

                oSQL.SQL = SQL.ToUpper();
                oSQL.ParamByName[GetEntityIDName().ToUpper()] = ID;

                return oSQL.ExecSQL<T>() == 1;
            }
        }

        //Ignorar uma coluna ou mais nessa lista de retorno especifico é feito para otimização evitando requisições indesejadas
        public string GetStringPersistableAttributes(string Alias = null, params string[] CamposIgnoraveis)
        {
            // Alias defaults to the table name, so each entry reads TABLE.[COLUMN] AS [PROPERTY].
            // Null entries from ignored columns are filtered out before the comma join.
            if (string.IsNullOrWhiteSpace(Alias))
                Alias = type.GetCustomAttribute<System.ComponentModel.DataAnnotations.Schema.TableAttribute>()?.Name ?? type.Name;
            IEnumerable<string> camposCompletos = GetListPersistableTableProperties().Select(x => GetStringPersistableAttribute(Alias, x, CamposIgnoraveis));
            return string.Join(", ", camposCompletos.Where(x => !string.IsNullOrEmpty(x)));
        }

        /// <summary>
        /// Same as the overload above but for an explicit type, whose properties still come from
        /// PropertyCacheDC&lt;T&gt;. Entries for ignored columns are not filtered out before the
        /// join here.
        /// </summary>
        public string GetStringPersistableAttributes(Type type, string Alias = null, params string[] CamposIgnoraveis)
        {

            if (string.IsNullOrWhiteSpace(Alias))
                Alias = type.GetCustomAttribute<System.ComponentModel.DataAnnotations.Schema.TableAttribute>()?.Name ?? type.Name;
            IEnumerable<string> camposCompletos = GetListPersistableTableProperties(type).Select(x => GetStringPersistableAttribute(Alias, x, CamposIgnoraveis));
            return string.Join(", ", camposCompletos);
        }

        private string GetStringPersistableAttribute(string Alias, PropertyInfo pi, params string[] CamposIgnoraveis)
        {
            // The ignore list is checked against the column name, not the property name, and the
            // check is case-insensitive through ToUpper. For example, with alias Cliente, property
            // Descricao carrying [Column("Desc")] yields CLIENTE.[DESC] AS [DESCRICAO].
            string field = pi.GetCustomAttribute<System.ComponentModel.DataAnnotations.Schema.ColumnAttribute>()?.Name ?? pi.Name;

            if (CamposIgnoraveis.Any(x => x.ToUpper() == field.ToUpper()))
                return null;
            // Each column is aliased to its property name so results map back onto T; both are
            // quoted, as some column names are SQL keywords (CHECK).
            return $"{Alias}.[{field}] AS [{pi.Name}]".ToUpper();
        }
        #endregion
        /// <summary>
        /// A null type falls back to T's own type.
        /// </summary>
        public IEnumerable<PropertyInfo> GetListPersistableTableProperties(Type type = null)
        {
            return PropertyCacheDC<T>.GetListPersistableTableProperties(type ?? this.type);
        }

        /// <summary>
        /// Does nothing when entityOld is null (no stored row) or when no property qualifies for
        /// update. The ID column is left out of SET, but its value is bound afterwards for the
        /// WHERE clause.
        /// </summary>
        protected void Update(T entity, T entityOld)
        {
            if (entityOld == null)
                return;

            using (ISQLQuery oSQL = Contexto.Util.SQLQueryNewInstance(TransactionDB, true, false))
            {
                List<PropertyInfo> PropertyInfoToUpdateList = this.GetPropertiesToUpdate(GetListPersistableTableProperties(), entity, entityOld);

                if (PropertyInfoToUpdateList.Any())
                {
                    // Column names are uppercased and compared to the ID name ignoring case, so
                    // the ID never appears in SET even if its value differs.
                    IEnumerable<String> columns = PropertyInfoToUpdateList.Select(x => x.GetCustomAttribute<System.ComponentModel.DataAnnotations.Schema.ColumnAttribute>()?.Name?.ToUpper()
                                             ?? x.Name.ToUpper()).Where(x => !x.Equals(GetEntityIDName(), StringComparison.InvariantCultureIgnoreCase));

                    String SQL = $@"UPDATE { GetEntityName() } SET
                                {String.Join(", ", columns.Select(campo => campo + " = @" + campo).ToList())}
                              WHERE
                                { GetEntityIDName() } = @{GetEntityIDName()}";

                    oSQL.SQL = SQL.ToUpper();

                    // Every changed property gets a parameter bound under its uppercase column
                    // name. The explicit ID binding that follows supplies the WHERE parameter.
                    PropertyInfoToUpdateList.ForEach(PropertyInfo =>
                    {
                        this.SetParamByName(entity, PropertyInfo, oSQL);
                    });

                    SetParamByName(entity, PropertyCacheDC<T>.GetPropertyID(type), oSQL);

                    oSQL.ExecSQL<T>();
                }
            }
        }

        private void Insert(T entity)
        {
            using (ISQLQuery oSQL = Contexto.Util.SQLQueryNewInstance(TransactionDB, true, false))
            {
                IEnumerable<PropertyInfo> listPersistableTableProperties = this.GetListPersistableTableProperties();
                IEnumerable<String> columns = listPersistableTableProperties.Select(x => x.GetCustomAttribute<System.ComponentModel.DataAnnotations.Schema.ColumnAttribute>()?.Name?.ToUpper()
                                         ?? x.Name.ToUpper());

                string columnList = string.Join(", ", columns);
                // Prefixes the first name and joins the rest with ", @", giving one parameter per
                // column in the same order.
                string paramList = "@" + string.Join(", @", columns);

                oSQL.SQL = $@"INSERT INTO { GetEntityName() } ({columnList}) VALUES ({paramList})".ToUpper();

                listPersistableTableProperties.ToList().ForEach(PropertyInfo =>
                {
                    this.SetParamByName(entity, PropertyInfo, oSQL);
                });
                oSQL.ExecSQL<T>();
            }
        }

        /// <summary>
        /// Binds a property's value under its uppercase column name, matching the uppercased SQL.
        /// Enums, nullable or not, are bound as int and booleans as 1 or 0; nulls and every other
        /// type are bound unchanged. The unboxing cast only succeeds for enums whose underlying
        /// type is int.
        /// </summary>
        private void SetParamByName(T entity, PropertyInfo PropertyInfo, ISQLQuery oSQL)
        {
            string columnName = PropertyInfo.GetCustomAttribute<System.ComponentModel.DataAnnotations.Schema.ColumnAttribute>()?.Name?.ToUpper()
                             ?? PropertyInfo.Name.ToUpper();

            bool isNullable = Nullable.GetUnderlyingType(PropertyInfo.PropertyType) != null;
            bool isEnum = PropertyInfo.PropertyType.IsEnum || (isNullable && PropertyInfo.PropertyType.GetGenericArguments().Any(t => t.IsEnum));
            bool isBool = PropertyInfo.PropertyType == typeof(bool) || (isNullable && PropertyInfo.PropertyType.GetGenericArguments().Any(t => t == typeof(bool)));

            object value = PropertyInfo.GetValue(entity);

            if (value != null && isEnum)
            {
                oSQL.ParamByName[columnName] = (int)value;
            }
            else if (value != null && isBool)
            {
                oSQL.ParamByName[columnName] = (bool)value ? 1 : 0;
            }
            else
            {
                oSQL.ParamByName[columnName] = value;
            }
        }

        /// <summary>
        /// Builds the plain by-ID SELECT used by GetGeneric and by the non-smart path of
        /// GetGenericAsync.
        /// </summary>
        private void PrepareSQLQueryToGetGeneric(long ID, ISQLQuery oSQL)
        {
            string SQL = $"SELECT { GetStringPersistableAttributes() } FROM {GetEntityName()} WHERE {GetEntityIDName()} = @{GetEntityIDName()}";
            oSQL.SQL = SQL.ToUpper();
            oSQL.ParamByName[GetEntityIDName().ToUpper()] = ID;
        }

        private void PrepareSQLQueryToGetAll(ISQLQuery oSQL)
        {
            string SQL = $"SELECT { GetStringPersistableAttributes() } FROM {GetEntityName()}";
            oSQL.SQL = SQL.ToUpper();
        }

        /// <summary>
        /// Binds the raw ID value, so any ID type works here, unlike the long cast in SaveChanges.
        /// The SQL is not uppercased, so the parameter name is uppercased explicitly to match the
        /// bound key.
        /// </summary>
        private void PrepareSQLQueryToGetGenericExists(T entity, ISQLQuery oSQL)
        {
            object value = PropertyCacheDC<T>.GetPropertyID(type).GetValue(entity);
            oSQL.SQL = $"SELECT 1 FROM {GetEntityName()} WHERE {GetEntityIDName()} = @{GetEntityIDName().ToUpper()} LIMIT 1";
            oSQL.ParamByName[GetEntityIDName().ToUpper()] = value;
        }

        /// <summary>
        /// Builds the joined SELECT. The field list and JOINs come from PropertyCacheDC&lt;T&gt;
        /// for the chosen expressions, and the WHERE comes from the ID or from the translated
        /// condition. Distinct in GetCamposConsulta compares expression objects by reference, so
        /// two separately written identical lambdas both stay.
        /// </summary>
        private async Task PrepareSQLQueryToGetGenericFullAsync(long ID, ISQLQuery oSQL, Expression<Func<T, object>>[] camposConsulta, Expression<Func<T, object>> CondicaoConsulta)
        {
            camposConsulta = GetCamposConsulta(camposConsulta);
            CondicaoConsulta = GetCondicaoConsulta(CondicaoConsulta);

            // Unlike the other queries, this text is not uppercased. The WHERE parameters are
            // bound as a side effect while GetFieldsQueryConsulta builds its part.
            oSQL.SQL = $@"SELECT {await GetFieldsConsulta(camposConsulta)} 
                            FROM {GetEntityName()} 
                                 {await GetJoinsConsulta(camposConsulta)}
                           WHERE {GetFieldsQueryConsulta(ID, CondicaoConsulta, oSQL)}";
        }

        private async Task<List<PK>> GetListTableFKByPrimaryKey(string primaryKey)
        {
            using (ISQLQuery oSQL = Contexto.Util.SQLQueryNewInstance(TransactionDB, true, false))
            {
                if (Contexto.Instance.ContextoWeb())
                {
                    oSQL.SQL = @"SELECT DISTINCT TABLE_NAME
                                  FROM INFORMATION_SCHEMA.COLUMNS
                                  WHERE COLUMN_NAME = @PRIMARYKEY";
                }
                else
                {
                    oSQL.SQL = @"SELECT M.NAME AS TABLENAME
                                    FROM SQLITE_MASTER AS M
                                    JOIN PRAGMA_TABLE_INFO(M.NAME) AS P
                                   WHERE P.NAME = @PRIMARYKEY";
                }

                oSQL.ParamByName["PRIMARYKEY"] = primaryKey;

                return await oSQL.OpenAsync<PK>(false);
            }
        }

        /// <summary>
        /// Lowercases the key and finds the tables containing it. It then reads the latest
        /// DATAHORAFIM from DCLOGSTATE as the last sync time and counts rows created after it.
        /// </summary>
        public async Task<List<PK>> GetCreateUpdateDate(string primaryKey)
        {
            primaryKey = primaryKey.ToLower();
            List<PK> listTableFKByPrimaryKey = await GetListTableFKByPrimaryKey(primaryKey);

            DateTime lastDateTimeSync;

            using (ISQLQuery oSQL = Contexto.Util.SQLQueryNewInstance(TransactionDB, true, false))
            {
                oSQL.SQL = $@"SELECT MAX(DATAHORAFIM) AS DATAHORAFIM FROM DCLOGSTATE";

                lastDateTimeSync = await oSQL.OpenFirstOrDefaultAsync<DateTime>(false);
            }

            using (ISQLQuery oSQL = Contexto.Util.SQLQueryNewInstance(TransactionDB, true, false))
            {
                // For tables A and B the text is SELECT COUNT(*) FROM A,B WHERE A.CREATED_AT >
                // @LASTDATETIMESYNC OR B.CREATED_AT > @LASTDATETIMESYNC. One parameter serves all
                // tables, and comma-listed tables in FROM are combined as a cross join.
                oSQL.SQL = $@"SELECT COUNT(*) FROM " + string.Join(",", listTableFKByPrimaryKey.Select(s => s.TableName)) + @"
                              WHERE " + string.Join(".CREATED_AT > @LASTDATETIMESYNC OR ", listTableFKByPrimaryKey.Select(s => s.TableName)) + @".CREATED_AT > @LASTDATETIMESYNC ";

                oSQL.ParamByName["LASTDATETIMESYNC"] = lastDateTimeSync;

                return await oSQL.OpenAsync<PK>(false);
            }
        }

        #region Metodos Internos

        #region Atualização / Inserção

        /// <summary>
        /// Collects the editable properties (those without NaoEditavel) whose values differ between
        /// the two entities. If every differing property carries IgnoravelAtualizacaoAvulsa, an
        /// empty list is returned and no UPDATE runs. If only a marked field changed, the result is
        /// empty; if it changed alongside an unmarked field, both are returned.
        /// </summary>
        private List<PropertyInfo> GetPropertiesToUpdate(IEnumerable<PropertyInfo> AllElegibleProperties, T entity, T entityOld)
        {
            List<PropertyInfo> PropertyInfoToUpdateList = new List<PropertyInfo>();

            AllElegibleProperties.
                Where(x => x.GetCustomAttribute<NaoEditavel>() == null).
                ToList().
                ForEach(PropertyInfo =>
                {
                    if (!this.PropertyEquals(PropertyInfo, entity, entityOld))
                        PropertyInfoToUpdateList.Add(PropertyInfo);
                });

            return PropertyInfoToUpdateList.Any(x => x.GetCustomAttribute<IgnoravelAtualizacaoAvulsa>() == null) ? PropertyInfoToUpdateList : new List<PropertyInfo>();
        }

        /// <summary>
        /// Two nulls count as equal and a single null counts as different. DateTimes are compared
        /// by their formatted text, so differences below a millisecond are ignored. Every other
        /// type uses Equals, which means reference identity for classes that don't override it.
        /// </summary>
        private bool PropertyEquals(PropertyInfo PropertyInfo, T entity, T entityOld)
        {
            object valueEntity = PropertyInfo.GetValue(entity);
            object valueEntityOld = PropertyInfo.GetValue(entityOld);

            if (valueEntity == null && valueEntityOld != null)
                return false;

            if (valueEntity != null && valueEntityOld == null)
                return false;

            if (valueEntity != null && valueEntityOld != null)
            {
                if (PropertyInfo.PropertyType.In(typeof(DateTime), typeof(DateTime?)))
                {
                    return ((DateTime)valueEntity).ToString("yyyy-MM-ddTHH:mm:ss.fff zzzz").Equals(((DateTime)valueEntityOld).ToString("yyyy-MM-ddTHH:mm:ss.fff zzzz"));
                }
                else
                {
                    return valueEntity.Equals(valueEntityOld);
                }
            }

            return true;
        }

        /// <summary>
        /// Returns the TableAttribute name, or the class name when there is none. It serves both as
        /// the table name and as the default column alias.
        /// </summary>
        protected string GetEntityName()
        {
            return type.GetCustomAttribute<System.ComponentModel.DataAnnotations.Schema.TableAttribute>()?.Name ?? type.Name;
        }

        /// <summary>
        /// Returns the ID property's ColumnAttribute name or its property name, without
        /// uppercasing. Callers uppercase it where the SQL text is uppercased.
        /// </summary>
        protected string GetEntityIDName()
        {
            PropertyInfo PropertyInfo = PropertyCacheDC<T>.GetPropertyID(type);
            return PropertyInfo.GetCustomAttribute<System.ComponentModel.DataAnnotations.Schema.ColumnAttribute>()?.Name ?? PropertyInfo.Name;
        }

        /// <summary>
        /// Creates a new PropertyCacheDC&lt;T&gt; for each call and awaits its field-list builder.
        /// </summary>
        public async Task<String> GetFieldsConsulta(Expression<Func<T, object>>[] includeProperties = null, Type _type = null)
        {
            return await new PropertyCacheDC<T>().GetFieldsConsulta(includeProperties, _type);
        }

        /// <summary>
        /// Creates a new PropertyCacheDC&lt;T&gt; for each call and awaits its JOIN builder.
        /// </summary>
        public async Task<String> GetJoinsConsulta(Expression<Func<T, object>>[] includeProperties = null, Type _type = null)
        {
            return await new PropertyCacheDC<T>().GetJoinsConsulta(includeProperties, _type);
        }

        /// <summary>
        /// With no expressions given, builds one p =&gt; (object)p.Prop lambda for each foreign-key
        /// property PropertyCacheDC returns for T. A property Cliente, for example, gives p =&gt;
        /// Convert(p.Cliente, Object).
        /// </summary>
        public Expression<Func<T, object>>[] GetCamposConsulta(params Expression<Func<T, object>>[] includeProperties)
        {
            if (includeProperties == null || includeProperties.Length == 0)
            {
                IEnumerable<PropertyInfo> Lista = PropertyCacheDC<T>.GetListPersistableTablePropertiesAllForeignKey(typeof(T));
                List<Expression<Func<T, object>>> Expressions = (includeProperties != null ? includeProperties.ToList() : null) ?? new List<Expression<Func<T, object>>>(); ;
                foreach (PropertyInfo pi in Lista)
                {
                    ParameterExpression param = Expression.Parameter(typeof(T));
                    Expression<Func<T, object>> lambda = Expression.Lambda<Func<T, Object>>(Expression.Convert(Expression.Property(param, pi), typeof(Object)), param);
                    Expressions.Add(lambda);
                }
                includeProperties = Expressions.ToArray();
            }
            return includeProperties.Distinct().ToArray();
        }

        public Expression<Func<T, object>> GetCondicaoConsulta(Expression<Func<T, object>> expression)
        {
            return expression;
        }

        private Expression<Func<T, object>>[] GetIncludeProperties(Type _type,
                                                                           Expression<Func<T, object>>[] includeProperties)
        {
            IEnumerable<PropertyInfo> listaTableProperties = PropertyCacheDC<T>.GetListPersistableTablePropertiesAllForeignKey(_type);

            List<Expression<Func<T, object>>> expressions = includeProperties.ToList();

            caminhoEntidade.Add(_type.Name);

            if (listaTableProperties?.Count() > 0)
            {
                foreach (PropertyInfo pi in listaTableProperties)
                {
                    GetIncludeProperties(pi.PropertyType, includeProperties);
                }
            }
            else
            {
                ParameterExpression parameterExpression = Expression.Parameter(typeof(T), "p");
                Expression propertyExpression = parameterExpression;
                foreach (string propretyPath in caminhoEntidade)
                {
                    propertyExpression = Expression.Property(propertyExpression, propretyPath);
                }

                expressions.Add(Expression.Lambda<Func<T, Object>>(propertyExpression, parameterExpression));
            }

            return includeProperties;
        }
        public string GetFieldsQueryConsulta(long ID, Expression<Func<T, object>> expression, ISQLQuery oSQL)
        {
            if (expression == null)
            {
                oSQL.ParamByName[GetEntityIDName()] = ID;

                return $"{GetEntityName()}.{GetEntityIDName()} = @{GetEntityIDName()}";
            }

            return GetFieldsQueryConsulta(expression, oSQL);
        }
        /// <summary>
        /// Returns null for a null expression; otherwise translates the lambda's body.
        /// </summary>
        public string GetFieldsQueryConsulta(Expression<Func<T, object>> expression, ISQLQuery oSQL)
        {
            if (expression == null)
            {
                return null;
            }

            return TraduzCondicaoConsulta(expression.Body, oSQL);
        }

        private static string TraduzCondicaoConsulta(Expression expression, ISQLQuery oSQL)
        {
            string substitutoParametro = "";
            string operador = "";
            string key = "";
            // Removes the outer Convert that boxing the lambda body to object adds.
            if (expression is UnaryExpression)
            {
                expression = ((UnaryExpression)expression).Operand;
            }
            System.Linq.Expressions.Expression leftNode = GetLeftNode(expression);
            System.Linq.Expressions.Expression rightNode = GetRightNode(expression);
            if (expression.NodeType == ExpressionType.Equal)
            {
                operador = "=";
            }
            if (expression.NodeType == ExpressionType.AndAlso)
            {
                operador = "AND";
            }
            if (expression.NodeType == ExpressionType.OrElse)
            {
                operador = "OR";
            }
            if (expression.NodeType == ExpressionType.NotEqual)
            {
                operador = "<>";
            }
            // An enum or nullable member on the left arrives wrapped in Convert; unwrapping it
            // lets the member branch handle it.
            if (leftNode is UnaryExpression && ((UnaryExpression)leftNode).Operand is MemberExpression)
            {
                leftNode = ((UnaryExpression)leftNode).Operand;
            }
            if (leftNode is MemberExpression)
            {
                MemberExpression membroLeft = leftNode as MemberExpression;
                // With T Pedido and p.Cliente.Cidade.Nome == x, ToString gives
                // p.Cliente.Cidade.Nome. Replacing p with Pedido and dropping Nome leaves Pedido,
                // Cliente, Cidade. So str is Pedido_X_Cliente_X_Cidade.Nome and the key is
                // Pedido_X_Cliente_X_Cidade_X_Nome.
                List<string> listaIncludes = membroLeft.ToString().Split('.').ToList();
                listaIncludes.RemoveAt(0);
                listaIncludes.Insert(0, typeof(T).Name);
                listaIncludes.RemoveAt(listaIncludes.LastIndexOf(membroLeft.Member.Name)); //Remover a ultima entidade por conta que o campo pertence a ela
                // The column name from ColumnAttribute is appended; a property without that
                // attribute uses its member name.
                string str = string.Join("_X_", listaIncludes) + "." + (membroLeft.Member.GetCustomAttribute<System.ComponentModel.DataAnnotations.Schema.ColumnAttribute>()?.Name ?? membroLeft.Member.Name);
                key = str.Replace(".", "_X_");
                substitutoParametro = string.Format("({0}{1} @{2})", str, operador, key);
            }
            // A literal on the right, as in p.Ativo == 1, is bound directly under the key built
            // above.
            if (rightNode is ConstantExpression)
            {
                ConstantExpression constantExpression = rightNode as ConstantExpression;
                oSQL.ParamByName[key] = constantExpression.Value;
            }
            if (rightNode is MemberExpression)
            {
                //Esse cara vai continuar como membro, e vai entrar esse if novamente na leitura da recursividade abaixo
                object value = null;
                MemberExpression exp = rightNode as MemberExpression;
                // A member not rooted directly in a constant, such as user.Endereco.ID or a static
                // member, is evaluated by compiling and invoking it. A captured local such as id
                // in p.ID == id is read by reflection from the closure object's field.
                if (!(exp.Expression is ConstantExpression))
                {
                    value = Expression.Lambda(rightNode).Compile().DynamicInvoke();
                }
                else
                {
                    //MemberExpression.Expression is ConstantExpression (p => p.ID == user.ID)
                    ConstantExpression constantExpression = exp.Expression as ConstantExpression;
                    Type type = exp.Member.DeclaringType;
                    MemberTypes memberType = exp.Member.MemberType;
                    value = type.GetField(exp.Member.Name).GetValue(constantExpression.Value);
                    substitutoParametro = string.Format(substitutoParametro, value);
                }
                oSQL.ParamByName[key] = value;
            }
            if (rightNode is UnaryExpression)
            {
                UnaryExpression rightExpression = rightNode as UnaryExpression;
                // A nullable or enum constant appears singly or doubly converted on the right side;
                // the inner constant is taken as the parameter value.
                if (rightExpression.Operand is UnaryExpression && ((UnaryExpression)rightExpression.Operand).Operand is ConstantExpression)
                {
                    ConstantExpression constantExpression = ((UnaryExpression)rightExpression.Operand).Operand as ConstantExpression;
                    oSQL.ParamByName[key] = constantExpression.Value;
                }
                else if (rightExpression.Operand is ConstantExpression)
                {
                    oSQL.ParamByName[key] = ((ConstantExpression)rightExpression.Operand).Value;
                }
            }

            // An empty substitutoParametro means the left side was not a member, so this is a
            // logical node and both sides are translated recursively. For p.A == 1 && p.B == 2 on
            // T the result is ((T.A= @T_X_A) AND (T.B= @T_X_B)).
            if (substitutoParametro == "")
            {
                string left = TraduzCondicaoConsulta(leftNode, oSQL);
                string right = TraduzCondicaoConsulta(rightNode, oSQL);
                substitutoParametro = string.Format("({0} {1} {2})", left, operador, right);
            }
            return substitutoParametro;
        }

        /// <summary>
        /// Reads Left through dynamic binding, which works on BinaryExpression nodes. On other node
        /// types the binding fails with RuntimeBinderException.
        /// </summary>
        private static System.Linq.Expressions.Expression GetLeftNode(System.Linq.Expressions.Expression expression)
        {
            return ((dynamic)expression).Left;
        }

        /// <summary>
        /// Counterpart of GetLeftNode for the Right operand, with the same binding rule.
        /// </summary>
        private static System.Linq.Expressions.Expression GetRightNode(System.Linq.Expressions.Expression expression)
        {
            return ((dynamic)expression).Right;
        }
    }
}
#endregion
#endregion
