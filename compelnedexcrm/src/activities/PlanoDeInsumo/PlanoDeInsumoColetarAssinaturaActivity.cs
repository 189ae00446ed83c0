/*
 * Lets the user draw a signature for a plan record and stores it as PNG bytes on
 * RegraPlanoDeInsumoParceiro.assinaturaPlanoDeInsumoParceiro. OnCreate puts the plan and signature
 * records into that static holder, loading them only when they are null. It shows any previously
 * stored image and wires one listener to both buttons. The nested Assinatura view turns touch
 * samples into a Path. Its Save method renders the whole container into a bitmap, compresses it
 * and calls salvarAssinatura, and the listener closes the screen only if bytes were produced. A
 * static permission flag read from RegraAtendimento blocks the buttons and touch drawing.
 */
using System;
using System.IO;
using Android.App;
using Android.Content;
using Android.Content.PM;
using Android.Graphics;
using Android.OS;
using Android.Views;
using Android.Widget;
using com.pelnedex.crm.arquitetura.cm.geral;
using com.pelnedex.crm.arquitetura.regras.atendimento;
using com.pelnedex.crm.arquitetura.regras.planoinsumos;
using com.pelnedex.crm.arquitetura.repository.planoinsumos;
using com.pelnedex.crm.domain.planoinsumos;
using com.pelnedex.crm.utils;
using CRM.DAO;

namespace com.pelnedex.crm.activities.PlanoDeInsumo
{
    [Activity(Label = "PlanoDeInsumoColetarAssinaturaActivity", ConfigurationChanges = ConfigChanges.KeyboardHidden | ConfigChanges.ScreenSize | ConfigChanges.Orientation)]
    public class PlanoDeInsumoColetarAssinaturaActivity : CRMActivity
    {
        /// <summary>
        /// Drawing surface created in OnCreate. The listener reaches it to clear or save it.
        /// </summary>
        Assinatura assinatura;
        View assinaturaView;
        ImageView imageView;
        /// <summary>
        /// bitmap is created on the first Save at the container's size and reused by later saves.
        /// oldBitmap holds the decoded signature that was already stored.
        /// </summary>
        Bitmap bitmap, oldBitmap;
        /// <summary>
        /// PNG bytes from the last Save. It stays null until a save succeeds and is reset to null
        /// when saving throws.
        /// </summary>
        byte[] bitmapData;

        private LinearLayout ovLL_GerarPlanoDeInsumoAssinatura => FindViewById<LinearLayout>(Resource.Id.ovLL_GerarPlanoDeInsumoAssinatura);
        private Button ovBTN_GerarPlanoDeInsumoAssinaturaLimpar => FindViewById<Button>(Resource.Id.ovBTN_GerarPlanoDeInsumoAssinaturaLimpar);
        private Button ovBTN_GerarPlanoDeInsumoAssinaturaSalvar => FindViewById<Button>(Resource.Id.ovBTN_GerarPlanoDeInsumoAssinaturaSalvar);

        PlanoDeInsumoParceiroRepository planoDeInsumoParceiroDAO = PlanoDeInsumoParceiroRepository.Instance;
        AssinaturaPlanoDeInsumoParceiroRepository assinaturaPlanoDeInsumoParceiroDAO = AssinaturaPlanoDeInsumoParceiroRepository.Instance;

        public PlanoDeInsumoColetarAssinaturaActivity() : base(2131560993, String.Empty, false)
        {
        }

