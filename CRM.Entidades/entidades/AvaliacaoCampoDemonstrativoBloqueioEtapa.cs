using System;
using System.ComponentModel.DataAnnotations;
using System.ComponentModel.DataAnnotations.Schema;
using CRM.Entidades.sincronizador;

namespace CRM.Entidades.entidades
{
    [Table("AVALIACAOCAMPODEMONSTRATIVOBLOQUEIOETAPA")]
    public class AvaliacaoCampoDemonstrativoBloqueioEtapa : SyncEntity
    {
        [Key] [Column("IDAVALIACAOCAMPODEMONSTRATIVOBLOQUEIOETAPA")]
        public long IDAvaliacaoCampoDemonstrativoBloqueioEtapa { get; set; }
        [Column("BLO")]
        public string Blo { get; set; }
        [Column("DATAHORA")]
        public DateTime DataHora { get; set; }
        [Column("IDQUESTIONARIOGERALAPLICADO")]
        public long? IDQuestionarioGeralAplicado { get; set; }
        [Column("IDREGRAETAPA")]
        public long? IDRegraEtapa { get; set; }
        [NotMapped]
        public long IDUsuario { get; set; }
        [Column("SITUACAO")]
        public int? Situacao { get; set; }
    }
}
