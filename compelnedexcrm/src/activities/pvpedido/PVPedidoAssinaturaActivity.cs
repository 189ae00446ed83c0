/*
 * Captures a handwritten signature for the order held in the static PVPedidoController.pvPedido.
 * OnCreate places an Assinatura drawing view in the layout container. If the order already has
 * signature bytes, it also adds an ImageView with them decoded. Touches build an Android Path, and
 * the buttons clear it or save it. Saving renders the whole container into a bitmap, stores it as
 * PNG bytes on the order, and persists it through PVPedidoBO when the order has an ID other than
 * -1. The activity then finishes with Result.Ok. PVPedidoController.ModoVisualizacao turns the
 * screen read-only.
 */
using Android.App;
using Android.Content.PM;
using Android.Graphics;
using Android.Util;
using Android.Views;
using Android.Widget;
using System;
using System.IO;
using System.Threading.Tasks;
using Android.OS;
using com.pelnedex.crm.arquitetura.cm.geral;
using CRM.DAO;
using CRM.Regras.regras;
using Android.Runtime;

namespace com.pelnedex.crm.activities.pvpedido
{
    /// <summary>
    /// Because these configuration changes are declared as handled, Android does not recreate the
    /// activity on rotation or keyboard changes, so the drawn path and the fields below survive
    /// them.
    /// </summary>
    [Activity(Label = "PVPedidoAssinaturaActivity", ConfigurationChanges = ConfigChanges.KeyboardHidden | ConfigChanges.Orientation | ConfigChanges.ScreenSize)]
    public class PVPedidoAssinaturaActivity : CRMActivity
    {
        Assinatura assinatura;
        View assinaturaView;
        ImageView imageView;
        /// <summary>
        /// Created on the first save from the container's size and reused on later saves.
        /// </summary>
        Bitmap bitmap;
        /// <summary>
        /// Previous signature decoded from the order's bytes; it is only shown, never edited.
        /// </summary>
        Bitmap oldBitmap;
        byte[] bitmapData;

        LinearLayout ovLL_GerarPedidoAssinatura => FindViewById<LinearLayout>(Resource.Id.ovLL_GerarPedidoAssinatura);
        Button ovBTN_GerarPedidoAssinaturaLimpar => FindViewById<Button>(Resource.Id.ovBTN_GerarPedidoAssinaturaLimpar);
        Button ovBTN_GerarPedidoAssinaturaSalvar => FindViewById<Button>(Resource.Id.ovBTN_GerarPedidoAssinaturaSalvar);

        public PVPedidoAssinaturaActivity() : base(Resource.Layout.pvpedido_assinatura, string.Empty, false, false) { }

        protected override void OnCreate(Bundle savedInstanceState)
        {
            base.OnCreate(savedInstanceState);
            // When FechandoActivity reports true, setup stops before any view is built or listener
            // attached.
            if (FechandoActivity())
                return;
            SetContentView(Resource.Layout.pvpedido_assinatura);

            // Defaults to -1 when the intent carries no "IDPVPedido" extra.
            long idpvpedido = Intent.GetLongExtra("IDPVPedido", -1);

            assinatura = new Assinatura(this, null, idpvpedido);
            assinatura.SetBackgroundColor(Android.Graphics.Color.White);
            // The old image is added to the container before the drawing view, so it comes first
            // in the layout.
            if (PVPedidoController.pvPedido != null && PVPedidoController.pvPedido.Assinatura != null && PVPedidoController.pvPedido.Assinatura.Length > 0)
            { PegarAssinatura(); }

            ovLL_GerarPedidoAssinatura.AddView(assinatura, -1, -1);
            // Save stays disabled until OnTouchEvent sees a touch, even when an old signature is
            // shown.
            ovBTN_GerarPedidoAssinaturaSalvar.Enabled = false;

            // Saving draws this container rather than the Assinatura view alone, so a
            // still-attached old image is captured with the strokes.
            assinaturaView = ovLL_GerarPedidoAssinatura;

            ovBTN_GerarPedidoAssinaturaLimpar.SetOnClickListener(new ButtonClickListener(this));
            ovBTN_GerarPedidoAssinaturaSalvar.SetOnClickListener(new ButtonClickListener(this));

            // Runs last so view mode overrides the enabled states set above; OnTouchEvent also
            // refuses touches in that mode.
            ControlaComponentes();
        }

        private void ControlaComponentes()
        {
            if (PVPedidoController.ModoVisualizacao)
            {
                ovBTN_GerarPedidoAssinaturaLimpar.Enabled = false;
                ovBTN_GerarPedidoAssinaturaSalvar.Enabled = false;
            }
        }

