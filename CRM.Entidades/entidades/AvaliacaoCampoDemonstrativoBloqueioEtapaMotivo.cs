using System.ComponentModel.DataAnnotations;
using System.ComponentModel.DataAnnotations.Schema;
using CRM.Entidades.sincronizador;

namespace CRM.Entidades.entidades
{
    [Table("AVALIACAOCAMPODEMONSTRATIVOBLOQUEIOETAPAMOTIVO")]
    public class AvaliacaoCampoDemonstrativoBloqueioEtapaMotivo : SyncEntity
    {
        [Key] [Column("IDAVALIACAOCAMPODEMONSTRATIVOBLOQUEIOETAPAMOTIVO")]
        public long IDAvaliacaoCampoDemonstrativoBloqueioEtapaMotivo { get; set; }
        [Column("IDAVALIACAOCAMPODEMONSTRATIVOBLOQUEIOETAPA")]
        public long? IDAvaliacaoCampoDemonstrativoBloqueioEtapa { get; set; }
        [Column("MOTIVO")]
        public string Motivo { get; set; }
    }
}
