using System;
using System.Collections.Generic;
using com.pelnedex.crm.domain.planoplantio;

namespace com.pelnedex.crm.contracts.planoplantio
{
	/// <summary>
	/// Contract for planting plans and their inputs. Both insert overloads and both update
	/// overloads share the same leading parameters, so a change to a shared parameter has to be
	/// made in both overloads of the pair.
	/// </summary>
	public interface IPlanoPlantioRepository : IRepository<PlanoPlantio>
	{
		/// <returns>
		/// Deletar um insumo de um plano de plantio.
		/// </returns>
		/// <param name='idInsumoPlanoPlantio'>
		/// O id do insumo plano plantio.
		/// </param>
		bool deleteInsumoPlanoPlantio(long idInsumoPlanoPlantio);

		/// <returns>
		/// Deletar plano de plantio.
		/// </returns>
		/// <param name='idPlanoPlantio'>
		/// O id do plano de plantio.
		/// </param>
		bool deletePlanoPlantio(long idPlanoPlantio);

        /// <summary>
        /// Insere um plano de plantio.
        /// </summary>
        /// <returns>Id do plano de plantio inserido.</returns>
        /// <param name="idsafra">Id da safra.</param>
        /// <param name="idarea">Id da Área.</param>
        /// <param name="area">Área a ser insetida.</param>
        /// <param name="idumarea">Id da unidade de medida da área.</param>
        /// <param name="produtividade">Produtividade do plano.</param>
        /// <param name="idatendimento">Id do atendimento.</param>
        /// <param name="idtipoPlantio">Id do tipo de plantio.</param>
        /// <param name="observacao">Observação.</param>
        /// <param name="dataplantio">Data do plantio.</param>
        /// <param name="datacolheita">Data da colheita.</param>
        /// <param name="idcultivar">Id da cultivar</param>
        /// <param name="descricao">Descrição do plano de plantio.</param>
        /// <param name="idumprod">Id da unidade de medida da produtividade.</param>
		long? insertPlanoPlantio(long idsafra, long idarea, decimal area, long idumarea, decimal produtividade, long idatendimento,
                                 long? idtipoplantio, string observacao, DateTime? dataplantio, DateTime? datacolheita,
                                 long? idcultivar, string descricao, long idumprod, decimal semente, decimal? semeadura,
                                 long idUmSemeadura, long idUmSemeaduraArea, decimal? espacamento, long idUMEspacamento,
                                 string loteSemente, string subloteSemente, string notaSemente, decimal? quantidadeSemente,
                                 DateTime? dataVencSemente, long? idParceiroArrendatario, decimal? quantidadeProducao,
                                 decimal? percentualProducao, decimal? valorArrendamento, DateTime? dataFlorada, decimal? espacamentoLinha, long? idUmQtdProd);

        /// <summary>
        /// Insere um plano de plantio.
        /// </summary>
        /// <returns>Id do plano de plantio inserido.</returns>
        /// <param name="idsafra">Id da safra.</param>
        /// <param name="idarea">Id da Área.</param>
        /// <param name="area">Área a ser insetida.</param>
        /// <param name="idumarea">Id da unidade de medida da área.</param>
        /// <param name="produtividade">Produtividade do plano.</param>
        /// <param name="idatendimento">Id do atendimento.</param>
        /// <param name="idtipoPlantio">Id do tipo de plantio.</param>
        /// <param name="observacao">Observação.</param>
        /// <param name="dataplantio">Data do plantio.</param>
        /// <param name="datacolheita">Data da colheita.</param>
        /// <param name="idcultivar">Id da cultivar</param>
        /// <param name="descricao">Descrição do plano de plantio.</param>
        /// <param name="idumprod">Id da unidade de medida da produtividade.</param>
        long? insertPlanoPlantio(long idsafra, long idarea, decimal area, long idumarea, decimal produtividade, long idatendimento,
                                long? idtipoplantio, string observacao, DateTime? dataplantio, DateTime? datacolheita,
                                long? idcultivar, string descricao, long idumprod, decimal semente, decimal? semeadura,
                                long idUmSemeadura, long idUmSemeaduraArea, decimal? espacamento, long idUMEspacamento, long idUmQtdProd);