        void PegarAssinatura()
        {
            oldBitmap = BitmapFactory.DecodeByteArray(PVPedidoController.pvPedido.Assinatura, 0, PVPedidoController.pvPedido.Assinatura.Length);
            imageView = new ImageView(this);
            ViewGroup.LayoutParams layoutParams = new ViewGroup.LayoutParams(-1, -1);
            imageView.LayoutParameters = layoutParams;
            imageView.SetImageBitmap(oldBitmap);
            ovLL_GerarPedidoAssinatura.AddView(imageView);
        }

        private class ButtonClickListener : Java.Lang.Object, View.IOnClickListener
        {
            private PVPedidoAssinaturaActivity context;

            public ButtonClickListener(PVPedidoAssinaturaActivity context)
            {
                this.context = context;
            }

            /// <summary>
            /// Limpar resets the path, detaches the old image and disables Save. SaveAsync catches
            /// its own exceptions, so after a save attempt the activity sets Result.Ok and finishes
            /// whether or not the save worked.
            /// </summary>
            public async void OnClick(View v)
            {
                if (v.Id == Resource.Id.ovBTN_GerarPedidoAssinaturaLimpar)
                {
                    context.assinatura.Clear();
                    context.ovLL_GerarPedidoAssinatura.RemoveView(context.imageView);
                    context.ovBTN_GerarPedidoAssinaturaSalvar.Enabled = false;
                }
                else if (v.Id == Resource.Id.ovBTN_GerarPedidoAssinaturaSalvar)
                {
                    context.assinaturaView.DrawingCacheEnabled = true;
                    await context.assinatura.SaveAsync(context.assinaturaView);
                    context.SetResult(Result.Ok);
                    context.Finish();
                }
            }
        }

        private class Assinatura : View
        {
            // The size (pixels) of the width of the stroke
            const float STROKE_WIDTH = 10f;
            // Half the size of the stroke
            const float HALF_STROKE_WIDTH = STROKE_WIDTH / 2;

            // Optimizes painting by invalidating the smallest possible area.
            private float lastTouchX;
            private float lastTouchY;
            /// <summary>
            /// Bounding box of the points received in one touch event; it is padded by
            /// HALF_STROKE_WIDTH when invalidated so stroke edges are repainted.
            /// </summary>
            private readonly RectF dirtyRect = new RectF();
            Paint paint = new Paint();
            Android.Graphics.Path path = new Android.Graphics.Path();
            /// <summary>
            /// Stored from the constructor argument; the order actually saved is always read from
            /// PVPedidoController.pvPedido.
            /// </summary>
            long idpvpedido;

            PVPedidoAssinaturaActivity activity;

            public Assinatura(Android.Content.Context context, IAttributeSet attrs, long idpvpedido) : base(context, attrs)
            {
                // The cast requires the view to be created with this activity as its context,
                // since the fields read later live on it.
                activity = (PVPedidoAssinaturaActivity)context;
                paint.AntiAlias = true;
                paint.Color = Color.Black;
                paint.SetStyle(Paint.Style.Stroke);
                paint.StrokeJoin = Paint.Join.Round;
                paint.StrokeWidth = STROKE_WIDTH;
                this.idpvpedido = idpvpedido;
            }

            public async Task SaveAsync(View v)
            {
                // The bitmap size comes from the container's current width and height. Rgb565 has
                // no alpha channel, so every pixel comes out opaque.
                activity.bitmap = activity.bitmap == null ? Bitmap.CreateBitmap(activity.ovLL_GerarPedidoAssinatura.Width, activity.ovLL_GerarPedidoAssinatura.Height, Bitmap.Config.Rgb565) : activity.bitmap;
                Canvas canvas = new Canvas(activity.bitmap);
                try
                {
                    // Drawing the container paints the white pad background, any attached image
                    // view and the path into the bitmap.
                    v.Draw(canvas);

                    MemoryStream stream = new MemoryStream();
                    // PNG is lossless, so the quality argument of 100 has no effect on the output.
                    activity.bitmap.Compress(Bitmap.CompressFormat.Png, 100, stream);
                    activity.bitmapData = stream.ToArray();
                    stream.Flush();
                    stream.Close();

                    PVPedidoController.pvPedido.Assinatura = activity.bitmapData;

                    // An ID of -1 means the order has no stored record yet, so the bytes stay only
                    // on the in-memory order.
                    if (PVPedidoController.pvPedido.IDPVPedido != -1)
                    {
                        CRM.Regras.regras.PVPedidoBO pvpedidoBO = new PVPedidoBO(null, null);
                        await pvpedidoBO.AtualizarAssinaturaAsync(PVPedidoController.pvPedido);
                    }
                }
                catch (Exception ex)
                {
                    // The error is sent through DCUtils.EnviaInsights and shown as a Toast; it is
                    // not rethrown to OnClick.
                    DCUtils.EnviaInsights(ex);
                    Toast.MakeText(activity, ex.Message, ToastLength.Long).Show();
                }
            }

