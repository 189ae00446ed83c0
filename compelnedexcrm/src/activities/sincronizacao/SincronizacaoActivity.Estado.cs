using System;
using System.Net;
using System.Threading.Tasks;
using Android.Content;
using com.pelnedex.crm.arquitetura.cm.geral;
using com.pelnedex.crm.domain.item;
using com.pelnedex.crm.utils;
using Android.Widget;
using CRMSync.Client.Models;
using CRMSync.Client.Sincronizador;

namespace com.pelnedex.crm.activities.sincronizacao
{
    /// <summary>
    /// The sync screen's state while a sync runs (started, ended by an error or cancel, finished)
    /// and the processing list of the first protocol, which shares the new protocol's list.
    /// </summary>
    public partial class SincronizacaoActivity
    {
        /// <summary>The extra that asks the screen to only send the device's data.</summary>
        public const string EnviarDados = "EnviarDados";

        /// <summary>Adds the message to the processing list; with no message the list is only shown again.</summary>
        private void AtualizaProcessamento(ItemSinc item)
        {
            if (item == null)
            {
                RunOnUiThread(() => (ovLV_Processamento.Adapter as BaseAdapter)?.NotifyDataSetChanged());
                return;
            }
            AtualizaProcessamentoNewSync(item);
        }

        /// <summary>
        /// Adds the message to the processing list; concluido marks it as the sync's last one (the
        /// server closed the session with it), after which the fields can be changed and the sync
        /// run again.
        /// </summary>
        private void AtualizaProcessamento(string descricao, bool concluido = false)
        {
            AtualizaProcessamento(new ItemSinc { descricao = descricao, finalizado = concluido });
            if (concluido)
                SincronizacaoEncerrada();
        }

        /// <summary>Clears the previous run's messages and locks the fields while the sync runs.</summary>
        private void SincronizacaoIniciada()
        {
            DCSincronizacao.Instance.mensagens.Clear();
            DCSincronizacao.Instance.idErro.Clear();
            DCSincronizacao.Instance.campoErro.Clear();
            emExecucao = true;
            RunOnUiThread(() =>
            {
                ovBTN_Sincronizar.Enabled = false;
                ovCheckBox_IpExterno.Enabled = false;
                ovCheckBox_IpInterno.Enabled = false;
                ovTXT_Host.Enabled = false; ovTXT_Host.ClearFocus();
                ovTXT_Porta.Enabled = false; ovTXT_Porta.ClearFocus();
            });
        }

        /// <summary>A sync stopped by an error or a cancel: the fields can be changed and the sync run again.</summary>
        private void SincronizacaoEncerrada()
        {
            emExecucao = false;
            RunOnUiThread(() =>
            {
                ovBTN_Sincronizar.Enabled = true;
                ovCheckBox_IpExterno.Enabled = true;
                ovCheckBox_IpInterno.Enabled = true;
                ovTXT_Host.Enabled = true;
                ovTXT_Porta.Enabled = true;
            });
        }

        /// <summary>The external or internal address of the sync server goes into the host field.</summary>
        private void ovCheckBox_IpExterno_Checked(object sender, CompoundButton.CheckedChangeEventArgs e)
        {
            if (ovCheckBox_IpExterno.Checked)
                ovTXT_Host.Text = DCProperties.getInstance().getHostNewSyncExterno();
            else
                ovTXT_Host.Text = DCProperties.getInstance().getHostNewSyncInterno();
        }

