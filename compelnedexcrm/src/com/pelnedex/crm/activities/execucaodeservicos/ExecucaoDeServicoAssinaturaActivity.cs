/*
 * Captures a handwritten signature for one service and stores it as PNG bytes on its SSServico
 * record. OnCreate loads the service named by the idServico extra and adds the Assinatura drawing
 * pad to a container. When the record already holds a signature, it is overlaid as an ImageView.
 * Touching the pad enables Save, and Clear wipes the strokes and removes the overlay. Save renders
 * the whole container through Assinatura.SaveAsync, which writes the bytes to the service and
 * persists them when its id is not -1, then closes with Result.Ok.
 */
using Android.App;
using Android.OS;
using System;
using com.pelnedex.crm.activities;
using com.pelnedex.crm.arquitetura.cm.geral;
using CRM.Regras.regras;
using CRM.Entidades.entidades;
using Android.Graphics;
using System.Threading.Tasks;
using Android.Graphics.Drawables;
using Android.Views;
using Android.Widget;
using Android.Util;
using Android.Content;
using System.IO;

namespace com.pelnedex.crm.com.pelnedex.crm.activities.execucaodeservicos
{
    [Activity(Label = "ExecucaoDeServicoAssinaturaActivity", ConfigurationChanges = Android.Content.PM.ConfigChanges.Orientation | Android.Content.PM.ConfigChanges.KeyboardHidden | Android.Content.PM.ConfigChanges.ScreenSize)]
    class ExecucaoDeServicoAssinaturaActivity : CRMActivity
    {
        /// <summary>
        /// assinatura is the pad, assinaturaView the container that is rendered on save, and
        /// imageView the overlay of a stored signature, null when none was loaded.
        /// </summary>
        Assinatura assinatura;
        SSServico servico;
        Android.Views.View assinaturaView;

        ImageView imageView;
        /// <summary>
        /// bitmap is created on the first save and reused by later saves; oldBitmap holds the
        /// decoded stored signature.
        /// </summary>
        Bitmap bitmap, oldBitmap;

        byte[] bitmapData;

        #region UIControls
        private LinearLayout ovLL_Assinatura
        {
            get { return FindViewById<LinearLayout>(Resource.Id.activityExecucaoServicoAssinatura_ovLLAssinatura); }
        }

        private Button ovBTN_AssinaturaLimpar
        {
            get { return FindViewById<Button>(Resource.Id.activityExecucaoServicoAssinatura_ovBTNAssinaturaLimpar); }
        }

        private Button ovBTN_AssinaturaSalvar
        {
            get { return FindViewById<Button>(Resource.Id.activityExecucaoServicoAssinatura_ovBTNAssinaturaSalvar); }
        }
        #endregion

        public ExecucaoDeServicoAssinaturaActivity() :
            base(Resource.String.selecionar_assinatura, string.Empty, false)
        {

        }

        protected override async void OnCreate(Bundle savedInstanceState)
        {
            base.OnCreate(savedInstanceState);

            if (FechandoActivity())
                return;

            SetContentView(Resource.Layout.executarServicoAssinatura);

            // Defaults to -1 when the extra is absent.
            var IDServico = this.Intent.GetLongExtra("idServico", -1);
            // Everything after this await runs once the service has loaded; OnCreate has already
            // returned by then, so until the load finishes the layout has no pad and the buttons
            // have no listeners.
            servico = await new SSServicoBO().GetAsync(IDServico);

            // The activity is passed as the context because Assinatura casts it back to reach the
            // container, the overlay and the Save button.
            assinatura = new Assinatura(this, null, IDServico, servico);
            assinatura.SetBackgroundColor(Color.White);

            // Only a non-empty stored signature is decoded and overlaid.
            if (servico != null && servico.Assinatura != null && servico.Assinatura.Length > 0)
                PegarAssinatura(servico);

            // One drawable instance is shared by both buttons.
            GradientDrawable shape = new GradientDrawable();
            shape.SetColor(Android.Graphics.Color.Rgb(39, 174, 97));

            ovBTN_AssinaturaLimpar.Background = shape;
            ovBTN_AssinaturaSalvar.Background = shape;

            ovBTN_AssinaturaLimpar.SetTextColor(Color.White);
            ovBTN_AssinaturaSalvar.SetTextColor(Color.White);

            // Added after any overlay, so the pad follows the ImageView in the LinearLayout.
            ovLL_Assinatura.AddView(assinatura, ViewGroup.LayoutParams.MatchParent, ViewGroup.LayoutParams.MatchParent);
            // Save stays disabled until the pad receives a touch.
            ovBTN_AssinaturaSalvar.Enabled = false;

            // The container, not the pad, is drawn on save, so a stored-signature overlay still
            // inside it becomes part of the saved image.
            assinaturaView = ovLL_Assinatura;

            // Eventos dos botões
            ovBTN_AssinaturaLimpar.SetOnClickListener(new ButtonClickListener(this));
            ovBTN_AssinaturaSalvar.SetOnClickListener(new ButtonClickListener(this));
        }

