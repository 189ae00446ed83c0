/*
 * A plain holder without sqlite-net attributes: the key starts at -1; IDCotacaoItem,
 * IDEtapaProcesso, IDUsuarioAprovacao and DataHoraAprovacao stay null until set; and EtapaProcesso
 * holds an object beside its IDEtapaProcesso key, with nothing here keeping the two in step.
 */
using System;

namespace CRM_Mobile.Domain.com.pelnedex.cm.domain.cotacao
{
    public class CotacaoBloqueio
    {
        public long IDCotacaoBloqueio { get; set; } = -1;
        public long IDCotacao { get; set; }
        public long? IDCotacaoItem { get; set; }
        public long IDMotivoBloqueioCotacao { get; set; }
        public long? IDEtapaProcesso { get; set; }
        public DateTime DataHoraBloqueio { get; set; }
        public string Situacao { get; set; }
        public long? IDUsuarioAprovacao { get; set; }
        public DateTime? DataHoraAprovacao { get; set; }
        public string Observacao { get; set; }
        public global::com.pelnedex.crm.domain.etapaprocesso.EtapaProcesso EtapaProcesso { get; set; }
    }
}
