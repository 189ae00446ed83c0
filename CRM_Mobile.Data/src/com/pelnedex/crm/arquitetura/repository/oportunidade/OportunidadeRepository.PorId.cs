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
        /// The whole opportunity with this id (its products and services folded in, its client,
        /// site and contact loaded from their ids as the screen shows them); null when there is
        /// none.
        /// </summary>
        public async Task<Oportunidade> getById(long idOportunidade)
        {
            var oportunidade = (await GetOportunidadesSync(idOportunidade))?.FirstOrDefault();
            if (oportunidade == null)
                return null;
            if (oportunidade.IDParceiro != 0)
                oportunidade.Parceiro = await parceiro.ParceiroRepository.Instance.GetParceiroPorId(oportunidade.IDParceiro) ?? oportunidade.Parceiro;
            if ((oportunidade.IDLocal ?? 0) != 0)
                oportunidade.Local = await local.LocalRepository.Instance.GetLocalPorIdAsync(oportunidade.IDLocal.Value) ?? oportunidade.Local;
            if ((oportunidade.IDContato ?? 0) != 0)
                oportunidade.Contato = await contato.ContatoRepository.Instance.getContatoPorIdAsync(oportunidade.IDContato.Value) ?? oportunidade.Contato;
            return oportunidade;
        }
    }
}