        /// <summary>
        /// Atualiza um plano de plantio.
        /// </summary>
        /// <param name="idPlanoPlantio">Id do plano de plantio.</param>
        /// <param name="produtividade">Produtividade do plano.</param>
        /// <param name="idtipoPlantio">Id do tipo de plantio.</param>
        /// <param name="observacao">Observação.</param>
        /// <param name="dataplantio">Data do plantio.</param>
        /// <param name="datacolheita">Data da colheita.</param>
        /// <param name="idcultivar">Id da cultivar</param>
        /// <param name="descricao">Descrição do plano de plantio.</param>
        void updatePlanoPlantio(long idPlanoPlantio, decimal produtividade, long? idtipoplantio, string observacao,
                                DateTime? dataplantio, DateTime? datacolheita, long? idcultivar, string descricao,
                                decimal semente, decimal? semeadura, decimal? espacamento, string loteSemente,
                                string subloteSemente, string notaSemente, decimal? quantidadeSemente,
                                DateTime? dataVencSemente, long? idParceiroArrendatario, decimal? quantidadeProducao,
                                decimal? percentualProducao, decimal? valorArrendamento, DateTime? dataFlorada, decimal? espacamentoLinha);

        /// <summary>
        /// Atualiza um plano de plantio.
        /// </summary>
        /// <param name="idPlanoPlantio">Id do plano de plantio.</param>
        /// <param name="produtividade">Produtividade do plano.</param>
        /// <param name="idtipoPlantio">Id do tipo de plantio.</param>
        /// <param name="observacao">Observação.</param>
        /// <param name="dataplantio">Data do plantio.</param>
        /// <param name="datacolheita">Data da colheita.</param>
        /// <param name="idcultivar">Id da cultivar</param>
        /// <param name="descricao">Descrição do plano de plantio.</param>
        void updatePlanoPlantio(long idPlanoPlantio, decimal produtividade, long? idtipoplantio, string observacao,
                                DateTime? dataplantio, DateTime? datacolheita, long? idcultivar, string descricao,
                                decimal semente, decimal? semeadura, decimal? espacamento);

        /// <summary>
        /// Retorna uma lista de planos de plantio do parceiro.
        /// </summary>
        /// <returns>Lista de plano de plantio.</returns>
        /// <param name="idParceiro">Id do parceiro.</param>
        /// <param name="idPlanoPlantio"></param>
        /// <param name="idPropriedade"></param>
        List<PlanoPlantio> findPlanoPlantio(long idParceiro, long? idPlanoPlantio, long? idPropriedade = null);

        /// <summary>
        /// Retorna a área total dos plano de plantio do parceiro, safra, talhao.
        /// </summary>
        /// <returns>Área total dos planos de plantio.</returns>
        /// <param name="idParceiro">Id do parceiro.</param>
        /// <param name="idSafra">Id da safra.</param>
        /// <param name="idTalhao">Id do talhao.</param>
        /// <param name="idPlanoPlantio">O id do plano.</param>
        decimal findAreaTotalPlanosPlantio(long idParceiro, long idSafra, long idTalhao, long? idPlanoPlantio);

        /// <summary>
        /// Retorna se tem atendimento vinculado ao plano de plantio.
        /// </summary>
        /// <returns>true caso exista atendimento vinculado.</returns>
        /// <param name="idPlanoPlantio">O id do plano de plantio.</param>
        bool findPlanoPlantioTemVinculo(long idPlanoPlantio);

        /// <summary>
        /// Busca os planos de plantio.
        /// </summary>
        /// <param name="idSafra">Id da safra.</param>
        /// <param name="idVinculoImobiliario">Id do vinculo imobiliario.</param>
        /// <returns>Lista de planos de plantio.</returns>
        List<PlanoPlantio> findPlanosDePlantio(long idSafra, long idVinculoImobiliario);

        /// <summary>
        /// Retorna as áreas vinculadas a cultura das safras informadas.
        /// </summary>
        /// <param name="idParceiro">Id do parceiro.</param>
        /// <param name="listSafra">Lista com os Ids das safras.</param>
        /// <returns>Áreas vinculadas às safras, de forma agrupada.</returns>
        List<AreaPlanoPlantio> findAreaCulturaPlanosPlantioAtual(long idParceiro, ref List<string> listSafra);

        /// <summary>
        /// Retorna as Áreas vinculadas da safra localizada logo antes das informadas.
        /// </summary>
        /// <param name="idParceiro">Id do parceiro.</param>
        /// <param name="listSafra">Lista com os Ids das safras anteriores.</param>
        /// <returns>Áreas vinculadas às safras, de forma agrupada.</returns>
        List<AreaPlanoPlantio> findAreaCulturaPlanosPlantioAnterior(long idParceiro, List<string> listSafra);
    }
}
