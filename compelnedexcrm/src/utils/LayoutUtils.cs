/*
 * Shows or hides an icon on the start side of an EditText by setting its compound drawables.
 * ExibeIconeLupa uses the search icon.
 */
using Android.Content;
using Android.Graphics.Drawables;
using Android.Widget;
using Android.Support.V4.Content;

namespace com.pelnedex.crm.utils
{
	public static class LayoutUtils
	{
		public static void EscondeIcone(Context context, EditText editText)
		{
			editText.SetCompoundDrawablesWithIntrinsicBounds(null, null, null, null);
		}

		public static void ExibeIcone(Context context, EditText editText, int resId)
		{

			Drawable img = ContextCompat.GetDrawable(context, resId);
			// Every other compound drawable slot is cleared, and the icon keeps its intrinsic
			// size.
			editText.SetCompoundDrawablesWithIntrinsicBounds(img, null, null, null);
		}

		public static void ExibeIconeLupa(Context context, EditText editText)
		{
			ExibeIcone(context, editText, Resource.Drawable.ic_search);
		}
	}
}
