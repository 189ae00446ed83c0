/*
 * Builds the finalizarSessaoWithData mutation, serializing the session-end data through
 * JsonMutationUtils and requesting the id, message and success.
 */
using CRMSync.Common.GraphQL;
using CRMSync.Common.Models;
using Serilog;

namespace CRMSync.Client.GraphQL.MutationBuilders
{
    public class FinalizarSessaoMutationBuilderWithData
    {
        private readonly FinalizaSessaoInfo processData;

        public FinalizarSessaoMutationBuilderWithData(FinalizaSessaoInfo processData)
        {
            this.processData = processData;
        }

        public string Build()
        {
            var jsonMutation = JsonMutationUtils.ToJsonMutation(processData);

            return "mutation { result: finalizarSessaoWithData(processData:" + jsonMutation + ") {id,message,success} }";
        }
    }
}
