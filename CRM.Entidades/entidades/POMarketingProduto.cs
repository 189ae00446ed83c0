using CRM.Entidades.sincronizador;
using System;
using System.Collections.Generic;
using System.ComponentModel.DataAnnotations;
using System.ComponentModel.DataAnnotations.Schema;

namespace CRM.Entidades.entidades
{
    [Table("POMARKETINGPRODUTO")]
    public class POMarketingProduto : SyncEntity
    {
        [Key] [Column("IDPOMARKETINGPRODUTO")]
        public long IDPOMarketingProduto { get; set; }
    }
}
