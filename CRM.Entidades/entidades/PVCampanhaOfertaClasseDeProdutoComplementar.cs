using System;
using System.ComponentModel.DataAnnotations;
using System.ComponentModel.DataAnnotations.Schema;
using CRM.Entidades.sincronizador;

namespace CRM.Entidades.entidades
{
    [Table("PVCAMPANHAOFERTACLASSEDEPRODUTOCOMPLEMENTAR")]
    public class PVCampanhaOfertaClasseDeProdutoComplementar : SyncEntity
    {
        [Key] [Column("IDPVCAMPANHAOFERTACLASSEDEPRODUTOCOMPLEMENTAR")]
        public long IDPVCampanhaOfertaClasseDeProdutoComplementar { get; set; }
        [Column("DATAFIMVIGENCIA")]
        public DateTime? DataFimVigencia { get; set; }
        [Column("DATAHORACADASTRO")]
        public DateTime DataHoraCadastro { get; set; }
        [Column("DATAINICIOVIGENCIA")]
        public DateTime? DataInicioVigencia { get; set; }
        [Column("IDCLASSEDEPRODUTO")]
        public long? IDClasseDeProduto { get; set; }
        [Column("IDPVCAMPANHAOFERTA")]
        public long? IDPVCampanhaOferta { get; set; }
        [NotMapped]
        public long IDUsuarioCadastro { get; set; }
        [Column("PCOCPC")]
        public string Pcocpc { get; set; }
    }
}
