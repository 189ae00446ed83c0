/*
 * Mapped row recording a used credit amount under a code, with a flag for whether the amount is in
 * dollars and a registration date.
 */
using SQLite;
using System;

namespace com.pelnedex.crm.domain.controlelimitecredito {
    public class ControleLimiteCredito {

        [Column("IDCONTROLELIMITECREDITO")]
        public long idControleLimiteCredito { get; set; }
        [Column("CODIGO")]
        public string codigo { get; set; }
        [Column("VALORUTILIZADO")]
        public decimal valorUtilizado { get; set; }
        /// <summary>
        /// valorUtilizado holds a single amount, and this flag states its currency.
        /// </summary>
        [Column("DOLAR")]
        public bool dolar { get; set; }
        [Column("DATACADASTRO")]
        public DateTime dataCadastro { get; set; }

    }
}
