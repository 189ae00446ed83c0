/*
 * Reads the synchronization time configured for a branch from
 * CONFIGURADORSINCRONIZACAOTEMPOMAXIMOFILIAL, through one shared repository instance reached via
 * Instance. GetByIDFilial passes the branch ID to the inherited Select as the value of the query's
 * single ? marker, then keeps only the first returned row.
 */
using System.Collections.Generic;
using System.Linq;
using com.pelnedex.crm.contracts;
using com.pelnedex.crm.arquitetura.repository;
using com.pelnedex.crm.domain.configuradorsincronizacaotempomaximofilial;
using com.pelnedex.crm.utils.enuns;

namespace CRM_Mobile.Data.com.pelnedex.arquitetura.repository.configuradorsincronizacaotempomaximofilial
{
    public class ConfiguradorSincronizacaoTempoMaximoFilialRepository : Repository<ConfiguradorSincronizacaoTempoMaximoFilial>, IRepository<ConfiguradorSincronizacaoTempoMaximoFilial>
    {
        private static ConfiguradorSincronizacaoTempoMaximoFilialRepository _Instance;

        /// <summary>
        /// Created on first access and reused afterwards, so every caller shares the same
        /// repository object.
        /// </summary>
        public static ConfiguradorSincronizacaoTempoMaximoFilialRepository Instance
        {
            get
            {
                if (_Instance == null)
                {
                    _Instance = new ConfiguradorSincronizacaoTempoMaximoFilialRepository();
                }
                return _Instance;
            }
        }

        public ConfiguradorSincronizacaoTempoMaximoFilial GetByIDFilial(long IDFilial)
        {
            string sSource = @"SELECT CSTP.IDCONFIGURADORSINCRONIZACAOTEMPOMAXIMOFILIAL,
                                  CSTP.IDFILIAL,
                                  CSTP.TEMPOSINCRONIZACAO
                             FROM CONFIGURADORSINCRONIZACAOTEMPOMAXIMOFILIAL CSTP
                            WHERE CSTP.IDFILIAL = ?";

            List<ConfiguradorSincronizacaoTempoMaximoFilial> ls = Select<ConfiguradorSincronizacaoTempoMaximoFilial>(sSource, IDFilial);


            // With several rows for the branch only the first returned is used; with none the
            // type's default comes back, so callers must handle a missing configuration.
            return ls.FirstOrDefault();
        }
    }
}
