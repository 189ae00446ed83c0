using Android.Content;
using com.pelnedex.crm.arquitetura.cm.geral;
using com.pelnedex.crm.domain.item;
using Android.Widget;

namespace com.pelnedex.crm.activities.sincronizacao
{
    /// <summary>
    /// The sync screen's state while a sync runs (started, ended by an error or cancel, finished)
    /// and the processing list of the first protocol, which shares the new protocol's list.
    /// </summary>
    public partial class SincronizacaoActivity
    {
        /// <summary>Adds the message to the processing list; with no message the list is only shown again.</summary>
        private void AtualizaProcessamento(ItemSinc item)
        {
            if (item == null)
            {
                RunOnUiThread(() => (ovLV_Processamento.Adapter as BaseAdapter)?.NotifyDataSetChanged());
                return;
            }
            AtualizaProcessamentoNewSncy(item);
        }

        private void AtualizaProcessamento(string descricao)
        {
            AtualizaProcessamento(new ItemSinc { descricao = descricao });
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

        /// <summary>
        /// The sync ended. When it ended well the user goes on to the main menu (the one already
        /// open comes to the front).
        /// </summary>
        private void SincronizacaoFinalizada()
        {
            SincronizacaoEncerrada();
            if (!finalizadoOK)
                return;
            var menu = new Intent(this, typeof(menuprincipal.MenuPrincipalActivity));
            menu.SetFlags(ActivityFlags.ClearTop | ActivityFlags.NewTask);
            StartActivity(menu);
            Finish();
        }
    }
}
