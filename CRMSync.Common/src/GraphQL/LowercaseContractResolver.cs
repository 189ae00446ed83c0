/*
 * Makes Json.NET use the lowercase form of each property name, so IdSync is written as idsync.
 */
using Newtonsoft.Json;
using Newtonsoft.Json.Serialization;

namespace CRMSync.Common.GraphQL
{
    public class LowercaseContractResolver : DefaultContractResolver
    {
        protected override string ResolvePropertyName(string propertyName)
        {
            return propertyName.ToLower();
        }
    }

}
