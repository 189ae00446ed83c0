using com.pelnedex.crm.arquitetura.cm.geral;
using com.pelnedex.crm.contracts.uniformidade;
using com.pelnedex.crm.domain.uniformidade;
using System;
using System.Collections.Generic;


namespace com.pelnedex.crm.arquitetura.repository.uniformidade
{
    /// <summary>
    /// Repository for uniformity ratings of a business group.
    /// </summary>
    public class UniformidadeRepository : Repository, IUniformidadeRepository
    {
        private static UniformidadeRepository _Instance;

        public static UniformidadeRepository Instance
        {
            get
            {
                if (_Instance == null)
                {
                    _Instance = new UniformidadeRepository();
                }

                return _Instance;
            }
        }

        /// <summary>
        /// Returns only active ratings (ATIVO = 1) of the group, ordered by description, and an
        /// empty list when none match.
        /// </summary>
        public List<Uniformidade> findUniformidades(long idGrupoEmpresarial)
        {
            object[] parameter = new Object[] { idGrupoEmpresarial, 1 };
            return Select<Uniformidade>("SELECT IDUNIFORMIDADE, DESCRICAO FROM UNIFORMIDADE WHERE IDGRUPOEMPRESARIAL = ? AND ATIVO = ?", parameter, " ORDER BY DESCRICAO");
        }

    }
}
