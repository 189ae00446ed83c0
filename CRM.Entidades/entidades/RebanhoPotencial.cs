using CRM.Entidades.sincronizador;
using System;
using System.Collections.Generic;
using System.ComponentModel.DataAnnotations;
using System.ComponentModel.DataAnnotations.Schema;

namespace CRM.Entidades.entidades
{
    [Table("REBANHOPOTENCIAL")]
    public class RebanhoPotencial : SyncEntity
    {
        [Key] [Column("IDREBANHOPOTENCIAL")]
        public long IDRebanhoPotencial { get; set; }
        [Column("AREADEALOCACAO")]
        public decimal AreaDeAlocacao { get; set; }
        [Column("DATALEVANTAMENTO")]
        public DateTime DataLevantamento { get; set; }
        [Column("IDAREADEALOCACAO")]
        public long IDAreaDeAlocacao { get; set; }
        [Column("IDCATEGORIAANIMAL")]
        public long IDCategoriaAnimal { get; set; }
        [Column("IDNIVELTECNOLOGICO")]
        public long IDNivelTecnologico { get; set; }
        [Column("IDRACA")]
        public long IDRaca { get; set; }
        [Column("IDTIPOANIMAL")]
        public long IDTipoAnimal { get; set; }
        [Column("MEDIAPRODUCAOLITROS")]
        public string MediaProducaoLitros { get; set; }
        [Column("NUMERODEANIMAIS")]
        public string NumeroDeAnimais { get; set; }
        [Column("POTENCIAL")]
        public string Potencial { get; set; }
        [Column("POTENCIALTOTAL")]
        public decimal PotencialTotal { get; set; }
        [Column("PRODUCAODELITROS")]
        public string ProducaoDeLitros { get; set; }
        [Column("UTILIZAINSEMINACAOARTIFICIAL")]
        public bool UtilizaInseminacaoArtificial { get; set; }
    }
}