        protected override void OnCreate(Bundle savedInstanceState)
        {
            base.OnCreate(savedInstanceState);
            // Stops all setup, including SetContentView, when FechandoActivity reports true.
            if (this.FechandoActivity()) return;

            SetContentView(Resource.Layout.activity_plano_de_insumo_coletar_assinatura);

            bool fromConsultaPlanoDeInsumo = Intent.GetBooleanExtra("fromConsultaPlanoDeInsumo", false);
            // A missing extra gives null, and Convert.ToInt64 turns null into 0. A non-numeric
            // string throws FormatException.
            var IDPlanoDeInsumoParceiro = Convert.ToInt64(Intent.GetStringExtra("IDPlanoDeInsumoParceiro"));
            assinatura = new Assinatura(this, null, fromConsultaPlanoDeInsumo, Convert.ToInt64(IDPlanoDeInsumoParceiro));
            assinatura.SetBackgroundColor(Color.White);

            // Records already in the static holder are kept rather than reloaded, so whatever an
            // earlier screen placed there wins over this intent's ID.
            if (RegraPlanoDeInsumoParceiro.planoDeInsumoParceiro == null)
            {
                RegraPlanoDeInsumoParceiro.planoDeInsumoParceiro = planoDeInsumoParceiroDAO.GetPorID(IDPlanoDeInsumoParceiro);
            }
            if (RegraPlanoDeInsumoParceiro.assinaturaPlanoDeInsumoParceiro == null)
            {
                RegraPlanoDeInsumoParceiro.assinaturaPlanoDeInsumoParceiro = assinaturaPlanoDeInsumoParceiroDAO.GetPorIDPlanoDeInsumoParceiro(IDPlanoDeInsumoParceiro);
            }
            // With no stored signature, a fresh record gets the next ID from DralaTra. Nothing is
            // written here; the record reaches storage only through salvarAssinatura in Save.
            if (RegraPlanoDeInsumoParceiro.assinaturaPlanoDeInsumoParceiro == null)
            {
                RegraPlanoDeInsumoParceiro.assinaturaPlanoDeInsumoParceiro = new AssinaturaPlanoDeInsumoParceiro();
                RegraPlanoDeInsumoParceiro.assinaturaPlanoDeInsumoParceiro.IDAssinaturaPlanoDeInsumoParceiro = DralaTra.getInstance().getNextID("ASSINATURAPLANODEINSUMOPARCEIRO");
                RegraPlanoDeInsumoParceiro.assinaturaPlanoDeInsumoParceiro.IDPlanoDeInsumoParceiro = IDPlanoDeInsumoParceiro;
            }

            // Only a non-empty byte array is decoded and shown.
            if (RegraPlanoDeInsumoParceiro.assinaturaPlanoDeInsumoParceiro.Assinatura != null && RegraPlanoDeInsumoParceiro.assinaturaPlanoDeInsumoParceiro.Assinatura.Length > 0)
            {
                this.recuperaAssinatura(RegraPlanoDeInsumoParceiro.assinaturaPlanoDeInsumoParceiro.Assinatura);
            }

            // Any image added by recuperaAssinatura sits before the drawing view in the container,
            // and both fill the parent.
            ovLL_GerarPlanoDeInsumoAssinatura.AddView(assinatura, ViewGroup.LayoutParams.MatchParent, ViewGroup.LayoutParams.MatchParent);
            // Save starts disabled and is enabled only by a touch on the drawing view.
            ovBTN_GerarPlanoDeInsumoAssinaturaSalvar.Enabled = false;

            // Save renders this whole container, not just the drawing view.
            assinaturaView = ovLL_GerarPlanoDeInsumoAssinatura;

            ovBTN_GerarPlanoDeInsumoAssinaturaLimpar.SetOnClickListener(new ButtonClickListener(this));
            ovBTN_GerarPlanoDeInsumoAssinaturaSalvar.SetOnClickListener(new ButtonClickListener(this));

            // Assigned before controlaComponentes, which reads it. The touch handler also reads
            // it.
            permiteEditarAtendimentoRetroativo = RegraAtendimento.PermiteEditarAtendimentoRetroativo(RegraAtendimento.atendimento);
            controlaComponentes(fromConsultaPlanoDeInsumo);
        }

        /// <summary>
        /// Decodes the stored bytes and adds them to the container as a full-size ImageView,
        /// keeping a reference in imageView.
        /// </summary>
        private void recuperaAssinatura(byte[] assinatura)
        {
            oldBitmap = BitmapFactory.DecodeByteArray(assinatura, 0, assinatura.Length);
            imageView = new ImageView(this);
            imageView.LayoutParameters = new ViewGroup.LayoutParams(ViewGroup.LayoutParams.MatchParent, ViewGroup.LayoutParams.MatchParent);
            imageView.SetImageBitmap(oldBitmap);
            ovLL_GerarPlanoDeInsumoAssinatura.AddView(imageView);
        }

