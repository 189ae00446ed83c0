// Stand-in for GraphQL.Common's GraphQLRequest (package not served here).
namespace GraphQL.Common.Request
{
    /// <summary>
    /// Body of a GraphQL POST: {"query": ...}.
    /// </summary>
    public class GraphQLRequest
    {
        public string Query { get; set; }
    }
}
