/*
 * Sets up process-wide state when the Android application starts. It stores the application
 * context in a static property for other code, deletes a cached map file once per install using a
 * shared-preferences flag, and registers two global exception handlers. The Android handler marks
 * exceptions as handled, logs the throwing method and trace, and shows a toast. The AppDomain
 * handler only logs the message. Log timestamps come from Contexto.Instance, so it must be usable
 * whenever a log is written.
 */
using System;
using System.Diagnostics;
using System.Linq;

using Android.App;
using Android.Content;
using Android.OS;
using Android.Runtime;
using Android.Views;
using Android.Widget;
using com.pelnedex.crm.utils;
using Android.Webkit;
using Java.IO;
using CRM.DAO;
using CRM_Mobile.Domain;
using Contexto = CRM.DAO.Contexto;

namespace com.pelnedex.crm.activities
{
    [Application]
    public class Start : Application
    {
        public static Android.App.Activity currentActivity { get; set; }

        public static Context AppContext { get; set; }

        public Start(IntPtr handle, JniHandleOwnership transfer)
        : base(handle, transfer)
        {

        }

        private void Log(string mensagem)
        {
            // Logs at error level with the current time of day in front of the message.
            Android.Util.Log.Error("_Pelnedex CRM", $"{Contexto.Instance.DataHoraAtual.TimeOfDay} | {mensagem}");
        }

        public override void OnCreate()
        {
            base.OnCreate();
            // Set right after base.OnCreate so the static context exists before the handlers below
            // can run.
            AppContext = ApplicationContext;

            try
            {
                // FORMA PRLIM SOLUTION FOR BAD CACHE ON MAP
                ISharedPreferences prefs = GetSharedPreferences("google_bug_154855417", FileCreationMode.Private);
                // The flag is written only after the delete, so if anything before it throws, the
                // flag stays unset and the deletion is tried again on the next launch.
                if (!prefs.Contains("fixed"))
                {
                    File f = new Java.IO.File(this.FilesDir, "ZoomTables.data");
                    f.Delete();
                    prefs.Edit().PutBoolean("fixed", true).Apply();
                }

            }
            catch (System.Exception ex)
            {

            }

            AndroidEnvironment.UnhandledExceptionRaiser += (sender, args) =>
            {
                // Marking the exception handled keeps the runtime from ending the process; the
                // user sees a toast instead.
                args.Handled = true;
                string nomeMetodo = string.Empty;
                try
                {
                    var trace = new StackTrace(args?.Exception);
                    trace?.GetFrame(0);

                    // Frame 0 of the exception's own trace is the method that threw; it is logged
                    // as "Namespace.Type.Method".
                    var metodoDeclarado = new StackTrace(args?.Exception)?.GetFrame(0)?.GetMethod();
                    nomeMetodo = $"{metodoDeclarado?.DeclaringType?.FullName}.{metodoDeclarado?.Name}";

                    Log($"Método: {nomeMetodo}");
                    Log($"Trace: {trace}");

                    Toast.MakeText(this, "Não foi possivel concluir a operação, por favor tente novamente.", ToastLength.Long).Show();

                    DroidUtils.LogCat(args?.Exception?.Message, "CRM_SERVICE");
                    DroidUtils.LogCat(args?.Exception?.StackTrace, "CRM_SERVICE");
                    DroidUtils.LogCat(nomeMetodo, "CRM_SERVICE");
                }
                catch (Exception ex)
                {
                    // The fallback log is wrapped again because Log itself can throw, and the
                    // handler must not throw.
                    try
                    {
                        Log($"CATCH|UnhandledExceptionRaiser: {ex?.Message}");
                    }
                    catch { }
                }

            };

            // Unlike the handler above, this one marks nothing handled and only logs the message.
            AppDomain.CurrentDomain.UnhandledException += (sender, args) =>
            {
                try
                {
                    var ex = (Exception)args.ExceptionObject;
                    Log($"CATCH| UnhandledException: {ex?.Message}");
                }
                catch { }
            };
        }
    }
}
