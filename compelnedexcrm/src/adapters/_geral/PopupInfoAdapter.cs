using System;
using Android.App;
using Android.Content;
using Android.Graphics;
using Android.OS;
using Android.Runtime;
using Android.Views;
using Android.Views.InputMethods;
using Android.Widget;
using Android.Gms.Maps;
using Android.Gms.Maps.Model;
using com.pelnedex.crm.activities;

namespace com.pelnedex.crm.adapters._geral
{
    public class PopupInfoAdapter : Java.Lang.Object, GoogleMap.IInfoWindowAdapter
    {
        private View popup = null;
        private LayoutInflater inflater = null;
    
        public PopupInfoAdapter(LayoutInflater inflater)
        {
            this.inflater = inflater;
        }

        public View GetInfoContents(Marker marker)
        {
            if (popup == null)
            {
                popup = inflater.Inflate(Resource.Layout.MostraJaConhecidos, null);
            }
            TextView tv = (TextView)popup.FindViewById(Resource.Id.ovTV_Nome);
            tv.SetText(marker.Title, TextView.BufferType.Normal);

            TextView getEnd = (TextView)popup.FindViewById(Resource.Id.ov_txtEnd);
            getEnd.Text = marker.Snippet;

            return popup;
        }

        public View GetInfoWindow(Marker marker)
        {
            return null;
        }
    }
}
