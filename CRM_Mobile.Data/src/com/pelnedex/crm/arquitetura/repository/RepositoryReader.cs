using System;
using System.Collections.Generic;
using System.Data;
using System.Data.Common;
using System.Threading.Tasks;
using com.pelnedex.crm.arquitetura.cm.geral;
using SQLite;

namespace com.pelnedex.crm.arquitetura.repository
{
    /// <summary>
    /// A query and its positional values, run by Repository.ExecuteReader(Async).
    /// </summary>
    public class RepositoryCommand
    {
        public string CommandText { get; set; }
        public List<object> Parameters { get; } = new List<object>();

        /// <summary>
        /// Values bind to the "?" marks in the order they are added.
        /// </summary>
        public void AddParameter(object valor)
        {
            Parameters.Add(valor);
        }
    }

    /// <summary>
    /// Row-by-row reading of a query on the app's connection, for queries whose columns do not map
    /// onto one entity: the rows are read on the shared connection (inside any open transaction)
    /// into a table and handed back as a DbDataReader.
    /// </summary>
    public partial class Repository
    {
        /// <summary>
        /// A query taking bound values (comParametros) keeps its text as written; one without
        /// them is stripped of accents, as Insert and ExecuteScalar do.
        /// </summary>
        public RepositoryCommand PrepareCommand(string sql, bool comParametros)
        {
            return new RepositoryCommand { CommandText = comParametros ? sql : RemoveAcentos(sql) };
        }

        public DbDataReader ExecuteReader(RepositoryCommand comando)
        {
            var tabela = new DataTable();
            var cx = connection;
            using (cx.Lock())
            {
                var stmt = SQLite3.Prepare2(cx.Handle, comando.CommandText);
                try
                {
                    for (int i = 0; i < comando.Parameters.Count; i++)
                        Vincula(stmt, i + 1, comando.Parameters[i]);

                    int colunas = SQLite3.ColumnCount(stmt);
                    for (int c = 0; c < colunas; c++)
                    {
                        string nome = SQLite3.ColumnName16(stmt, c);
                        // Repeated column names keep their first occurrence's name free.
                        tabela.Columns.Add(tabela.Columns.Contains(nome) ? nome + "_" + c : nome, typeof(object));
                    }

                    while (SQLite3.Step(stmt) == SQLite3.Result.Row)
                    {
                        var linha = new object[colunas];
                        for (int c = 0; c < colunas; c++)
                            linha[c] = LeColuna(stmt, c);
                        tabela.Rows.Add(linha);
                    }
                }
                finally
                {
                    SQLite3.Finalize(stmt);
                }
            }
            return tabela.CreateDataReader();
        }

        public Task<DbDataReader> ExecuteReaderAsync(RepositoryCommand comando)
        {
            return Task.Run(() => ExecuteReader(comando));
        }

        private static void Vincula(SQLitePCL.sqlite3_stmt stmt, int indice, object valor)
        {
            switch (valor)
            {
                case null: SQLite3.BindNull(stmt, indice); break;
                case string s: SQLite3.BindText(stmt, indice, s, -1, new IntPtr(-1)); break;
                case bool b: SQLite3.BindInt(stmt, indice, b ? 1 : 0); break;
                case int n: SQLite3.BindInt(stmt, indice, n); break;
                case long l: SQLite3.BindInt64(stmt, indice, l); break;
                case decimal d: SQLite3.BindDouble(stmt, indice, (double)d); break;
                case double db: SQLite3.BindDouble(stmt, indice, db); break;
                case float f: SQLite3.BindDouble(stmt, indice, f); break;
                case DateTime dt: SQLite3.BindText(stmt, indice, dt.ToString("yyyy-MM-ddTHH:mm:ss.fff"), -1, new IntPtr(-1)); break;
                case byte[] bytes: SQLite3.BindBlob(stmt, indice, bytes, bytes.Length, new IntPtr(-1)); break;
                default: SQLite3.BindText(stmt, indice, Convert.ToString(valor), -1, new IntPtr(-1)); break;
            }
        }

        private static object LeColuna(SQLitePCL.sqlite3_stmt stmt, int coluna)
        {
            switch (SQLite3.ColumnType(stmt, coluna))
            {
                case SQLite3.ColType.Integer: return SQLite3.ColumnInt64(stmt, coluna);
                case SQLite3.ColType.Float: return SQLite3.ColumnDouble(stmt, coluna);
                case SQLite3.ColType.Text: return SQLite3.ColumnString(stmt, coluna);
                case SQLite3.ColType.Blob: return SQLite3.ColumnByteArray(stmt, coluna);
                default: return DBNull.Value;
            }
        }

        /// <summary>
        /// The user may sell products that have no price: flagged so (USUARIO.VENDEPRODUTOSEMPRECO)
        /// and a seller on the given date.
        /// </summary>
        public bool VendedorVendeProdutoSemPreco(DateTime data)
        {
            return ExecuteScalar<long>(@"SELECT COUNT(*) FROM USUARIO
                                          WHERE IDUSUARIO = ?
                                            AND COALESCE(VENDEPRODUTOSEMPRECO, 0) = 1
                                            AND DATE(DATAINICIOVIGENCIAVENDEDOR) <= DATE(?)
                                            AND (DATAFIMVIGENCIAVENDEDOR IS NULL OR DATE(DATAFIMVIGENCIAVENDEDOR) >= DATE(?))",
                                       new object[] { MobileContext.Instance.getIdUsuario(), data.ToString("yyyy-MM-dd"), data.ToString("yyyy-MM-dd") }) > 0;
        }

        // Column values of a reader row; NULL gives the type's empty value (null for the
        // nullable ones). AsLong follows the property it fills: null for a long?, a number for a
        // long.
        protected static int AsInt(object valor) => valor == null || valor is DBNull ? 0 : Convert.ToInt32(valor);
        protected static dynamic AsLong(object valor) => valor == null || valor is DBNull ? (long?)null : Convert.ToInt64(valor);
        protected static decimal? AsDecimal(object valor) => valor == null || valor is DBNull ? (decimal?)null : Convert.ToDecimal(valor);
        protected static string AsString(object valor) => valor == null || valor is DBNull ? null : Convert.ToString(valor);
        protected static bool AsBool(object valor) => valor != null && !(valor is DBNull) && Convert.ToInt64(valor) != 0;
    }
}
