using System.ComponentModel.DataAnnotations;
using System.ComponentModel.DataAnnotations.Schema;
using CRM.Entidades.sincronizador;

namespace CRM.Entidades.entidades
{
    [Table("HISTORICOPRODUCAOENTREGUE")]
    public class Historicoproducaoentregue : SyncEntity
    {
        [Key] [Column("IDHISTORICOPRODUCAOENTREGUE")]
        public long IDHistoricoproducaoentregue { get; set; }
        [Column("IDCULTURA")]
        public long? IDCultura { get; set; }
        [Column("IDPARCEIRO")]
        public long? IDParceiro { get; set; }
        [Column("PRODUCAOPRIMEIROANO", TypeName = "NUMERIC")]
        public decimal? ProducaoPrimeiroAno { get; set; }
        [Column("PRODUCAOSEGUNDOANO", TypeName = "NUMERIC")]
        public decimal? ProducaoSegundoAno { get; set; }
        [Column("PRODUCAOTERCEIROANO", TypeName = "NUMERIC")]
        public decimal? ProducaoTerceiroAno { get; set; }
    }
}
