// Stand-in for GraphQL.Client's GraphQLClientOptions (package not served here).
using System;
using System.Net.Http.Headers;
using Newtonsoft.Json;
using Newtonsoft.Json.Serialization;

namespace GraphQL.Client
{
    /// <summary>
    /// Endpoint, media type and JSON settings used to post a GraphQL request. A null EndPoint
    /// posts to the HttpClient's BaseAddress.
    /// </summary>
    public class GraphQLClientOptions
    {
        public Uri EndPoint { get; set; }

        public MediaTypeHeaderValue MediaType { get; set; } = new MediaTypeHeaderValue("application/json");

        public JsonSerializerSettings JsonSerializerSettings { get; set; } = new JsonSerializerSettings
        {
            ContractResolver = new CamelCasePropertyNamesContractResolver()
        };
    }
}
