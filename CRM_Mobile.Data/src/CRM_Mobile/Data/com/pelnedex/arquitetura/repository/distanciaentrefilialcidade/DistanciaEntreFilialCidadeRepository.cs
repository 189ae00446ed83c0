/*
 * Loads the stored branch-to-city distance rows for a single city from DISTANCIAENTREFILIALCIDADE.
 * The query runs through the Repository base, and the repository is reached through the lazily
 * created Instance property.
 */
using System.Collections.Generic;
using System.Linq;

using com.pelnedex.crm.arquitetura.repository;
using CRM_Mobile.Domain.com.pelnedex.cm.domain.distanciaentrefilialcidade;

namespace CRM_Mobile.Data.com.pelnedex.arquitetura.repository.distanciaentrefilialcidade
{
    public class DistanciaEntreFilialCidadeRepository : Repository
    {
        private static DistanciaEntreFilialCidadeRepository _Instance;
        public static DistanciaEntreFilialCidadeRepository Instance
        {
            get
            {
                if (_Instance == null)
                {
                    _Instance = new DistanciaEntreFilialCidadeRepository();
                }
                return _Instance;
            }
        }

        /// <summary>
        /// The long ID is formatted straight into the SQL text rather than passed as a parameter.
        /// Because it is a long, only digits and a possible minus sign reach the statement. No
        /// ORDER BY is applied, so rows come back in whatever order the database returns.
        /// </summary>
        public List<DistanciaEntreFilialCidade> GetPorIDCidade(long IDCidade)
        {
            string sql = string.Format(@"SELECT 
		                                                                IDDISTANCIAFILIALCIDADE,
		                                                                IDFILIAL,
		                                                                IDCIDADE,
		                                                                DISTANCIA,
		                                                                CIDADEDESCRICAO
	                                                                FROM DISTANCIAENTREFILIALCIDADE
	                                                                WHERE IDCIDADE = {0}", IDCidade);
            return this.Select<DistanciaEntreFilialCidade>(sql);
        }
    }
}
