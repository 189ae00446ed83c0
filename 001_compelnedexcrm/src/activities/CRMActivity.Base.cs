using Android.OS;
using com.pelnedex.crm.arquitetura.cm.geral;

namespace com.pelnedex.crm.activities
{
    /// <summary>
    /// What every screen built on CRMActivity gets from its constructor and OnCreate: its title
    /// (a string resource, or a text), its name, and the recovery of the app's context when the
    /// process was restarted under the screen.
    /// </summary>
    public partial class CRMActivity
    {
        /// <summary>String resource of the title; 0 or below when the title is a text or none.</summary>
        protected int tituloRes;
        protected string tituloTexto;
        /// <summary>Name the screen goes by in the logs.</summary>
        protected string nomeTela;
        protected bool habilitaMenu;
        protected bool habilitaFotos;

        public CRMActivity()
        {
        }

        public CRMActivity(int titulo, string nomeTela = "", bool habilitaMenu = false, bool habilitaFotos = false)
        {
            this.tituloRes = titulo;
            this.nomeTela = nomeTela;
            this.habilitaMenu = habilitaMenu;
            this.habilitaFotos = habilitaFotos;
        }

        public CRMActivity(string titulo, string nomeTela = "", bool habilitaMenu = false, bool habilitaFotos = false)
        {
            this.tituloTexto = titulo;
            this.nomeTela = nomeTela;
            this.habilitaMenu = habilitaMenu;
            this.habilitaFotos = habilitaFotos;
        }

        /// <summary>
        /// Sets the title. A screen that comes up with no app context (the process was restarted
        /// while it was in the background) rebuilds it and restarts the app from the splash
        /// screen; FechandoActivity then tells the screen to stop its own setup.
        /// </summary>
        protected override void OnCreate(Bundle savedInstanceState)
        {
            base.OnCreate(savedInstanceState);
            Start.currentActivity = this;
            if (tituloRes > 0)
                Title = GetString(tituloRes);
            else if (!string.IsNullOrEmpty(tituloTexto))
                Title = tituloTexto;

            if (MobileContext.Instance == null && !(this is SplashScreen))
            {
                Log(string.Format("OnCreate() sem contexto | {0}", GetType()));
                RenasceDosMortos();
            }
        }

        /// <summary>True when the screen is being closed to restart the app.</summary>
        public bool FechandoActivity()
        {
            return fechandoActivity;
        }
    }
}
