using Android.Graphics;
using Android.Views;

namespace com.pelnedex.crm.activities.pvpedido
{
    /// <summary>
    /// The traffic-light markers of the order item screen (value, unit price, total, discounts,
    /// material swap): each marker is a view whose background shows the state of its check.
    /// </summary>
    public static class SemaforoExtensions
    {
        public static void ColorRed(this View semaforo) => semaforo.SetBackgroundColor(Color.Red);

        public static void ColorYellow(this View semaforo) => semaforo.SetBackgroundColor(Color.Yellow);

        public static void ColorGreen(this View semaforo) => semaforo.SetBackgroundColor(Color.Green);
    }
}
