/*
 * Forwards history-saving calls by reflection to an object registered at runtime, so
 * AssignNewInstance must run before SalvarHistoricoFluxo.
 */
using System.Reflection;

namespace CRM_Mobile.Data.com.pelnedex.arquitetura.interfacebo
{
    public class FluxoDeAtividadeAcompanhamentoHistoricoBOImpl
    {
        private static object objetoBO;

        public static void AssignNewInstance<T>(T objetoBOInstance)
        {
            objetoBO = objetoBOInstance;
        }

        public static void SalvarHistoricoFluxo(params object[] parametros)
        {
            // GetDeclaredMethod finds only a method declared on the registered object's own type,
            // not an inherited one.
            var method = objetoBO.GetType().GetTypeInfo().GetDeclaredMethod("SalvarHistoricoFluxo");
            method.Invoke(objetoBO,parametros);
        }
    }
}