        /// <summary>
        /// Decodes the stored bytes and shows them in a full-size ImageView inside the container;
        /// bytes that BitmapFactory cannot decode give a null bitmap and an empty image.
        /// </summary>
        private void PegarAssinatura(SSServico _servico)
        {
            // Obtém imagem na memória
            oldBitmap = Android.Graphics.BitmapFactory.DecodeByteArray(_servico.Assinatura, 0, _servico.Assinatura.Length);

            // Cria a área de assinatura
            imageView = new ImageView(this);
            ViewGroup.LayoutParams parms = new ViewGroup.LayoutParams(ViewGroup.LayoutParams.MatchParent, ViewGroup.LayoutParams.MatchParent);
            imageView.LayoutParameters = parms;

            // Associa imagem na área de assinatura
            imageView.SetImageBitmap(oldBitmap);
            ovLL_Assinatura.AddView(imageView);
        }

        /// <summary>
        /// Both buttons get their own instance and dispatch on the clicked view's id.
        /// </summary>
        private class ButtonClickListener : Java.Lang.Object, Android.Views.View.IOnClickListener
        {
            private readonly ExecucaoDeServicoAssinaturaActivity context;

            public ButtonClickListener(ExecucaoDeServicoAssinaturaActivity context)
            {
                this.context = context;
            }

            public async void OnClick(Android.Views.View v)
            {
                if (v.Id == Resource.Id.activityExecucaoServicoAssinatura_ovBTNAssinaturaLimpar)
                {
                    context.assinatura.Clear();
                    // Removing the overlay means a later save contains only the new strokes.
                    context.ovLL_Assinatura.RemoveView(context.imageView);
                    context.ovBTN_AssinaturaSalvar.Enabled = false;
                }

                if (v.Id == Resource.Id.activityExecucaoServicoAssinatura_ovBTNAssinaturaSalvar)
                {
                    context.assinaturaView.DrawingCacheEnabled = true;
                    // SaveAsync catches and reports its own errors, so the activity still returns
                    // Result.Ok and finishes after a failed save.
                    await context.assinatura.SaveAsync(context.assinaturaView);
                    context.SetResult(Result.Ok);
                    context.Finish();

                }
            }
        }

        /// <summary>
        /// Drawing surface that records every stroke in one Path and repaints only the area covered
        /// by each new segment.
        /// </summary>
        private class Assinatura : Android.Views.View
        {
            private const float STROKE_WIDTH = 4f;
            /// <summary>
            /// Pads the invalidate rectangle by half the stroke width so the parts of a 4-pixel
            /// line that lie outside the touch points are repainted.
            /// </summary>
            private const float HALF_STROKE_WIDTH = STROKE_WIDTH / 2;
            private Paint paint = new Paint();
            private Android.Graphics.Path path = new Android.Graphics.Path();
            private float lastTouchX;
            private float lastTouchY;
            /// <summary>
            /// Bounding box of the latest segment, rebuilt on every Move or Up event.
            /// </summary>
            private readonly RectF dirtyRect = new RectF();
            private long idServico;
            private SSServico servico;
            private ExecucaoDeServicoAssinaturaActivity activity;

            public Assinatura(Context context, IAttributeSet attrs, long idServico, SSServico _servico)
                : base(context, attrs)
            {
                activity = (ExecucaoDeServicoAssinaturaActivity)context;
                paint.AntiAlias = true;
                paint.Color = Color.Black;
                paint.SetStyle(Paint.Style.Stroke);
                paint.StrokeJoin = Paint.Join.Round;
                paint.StrokeWidth = STROKE_WIDTH;
                this.idServico = idServico;
                servico = _servico;
            }

