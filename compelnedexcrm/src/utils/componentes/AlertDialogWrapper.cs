using System;
using Android.App;
using Android.Content;
using Android.Views;

namespace com.pelnedex.crm.utils.componentes
{
    /// <summary>The app's dialog builder: an AlertDialog built in steps and shown with its buttons.</summary>
    public static class AlertDialogWrapper
    {
        public class Builder
        {
            private readonly AlertDialog.Builder builder;

            private Builder(Context context)
            {
                builder = new AlertDialog.Builder(context);
            }

            public static Builder Create(Context context) => new Builder(context);

            public Builder SetTitle(string titulo) { builder.SetTitle(titulo); return this; }

            public Builder SetMessage(string mensagem) { builder.SetMessage(mensagem); return this; }

            public Builder SetView(View view) { builder.SetView(view); return this; }

            public Builder SetCancelable(bool cancelavel) { builder.SetCancelable(cancelavel); return this; }

            public Builder SetPositiveButton(string texto, EventHandler<DialogClickEventArgs> evento) { builder.SetPositiveButton(texto, evento); return this; }

            public Builder SetNegativeButton(string texto, EventHandler<DialogClickEventArgs> evento) { builder.SetNegativeButton(texto, evento); return this; }

            public AlertDialog Show() => builder.Show();
        }
    }
}
