/*
 * Holds one logged database statement: its text, parameters and parameter types in decimal-keyed
 * dictionaries, a table name, an operation code and an id. setConsulta normalizes the statement's
 * whitespace and memoizes the result in a cache shared by all instances, counting hits and misses
 * in static fields, so a repeated statement skips the regex. The other members are plain
 * accessors.
 */
using System.Collections.Generic;
using System.Text.RegularExpressions;

namespace com.pelnedex.crm.arquitetura.cm.geral
{

    public class DCQueryLog
    {
        /// <summary>
        /// Maps raw statement text to its normalized form; nothing here removes entries, so it
        /// grows with each distinct statement seen.
        /// </summary>
        private static Dictionary<string, string> consultaCache = new Dictionary<string, string>();


        private static long consultaCacheHit = 0;
        private static long consultaCacheMiss = 0;

        private string consulta = "";
        private Dictionary<decimal, object> hParams = new Dictionary<decimal, object>();
        private Dictionary<decimal, object> paramType = new Dictionary<decimal, object>();
        private string tableName;
        private int operation;
        private long id;


        public DCQueryLog()
        {
        }

        public string getConsulta()
        {
            return consulta;
        }

        public void setConsulta(string consulta)
        {
            // The key is the full statement text, so each distinct statement gets its own entry.
            var key = consulta;
            // A null statement throws ArgumentNullException here, since Dictionary keys cannot be
            // null.
            if (consultaCache.ContainsKey(key))
            {
                consultaCacheHit++;
                this.consulta = consultaCache[key];
            }
            else
            {
                // Line breaks and tabs become spaces and any run of whitespace collapses to one
                // space, without trimming the ends; e.g. "SELECT *\n\t FROM  T" becomes "SELECT *
                // FROM T".
                this.consulta = Regex.Replace(consulta.Replace("\n", " ").Replace("\r", " ").Replace("\t", " "),
                    @"\s+", " ");
                consultaCacheMiss++;
                consultaCache.Add(key, this.consulta);
            }
        }

        public Dictionary<decimal, object> getParams()
        {
            return hParams;
        }

        public void setParams(Dictionary<decimal, object> newParams)
        {
            // Keeps the caller's dictionary itself, so later changes the caller makes to it show
            // up here.
            hParams = newParams;
        }

        public Dictionary<decimal, object> getParamType()
        {
            return paramType;
        }

        public void setParamType(Dictionary<decimal, object> newParams)
        {
            paramType = newParams;
        }

        public string getTableName()
        {
            return tableName;
        }

        public void setTableName(string newTable)
        {
            tableName = newTable;
        }

        public int getOperation()
        {
            return operation;
        }

        public void setOperation(int newOp)
        {
            operation = newOp;
        }

        public long getID()
        {
            return id;
        }

        public void setID(long newID)
        {
            id = newID;
        }
    }
}
