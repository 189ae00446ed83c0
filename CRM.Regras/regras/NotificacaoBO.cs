using CRM.DAO;
using CRM.DAO.dao;
using CRM.DAO.interfaces;
using CRM.Entidades.entidades;
using System;
using System.Collections.Generic;
using System.Linq.Expressions;
using System.Threading.Tasks;

namespace CRM.Regras.regras
{
    /// <summary>
    /// Rules over Notificacao: the reads and writes the screens make, through NotificacaoDAO.
    /// </summary>
    public partial class NotificacaoBO
    {
        private readonly NotificacaoDAO NotificacaoDAO;
        private readonly ITransactionDB TransactionDB;
        private readonly DralaTraController Controller;

        public NotificacaoBO(ITransactionDB TransactionDB = null, DralaTraController Controller = null)
        {
            this.TransactionDB = TransactionDB;
            this.Controller = Controller;
            NotificacaoDAO = new NotificacaoDAO(TransactionDB, Controller);
        }

        public Task<List<Notificacao>> GetNotificacaoAsync(long IDUsuario)
        {
            return NotificacaoDAO.GetNotificacaoAsync(IDUsuario);
        }

        public Task SalvarAsync(Notificacao entity)
        {
            return NotificacaoDAO.SaveChangesAsync(entity);
        }
        /// <summary>
        /// Stores the notification; a new one (id -1) takes the next id of NOTIFICACAO.
        /// </summary>
        public void Salvar(Notificacao entity)
        {
            if (entity.IDNotificacao == -1)
                entity.IDNotificacao = (Controller ?? DralaTraController.Instance).GetNextID("NOTIFICACAO", "", null, TransactionDB);
            NotificacaoDAO.SaveChanges(entity);
        }

        /// <summary>
        /// Stores the notification as read.
        /// </summary>
        public void SalvarComoLida(Notificacao entity)
        {
            entity.Lida = 1;
            NotificacaoDAO.SaveChanges(entity);
        }
    }
}
