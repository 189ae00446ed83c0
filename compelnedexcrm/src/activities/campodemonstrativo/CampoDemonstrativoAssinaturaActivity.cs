/*
 * Lets the user draw a signature with a finger and stores it as a PNG on the record held in
 * CampoDemonstrativoController.CampoDemonstrativo. OnCreate puts one of two views in the
 * ovLL_Assinatura container: the stored signature as an image, or the empty drawing view. The
 * nested listener handles the clear and save buttons, and the nested Assinatura view collects
 * touch strokes into one path. Saving draws the whole container into a bitmap, compresses it to
 * PNG, assigns the bytes to the record, stores the record through CampoDemonstrativoBO, then
 * closes with an OK result. Drawing and both buttons follow PodeEditarAssinatura.
 */
namespace com.pelnedex.crm.activities.campodemonstrativo
{
    using Android.App;
    using Android.Content;
    using Android.Content.PM;
    using Android.Graphics;
    using Android.Graphics.Drawables;
    using Android.OS;
    using Android.Runtime;
    using Android.Util;
    using Android.Views;
    using Android.Widget;
    using System;
    using System.IO;

    /// <summary>
    /// Orientation, screen-size and keyboard changes do not recreate the activity, so the drawn
    /// path and the fields below survive a rotation.
    /// </summary>
    [Activity(Label = "CampoDemonstrativoAssinaturaActivity", ConfigurationChanges = ConfigChanges.Orientation | ConfigChanges.ScreenSize | ConfigChanges.KeyboardHidden)]
    public class CampoDemonstrativoAssinaturaActivity : CRMActivity
    {
        /// <summary>
        /// These properties call FindViewById on every access, so they return the views only after
        /// SetContentView has run.
        /// </summary>
        private LinearLayout ovLL_Assinatura => FindViewById<LinearLayout>(Resource.Id.ovLL_Assinatura);
        private Button ovBTN_Limpar => FindViewById<Button>(Resource.Id.ovBTN_Limpar);
        private Button ovBTN_Salvar => FindViewById<Button>(Resource.Id.ovBTN_Salvar);

        /// <summary>
        /// The drawing view; it is created on every OnCreate but only placed in the container when
        /// no signature is stored yet, or later by the clear button.
        /// </summary>
        private Assinatura assinatura;
        /// <summary>
        /// The container, not the drawing view alone, is what Save renders, so the stored image is
        /// everything the container draws.
        /// </summary>
        private View assinaturaView;
        /// <summary>
        /// Set only when a stored signature exists; otherwise it stays null.
        /// </summary>
        private ImageView imageView;
        /// <summary>
        /// Created lazily on the first save at the container's size, then reused.
        /// </summary>
        private Bitmap bitmap;
        private byte[] bitmapData;
        private Bitmap oldBitmap;

        public CampoDemonstrativoAssinaturaActivity() : base(2131559084, string.Empty, false, false)
        {
        }

        protected override void OnCreate(Bundle savedInstanceState)
        {
            base.OnCreate(savedInstanceState);
            // When FechandoActivity reports true, setup stops here, so no layout, views or
            // listeners exist.
            if (FechandoActivity()) { return; }

            SetContentView(Resource.Layout.campo_demonstrativo_assinatura);

            assinatura = new Assinatura(this, null, CampoDemonstrativoController.CampoDemonstrativo.IDCampoDemonstrativo);
            {
                assinatura.SetBackgroundColor(Color.White);

                // With a non-empty stored signature, only the image is shown and
                // AdicionadaLinearLayout stays false, so the clear button adds the drawing view
                // later.
                if (CampoDemonstrativoController.CampoDemonstrativo != null &&
                    CampoDemonstrativoController.CampoDemonstrativo.Assinatura != null &&
                    CampoDemonstrativoController.CampoDemonstrativo.Assinatura.Length > 0)
                {
                    PegarAssinatura();
                }
                else
                {
                    ovLL_Assinatura.AddView(assinatura, ViewGroup.LayoutParams.MatchParent, ViewGroup.LayoutParams.MatchParent);
                    assinatura.AdicionadaLinearLayout = true;
                }

                // ControlaComponentes, called at the end, sets both buttons again from
                // PodeEditarAssinatura, so this value lasts only until then.
                ovBTN_Salvar.Enabled = false;

                assinaturaView = ovLL_Assinatura;
            }

            // Both buttons share one listener class, which picks the action by view id.
            ovBTN_Limpar.SetOnClickListener(new ButtonClickListener(this));
            ovBTN_Salvar.SetOnClickListener(new ButtonClickListener(this));

            ControlaComponentes();
        }

