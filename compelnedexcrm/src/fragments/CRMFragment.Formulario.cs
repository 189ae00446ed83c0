using com.pelnedex.crm.activities;
using com.pelnedex.crm.utils;

namespace com.pelnedex.crm.fragments
{
    public partial class CRMFragment
    {
        /// <summary>The layout and validation helpers the activities share (CRMActivity.el / fv).</summary>
        protected ElementsLayout el => CRMActivity.el;
        protected FormValidation fv => CRMActivity.fv;
    }
}
