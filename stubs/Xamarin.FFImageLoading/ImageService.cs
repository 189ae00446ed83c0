// Stand-in for Xamarin.FFImageLoading: loads the image from a file or stream into an ImageView
// (decoded by the Android stand-in's BitmapFactory).
using System;
using System.IO;
using System.Threading;
using System.Threading.Tasks;
using Android.Widget;
using FFImageLoading.Work;

namespace FFImageLoading
{
    public class ImageService
    {
        public static ImageService Instance { get; } = new ImageService();
        public TaskParameter LoadFile(string filepath) => new TaskParameter(ct => Task.FromResult<Stream>(File.OpenRead(filepath)));
        public TaskParameter LoadStream(Func<CancellationToken, Task<Stream>> stream) => new TaskParameter(stream);
    }

    public static class TaskParameterPlatformExtensions
    {
        public static void Into(this TaskParameter parameters, ImageView imageView) => _ = IntoAsync(parameters, imageView);

        public static async Task IntoAsync<TImageView>(this TaskParameter parameters, TImageView imageView) where TImageView : ImageView
        {
            Android.Graphics.Bitmap bitmap;
            using (var stream = await parameters.Stream(CancellationToken.None))
            {
                var options = new Android.Graphics.BitmapFactory.Options();
                bitmap = Android.Graphics.BitmapFactory.DecodeStream(stream, null, options);
            }
            if (bitmap != null && parameters.Width > 0 && bitmap.Width > parameters.Width)
                bitmap = Android.Graphics.Bitmap.CreateScaledBitmap(bitmap, parameters.Width, Math.Max(1, bitmap.Height * parameters.Width / bitmap.Width), true);
            Android.Host.Device.RunOnUi(() => imageView.SetImageBitmap(bitmap));
        }
    }
}

namespace FFImageLoading.Work
{
    public class TaskParameter
    {
        internal TaskParameter(Func<CancellationToken, Task<Stream>> stream) { Stream = stream; }
        internal Func<CancellationToken, Task<Stream>> Stream { get; }
        internal int Width { get; private set; }
        internal int Height { get; private set; }
        public TaskParameter DownSample(int width = 0, int height = 0, bool? allowUpscale = null) { Width = width; Height = height; return this; }
        public TaskParameter DownSampleInDip(int width = 0, int height = 0, bool? allowUpscale = null) => DownSample(width, height, allowUpscale);
        /// <summary>Loads the image into the view (the same as the extension, for callers that do not import FFImageLoading).</summary>
        public void Into(Android.Widget.ImageView imageView) => global::FFImageLoading.TaskParameterPlatformExtensions.Into(this, imageView);
    }
}
