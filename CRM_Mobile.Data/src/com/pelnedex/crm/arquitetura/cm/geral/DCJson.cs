using Newtonsoft.Json;

namespace com.pelnedex.crm.arquitetura.cm.geral
{
    public static class DCJson
    {
        /// <summary>
        /// The value as plain JSON text (a list as a JSON array, a string as a JSON string), with
        /// no search wildcards added, for SQLite's json_each / json_extract.
        /// </summary>
        public static string JsonrizeWithoutSearch(this object valor)
        {
            return JsonConvert.SerializeObject(valor);
        }
    }
}
