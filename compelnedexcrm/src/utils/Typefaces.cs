/*
 * Loads typefaces once per asset path and caches them in a static table. It first tries the asset
 * file. If that throws, it strips the folder, hyphens and extension from the path and maps the
 * result to a bundled font resource. A failure is logged and returns null, and nothing is cached,
 * so the next call tries again.
 */
using Android.Content;
using Android.Graphics;
using Android.Util;
using Java.Lang;
using Java.Util;
using System;
namespace com.pelnedex.crm.utils
{
    public static class Typefaces
    {
        private static readonly string TAG = "Typefaces";
        private static readonly Hashtable cache = new Hashtable();
        /// <summary>The typeface of the asset path (the cached one of @get).</summary>
        public static Typeface Get(Context c, string assetPath) => @get(c, assetPath);

        [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.Synchronized)]
        public static Typeface @get(Context c, string assetPath)
        {
            if (!cache.ContainsKey(assetPath))
            {
                try
                {
                    Typeface t = Typeface.CreateFromAsset(c.Assets, assetPath);
                    cache.Put(assetPath, t);

                }
                catch (System.Exception e)
                {

                    try
                    {
                        // For example, "fonts/fontawesome-webfont.ttf" becomes
                        // "fontawesomewebfont". The case is kept, and matching is case-sensitive.
                        var fontName = assetPath.Replace("fonts/", string.Empty).Replace("-", string.Empty).Replace(".ttf", string.Empty).Replace(".otf", string.Empty);

                        // A name outside the switch leaves the id at 0, GetFont then throws, and
                        // the method logs and returns null.
                        var idFonte = 0;

                        switch (fontName)
                        {
                            case "fontawesomewebfont":
                                idFonte = Resource.Font.fontawesomewebfont;
                                break;
                            case "arial":
                                idFonte = Resource.Font.arial;
                                break;
                            case "fontawesome5freesolid900":
                                idFonte = Resource.Font.fontawesome5freesolid900;
                                break;
                            case "trebuchet":
                                idFonte = Resource.Font.trebuchet;
                                break;
                            case "trebuchetbld":
                                idFonte = Resource.Font.trebuchetbld;
                                break;
                        }

                        Typeface t = c.Resources.GetFont(idFonte);
                        cache.Put(assetPath, t);
                    }
                    catch (System.Exception ex)
                    {
                        // The logged reason is the message of the first failure, the one from
                        // loading the asset.
                        Log.Error(TAG, "Could not get typeface '" + assetPath + "' because " + e.Message);
                        return null;
                    }
                }
            }
            return cache.Get(assetPath) as Typeface;
        }
    }
}
