/*
 * Holds a cultura quotation value on a date, with a dollar flag. Unlike its neighbours, no
 * property here has a Column attribute.
 */
using SQLite;
using System;

namespace com.pelnedex.crm.domain.cotacaocultura {
    public class CotacaoCultura {
        
        /// <summary>
        /// Starts at -1, so a new quotation differs from one with key 0.
        /// </summary>
        public long idCotacaoCultura { get; set; } = -1;
        public long idCultura { get; set; }        
        public DateTime dataCotacao { get; set; }        
        public decimal valor { get; set; }        
        public bool dolar { get; set; }

    }
}
