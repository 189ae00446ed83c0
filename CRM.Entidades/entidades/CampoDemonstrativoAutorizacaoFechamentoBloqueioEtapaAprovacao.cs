using CRM.Entidades.sincronizador;
using System;
using System.Collections.Generic;
using System.ComponentModel.DataAnnotations;
using System.ComponentModel.DataAnnotations.Schema;

namespace CRM.Entidades.entidades
{
    [Table("CAMPODEMONSTRATIVOAUTORIZACAOFECHAMENTOBLOQUEIOETAPAAPROVACAO")]
    public class CampoDemonstrativoAutorizacaoFechamentoBloqueioEtapaAprovacao : SyncEntity
    {
        [Key] [Column("IDCAMPODEMONSTRATIVOAUTORIZACAOFECHAMENTOBLOQUEIOETAPAAPROVACAO")]
        public long IDCampoDemonstrativoAutorizacaoFechamentoBloqueioEtapaAprovacao { get; set; }
    }
}
