/*
 * Maps one productivity record row through sqlite-net Column attributes. It ties an area, loss
 * percentage, actual and forecast productivity to a crop season and, optionally, to a plot or
 * property.
 */
using System;
using SQLite;

namespace com.pelnedex.crm.domain.produtividadedoprodutor
{
    public class ProdutividadeDoProdutor
    {
        [Column("PERCENTUALDEPERDA")]
        public decimal percentualDePerda { get; set; }

        [Column("DATACADASTRO")]
        public DateTime dataCadastro { get; set; }

        [Column("ID")]
        public long id { get; set; }

        [Column("TIPO")]
        public string tipo { get; set; }

        [Column("AREA")]
        public decimal area { get; set; }

        /// <summary>
        /// Both location links are nullable, so a record may reference neither, one or both; code
        /// reading them must check HasValue first.
        /// </summary>
        [Column("IDTALHAO")]
        public long? idTalhao { get; set; }

        [Column("IDPROPRIEDADE")]
        public long? idPropriedade { get; set; }

        /// <summary>
        /// Non-nullable, so every record belongs to exactly one season id, 0 if never set.
        /// </summary>
        [Column("IDSAFRA")]
        public long idSafra { get; set; }

        [Column("PRODUTIVIDADEDOPRODUTOR")]
        public decimal produtividadeDoProdutor { get; set; }

        [Column("PREVISAOPRODUTIVIDADE")]
        public decimal previsaoProdutividade { get; set; }

    }
}