        private void controlaComponentes(bool fromConsultaPlanoDeInsumo)
        {
            // Turns off both buttons when retroactive editing is not allowed, overriding the Save
            // state set in OnCreate.
            if (!permiteEditarAtendimentoRetroativo)
            {
                ovBTN_GerarPlanoDeInsumoAssinaturaLimpar.Enabled = false;
                ovBTN_GerarPlanoDeInsumoAssinaturaSalvar.Enabled = false;
            }
        }

        /// <summary>
        /// Evaluated in OnCreate from whatever RegraAtendimento.atendimento holds when the screen
        /// is opened.
        /// </summary>
        private static bool permiteEditarAtendimentoRetroativo;

        /// <summary>
        /// A single instance type serves both buttons and dispatches on the clicked view's id.
        /// </summary>
        class ButtonClickListener : Java.Lang.Object, View.IOnClickListener
        {
            private PlanoDeInsumoColetarAssinaturaActivity context;

            public ButtonClickListener(PlanoDeInsumoColetarAssinaturaActivity context)
            {
                this.context = context;
            }

            public void OnClick(View v)
            {
                switch (v.Id)
                {
                    case Resource.Id.ovBTN_GerarPlanoDeInsumoAssinaturaLimpar:
                        // Clearing drops the drawn strokes and the stored-image view, then
                        // disables Save until the next touch.
                        context.assinatura.Clear();
                        context.ovLL_GerarPlanoDeInsumoAssinatura.RemoveView(context.imageView);
                        context.ovBTN_GerarPlanoDeInsumoAssinaturaSalvar.Enabled = false;
                        break;
                    case Resource.Id.ovBTN_GerarPlanoDeInsumoAssinaturaSalvar:
                        context.assinaturaView.DrawingCacheEnabled = true;
                        context.assinatura.Save(context.assinaturaView);
                        // Result.Ok is only set when Save stored the signature.
                        if (context.bitmapData == null) break;
                        context.SetResult(Result.Ok);
                        context.Finish();
                        break;
                    default:
                        break;
                }
            }
        }

        /// <summary>
        /// Custom view that accumulates touch strokes in one Path. It repaints only the area a
        /// stroke touched.
        /// </summary>
        class Assinatura : View
        {
            const float STROKE_WIDTH = 4f;
            /// <summary>
            /// Half the 4-pixel stroke width pads the invalidated box, so line edges 2 pixels
            /// either side of the touch points are redrawn.
            /// </summary>
            const float HALF_STROKE_WIDTH = STROKE_WIDTH / 2;
            private float lastTouchX;
            private float lastTouchY;
            private bool fromConsultaPlanoDeInsumo;
            private long IDPlanoDeInsumoParceiro;
            private PlanoDeInsumoColetarAssinaturaActivity activity;

            private Android.Graphics.Paint paint = new Android.Graphics.Paint();
            private Android.Graphics.Path path = new Android.Graphics.Path();
            private readonly Android.Graphics.RectF dirtyRect = new Android.Graphics.RectF();

            public Assinatura(Context context, Android.Util.IAttributeSet attrs, bool fromConsultaPlanoDeInsumo, long IDPlanoDeInsumoParceiro) : base(context, attrs)
            {
                // The context must be this activity; any other context makes the cast throw
                // InvalidCastException.
                activity = (PlanoDeInsumoColetarAssinaturaActivity)context;

                paint.AntiAlias = true;
                paint.Color = Android.Graphics.Color.Black;
                paint.SetStyle(Android.Graphics.Paint.Style.Stroke);
                paint.StrokeJoin = Android.Graphics.Paint.Join.Round;
                paint.StrokeWidth = STROKE_WIDTH;

                this.fromConsultaPlanoDeInsumo = fromConsultaPlanoDeInsumo;
                this.IDPlanoDeInsumoParceiro = IDPlanoDeInsumoParceiro;
            }

