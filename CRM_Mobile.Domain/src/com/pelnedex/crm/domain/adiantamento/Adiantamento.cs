/*
 * Holds an advance: amount, date, user and an optional validity window; it has no attributes, so
 * properties map by their own names.
 */
using System;
using SQLite;

namespace com.pelnedex.crm.domain.adiantamento
{
    public class Adiantamento
    {
        public long idAdiantamento { get; set; }
        public DateTime data { get; set; }
        public decimal valor { get; set; }
        public long idUsuario { get; set; }
        public DateTime? dataInicioVigencia { get; set; }
        public DateTime? dataFimVigencia { get; set; }
    }
}
