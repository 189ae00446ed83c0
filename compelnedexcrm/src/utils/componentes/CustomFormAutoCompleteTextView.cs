/*
 * An autocomplete text field, built from XML, that reads two custom attributes: a required flag
 * and a validation string. These are exposed as public fields for other code to check. It also
 * clears any error shown on the field whenever its text changes.
 */
using Android.Content;
using Android.Text;
using Android.Util;
using Android.Widget;
using com.pelnedex.crm;
using Java.Lang;

namespace com.pelnedex.crm.utils.componentes
{
    public class CustomFormAutoCompleteTextView : AutoCompleteTextView
    {
        public bool attr_isRequired = false;
        public string attr_validation;

        public CustomFormAutoCompleteTextView(Context context, IAttributeSet attrs) : base(context, attrs)
        {
            // Obtem os atributos do componente customizados
            Android.Content.Res.TypedArray typedArray = context.Theme.ObtainStyledAttributes(attrs, Resource.Styleable.FormCustomInput, 0, 0);
            try
            {
                attr_isRequired = typedArray.GetBoolean(Resource.Styleable.FormCustomInput_isRequired, false);
                attr_validation = typedArray.GetString(Resource.Styleable.FormCustomInput_validation);

                this.TextChanged += CustomFormAutoCompleteTextView_TextChanged;
            }
            finally
            {
                // Recycling in finally returns the TypedArray even if reading an attribute throws.
                typedArray.Recycle();
            }
        }

        /// <summary>
        /// Any edit removes a previously set error, so an error message stays only until the user
        /// changes the text.
        /// </summary>
        private void CustomFormAutoCompleteTextView_TextChanged(object sender, Android.Text.TextChangedEventArgs e)
        {
            (sender as AutoCompleteTextView).Error = null;
        }
    }
}
