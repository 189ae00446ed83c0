/*
 * Maps a justification row: observation, id, justification type id and name, the linked service
 * record, a start date and a panel flag. IDPainelAtendimentos has no column name of its own.
 */
using System;

namespace com.pelnedex.crm.domain.justificativa
{
    public class Justificativa
    {
        [SQLite.Column("OBSERVACAO")]
        public string observacao { get; set; }

        /// <summary>
        /// Starts at -1 rather than 0 on an object built in code; a value read from the database
        /// replaces it.
        /// </summary>
        [SQLite.Column("IDJUSTIFICATIVA")]
        public long idJustificativa { get; set; } = -1;

        [SQLite.Column("IDTIPODEJUSTIFICATIVA")]
        public long idTipoDeJustificativa { get; set; }

        [SQLite.Column("TIPODEJUSTIFICATIVA")]
        public string tipoDeJustificativa { get; set; }

        [SQLite.Column("IDATENDIMENTO")]
        public long idAtendimento { get; set; }

        [SQLite.Column("DATAINICIO")]
        public DateTime data { get; set; }

        [SQLite.Column("PAINELATENDIMENTOS")]
        public bool PainelAtendimentos { get; set; }

        public long? IDPainelAtendimentos { get; set; }
    }
}
