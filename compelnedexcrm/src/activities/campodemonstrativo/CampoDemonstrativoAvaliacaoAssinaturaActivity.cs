/*
 * Collects a drawn signature for the questionnaire record in
 * CampoDemonstrativoAvaliacaoController.questionarioGeralAplicado. The setup matches the campo
 * demonstrativo signature screen: OnCreate shows the stored image or the blank drawing view in the
 * container, and the nested view collects strokes. Drawing and both buttons depend only on
 * ModoVisualizacao. Clearing also writes to storage: it empties the record's signature and saves
 * the record through QuestionarioGeralAplicadoBO without closing. Saving renders the container to
 * PNG bytes, stores the record and closes with an OK result. Both operations go through one Save
 * method, switched by its limpar flag.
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

    [Activity(Label = "CampoDemonstrativoAvaliacaoAssinaturaActivity", ConfigurationChanges = ConfigChanges.Orientation | ConfigChanges.ScreenSize | ConfigChanges.KeyboardHidden)]
    public class CampoDemonstrativoAvaliacaoAssinaturaActivity : CRMActivity
    {
        /// <summary>
        /// The views are looked up by fixed numeric ids on every access, so they resolve only after
        /// SetContentView.
        /// </summary>
        private LinearLayout ovLL_Assinatura => FindViewById<LinearLayout>(2131296914);
        private Button ovBTN_Limpar => FindViewById<Button>(2131296911);
        private Button ovBTN_Salvar => FindViewById<Button>(2131296912);

        private Assinatura assinatura;
        /// <summary>
        /// Save renders the whole container, not just the drawing view.
        /// </summary>
        private View assinaturaView;
        /// <summary>
        /// Stays null unless a stored signature was shown.
        /// </summary>
        private ImageView imageView;
        /// <summary>
        /// Created on the first rendering save. Once it is set, later saves skip rendering.
        /// </summary>
        private Bitmap bitmap;
        private byte[] bitmapData;
        private Bitmap oldBitmap;

        public CampoDemonstrativoAvaliacaoAssinaturaActivity() : base(2131559084, string.Empty, false, false)
        {
        }

        protected override void OnCreate(Bundle savedInstanceState)
        {
            base.OnCreate(savedInstanceState);
            // When FechandoActivity reports true, setup stops before any layout or listener
            // exists.
            if (FechandoActivity()) { return; }

            SetContentView(Resource.Layout.campo_demonstrativo_avaliacao_assinatura);

            assinatura = new Assinatura(this, null, CampoDemonstrativoAvaliacaoController.questionarioGeralAplicado.IDQuestionarioGeralAplicado);
            {
                assinatura.SetBackgroundColor(Color.White);

                // With a stored signature, only the image is added. AdicionadaLinearLayout stays
                // false so the clear button can add the drawing view later.
                if (CampoDemonstrativoAvaliacaoController.questionarioGeralAplicado != null &&
                    CampoDemonstrativoAvaliacaoController.questionarioGeralAplicado.Assinatura != null &&
                    CampoDemonstrativoAvaliacaoController.questionarioGeralAplicado.Assinatura.Length > 0)
                {
                    PegarAssinatura();
                }
                else
                {
                    ovLL_Assinatura.AddView(assinatura, ViewGroup.LayoutParams.MatchParent, ViewGroup.LayoutParams.MatchParent);
                    assinatura.AdicionadaLinearLayout = true;
                }

                // ControlaComponentes at the end sets both buttons from ModoVisualizacao and
                // replaces this value.
                ovBTN_Salvar.Enabled = false;

                assinaturaView = ovLL_Assinatura;
            }

            ovBTN_Limpar.SetOnClickListener(new ButtonClickListener(this));
            ovBTN_Salvar.SetOnClickListener(new ButtonClickListener(this));

            ControlaComponentes();
        }

        private void PegarAssinatura()
        {
            // BitmapFactory.DecodeByteArray yields null for bytes it cannot decode, leaving the
            // image empty.
            oldBitmap = BitmapFactory.DecodeByteArray(CampoDemonstrativoAvaliacaoController.questionarioGeralAplicado.Assinatura, 0, CampoDemonstrativoAvaliacaoController.questionarioGeralAplicado.Assinatura.Length);

            imageView = new ImageView(this);
            imageView.LayoutParameters = new ViewGroup.LayoutParams(ViewGroup.LayoutParams.MatchParent, ViewGroup.LayoutParams.MatchParent);
            imageView.SetImageBitmap(oldBitmap);

            // The drawing view's OnDraw removes this image once that view draws.
            ovLL_Assinatura.AddView(imageView);
        }

        private void ControlaComponentes()
        {
            // In view mode both buttons are off. Otherwise both are on, even before anything is
            // drawn.
            ovBTN_Limpar.Enabled = !CampoDemonstrativoAvaliacaoController.ModoVisualizacao;
            ovBTN_Salvar.Enabled = !CampoDemonstrativoAvaliacaoController.ModoVisualizacao;
        }

        /// <summary>
        /// Derives from Java.Lang.Object so Android can call this IOnClickListener implementation.
        /// </summary>
        class ButtonClickListener : Java.Lang.Object, View.IOnClickListener
        {
            CampoDemonstrativoAvaliacaoAssinaturaActivity context;

            public ButtonClickListener(CampoDemonstrativoAvaliacaoAssinaturaActivity context)
            {
                this.context = context;
            }

            public void OnClick(View v)
            {
                switch (v.Id)
                {
                    // Matches the id used by the ovBTN_Limpar property.
                    case 2131296911:
                        {
                            // Resetting the path and removing the stored image leaves a blank
                            // surface. Salvar stays off until a new stroke.
                            context.assinatura.Clear();
                            context.ovLL_Assinatura.RemoveView(context.imageView);
                            context.ovBTN_Salvar.Enabled = false;
                            // The flag keeps the drawing view from being added a second time;
                            // Android rejects adding a view that already has a parent.
                            if (!context.assinatura.AdicionadaLinearLayout)
                            {
                                context.ovLL_Assinatura.AddView(context.assinatura, ViewGroup.LayoutParams.MatchParent, ViewGroup.LayoutParams.MatchParent);
                                context.assinatura.AdicionadaLinearLayout = true;
                            }
                            // The signature is cleared on the record and then stored at once. With
                            // limpar true, Save neither renders nor closes the activity.
                            CampoDemonstrativoAvaliacaoController.questionarioGeralAplicado.Assinatura = null;
                            context.assinatura.Save(context.assinaturaView, true);
                            break;
                        }
                    // Matches the id used by the ovBTN_Salvar property.
                    case 2131296912:
                        {
                            context.assinaturaView.DrawingCacheEnabled = true;
                            // Save sets the result and finishes the activity only after the
                            // record has been stored.
                            context.assinatura.Save(context.assinaturaView, false);
                            break;
                        }
                }
            }
        }

        class Assinatura : View
        {
            const float STROKE_WIDTH = 4f;
            const float HALF_STROKE_WIDTH = STROKE_WIDTH / 2;

            Paint paint = new Paint();
            Android.Graphics.Path path = new Android.Graphics.Path();

            float lastTouchX;
            float lastTouchY;
            readonly RectF dirtyRect = new RectF();

            long IDQuestionarioGeralAplicado;
            public bool AdicionadaLinearLayout = false;

            CampoDemonstrativoAvaliacaoAssinaturaActivity activity;

            public Assinatura(Context context, IAttributeSet attrs, long IDQuestionarioGeralAp) : base(context, attrs)
            {
                activity = (CampoDemonstrativoAvaliacaoAssinaturaActivity)context;

                paint.AntiAlias = true;
                paint.Color = Color.Black;
                paint.SetStyle(Paint.Style.Stroke);
                paint.StrokeJoin = Paint.Join.Round;
                paint.StrokeWidth = STROKE_WIDTH;

                IDQuestionarioGeralAplicado = IDQuestionarioGeralAp;
            }

            /// <summary>
            /// When limpar is false and no bitmap exists yet, it renders the container and replaces
            /// the record's signature bytes. In every case it then stores the record. When limpar
            /// is true, or a bitmap already exists, the record is stored with whatever Assinatura
            /// holds, which is null right after a clear. Only the non-clearing path closes the
            /// activity.
            /// </summary>
            public async System.Threading.Tasks.Task Save(View v, bool limpar)
            {
                // The dialog is created up front and shown only while rendering. Dismiss in
                // finally runs on success and on failure.
                var tpd = new global::com.pelnedex.crm.utils.componentes.TransparentProgressDialog(Context, 2131165882);

                try
                {
                    if (activity.bitmap == null && !limpar)
                    {
                        // The container must be laid out, because Bitmap.CreateBitmap rejects a
                        // zero width or height. Rgb565 gives an opaque image with the white
                        // background included.
                        activity.bitmap = Bitmap.CreateBitmap(activity.ovLL_Assinatura.Width, activity.ovLL_Assinatura.Height, Bitmap.Config.Rgb565);
                        var canvas = new Canvas(activity.bitmap);
                        tpd.Show();
                        v.Draw(canvas);
                        using (var stream = new MemoryStream())
                        {
                            // PNG is lossless, so Android ignores the quality value of 90.
                            activity.bitmap.Compress(Bitmap.CompressFormat.Png, 90, stream);
                            activity.bitmapData = stream.ToArray();
                            stream.Flush();
                            stream.Close();
                        }

                        // The record takes the new bytes before the store call, so they stay in
                        // memory even if SalvarAsync throws.
                        CampoDemonstrativoAvaliacaoController.questionarioGeralAplicado.Assinatura = activity.bitmapData;
                    }

                    var regra = new CRM.Regras.regras.QuestionarioGeralAplicadoBO();
                    await regra.SalvarAsync(CampoDemonstrativoAvaliacaoController.questionarioGeralAplicado, false, false, false, null);

                    // Clearing keeps the activity open so the user can draw again.
                    if (!limpar)
                    {
                        activity.SetResult(Result.Ok);
                        activity.Finish();
                    }
                }
                catch (Exception error)
                {
                    // Errors are reported and shown as a toast, and the activity stays open.
                    global::com.pelnedex.crm.arquitetura.cm.geral.DCUtils.EnviaInsights(error);
                    Toast.MakeText(activity, error.Message, ToastLength.Long).Show();
                }
                finally
                {
                    tpd.Dismiss();
                }
            }

            public void Clear()
            {
                path.Reset();
                Invalidate();
            }

            /// <summary>
            /// Each draw removes the stored image, if there is one, and repeats the whole path,
            /// which the framework clips to the invalidated area.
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
                // In view mode the down event is not consumed, so the gesture's later events never
                // reach this view.
                if (CampoDemonstrativoAvaliacaoController.ModoVisualizacao) { return false; }

                // Any event that passes the check enables Salvar, including actions the switch
                // rejects.
                activity.ovBTN_Salvar.Enabled = true;

                float eventX = e.GetX();
                float eventY = e.GetY();

                switch (e.Action)
                {
                    // Starts a new subpath without drawing, so no repaint is requested.
                    case MotionEventActions.Down:
                        path.MoveTo(eventX, eventY);
                        lastTouchX = eventX;
                        lastTouchY = eventY;
                        return true;

                    // Move falls through to Up. Both add the batched historical points, then the
                    // current point.
                    case MotionEventActions.Move:

                    case MotionEventActions.Up:
                        // Example: last point (50,40) and event (45,60) give Left 45, Right 50,
                        // Top 40, Bottom 60. Padded by 2, the repaint covers (43,38)-(52,62).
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

                    // Cancel and other actions leave the path unchanged and are not consumed.
                    default:
                        return false;
                }

                // Casting to int truncates the padded edges toward zero.
                Invalidate((int)(dirtyRect.Left - HALF_STROKE_WIDTH), (int)(dirtyRect.Top - HALF_STROKE_WIDTH), (int)(dirtyRect.Right + HALF_STROKE_WIDTH), (int)(dirtyRect.Bottom + HALF_STROKE_WIDTH));

                // The next dirty rectangle starts from this point.
                lastTouchX = eventX;
                lastTouchY = eventY;

                return true;
            }

            /// <summary>
            /// Widens the box to include a historical point. The else-if holds because a point
            /// cannot lie both left of Left and right of Right.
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
            /// Seeds the box with the segment between the previous and current touch points, in
            /// either direction.
            /// </summary>
            void ResetDirtyRect(float eventX, float eventY)
            {
                dirtyRect.Left = System.Math.Min(lastTouchX, eventX);
                dirtyRect.Right = System.Math.Max(lastTouchX, eventX);
                dirtyRect.Top = System.Math.Min(lastTouchY, eventY);
                dirtyRect.Bottom = System.Math.Max(lastTouchY, eventY);
            }
        }
    }
}