        /// <summary>
        /// The first protocol's sync: the user and password the exchange sends (the password as
        /// the app keeps it: typed for a new base, kept in the field otherwise), then, for a new
        /// base, the empty base the server's logs fill (databaseNew.db with the sync's schema, run
        /// on its working copy, connectDataBaseNew, which exit moves to database.db when the
        /// session ends well); then it connects to the host and port (an address given as digits
        /// is taken as it is, a name is looked up) and runs the exchange (execute).
        /// </summary>
        private async void Sincronizar()
        {
            SincronizacaoIniciada();
            login = ovTXT_Usuario.Text;
            senha = Criptografia.CodificaSenha(DCSincronizacao.Instance.novaBase ? ovTXT_Senha.Text : Criptografia.DecodificaSenha(ovTXT_Senha.Text));
            remoteHost = ovTXT_Host.Text;
            porta = Convert.ToInt32(ovTXT_Porta.Text);
            sincOK = false;
            try
            {
                if (DCSincronizacao.Instance.novaBase)
                    await PreparaBaseNova();
            }
            catch (Exception ex)
            {
                AtualizaProcessamento(new ItemSinc { descricao = GetString(Resource.String.problemas_sync) + " " + ex.GetBaseException().Message, erro = true });
                return;
            }
            socket = new SocketClient();
            var tipo = IPAddress.TryParse(remoteHost, out _) ? "IP" : "DNS";
            var resultado = await Task.Run(() => socket.Connect(remoteHost, porta, tipo));
            if (resultado != System.Net.Sockets.SocketError.Success.ToString())
            {
                AtualizaProcessamento(new ItemSinc { descricao = GetString(Resource.String.txt_erro_de_comunicacao) + " " + resultado, erro = true });
                SincronizacaoEncerrada();
                return;
            }
            execute();
        }

        /// <summary>
        /// A new base of the first protocol: databaseNew.db (where ValidaConexaoDeInicializacao
        /// put the connection) gets the sync's schema from the migrations, as the demo's base and
        /// the new protocol's new base do, and the sync goes on in its working copy with the
        /// tables of this data stack (connectDataBaseNew).
        /// </summary>
        private async Task PreparaBaseNova()
        {
            var pasta = DCUtils.GetLocalStorage().Path;
            var configuracao = new ApplicationConfig
            {
                ConnectionString = "Filename=" + System.IO.Path.Combine(pasta, "databaseNew.db"),
                RootPath = pasta
            };
            // The migration works on the file only; the address it asks for is not reached.
            var acesso = new LoginConfig { User = login, Url = "http://" + remoteHost + ":" + porta + "/graphql" };
            var hostInfo = DroidUtils.GetHostInfoNewSync(this);
            await Task.Run(() => new Sincronizador(acesso, configuracao).Migrate(hostInfo));
            await DCSincronizacao.Instance.connectDataBaseNew();
        }

        /// <summary>
        /// The sync ended. When it ended well the user goes on to the main menu (the one already
        /// open comes to the front), logged in first when the sync names one (the demo's user01,
        /// or the user of a new base, which first takes database.db's place and gets the app's update):
        /// the shared DAO context on the database the sync left open, the login and the session.
        /// </summary>
        private async void SincronizacaoFinalizada()
        {
            SincronizacaoEncerrada();
            if (!finalizadoOK)
                return;
            if (DCSincronizacao.Instance.novaBase)
            {
                await DCSincronizacao.Instance.renameDataBaseNewsncy();
                DCConnectionSinc.GetConnectionSinc().ChangeDatabase("database.db");
                // As connectDataBaseNew does for a new base: the tables the sync's schema lacks.
                AtualizacaoDB.AtualizaBancoDeDados(null, null);
                _databasePath = contexto.databasePath;
                _userLogado = UsuarioDAO.GetPorLogin(ovTXT_Usuario.Text);
            }
            if (_userLogado != null)
            {
                CRM.Regras.Application.IniciaContextoComumSmart(ContextoUtil.Instance, _databasePath, Cultura, null);
                ContextoUtil.Instance.LimparContextoAtual();
                if (!ContextoLogin(MobileContext.Instance, _userLogado))
                    DCSincronizacao.Instance.sincronizacaoNecesaria = true;
                menuprincipal.MenuPrincipalActivity.usuario = _userLogado;
            }
            var menu = new Intent(this, typeof(menuprincipal.MenuPrincipalActivity));
            menu.SetFlags(ActivityFlags.ClearTop | ActivityFlags.NewTask);
            StartActivity(menu);
            Finish();
        }
    }
}
