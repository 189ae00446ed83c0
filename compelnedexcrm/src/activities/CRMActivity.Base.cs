using System;
using System.Collections.Generic;
using System.Threading.Tasks;
using Android.App;
using Android.OS;
using Android.Views;
using com.pelnedex.crm.arquitetura.cm.geral;
using com.pelnedex.crm.arquitetura.regras.geral;
using com.pelnedex.crm.utils;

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

        /// <summary>
        /// The form fields of the screen in front that the validation (fv) goes through; one list for
        /// the app, like el and fv, since the screens fill and read it as CRMActivity.FormElements.
        /// </summary>
        public static List<ItemForm> FormElements;

        public CRMActivity()
        {
        }

        public CRMActivity(int _layout, string _titulo = "", bool _habilitaMenu = false, bool _habilitaFotos = false)
        {
            this.tituloRes = _layout;
            this.nomeTela = _titulo;
            this.habilitaMenu = _habilitaMenu;
            this.habilitaFotos = _habilitaFotos;
        }

        public CRMActivity(string titulo, string nome = "", bool habilitaMenu = false, bool habilitaFotos = false)
        {
            this.tituloTexto = titulo;
            this.nomeTela = nome;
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
            // Screens give the title's string resource here; some give their layout instead, which
            // names no title.
            if (tituloRes > 0 && Resources.GetResourceTypeName(tituloRes) == "string")
                Title = GetString(tituloRes);
            else if (!string.IsNullOrEmpty(tituloTexto))
                Title = tituloTexto;

            if (MobileContext.Instance == null && !(this is SplashScreen))
            {
                Log(string.Format("OnCreate() sem contexto | {0}", GetType()));
                RenasceDosMortos();
            }
        }

        /// <summary>The screen's options menu, kept when it is created (screens show and hide its items later).</summary>
        protected IMenu menuOption;

        /// <summary>An action a screen leaves pending for when the main menu comes back; the menu clears it.</summary>
        public static Action acaoActivity;

        /// <summary>The kind of build the app is (CRM or the sales-force edition).</summary>
        protected DroidUtils.TipoCompilacao tipoCompilacao => DroidUtils.GetTipoCompilacao(this);

        /// <summary>Closes the app: every screen of it is finished.</summary>
        public void FechaAplicacao()
        {
            FinishAffinity();
        }

        /// <summary>
        /// Work that needs the options menu (showing or hiding its items): run once the menu is
        /// created, and at once when it already is.
        /// </summary>
        protected Action executeAfterLoadMenu
        {
            get { return afterLoadMenu; }
            set
            {
                afterLoadMenu = value;
                if (menuOption != null)
                    afterLoadMenu?.Invoke();
            }
        }
        private Action afterLoadMenu;

        public override bool OnCreateOptionsMenu(IMenu menu)
        {
            menuOption = menu;
            var resultado = base.OnCreateOptionsMenu(menu);
            afterLoadMenu?.Invoke();
            return resultado;
        }

        /// <summary>
        /// What every screen does before it fills itself: closes a window left open by the screen
        /// before. Screens that build their form themselves extend it.
        /// </summary>
        protected virtual Task PreparaTela()
        {
            limpaJanela();
            return Task.CompletedTask;
        }

        /// <summary>A message with only the OK button.</summary>
        public void abreConfirmacao(int Title, string Mensagem)
        {
            abreConfirmacao(Title, Mensagem, eventoRetorno: null);
        }

        /// <summary>A message (a string resource) with only the OK button.</summary>
        public void abreConfirmacao(int Title, int Mensagem)
        {
            abreConfirmacao(Title, GetString(Mensagem), eventoRetorno: null);
        }

        /// <summary>A message (a string resource) with only the OK button, which runs eventoRetorno.</summary>
        public void abreConfirmacao(int Title, int Mensagem, EventHandler<Android.Content.DialogClickEventArgs> eventoRetorno, bool permitirFechar = false)
        {
            abreConfirmacao(Title, GetString(Mensagem), eventoRetorno, permitirFechar);
        }

        /// <summary>
        /// Shows the validation messages the rules gathered (RegraGeral) in one window and empties
        /// the list.
        /// </summary>
        public void MostrarMensagens()
        {
            MostrarMensagens(GravityFlags.Center);
        }

        /// <summary>The validation messages of MostrarMensagens with the text laid out as posicao says.</summary>
        public void MostrarMensagens(GravityFlags posicao)
        {
            if (RegraGeral.mensagensValidacao == null || RegraGeral.mensagensValidacao.Count == 0)
                return;
            var texto = string.Join("\n", RegraGeral.mensagensValidacao);
            RegraGeral.mensagensValidacao.Clear();
            var dialog = new AlertDialog.Builder(this)
                .SetTitle(GetString(Resource.String.aviso))
                .SetMessage(texto)
                .SetPositiveButton(GetString(Resource.String.ok), (s, e) => { })
                .Show();
            var mensagem = dialog.FindViewById<Android.Widget.TextView>(Android.Resource.Id.Message);
            if (mensagem != null)
                mensagem.Gravity = posicao;
        }

        /// <summary>Shows the layout as it is, without applying the user's locale to the screen first.</summary>
        public void SetContentViewNoLocale(int layoutResID)
        {
            SetContentView(layoutResID);
        }

        /// <summary>The screen in front (what DCUtils.GetActivityAcessada gives).</summary>
        public object GetActivityAcessada()
        {
            return Start.currentActivity;
        }

        /// <summary>True when the screen is being closed to restart the app.</summary>
        public bool FechandoActivity()
        {
            return fechandoActivity;
        }
    }
}
