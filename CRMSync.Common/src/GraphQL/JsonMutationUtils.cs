/*
 * Serializes an object with DefaultConfigs, then strips the quotes around key names. The output is
 * a GraphQL-style input literal rather than strict JSON.
 */
using System.Text.RegularExpressions;
using Newtonsoft.Json;
using CRMSync.Common.Json;

namespace CRMSync.Common.GraphQL
{
    public class JsonMutationUtils
    {
        public static string ToJsonMutation(object source)
        {
            return RemoveQuotesOnKeyNames(JsonConvert.SerializeObject(source, JsonDefaults.DefaultConfigs()));
        }
        private static string RemoveQuotesOnKeyNames(string quotedJson)
        {
            // For example, {"id": 1, "nome": "x"} becomes {id: 1, nome: "x"}, while quoted values
            // are kept.
            return Regex.Replace(quotedJson, "\"([a-zA-Z0-9_]+)\":", "$1:");
        }
    }
}
