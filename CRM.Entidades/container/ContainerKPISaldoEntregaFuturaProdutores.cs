namespace CRM.Entidades.container
{
    public class ContainerKPISaldoEntregaFuturaProdutores
    {
        public decimal? TOTALSALDOMESATUAL { get; set; }
        public decimal? TOTALSALDOMESANTERIOR { get; set; }
        public decimal SALDOMESATUAL { get; set; }
        public decimal? SALDOMESANTERIOR { get; set; }
        public long? IDPARCEIRO { get; set; }
        /// <summary>The balance of this month (0 when none).</summary>
        public decimal TotalSaldoMesAtual => TOTALSALDOMESATUAL ?? 0;
        /// <summary>The balance of the month before (0 when none).</summary>
        public decimal TotalSaldoMesAnterior => TOTALSALDOMESANTERIOR ?? 0;
        /// <summary>
        /// This month's change over the month before, in percent: 100 when only this month has a
        /// balance, 0 when neither has.
        /// </summary>
        public decimal Evolucao => TotalSaldoMesAnterior == 0 ? (TotalSaldoMesAtual == 0 ? 0 : 100) : (TotalSaldoMesAtual - TotalSaldoMesAnterior) / TotalSaldoMesAnterior * 100;
    }
}
