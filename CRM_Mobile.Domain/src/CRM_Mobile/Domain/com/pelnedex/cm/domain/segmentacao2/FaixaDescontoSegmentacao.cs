/*
 * Maps a discount band from FaixaInicial to FaixaFinal. The band is tied to optional
 * potential-revenue, product-class and process-step ids and is valid between optional start and
 * end dates.
 */
using System;

namespace CRM_Mobile.Domain.com.pelnedex.cm.domain.segmentacao2
{
    public class FaixaDescontoSegmentacao
    {
        /// <summary>
        /// Starts at -1 and carries no PrimaryKey attribute.
        /// </summary>
        [SQLite.Column("idfaixadescontosegmentacao")]
        public long IDFaixaDescontoSegmentacao { get; set; } = -1;

        [SQLite.Column("idpotencialfaturamentoanual")]
        public long? IDPotencialFaturamentoAnual { get; set; }

        [SQLite.Column("idclassedeproduto")]
        public long? IDClasseDeProduto { get; set; }

        [SQLite.Column("idetapaprocesso")]
        public long? IDEtapaProcesso { get; set; }

        [SQLite.Column("faixainicial")]
        public decimal FaixaInicial { get; set; }

        [SQLite.Column("faixafinal")]
        public decimal FaixaFinal { get; set; }

        [SQLite.Column("iniciovigencia")]
        public DateTime? InicioVigencia { get; set; }

        [SQLite.Column("fimvigencia")]
        public DateTime? FimVigencia { get; set; }
    }
}
