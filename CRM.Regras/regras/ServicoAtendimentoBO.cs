using CRM.DAO;
using CRM.DAO.dao;
using CRM.DAO.interfaces;
using CRM.Entidades.entidades;
using System;
using System.Collections.Generic;
using System.Linq;
using System.Linq.Expressions;
using System.Threading.Tasks;

namespace CRM.Regras.regras
{
    /// <summary>
    /// Rules over Servicoatendimento: the reads and writes the screens make, through ServicoAtendimentoDAO.
    /// </summary>
    public partial class ServicoAtendimentoBO
    {
        private readonly ServicoAtendimentoDAO ServicoAtendimentoDAO;
        private readonly ITransactionDB TransactionDB;
        private readonly DralaTraController Controller;

        public ServicoAtendimentoBO(ITransactionDB TransactionDB = null, DralaTraController Controller = null)
        {
            ServicoAtendimentoDAO = new ServicoAtendimentoDAO(TransactionDB, Controller);
            this.TransactionDB = TransactionDB;
            this.Controller = Controller;
        }

        /// <summary>
        /// The service of the visit with its season (SafraEntidadde); with ApenasSafrasAtivas a
        /// season no longer active is left out, as SafraDAO.Get does.
        /// </summary>
        public Servicoatendimento Get(long IDServicoAtendimento, bool ApenasSafrasAtivas)
        {
            var servico = ServicoAtendimentoDAO.Get(IDServicoAtendimento);
            if (servico != null && servico.idsafra > 0)
                servico.SafraEntidadde = new SafraDAO(TransactionDB, Controller).Get(servico.idsafra.Value, ApenasSafrasAtivas);
            return servico;
        }

        public Servicoatendimento Get(long IDServicoAtendimento)
        {
            return ServicoAtendimentoDAO.Get(IDServicoAtendimento);
        }

        public List<Servicoatendimento> GetServicosPorAtendimento(long IDAtendimento)
        {
            return ServicoAtendimentoDAO.GetServicosPorAtendimento(IDAtendimento);
        }

        public List<Servicoatendimento> GetServicosComCobrancaPorAtendimento(long IDAtendimento)
        {
            return ServicoAtendimentoDAO.GetServicosComCobrancaPorAtendimento(IDAtendimento);
        }
    }
}
