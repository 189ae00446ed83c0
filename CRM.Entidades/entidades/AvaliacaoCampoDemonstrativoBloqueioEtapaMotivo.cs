using CRM.Entidades.sincronizador;
using System;
using System.Collections.Generic;
using System.ComponentModel.DataAnnotations;
using System.ComponentModel.DataAnnotations.Schema;

namespace CRM.Entidades.entidades
{
    [Table("AVALIACAOCAMPODEMONSTRATIVOBLOQUEIOETAPAMOTIVO")]
    public class AvaliacaoCampoDemonstrativoBloqueioEtapaMotivo : SyncEntity
    {
        [Key] [Column("IDAVALIACAOCAMPODEMONSTRATIVOBLOQUEIOETAPAMOTIVO")]
        public long IDAvaliacaoCampoDemonstrativoBloqueioEtapaMotivo { get; set; }
    }
}
