/*
 * Lists property sketch areas, each row showing a description, the area with two decimals and a
 * picture of the area's outline. GetView parses each point's latitude and longitude strings and
 * scales them into pixel positions with ConverterLatitudeELongitudeParaPontos. It then draws the
 * closed outline onto a new 1280x720 white bitmap that is set on the row's ImageView. The picture
 * is redrawn every time a row is shown; nothing is cached between calls.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using System.Data;
using System.Linq;
using Android.App;
using Android.Graphics;
using Android.Views;
using Android.Widget;
using CRM.Entidades.entidades;
using Newtonsoft.Json;
using com.pelnedex.crm.activities;
using com.pelnedex.crm.utils;

namespace com.pelnedex.crm.com.pelnedex.crm.adapters.propriedade
{
	public class CapturarCroquiAdapter: ArrayAdapter<Croquiarea>
	{
		Activity context;

		List<Croquiarea> items { get; set; }

		public CapturarCroquiAdapter(Activity context, List<Croquiarea> list) : base(context, Android.Resource.Layout.SimpleListItem1, list)
		{
			this.context = context;
			items = list;
		}

		public override void AddAll(ICollection collection)
		{
			base.AddAll(collection);
			items.AddRange(collection.Cast<Croquiarea>());
		}

		public override int Count
		{
			get
			{
				return items.Count;
			}
		}

		public override long GetItemId(int position)
		{
			return position;
		}

		public override View GetView(int position, View convertView, ViewGroup parent)
		{
			var item = items[position];

			// A recycled row is reused as it is; only its contents are replaced below.
			var view = convertView ?? context.LayoutInflater.Inflate(Resource.Layout.GVCapturarCroqui, null);
			var ivimagem = view.FindViewById<ImageView>(Resource.Id.GVCapturarCroqui_ovIV_ImagemCroqui);
			var ovtxttermino = view.FindViewById<TextView>(Resource.Id.GVCapturarCroqui_ovTXT_Descricao);
			var ovtxtarea = view.FindViewById<TextView>(Resource.Id.GVCapturarCroqui_ovTXT_Area);
			var largura = 1280;
			var altura = 720;

			ovtxttermino.Text = item.Descricao.ParseASCII_TO_UTF8();
			ovtxtarea.Text = item.Halqueire.ToString("N2");

			using (Bitmap imagem = Bitmap.CreateBitmap(largura, altura, Bitmap.Config.Rgb565))
			{
				imagem.EraseColor(Color.White.ToArgb());

				using (var canvas = new Canvas(imagem))
				{
					// Coordinates are parsed with the invariant culture, so the strings must use a
					// dot as decimal separator whatever the device locale. The target box is 200
					// px smaller than the bitmap in each direction, which leaves room for the
					// offsets the converter adds.
					var pontos = ConverterLatitudeELongitudeParaPontos(item.Pontos.Select(p => new PontosLatitudeLongitude { Longitude = double.Parse(p.Longitude, System.Globalization.CultureInfo.InvariantCulture), Latitude = double.Parse(p.Latitude, System.Globalization.CultureInfo.InvariantCulture) }).ToList(), largura-200, altura-200);

					var paint = new Paint();
					paint.Color = DroidUtils.GetBackGroundColor(Start.currentActivity.PackageName, context);
					paint.StrokeWidth = 20;

					int pos = 0;
					pontos.ForEach(p =>
					{
						// Each point is joined to the next and the last back to the first, closing
						// the outline. With three points the segments are 0-1, 1-2 and 2-0.
						var p2 = (pos + 1) > (pontos.Count - 1) ? pontos[0] : pontos[pos + 1];

						canvas.DrawPoint((float)p.X, (float)p.Y, paint);
						canvas.DrawLine((float)(p.X), (float)(p.Y), (float)(p2.X), (float)(p2.Y), paint);
						pos++;
					});
					canvas.Save();
				}

				var teste = Convert.ToBase64String(DroidUtils.BitmapToByteArray(imagem));
				ivimagem.SetImageBitmap(imagem);
			}

			return view;
		}

		/// <summary>
		/// Scales each point linearly so the smallest longitude and latitude map to 0 and the
		/// largest to Width and Height, then shifts X by 100 and Y by 80. For example, with
		/// longitudes from -50 to -49 and Width 1080, longitude -49.5 gives s = 0.5 and X = 540 +
		/// 100 = 640. Larger latitudes give larger Y, which on an Android canvas lies further down.
		/// An empty list makes Min throw.
		/// </summary>
		public List<PontosXY> ConverterLatitudeELongitudeParaPontos(List<PontosLatitudeLongitude> LatLong, int Width, int Height)
		{
			double minLon = LatLong.Min(x => x.Longitude);
			double maxLon = LatLong.Max(x => x.Longitude);
			double minLat = LatLong.Min(x => x.Latitude);
			double maxLat = LatLong.Max(x => x.Latitude);

			double LongitudeParaX(double Longitude)
			{
				var s = (Longitude - minLon) / (maxLon - minLon);
				return (Width * s);
			}

			double LatitudeParaY(double Latitude)
			{
				var s = (Latitude - minLat) / (maxLat - minLat);
				return (Height * s);
			}

			var pontos = new List<PontosXY>();
			LatLong.ForEach(x =>
			{
				pontos.Add(new PontosXY
				{
					X = LongitudeParaX(x.Longitude) + 100,
					Y = LatitudeParaY(x.Latitude) + 80
				});
			});
			return pontos;
		}

		public class PontosLatitudeLongitude
		{
			public double Latitude { get; set; }
			public double Longitude { get; set; }
		}

		public class PontosXY
		{
			public double X { get; set; }
			public double Y { get; set; }
		}
	}
}
