using System.Globalization;
using System.Runtime.CompilerServices;
using Android.Widget;
using com.pelnedex.crm.utils.componentes;

namespace com.pelnedex.crm.utils
{
    /// <summary>
    /// Number fields: decimal places set on a field, reading and writing its text as a decimal.
    /// A CustomFormEditText keeps them in its own attributes (currency included); a plain EditText
    /// keeps the decimal places here and uses the current culture.
    /// </summary>
    public static class EditTextExtensions
    {
        private static readonly ConditionalWeakTable<EditText, object> casasDecimaisCampo = new ConditionalWeakTable<EditText, object>();

        public static void SetCasasDecimais(this EditText campo, int casasDecimais)
        {
            if (campo is CustomFormEditText custom)
            {
                custom.attr_casasDecimais = casasDecimais.ToString();
                custom.Commit();
                return;
            }

            casasDecimaisCampo.AddOrUpdate(campo, casasDecimais);
            var valor = campo.GetDecimal();
            if (valor != null) campo.SetDecimal(valor.Value);
        }

        public static int GetCasasDecimais(this EditText campo)
        {
            if (campo is CustomFormEditText custom) return custom.GetCasasDecimais();
            return casasDecimaisCampo.TryGetValue(campo, out object casas) ? (int)casas : -1;
        }

        public static decimal? GetDecimal(this EditText campo)
        {
            if (campo is CustomFormEditText custom) return custom.GetDecimalValue();
            var texto = campo.Text?.Trim();
            if (string.IsNullOrEmpty(texto)) return null;
            return decimal.TryParse(texto, NumberStyles.Number, CultureInfo.CurrentCulture, out decimal valor) ? valor : (decimal?)null;
        }

        public static void SetDecimal(this EditText campo, decimal valor)
        {
            if (campo is CustomFormEditText custom)
            {
                custom.SetDecimalValue(valor);
                return;
            }
            int casas = campo.GetCasasDecimais();
            campo.Text = casas >= 0 ? valor.ToString("N" + casas, CultureInfo.CurrentCulture) : valor.ToString(CultureInfo.CurrentCulture);
        }
    }
}
