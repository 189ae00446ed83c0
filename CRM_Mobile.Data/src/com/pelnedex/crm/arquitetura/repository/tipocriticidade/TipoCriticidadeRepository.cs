/*
 * Lists the active TIPOCRITICIDADE rows, ordered by id, with their registration time, through the
 * shared instance's async select.
 */
using System;
using System.Collections.Generic;
using System.Threading.Tasks;
using com.pelnedex.crm.domain.tipocriticidade;

namespace com.pelnedex.crm.arquitetura.repository.tipocriticidade
{
    public class TipoCriticidadeRepository : Repository
    {
        #region Singleton
        private static TipoCriticidadeRepository _Instance;

        public static TipoCriticidadeRepository Instance
        {
            get
            {
                if (_Instance == null)
                {
                    _Instance = new TipoCriticidadeRepository();
                }
                return _Instance;
            }
        }
        #endregion

        public async Task<List<TipoCriticidade>> GetTipoCriticidadesAsync()
        {
            // COALESCE(TC.ATIVO, 1) treats a null ATIVO as active, so only rows explicitly set to
            // a value other than 1 are left out.
            string cmd = @"SELECT TC.IDTIPOCRITICIDADE AS IDTIPOCRITICIDADE,
                                  TC.DESCRICAO AS DESCRICAO,
                                  TC.ATIVO AS ATIVO,
                                  TC.DATAHORACADASTRO AS DATAHORACADASTRO
                               FROM TIPOCRITICIDADE TC 
                                    WHERE COALESCE(TC.ATIVO,1) = 1
                              ORDER BY TC.IDTIPOCRITICIDADE";

            return await SelectAsync<TipoCriticidade>(cmd);
        }
    }
}
