/*
 * Extends PlantioColheita with a harvest row's optional id and production, two optional link ids
 * and a multiple-or-manual choice. The constructor sets the inherited tipo to 0 on every new
 * instance.
 */
using SQLite;
using com.pelnedex.crm.domain.plantiocolheita;

namespace com.pelnedex.crm.domain.colheita
{
    public class Colheita : PlantioColheita
    {
        [Column("IDPLANTIOCOLHEITA")]
        public long? idColheita { get; set; }

        [Column("PRODUCAO")]
        public decimal? producao { get; set; }

        public bool novo { get; set; }

        public bool excluido { get; set; }

        public bool alterado { get; set; }

        [Column("IDPLANTIOCOLHEITACOMPLEMENTO")]
        public long? IDPlantioColheitaComplemento { get; set; }

        [Column("IDFLUXODEATIVIDADEACOMPANHAMENTO")]
        public long? IDFluxoDeAtividadeAcompanhamento { get; set; }

        public ColheitaMultiplaOuManualEnum? ColheitaMultipla { get; set; }

        public Colheita()
        {
            tipo = 0;
        }
    }
    /// <summary>
    /// A separate projection that maps PRODUCAO to a non-null ProducaoTotal, with plants per metre
    /// and a note.
    /// </summary>
    public class ColheitaOPP
    {
        [Column("PRODUCAO")]
        public decimal ProducaoTotal { get; set; }
        [Column("PLANTASPORMETRO")]
        public decimal PlantasPorMetro { get; set; }
        [Column("OBSERVACAO")]
        public string Observacao { get; set; }
    }
}
