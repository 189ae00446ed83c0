using SQLite;
using SQLitePCL;
using System;
using System.Collections.Generic;
using System.Globalization;
using System.Text.RegularExpressions;

namespace CRM.DAO.SQLite
{
    /// <summary>
    /// Helpers SQLQuery and TransactionDB call on strings, types, values and connections.
    /// </summary>
    internal static class SQLiteExtension
    {
        /// <summary>
        /// Cuts text longer than the limit, line breaks and tabs turned to spaces, ending in "..."
        /// unless inserirReticencias is false. Shorter text comes back unchanged.
        /// </summary>
        internal static string TruncateDC(this string texto, int tamanho, bool inserirReticencias = true)
        {
            if (!string.IsNullOrEmpty(texto) && texto.Length > tamanho)
                texto = Regex.Replace(texto.Substring(0, tamanho), @"\s", " ") + (inserirReticencias ? "..." : string.Empty);
            return texto;
        }

        /// <summary>
        /// Types read as one scalar value: primitives, enums, decimal and DateTime, and their
        /// Nullable forms.
        /// </summary>
        internal static bool IsPrimitiveOrEnum(this Type type)
        {
            Type real = Nullable.GetUnderlyingType(type) ?? type;
            return real.IsPrimitive || real.IsEnum || real == typeof(decimal) || real == typeof(DateTime);
        }

        /// <summary>
        /// Converts a value read from SQLite (long, double, string, byte[] or null) to the type of
        /// the property it goes to. Null gives null, or the default of a value type.
        /// </summary>
        internal static object ChangeType(this object value, Type type)
        {
            Type real = Nullable.GetUnderlyingType(type) ?? type;
            if (value == null || value is DBNull)
                return type.IsValueType && Nullable.GetUnderlyingType(type) == null ? Activator.CreateInstance(type) : null;
            if (real.IsInstanceOfType(value))
                return value;
            if (real.IsEnum)
            {
                if (value is string nome && !long.TryParse(nome, out _))
                    return Enum.Parse(real, nome, true);
                return Enum.ToObject(real, Convert.ToInt64(value, CultureInfo.InvariantCulture));
            }
            if (real == typeof(bool))
            {
                if (value is string texto)
                    return texto == "1" || texto.Equals("true", StringComparison.OrdinalIgnoreCase);
                return Convert.ToInt64(value, CultureInfo.InvariantCulture) != 0;
            }
            if (real == typeof(DateTime))
            {
                if (value is string data)
                    return DateTime.Parse(data, CultureInfo.InvariantCulture);
                return new DateTime(Convert.ToInt64(value, CultureInfo.InvariantCulture));
            }
            if (real == typeof(TimeSpan))
            {
                if (value is string tempo)
                    return TimeSpan.Parse(tempo, CultureInfo.InvariantCulture);
                return new TimeSpan(Convert.ToInt64(value, CultureInfo.InvariantCulture));
            }
            if (real == typeof(Guid))
                return Guid.Parse(value.ToString());
            return Convert.ChangeType(value, real, CultureInfo.InvariantCulture);
        }

        /// <summary>
        /// Runs a query with named parameters (keys without the @) and fills one T per row.
        /// Columns aliased with "_X_" paths, such as PEDIDO_X_CLIENTE_X_NOME, go to the nested
        /// entity the path names.
        /// </summary>
        internal static List<T> ExecuteReader<T>(this SQLiteConnection conn, string query, Dictionary<string, object> paramByName)
        {
            var lista = new List<T>();
            sqlite3 db = conn.Handle;
            int rc = raw.sqlite3_prepare_v2(db, query, out sqlite3_stmt stmt);
            if (rc != raw.SQLITE_OK)
                throw SQLiteException.New((SQLite3.Result)rc, raw.sqlite3_errmsg(db).utf8_to_string());
            try
            {
                int parametros = raw.sqlite3_bind_parameter_count(stmt);
                for (int i = 1; i <= parametros; i++)
                {
                    string nome = raw.sqlite3_bind_parameter_name(stmt, i).utf8_to_string();
                    if (nome == null)
                        continue;
                    nome = nome.Substring(1);
                    foreach (var param in paramByName)
                    {
                        if (param.Key.TrimStart('@').Equals(nome, StringComparison.InvariantCultureIgnoreCase))
                        {
                            Bind(conn, stmt, i, param.Value);
                            break;
                        }
                    }
                }

                while ((rc = raw.sqlite3_step(stmt)) == raw.SQLITE_ROW)
                {
                    var readerItem = new ReaderItem();
                    int colunas = raw.sqlite3_column_count(stmt);
                    for (int i = 0; i < colunas; i++)
                    {
                        string campo = raw.sqlite3_column_name(stmt, i).utf8_to_string();
                        readerItem[campo] = ReadColumn(stmt, i);
                    }
                    T item = Activator.CreateInstance<T>();
                    SQLQuery.SetValorCamposEntidade(readerItem, item);
                    lista.Add(item);
                }
                if (rc != raw.SQLITE_DONE)
                    throw SQLiteException.New((SQLite3.Result)rc, raw.sqlite3_errmsg(db).utf8_to_string());
            }
            finally
            {
                raw.sqlite3_finalize(stmt);
            }
            return lista;
        }

        private static object ReadColumn(sqlite3_stmt stmt, int i)
        {
            switch (raw.sqlite3_column_type(stmt, i))
            {
                case raw.SQLITE_INTEGER:
                    return raw.sqlite3_column_int64(stmt, i);
                case raw.SQLITE_FLOAT:
                    return raw.sqlite3_column_double(stmt, i);
                case raw.SQLITE_TEXT:
                    return raw.sqlite3_column_text(stmt, i).utf8_to_string();
                case raw.SQLITE_BLOB:
                    return raw.sqlite3_column_blob(stmt, i).ToArray();
                default:
                    return null;
            }
        }

        /// <summary>
        /// Binds a value the way the connection stores it: booleans and enums as integers, dates
        /// as ticks or as text in the connection's date format.
        /// </summary>
        private static void Bind(SQLiteConnection conn, sqlite3_stmt stmt, int i, object value)
        {
            switch (value)
            {
                case null:
                case DBNull _:
                    raw.sqlite3_bind_null(stmt, i);
                    break;
                case string texto:
                    raw.sqlite3_bind_text(stmt, i, texto);
                    break;
                case bool logico:
                    raw.sqlite3_bind_int64(stmt, i, logico ? 1 : 0);
                    break;
                case byte[] bytes:
                    raw.sqlite3_bind_blob(stmt, i, bytes);
                    break;
                case DateTime data:
                    if (conn.StoreDateTimeAsTicks)
                        raw.sqlite3_bind_int64(stmt, i, data.Ticks);
                    else
                        raw.sqlite3_bind_text(stmt, i, data.ToString(conn.DateTimeStringFormat, CultureInfo.InvariantCulture));
                    break;
                case float _:
                case double _:
                case decimal _:
                    raw.sqlite3_bind_double(stmt, i, Convert.ToDouble(value, CultureInfo.InvariantCulture));
                    break;
                case Enum _:
                case byte _:
                case sbyte _:
                case short _:
                case ushort _:
                case int _:
                case uint _:
                case long _:
                case ulong _:
                    raw.sqlite3_bind_int64(stmt, i, Convert.ToInt64(value, CultureInfo.InvariantCulture));
                    break;
                default:
                    raw.sqlite3_bind_text(stmt, i, value.ToString());
                    break;
            }
        }
    }
}
