/*
 * Screen that routes the user to the synchronization, data-sending and database-transmission
 * screens. OnCreate wires the three buttons and decides whether the send-data button is shown. The
 * options menu appears only when a general database password is configured. Two of the buttons
 * also get a touch listener that dims them while pressed.
 */
using System;
using Android.Animation;
using Android.App;
using Android.Content;
using Android.Content.PM;
using Android.OS;
using Android.Views;
using Android.Widget;
using com.pelnedex.crm.activities.sincronizacao;
using com.pelnedex.crm.arquitetura.cm.geral;
using com.pelnedex.crm.arquitetura.repository.configuracao;
using com.pelnedex.crm.utils;
using com.pelnedex.crm.utils.componentes;
using com.pelnedex.crm.utils.enuns;

namespace com.pelnedex.crm.activities.basededados
{
    [Activity(Label = "BaseDeDadosActivity", ConfigurationChanges = ConfigChanges.Orientation | ConfigChanges.KeyboardHidden)]
    public class BaseDeDadosActivity : CRMActivity, View.IOnTouchListener
    {
        private IMenu menu = null;

        /// <summary>
        /// Each access calls FindViewById again, so these properties only resolve after
        /// SetContentView has run in OnCreate.
        /// </summary>
        private Button ovBTN_Sincronizacao => (Button)FindViewById(Resource.Id.BTN_Sincronizacao);
        private Button ovBTN_TransmitirBaseDeDados => (Button)FindViewById(Resource.Id.BTN_TransmitirBaseDeDados);
        private Button ovBTN_EnviarDados => (Button)FindViewById(Resource.Id.BTN_EnviarDados);

        public BaseDeDadosActivity() : base(Resource.String.baseDeDados) { }

        protected override void OnCreate(Bundle bundle)
        {
            base.OnCreate(bundle);

            // When FechandoActivity reports true, setup stops before the layout is set, so no
            // button handlers are attached.
            if (FechandoActivity())
                return;

            SetContentView(Resource.Layout.BaseDeDados);

            //Evento Click
            ovBTN_Sincronizacao.Click += ovBTN_Sincronizacao_Click;
            ovBTN_EnviarDados.Click += ovBTN_EnviarDados_Click;
            ovBTN_TransmitirBaseDeDados.Click += ovBTN_TransmitirBaseDeDados_Click;
            //Events de Touch com animação
            ovBTN_Sincronizacao.SetOnTouchListener(this);
            // The send-data button gets a click handler but no touch listener, so it has no press
            // animation.
            ovBTN_TransmitirBaseDeDados.SetOnTouchListener(this);

            // For this one package name the send-data button is always shown, and the return skips
            // the sync-version rules below.
            if (Start.currentActivity.PackageName == "com.pelnedex.zaldetraagrocrm")
            {
                ovBTN_EnviarDados.Visibility = ViewStates.Visible;
                return;
            }

            //Caso o novo BaseDeDados n esteja ativado deve liberar os possiveis botões que seriam liberados por ele aqui
            if (!DroidUtils.DeveSincronizarAgora() && DroidUtils.VersaoSync() == 1 && DroidUtils.VerificaMenuPermissaoView(DCPermissao.RealizarTransmissaoAutomaticaBaseDeDados) &&
                global::com.pelnedex.crm.arquitetura.regras.login.RegraLogin.possuiPerfilAcesso)
            {
                // Sync version 1 shows the button only if no sync is due now, the
                // automatic-transmission permission is granted and the login has an access
                // profile.
                ovBTN_EnviarDados.Visibility = ViewStates.Visible;
            }
            else if (!DroidUtils.DeveSincronizarAgora() && DroidUtils.VersaoSync() == 2 &&
                                 global::com.pelnedex.crm.arquitetura.regras.login.RegraLogin.possuiPerfilAcesso)
            {
                // Sync version 2 drops the permission check and still needs no pending sync plus
                // an access profile. In any other case the visibility from the layout is kept.
                ovBTN_EnviarDados.Visibility = ViewStates.Visible;
            }
        }

