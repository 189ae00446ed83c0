// Stand-in for GraphQL.Common's GraphQLResponse and GraphQLError (package not served here).
using Newtonsoft.Json.Linq;

namespace GraphQL.Common.Response
{
    /// <summary>
    /// Answer of a GraphQL server: the "data" object and the "errors" list.
    /// </summary>
    public class GraphQLResponse
    {
        public dynamic Data { get; set; }

        public GraphQLError[] Errors { get; set; }

        /// <summary>
        /// Reads one field of "data" (an alias or a field name) as T; null when the field is absent.
        /// </summary>
        public T GetDataFieldAs<T>(string fieldName)
        {
            if (Data is JObject data)
            {
                JToken value = data.GetValue(fieldName);
                if (value == null || value.Type == JTokenType.Null)
                    return default;
                return value.ToObject<T>();
            }
            return default;
        }
    }

    public class GraphQLError
    {
        public string Message { get; set; }
    }
}
