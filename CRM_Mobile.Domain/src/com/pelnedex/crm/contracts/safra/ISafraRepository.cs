using System;
using System.Collections.Generic;
using com.pelnedex.crm.domain.safra;
using com.pelnedex.crm.domain.pacote;
using com.pelnedex.crm.domain.cultivar;
using com.pelnedex.crm.domain.niveltecnologico;
using com.pelnedex.crm.domain.potencialniveltecnologico;
using com.pelnedex.crm.domain.tipoplantio;
using com.pelnedex.crm.domain.vinculoimobiliario;
using System.Threading.Tasks;

namespace com.pelnedex.crm.contracts.safra
{
    /// <summary>
    /// Contract for harvests (safras), technology levels, packages, cultivars, planting types and
    /// area totals. Several area methods take the same ids in a different order, so check the order
    /// of the arguments at each call.
    /// </summary>
    public interface ISafraRepository : IRepository<Safra>
    {
        #region Safra
        /// <returns>
        /// Retorna a lista de Safras.
        /// </returns>
        /// <param name='idGrupo'>
        /// Retorna o ID do Grupo da Safra.
        /// </param>
        List<Safra> findSafrasDoGrupo(long idGrupo, DateTime? dataInicio, bool moduloPlanoSafra = false, bool vigentes = false);

        /// <returns>
        /// Retorna a lista de Safras.
        /// </returns>
        /// <param name='idGrupo'>
        /// Retorna o ID do Grupo da Safra.
        /// </param>
        Task<List<Safra>> findSafrasDoGrupoAsync(long idGrupo, DateTime? dataInicio, bool vigentes = true);

        /// <returns>
        /// Retorna a lista de Safras.
        /// </returns>
        /// <param name='idGrupo'>
        /// Retorna o ID do Grupo da Safra.
        /// </param>
        List<Safra> findSafrasDoGrupo(long idGrupo);

        /// <returns>
        /// Retorna a lista de safras por grupo e id safra
        /// </returns>
        /// <param name='IDSafra'>
        /// Identificador da safra
        /// </param>
        /// <param name='IDGrupoEmpresarial'>
        /// Identificador do grupo empresarial
        /// </param>
        Task<List<Safra>> findSafrasDoGrupoByIDSafraAsync(long IDGrupoEmpresarial, long? IDSafra = -1, bool Ativas = false);

        /// <returns>
        /// Retorna a lista de Safras Ativas.
        /// </returns>
        /// <param name='idGrupo'>
        /// Retorna o ID do Grupo da Safra.
        /// </param>
        /// <param name='idAcompanhamentoSafra'>
        /// Retorna o ID da AcompanhamentoSafra para saber a moeda.
        /// </param>
        List<Safra> findSafrasDoAcompanhamento(long idGrupo, long idAcompanhamentoSafra);
        #endregion

        #region Nivel Tecnologico
        /// <returns>
        /// Retorna a lista de Nivel.
        /// </returns>
        /// <param name='incluiInativos'>
        /// Inclui os niveis tecnologicos inativos.
        /// </param>
        List<NivelTecnologico> findNivelTecnologicoDoGrupo(bool incluiInativos = false);
        #endregion

        #region Safra Nivel Tecnologico Preco
        /// <returns>
        /// Retorna a lista de Safras. Se Safra Informada, verifica se Safra esta presente na regra de comissão
        /// </returns>
        /// <param name='IDSafra'>
        /// Retorna o ID da Safra.
        /// </param>
        List<NivelTecnologico> GetNivelTecnologicoParamSafra(long? IDSafra);
        #endregion

        #region Potencial Nivel Tecnologico
        /// <returns>
        /// Retorna o Pacote do Nivel Tecnologico atraves do ID da safra e nivel.
        /// </returns>
        /// <param name='idSafra'>
        /// Retorna o ID da Safra.
        /// </param>
        /// <param name='idNivelTec'>
        /// Retorna o ID do Nivel Tecnologico.
        /// </param>
        List<PotencialNivelTecnologico> findPacoteDoNivelTec(long idSafra, long idNivelTec);
        /// <summary>
        /// This overload returns only an optional package id instead of a list. The extra argument
        /// idParceiroTec is what separates it from the list overload.
        /// </summary>
        long? findPacoteDoNivelTec(long idSafra, long idNivelTec, long idParceiroTec);        
        #endregion

