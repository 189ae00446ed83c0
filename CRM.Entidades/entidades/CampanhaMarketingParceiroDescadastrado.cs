using CRM.Entidades.sincronizador;
using System;
using System.Collections.Generic;
using System.ComponentModel.DataAnnotations;
using System.ComponentModel.DataAnnotations.Schema;

namespace CRM.Entidades.entidades
{
    [Table("CAMPANHAMARKETINGPARCEIRODESCADASTRADO")]
    public class CampanhaMarketingParceiroDescadastrado : SyncEntity
    {
        [Key] [Column("IDCAMPANHAMARKETINGPARCEIRODESCADASTRADO")]
        public long IDCampanhaMarketingParceiroDescadastrado { get; set; }
    }
}
