using System;
using System.ComponentModel.DataAnnotations;
using System.ComponentModel.DataAnnotations.Schema;
using CRM.Entidades.sincronizador;

namespace CRM.Entidades.entidades
{
    [Table("COTACAOBLOQUEIO")]
    public class CotacaoBloqueio : SyncEntity
    {
        [Key] [Column("IDCOTACAOBLOQUEIO")]
        public long IDCotacaoBloqueio { get; set; }
        [Column("DATAHORAAPROVACAO")]
        public DateTime DataHoraAprovacao { get; set; }
        [Column("DATAHORABLOQUEIO")]
        public DateTime DataHoraBloqueio { get; set; }
        [Column("IDCOTACAO")]
        public long IDCotacao { get; set; }
        [Column("IDCOTACAOITEM")]
        public long IDCotacaoItem { get; set; }
        [Column("IDETAPAPROCESSO")]
        public long IDEtapaProcesso { get; set; }
        [Column("IDMOTIVOBLOQUEIOCOTACAO")]
        public long IDMotivoBloqueioCotacao { get; set; }
        [Column("IDUSUARIOAPROVACAO")]
        public long IDUsuarioAprovacao { get; set; }
        [Column("OBSERVACAO")]
        public string Observacao { get; set; }
        [Column("SITUACAO")]
        public string Situacao { get; set; }
    }
}
