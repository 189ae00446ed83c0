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
using com.pelnedex.crm.arquitetura.regras.pedido;
using com.pelnedex.crm.arquitetura.repository.pedido;
using com.pelnedex.crm.domain.pedido;

namespace com.pelnedex.crm.activities.pedido
{
    /// <summary>
    /// Collects the customer's signature for an order: the one of the extra "idpedido" when opened
    /// from the sales query ("fromConsultaVendas"), otherwise the order in RegraPedido. A stored
    /// signature is shown behind the drawing area; Clear wipes both, Save renders the area to PNG
    /// into the order's assinatura, saves the order and returns Ok. Other orders' signature screens
    /// derive from it and override AssinaturaSalva and GravaAssinatura.
    /// </summary>
    [Activity(Label = "PedidoColetarAssinaturaActivity", ConfigurationChanges = ConfigChanges.KeyboardHidden | ConfigChanges.ScreenSize | ConfigChanges.Orientation)]
    public class PedidoColetarAssinaturaActivity : CRMActivity
    {
        Assinatura assinatura;
        Pedido pedido;
        protected View assinaturaView;
        ImageView imageView;
        Bitmap bitmap;

        private LinearLayout ovLL_Assinatura => FindViewById<LinearLayout>(Resource.Id.ovLL_MultiSelecaoAssinatura);
        private Button ovBTN_Limpar => FindViewById<Button>(Resource.Id.ovBTN_MultiSelecaoAssinaturaLimpar);
        private Button ovBTN_Salvar => FindViewById<Button>(Resource.Id.ovBTN_MultiSelecaoAssinaturaSalvar);

        protected override void OnCreate(Bundle savedInstanceState)
        {
            base.OnCreate(savedInstanceState);
            if (FechandoActivity())
                return;

            SetContentView(Resource.Layout.activity_multiselecao_coletar_assinatura);

            assinatura = new Assinatura(this);
            assinatura.SetBackgroundColor(Color.White);

            var assinaturaSalva = AssinaturaSalva();
            if (assinaturaSalva != null && assinaturaSalva.Length > 0)
            {
                imageView = new ImageView(this);
                imageView.LayoutParameters = new ViewGroup.LayoutParams(ViewGroup.LayoutParams.MatchParent, ViewGroup.LayoutParams.MatchParent);
                imageView.SetImageBitmap(BitmapFactory.DecodeByteArray(assinaturaSalva, 0, assinaturaSalva.Length));
                ovLL_Assinatura.AddView(imageView);
            }

            ovLL_Assinatura.AddView(assinatura, ViewGroup.LayoutParams.MatchParent, ViewGroup.LayoutParams.MatchParent);
            // Save stays off until the signature is touched, so an unchanged screen keeps the stored one.
            ovBTN_Salvar.Enabled = false;
            assinaturaView = ovLL_Assinatura;

            ovBTN_Limpar.Click += (s, e) =>
            {
                assinatura.Clear();
                if (imageView != null)
                    ovLL_Assinatura.RemoveView(imageView);
                ovBTN_Salvar.Enabled = false;
            };
            ovBTN_Salvar.Click += (s, e) =>
            {
                assinaturaView.DrawingCacheEnabled = true;
                if (Salvar(assinaturaView))
                {
                    SetResult(Result.Ok);
                    Finish();
                }
            };
        }

        /// <summary>The stored signature of the order this screen signs.</summary>
        protected virtual byte[] AssinaturaSalva()
        {
            pedido = Intent.GetBooleanExtra("fromConsultaVendas", false)
                ? PedidoRepository.Instance.GetPorID(Convert.ToInt64(Intent.GetStringExtra("idpedido")))
                : RegraPedido.pedido;
            return pedido.assinatura;
        }

        /// <summary>Puts the PNG into the order and saves it.</summary>
        protected virtual bool GravaAssinatura(byte[] png)
        {
            pedido.assinatura = png;
            return PedidoRepository.Instance.Salvar(pedido);
        }

        private bool Salvar(View v)
        {
            if (bitmap == null)
                bitmap = Bitmap.CreateBitmap(ovLL_Assinatura.Width, ovLL_Assinatura.Height, Bitmap.Config.Rgb565);
            var canvas = new Canvas(bitmap);
            try
            {
                v.Draw(canvas);
                using (var stream = new MemoryStream())
                {
                    bitmap.Compress(Bitmap.CompressFormat.Png, 90, stream);
                    return GravaAssinatura(stream.ToArray());
                }
            }
            catch (Exception e)
            {
                DCUtils.EnviaInsights(e);
                Toast.MakeText(this, e.Message, ToastLength.Long).Show();
                return false;
            }
        }

        /// <summary>Touch-drawn signature: strokes build up in one Path until Clear resets it.</summary>
        class Assinatura : View
        {
            const float STROKE_WIDTH = 4f;
            const float HALF_STROKE_WIDTH = STROKE_WIDTH / 2;
            private float lastTouchX;
            private float lastTouchY;
            private readonly PedidoColetarAssinaturaActivity activity;
            private readonly Paint paint = new Paint();
            private readonly Android.Graphics.Path path = new Android.Graphics.Path();
            private readonly RectF dirtyRect = new RectF();

            public Assinatura(PedidoColetarAssinaturaActivity context) : base(context)
            {
                activity = context;
                paint.AntiAlias = true;
                paint.Color = Color.Black;
                paint.SetStyle(Paint.Style.Stroke);
                paint.StrokeJoin = Paint.Join.Round;
                paint.StrokeWidth = STROKE_WIDTH;
            }

            public void Clear()
            {
                path.Reset();
                Invalidate();
            }

            protected override void OnDraw(Canvas canvas)
            {
                canvas.DrawPath(path, paint);
            }

            public override bool OnTouchEvent(MotionEvent e)
            {
                float eventX = e.GetX();
                float eventY = e.GetY();
                activity.ovBTN_Salvar.Enabled = true;

                switch (e.Action)
                {
                    case MotionEventActions.Down:
                        path.MoveTo(eventX, eventY);
                        lastTouchX = eventX;
                        lastTouchY = eventY;
                        return true;
                    case MotionEventActions.Move:
                    case MotionEventActions.Up:
                        ResetDirtyRect(eventX, eventY);
                        for (int i = 0; i < e.HistorySize; i++)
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

                Invalidate((int)(dirtyRect.Left - HALF_STROKE_WIDTH), (int)(dirtyRect.Top - HALF_STROKE_WIDTH),
                    (int)(dirtyRect.Right + HALF_STROKE_WIDTH), (int)(dirtyRect.Bottom + HALF_STROKE_WIDTH));
                lastTouchX = eventX;
                lastTouchY = eventY;
                return true;
            }

            private void ExpandDirtyRect(float historicalX, float historicalY)
            {
                if (historicalX < dirtyRect.Left) dirtyRect.Left = historicalX;
                else if (historicalX > dirtyRect.Right) dirtyRect.Right = historicalX;
                if (historicalY < dirtyRect.Top) dirtyRect.Top = historicalY;
                else if (historicalY > dirtyRect.Bottom) dirtyRect.Bottom = historicalY;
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
