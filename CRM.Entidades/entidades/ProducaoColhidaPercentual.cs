using System.ComponentModel.DataAnnotations;
using System.ComponentModel.DataAnnotations.Schema;
using CRM.Entidades.sincronizador;

namespace CRM.Entidades.entidades
{
    [Table("PRODUCAOCOLHIDAPERCENTUAL")]
    public class ProducaoColhidaPercentual : SyncEntity
    {
        [Key] [Column("IDPRODUCAOCOLHIDAPERCENTUAL")]
        public long IDProducaoColhidaPercentual { get; set; }
        [Column("IDPARCEIRO")]
        public long? IDParceiro { get; set; }
        [Column("IDSAFRA")]
        public long? IDSafra { get; set; }
        [Column("IDVINCULOIMOBILIARIO")]
        public long? IDVinculoImobiliario { get; set; }
        [Column("PRODUCAOATUALIZADA")]
        public string Producaoatualizada { get; set; }
        [Column("PRODUCAOCOLHIDA")]
        public string Producaocolhida { get; set; }
        [Column("PRODUCAOPERCENTUAL")]
        public decimal? Producaopercentual { get; set; }
    }
}
