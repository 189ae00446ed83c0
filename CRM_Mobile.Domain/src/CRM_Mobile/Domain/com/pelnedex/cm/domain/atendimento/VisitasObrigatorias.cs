using SQLite;

namespace CRM_Mobile.Domain.com.pelnedex.cm.domain.atendimento
{
    /// <summary>
    /// Visits a service requires of a partner and how many were made.
    /// </summary>
    public class VisitasObrigatorias
    {
        [Column("IDSERVICOVISITASOBRIGATORIAS")]
        public long? IDServicoVisitasObrigatorias { get; set; }

        [Column("IDSERVICO")]
        public long IDServico { get; set; }

        [Column("IDPARCEIRO")]
        public long? IDParceiro { get; set; }

        [Column("DESCRICAO")]
        public string descricao { get; set; }

        [Column("NUMEROVISITAS")]
        public int? numeroVisitas { get; set; }

        [Column("QUANTIDADEATENDIMENTO")]
        public int? quantidadeAtendimento { get; set; }

        [Ignore]
        public System.Collections.Generic.List<System.DateTime?> listDataHoraInicio { get; set; }

        /// <summary>
        /// Start of one visit made (a row of the visits of the service), whether the obligation is
        /// in force, until when, and how many visits are still missing.
        /// </summary>
        public System.DateTime? DataHoraInicio { get; set; }

        public bool vigente { get; set; }

        public System.DateTime? dataFimVigencia { get; set; }

        public int visitasFaltantes { get; set; }
    }
}
