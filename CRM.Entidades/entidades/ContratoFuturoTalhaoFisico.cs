using System;
using System.ComponentModel.DataAnnotations;
using System.ComponentModel.DataAnnotations.Schema;
using CRM.Entidades.sincronizador;

namespace CRM.Entidades.entidades
{
    [Table("CONTRATOFUTUROTALHAOFISICO")]
    public class ContratoFuturoTalhaoFisico : SyncEntity
    {
        [Key] [Column("IDCONTRATOFUTUROTALHAOFISICO")]
        public long IDContratoFuturoTalhaoFisico { get; set; }
        [Column("CHAVEINTEGRACAO")]
        public string ChaveIntegracao { get; set; }
        [Column("DATAHORAFIMVIGENCIA")]
        public DateTime? DataHoraFimVigencia { get; set; }
        [Column("DATAHORAINICIOVIGENCIA")]
        public DateTime? DataHoraInicioVigencia { get; set; }
        [Column("IDCONTRATOFUTURO")]
        public long? IDContratoFuturo { get; set; }
        [Column("IDTALHAOFISICO")]
        public long? IDTalhaoFisico { get; set; }
        [Column("AREA", TypeName = "NUMERIC")]
        public decimal? Area { get; set; }
    }
}
