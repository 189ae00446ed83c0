/*
 * Opens the camera with a ZXing scanner view and closes as soon as a code is read. The decoded
 * text is left in the static ResultadoQrCode, where other code can read it after this screen
 * finishes. In OnCreate the activity stores itself in the static Activity, and the result handler
 * uses that reference to close it. The camera starts in OnCreate and stops in OnDestroy, and
 * errors in either step are shown as messages.
 */
using Android.App;
using Android.Content.PM;
using Android.Graphics;
using Android.Util;
using Android.Views;
using com.pelnedex.crm.arquitetura.cm.geral;
using CRM.Entidades.entidades;
using EDMTDev.ZXingXamarinAndroid;
using System;
using Xamarin.Essentials;
using ZXing;
using static com.pelnedex.crm.activities.qrcode.QRCodeActivity;

namespace com.pelnedex.crm.activities.qrcode
{
    [Activity(Label = "QRCodeActivity", ConfigurationChanges = ConfigChanges.Orientation | ConfigChanges.KeyboardHidden | ConfigChanges.ScreenSize)]
    public class QRCodeActivity : CRMActivity
    {
        /// <summary>
        /// This is looked up by id, so it resolves only if the layout set in OnCreate contains
        /// Resource.Id.scanner.
        /// </summary>
        ZXingScannerView scannerView => (ZXingScannerView)FindViewById(Resource.Id.scanner);
        public static Activity Activity { get; set; }
        public static string ResultadoQrCode { get; set; }
        public QRCodeActivity() : base(Resource.Layout.activity_qrcode, string.Empty, false, false) { }
        protected override void OnCreate(Android.OS.Bundle savedInstanceState)
        {
            base.OnCreate(savedInstanceState);

            if (FechandoActivity()) return;

            // This must be set before scanning begins, because HandleResult finishes the screen
            // through this static reference.
            Activity = this; 

            SetContentView(Resource.Layout.frame_crm);

            try
            {
                // The handler is registered before StartCamera, so a result cannot arrive before a
                // handler exists.
                scannerView.SetResultHandler(new MyResultHandler(this));
                scannerView.StartCamera();
            }
            catch (Exception e)
            {
                DCUtils.MostraMensagem($"OnCreate: {e.Message}", DCMessagePosition.Top);
            }
        }

        public override bool OnCreateOptionsMenu(IMenu menu)
        {
            if (FechandoActivity()) return false;

            return base.OnCreateOptionsMenu(menu);
        }

        public override bool OnOptionsItemSelected(IMenuItem item)
        {
            return base.OnOptionsItemSelected(item);
        }

        protected override void OnDestroy()
        {
            try
            {
                // The camera is stopped before base.OnDestroy runs. A failure here is only shown
                // as a message, so destruction still goes on.
                this.scannerView.StopCamera();
            }
            catch (Exception e)
            {
                DCUtils.MostraMensagem($"OnDestroy: {e.Message}", DCMessagePosition.Top);
            }

            base.OnDestroy();

        }
        class MyResultHandler : IResultHandler
        {
            private QRCodeActivity activity;
            public MyResultHandler(QRCodeActivity activity)
            {
                this.activity = activity;
            }
            public void HandleResult(ZXing.Result rawResult)
            {
                // The text is stored before Finish, so it is already set when this screen closes.
                ResultadoQrCode = rawResult.Text;
                Activity.Finish();

            }

        }
    }
}
