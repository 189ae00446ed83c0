using SQLite;

namespace com.pelnedex.crm.domain.tipopavimentacao
{
    /// <summary>
    /// Stretch of a trip by kind of road, with the kilometres and the value of the km table.
    /// </summary>
    public class TipoPavimentacao
    {
        [PrimaryKey, Column("IDTIPODEPAVIMENTACAO")]
        public long idTipoPavimentacao { get; set; }

        [Column("TIPO_PAV")]
        public string tipo_pav { get; set; }

        [Column("IDTIPODEVIAGEM")]
        public long? idTipoViagem { get; set; }

        [Column("TIPO_VIAGEM")]
        public string tipo_viagem { get; set; }

        [Column("IDTABELAKM")]
        public long? idTabelaKm { get; set; }

        [Column("IDTABELAKMVIAGEM")]
        public long idTabelaKmViagem { get; set; }

        [Column("IDVIAGEM")]
        public long? idViagem { get; set; }

        [Column("KMPARCIAL")]
        public decimal kmParcial { get; set; }

        [Column("KMTOTAL")]
        public decimal kmTotal { get; set; }

        [Column("VALOR")]
        public decimal? valor { get; set; }

        [Column("VALORPARCIAL")]
        public decimal valorParcial { get; set; }
    }
}
