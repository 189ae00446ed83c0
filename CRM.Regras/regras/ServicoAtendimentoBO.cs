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

        public ServicoAtendimentoBO(ITransactionDB TransactionDB = null, DralaTraController Controller = null)
        {
            ServicoAtendimentoDAO = new ServicoAtendimentoDAO(TransactionDB, Controller);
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