        #region PacoteS
        /// <returns>
        /// Retorna a lista de pacotes permitidos por descrição.
        /// </returns>
        /// <param name='idSafra'>
        /// Retorna o ID da Safra.
        /// </param>
        List<Pacote> findPacotesPorDescricao(long idSafra, long? idNivelTecnologico, DateTime? dataAtendimento, string Nome = "");
        #endregion
        
        #region Cultivar
        /// <returns>
        /// Retorna os Cultivares da Cultura.
        /// </returns>
        /// <param name='idSafra'>
        /// Retorna o ID da Safra.
        /// </param>
        /// <param name='idCultivar'>
        /// Retorna o ID do cultivar.
        /// </param>
        /// <param name='IDParceiro'>
        /// Retorna o ID do Parceiro.
        /// </param>
        /// <param name="IDTalhaoFisico">Id do talhao.</param>
        List<Cultivar> findCultivaresDaCultura(long idSafra, long? idCultivar = null, long? IDParceiro = null, long? IDTalhaoFisico = null);
        #endregion

        #region TipoPlantio
        /// <returns>
        /// Retorna o Tipo de Plantio de Cultura.
        /// </returns>
        /// <param name='idSafra'>
        /// Retorna o ID da Safra.
        /// </param>
        /// <param name='idTipoPlantio'>
        /// Retorna o ID do tipo de Plantio.
        /// </param>
        List<TipoPlantio> findTipoDePlantioDaCultura(long idSafra, long? idTipoPlantio = null);
        #endregion

        #region Busca Safra Tem Ocorrencia e Tem Vistoria
        /// <returns>
        /// Retorna se existe Ocorrencia.
        /// </returns>
        /// <param name='idSafra'>
        /// Id da safra.
        /// <param name='idParceiro'>
        /// Id do parceiro.
        bool findSafraTemOcorrencia(long idSafra, long idParceiro);

        /// <returns>
        /// Retorna se existe Vistoria.
        /// </returns>
        /// <param name='idSafra'>
        /// Id da safra.
        /// <param name='idParceiro'>
        /// Id do parceiro.
        bool findSafraTemVistoria(long idSafra, long idParceiro);
        #endregion

        #region area
        /// <returns>
        /// Retorna a área cultivavel utilizada.
        /// </returns>
        /// <param name='idParceiro'>
        /// Id do parceiro.
        /// <param name='idSafra'>
        /// Id da safra.
        /// <param name='idVinculoImobiliario'>
        /// Id do vinculo imobiliário.
        /// <param name='iDPlanoInsumo'>
        /// Id do plano de insumos.
        decimal findAreaCultivavelUtilizada(long idParceiro, long idSafra, long idVinculoImobiliario, long iDPlanoInsumo);

        /// <returns>
        /// Retorna a área cultivavel utilizada.
        /// </returns>
        /// <param name='idParceiro'>
        /// Id do parceiro.
        /// <param name='safra'>
        /// As safras.
        /// <param name='idVinculoImobiliario'>
        /// Id do vinculo imobiliario.
        /// <param name='iDPlanoInsumo'>
        /// Id do plano de safra.
        decimal findAreaCultivavelUtilizada(long idParceiro, string safra, long idVinculoImobiliario, long iDPlanoInsumo);

        /// <returns>
        /// Retorna a area cultivada.
        /// </returns>
        /// <param name='idParceiro'>
        /// Id do parceiro.
        /// <param name='idSafra'>
        /// Id da safra.
        /// <param name='idPropriedade'>
        /// Id da propriedade.
        decimal findAreaPlanoInsumos(long idSafra, long idParceiro, long? idPropriedade);

