/*
 * Reads the ICMS rate between an origin state and a destination state from ICMSPORESTADO through
 * one lazily created shared instance.
 */
using System;
using com.pelnedex.crm.arquitetura.cm.geral;

namespace com.pelnedex.crm.arquitetura.repository.icms
{
    public class IcmsRepository : Repository
    {
        private static IcmsRepository _Instance;
        public static IcmsRepository Instance
        {
            get
            {
                if (_Instance == null)
                {
                    _Instance = new IcmsRepository();
                }
                return _Instance;
            }
        }
        public decimal IcmsEntreEstados(long idUFSaida, long idUFDestino)
        {
           // Only active rows count, and a null ATIVO counts as active. The order of the arguments
           // matters: swapping the two state IDs reads the reverse direction's rate.
           return ExecuteScalar<decimal>(@"SELECT ICMS
                           FROM ICMSPORESTADO
                          WHERE COALESCE(ATIVO, 1) = 1
                            AND IDUNIDADEFEDERATIVAORIGEM = ?
                            AND IDUNIDADEFEDERATIVADESTINO = ?", 
                            new Object[] { idUFSaida, idUFDestino });
        }
    }
}
