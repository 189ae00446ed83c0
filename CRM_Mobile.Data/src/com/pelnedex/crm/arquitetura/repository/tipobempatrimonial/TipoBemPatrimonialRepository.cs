/*
 * Reads the active asset types of the current business group for selection lists, through a lazily
 * created shared instance; findTipoBemPatrimonial binds the group id from MobileContext as the
 * only query parameter.
 */
using com.pelnedex.crm.arquitetura.cm.geral;
using com.pelnedex.crm.contracts;
using com.pelnedex.crm.contracts.tipobempatrimonial;
using com.pelnedex.crm.domain.bempatrimonial;
using com.pelnedex.crm.domain.tipobempatrimonial;
using System.Collections.Generic;

namespace com.pelnedex.crm.arquitetura.repository.tipobempatrimonial
{
    public class TipoBemPatrimonialRepository : Repository<BemPatrimonial>, ITipoBemPatrimonialRepository
    {
        private static TipoBemPatrimonialRepository _Instance;
        /// <summary>
        /// Created on first read and reused afterwards, so every caller shares one repository.
        /// </summary>
        public static TipoBemPatrimonialRepository Instance
        {
            get
            {
                if (_Instance == null)
                {
                    _Instance = new TipoBemPatrimonialRepository();
                }
                return _Instance;
            }
        }

        public List<TipoBemPatrimonial> findTipoBemPatrimonial()
        {
            object[] FiltrosTipoBemPatrimonial = new object[]
            {
                MobileContext.Instance.getIdGrupoEmpresarial()
            };

            // Only rows with ATIVO = 1 are returned; the ordering clause goes to Select as its own
            // argument rather than inside the query text.
            return Select<TipoBemPatrimonial>(@"SELECT IDTIPOBEMPATRIMONIAL, DESCRICAO
                                                  FROM TIPOBEMPATRIMONIAL
                                                  WHERE IDGRUPOEMPRESARIAL = ? 
                                                  AND ATIVO = 1 ", FiltrosTipoBemPatrimonial, "ORDER BY DESCRICAO");
        }
    }
}