        /// <returns>
        /// Retorna a área já utilizada do parceiro selecionada na data do atendimento.
        /// </returns>
        /// <param name='IDParceiro'>
        /// Id do parceiro.
        /// <param name='IDSafra'>
        /// Id da safra.
        /// <param name='IDPropriedade'>
        /// Id da propriedade.
        decimal GetAreaCultivavelUtilizada(long IDParceiro, long IDSafra, long IDPropriedade);

        /// <returns>
        /// Retorna a área cultivável de acordo com o id ddo parceiro.
        /// </returns>
        /// <param name='IDParceiro'>
        /// Retorna o ID do Parceiro Grupo.
        /// </param>
        decimal GetAreaCultivavelPorParceiro(long IDParceiro);

        /// <returns>
        /// Retorna uma lista para o parceiro selecionado na data. A lista existe apenas se há plano de insumos cuja área totalize a área do vínculo para o plano ou somente naquele talhão de vínculo vinculado.
        /// </returns>
        /// <param name='IDPropriedade'>
        /// Id da propriedade.
        /// <param name='IDParceiro'>
        /// Id do parceiro.
        VinculoImobiliario GetAreasVinculadas(long IDPropriedade, long IDParceiro);

        /// <returns>
        /// Retorna a área total vinculada para o atendimento na safra.
        /// </returns>
        /// <param name='IDParceiro'>
        /// Id do parceiro.
        /// <param name='IDSafra'>
        /// Id da safra.
        /// <param name='IDPropriedade'>
        /// Id da propriedade.
        /// <param name='IDPlanoInsumo'>
        /// Id do plano de insumos.
        decimal GetAreaTotalVinculada(long IDParceiro, long IDSafra, long IDPropriedade, long IDPlanoInsumo);

        /// <returns>
        /// Retorna a área cultivável de vinculo do parceiro atual.
        /// </returns>
        /// <param name='IDParceiro'>
        /// Retorna o ID do parceiro.
        /// </param>
        /// <param name='VerificaInferiores'>
        /// Se = True: verifica a soma da área das propriedades inferiores do parceiro.
        /// Se = False: verifica a área da propriedade atual do parceiro.
        /// </param>
        decimal GetAreaTotalPropriedadePorParceiro(long IDParceiro, bool VerificaInferiores);

        /// <returns>
        /// Retorna a área total utilizada em planos de safra para o parceiro nesta safra.
        /// </returns>
        /// <param name='IDParceiro'>
        /// Id do parceiro.
        /// <param name='IDSafra'>
        /// Id da safra.
        decimal GetAreaTotalUtilizada(long IDParceiro, long IDSafra);
        #endregion

        /// <returns>
        /// Busca o pacote na safra. Se IDNivelTecnologico for null, busca o pacote padrão.
        /// <param name='IDSafra'>
        /// Id da safra.
        /// <param name='IDNivelTecnologico'>
        /// O id do nivel tecnologico.
        Pacote GetPacotePorSafra(long IDSafra, long? IDNivelTecnologico);

        /// <returns>
        /// Busca o pacote na safra pelo nivel tecnologico.
        /// <param name='IDSafra'>
        /// Id da safra.
        /// <param name='IDNivelTecnologico'>
        /// O id do nivel tecnologico.
        Pacote GetPacotePorSafraParceiroENivelTecnologico_Insumos(long IDSafra, long IDNivelTecnologico);

        /// <returns>
        /// Retorna o valor da area cultivavel consumida por atendimento.
        /// </returns>
        /// <param name='idParceiro'>
        /// Id do parceiro.
        /// <param name='idSafra'>
        /// Id da safra.
        /// <param name='idAtendimento'>
        /// Id do atendimento.
        /// <param name='idVinculoImobiliario'>
        /// Id do vinculo imobiliario.
        decimal AreaCultivavelConsumida(long idParceiro, long idSafra, long idAtendimento, long idVinculoImobiliario);

        /// <returns>
        /// Retorna um cultivar
        /// </returns>
        /// <param name='idCultivar'>
        /// O id do cultivar.
        Cultivar findCultivar(long idCultivar);
    }
}
