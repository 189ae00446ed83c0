/*
 * Declares an area read and an image read and write for ocorrencia vistoria. A
 * DCEnums.TipoEventoOcorrenciaVistoria value is passed to both image methods.
 */
using com.pelnedex.crm.domain.ocorrenciavistoriaimagem;
using com.pelnedex.crm.utils.enuns;
using System.Collections.Generic;

namespace com.pelnedex.crm.contracts.ocorrenciavistoria
{
    public interface IOcorrenciaVistoriaRepository
    {
        /// <summary>
        /// IDSafra, IDPropriedade and IDTalhao are nullable. IDTalhaoFisico and IDVariedade are
        /// required.
        /// </summary>
        decimal GetAreaPlantioProdutor(long IDParceiro, long? IDSafra, long? IDPropriedade, long? IDTalhao, long IDTalhaoFisico, long IDVariedade);

        /// <summary>
        /// IDOcorrenciaVistoria is nullable.
        /// </summary>
        List<OcorrenciaVistoriaImagem> GetImagensSafra(DCEnums.TipoEventoOcorrenciaVistoria TipoEvento, long? IDOcorrenciaVistoria);

        bool SalvarImagem(OcorrenciaVistoriaImagem entity, DCEnums.TipoEventoOcorrenciaVistoria TipoEvento);
    }
}
