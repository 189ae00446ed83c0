using System;
using Android.App;
using Android.Content;
using Android.Database;
using Android.OS;
using Android.Runtime;
using Android.Views;
using Android.Widget;
using Plugin.Clipboard;

namespace com.pelnedex.crm.adapters.insumo
{
    class ViewHolder : Java.Lang.Object
    {
        internal CheckBox ovCB_Pacote;
        internal TextView ovTxt_Produto;
          internal TextView ovTxt_Dose;
        internal TextView ovTxt_Entrega;
        internal TextView ovTxt_Valor;
    }

}

namespace com.pelnedex.crm.adapters.insumo
{
    class StateSaver
    {
        internal bool check = false;
        internal string currentInput = "";
    }

}
