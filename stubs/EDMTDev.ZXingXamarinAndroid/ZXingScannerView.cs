// Stand-in for EDMTDev.ZXingXamarinAndroid: the scanner view keeps its result handler and camera
// state; no camera exists here, so no code is ever read.
using Android.Content;
using Android.Util;
using Android.Widget;
using ZXing;

namespace EDMTDev.ZXingXamarinAndroid
{
    public interface IResultHandler
    {
        void HandleResult(Result rawResult);
    }

    public class ZXingScannerView : FrameLayout
    {
        public ZXingScannerView(Context context) : base(context) { }
        public ZXingScannerView(Context context, IAttributeSet attrs) : base(context, attrs) { }
        internal IResultHandler ResultHandler { get; private set; }
        internal bool CameraRunning { get; private set; }
        public void SetResultHandler(IResultHandler resultHandler) => ResultHandler = resultHandler;
        public void StartCamera() => CameraRunning = true;
        public void StopCamera() => CameraRunning = false;
    }
}
