using System.Collections.Generic;

namespace CRM.DAO.SQLite
{
    /// <summary>
    /// One row read by ExecuteReader: the column names in select order and their values.
    /// </summary>
    public class ReaderItem
    {
        private readonly Dictionary<string, object> Valores = new Dictionary<string, object>();

        public List<string> Fields { get; } = new List<string>();

        public object this[string Field]
        {
            get { return Valores.TryGetValue(Field, out object valor) ? valor : null; }
            set
            {
                if (!Valores.ContainsKey(Field))
                    Fields.Add(Field);
                Valores[Field] = value;
            }
        }
    }
}