        private void PegarAssinatura()
        {
            // BitmapFactory.DecodeByteArray returns null for bytes it cannot decode, and the
            // ImageView then shows nothing.
            oldBitmap = BitmapFactory.DecodeByteArray(CampoDemonstrativoController.CampoDemonstrativo.Assinatura, 0, CampoDemonstrativoController.CampoDemonstrativo.Assinatura.Length);

            imageView = new ImageView(this)
            {
                LayoutParameters = new ViewGroup.LayoutParams(ViewGroup.LayoutParams.MatchParent, ViewGroup.LayoutParams.MatchParent)
            };

            imageView.SetImageBitmap(oldBitmap);

            // The image fills the container. The drawing view's OnDraw removes it once that view
            // starts drawing.
            ovLL_Assinatura.AddView(imageView);
        }

        private void ControlaComponentes()
        {
            ovBTN_Limpar.Enabled = PodeEditarAssinatura();
            ovBTN_Salvar.Enabled = PodeEditarAssinatura();
        }

        /// <summary>
        /// True when the record is not read-only. A read-only record is editable only when the
        /// configuration allows collecting a signature on finalized records and its status is
        /// Finalizado. Read-only and Rascunho-like statuses therefore give false even if the
        /// setting is Sim.
        /// </summary>
        private static bool PodeEditarAssinatura()
        {
            if (!CampoDemonstrativoController.CampoDemonstrativo.SomenteLeitura)
            {
                return true;
            }
            else
            {
                if (CampoDemonstrativoController.ConfiguradorCampoDemonstrativo.PermiteColetaAssinaturaCampoFinalizado == CRM.Entidades.enums.SimNaoEnum.Sim &&
                    CampoDemonstrativoController.CampoDemonstrativo.Situacao == CRM.Entidades.enums.CampoDemonstrativoStatus.Finalizado)
                {
                    return true;
                }
            }

            return false;
        }

        /// <summary>
        /// Derives from Java.Lang.Object so Android can call this IOnClickListener implementation
        /// from the Java side.
        /// </summary>
        class ButtonClickListener : Java.Lang.Object, View.IOnClickListener
        {
            readonly CampoDemonstrativoAssinaturaActivity context;

            public ButtonClickListener(CampoDemonstrativoAssinaturaActivity context)
            {
                this.context = context;
            }

            public void OnClick(View v)
            {
                switch (v.Id)
                {
                    case Resource.Id.ovBTN_Limpar:
                        {
                            // Clearing the path and removing the stored image leaves a blank white
                            // surface, and Salvar stays off until the next stroke enables it
                            // again.
                            context.assinatura.Clear();
                            context.ovLL_Assinatura.RemoveView(context.imageView);
                            context.ovBTN_Salvar.Enabled = false;
                            // The flag keeps the drawing view from being added twice; Android
                            // rejects adding a view that already has a parent.
                            if (!context.assinatura.AdicionadaLinearLayout)
                            {
                                context.ovLL_Assinatura.AddView(context.assinatura, ViewGroup.LayoutParams.MatchParent, ViewGroup.LayoutParams.MatchParent);
                                context.assinatura.AdicionadaLinearLayout = true;
                            }
                            break;
                        }
                    case Resource.Id.ovBTN_Salvar:
                        {
                            context.assinaturaView.DrawingCacheEnabled = true;
                            // Save sets the result and finishes the activity only after the
                            // record has been stored.
                            context.assinatura.Save(context.assinaturaView);
                            break;
                        }
                }
            }
        }

        /// <summary>
        /// Keeps every stroke in one Path and repaints only the area around the newest segment.
        /// </summary>
        class Assinatura : View
        {
            const float STROKE_WIDTH = 4f;
            /// <summary>
            /// Half the stroke width pads the invalidated rectangle so the stroke edges outside the
            /// touch points are repainted too.
            /// </summary>
            const float HALF_STROKE_WIDTH = STROKE_WIDTH / 2;

            readonly Paint paint = new Paint();
            readonly Android.Graphics.Path path = new Android.Graphics.Path();
            float lastTouchX;
            float lastTouchY;
            /// <summary>
            /// Bounding box of the points added by the latest touch event, in view coordinates.
            /// </summary>
            readonly RectF dirtyRect = new RectF();

            long IDCampoDemonstrativo;
            public bool AdicionadaLinearLayout = false;

            readonly CampoDemonstrativoAssinaturaActivity activity;

            public Assinatura(Context context, IAttributeSet attrs, long IDCampoDemonstrativo) : base(context, attrs)
            {
                // The context must be the owning activity; any other context makes this cast
                // throw.
                activity = (CampoDemonstrativoAssinaturaActivity)context;

                paint.AntiAlias = true;
                paint.Color = Color.Black;
                paint.SetStyle(Paint.Style.Stroke);
                // Round joins smooth the corners where consecutive line segments meet.
                paint.StrokeJoin = Paint.Join.Round;
                paint.StrokeWidth = STROKE_WIDTH;
                this.IDCampoDemonstrativo = IDCampoDemonstrativo;
            }

