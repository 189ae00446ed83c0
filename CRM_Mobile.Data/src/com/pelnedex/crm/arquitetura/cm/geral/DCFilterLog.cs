using com.pelnedex.crm.arquitetura.repository.dctablename;
using System;
using System.Collections.Generic;
using System.Linq;
using System.Text.RegularExpressions;

namespace com.pelnedex.crm.arquitetura.cm.geral
{
    /// <summary>
    /// Decides which logged statements go to the sync log and reads them: the table, the
    /// operation (1 insert, 2 update, 3 delete), the names of the '?' parameters in order and the
    /// id of the changed row. Only tables the sync knows (rows of DCTABLENAME) are logged.
    /// </summary>
    public class DCFilterLog
    {
        public const int INSERT = 1;
        public const int UPDATE = 2;
        public const int DELETE = 3;

        private static readonly Regex rxInsert = new Regex(@"^\s*INSERT\s+(?:OR\s+\w+\s+)?INTO\s+(\w+)\s*\(([^)]*)\)\s*VALUES\s*\(", RegexOptions.IgnoreCase | RegexOptions.Singleline);
        private static readonly Regex rxUpdate = new Regex(@"^\s*UPDATE\s+(\w+)\s+SET\s+", RegexOptions.IgnoreCase | RegexOptions.Singleline);
        private static readonly Regex rxDelete = new Regex(@"^\s*DELETE\s+FROM\s+(\w+)", RegexOptions.IgnoreCase | RegexOptions.Singleline);
        private static readonly Regex rxParametro = new Regex(@"(\w+)\s*(?:=|<>|!=|>=|<=|>|<|LIKE)\s*\?", RegexOptions.IgnoreCase);

        private readonly HashSet<string> tabelasSincronizadas;
        private readonly Dictionary<string, string> chaves = new Dictionary<string, string>();
        private List<string> paramNames = new List<string>();

        private DCFilterLog()
        {
            var tabelas = DCTableNameRepository.Instance.Select() ?? new List<domain.dctablename.DCTableName>();
            tabelasSincronizadas = new HashSet<string>(tabelas.Where(t => t.tableName != null).Select(t => t.tableName.Trim().ToUpper()));

            foreach (var t in tabelas.Where(t => t.tableName != null && !string.IsNullOrEmpty(t.primaryKey)))
                chaves[t.tableName.Trim().ToUpper()] = t.primaryKey.Trim().ToUpper();
        }

        /// <summary>
        /// A new filter each time, so tables added by the last sync are seen.
        /// </summary>
        public static DCFilterLog getInstance()
        {
            return new DCFilterLog();
        }

        public List<string> getParamNames()
        {
            return paramNames;
        }

        public string getPrimaryKey(string tabela)
        {
            tabela = tabela.Trim().ToUpper();

            if (!chaves.ContainsKey(tabela))
                chaves[tabela] = (DCTableNameRepository.Instance.findPrimaryKey(tabela) ?? "ID" + tabela).ToUpper();

            return chaves[tabela];
        }

        /// <summary>
        /// Reads the statement into the log entry (table, operation, id) and the parameter names,
        /// and tells whether it is to be logged: only with salvaLog, for a table of DCTABLENAME,
        /// and when the changed row's id is among the parameters.
        /// </summary>
        public bool isLogged(DCQueryLog log, bool salvaLog)
        {
            paramNames = new List<string>();

            if (!salvaLog)
                return false;

            string sql = log.getConsulta();
            string tabela;
            int operacao;
            Match m;

            if ((m = rxInsert.Match(sql)).Success)
            {
                tabela = m.Groups[1].Value;
                operacao = INSERT;
                paramNames = m.Groups[2].Value.Split(',').Select(c => c.Trim().ToUpper()).ToList();
            }
            else if ((m = rxUpdate.Match(sql)).Success)
            {
                tabela = m.Groups[1].Value;
                operacao = UPDATE;
                paramNames = NomesDosParametros(sql.Substring(m.Length));
            }
            else if ((m = rxDelete.Match(sql)).Success)
            {
                tabela = m.Groups[1].Value;
                operacao = DELETE;
                paramNames = NomesDosParametros(sql.Substring(m.Length));
            }
            else
                return false;

            tabela = tabela.ToUpper();
            if (!tabelasSincronizadas.Contains(tabela))
                return false;

            var parametros = log.getParams();
            int posicaoChave = paramNames.IndexOf(getPrimaryKey(tabela));
            if (posicaoChave < 0 || parametros == null || !parametros.ContainsKey(posicaoChave + 1) || parametros[posicaoChave + 1] == null)
                return false;

            log.setTableName(tabela);
            log.setOperation(operacao);
            log.setID(Convert.ToInt64(parametros[posicaoChave + 1]));

            return true;
        }

        /// <summary>
        /// The column compared with each '?', in the order the placeholders appear.
        /// </summary>
        private static List<string> NomesDosParametros(string trecho)
        {
            var nomes = new List<string>();
            int inicio = 0;
            int q;

            while ((q = trecho.IndexOf('?', inicio)) >= 0)
            {
                Match m = rxParametro.Matches(trecho.Substring(0, q + 1)).Cast<Match>().LastOrDefault();
                nomes.Add(m != null && m.Index + m.Length == q + 1 ? m.Groups[1].Value.ToUpper() : string.Empty);
                inicio = q + 1;
            }

            return nomes;
        }
    }
}
