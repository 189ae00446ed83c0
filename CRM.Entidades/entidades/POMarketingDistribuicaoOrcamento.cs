using CRM.Entidades.sincronizador;
using System;
using System.Collections.Generic;
using System.ComponentModel.DataAnnotations;
using System.ComponentModel.DataAnnotations.Schema;

namespace CRM.Entidades.entidades
{
    [Table("POMARKETINGDISTRIBUICAOORCAMENTO")]
    public class POMarketingDistribuicaoOrcamento : SyncEntity
    {
        [Key] [Column("IDPOMARKETINGDISTRIBUICAOORCAMENTO")]
        public long IDPOMarketingDistribuicaoOrcamento { get; set; }
    }
}