            public void Clear()
            {
                path.Reset();
                Invalidate();
            }

            protected override void OnDraw(Canvas canvas)
            {
                // On SDK levels below 28, the first redraw of the pad removes the old signature
                // image, so it disappears once the pad repaints.
                if ((int)Build.VERSION.SdkInt < 28)
                {
                    if (activity.imageView != null)
                    {
                        activity.ovLL_GerarPedidoAssinatura.RemoveView(activity.imageView);
                    }
                }
                canvas.DrawPath(path, paint);
            }

            public override bool OnTouchEvent(MotionEvent e)
            {
                // Returning false leaves touches unconsumed, so no stroke is started in view mode.
                if (PVPedidoController.ModoVisualizacao)
                {
                    return false;
                }

                float eventX = e.GetX();
                float eventY = e.GetY();

                int historySize;
                // Any touch reaching this point enables Save, including event types ignored by the
                // default branch.
                activity.ovBTN_GerarPedidoAssinaturaSalvar.Enabled = true;
                switch (e.Action)
                {
                    // A press only starts a new subpath at the touch point; the stroke is drawn on
                    // later Move or Up events.
                    case MotionEventActions.Down:
                        path.MoveTo(eventX, eventY);
                        lastTouchX = eventX;
                        lastTouchY = eventY;
                        // There is no end point yet, so don't waste cycles invalidating.
                        return true;

                    // Example: last point (10,10), event (30,20), one historical point (40,5). The
                    // reset gives the box L10 R30 T10 B20. Expanding sets R40 and T5, so the
                    // padded invalidation is (5,0,45,25).
                    case MotionEventActions.Move:
                    case MotionEventActions.Up:
                        // Start tracking the dirty region.
                        ResetDirtyRect(eventX, eventY);
                        // When the hardware tracks events faster than they are delivered, the
                        // event will contain a history of those skipped points.

                        historySize = e.HistorySize;

                        for (int i = 0; i < historySize; i++)
                        {
                            float historicalX = e.GetHistoricalX(i);
                            float historicalY = e.GetHistoricalY(i);
                            ExpandDirtyRect(historicalX, historicalY);
                            path.LineTo(historicalX, historicalY);
                        }

                        // After replaying history, connect the line to the touch point.
                        path.LineTo(eventX, eventY);
                        break;

                    default:
                        // Ignore other events.
                        return false;
                }

                Invalidate((int)(dirtyRect.Left - HALF_STROKE_WIDTH),
                           (int)(dirtyRect.Top - HALF_STROKE_WIDTH),
                           (int)(dirtyRect.Right + HALF_STROKE_WIDTH),
                           (int)(dirtyRect.Bottom + HALF_STROKE_WIDTH));

                // Saved so the next event's dirty box starts from this point.
                lastTouchX = eventX;
                lastTouchY = eventY;

                return true;
            }

            /// <summary>
            /// The else-if is enough because after ResetDirtyRect Left is at most Right, so no
            /// point can lie both left and right of the box.
            /// </summary>
            void ExpandDirtyRect(float historicalX, float historicalY)
            {
                if (historicalX < dirtyRect.Left)
                {
                    dirtyRect.Left = historicalX;
                }
                else if (historicalX > dirtyRect.Right)
                {
                    dirtyRect.Right = historicalX;
                }

                if (historicalY < dirtyRect.Top)
                {
                    dirtyRect.Top = historicalY;
                }
                else if (historicalY > dirtyRect.Bottom)
                {
                    dirtyRect.Bottom = historicalY;
                }
            }

            private void ResetDirtyRect(float eventX, float eventY)
            {
                // The lastTouchX and lastTouchY were set when the ACTION_DOWN
                // motion event occurred.
                dirtyRect.Left = Math.Min(lastTouchX, eventX);
                // Min and Max keep Left at most Right and Top at most Bottom whatever direction
                // the finger moved.
                dirtyRect.Right = Math.Max(lastTouchX, eventX);
                dirtyRect.Top = Math.Min(lastTouchY, eventY);
                dirtyRect.Bottom = Math.Max(lastTouchY, eventY);
            }
        }
    }
}
