using SQLite;

namespace CRM.DAO.SQLite
{
    /// <summary>
    /// Opens the local database named by Contexto.ConnectionString (the path of database.db).
    /// SQLiteConnection is a new connection on every read, since callers close and dispose it;
    /// ConexaoSQLiteAsync is one shared connection per database path.
    /// </summary>
    public class ConnectionFactory
    {
        /// <summary>
        /// Dates are kept as text in the layout the EF Core sync client writes, so rows it stored
        /// read back and compare the same way.
        /// </summary>
        private const string FormatoDataHora = "yyyy-MM-dd HH:mm:ss.FFFFFFF";

        private static readonly object Lock = new object();
        private SQLiteAsyncConnection _ConexaoSQLiteAsync;
        private string _CaminhoConexaoAsync;

        public static ConnectionFactory Instance { get; } = new ConnectionFactory();

        private static SQLiteConnectionString ConnectionString
        {
            get
            {
                return new SQLiteConnectionString(Contexto.Instance.ConnectionString,
                    SQLiteOpenFlags.ReadWrite | SQLiteOpenFlags.Create | SQLiteOpenFlags.FullMutex,
                    false, dateTimeStringFormat: FormatoDataHora);
            }
        }

        public SQLiteConnection SQLiteConnection
        {
            get { return new SQLiteConnection(ConnectionString); }
        }

        public SQLiteAsyncConnection ConexaoSQLiteAsync
        {
            get
            {
                lock (Lock)
                {
                    string caminho = Contexto.Instance.ConnectionString;
                    if (_ConexaoSQLiteAsync == null || _CaminhoConexaoAsync != caminho)
                    {
                        _ConexaoSQLiteAsync = new SQLiteAsyncConnection(ConnectionString);
                        _CaminhoConexaoAsync = caminho;
                    }
                    return _ConexaoSQLiteAsync;
                }
            }
        }
    }
}
