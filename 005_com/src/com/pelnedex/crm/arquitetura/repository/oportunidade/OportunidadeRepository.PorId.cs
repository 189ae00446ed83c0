using System.Collections.Generic;
using System.Linq;
using System.Threading.Tasks;
using com.pelnedex.crm.domain.oportunidade;

namespace com.pelnedex.crm.arquitetura.repository.oportunidade
{
    public partial class OportunidadeRepository
    {
        /// <summary>
        /// One opportunity by its id, whatever its funnel and status (-1 turns those filters off).
        /// </summary>
        public Task<List<Oportunidade>> GetOportunidadesSync(long? idOportunidade)
        {
            return GetOportunidadesSync(-1, -1, idOportunidade);
        }

        /// <summary>
        /// The whole opportunity with this id (its products and services folded in); null when
        /// there is none.
        /// </summary>
        public async Task<Oportunidade> getById(long idOportunidade)
        {
            return (await GetOportunidadesSync(idOportunidade))?.FirstOrDefault();
        }
    }
}
