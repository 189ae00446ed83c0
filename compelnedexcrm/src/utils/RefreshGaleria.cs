/*
 * Asks the Android media scanner to index one file. The constructor connects, the connected
 * callback starts the scan, and the completion callback disconnects.
 */
using Android.Media;
using Android.Net;
using Java.Lang;

namespace com.pelnedex.crm.utils
{
	public class RefreshGaleria : Java.Lang.Object, MediaScannerConnection.IMediaScannerConnectionClient, MediaScannerConnection.IOnScanCompletedListener
	{
		private MediaScannerConnection msc;
		private string pathFilename;

		public RefreshGaleria(string pathFilename)
		{
			this.pathFilename = pathFilename;
			this.msc = new MediaScannerConnection(Android.App.Application.Context, this);
			// ScanFile can only be called once connected, so it is deferred to
			// OnMediaScannerConnected.
			this.msc.Connect();
		}

		public void OnMediaScannerConnected()
		{
			msc.ScanFile(this.pathFilename, null);
		}

		public void OnScanCompleted(string path, Android.Net.Uri uri)
		{
			msc.Disconnect();
		}
	}
}