            /// <summary>
            /// Renders v into the cached bitmap, compresses it to PNG and stores the bytes on the
            /// service.
            /// </summary>
            public async Task SaveAsync(Android.Views.View v)
            {
                // The bitmap takes the container's size at the first save and is reused after
                // that, so a later change in size is not picked up; Rgb565 has no alpha channel.
                activity.bitmap = activity.bitmap == null ? Bitmap.CreateBitmap(activity.ovLL_Assinatura.Width, activity.ovLL_Assinatura.Height, Bitmap.Config.Rgb565) : activity.bitmap;
                Canvas canvas = new Canvas(activity.bitmap);
                try
                {
                    v.Draw(canvas);
                    MemoryStream stream = new MemoryStream();
                    // PNG is lossless, so the quality value 90 does not change the output.
                    activity.bitmap.Compress(Bitmap.CompressFormat.Png, 90, stream);
                    activity.bitmapData = stream.ToArray();

                    stream.Flush();
                    stream.Close();

                    servico.Assinatura = activity.bitmapData;

                    // With IDServico -1 the bytes stay only on the in-memory SSServico object.
                    if (servico.IDServico != -1)
                        await new SSServicoBO().AtualizarAssinaturaAsync(servico);

                }
                catch (Exception ex)
                {
                    DCUtils.EnviaInsights(ex);
                    Toast.MakeText(activity, ex.Message, ToastLength.Long).Show();
                }
            }

            /// <summary>
            /// Drops all strokes and repaints the whole view; the click listener disables Save
            /// separately.
            /// </summary>
            public void Clear()
            {
                path.Reset();
                Invalidate();
            }

            /// <summary>
            /// On API levels below 28 every draw of the pad removes the stored-signature overlay,
            /// so the overlay disappears as soon as the pad draws; on 28 and above it stays until
            /// Clear.
            /// </summary>
            protected override void OnDraw(Canvas canvas)
            {
                // Em versões posteriores esse método foi descontinuado
                // https://developer.android.com/about/versions/android-11.0-changes#deprecations
                if ((int)Android.OS.Build.VERSION.SdkInt < 28)
                    if (activity.imageView != null)
                        activity.ovLL_Assinatura.RemoveView(activity.imageView);

                canvas.DrawPath(path, paint);
            }

            public override bool OnTouchEvent(MotionEvent e)
            {
                float eventX = e.GetX();
                float eventY = e.GetY();
                // Any touch, even an action the switch below ignores, enables Save.
                activity.ovBTN_AssinaturaSalvar.Enabled = true;

                switch (e.Action)
                {
                    // Starts a new subpath; returning true keeps the view receiving the Move and
                    // Up events of this gesture.
                    case MotionEventActions.Down:
                        path.MoveTo(eventX, eventY);
                        lastTouchX = eventX;
                        lastTouchY = eventY;
                        return true;

                    // Move falls through to Up, so both extend the path the same way.
                    case MotionEventActions.Move:

                    case MotionEventActions.Up:
                        ResetDirtyRect(eventX, eventY);
                        // Android batches intermediate points into one Move event; joining each
                        // historical point keeps fast strokes curved instead of straight chords.
                        int historySize = e.HistorySize;
                        for (int i = 0; i < historySize; i++)
                        {
                            float historicalX = e.GetHistoricalX(i);
                            float historicalY = e.GetHistoricalY(i);
                            ExpandDirtyRect(historicalX, historicalY);
                            path.LineTo(historicalX, historicalY);
                        }
                        path.LineTo(eventX, eventY);
                        break;

                    default:
                        return false;
                }

                // Example: last point (10, 20) and event (30, 15) give a dirty rect of left 10,
                // top 15, right 30, bottom 20, so the area invalidated is (8, 13, 32, 22).
                Invalidate((int)(dirtyRect.Left - HALF_STROKE_WIDTH),
                           (int)(dirtyRect.Top - HALF_STROKE_WIDTH),
                           (int)(dirtyRect.Right + HALF_STROKE_WIDTH),
                           (int)(dirtyRect.Bottom + HALF_STROKE_WIDTH));

                lastTouchX = eventX;
                lastTouchY = eventY;
                return true;
            }

            /// <summary>
            /// Grows the box to include a point; a point cannot be both left of Left and right of
            /// Right, so the else branches miss nothing.
            /// </summary>
            private void ExpandDirtyRect(float historicalX, float historicalY)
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

            /// <summary>
            /// Seeds the box with the segment from the previous touch to the current one.
            /// </summary>
            private void ResetDirtyRect(float eventX, float eventY)
            {
                dirtyRect.Left = Math.Min(lastTouchX, eventX);
                dirtyRect.Right = Math.Max(lastTouchX, eventX);
                dirtyRect.Top = Math.Min(lastTouchY, eventY);
                dirtyRect.Bottom = Math.Max(lastTouchY, eventY);
            }
        }
    }
}
