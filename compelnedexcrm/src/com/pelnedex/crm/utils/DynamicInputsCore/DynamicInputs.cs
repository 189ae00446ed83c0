/*
 * Builds Android form fields from a parent definition and an optional list of child definitions,
 * and keeps each field's text and its `Valor` in step. `CreateFields` makes a `CustomFormEditText`
 * for the parent and for each direct child through `GenerateInput`, which picks styling, input
 * type and a `TextChanged` handler by `Type`. Typing writes the parsed text back into `Valor`.
 * `UpdateInput` works the other way: it pushes `Valor`, `Enabled` and `IsRequired` back into the
 * existing views. `IsValido` checks only the parent's field. `CreateFields` must run before
 * `IsValido` or `UpdateInput`, because both read `FormEditText` without a null check.
 */
using Android.App;
using Android.Content;
using Android.Text;
using Android.Views;
using Android.Views.InputMethods;
using Android.Widget;
using com.pelnedex.crm.arquitetura.cm.geral;
using com.pelnedex.crm.utils;
using com.pelnedex.crm.utils.componentes;
using System;
using System.Collections.Generic;
using System.Threading.Tasks;
using Drarator.Commom;

namespace com.pelnedex.crm.com.pelnedex.crm.utils.DynamicInputsCore
{
    public partial class DynamicInputs
    {
        #region Atributos

        /// <summary>
        /// Set to true by every `GenerateInput` call, including those made for children. It is
        /// cleared by the first text change that leaves a non-null `Valor`, and children's handlers
        /// clear this parent's flag.
        /// </summary>
        public bool PrimeiraVez;
        /// <summary>
        /// Only one level is built. `CreateFields` gives each child its own field but never creates
        /// the child's own children. `IsValido` does not check children.
        /// </summary>
        public List<DynamicInputs> Childs;

        #endregion

        #region Propriedades

        public String CampoNome { get; set; }
        public String NomenclaturaDoInput { get; set; }
        /// <summary>
        /// Runtime type depends on `Type`: string for TEXTO, decimal for DECIMAL, `SeletorClass`
        /// for SELETOR, `DateTime` for DATE and `int?` for NUMBER. The cast in `UpdateValue` or
        /// `GenerateInput` throws if it does not match.
        /// </summary>
        public dynamic Valor { get; set; }
        public Boolean ShowSimboloMonetario { get; set; }
        public Boolean ShowChilds { get; set; } = true;
        public Boolean IsRequired { get; set; } = true;
        public Boolean Enabled { get; set; } = true;
        public Boolean IsVisible { get; set; } = true;
        /// <summary>
        /// Applied to MONETARIO, DECIMAL and NUMBER fields. The parent's value is used for children
        /// too, because `GenerateInput` reads it from this instance rather than from the child.
        /// </summary>
        public int MaxLength { get; set; } = 13;
        public int CasasDecimais { get; set; } = 2;
        /// <summary>
        /// Invoked when a SELETOR field is tapped, with no null check, so it has to be set before
        /// such a field can be clicked. It receives this instance, which is the parent even when a
        /// child's field was tapped.
        /// </summary>
        public SeletorClickDelegate ClickEvent { get; set; }
        /// <summary>
        /// Called from every field's `TextChanged` handler with this instance as the third
        /// argument. For TEXTO, MONETARIO, DECIMAL and NUMBER it runs before `Valor` is updated, so
        /// the handler still sees the previous value.
        /// </summary>
        public SeletorClickDelegate ChangeEvent { get; set; }
        public DynamicInputType Type { get; set; }
        public CustomFormEditText FormEditText { get; set; }

        #endregion

        #region Construtor

        /// <summary>
        /// `EntryName` becomes part of each field's `ContentDescription`.
        /// </summary>
        public DynamicInputs(String EntryName, String FieldName)
        {
            CampoNome = EntryName;
            NomenclaturaDoInput = FieldName;
        }

        #endregion

        #region Metodos Publicos

        /// <summary>
        /// Children are created one after another, after the parent. Their handlers capture this
        /// parent's `ChangeEvent`, `ClickEvent`, `MaxLength` and `CasasDecimais`.
        /// </summary>
        public async Task CreateFields(Context context)
        {
            FormEditText = await GenerateInput(context, this);
            if (Childs != null && Childs.Count > 0)
            {
                foreach (var Child in Childs)
                {
                    Child.FormEditText = await GenerateInput(context, Child);
                }
            }
        }

