using System;
using System.ComponentModel.DataAnnotations;
using System.ComponentModel.DataAnnotations.Schema;
using CRM.Entidades.sincronizador;

namespace CRM.Entidades.entidades
{
    [Table("REBANHOPOTENCIAL")]
    public class RebanhoPotencial : SyncEntity
    {
        [Key] [Column("IDREBANHOPOTENCIAL")]
        public long IDRebanhoPotencial { get; set; }
        [Column("AREADEALOCACAO")]
        public decimal AreaDeAlocacao { get; set; }
        [Column("DATAHORACADASTRO")]
        public DateTime? DataHoraCadastro { get; set; }
        [Column("DATALEVANTAMENTO")]
        public DateTime DataLevantamento { get; set; }
        [NotMapped]
        public long IDAreaDeAlocacao { get; set; }
        [Column("IDCATEGORIAANIMAL")]
        public long IDCategoriaAnimal { get; set; }
        [Column("IDNIVELTECNOLOGICO")]
        public long IDNivelTecnologico { get; set; }
        [Column("IDRACA")]
        public long IDRaca { get; set; }
        [Column("IDTALHAOFISICO")]
        public long? IDTalhaoFisico { get; set; }
        [Column("IDTIPOANIMAL")]
        public long IDTipoAnimal { get; set; }
        [Column("IDUSUARIO")]
        public long? IDUsuario { get; set; }
        [Column("MEDIAPRODUCAOLITROS")]
        public decimal MediaProducaoLitros { get; set; }
        [Column("NUMERODEANIMAIS", TypeName = "NUMERIC")]
        public decimal NumeroDeAnimais { get; set; }
        [Column("POTENCIAL", TypeName = "NUMERIC")]
        public decimal Potencial { get; set; }
        [Column("POTENCIALTOTAL", TypeName = "NUMERIC")]
        public decimal PotencialTotal { get; set; }
        [Column("PRODUCAODELITROS")]
        public decimal ProducaoDeLitros { get; set; }
        [Column("UTILIZAINSEMINACAOARTIFICIAL")]
        public bool UtilizaInseminacaoArtificial { get; set; }
    }
}
