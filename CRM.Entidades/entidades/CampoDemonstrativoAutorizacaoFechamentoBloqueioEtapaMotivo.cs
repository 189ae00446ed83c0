using CRM.Entidades.sincronizador;
using System;
using System.Collections.Generic;
using System.ComponentModel.DataAnnotations;
using System.ComponentModel.DataAnnotations.Schema;

namespace CRM.Entidades.entidades
{
    [Table("CAMPODEMONSTRATIVOAUTORIZACAOFECHAMENTOBLOQUEIOETAPAMOTIVO")]
    public class CampoDemonstrativoAutorizacaoFechamentoBloqueioEtapaMotivo : SyncEntity
    {
        [Key] [Column("IDCAMPODEMONSTRATIVOAUTORIZACAOFECHAMENTOBLOQUEIOETAPAMOTIVO")]
        public long IDCampoDemonstrativoAutorizacaoFechamentoBloqueioEtapaMotivo { get; set; }
    }
}
