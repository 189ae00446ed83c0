/*
 * Maps a potential row per culture. idMaquinaImagem reads the IDCULTURA column, alongside the
 * culture name, a technology index id, an average machine value, a potential quantity and a
 * potential value.
 */
namespace com.pelnedex.crm.domain.maquinapotencial
{
    public class MaquinaPotencial
    {
        [SQLite.Column("IDCULTURA")]
        public long idMaquinaImagem { get; set; }

        [SQLite.Column("CULTURA")]
        public string cultura { get; set; }

        [SQLite.Column("INDICETECNOLOGICOMAQUINA")]
        public long idIndiceTecnologicoMaquina { get; set; }

        [SQLite.Column("VALORMEDIOMAQUINA")]
        public decimal valorMedioMaquina { get; set; }

        [SQLite.Column("QUANTIDADE_POTENCIAL")]
        public decimal quantidadePotencial { get; set; }

        [SQLite.Column("VALOR_POTENCIAL")]
        public decimal valorPotencial { get; set; }
    }
}
