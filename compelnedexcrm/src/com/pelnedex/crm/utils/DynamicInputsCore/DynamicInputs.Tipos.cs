/*
 * Defines the six kinds of dynamic input field, and the delegate for a selector click. The
 * delegate receives the sender, the event args and the DynamicInputs instance involved.
 */
using System;

using Android.Content;
using Android.Text;
using Android.Views;
using Android.Widget;

using com.pelnedex.crm.arquitetura.cm.geral;
using com.pelnedex.crm.contracts.cidade;
using com.pelnedex.crm.domain.cidade;

namespace com.pelnedex.crm.com.pelnedex.crm.utils.DynamicInputsCore
{
    public enum DynamicInputType
    {
        TEXTO,
        MONETARIO,
        DECIMAL,
        SELETOR,
        NUMBER,
        DATE
    }
    public delegate void SeletorClickDelegate(Object sender, EventArgs e, DynamicInputs input);
}
