using SQLite;

namespace com.pelnedex.crm.domain.oportunidade
{
    /// <summary>
    /// Visits of a partner within its segmentation period.
    /// </summary>
    public class PeriodoSegmentacao
    {
        [Column("IDPARCEIRO")]
        public long? IDParceiro { get; set; }

        [Column("NOME")]
        public string Nome { get; set; }

        [Column("PERIODOSEGMENTACAO")]
        public string Periodo { get; set; }

        [Column("MINDATAINICIO")]
        public string MinDataInicio { get; set; }

        [Column("MAXDATAFIM")]
        public string MaxDataFim { get; set; }

        [Column("DIAS")]
        public int Dias { get; set; }

        [Column("VISITAS")]
        public int Visitas { get; set; }
    }
}
