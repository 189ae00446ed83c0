using System;
using System.Collections.Generic;
using System.Linq;
using com.pelnedex.crm.domain.vinculolocalfilial;

namespace com.pelnedex.crm.arquitetura.repository.vinculolocalfilial
{
    /// <summary>
    /// Site-to-branch distances (VINCULOLOCALFILIAL) that the order's freight uses.
    /// </summary>
    public class VinculoLocalFilialRepository : Repository
    {
        private static VinculoLocalFilialRepository _Instance;
        public static VinculoLocalFilialRepository Instance
        {
            get
            {
                if (_Instance == null)
                {
                    _Instance = new VinculoLocalFilialRepository();
                }
                return _Instance;
            }
        }

        public VinculoLocalFilial GetVinculoLocalFilialPorLocalEFilial(long idLocal, long idFilial)
        {
            return Select<VinculoLocalFilial>(@"SELECT IDVINCULOLOCALFILIAL, IDLOCAL, IDFILIAL, CAST(DISTANCIA AS REAL) AS DISTANCIA
                                                  FROM VINCULOLOCALFILIAL
                                                 WHERE IDLOCAL = ? AND IDFILIAL = ?
                                                 ORDER BY IDVINCULOLOCALFILIAL DESC
                                                 LIMIT 1", new object[] { idLocal, idFilial })?.FirstOrDefault();
        }

        /// <summary>
        /// The distance from the site to the branch, or null when no link holds one.
        /// </summary>
        public decimal? findDistanciaLocalFilial(long idLocal, long idFilial)
        {
            return GetVinculoLocalFilialPorLocalEFilial(idLocal, idFilial)?.Distancia;
        }
    }
}
