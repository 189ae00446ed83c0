using System;
using System.Collections.Generic;
using System.Linq;
using System.Text.RegularExpressions;
using CRM.Entidades.anotacoes;
using CRM.Entidades.entidades;

namespace CRM.DAO.log
{
    public class DCQueryLog
    {
        public string SQL { get; private set; }
        public string TableName { get; private set; }
        public List<DCQueryLogParameter> Parametros { get; private set; } = new List<DCQueryLogParameter>();
        public int Command { get; private set; }
        public long ID { get; private set; }

        public DCQueryLog(string SQL, Dictionary<string, object> Parametros, string TableName, int Command)
        {
            this.SQL = System.Text.RegularExpressions.Regex.Replace(SQL.Replace("\n", " ").Replace("\r", " ").Replace("\t", " "), @"\s+", " ");

            // Parameter names are read from the original SQL; whitespace normalisation does not
            // change them.
            var MatchesParametrosSQL = Regex.Matches(SQL, @"[@]\w*");

            for (int i = 0; i < MatchesParametrosSQL.Count; i++)
            {
                // The (?!\w) lookahead keeps @ID from also matching the start of @IDCLIENTE. A
                // parameter used twice is replaced everywhere on its first match but is still
                // added once per occurrence.
                this.SQL = Regex.Replace(this.SQL, MatchesParametrosSQL[i].Value + @"(?!\w)", "?");
                AddDCQueryLogParameter(Parametros: Parametros, MatchesParametrosSQL: MatchesParametrosSQL, Index: i);
            }

            this.TableName = TableName;
            this.Command = Command;

            DCQueryLogParameter DCQueryLogParameter_ID = null;
            if (Contexto.Instance.ContextoWeb())
            {
                // The web branch compares names case-sensitively; the other branches compare them
                // upper-cased.
                DCQueryLogParameter_ID = this.Parametros.Where(w => w.Nome.Equals(LogController.Tabelas[TableName])).FirstOrDefault();
            }
            else
            {
                PragmaTableInfo _PragmaTableInfo = new CRM.DAO.dao.PragmaTableInfoDAO().GetPrimaryKeyByTableName(TableName);
                if (_PragmaTableInfo != null)
                {
                    DCQueryLogParameter_ID = this.Parametros.Where(w => w.Nome.ToUpper().Equals(_PragmaTableInfo.name.ToUpper())).FirstOrDefault();

                }
                else
                {
                    DCQueryLogParameter_ID = this.Parametros.Where(w => w.Nome.ToUpper().Equals("ID" + TableName.ToUpper())).FirstOrDefault();
                }
            }

            if (DCQueryLogParameter_ID == null)
            {
                throw new ArgumentException();
            }
            else
            {
                ID = Convert.ToInt64(DCQueryLogParameter_ID.Valor);
            }
        }
        /// <summary>
        /// Looks up the parameter by name ignoring case and throws ArgumentException if it is
        /// absent. The stored name is the one written in the SQL, not the dictionary key.
        /// </summary>
        private void AddDCQueryLogParameter(Dictionary<string, object> Parametros, MatchCollection MatchesParametrosSQL, int Index)
        {
            string Nome = MatchesParametrosSQL[Index].Value.Replace("@", "");

            if (!Parametros.Where(x => x.Key.Equals(Nome, StringComparison.InvariantCultureIgnoreCase)).Any())
                throw new ArgumentException("Parâmetro do SQL [" + Nome + "] não encontrado na lista de parâmetros");

            var NomeOriginal = Parametros.Where(x => x.Key.Equals(Nome, StringComparison.InvariantCultureIgnoreCase)).FirstOrDefault();

            object Valor = NomeOriginal.Value;
            string Tipo = GetTipo(Valor);


            this.Parametros.Add(new DCQueryLogParameter(Nome, Tipo, Valor));
        }
        /// <summary>
        /// Maps the value's runtime type to a label. Null, or a value whose ToString is empty
        /// (including an empty string), is logged as DBNull. Char, sbyte, unsigned integers and any
        /// type not listed, such as Guid, throw TypeLoadException.
        /// </summary>
        string GetTipo(object value)
        {
            if (value == null) { return "DBNull"; }
            if ("".Equals(value.ToString())) { return "DBNull"; }

            switch (value.GetType().FullName)
            {
                case (""):
                case ("System.DBNull"):
                case ("System.Char"):
                case ("System.SByte"):
                case ("System.UInt16"):
                case ("System.UInt32"):
                case ("System.UInt64"):
                    throw new TypeLoadException("Invalid data type");
                case ("System.Object"): { return "Binary"; }
                case ("System.Byte[]"): { return "Binary"; }
                case ("System.Boolean"): { return "Boolean"; }
                case ("System.Byte"): { return "Byte"; }
                case ("System.DateTime"): { return "DateTime"; }
                case ("System.Decimal"): { return "Decimal"; }
                case ("System.Double"): { return "Double"; }
                case ("System.Int16"): { return "Int16"; }
                case ("System.Int32"): { return "Int32"; }
                case ("System.Int64"): { return "Int64"; }
                case ("System.Single"): { return "Single"; }
                case ("System.String"): { return "String"; }
                default:
                    throw new TypeLoadException("Value is of unknown data type");
            }
        }

    }

    public class DCQueryLogParameter
    {
        public string Nome { get; set; }
        /// <summary>
        /// Holds the label returned by GetTipo.
        /// </summary>
        public object Tipo { get; set; }
        public object Valor { get; set; }

        public DCQueryLogParameter(string Nome, object Tipo, object Valor)
        {
            this.Nome = Nome;
            this.Tipo = Tipo;
            this.Valor = Valor;
        }
    }
}
