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
        public static Task<T> ExecuteTask<T>(Func<T> func)
        {
            return Task.Run(func);
        }

        public static Task<T> ExecuteTask<T>(Func<Task<T>> func)
        {
            return Task.Run(func);
        }

        /// <summary>Work with no result, run off the screen's thread.</summary>
        public static Task ExecuteTask(Action func)
        {
            return Task.Run(func);
        }

        /// <summary>Asynchronous work with no result, run off the screen's thread.</summary>
        public static Task ExecuteTask(Func<Task> func)
        {
            return Task.Run(func);
        }

        public static Task<T> EditText<T>(Func<T> consulta, object campos, bool exibeConsultando = true)
        {
            return Consulta(() => Task.Run(consulta), campos, exibeConsultando);
        }

        public static Task<List<T>> EditText<T>(Func<List<T>> consulta, object campos, bool exibeConsultando = true)
        {
            return Consulta(() => Task.Run(consulta), campos, exibeConsultando);
        }

        /// <summary>The list the field (a view) offers, in the order of its items' text when ordenar.</summary>
        public static Task<List<T>> EditText<T>(Func<List<T>> consulta, Android.Views.View campos, bool exibeConsultando = true, bool ordenar = false)
        {
            return Ordena(Consulta(() => Task.Run(consulta), campos, exibeConsultando), ordenar);
        }

        public static Task<T> EditText<T>(Func<Task<T>> consulta, object campos, bool exibeConsultando = true)
        {
            return Consulta(() => Task.Run(consulta), campos, exibeConsultando);
        }

        public static Task<List<T>> EditText<T>(Func<Task<List<T>>> consulta, object campos, bool exibeConsultando = true)
        {
            return Consulta(() => Task.Run(consulta), campos, exibeConsultando);
        }

        /// <summary>The query's list with no field to mark while it runs.</summary>
        public static Task<List<T>> EditText<T>(Func<Task<List<T>>> consulta)
        {
            return Consulta(() => Task.Run(consulta), null, false);
        }

        /// <summary>The list the field (sender) offers, read from the device's own data (getDataSetOffLine).</summary>
        public static Task<List<T>> EditText<T>(object sender, bool onlyOffLine, Func<List<T>> getDataSetOffLine, bool exibeConsultando = true)
        {
            return EditText(getDataSetOffLine, sender, exibeConsultando);
        }

        /// <summary>The list the field (sender) offers, read by an asynchronous query of the device's own data.</summary>
        public static Task<List<T>> EditText<T>(object sender, bool onlyOffLine, Func<Task<List<T>>> getDataSetOffLine, bool exibeConsultando = true)
        {
            return Consulta(() => Task.Run(getDataSetOffLine), sender, exibeConsultando);
        }

        /// <summary>The list in the order of its items' text when ordenar.</summary>
        private static async Task<List<T>> Ordena<T>(Task<List<T>> consulta, bool ordenar)
        {
            var lista = await consulta;
            return ordenar && lista != null ? lista.OrderBy(i => i?.ToString(), StringComparer.CurrentCulture).ToList() : lista;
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