        public override bool OnCreateOptionsMenu(IMenu menu)
        {
            var senha = ConfiguracaoRepository.Instance.GetSenhaGeralBaseDeDados().ToString();

            // Returning false hides the menu, both while the activity is closing and when no
            // general password is stored.
            if (FechandoActivity() || string.IsNullOrEmpty(senha)) return false;
            this.menu = menu;
            MenuInflater.Inflate(Resource.Menu.SincronizacaoMenu, menu);

            return base.OnCreateOptionsMenu(menu);
        }

        public override bool OnOptionsItemSelected(IMenuItem item)
        {
            switch (item.ItemId)
            {
                case Resource.Id.menu_validarSenha:
                    // The password is checked again at selection time, so clearing it after the
                    // menu was built gives a message instead of the dialog.
                    if (string.IsNullOrEmpty(ConfiguracaoRepository.Instance.GetSenhaGeralBaseDeDados()
                        .ToString()))
                    {
                        DCUtils.MostraMensagem(Title, Resource.String.msgErroMenuBaseDeDadosSenhaVazia,
                            DCMessagePosition.Bottom);
                        return false;
                    }

                    // Both dialog callbacks are empty, so whatever happens after the password is
                    // entered is handled inside CustomPasswordDialog in its BASEDEDADOS mode.
                    new CustomPasswordDialog(this, GetString(Resource.String.baseDeDados), (s1, e1) =>
                    {
                    }, (s1, e1) =>
                    {
                    }
                        , CustomPasswordDialog.DCViewUtilizacao.BASEDEDADOS).Show(FragmentManager, "");
                    break;
                case Resource.Id.menu_sincronizacao_LogSincronizacao:
                    Intent intentLog = new Intent(this, typeof(SincronizacaoEnviarLogsActivity));
                    StartActivity(intentLog);
                    break;
            }
            return base.OnOptionsItemSelected(item);
        }

        private void ovBTN_Sincronizacao_Click(object sender, EventArgs e)
        {
            Intent intent = new Intent(this, typeof(SincronizacaoActivity));
            intent.PutExtra("contexto", true);
            // Uses request code 3, the same code the send-data button uses, so a result handler
            // could not tell the two launches apart by code.
            StartActivityForResult(intent, 3);
        }

        private void ovBTN_EnviarDados_Click(object sender, EventArgs e)
        {
            Intent intent = new Intent(this, typeof(SincronizacaoActivity));
            intent.PutExtra("contexto", true);
            //se o sync não for o novo roda direto
            if (DroidUtils.VersaoSync() == 2)
                intent.PutExtra("EnviarDados", DroidUtils.EnviarDadosNewSync());
            else
                intent.PutExtra("EnviarDados", true);

            StartActivityForResult(intent, 3);
        }

        private void ovBTN_TransmitirBaseDeDados_Click(object sender, EventArgs e)
        {
            Intent intent = new Intent(this, typeof(SincronizacaoEnviarBaseDadosActivity));
            StartActivity(intent);
        }

        public bool OnTouch(View v, MotionEvent e)
        {
            // Each touch event creates two fresh 250 ms alpha animators, one from 0.5 to 1.0 and
            // one from 1.0 to 0.5.
            ObjectAnimator animationDown = (ObjectAnimator)ObjectAnimator.OfFloat(v as Button, "alpha", 0.5f, 1.0f).SetDuration(250);
            ObjectAnimator animationUp = (ObjectAnimator)ObjectAnimator.OfFloat(v as Button, "alpha", 1.0f, 0.5f).SetDuration(250);

            // Down starts the fade to 0.5 and Up starts the return to 1.0. Other actions, such as
            // Cancel, start neither, so the button can stay dimmed.
            if (e.Action == MotionEventActions.Down)
                animationUp.Start();
            else if (e.Action == MotionEventActions.Up)
                animationDown.Start();

            // Returning false leaves the event unconsumed, so the button still handles it and its
            // Click handler still fires.
            return false;
        }
    }
}
