using CRM.Entidades.sincronizador;
using System;
using System.Collections.Generic;
using System.ComponentModel.DataAnnotations;
using System.ComponentModel.DataAnnotations.Schema;

namespace CRM.Entidades.entidades
{
    [Table("AVALIACAOCAMPODEMONSTRATIVOBLOQUEIOETAPAAPROVACAO")]
    public class AvaliacaoCampoDemonstrativoBloqueioEtapaAprovacao : SyncEntity
    {
        [Key] [Column("IDAVALIACAOCAMPODEMONSTRATIVOBLOQUEIOETAPAAPROVACAO")]
        public long IDAvaliacaoCampoDemonstrativoBloqueioEtapaAprovacao { get; set; }
    }
}
