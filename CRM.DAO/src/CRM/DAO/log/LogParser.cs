/*
 * Extracts the target table and command code from a normalized SQL statement for LogController: 1
 * for INSERT, 2 for UPDATE, 3 for DELETE.
 */
using System;

namespace CRM.DAO.log {

    public class LogParser {

        public string TableName { get; set; }
        public int Command { get; set; }

        public static LogParser Parse(string SQL) {
            LogParser ret = new LogParser();
            //padronizar para facilitar o processamento abaixo
            string sql = SQL.ToUpper().Trim();
            // Each branch blanks out the keywords, turns the clause after the table name into "(",
            // and keeps the text before the first "("; e.g. "DELETE FROM CLIENTES WHERE ID = 1"
            // yields CLIENTES.
            if (sql.Split(' ')[0].Equals("DELETE")) {
                sql = sql.Replace("DELETE", " ");
                sql = sql.Replace("FROM", " ");
                sql = sql.Replace("WHERE", "(");
                sql = sql.Trim();
                ret.TableName = sql.Split('(')[0].Trim();
                ret.Command = 3;
            } else if (sql.Split(' ')[0].Equals("INSERT")) {
                sql = sql.Replace("INSERT", "");
                sql = sql.Replace("INTO", "");
                // "INSERT INTO PEDIDOS (A) VALUES (1)" yields PEDIDOS whether or not a column list
                // follows the name.
                sql = sql.Replace(" VALUES ", " ( ");
                sql = sql.Trim();
                ret.TableName = sql.Split('(')[0].Trim();
                ret.Command = 1;
            } else if (sql.Split(' ')[0].Equals("UPDATE")) {
                sql = sql.Replace("UPDATE", "");
                sql = sql.Replace(" SET ", " ( ");  
                sql = sql.Trim();
                ret.TableName = sql.Split('(')[0].Trim();
                ret.Command = 2;
            } else if (sql.StartsWith("CREATE SEQUENCE")) {
                //nothing to do here
            } else {
                // Any other statement is rejected here.
                throw new ArgumentException();
            }
            return ret;
        }
    }
}
