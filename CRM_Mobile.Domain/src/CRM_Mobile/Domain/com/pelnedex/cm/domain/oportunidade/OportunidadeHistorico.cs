/*
 * A plain holder whose fields are all nullable apart from the key; valor_anterior and valor_atual
 * keep two values as text, and TipoOperacao is a nullable decimal.
 */
using System;

namespace CRM_Mobile.Domain.com.pelnedex.cm.domain.oportunidade
{
    public class OportunidadeHistorico
    {
        public long idoportunidade_historico { get; set; }
        public long? idoportunidade { get; set; }
        public DateTime? Datahora { get; set; }
        public long? idusuario { get; set; }
        public decimal? TipoOperacao { get; set; }
        public string valor_anterior { get; set; }
        public string valor_atual { get; set; }
        public long? idobjeto { get; set; }
    }
}
