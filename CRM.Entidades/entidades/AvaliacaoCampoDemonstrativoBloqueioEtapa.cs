using CRM.Entidades.sincronizador;
using System;
using System.Collections.Generic;
using System.ComponentModel.DataAnnotations;
using System.ComponentModel.DataAnnotations.Schema;

namespace CRM.Entidades.entidades
{
    [Table("AVALIACAOCAMPODEMONSTRATIVOBLOQUEIOETAPA")]
    public class AvaliacaoCampoDemonstrativoBloqueioEtapa : SyncEntity
    {
        [Key] [Column("IDAVALIACAOCAMPODEMONSTRATIVOBLOQUEIOETAPA")]
        public long IDAvaliacaoCampoDemonstrativoBloqueioEtapa { get; set; }
        [Column("DATAHORA")]
        public DateTime DataHora { get; set; }
        [Column("IDUSUARIO")]
        public long IDUsuario { get; set; }
    }
}
