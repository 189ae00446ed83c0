/*
 * Holds one image of an occurrence: both ids, a description and the raw image bytes.
 */
using SQLite;

namespace com.pelnedex.crm.domain.ocorrenciaimagem
{
    public class OcorrenciaImagem
    {
        public long idOcorrencia { get; set; }

        public long idOcorrenciaImagem { get; set; }

        public string descricao { get; set; }

        public byte[] imagem { get; set; }
    }
}
