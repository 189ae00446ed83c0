/*
 * Lists active STAND rows (IDSTAND, DESCRICAO) for the group id from MobileContext, sorted by
 * DESCRICAO, through a shared instance that is created the first time it is read.
 */
using System.Collections.Generic;
using com.pelnedex.crm.arquitetura.cm.geral;
using com.pelnedex.crm.contracts.stand;
using com.pelnedex.crm.domain.stand;

namespace com.pelnedex.crm.arquitetura.repository.stand
{
    public class StandRepository : Repository, IStandRepository
    {
        private static StandRepository _Instance;

        public static StandRepository Instance
        {
            get
            {
                if(_Instance == null)
                {
                    _Instance = new StandRepository();
                }
                return _Instance;
            }
        }

        public List<Stand> findStands()
        {
            // The group id fills the one ? placeholder, and the ordering clause is passed as a
            // separate argument.
            return Select<Stand>(@"SELECT IDSTAND, DESCRICAO FROM STAND WHERE IDGRUPOEMPRESARIAL = ? AND ATIVO = 1 ", MobileContext.Instance.getIdGrupoEmpresarial(), @"ORDER BY DESCRICAO");
        }
    }
}