            public void Save(View v)
            {
                // This runs before the try, so an error from CreateBitmap, such as a zero-sized
                // container, is not caught below. The RGB 565 config has no alpha channel.
                if (activity.bitmap == null)
                {
                    activity.bitmap = Bitmap.CreateBitmap(activity.ovLL_GerarPlanoDeInsumoAssinatura.Width, activity.ovLL_GerarPlanoDeInsumoAssinatura.Height, Bitmap.Config.Rgb565);
                }
                Android.Graphics.Canvas canvas = new Android.Graphics.Canvas(activity.bitmap);
                try
                {
                    v.Draw(canvas);

                    using (var stream = new MemoryStream())
                    {
                        // PNG is lossless, so Android ignores the quality value 90.
                        activity.bitmap.Compress(Bitmap.CompressFormat.Png, 90, stream);
                        activity.bitmapData = stream.ToArray();
                        stream.Flush();
                    }

                    // The bytes and the current time from Contexto go onto the shared record, and
                    // then salvarAssinatura persists it.
                    RegraPlanoDeInsumoParceiro.assinaturaPlanoDeInsumoParceiro.Assinatura = activity.bitmapData;
                    RegraPlanoDeInsumoParceiro.assinaturaPlanoDeInsumoParceiro.DataHoraAssinatura = Contexto.Instance.DataHoraAtual;
                    RegraPlanoDeInsumoParceiro.salvarAssinatura();
                }
                catch (Exception e)
                {
                    // On failure the error is reported and shown as a toast. Clearing bitmapData
                    // keeps the listener from finishing the activity.
                    DCUtils.EnviaInsights(e);
                    activity.bitmapData = null;
                    Toast.MakeText(activity, e.Message, ToastLength.Long).Show();
                }
            }

            public void Clear()
            {
                path.Reset();
                Invalidate();
            }

            protected override void OnDraw(Android.Graphics.Canvas canvas)
            {
                // imageView is never reset to null, so every redraw of this view calls RemoveView.
                // After the first draw, only the path shows in the container.
                if (activity.imageView != null)
                {
                    activity.ovLL_GerarPlanoDeInsumoAssinatura.RemoveView(activity.imageView);
                }

                canvas.DrawPath(path, paint);
            }

            public override bool OnTouchEvent(MotionEvent e)
            {
                // Returning false refuses the gesture, so no path is drawn and Save stays
                // disabled.
                if(!permiteEditarAtendimentoRetroativo)
                {
                    return false;
                }

                float eventX = e.GetX();
                float eventY = e.GetY();
                activity.ovBTN_GerarPlanoDeInsumoAssinaturaSalvar.Enabled = true;

                switch (e.Action)
                {
                    // Down starts a new subpath and records the start point. Returning true claims
                    // the gesture, so the later Move and Up events arrive here.
                    case MotionEventActions.Down:
                        path.MoveTo(eventX, eventY);
                        lastTouchX = eventX;
                        lastTouchY = eventY;
                        return true;

                    case MotionEventActions.Move:

                    case MotionEventActions.Up:

                        // Move and Up share this code. The dirty box spans the last point and the
                        // current point, then grows over each batched historical sample, and each
                        // sample is also added as a line segment. Example: last point (10,20) and
                        // event (30,5) give box Left 10, Right 30, Top 5, Bottom 20, which is
                        // invalidated as (8,3,32,22).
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

                    // Other actions, such as Cancel, draw nothing and return false.
                    default:
                        return false;
                }

                Invalidate((int)(dirtyRect.Left - HALF_STROKE_WIDTH), (int)(dirtyRect.Top - HALF_STROKE_WIDTH),
                    (int)(dirtyRect.Right + HALF_STROKE_WIDTH), (int)(dirtyRect.Bottom + HALF_STROKE_WIDTH));

                lastTouchX = eventX;
                lastTouchY = eventY;

                return true;
            }

            /// <summary>
            /// Else-if is enough because the box always starts with Left at most Right and Top at
            /// most Bottom.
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