            //only save when user hits save
            public async System.Threading.Tasks.Task Save(View v)
            {
                // The bitmap takes the container's current size. It needs a laid-out container,
                // because Bitmap.CreateBitmap rejects a zero width or height.
                if (activity.bitmap == null)
                {
                    activity.bitmap = Bitmap.CreateBitmap(activity.ovLL_Assinatura.Width, activity.ovLL_Assinatura.Height, Bitmap.Config.Rgb565);
                }

                Canvas canvas = new Canvas(activity.bitmap);
                try
                {
                    // Draws the container and its children, including the white background. Rgb565
                    // has no alpha channel, so the PNG is opaque.
                    v.Draw(canvas);

                    using (var stream = new MemoryStream())
                    {
                        // PNG is lossless, so Android ignores the quality value of 90.
                        activity.bitmap.Compress(Bitmap.CompressFormat.Png, 90, stream);
                        activity.bitmapData = stream.ToArray();
                        stream.Flush();
                        stream.Close();
                    }

                    // The record is changed before the store call, so it keeps the new bytes in
                    // memory even if SalvarAsync throws.
                    CampoDemonstrativoController.CampoDemonstrativo.Assinatura = activity.bitmapData;

                    var regra = new CRM.Regras.regras.CampoDemonstrativoBO();
                    // The result is set and the activity closed only after this await completes
                    // without an exception.
                    await regra.SalvarAsync(CampoDemonstrativoController.CampoDemonstrativo, false, null, true, false);

                    activity.SetResult(Result.Ok);
                    activity.Finish();
                }
                catch (Exception error)
                {
                    // On failure the error is reported and shown as a toast, and the activity
                    // stays open so the user can try again.
                    global::com.pelnedex.crm.arquitetura.cm.geral.DCUtils.EnviaInsights(error);
                    Toast.MakeText(activity, error.Message, ToastLength.Long).Show();
                }
            }

            public void Clear()
            {
                path.Reset();
                Invalidate();
            }

            /// <summary>
            /// Each draw repeats the whole path, and the framework clips it to the invalidated
            /// area.
            /// </summary>
            protected override void OnDraw(Canvas canvas)
            {
                if (activity.imageView != null)
                {
                    activity.ovLL_Assinatura.RemoveView(activity.imageView);
                }
                canvas.DrawPath(path, paint);
            }

            public override bool OnTouchEvent(MotionEvent e)
            {
                // When editing is not allowed, returning false on the down event means this view
                // receives no further events of that gesture.
                if (!CampoDemonstrativoAssinaturaActivity.PodeEditarAssinatura())
                {
                    return false;
                }

                // Any event that passes the check enables Salvar, even one the switch below
                // rejects.
                activity.ovBTN_Salvar.Enabled = true;

                float eventX = e.GetX();
                float eventY = e.GetY();

                switch (e.Action)
                {
                    // Starts a new subpath at the touch point without drawing. No invalidation is
                    // needed because nothing visible changed.
                    case MotionEventActions.Down:
                        path.MoveTo(eventX, eventY);
                        lastTouchX = eventX;
                        lastTouchY = eventY;
                        return true;

                    // Move falls through to Up, so both add the batched historical points and then
                    // the current point.
                    case MotionEventActions.Move:

                    case MotionEventActions.Up:
                        // Example: last point (10,20) and event (30,5) give Left 10, Right 30, Top
                        // 5, Bottom 20. The invalidate call then repaints (8,3)-(32,22).
                        ResetDirtyRect(eventX, eventY);
                        var historySize = e.HistorySize;
                        for (int i = 0; i < historySize; i++)
                        {
                            float historicalX = e.GetHistoricalX(i);
                            float historicalY = e.GetHistoricalY(i);
                            ExpandDirtyRect(historicalX, historicalY);
                            path.LineTo(historicalX, historicalY);
                        }
                        path.LineTo(eventX, eventY);
                        break;

                    // Other actions, such as cancel, leave the path unchanged and are not
                    // consumed.
                    default:
                        return false;
                }

                Invalidate((int)(dirtyRect.Left - HALF_STROKE_WIDTH), (int)(dirtyRect.Top - HALF_STROKE_WIDTH), (int)(dirtyRect.Right + HALF_STROKE_WIDTH), (int)(dirtyRect.Bottom + HALF_STROKE_WIDTH));

                // The next event's dirty rectangle starts from this point.
                lastTouchX = eventX;
                lastTouchY = eventY;

                return true;
            }

            /// <summary>
            /// Grows the box to include a point. The else-if is enough because, with Left not above
            /// Right, a point cannot be both left of Left and right of Right.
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

            /// <summary>
            /// Seeds the box with the segment from the previous touch point to the current one,
            /// whichever direction it runs.
            /// </summary>
            void ResetDirtyRect(float eventX, float eventY)
            {
                dirtyRect.Left = Math.Min(lastTouchX, eventX);
                dirtyRect.Right = Math.Max(lastTouchX, eventX);
                dirtyRect.Top = Math.Min(lastTouchY, eventY);
                dirtyRect.Bottom = Math.Max(lastTouchY, eventY);
            }
        }
    }
}
