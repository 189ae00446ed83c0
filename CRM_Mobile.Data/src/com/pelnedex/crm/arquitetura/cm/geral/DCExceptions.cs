using System;

namespace com.pelnedex.crm.arquitetura.cm.geral
{
    /// <summary>
    /// A statement named a column the local database does not have (schema behind the app).
    /// </summary>
    public class DCCampoNaoEncontrado : Exception
    {
        public DCCampoNaoEncontrado(Exception inner) : base(inner.Message, inner) { }
    }

    /// <summary>
    /// A statement named a table the local database does not have (schema behind the app).
    /// </summary>
    public class DCTabelaNaoEncontrada : Exception
    {
        public DCTabelaNaoEncontrada(Exception inner) : base(inner.Message, inner) { }
    }

    /// <summary>
    /// SQLite has no now(): a column default written for another database reached the device.
    /// Keeps the statement and its values for the report.
    /// </summary>
    public class SQLiteDateTimeDefaultNowException : Exception
    {
        public string Sql { get; private set; }
        public object[] Valores { get; private set; }

        public SQLiteDateTimeDefaultNowException(Exception inner, string sql, object[] valores) : base(inner.Message, inner)
        {
            this.Sql = sql;
            this.Valores = valores;
        }
    }
}
