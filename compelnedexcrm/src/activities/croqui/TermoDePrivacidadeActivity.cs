/*
 * Shows the privacy term screen: after the base setup, and unless FechandoActivity reports true,
 * it sets the termodeprivacidade layout and adds no other behavior.
 */
using System;

using Android.App;
using Android.Content;
using Android.OS;
using Android.Runtime;
using Android.Views;
using Android.Widget;
using com.pelnedex.crm.arquitetura.cm.geral;

namespace com.pelnedex.crm.activities.croqui
{
    [Activity(Label = "TermoDePrivacidadeActivity")]
    public class TermoDePrivacidadeActivity : CRMActivity
    {
        public TermoDePrivacidadeActivity() : base(Resource.String.txt_termo_privacidade, "TermoDePrivacidade", false, false)
        {
        }

        protected override void OnCreate(Bundle bundle)
        {
            base.OnCreate(bundle);

            if (FechandoActivity())
                return;

            SetContentView(Resource.Layout.termodeprivacidade);
        }
    }
}
