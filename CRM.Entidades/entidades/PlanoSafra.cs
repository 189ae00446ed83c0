using System.Collections.Generic;
using System.ComponentModel.DataAnnotations;
using System.ComponentModel.DataAnnotations.Schema;
using CRM.Entidades.sincronizador;

namespace CRM.Entidades.entidades
{
    [Table("PLANOSAFRA")]
    public class PlanoSafra : SyncEntity
    {
        [Key] [Column("IDPLANOSAFRA")]
        public long IDPlanoSafra { get; set; }
        [NotMapped]
        public decimal Area { get; set; }
        [NotMapped]
        public decimal? AreaEmHectare { get; set; }
        [NotMapped]
        public string DescricaoNivelTecnologico { get; set; }
        [NotMapped]
        public List<InsumoPlanejado> ListInsumoPlanejado { get; set; }
        [NotMapped]
        public decimal? PotencialDeCompraTotal { get; set; }
        [NotMapped]
        public decimal? ProducaoTotal { get; set; }
        [NotMapped]
        public string PropriedadeDescricao { get; set; }
        [NotMapped]
        public decimal? QuantidadePotencial { get; set; }
        [NotMapped]
        public string SafraDescricao { get; set; }
        [NotMapped]
        public string UnidadeDeMedida { get; set; }
    }
}
