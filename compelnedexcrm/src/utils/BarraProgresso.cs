using System;
using System.Threading.Tasks;
using Android.App;
using Android.Content;

namespace com.pelnedex.crm.utils
{
    /// <summary>
    /// Progress bar dialog of a long job (DroidUtils.CriaProgressBar): a text, a step count out of
    /// a maximum, and the job run off the screen's thread while the bar shows.
    /// </summary>
    public class BarraProgresso
    {
        private readonly ProgressDialog dialogo;

        public BarraProgresso(Context context, int maximo)
        {
            dialogo = new ProgressDialog(context);
            dialogo.SetProgressStyle(ProgressDialogStyle.Horizontal);
            dialogo.SetCancelable(false);
            dialogo.Max = maximo;
            dialogo.Progress = 0;
        }

        public void SetText(string texto) => dialogo.SetMessage(texto);

        public void SetProgress(int progresso) => dialogo.Progress = progresso;

        public void SetMax(int maximo) => dialogo.Max = maximo;

        public void StepIt(int passos = 1) => dialogo.IncrementProgressBy(passos);

        public void Close() => dialogo.Dismiss();

        /// <summary>Shows the bar and runs the job in the background; the job closes the bar.</summary>
        public void Executar(Activity activity, Action acao)
        {
            activity.RunOnUiThread(dialogo.Show);
            Task.Run(acao);
        }

        /// <summary>Shows the bar, runs the job and closes the bar when the job ends.</summary>
        public async void ExecutarAsync(Activity activity, Func<Task> acao)
        {
            dialogo.Show();
            try
            {
                await Task.Run(acao);
            }
            finally
            {
                activity.RunOnUiThread(dialogo.Dismiss);
            }
        }
    }
}
