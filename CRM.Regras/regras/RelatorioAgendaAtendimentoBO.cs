using CRM.DAO;
using CRM.DAO.dao;
using CRM.DAO.interfaces;
using CRM.Entidades.container;
using CRM.Entidades.entidades;
using System.Collections.Generic;
using System.Linq;

namespace CRM.Regras.regras
{
    /// <summary>
    /// The agenda's visit report: checks that an agenda can give one, and gathers its rows
    /// (AtendimentoDAO.GetDadosRelatorioAgendaAtendimento) by professional.
    /// </summary>
    public class RelatorioAgendaAtendimentoBO
    {
        private readonly AtendimentoDAO AtendimentoDAO;
        private readonly AgendaAtendimentoDAO AgendaAtendimentoDAO;

        public RelatorioAgendaAtendimentoBO(ITransactionDB TransactionDB = null, DralaTraController Controller = null)
        {
            AtendimentoDAO = new AtendimentoDAO(TransactionDB, Controller);
            AgendaAtendimentoDAO = new AgendaAtendimentoDAO(TransactionDB, Controller);
        }

        /// <summary>
        /// "OK" when the agenda can give the report; otherwise the message to show.
        /// </summary>
        public string ValidaGerarRelatorioAgendaAtendimento(Agenda agenda)
        {
            if (agenda == null)
                return "Agenda não encontrada.";
            if (!AgendaAtendimentoDAO.ExisteAgendaAtendimento(agenda.idagenda))
                return "A agenda não possui atendimentos realizados para gerar o relatório.";
            return "OK";
        }

        /// <summary>
        /// The report's rows, one group a professional, in the order the query gives them.
        /// </summary>
        public List<ContainerRelatorioAgendaAtendimentoUsuario> GetDadosRelatorioAgendaAtendimento(long IDAgenda)
        {
            var dados = AtendimentoDAO.GetDadosRelatorioAgendaAtendimento(IDAgenda);
            return dados.GroupBy(d => d.IDUsuario)
                        .Select(g => new ContainerRelatorioAgendaAtendimentoUsuario
                        {
                            ProfissionalNome = g.First().ProfissionalNome,
                            DataAgenda = g.First().DataAgenda,
                            Dados = g.ToList()
                        })
                        .ToList();
        }
    }
}
