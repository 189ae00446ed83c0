using System;
using Android.Content;
using Android.Graphics;
using Android.Runtime;
using Android.Util;
using Android.Widget;

namespace com.pelnedex.crm.utils.componentes
{
    /// <summary>
    /// An icon of the icon font (Font Awesome) drawn as text: Icone names the icon ("phone",
    /// "file", ...), Cor its colour (#RRGGBB; empty keeps the text colour). AplicaIcone shows it.
    /// </summary>
    public class FaIcon : TextView
    {
        private const string FONTE = "fonts/fontawesome5freesolid900.otf";

        public string Icone { get; set; }
        public string Cor { get; set; }

        public FaIcon(Context context) : base(context) { }

        public FaIcon(Context context, IAttributeSet attrs) : base(context, attrs) { }

        protected FaIcon(IntPtr javaReference, JniHandleOwnership transfer) : base(javaReference, transfer) { }

        /// <summary>
        /// Shows the icon: the font's glyph of the name (the string resource fa_NAME, when the app
        /// has it) in the icon font, in the colour asked for.
        /// </summary>
        public void AplicaIcone()
        {
            var nome = (Icone ?? string.Empty).Trim();
            int glifo = Context.Resources.GetIdentifier("fa_" + nome.Replace('-', '_'), "string", Context.PackageName);
            Text = glifo != 0 ? Context.GetString(glifo) : nome;
            SetTypeface(Typefaces.Get(Context, FONTE), TypefaceStyle.Normal);
            if (!string.IsNullOrEmpty(Cor))
                SetTextColor(Color.ParseColor(Cor));
        }
    }
}
