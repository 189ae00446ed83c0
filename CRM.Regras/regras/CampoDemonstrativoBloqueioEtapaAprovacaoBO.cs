using CRM.DAO;
using CRM.DAO.dao;
using CRM.DAO.interfaces;
using CRM.Entidades;
using CRM.Entidades.entidades;
using System;
using System.Collections.Generic;
using System.Linq.Expressions;
using System.Threading.Tasks;

namespace CRM.Regras.regras
{
    /// <summary>
    /// Rules over CampoDemonstrativoBloqueioEtapaAprovacao: the reads and writes the screens make, through CampoDemonstrativoBloqueioEtapaAprovacaoDAO.
    /// </summary>
    public partial class CampoDemonstrativoBloqueioEtapaAprovacaoBO
    {
        private readonly CampoDemonstrativoBloqueioEtapaAprovacaoDAO CampoDemonstrativoBloqueioEtapaAprovacaoDAO;

        public CampoDemonstrativoBloqueioEtapaAprovacaoBO(ITransactionDB TransactionDB = null, DralaTraController Controller = null)
        {
            CampoDemonstrativoBloqueioEtapaAprovacaoDAO = new CampoDemonstrativoBloqueioEtapaAprovacaoDAO(TransactionDB, Controller);
        }

        public Task<CampoDemonstrativoBloqueioEtapaAprovacao> GetJustificativaCorrecao(long IDCampoDemonstrativo)
        {
            return CampoDemonstrativoBloqueioEtapaAprovacaoDAO.GetJustificativaCorrecao(IDCampoDemonstrativo);
        }

        public Task<List<CampoDemonstrativoBloqueioEtapaAprovacao>> GetListJustificativaCorrecao(long IDCampoDemonstrativo)
        {
            return CampoDemonstrativoBloqueioEtapaAprovacaoDAO.GetListJustificativaCorrecao(IDCampoDemonstrativo);
        }
    }
}
