using System;
using System.IO;
using Android.App;
using Android.Content;
using Android.Content.PM;
using com.pelnedex.crm.activities;
using com.pelnedex.crm.arquitetura.cm.geral;
using com.pelnedex.crm.arquitetura.repository.configuracao;
using com.pelnedex.crm.utils.enuns;

namespace com.pelnedex.crm.utils
{
    /// <summary>
    /// The helpers the background services use: notifications, the working-hours check of the
    /// location capture, the app's version, the screen in front and the capture log files.
    /// </summary>
    public static partial class DroidUtils
    {
        /// <summary>
        /// Set by the sync screen while it is open: asks it to finish and gives back what it was
        /// doing.
        /// </summary>
        public static Func<string> FinishSincronizacaoActivity;

        /// <summary>Shows (or replaces) the notification of the given kind.</summary>
        public static void EnviarNotificacao(DCNotificacao tipo, string titulo, string texto, Context context = null)
        {
            context = context ?? Application.Context;
            var notificacao = new Notification.Builder(context)
                .SetContentTitle(titulo)
                .SetContentText(texto)
                .SetSmallIcon(Resource.Drawable.ic_gps_item1)
                .SetAutoCancel(true)
                .Build();
            ((NotificationManager)context.GetSystemService(Context.NotificationService)).Notify((int)tipo, notificacao);
        }

        /// <summary>Removes the notification of the given kind.</summary>
        public static void CancelarNotificacao(DCNotificacao tipo)
        {
            ((NotificationManager)Application.Context.GetSystemService(Context.NotificationService)).Cancel((int)tipo);
        }

        /// <summary>
        /// True when a location point is due now: today is a working day of the week settings and
        /// the time is within the working hours and outside the lunch break. A setting not given
        /// does not restrict.
        /// </summary>
        public static bool DeveColetarPonto()
        {
            var agora = CRM.DAO.Contexto.Instance.DataHoraAtual;
            string[] dias =
            {
                DCConfiguracao.HORARIO_SEMANA_DOMINGO, DCConfiguracao.HORARIO_SEMANA_SEGUNDA, DCConfiguracao.HORARIO_SEMANA_TERCA,
                DCConfiguracao.HORARIO_SEMANA_QUARTA, DCConfiguracao.HORARIO_SEMANA_QUINTA, DCConfiguracao.HORARIO_SEMANA_SEXTA,
                DCConfiguracao.HORARIO_SEMANA_SABADO
            };
            var dia = ConfiguracaoRepository.Instance.GetConfiguracao(dias[(int)agora.DayOfWeek])?.valor;
            if (!string.IsNullOrEmpty(dia) && dia != "1")
                return false;

            TimeSpan? Horario(string chave) =>
                TimeSpan.TryParse(ConfiguracaoRepository.Instance.GetConfiguracao(chave)?.valor, out TimeSpan h) ? h : (TimeSpan?)null;

            var hora = agora.TimeOfDay;
            var inicio = Horario(DCConfiguracao.HORARIO_INICIO_TRABALHO);
            var termino = Horario(DCConfiguracao.HORARIO_TERMINO_TRABALHO);
            var inicioAlmoco = Horario(DCConfiguracao.HORARIO_INICIO_ALMOCO);
            var terminoAlmoco = Horario(DCConfiguracao.HORARIO_TERMINO_ALMOCO);
            if (inicio != null && hora < inicio || termino != null && hora > termino)
                return false;
            if (inicioAlmoco != null && terminoAlmoco != null && hora >= inicioAlmoco && hora < terminoAlmoco)
                return false;
            return true;
        }

        /// <summary>Shows the text in a window with the title and an OK button.</summary>
        public static void AbrePopupString(string titulo, string texto)
        {
            var activity = Start.currentActivity;
            if (activity == null)
            {
                Loga(titulo + ": " + texto);
                return;
            }
            activity.RunOnUiThread(() =>
                new AlertDialog.Builder(activity)
                    .SetTitle(titulo)
                    .SetMessage(texto)
                    .SetPositiveButton(activity.GetString(Resource.String.ok), (s, e) => { })
                    .Show());
        }

        /// <summary>The text in a window whose OK button runs evento.</summary>
        public static void AbrePopupString(string titulo, string texto, EventHandler<DialogClickEventArgs> evento)
        {
            var activity = Start.currentActivity;
            if (activity == null)
            {
                Loga(titulo + ": " + texto);
                return;
            }
            activity.RunOnUiThread(() =>
                new AlertDialog.Builder(activity)
                    .SetTitle(titulo)
                    .SetMessage(texto)
                    .SetPositiveButton(activity.GetString(Resource.String.ok), evento ?? ((s, e) => { }))
                    .Show());
        }

        /// <summary>The app's version name.</summary>
        public static string VersaoAplicativo(Context context)
        {
            return context.PackageManager.GetPackageInfo(context.PackageName, PackageInfoFlags.MetaData).VersionName;
        }

        /// <summary>True when the device has a connected network.</summary>
        public static bool IsInternetConnected(Context context)
        {
            return IsNetworkConnected(context);
        }

        /// <summary>Class name of the screen in front; empty when none is.</summary>
        public static string GetActivityAberta()
        {
            return Start.currentActivity?.GetType().Name ?? string.Empty;
        }

        /// <summary>
        /// Writes the text to the file in the app's personal folder, added at its end or replacing
        /// what it held.
        /// </summary>
        public static void CriarRegistro(string arquivo, string texto, bool sobrescrever)
        {
            var path = Path.Combine(System.Environment.GetFolderPath(System.Environment.SpecialFolder.Personal), arquivo);
            if (sobrescrever)
                File.WriteAllText(path, texto);
            else
                File.AppendAllText(path, texto);
        }
    }
}
