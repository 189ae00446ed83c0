using System;
using System.Collections.Generic;
using System.Globalization;
using System.Linq;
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

        /// <summary>
        /// Called when the field's date changes (Date set) or the field is cleared (true: by the clear
        /// action).
        /// </summary>
        public Action<bool> OnDateChange;

        /// <summary>True while a picker opened from the field is showing (the screens set it on show/dismiss).</summary>
        public bool IsShowing { get; set; }

        /// <summary>The object picked in the field (Inicializar, SetDescriptionAndObject).</summary>
        public object ObjetoSelecionado { get; private set; }

        /// <summary>The text with its line breaks as "#13" tokens, as the commands store it.</summary>
        public string TextoComando
        {
            get { return (Text ?? string.Empty).Replace("\n", "#13"); }
            set { Text = (value ?? string.Empty).Replace("#13", "\n"); }
        }

        /// <summary>The date the field shows; null when empty or not a date. Setting it tells OnDateChange.</summary>
        public DateTime? Date
        {
            get
            {
                var texto = Text?.Trim();
                if (string.IsNullOrEmpty(texto)) return null;
                return DateTime.TryParse(texto, CultureInfo.CurrentCulture, DateTimeStyles.None, out DateTime data) ? data : (DateTime?)null;
            }
            set
            {
                Text = value.HasValue ? value.Value.ToShortDateString() : string.Empty;
                OnDateChange?.Invoke(false);
            }
        }

        /// <summary>Empties the field and the object picked; a date field tells OnDateChange (cleared).</summary>
        public void Clear()
        {
            ObjetoSelecionado = null;
            Text = string.Empty;
            OnDateChange?.Invoke(true);
        }

        /// <summary>Shows the description and keeps the object it stands for.</summary>
        public void SetDescriptionAndObject(string descricao, object objeto)
        {
            Text = descricao ?? string.Empty;
            ObjetoSelecionado = objeto;
        }

        /// <summary>Same as SetDescriptionAndObject: the value shown and the object behind it.</summary>
        public void SetValue(string descricao, object objeto)
        {
            SetDescriptionAndObject(descricao, objeto);
        }

        /// <summary>
        /// Makes the field a picker over the list: a tap lists the items by their description and the
        /// one picked is shown, kept and handed to aoSelecionar. With novoItem, a text typed that
        /// names no item becomes a new item when the field loses the focus.
        /// </summary>
        public void Inicializar<T>(Action<T> aoSelecionar, IList<T> lista, Func<T, string> descricao, Func<string, T> novoItem = null)
        {
            var itens = lista ?? new List<T>();
            Click += (s, e) =>
            {
                var descricoes = itens.Select(i => descricao(i)).ToArray();
                new Android.App.AlertDialog.Builder(Context)
                    .SetItems(descricoes, (d, a) =>
                    {
                        T item = itens[a.Which];
                        SetDescriptionAndObject(descricoes[a.Which], item);
                        aoSelecionar?.Invoke(item);
                    })
                    .Show();
            };
            if (novoItem != null)
            {
                FocusChange += (s, e) =>
                {
                    var texto = Text?.Trim();
                    if (e.HasFocus || string.IsNullOrEmpty(texto)) return;
                    if (ObjetoSelecionado is T atual && descricao(atual) == texto) return;
                    T item = itens.FirstOrDefault(i => descricao(i) == texto);
                    if (item == null) item = novoItem(texto);
                    ObjetoSelecionado = item;
                    aoSelecionar?.Invoke(item);
                };
            }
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
