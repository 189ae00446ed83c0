/*
 * Loads justification types for the current business group, ordered by description, through one
 * lazily created shared repository instance.
 */
using com.pelnedex.crm.domain.tipodejustificativa;
using System.Collections.Generic;

namespace com.pelnedex.crm.arquitetura.repository.tipodejustificativa
{
    public class TipoDeJustificativaRepository : Repository
    {
        private static TipoDeJustificativaRepository _Instance;
        /// <summary>
        /// Built on first access and then returned unchanged to all callers.
        /// </summary>
        public static TipoDeJustificativaRepository Instance
        {
            get
            {
                if (_Instance == null)
                {
                    _Instance = new TipoDeJustificativaRepository();
                }
                return _Instance;
            }
        }

        public List<TipoDeJustificativa> findTipoJustificativa()
        {
            // A NULL in ATIVO counts as active, so only rows set to something other than 1 are
            // dropped; the group id is the single positional parameter.
            return Select<TipoDeJustificativa>(@"SELECT IDTIPODEJUSTIFICATIVA, 
                                                      CODIGO, 
                                                      DESCRICAO
                                                 FROM TIPODEJUSTIFICATIVA
                                                WHERE (ATIVO = 1 OR ATIVO IS NULL) 
                                                  AND IDGRUPOEMPRESARIAL = ? 
                                                ORDER BY DESCRICAO", global::com.pelnedex.crm.arquitetura.cm.geral.MobileContext.Instance.getIdGrupoEmpresarial());
        }
    }
}
