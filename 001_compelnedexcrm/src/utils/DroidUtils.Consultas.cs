using System;
using System.Collections.Generic;
using System.Linq;
using System.Threading.Tasks;
using Android.Text;
using Android.Widget;

namespace com.pelnedex.crm.utils
{
    /// <summary>
    /// Queries run off the screen's thread. The EditText forms take the field (or an array of
    /// fields) the query fills: while it runs the fields are disabled and, when asked, show an
    /// italic "consulting" text; afterwards their text comes back and they are enabled again.
    /// </summary>
    public static partial class DroidUtils
    {
        public static Task<T> ExecuteTask<T>(Func<T> consulta)
        {
            return Task.Run(consulta);
        }

        public static Task<T> ExecuteTask<T>(Func<Task<T>> consulta)
        {
            return Task.Run(consulta);
        }

        public static Task<T> EditText<T>(Func<T> consulta, object campos, bool exibeConsultando = true)
        {
            return Consulta(() => Task.Run(consulta), campos, exibeConsultando);
        }

        public static Task<List<T>> EditText<T>(Func<List<T>> consulta, object campos, bool exibeConsultando = true)
        {
            return Consulta(() => Task.Run(consulta), campos, exibeConsultando);
        }

        public static Task<T> EditText<T>(Func<Task<T>> consulta, object campos, bool exibeConsultando = true)
        {
            return Consulta(() => Task.Run(consulta), campos, exibeConsultando);
        }

        public static Task<List<T>> EditText<T>(Func<Task<List<T>>> consulta, object campos, bool exibeConsultando = true)
        {
            return Consulta(() => Task.Run(consulta), campos, exibeConsultando);
        }

        public static Task<List<T>> EditTextTask<T>(Func<Task<List<T>>> consulta, object campos, bool exibeConsultando = true)
        {
            return Consulta(() => Task.Run(consulta), campos, exibeConsultando);
        }

        private static async Task<T> Consulta<T>(Func<Task<T>> consulta, object campos, bool exibeConsultando)
        {
            List<TextView> textViews = (campos is IEnumerable<object> varios ? varios : new[] { campos }).OfType<TextView>().ToList();
            var textosOriginais = textViews.Select(t => t.Text).ToList();

            foreach (var textView in textViews)
            {
                textView.Enabled = false;
                if (exibeConsultando)
                    textView.TextFormatted = Html.FromHtml($"<i>{Android.App.Application.Context.GetString(Resource.String.consultando)}</i>");
            }

            try
            {
                return await consulta();
            }
            finally
            {
                for (int i = 0; i < textViews.Count; i++)
                {
                    if (exibeConsultando)
                        textViews[i].Text = textosOriginais[i];
                    textViews[i].Enabled = true;
                }
            }
        }
    }
}
