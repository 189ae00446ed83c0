/*
 * Forwards static calls by reflection to one shared object, which AssignNewInstance must set
 * before either forwarding method runs.
 */
using com.pelnedex.crm.domain;
using System;
using System.Reflection;

namespace com.pelnedex.crm.interfacebo
{
    public class FluxoDeAtividadeAcompanhamentoAtividadeBOImpl
    {
        /// <summary>
        /// Shared by all callers; each assignment replaces the previous object.
        /// </summary>
        private static Object objetoBO;

		public static void AssignNewInstance<T>(T objetoBOInstance) {

            objetoBO = objetoBOInstance;
		}

		public static void SalvarAtividadeAvulsaNoFluxoData(params Object[] parametros)
		{
			objetoBO.GetType().GetTypeInfo().GetDeclaredMethod("SalvarAtividadeAvulsaNoFluxoData");
			// GetDeclaredMethod searches only the runtime type's own members, so an inherited
			// method isn't found and overloads throw.
			objetoBO.GetType().GetTypeInfo().GetDeclaredMethod("SalvarAtividadeAvulsaNoFluxoData").Invoke(objetoBO, parametros);
		}
		public static bool GravaVinculoComFluxoDeAtividadeData(params Object[] parametros)
		{
			objetoBO.GetType().GetTypeInfo().GetDeclaredMethod("GravaVinculoComFluxoDeAtividadeData");

            // The target must return bool, or the unboxing cast throws.
            return (bool)objetoBO.GetType().GetTypeInfo().GetDeclaredMethod("GravaVinculoComFluxoDeAtividadeData").Invoke(objetoBO, parametros);
		}

	}

}
