using CRM.Entidades.sincronizador;
using System;
using System.Collections.Generic;
using System.ComponentModel.DataAnnotations;
using System.ComponentModel.DataAnnotations.Schema;

namespace CRM.Entidades.entidades
{
    [Table("PLANOSAFRA")]
    public class PlanoSafra : SyncEntity
    {
        [Key] [Column("IDPLANOSAFRA")]
        public long IDPlanoSafra { get; set; }
        [Column("AREA")]
        public decimal Area { get; set; }
        [Column("AREAEMHECTARE")]
        public decimal? AreaEmHectare { get; set; }
        [Column("DESCRICAONIVELTECNOLOGICO")]
        public string DescricaoNivelTecnologico { get; set; }
        [NotMapped]
        public List<InsumoPlanejado> ListInsumoPlanejado { get; set; }
        [Column("POTENCIALDECOMPRATOTAL")]
        public decimal? PotencialDeCompraTotal { get; set; }
        [Column("PRODUCAOTOTAL")]
        public decimal? ProducaoTotal { get; set; }
        [Column("PROPRIEDADEDESCRICAO")]
        public string PropriedadeDescricao { get; set; }
        [Column("QUANTIDADEPOTENCIAL")]
        public decimal? QuantidadePotencial { get; set; }
        [Column("SAFRADESCRICAO")]
        public string SafraDescricao { get; set; }
        [Column("UNIDADEDEMEDIDA")]
        public string UnidadeDeMedida { get; set; }
    }
}
