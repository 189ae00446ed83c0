/*
 * Holds one currency's identifiers, symbol and separators, which DCConfiguracoesMonetarias copies
 * from repository records and turns into NumberFormatInfo settings.
 */
namespace com.pelnedex.crm.arquitetura.cm.geral
{
    public class Moeda
    {
        public long Id { get; set; }
        public long Codigo { get; set; }

        public string Name { get; set; }
        public string Text { get; set; }
        public string Prefixo { get; set; }
        public string SeparadorMilhar { get; set; }
        public string SeparadorDecimal { get; set; }

        /// <summary>
        /// Returns the description, which the formatters store in PerMilleSymbol.
        /// </summary>
        public override string ToString()
        {
            return Text;
        }
    }
}
