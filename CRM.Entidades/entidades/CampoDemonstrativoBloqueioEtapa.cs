using System;
using System.ComponentModel.DataAnnotations;
using System.ComponentModel.DataAnnotations.Schema;
using CRM.Entidades.sincronizador;

namespace CRM.Entidades.entidades
{
    [Table("CAMPODEMONSTRATIVOBLOQUEIOETAPA")]
    public class CampoDemonstrativoBloqueioEtapa : SyncEntity
    {
        [Key] [Column("IDCAMPODEMONSTRATIVOBLOQUEIOETAPA")]
        public long IDCampoDemonstrativoBloqueioEtapa { get; set; }
        [Column("DATAHORA")]
        public DateTime DataHora { get; set; }
        [Column("IDCAMPODEMONSTRATIVO")]
        public long? IDCampoDemonstrativo { get; set; }
        [Column("IDREGRAETAPA")]
        public long? IDRegraEtapa { get; set; }
        [NotMapped]
        public long IDUsuario { get; set; }
        [Column("SITUACAO")]
        public int? Situacao { get; set; }
    }
}
