/*
 * Declares the data-access contract for Plantio and Colheita records, with PlantioColheita as the
 * entity of the base IRepository. Plantings can be written through insertPlantio and
 * updatePlantio, which take every field as a separate argument, or through Salvar(Plantio).
 * Harvests are written through Salvar(Colheita). Every findAreaCultivavelUtilizada overload takes
 * a TipoPlantioColheita and returns a decimal area, narrowed by safra, partner, property, plan or
 * talhão.
 */
using System;
using com.pelnedex.crm.domain.colheita;
using com.pelnedex.crm.domain.plantio;
using com.pelnedex.crm.domain.plantiocolheita;
using com.pelnedex.crm.domain.talhao;
using System.Collections.Generic;

namespace com.pelnedex.crm.contracts.planocolheita
{
    public interface IPlantioColheitaRepository : IRepository<PlantioColheita>
    {
        bool deletePlantio(long idPlantio);

        bool deleteColheita(long idColheita);

        /// <summary>
        /// Returns a nullable long, so callers must check it for null before using it as an id.
        /// </summary>
        long? insertPlantio(long idAtendimento, decimal areaPlantio, long idUmArea, long idUmProd, long idSafra, long? idVinculoImobiliario, long? idPlanoPlantio,
            long? idVariedade, string observacao, long? idNivelTecnologico, decimal? produtividadePrevista, decimal? potencialCompra, long? idTipoDePlantio, DateTime? dataInicial, DateTime? dataFinal, long? IDTalhaoFisico
        , DateTime? PrevisaoColheita, DateTime? DataHoraUltimaAtualizacao);

        /// <summary>
        /// Returns nothing. Unlike insertPlantio, which takes idAtendimento first, this takes
        /// IDAtendimento near the end, so arguments cannot be copied across unchanged.
        /// </summary>
        void updatePlantio(long idPlantio, decimal areaPlantio, long idUmArea, long idUmProd, long idSafra, long? idVinculoImobiliario, long? idPlanoPlantio,
            long? idVariedade, string observacao, long? idNivelTecnologico, decimal? produtividadePrevista, decimal? potencialCompra, long? idTipoDePlantio, DateTime? dataInicial, DateTime? dataFinal, 
            long? IDTalhaoFisico, long IDAtendimento, DateTime? PrevisaoColheita, DateTime? DataHoraUltimaAtualizacao);

        /// <summary>
        /// Overloads are chosen by the safra argument's type: a long selects the id form and a
        /// string selects the description form. The variants also differ in whether they add a
        /// property id.
        /// </summary>
        decimal findAreaCultivavelUtilizada(TipoPlantioColheita Tipo, long idSafra, long idParceiro, long? idPlantioColheita);

        decimal findAreaCultivavelUtilizada(TipoPlantioColheita Tipo, string Safra, long idParceiro, long? idPlantioColheita);

        decimal findAreaCultivavelUtilizada(TipoPlantioColheita Tipo, long idSafra, long idParceiro, long? idPlantioColheita, long idPropriedade);

        decimal findAreaCultivavelUtilizada(TipoPlantioColheita Tipo, string Safra, long idParceiro, long? idPlantioColheita, long idPropriedade);

        decimal findAreaCultivavelUtilizada(TipoPlantioColheita Tipo, long idPlanoCultivo);

        decimal findAreaCultivavelUtilizada(TipoPlantioColheita Tipo, long idPlanoCultivo, long? idColheita);

        /// <summary>
        /// Widest overload: apart from Tipo, every filter is nullable, so each one can be left out
        /// with null.
        /// </summary>
        decimal findAreaCultivavelUtilizada(TipoPlantioColheita Tipo, long? idSafra, string descSafra, long? idParceiro, long? idPropriedade, long? idPlanoCultivo, long? idPlantioColheita, long? idTalhaoFisicoPlanoCultivo);

        Plantio findPlantio(long idPlantio);

        Colheita findColheita(long idColheita);

        List<Plantio> findPlantioDoParceiro(long idParceiro, long? idPropriedade = null);

        List<Colheita> findColheitaDoParceiro(long idParceiro, long? idPropriedade);

        /// <summary>
        /// Takes the type as a plain int rather than a TipoPlantioColheita, and idAtendimento
        /// defaults to null.
        /// </summary>
        List<PlantioColheita> findPlantioDeSafraVigentePorData(long IDPlantioColheita, int tipo, long? IDParceiro, DateTime? DataAtendimento, long idFilial, long idUsuario, long? idAtendimento = null);        

        List<PlantioColheita> findPlantioPorSafra(long idSafra);

        List<Talhao> findTalhoesPorParceiro(long? IDParceiro, long? IDPropriedade, long? IDSafra);

        bool Salvar(Plantio entity);

        /// <summary>
        /// novo is a nullable flag that defaults to null when omitted.
        /// </summary>
        bool Salvar(Colheita entity, bool? novo = null);

        decimal findAreaTalhao(long idTalhao);

        ColheitaOPP GetColheitaAnterior(long IDPropriedade, long IDParceiro, long IDSafra);
    }
}