        /// <summary>
        /// Fails only when the field is required and its text is exactly empty. On failure it shows
        /// the standard message, moves focus back to the field and paints it red. The next text
        /// change resets the background.
        /// </summary>
        public async Task<bool> IsValido()
        {
            if (IsRequired && FormEditText.Text == string.Empty)
            {
                DroidUtils.MostraMensagem(TZ.MSG_PREENCHA_CAMPOS_OBRIGATORIOS());
                FormEditText.ClearFocus();
                FormEditText.RequestFocus();
                FormEditText.SetBackgroundResource(Resource.Drawable.layout_bg_formedittext_red);
                return false;
            }
            return true;
        }

        /// <summary>
        /// Setting `Text` in `UpdateValue` fires the `TextChanged` handlers. For TEXTO, MONETARIO,
        /// DECIMAL and NUMBER the text is then parsed back into `Valor`, and `ChangeEvent` fires
        /// once per updated field.
        /// </summary>
        public async Task UpdateInput()
        {
            FormEditText.ClearFocus();
            UpdateValue(this);
            FormEditText.Enabled = Enabled;
            FormEditText.attr_isRequired = IsRequired;
            if (Childs != null)
            {
                foreach (var Child in Childs)
                {
                    Child.FormEditText.Enabled = Child.Enabled;
                    Child.FormEditText.attr_isRequired = Child.IsRequired;
                    await Child.UpdateValue(Child);
                }
            }
        }

        #endregion

        #region Metodos Privados

        /// <summary>
        /// Mirrors the initial-text logic of `GenerateInput` for an already created field. A null
        /// `Valor` clears the text. DECIMAL uses this instance's `CasasDecimais` even for a child.
        /// </summary>
        private async Task UpdateValue(DynamicInputs DI)
        {
            switch (DI.Type)
            {
                case DynamicInputType.TEXTO:
                    DI.FormEditText.Text = Convert.ToString(DI.Valor);
                    break;
                case DynamicInputType.MONETARIO:
                    // Builds the text from `Valor`'s string form with the shared monetary
                    // formatter. The `TextChanged` handler then runs it back through
                    // `ParseCurrency`.
                    DI.FormEditText.Text = DI.Valor != null ? string.Format(DCConfiguracoesMonetarias.GetNumberFormatter(), "{0:C}", Convert.ToString(DI.Valor)) : null;
                    break;
                case DynamicInputType.DECIMAL:
                    DI.FormEditText.Text = DI.Valor != null ? ((decimal)DI.Valor).ToNumero(CasasDecimais) : (string)null;
                    break;
                case DynamicInputType.SELETOR:
                    DI.FormEditText.Text = DI.Valor != null ? ((SeletorClass)DI.Valor).Descricao : null;
                    break;
                case DynamicInputType.NUMBER:
                    DI.FormEditText.Text = DI.Valor != null ? Convert.ToString(DI.Valor) : null;
                    break;
                case DynamicInputType.DATE:
                    DI.FormEditText.Text = DI.Valor != null ? ((DateTime)DI.Valor).ToShortDateString() : null;
                    break;
            }
        }

