using System;
using SQLite;

namespace com.pelnedex.crm.domain.Titulos
{
    /// <summary>
    /// Receivable listed in the titles consultation: due date, value and days overdue (negative when
    /// not yet due).
    /// </summary>
    public class Titulo
    {
        [Column("DESCRICAO")]
        public string Descricao { get; set; }

        [Column("VALOR")]
        public decimal Valor { get; set; }

        [Column("NUMEROTITULO")]
        public string NumeroTitulo { get; set; }

        [Column("TIPODOCUMENTOCOBRANCA")]
        public string TipoDocumentoCobranca { get; set; }

        [Column("NUMEROPARCELA")]
        public string NumeroParcela { get; set; }

        [Column("DATAVENCIMENTO")]
        public DateTime DataVencimento { get; set; }

        [Column("DATAPAGAMENTO")]
        public DateTime? DataPagamento { get; set; }

        [Column("IDPARCEIRO")]
        public long IDParceiro { get; set; }

        [Column("NOME")]
        public string NomeParceiro { get; set; }

        [Column("DIASATRASO")]
        public int DiasAtraso { get; set; }
    }
}
