using System.Collections.Generic;
using com.pelnedex.crm.arquitetura.cm.geral;
using com.pelnedex.crm.arquitetura.repository.safra;
using com.pelnedex.crm.arquitetura.repository.stand;
using com.pelnedex.crm.domain.cultivar;
using com.pelnedex.crm.domain.estadio;
using com.pelnedex.crm.domain.niveltecnologico;
using com.pelnedex.crm.domain.stand;
using com.pelnedex.crm.domain.tipoplantio;

namespace com.pelnedex.crm.arquitetura.repository.plantiocolheita
{
    /// <summary>
    /// The planting screen's lookups under the names it calls them by.
    /// </summary>
    public partial class PlantioColheitaRepository
    {
        /// <summary>
        /// The planting with this id (null for none or a harvest).
        /// </summary>
        public domain.plantio.Plantio RetornaPlantioColheitaPorID(long? idPlantio)
        {
            return findPlantio(idPlantio ?? -1);
        }

        /// <summary>
        /// Kinds of planting of the crop of the season.
        /// </summary>
        public List<TipoPlantio> AutoCompletarTipoPlantio(long idSafra)
        {
            return SafraRepository.Instance.findTipoDePlantioDaCultura(idSafra);
        }

        /// <summary>
        /// Cultivars of the crop of the season.
        /// </summary>
        public List<Cultivar> AutoCompletarCultivarPorNome(long idSafra)
        {
            return SafraRepository.Instance.findCultivaresDaCultura(idSafra);
        }

        /// <summary>
        /// Active technology levels of the user's company.
        /// </summary>
        public List<NivelTecnologico> AutoCompletarNivelTecnologico()
        {
            return SafraRepository.Instance.findNivelTecnologicoDoGrupo();
        }

        /// <summary>
        /// Active stands of the user's company.
        /// </summary>
        public List<Stand> AutoCompletarStand()
        {
            return StandRepository.Instance.findStands();
        }

        /// <summary>
        /// Active crop stages of the user's company, of every crop.
        /// </summary>
        public List<Estadio> AutoCompletarEstadio()
        {
            return Select<Estadio>(@"SELECT IDESTAGIO, SIGLA, DESCRICAO
                                       FROM ESTAGIO
                                      WHERE IDGRUPOEMPRESARIAL = ? AND ATIVO = 1", MobileContext.Instance.getIdGrupoEmpresarial(), " ORDER BY SIGLA, DESCRICAO");
        }
    }
}
