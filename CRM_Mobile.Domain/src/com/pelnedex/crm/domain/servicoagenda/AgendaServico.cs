/*
 * Maps a service tied to an agenda entry, with its description, icon, and opportunity and
 * corrective-action flags.
 */
using SQLite;

namespace com.pelnedex.crm.domain.servicoagenda
{
    public class AgendaServico
    {
        /// <summary>
        /// Starts at -1 rather than 0; since this is the primary key, only one stored row can hold
        /// -1.
        /// </summary>
        [SQLite.PrimaryKey, SQLite.Column("IDAGENDASERVICO")]
        public long IDAgendaServico { get; set; } = -1L;

        [SQLite.Column("IDAGENDA")]
        public long IDAgenda { get; set; }

        [SQLite.Column("IDSERVICO")]
        public long IDServico { get; set; }

        [SQLite.Column("DESCRICAO")]
        public string Descricao { get; set; }

        [SQLite.Column("REQUEROPORTUNIDADE")]
        public bool RequerOportunidade { get; set; }

        [SQLite.Column("ICONE")]
        public string Icone { get; set; }

        [SQLite.Column("ACAO_CORRETIVA")]
        public bool Acao_Corretiva { get; set; }
    }
}
