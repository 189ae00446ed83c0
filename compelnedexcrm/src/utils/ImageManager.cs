/*
 * Loads an image from a local path, a URL or bytes and shows it in an ImageView. It keeps a
 * rotated copy that GetImage returns as bytes. Rotate always starts from the loaded image, and
 * each call turns it a further 90 degrees.
 */
using Android.Graphics;
using Android.Runtime;
using Android.Widget;
using com.pelnedex.crm.activities;
using com.pelnedex.crm.arquitetura.regras.servicoatendimento;
using System.Net;
using System.Threading.Tasks;

namespace com.pelnedex.crm.utils
{
	public class ImageManager
	{
		private Bitmap _image;
		private Bitmap _imageRotate;
		private ImageView _ovImagemView;
		private byte[] _imageBytes;
		private string _imagePath;
		private string _imageRef;
		/// <summary>
		/// Starts at 1, so the first Rotate gives 90 degrees.
		/// </summary>
		private int _countRotate = 1;

		public ImageManager(string imagePath, ImageView ovImageView)
		{
			_ovImagemView = ovImageView;
			_imagePath = imagePath;
			// Init is async void, so the constructor returns before the image is loaded. Until
			// then, _image and _imageRotate are null.
			Init();
		}

		public ImageManager(string imagePath, ImageView ovImageView, byte[] image, long? idImagem, string imageRef, bool isInit = true)
		{
			_ovImagemView = ovImageView;
			_imageRef = imageRef;

			// When no bytes are passed, they are read from imageRef, but only if that file exists.
			if (image == null && imageRef != null && System.IO.File.Exists(imageRef))
			{
				image = DroidUtils.PathToByte(imageRef);
			}

			// idImagem must have a value; the cast throws on null.
			_imagePath = DroidUtils.GetFile(image, (long)idImagem);

			if (isInit)
			{
				Init(false);
			}
			else
			{
				_image = DroidUtils.ByteArrayToBitmap(image);
				_imageRotate = _image;
				_ovImagemView.SetImageBitmap(_image);
			}
		}

		public byte[] GetImage()
		{
			return DroidUtils.BitmapToByteArray(_imageRotate);
		}

		private async void Init(bool newImage = true)
		{
			if (newImage)
			{
				try
				{
					_image = await CropImage();
				}
				catch (System.Exception)
				{
					// A failed download or read leaves both bitmaps unset and shows nothing.
					return;
				}
			}
			else
				_image = DroidUtils.ByteArrayToBitmap(DroidUtils.PathToByte(_imagePath));

			_imageRotate = _image;
			_ovImagemView.SetImageBitmap(_image);
		}

		private byte[] GetImageBitmapFromUrl(string url)
		{
			try
			{
				DroidUtils.MostraMensagem(Start.currentActivity.GetString(Resource.String.generic_message_loading), Android.Views.GravityFlags.Center);

				using (var webClient = new WebClient())
				{
					return webClient.DownloadData(url);
				}
			}
			catch (System.Exception ex)
			{
				// A missing image is recognized by "404" in the exception message.
				if (!string.IsNullOrEmpty(ex.Message) && ex.Message.Contains("404")) DroidUtils.MostraMensagem(Start.currentActivity.GetString(Resource.String.image_not_found), Android.Views.GravityFlags.Center);
				else DroidUtils.MostraMensagem(Start.currentActivity.GetString(Resource.String.generic_error), Android.Views.GravityFlags.Center);

				// The rethrow reaches Init's catch, which stops the load.
				throw;
			}
		}

		private async Task<Bitmap> CropImage()
		{
			if (_imagePath.StartsWith("http:") || _imagePath.StartsWith("https:"))
			{
				_imageBytes = GetImageBitmapFromUrl(_imagePath);
			}
			else
			{
				_imageBytes = DroidUtils.PathToByte(_imagePath);
			}
			// The bytes are resized only when the maximum is set, that is, when the pattern
			// matches a non-null int.
			if (RegraServicoAtendimentoImagem.TAMANHO_MAXIMO_EM_PIXELS is int tamanhoMaximo)
			{
				_imageBytes = DroidUtils.ResizeImage(_imageBytes, tamanhoMaximo);
			}

			var imagemPermitida = await RegraServicoAtendimentoImagem.TamanhoImagemPermitido(_imageBytes.LongLength);
			if (!imagemPermitida.Item1)
			{
				DroidUtils.MostraMensagem($"O tamanho minimo permitido para as imagens é de {imagemPermitida.Item2}kb.", Android.Views.GravityFlags.Center);
				// When the size check fails, null is returned, so Init sets a null bitmap on the
				// view.
				return null;
			}

			return DroidUtils.ByteArrayToBitmap(_imageBytes);
		}

		public void Rotate()
		{
			using (Matrix matrix = new Matrix())
			{
				var rotate = _countRotate * 90;
				matrix.PostRotate(rotate);
				matrix.PostScale(1, 1);
				// The original _image is always rotated, not the previous result, so turns don't
				// stack up. The angle grows with _countRotate instead.
				_imageRotate = Bitmap.CreateBitmap(_image, 0, 0, _image.Width, _image.Height, matrix, true);
				_ovImagemView.SetImageBitmap(_imageRotate);
				// The sequence is 90, 180, 270, 360, then back to 90.
				_countRotate = rotate == 360 ? 1 : _countRotate += 1;
			}
		}
	}
}
