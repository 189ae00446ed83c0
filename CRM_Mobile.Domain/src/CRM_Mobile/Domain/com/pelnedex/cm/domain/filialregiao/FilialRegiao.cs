/*
 * Maps a row linking IDFilial to IDRegiao for a period between dataInicioVigencia and
 * dataFimVigencia, each of which is nullable, along with an ERP key.
 */
using System;

namespace CRM_Mobile.Domain.com.pelnedex.cm.domain.filialregiao
{
    public class FilialRegiao
    {
        [SQLite.Column("IDFILIAL")]
        public long? idFilial { get; set; }

        [SQLite.Column("IDREGIAO")]
        public long? idRegiao { get; set; }

        [SQLite.Column("DATAINICIOVIGENCIA")]
        public DateTime? dataInicioVigencia { get; set; }

        [SQLite.Column("DATAFIMVIGENCIA")]
        public DateTime? dataFimVigencia { get; set; }

        [SQLite.Column("CHAVEERP")]
        public string chaveErp { get; set; }

        [SQLite.PrimaryKey]
        [SQLite.Column("IDFILIALREGIAO")]
        public long idFilialRegiao { get; set; } = -1;
    }
}
