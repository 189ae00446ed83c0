// Stand-in for Xamarin.Essentials.MediaPicker: this host has no gallery or camera. A picture the
// tester puts at the path of the ANDROIDHOST_PHOTO setting is what the user picks or takes;
// without it the user cancels (null). Each request is recorded as an outside screen.
using System;
using System.IO;
using System.Threading.Tasks;
using Android.Host;

namespace Xamarin.Essentials
{
    public class MediaPickerOptions
    {
        public string Title { get; set; }
    }

    public static class MediaPicker
    {
        public static bool IsCaptureSupported => true;

        public static Task<FileResult> PickPhotoAsync(MediaPickerOptions options = null) => Escolhe("android.intent.action.PICK image/*");

        public static Task<FileResult> CapturePhotoAsync(MediaPickerOptions options = null) => Escolhe("android.media.action.IMAGE_CAPTURE");

        static Task<FileResult> Escolhe(string pedido)
        {
            Device.External.Add(pedido);
            var foto = Environment.GetEnvironmentVariable("ANDROIDHOST_PHOTO");
            return Task.FromResult(!string.IsNullOrEmpty(foto) && File.Exists(foto) ? new FileResult(foto) : null);
        }
    }
}
