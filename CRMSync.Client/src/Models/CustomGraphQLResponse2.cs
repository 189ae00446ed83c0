/*
 * GraphQL response whose data is read one named field at a time.
 */
using GraphQL.Common.Response;
using Newtonsoft.Json;
using Newtonsoft.Json.Linq;
using System;

namespace CRMSync.Client.Models
{
    public class CustomGraphQLResponse2 : GraphQLResponse
    {
        public object GetDataFieldAs(string fieldName, Type concreteType)
        {
            // JSON data is converted to the requested type. GetValue returns null for an absent
            // name, so ToObject then throws.
            if (Data is JObject jo)
                return jo.GetValue(fieldName).ToObject(concreteType);

            if (Data != null)
            {
                return Data.GetType().GetProperty(fieldName).GetValue(Data, null);
            }

            return null;
        }
    }
}
