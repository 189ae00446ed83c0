using CRM.Entidades.entidades;
using System.Collections.Generic;

namespace CRM.Regras.regras
{
    public partial class NotificacaoBO
    {
        /// <summary>
        /// The user's notifications not yet read.
        /// </summary>
        public List<Notificacao> GetListNaoLida(long IDUsuario)
        {
            return NotificacaoDAO.GetNotificacaoNaoLida(IDUsuario);
        }
    }
}
