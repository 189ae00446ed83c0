using CRM.DAO;
using CRM.DAO.dao;
using CRM.DAO.interfaces;
using CRM.Entidades.container;
using CRM.Entidades.entidades;
using Contexto = CRM.DAO.Contexto;
using System;
using System.Collections.Generic;
using System.Linq;
using System.Linq.Expressions;
using System.Threading.Tasks;

namespace CRM.Regras.regras
{
    /// <summary>
    /// Rules over Servico: the reads and writes the screens make, through ServicoDAO.
    /// </summary>
    public partial class ServicoBO
    {
        private readonly ServicoDAO ServicoDAO;

        public ServicoBO(ITransactionDB TransactionDB = null, DralaTraController Controller = null)
        {
            ServicoDAO = new ServicoDAO(TransactionDB, Controller);
        }

        public Task<List<Servico>> GetByListServicoSSSolicitacaoAsync()
        {
            return ServicoDAO.GetByListServicoSSSolicitacaoAsync();
        }

        public Servico GetServicoPorServicoAtendimento(long IDServicoAtendimento)
        {
            return ServicoDAO.GetServicoPorServicoAtendimento(IDServicoAtendimento);
        }

        public List<ContainerServicoLeiDoBem> GetSeletorServicoLeiDoBemAsync(string ilike, long IDParceiro, DateTime DataSaida, DateTime? DataChegada)
        {
            return ServicoDAO.GetSeletorServicoLeiDoBemAsync(ilike, IDParceiro, DataSaida, DataChegada);
        }
    }
}
