using System;
using Android.App;
using Android.Content;
using Android.OS;
using Android.Views;
using Android.Widget;
using com.pelnedex.crm.arquitetura.cm.geral;
using com.pelnedex.crm.arquitetura.repository.configuracao;

namespace com.pelnedex.crm.utils.componentes
{
    /// <summary>
    /// Asks for the general database password before a screen shows what it keeps behind it. The
    /// typed password is checked against the one the server set (PARAM_SENHA_GERAL_GERACAO_DE_BASE),
    /// as typed or encoded like the login's; when it matches, the screen the dialog serves
    /// (DCViewUtilizacao) shows its hidden options and evento runs, otherwise the user is told and
    /// eventoCancelar runs.
    /// </summary>
    public class CustomPasswordDialog : DialogFragment
    {
        /// <summary>The screen the dialog unlocks.</summary>
        public enum DCViewUtilizacao
        {
            BASEDEDADOS
        }

        private readonly Context _context;
        private readonly string _titulo;
        private readonly EventHandler<DialogClickEventArgs> _evento;
        private readonly EventHandler<DialogClickEventArgs> _eventoCancelar;
        private readonly DCViewUtilizacao _utilizacao;

        public CustomPasswordDialog(Context context, string titulo, EventHandler<DialogClickEventArgs> evento, EventHandler<DialogClickEventArgs> eventoCancelar, DCViewUtilizacao utilizacao)
        {
            _context = context;
            _titulo = titulo;
            _evento = evento;
            _eventoCancelar = eventoCancelar;
            _utilizacao = utilizacao;
        }

        public override Dialog OnCreateDialog(Bundle savedState)
        {
            var view = LayoutInflater.From(_context).Inflate(Resource.Layout.digitar_senha, null);
            var ovTXT_Senha = view.FindViewById<EditText>(Resource.Id.TXT_Senha);

            return new AlertDialog.Builder(_context)
                .SetTitle(_titulo)
                .SetView(view)
                .SetCancelable(false)
                .SetPositiveButton(_context.GetString(Resource.String.ok), (s, e) =>
                {
                    if (SenhaConfere(ovTXT_Senha.Text))
                    {
                        Libera();
                        _evento?.Invoke(s, e);
                    }
                    else
                    {
                        Toast.MakeText(_context, _context.GetString(Resource.String.msg_senha_incorreta), ToastLength.Short).Show();
                        _eventoCancelar?.Invoke(s, e);
                    }
                })
                .SetNegativeButton(_context.GetString(Resource.String.cancel), (s, e) => _eventoCancelar?.Invoke(s, e))
                .Create();
        }

        private static bool SenhaConfere(string digitada)
        {
            var senha = ConfiguracaoRepository.Instance.GetSenhaGeralBaseDeDados();
            if (string.IsNullOrEmpty(senha) || string.IsNullOrEmpty(digitada))
                return false;
            return senha == digitada || senha == Criptografia.CodificaSenha(digitada, null);
        }

        /// <summary>What the right password shows on the screen the dialog serves.</summary>
        private void Libera()
        {
            var tela = _context as Activity;
            switch (_utilizacao)
            {
                case DCViewUtilizacao.BASEDEDADOS:
                    var enviarDados = tela?.FindViewById<View>(Resource.Id.BTN_EnviarDados);
                    if (enviarDados != null)
                        enviarDados.Visibility = ViewStates.Visible;
                    break;
            }
        }
    }
}
