/*
 * Reads federative units for full lists and single lookups through a lazily created single
 * instance, ordering results by SIGLA through the order clause passed as Select's third argument.
 */
using System;
using System.Collections.Generic;
using com.pelnedex.crm.domain.unidadefederativa;
using com.pelnedex.crm.contracts.unidadefederativa;
using System.Linq;
using System.Threading.Tasks;

namespace com.pelnedex.crm.arquitetura.repository.unidadefederativa
{
    using com.pelnedex.crm.utils;

    public class UnidadeFederativaRepository : Repository<UnidadeFederativa>, IUnidadeFederativaRepository
    {
        private static UnidadeFederativaRepository _Instance;
        public static UnidadeFederativaRepository Instance
        {
            get
            {
                if (_Instance == null)
                {
                    _Instance = new UnidadeFederativaRepository();
                }
                return _Instance;
            }
        }
    
        /// <summary>
        /// Returns every federative unit; the async version below runs the same query text.
        /// </summary>
        public List<UnidadeFederativa> findUnidadeFederativa()
        {
            return Select<UnidadeFederativa>(@"SELECT IDUNIDADEFEDERATIVA, UF.SIGLA, UF.DESCRICAO 	FROM UNIDADEFEDERATIVA UF ", null, " ORDER BY UF.SIGLA ");
        }

        public async Task<List<UnidadeFederativa>> findUnidadeFederativaAsync()
        {
            return await base.SelectAsync<UnidadeFederativa>(@"SELECT IDUNIDADEFEDERATIVA, UF.SIGLA, UF.DESCRICAO 	FROM UNIDADEFEDERATIVA UF ", null, " ORDER BY UF.SIGLA ");
        }

        /// <summary>
        /// The inner join with CIDADE means a unit with no city rows returns null. A unit with
        /// several cities yields one row per city, of which the first is returned.
        /// </summary>
        public UnidadeFederativa findUnidadeFederativa(decimal? unidadeFederativa)
        {
            Object[] parametros = { unidadeFederativa};
            return Select<UnidadeFederativa>(@"SELECT UF.IDUNIDADEFEDERATIVA, UF.SIGLA, UF.DESCRICAO 	FROM UNIDADEFEDERATIVA UF 
                    INNER JOIN CIDADE ON (CIDADE.IDUNIDADEFEDERATIVA = UF.IDUNIDADEFEDERATIVA) 
						WHERE UF.IDUNIDADEFEDERATIVA = ?", parametros, " ORDER BY UF.SIGLA ").FirstOrDefault();
        }
    }
}
