using CRM.Entidades.sincronizador;
using System;
using System.Collections.Generic;
using System.ComponentModel.DataAnnotations;
using System.ComponentModel.DataAnnotations.Schema;

namespace CRM.Entidades.entidades
{
    [Table("CAMPANHAMARKETINGACAOPARCEIROEMAIL")]
    public class CampanhaMarketingAcaoParceiroEmail : SyncEntity
    {
        [Key] [Column("IDCAMPANHAMARKETINGACAOPARCEIROEMAIL")]
        public long IDCampanhaMarketingAcaoParceiroEmail { get; set; }
    }
}
