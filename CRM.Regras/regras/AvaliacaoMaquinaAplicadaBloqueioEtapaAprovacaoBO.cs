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
    /// Rules over AvaliacaoMaquinaAplicadaBloqueioEtapaAprovacao: the reads and writes the screens make, through AvaliacaoMaquinaAplicadaBloqueioEtapaAprovacaoDAO.
    /// </summary>
    public partial class AvaliacaoMaquinaAplicadaBloqueioEtapaAprovacaoBO
    {
        private readonly AvaliacaoMaquinaAplicadaBloqueioEtapaAprovacaoDAO AvaliacaoMaquinaAplicadaBloqueioEtapaAprovacaoDAO;

        public AvaliacaoMaquinaAplicadaBloqueioEtapaAprovacaoBO(ITransactionDB TransactionDB = null, DralaTraController Controller = null)
        {
            AvaliacaoMaquinaAplicadaBloqueioEtapaAprovacaoDAO = new AvaliacaoMaquinaAplicadaBloqueioEtapaAprovacaoDAO(TransactionDB, Controller);
        }

        public Task<AvaliacaoMaquinaAplicadaBloqueioEtapaAprovacao> GetJustificativaCorrecao(long IDAvaliacaoMaquinaAplicada)
        {
            return AvaliacaoMaquinaAplicadaBloqueioEtapaAprovacaoDAO.GetJustificativaCorrecao(IDAvaliacaoMaquinaAplicada);
        }
    }
}
