using System;
using System.ComponentModel.DataAnnotations;
using System.ComponentModel.DataAnnotations.Schema;
using CRM.Entidades.sincronizador;

namespace CRM.Entidades.entidades
{
    [Table("POMARKETINGBLOQUEIO")]
    public class POMarketingBloqueio : SyncEntity
    {
        [Key] [Column("IDPOMARKETINGBLOQUEIO")]
        public long IDPOMarketingBloqueio { get; set; }
        [Column("DATAHORASOLICITACAO")]
        public DateTime? Datahorasolicitacao { get; set; }
        [Column("IDPOMARKETINGVERSAO")]
        public long? IDPOMarketingVersao { get; set; }
        [Column("IDREGRAAPROVACAOMARKETING")]
        public long? IDRegraAprovacaoMarketing { get; set; }
        [Column("SITUACAO")]
        public int? Situacao { get; set; }
    }
}
