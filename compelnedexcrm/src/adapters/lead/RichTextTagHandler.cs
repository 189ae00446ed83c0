/*
 * Implements Android's Html tag handler as a Java.Lang.Object, but HandleTag ignores every tag it
 * receives and adds nothing to the output.
 */
using System;
using Android.Runtime;
using Android.Text;
using Org.Xml.Sax;

namespace com.pelnedex.crm.adapters.lead
{
    public class RichTextTagHandler :
        Java.Lang.Object,
        Android.Text.Html.ITagHandler
    {
        public void HandleTag(bool opening, string tag, IEditable output, IXMLReader xmlReader)
        {
        }

    }

}
