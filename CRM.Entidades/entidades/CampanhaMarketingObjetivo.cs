using CRM.Entidades.sincronizador;
using System;
using System.Collections.Generic;
using System.ComponentModel.DataAnnotations;
using System.ComponentModel.DataAnnotations.Schema;

namespace CRM.Entidades.entidades
{
    [Table("CAMPANHAMARKETINGOBJETIVO")]
    public class CampanhaMarketingObjetivo : SyncEntity
    {
        [Key] [Column("IDCAMPANHAMARKETINGOBJETIVO")]
        public long IDCampanhaMarketingObjetivo { get; set; }
        [Column("OBJETIVOSCAMPANHA")]
        public decimal ObjetivosCampanha { get; set; }
        [Column("OBJETIVOSCAMPANHADESCRICAO")]
        public string ObjetivosCampanhaDescricao { get; set; }
        [Column("TIPOOBJETIVOCAMPANHA")]
        public int TipoObjetivoCampanha { get; set; }
        [Column("TIPOOBJETIVOCAMPANHADESCRICAO")]
        public int TipoObjetivoCampanhaDescricao { get; set; }
    }
}
