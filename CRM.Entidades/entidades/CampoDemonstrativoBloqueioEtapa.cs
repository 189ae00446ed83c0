using CRM.Entidades.sincronizador;
using System;
using System.Collections.Generic;
using System.ComponentModel.DataAnnotations;
using System.ComponentModel.DataAnnotations.Schema;

namespace CRM.Entidades.entidades
{
    [Table("CAMPODEMONSTRATIVOBLOQUEIOETAPA")]
    public class CampoDemonstrativoBloqueioEtapa : SyncEntity
    {
        [Key] [Column("IDCAMPODEMONSTRATIVOBLOQUEIOETAPA")]
        public long IDCampoDemonstrativoBloqueioEtapa { get; set; }
        [Column("DATAHORA")]
        public DateTime DataHora { get; set; }
        [Column("IDUSUARIO")]
        public long IDUsuario { get; set; }
    }
}
