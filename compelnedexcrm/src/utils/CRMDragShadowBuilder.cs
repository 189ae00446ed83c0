using Android.Views;

namespace com.pelnedex.crm.utils
{
    /// <summary>The shadow of an item dragged across a grid (the picture of the item itself).</summary>
    public class CRMDragShadowBuilder : View.DragShadowBuilder
    {
        /// <summary>The view being dragged.</summary>
        public View Origem { get; }

        public CRMDragShadowBuilder(View view) : base(view)
        {
            Origem = view;
        }
    }
}
