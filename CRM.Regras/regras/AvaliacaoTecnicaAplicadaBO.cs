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
    /// Rules over AvaliacaoTecnicaAplicada: the reads and writes the screens make, through AvaliacaoTecnicaAplicadaDAO.
    /// </summary>
    public partial class AvaliacaoTecnicaAplicadaBO
    {
        private readonly AvaliacaoTecnicaAplicadaDAO AvaliacaoTecnicaAplicadaDAO;
        private readonly ITransactionDB TransactionDB;
        private readonly DralaTraController Controller;

        public AvaliacaoTecnicaAplicadaBO(ITransactionDB TransactionDB = null, DralaTraController Controller = null)
        {
            this.TransactionDB = TransactionDB;
            this.Controller = Controller;
            AvaliacaoTecnicaAplicadaDAO = new AvaliacaoTecnicaAplicadaDAO(TransactionDB, Controller);
        }

        public void Salvar(AvaliacaoTecnicaAplicada avaliacaoTecnicaAplicada)
        {
            AvaliacaoTecnicaAplicadaDAO.Salvar(avaliacaoTecnicaAplicada);
        }
    
        /// <summary>
        /// The technical evaluation of a machine evaluation (null while none was started); with
        /// CarregaDependencias the evaluation it belongs to is checked to exist first.
        /// </summary>
        public async Task<AvaliacaoTecnicaAplicada> GetPorAvaliacaoMaquinaAsync(long IDAvaliacaoMaquinaAplicada, bool CarregaDependencias = false)
        {
            if (CarregaDependencias && await new AvaliacaoMaquinaAplicadaDAO(TransactionDB, Controller).GetGenericAsync(IDAvaliacaoMaquinaAplicada) == null)
                return null;
            return await AvaliacaoTecnicaAplicadaDAO.GetAsync(IDAvaliacaoMaquinaAplicada);
        }

        /// <summary>
        /// Null when the technical evaluation can be finalised. Otherwise "campo|mensagem", or
        /// "Questionario|mensagem|indice" naming the zero-based questionnaire (the configurator's
        /// technical items, in order) that has no answered item yet.
        /// </summary>
        public string ValidarFinalizacao(AvaliacaoTecnicaAplicada avaliacaoTecnicaAplicada, ConfiguradorAvaliacao configuradorAvaliacao)
        {
            if (avaliacaoTecnicaAplicada == null || avaliacaoTecnicaAplicada.IDAvaliacaoTecnicaAplicada == 0)
                return "AvaliacaoTecnica|A avaliação técnica ainda não foi iniciada.";
            if (configuradorAvaliacao == null)
                return "ConfiguradorAvaliacao|Configurador da avaliação não encontrado.";

            var itensConfigurador = new ConfiguradorAvaliacaoTecnicaItemDAO(TransactionDB, Controller).GetListConfiguradorAvaliacaoTecnicaItem(configuradorAvaliacao.IDConfiguradorAvaliacao);
            var itensRespondidos = new AvaliacaoTecnicaItemAplicadoDAO(TransactionDB, Controller).GetListAvaliacaoTecnicaItem(avaliacaoTecnicaAplicada.IDAvaliacaoTecnicaAplicada);
            if (itensRespondidos.Count < itensConfigurador.Count)
            {
                int indice = itensRespondidos.Count;
                return "Questionario|Questionário " + (indice + 1) + " não respondido.|" + indice;
            }
            return null;
        }

        /// <summary>
        /// Stamps the technical evaluation with its date and evaluator and marks the machine
        /// evaluation it belongs to as finalised.
        /// </summary>
        public void Finalizar(AvaliacaoTecnicaAplicada avaliacaoTecnicaAplicada, ConfiguradorAvaliacao configuradorAvaliacao)
        {
            avaliacaoTecnicaAplicada.DataAvaliacao = Contexto.Instance.DataHoraAtual;
            if (string.IsNullOrEmpty(avaliacaoTecnicaAplicada.UsuarioAvaliador))
                avaliacaoTecnicaAplicada.UsuarioAvaliador = Contexto.Instance.Usuario?.Nome;
            AvaliacaoTecnicaAplicadaDAO.Salvar(avaliacaoTecnicaAplicada);

            if (avaliacaoTecnicaAplicada.IDAvaliacaoMaquinaAplicada == null)
                return;
            var avaliacaoMaquinaAplicadaDAO = new AvaliacaoMaquinaAplicadaDAO(TransactionDB, Controller);
            var avaliacaoMaquinaAplicada = avaliacaoMaquinaAplicadaDAO.GetGeneric(avaliacaoTecnicaAplicada.IDAvaliacaoMaquinaAplicada.Value);
            if (avaliacaoMaquinaAplicada == null)
                return;
            avaliacaoMaquinaAplicada.Situacao = AvaliacaoMaquinaSituacao.Finalizada;
            avaliacaoMaquinaAplicadaDAO.Salvar(avaliacaoMaquinaAplicada);
        }
    
        /// <summary>
        /// The machine evaluation's technical evaluation, started (new id, today, the user as
        /// evaluator) when there is none yet.
        /// </summary>
        public AvaliacaoTecnicaAplicada GetOuIniciaPorAvaliacaoMaquina(long IDAvaliacaoMaquinaAplicada)
        {
            var Avaliacao = AvaliacaoTecnicaAplicadaDAO.Get(IDAvaliacaoMaquinaAplicada);
            if (Avaliacao != null)
                return Avaliacao;
            Avaliacao = new AvaliacaoTecnicaAplicada
            {
                IDAvaliacaoTecnicaAplicada = (Controller ?? DralaTraController.Instance).GetNextID("AVALIACAOTECNICAAPLICADA", "", null, TransactionDB),
                IDAvaliacaoMaquinaAplicada = IDAvaliacaoMaquinaAplicada,
                DataAvaliacao = Contexto.Instance.DataHoraAtual,
                UsuarioAvaliador = Contexto.Instance.Usuario?.Nome
            };
            AvaliacaoTecnicaAplicadaDAO.Salvar(Avaliacao);
            return Avaliacao;
        }
    }
}
