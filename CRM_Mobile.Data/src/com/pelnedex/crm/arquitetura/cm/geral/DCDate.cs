using System;
using System.Globalization;

namespace com.pelnedex.crm.arquitetura.cm.geral
{
    /// <summary>
    /// A date given as text (as screens pass it in extras): read in the device's culture, else
    /// in the invariant culture; text that is no date gives no date. Reads as DateTime?.
    /// </summary>
    public class DCDate
    {
        public DateTime? Valor { get; }

        public DCDate(string data)
        {
            if (DateTime.TryParse(data, CultureInfo.CurrentCulture, DateTimeStyles.None, out var local))
                Valor = local;
            else if (DateTime.TryParse(data, CultureInfo.InvariantCulture, DateTimeStyles.None, out var invariante))
                Valor = invariante;
        }

        public static implicit operator DateTime?(DCDate data) => data?.Valor;
    }
}
