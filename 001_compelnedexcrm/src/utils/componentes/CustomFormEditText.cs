using System;
using System.Globalization;
using Android.Content;
using Android.Runtime;
using Android.Util;
using Android.Widget;
using com.pelnedex.crm.arquitetura.cm.geral;

namespace com.pelnedex.crm.utils.componentes
{
    /// <summary>
    /// Form field with the attributes the form validation and the screens read (required, validation
    /// kind, max length, decimal places, currency). Drops its error message on any text change.
    /// Commit applies the decimal/currency attributes to the text shown.
    /// </summary>
    public class CustomFormEditText : EditText
    {
        public bool attr_isRequired = false;
        public string attr_validation;
        public int attr_maxLength = int.MaxValue;
        public string attr_casasDecimais;
        public bool attr_isMonetario = false;
        public Moeda attr_monetarioMoeda;
        public bool attr_monetarioExibirSimbolo = true;
        public TipoMonetario attr_monetarioTipoMonetario = TipoMonetario.PADRAO;
        public bool attr_isOcultarPontosMilhar = false;
        public int attr_labelLevel = 1;
        public object attr_viewValue;
        /// <summary>Set on the fields the dynamic inputs build; the form validation skips them.</summary>
        public bool CampoDinamico;

        public CustomFormEditText(Context context) : this(context, null) { }

        public CustomFormEditText(Context context, IAttributeSet attrs) : this(context, attrs, 0) { }

        public CustomFormEditText(Context context, IAttributeSet attrs, int defStyleAttr) : base(context, attrs, defStyleAttr)
        {
            if (attrs != null)
            {
                // Obtem os atributos do componente customizados
                Android.Content.Res.TypedArray typedArray = context.Theme.ObtainStyledAttributes(attrs, Resource.Styleable.FormCustomInput, 0, 0);
                try
                {
                    attr_isRequired = typedArray.GetBoolean(Resource.Styleable.FormCustomInput_isRequired, false);
                    attr_validation = typedArray.GetString(Resource.Styleable.FormCustomInput_validation);
                    attr_maxLength = typedArray.GetInt(Resource.Styleable.FormCustomInput_maxLength, int.MaxValue);
                    attr_casasDecimais = typedArray.GetString(Resource.Styleable.FormCustomInput_casasDecimais);
                    attr_isMonetario = typedArray.GetBoolean(Resource.Styleable.FormCustomInput_isMonetario, false);
                    attr_labelLevel = typedArray.GetInt(Resource.Styleable.FormCustomInput_labelLevel, 1);
                }
                finally
                {
                    typedArray.Recycle();
                }
            }

            this.TextChanged += CustomFormEditText_TextChanged;
        }

        protected CustomFormEditText(IntPtr javaReference, JniHandleOwnership transfer) : base(javaReference, transfer) { }

        private void CustomFormEditText_TextChanged(object sender, Android.Text.TextChangedEventArgs e)
        {
            (sender as EditText).Error = null;
        }

        /// <summary>The CPF as typed (the validation strips its mask).</summary>
        public string getCPF()
        {
            return Text ?? string.Empty;
        }

        /// <summary>The CNPJ as typed (the validation strips its mask).</summary>
        public string getCNPJ()
        {
            return Text ?? string.Empty;
        }

        /// <summary>Sets the field's decimal places and shows the number typed again in that format.</summary>
        public void SetCasasDecimais(int casasDecimais)
        {
            attr_casasDecimais = casasDecimais.ToString();
            Commit();
        }

        /// <summary>Decimal places set on the field; -1 when it holds no number format.</summary>
        public int GetCasasDecimais()
        {
            return int.TryParse(attr_casasDecimais, out int casas) ? casas : -1;
        }

        /// <summary>
        /// The number format the attributes give: the currency's separators (and symbol when shown)
        /// for a monetary field, otherwise the current culture's.
        /// </summary>
        public NumberFormatInfo GetNumberFormat()
        {
            int casas = GetCasasDecimais();
            NumberFormatInfo format = attr_isMonetario
                ? DCConfiguracoesMonetarias.GetNumberFormatter(attr_monetarioExibirSimbolo, attr_monetarioMoeda, attr_monetarioTipoMonetario, casas >= 0 ? casas : (int?)null)
                : (NumberFormatInfo)CultureInfo.CurrentCulture.NumberFormat.Clone();
            if (!attr_isMonetario && casas >= 0)
                format.NumberDecimalDigits = casas;
            if (attr_isOcultarPontosMilhar)
            {
                format.NumberGroupSeparator = string.Empty;
                format.CurrencyGroupSeparator = string.Empty;
            }
            return format;
        }

        /// <summary>Reads the text as a number in the field's format; null when empty or not a number.</summary>
        public decimal? GetDecimalValue()
        {
            var texto = Text?.Trim();
            if (string.IsNullOrEmpty(texto)) return null;
            var format = GetNumberFormat();
            if (!string.IsNullOrEmpty(format.CurrencySymbol)) texto = texto.Replace(format.CurrencySymbol.Trim(), string.Empty).Trim();
            return decimal.TryParse(texto, NumberStyles.Number, format, out decimal valor) ? valor : (decimal?)null;
        }

        /// <summary>Writes the value in the field's format (symbol, separators and decimal places).</summary>
        public void SetDecimalValue(decimal valor)
        {
            var format = GetNumberFormat();
            if (attr_isMonetario)
                Text = valor.ToString("C", format).Trim();
            else
                Text = GetCasasDecimais() >= 0 ? valor.ToString("N", format) : valor.ToString(format);
        }

        /// <summary>
        /// Applies the current decimal/currency attributes: a number already typed is shown again in
        /// the new format. Text that is no number is left as it is.
        /// </summary>
        public void Commit()
        {
            if (!attr_isMonetario && GetCasasDecimais() < 0) return;
            var texto = Text?.Trim();
            if (string.IsNullOrEmpty(texto)) return;
            var culture = CultureInfo.CurrentCulture.NumberFormat;
            decimal? valor = GetDecimalValue();
            if (valor == null && decimal.TryParse(texto, NumberStyles.Number, culture, out decimal lido)) valor = lido;
            if (valor != null) SetDecimalValue(valor.Value);
        }
    }
}