        /// <summary>
        /// Each case builds a styled field, seeds its text from `DI.Valor` and hooks a handler that
        /// keeps `DI.Valor` in sync. Handlers refer to `this` for events and the `PrimeiraVez`
        /// flag, so children report through the parent.
        /// </summary>
        private async Task<CustomFormEditText> GenerateInput(Context context, DynamicInputs DI)
        {
            PrimeiraVez = true;
            CustomFormEditText result = null;
            switch (DI.Type)
            {
                case DynamicInputType.TEXTO:
                    // Unlike the other types, TEXTO uses MatchParent height and is forced to a
                    // single line further down.
                    result = new CustomFormEditText(new ContextThemeWrapper(context, Resource.Style.FormDefaultEditText), null, 0);
                    result.LayoutParameters = new LinearLayout.LayoutParams(ViewGroup.LayoutParams.MatchParent, ViewGroup.LayoutParams.MatchParent, 1);
                    result.FocusableInTouchMode = true;
                    result.Text = Convert.ToString(DI.Valor);
                    result.ImeOptions = ImeAction.Done;
                    result.attr_isRequired = DI.IsRequired;
                    // Gives each field a description built from its entry name. For example,
                    // `CampoNome` "Total" gives "Dynamic_Inputs_ovTXT_Total".
                    result.ContentDescription = "Dynamic_Inputs_ovTXT_" + DI.CampoNome;
                    result.Enabled = DI.Enabled;
                    result.TextChanged += (sender, e) =>
                    {
                        // Any exception from the parent's `ChangeEvent` or from conversion is
                        // shown as a message instead of escaping the UI event.
                        try
                        {
                            ((CustomFormEditText)sender).SetBackgroundResource(Resource.Drawable.layout_bg_formedittext);
                            if (ChangeEvent != null)
                                ChangeEvent.Invoke(sender, e, this);
                                EditText _sender = (EditText)sender;
                            DI.Valor = _sender.Text;
                            if (PrimeiraVez && DI.Valor != null) PrimeiraVez = false;
                        }
                        catch (Exception ex)
                        {
                            DroidUtils.MostraMensagem(ex.Message);
                        }
                    };
                    result.SetMaxLines(1);
                    result.SetSingleLine(true);
                    result.Commit();
                    break;
                case DynamicInputType.MONETARIO:
                    result = new CustomFormEditText(new ContextThemeWrapper(context, Resource.Style.FormDefaultEditText), null, 0);
                    // `GetDp(0)` is 0, so the row's size comes from the weight of 1.
                    result.LayoutParameters = new LinearLayout.LayoutParams(ViewGroup.LayoutParams.MatchParent, GetDp(0), 1);
                    result.SetRawInputType(Android.Text.InputTypes.ClassNumber | Android.Text.InputTypes.NumberFlagDecimal);
                    result.InputType = Android.Text.InputTypes.ClassNumber | Android.Text.InputTypes.NumberFlagDecimal;
                    result.FocusableInTouchMode = true;
                    result.Text = DI.Valor != null ? string.Format(DCConfiguracoesMonetarias.GetNumberFormatter(), "{0:C}", Convert.ToString(DI.Valor)) : null;
                    result.ImeOptions = ImeAction.Done;
                    // The parent's `MaxLength` and a Real currency are applied to the view's
                    // monetary attributes. How they are enforced is left to `CustomFormEditText`.
                    result.attr_maxLength = MaxLength;
                    result.attr_isMonetario = true;
                    result.attr_monetarioExibirSimbolo = DI.ShowSimboloMonetario;
                    result.attr_monetarioMoeda = DCConfiguracoesMonetarias.GetMoedaPadrao(EnumMoedaPadrao.Real);
                    result.attr_monetarioTipoMonetario = TipoMonetario.Real;
                    result.attr_isRequired = DI.IsRequired;
                    result.ContentDescription = "Dynamic_Inputs_ovTXT_" + DI.CampoNome;
                    result.Enabled = DI.Enabled;
                    result.TextChanged += (sender, e) =>
                    {
                        try
                        {
                            ((CustomFormEditText)sender).SetBackgroundResource(Resource.Drawable.layout_bg_formedittext);
                            if (ChangeEvent != null)
                                ChangeEvent.Invoke(sender, e, this);
                                EditText _sender = (EditText)sender;
                            // An empty or unparsable text is turned into a value by
                            // `ParseCurrency`. Any exception it throws is caught below and shown.
                            DI.Valor = DCConfiguracoesMonetarias.ParseCurrency(_sender.Text, DCConfiguracoesMonetarias.GetNumberFormatter());
                            if (PrimeiraVez && DI.Valor != null) PrimeiraVez = false;
                        }
                        catch (Exception ex)
                        {
                            DroidUtils.MostraMensagem(ex.Message);
                        }
                    };
                    result.Commit();
                    break;
                case DynamicInputType.DECIMAL:
                    result = new CustomFormEditText(new ContextThemeWrapper(context, Resource.Style.FormDefaultEditText), null, 0);
                    result.LayoutParameters = new LinearLayout.LayoutParams(ViewGroup.LayoutParams.MatchParent, GetDp(0), 1);
                    result.SetRawInputType(Android.Text.InputTypes.ClassNumber | Android.Text.InputTypes.NumberFlagDecimal);
                    result.InputType = Android.Text.InputTypes.ClassNumber | Android.Text.InputTypes.NumberFlagDecimal;
                    result.FocusableInTouchMode = true;
                    result.Text = DI.Valor != null ? ((decimal)DI.Valor).ToNumero(CasasDecimais) : (string)null;
                    result.ImeOptions = ImeAction.Done;
                    result.attr_maxLength = MaxLength;
                    result.attr_isMonetario = false;
                    result.attr_isRequired = DI.IsRequired;
                    // The decimal places travel to the view as a string. The same count formats
                    // the initial text through `ToNumero`.
                    result.attr_casasDecimais = CasasDecimais.ToString();
                    result.ContentDescription = "Dynamic_Inputs_ovTXT_" + DI.CampoNome;
                    result.Enabled = DI.Enabled;
                    result.TextChanged += (sender, e) =>
                    {
                        try
                        {
                            ((CustomFormEditText)sender).SetBackgroundResource(Resource.Drawable.layout_bg_formedittext);
                            if (ChangeEvent != null)
                                ChangeEvent.Invoke(sender, e, this);
                                EditText _sender = (EditText)sender;
                            // Converted with `ToDecimal`. An exception it throws is caught below
                            // and shown.
                            DI.Valor = _sender.Text.ToDecimal();
                            if (PrimeiraVez && DI.Valor != null) PrimeiraVez = false;
                        }
                        catch (Exception ex)
                        {
                            DroidUtils.MostraMensagem(ex.Message);
                        }
                    };
                    result.Commit();
                    break;
                case DynamicInputType.SELETOR:
                    result = new CustomFormEditText(new ContextThemeWrapper(context, Resource.Style.FormDefaultEditText_Select), null, 0);
                    result.LayoutParameters = new LinearLayout.LayoutParams(ViewGroup.LayoutParams.MatchParent, GetDp(0), 1);
                    result.FocusableInTouchMode = true;
                    // Shows only `Descricao`. Typing never changes `Valor` for SELETOR; it changes
                    // only when assigned directly and pushed with `UpdateInput`.
                    result.Text = DI.Valor != null ? ((SeletorClass)DI.Valor).Descricao : null;
                    result.ImeOptions = ImeAction.Done;
                    result.attr_isRequired = DI.IsRequired;
                    result.ContentDescription = "Dynamic_Inputs_ovTXT_" + DI.CampoNome;
                    result.Enabled = DI.Enabled;
                    result.TextChanged += (sender, e) =>
                    {
                        ((CustomFormEditText)sender).SetBackgroundResource(Resource.Drawable.layout_bg_formedittext);
                        if (ChangeEvent != null)
                            ChangeEvent.Invoke(sender, e, this);
                        // No try/catch here, so an exception from `ChangeEvent` leaves the
                        // handler.
                        if (PrimeiraVez && DI.Valor != null) PrimeiraVez = false;
                    };
                    result.Click += (sender, e) =>
                    {
                        ClickEvent.Invoke(sender, e, this);
                    };
                    result.Commit();
                    break;
                case DynamicInputType.NUMBER:
                    result = new CustomFormEditText(new ContextThemeWrapper(context, Resource.Style.FormDefaultEditText), null, 0);
                    result.LayoutParameters = new LinearLayout.LayoutParams(ViewGroup.LayoutParams.MatchParent, GetDp(0), 1);
                    result.SetRawInputType(Android.Text.InputTypes.ClassNumber);
                    result.InputType = Android.Text.InputTypes.ClassNumber;
                    result.FocusableInTouchMode = true;
                    result.Text = DI.Valor != null ? Convert.ToString(DI.Valor) : null;
                    result.ImeOptions = ImeAction.Done;
                    result.attr_maxLength = MaxLength;
                    result.attr_isRequired = DI.IsRequired;
                    // Besides the attribute, a length filter hard-caps the typed digits at
                    // `MaxLength`, which is 13 by default.
                    result.SetFilters(new IInputFilter[] { new InputFilterLengthFilter(MaxLength) });
                    result.ContentDescription = "Dynamic_Inputs_ovTXT_" + DI.CampoNome;
                    result.Enabled = DI.Enabled;
                    result.TextChanged += (sender, e) =>
                    {
                        try
                        {
                            ((CustomFormEditText)sender).SetBackgroundResource(Resource.Drawable.layout_bg_formedittext);
                            if (ChangeEvent != null)
                                ChangeEvent.Invoke(sender, e, this);
                            EditText _sender = (EditText)sender;
                            // An empty or null text stores null rather than 0. Otherwise
                            // `ToInt().Value` is stored, so a failed parse throws and is shown by
                            // the catch.
                            DI.Valor = _sender.Text == "" || _sender.Text == null ? (int?)null : _sender.Text.ToInt().Value;
                            if (PrimeiraVez && DI.Valor != null) PrimeiraVez = false;
                        }
                        catch (Exception ex)
                        {
                            DroidUtils.MostraMensagem(ex.Message);
                        }
                    };
                    result.Commit();
                    break;
                case DynamicInputType.DATE:
                    result = new CustomFormEditText(new ContextThemeWrapper(context, Resource.Style.FormDefaultEditText_Date), null, 0);
                    result.LayoutParameters = new LinearLayout.LayoutParams(ViewGroup.LayoutParams.MatchParent, GetDp(0), 1);
                    result.FocusableInTouchMode = true;
                    // Treats a `Valor` whose string form is empty the same as null and leaves the
                    // text empty.
                    result.Text = DI.Valor != null && DI.Valor.ToString() != string.Empty ? ((DateTime)DI.Valor).ToShortDateString() : null;
                    result.ImeOptions = ImeAction.Done;
                    result.attr_isRequired = DI.IsRequired;
                    result.ContentDescription = "Dynamic_Inputs_ovTXT_" + DI.CampoNome;
                    result.Enabled = DI.Enabled;
                    result.TextChanged += (sender, e) =>
                    {
                        ((CustomFormEditText)sender).SetBackgroundResource(Resource.Drawable.layout_bg_formedittext);
                        if (ChangeEvent != null)
                            ChangeEvent.Invoke(sender, e, this);
                        // Like SELETOR, a DATE's `Valor` is not parsed from the text; it is set by
                        // the picker buttons below.
                        if (PrimeiraVez && DI.Valor != null) PrimeiraVez = false;
                    };
                    result.Click += (sender, e) =>
                    {
                        // Opens on the stored date, or on today when nothing is stored.
                        DateTime data = DI.Valor != null && DI.Valor.ToString() != string.Empty ? DI.Valor : (object)DateTime.Now;
                        DatePickerDialog dataPicker = new DatePickerDialog(context, (picker, arg) =>
                        {
                            // Only updates the local copy. `Valor` changes only when a button is
                            // pressed.
                            data = arg.Date;
                        }, data.Year, data.Month - 1, data.Day);
                        dataPicker.SetButton(context.GetString(Resource.String.msg_ok), (s1, s2) =>
                        {
                            // `Valor` is set before the text, so the `TextChanged` handler sees
                            // the new date when it checks `PrimeiraVez`.
                            DI.Valor = dataPicker.DatePicker.DateTime;
                            ((EditText)sender).Text = dataPicker.DatePicker.DateTime.ToShortDateString();
                        });
                        // The second button clears both the text and `Valor`. The text is cleared
                        // first, so the handler still sees the old value at that moment.
                        dataPicker.SetButton2(context.GetString(Resource.String.msg_limpar), (s1, s2) =>
                        {
                            ((EditText)sender).Text = null;
                            DI.Valor = null;
                        });
                        dataPicker.Show();
                    };
                    result.Commit();
                    break;
            }
            // Every case above assigns `result`. A `Type` matching none of them leaves `result`
            // null, and this line would throw `NullReferenceException`.
            result.CampoDinamico = true;
            return result;
        }

        /// <summary>
        /// Converts dp to pixels with the app's display density, rounded half up. For example, 10
        /// dp at density 2.0 gives (int)20.5, which is 20.
        /// </summary>
        private int GetDp(int value) => (int)(value * Android.App.Application.Context.Resources.DisplayMetrics.Density + 0.5f);

        #endregion
    }
}
