using System;
using SQLite;

namespace com.pelnedex.crm.domain.atendimento
{
    /// <summary>
    /// Branch whose agenda alert is due: start date and time and the configured value.
    /// </summary>
    public class ConfigAgendaAlertaAgenda
    {
        [Column("IDFILIAL")]
        public long? IdFilial { get; set; }

        [Column("FILIAL")]
        public string Filial { get; set; }

        [Column("DATAINICIO")]
        public DateTime? DataInicio { get; set; }

        [Column("HORARIOINICIO")]
        public string HorarioInicio { get; set; }

        [Column("VALORPARAMETRO")]
        public string ValorParametro { get; set; }
    }
}
