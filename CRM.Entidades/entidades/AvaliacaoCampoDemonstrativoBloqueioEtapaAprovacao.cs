using System;
using System.ComponentModel.DataAnnotations;
using System.ComponentModel.DataAnnotations.Schema;
using CRM.Entidades.sincronizador;

namespace CRM.Entidades.entidades
{
    [Table("AVALIACAOCAMPODEMONSTRATIVOBLOQUEIOETAPAAPROVACAO")]
    public class AvaliacaoCampoDemonstrativoBloqueioEtapaAprovacao : SyncEntity
    {
        [Key] [Column("IDAVALIACAOCAMPODEMONSTRATIVOBLOQUEIOETAPAAPROVACAO")]
        public long IDAvaliacaoCampoDemonstrativoBloqueioEtapaAprovacao { get; set; }
        [Column("DADOSCORRECAO")]
        public string DadosCorrecao { get; set; }
        [Column("DATAHORA")]
        public DateTime? DataHora { get; set; }
        [Column("IDAVALIACAOCAMPODEMONSTRATIVOBLOQUEIOETAPA")]
        public long? IDAvaliacaoCampoDemonstrativoBloqueioEtapa { get; set; }
        [Column("IDUSUARIO")]
        public long? IDUsuario { get; set; }
        [Column("SITUACAO")]
        public int? Situacao { get; set; }
        [Column("JUSTIFICATIVA")]
        public string Justificativa { get; set; }
    }
}
