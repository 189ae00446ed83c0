using SQLite;
using System;

namespace com.pelnedex.crm.arquitetura.cm.geral
{
    /// <summary>
    /// Gives the command for the connection type DCConnectionSinc was opened with. The mobile
    /// database is SQLite only: no type (the default) or "SQLITE" keeps the sqlite-net command.
    /// </summary>
    public class DCCommand
    {
        public SQLiteCommand GetDCCommand(SQLiteCommand command, string tpConnection)
        {
            if (string.IsNullOrEmpty(tpConnection) || tpConnection.ToUpper() == "SQLITE")
                return command;

            throw new NotSupportedException("Tipo de conexão não suportado: " + tpConnection);
        }
    }
}
