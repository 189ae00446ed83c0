/*
 * Typed shape of a GraphQL reply: the errors sit at the top level and the result of type T sits
 * under data's Entity member.
 */
using GraphQL.Common.Response;
using System.Collections.Generic;

namespace CRMSync.Client.Models
{
    public class CustomGraphQLResponse<T>
    {
        public CustomGraphQLResponseData<T> Data { get; set; }
        public IEnumerable<GraphQLError> Errors { get; set; }
    }

    public class CustomGraphQLResponseData<T>
    {
        public T Entity { get; set; }
    }
}
