/*
 * Helpers used across the Android app: bitmap encoding, saving, loading and recycling, a socket
 * liveness check, wrapping .NET objects as Java objects and back, and reflection or JSON based
 * copying and property mapping. Saving goes through DroidUtils, which builds the photo folder and
 * writes the bytes. The methods share no state and can be called in any order.
 */
using Android.Graphics;
using System;
using System.ComponentModel;
using System.IO;
using System.Linq;
using System.Net.Sockets;
using Java.Lang;
using Android.Widget;
using Java.IO;
using Android.Content;
using Android.Graphics.Drawables;
using Newtonsoft.Json;
using System.Reflection;
using System.Collections.Generic;

namespace com.pelnedex.crm.utils
{
	public static class Extensions
	{
		/// <summary>
		/// Carries an arbitrary .NET object where Android requires a Java.Lang.Object; ToNetObject
		/// reads it back from Instance.
		/// </summary>
		public class JavaHolder : Java.Lang.Object
		{
			public readonly object Instance;

			public JavaHolder(object instance)
			{
				Instance = instance;
			}
		}

		public static byte[] ToByteArray(this Bitmap bitmap, Bitmap.CompressFormat format)
		{
			using (MemoryStream stream = new MemoryStream())
			{
				// PNG is lossless and ignores the quality argument, and PNG is the format
				// SalvarNaPastaDoCRM passes.
				bitmap.Compress(format, 0, stream);
				return stream.ToArray();
			}
		}

		public static void SalvarNaPastaDoCRM(this Bitmap bitmap, string nomeSemExtensao)
		{
			Java.IO.File storageDir = DroidUtils.CriarDiretorioDeFotos();
			// The name is given without an extension, so ".png" is added here to match the
			// encoding used on the next line.
			string picPath = new Java.IO.File(storageDir, nomeSemExtensao + ".png").AbsolutePath;

			DroidUtils.SalvarParaDisco(bitmap.ToByteArray(Bitmap.CompressFormat.Png), picPath);
		}

		public static void SalvarNaPastaDoCRMServicos(this byte[] bytes, string fileName)
		{
			// Unlike the Viagem and ParceiroImagem variants below, a write failure here is caught
			// and discarded, so callers get no exception.
			try
			{
				DroidUtils.SalvarParaDisco(bytes, fileName);
			}
			catch (System.Exception error)
			{
				var msg=error.Message;
			}
		}

		public static void SalvarNaPastaDoCRMViagem(this byte[] bytes, string fileName)
		{
			DroidUtils.SalvarParaDisco(bytes, fileName);
		}

		public static void SalvarNaPastaDoCRMParceiroImagem(this byte[] bytes, string fileName)
		{
			DroidUtils.SalvarParaDisco(bytes, fileName);
		}

		public static Bitmap LoadAndResizeBitmap(this string fileName, int width, int height)
		{
			// First we get the the dimensions of the file on disk
			BitmapFactory.Options options = new BitmapFactory.Options { InPurgeable = true, InJustDecodeBounds = true };
			BitmapFactory.DecodeFile(fileName, options);

			// Next we calculate the ratio that we need to resize the image by
			// in order to fit the requested dimensions.

			int outHeight = options.OutHeight;
			int outWidth = options.OutWidth;
			int inSampleSize = 1;

			if (outHeight > height || outWidth > width)
			{
				// The subsample factor is taken from the shorter side. Example: a 4000x3000 file
				// asked for at 800x600 is wider than tall, so the factor is 3000 / 600 = 5.
				inSampleSize = outWidth > outHeight
								   ? outHeight / height
								   : outWidth / width;
			}

			// Now we will load the image and have BitmapFactory resize it for us.
			options.InSampleSize = inSampleSize;
			// The first decode only filled in the dimensions; switching this flag off makes the
			// second decode load pixels at the reduced size.
			options.InJustDecodeBounds = false;
			return BitmapFactory.DecodeFile(fileName, options);
		}

		public static void RecycleBitmap(this ImageView imageView)
		{
			if (imageView == null) return;

			Drawable drawable = imageView.Drawable;
			if (drawable != null)
			{
				((BitmapDrawable)drawable).Bitmap.Recycle();
			}
		}

		public static bool IsConnected(this Socket socket)
		{
			try
			{
				// Poll with a 1 microsecond wait. A socket that reports readable but has 0 bytes
				// available is taken as closed by the peer, so this returns false.
				return !(socket.Poll(1, SelectMode.SelectRead) && socket.Available == 0);
			}
			catch (SocketException) { return false; }
		}

		public static JavaObject<T> ToJavaObject<T>(this T o)
		{
			return new JavaObject<T>(o);
		}

		public static TObject ToNetObject<TObject>(this Java.Lang.Object value)
		{
			if (value == null) return default(TObject);

			if (!(value is JavaHolder))
				throw new InvalidOperationException("Unable to convert to .NET object. Only Java.Lang.Object created with .ToJavaObject() can be converted.");

			// The wrapper is disposed in finally, so it is released even when the cast to TObject
			// throws.
			try { return (TObject)((JavaHolder)value).Instance; }
			finally { value.Dispose(); }
		}

		public static string GetDescription(System.Enum value)
		{
			// The value must name a declared enum field. Otherwise GetRuntimeField finds nothing
			// and the call on its result throws. Without a Description attribute the member name
			// is returned.
			DescriptionAttribute[] attributes = (DescriptionAttribute[])(value.GetType().GetRuntimeField(value.ToString()).GetCustomAttributes(typeof(DescriptionAttribute), false));
			return attributes.Length > 0 ? attributes[0].Description : value.ToString();
		}

		public static T CloneJson<T>(this T source)
		{
			// Don't serialize a null object, simply return the default for that object
			try
			{
				if (source is null) return default;

				var deserializeSettings = new JsonSerializerSettings { ObjectCreationHandling = ObjectCreationHandling.Replace };
				// This is a deep copy made by a JSON round trip. Replace makes collections that
				// the constructor already filled get swapped for the deserialized ones, instead of
				// having items added to them.
				return JsonConvert.DeserializeObject<T>(JsonConvert.SerializeObject(source), deserializeSettings);
			}
			catch(System.Exception error)
			{
				DroidUtils.LogCat(error.Message, "CRM_SERVICE");
				// On failure the caller gets back the same instance, not a copy.
				return source;
			}

		}

		public static T ToObject<T>(this IDictionary<string, object> source)
			where T : class, new()
		{
			T someObject = new T();
			Type someObjectType = someObject.GetType();

			foreach (KeyValuePair<string, object> item in source)
			{
				// Each key must match a public property of T, and the value must fit its type. A
				// missing property makes GetProperty return null, so the call throws.
				someObjectType.GetProperty(item.Key).SetValue(someObject, item.Value, null);
			}

			return someObject;
		}

		public static IDictionary<string, object> AsDictionary(this object source, BindingFlags bindingAttr = BindingFlags.DeclaredOnly | BindingFlags.Public | BindingFlags.Instance)
		{
			// By default only public instance properties declared on the runtime type itself are
			// read, not inherited ones.
			return source.GetType().GetProperties(bindingAttr).ToDictionary
			(
				propInfo => propInfo.Name,
				propInfo => propInfo.GetValue(source, null)
			);
		}

		public static string FirstLetterToUpperCase(this string s)
		{
			if (string.IsNullOrEmpty(s))
			{
				throw new System.ArgumentException("There is no first letter");
			}

			char[] a = s.ToCharArray();
			// Only the first character changes; the rest keep their case.
			a[0] = char.ToUpper(a[0]);
			return new string(a);
		}
	}
}
