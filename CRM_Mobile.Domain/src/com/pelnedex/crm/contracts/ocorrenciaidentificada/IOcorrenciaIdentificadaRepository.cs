/*
 * Declares storage for OcorrenciaIdentificada records, tied to an atendimento, safra, optional
 * propriedade and optional plano de plantio. It also exposes the catalogs used to fill them:
 * TipoOcorrencia, OcorrenciaDegenerativa and NivelDeComprometimento. It includes several
 * productivity reads that return nullable decimals, which callers must check for null.
 * recalculaProdutividadeDoProdutor works on a safra and parceiro pair, not on a single record.
 */
using System;
using System.Collections.Generic;
using com.pelnedex.crm.domain.ocorrenciaidentificada;
using com.pelnedex.crm.domain.ocorrenciaimagem;
using com.pelnedex.crm.domain.ocorrenciadegenerativa;
using com.pelnedex.crm.domain.tipoocorrencia;
using com.pelnedex.crm.domain.safra;
using com.pelnedex.crm.domain.produtor;
using com.pelnedex.crm.domain.niveldecomprometimento;
using com.pelnedex.crm.contracts;

namespace com.pelnedex.crm.contracts.ocorrenciaidentificada
{
    public interface IOcorrenciaIdentificadaRepository : IRepository<OcorrenciaIdentificada>
    {
        OcorrenciaIdentificada findOcorrenciaIdentificada(long idOcorrenciaIdentificada);

        bool deleteOcorrenciaIdentificada(long idOcorrenciaIdentificada);

        /// <summary>
        /// Only insert takes idAtendimento; the matching update changes the other fields. Insert
        /// returns a nullable decimal rather than a long.
        /// </summary>
        decimal? insertOcorrenciaIdentificada(long idAtendimento, decimal percentualPerda, long idOcorrenciaDegenerativa, long idSafra, long? idPropriedade, long? idPlanoPlantio, string recomendacao, decimal produtividadeProdutor, decimal? produtPrevista);

        List<NivelDeComprometimento> findNivelComprometimento();

        void updateOcorrenciaIdentificada(long idOcorrenciaIdentificada, decimal percentualPerda, long idOcorrenciaDegenerativa, long idSafra, long? idPropriedade, long? idPlanoPlantio, string recomendacao, decimal produtividadeProdutor, decimal? produtPrevista);

        /// <summary>
        /// This overload changes only the two productivity values. produtivPrevista is required
        /// here but nullable in the full update.
        /// </summary>
        void updateOcorrenciaIdentificada(decimal produtividadeProdutor, decimal produtivPrevista, long idOcorrenciaIdentificada);

        /// <summary>
        /// updateVistoria keys on a vistoria id and sets productivity and area.
        /// </summary>
        void updateVistoria(decimal produtividadeProdutor, decimal area, long idVistoria);

        List<OcorrenciaIdentificada> findOcorrenciasSafraVigentePorProdutor(long idParceiro, DateTime? data, long? idAtendimento);

        List<TipoOcorrencia> findTipoOcorrencia();

        List<OcorrenciaDegenerativa> findOcorrenciaPorTipo(long idTipoDeOcorrencia);

        /// <summary>
        /// The overload taking an ocorrencia degenerativa id filters the types. The parameterless
        /// one returns them all.
        /// </summary>
        List<TipoOcorrencia> findTipoOcorrencia(long idOcorrenciaDegenerativa);

        List<OcorrenciaDegenerativa> findOcorrenciaDegenerativa();

        /// <summary>
        /// Two findProdutividadeDoProdutor overloads differ by their parameter lists. This one can
        /// take an existing record id, and the other adds propriedade, plano de plantio and
        /// areaPlantio.
        /// </summary>
        decimal? findProdutividadeDoProdutor(long idSafra, long idParceiro, DateTime? dataCadastro, long? idOcorrenciaIdentificada);

        decimal? findProdutividadeDoPlanoInsumo(long idSafra, long idParceiro, long? idPropriedade);

        decimal? findProdutividadeDoPlanoPlantio(long idPlanoPlantio);

        List<Produtor> findProdutores(long idSafra);

        /// <summary>
        /// dataCadastro is required here, while the productivity reads take it as nullable.
        /// </summary>
        bool findIsUltimaOcorrenciaIdentificada(long idSafra, long idParceiro, DateTime dataCadastro, long idOcorrenciaIdentificada);

        decimal? findProdutividadeDoProdutor(long idSafra, long? idPropriedade, long? idPlanoPlantio, long idParceiro, DateTime? dataCadastro, decimal areaPlantio);

        void recalculaProdutividadeDoProdutor(long idSafra, long idParceiro);

        List<OcorrenciaImagem> findOcorrenciaImagem(long idOcorrencia);
        /// <summary>
        /// All four ids are required here. The same-named method on IOcorrenciaVistoriaRepository
        /// takes nullable ids and two more.
        /// </summary>
        decimal GetAreaPlantioProdutor(long idParceiro, long idSafra, long idPropriedade, long idTalhao);
    }
}
