using CRM.DAO;
using CRM.DAO.dao;
using CRM.DAO.interfaces;
using System;
using System.Collections.Generic;
using System.Linq.Expressions;
using System.Threading.Tasks;

namespace CRM.Regras.regras
{
    /// <summary>
    /// Rules over ContratoMonitoramentoTalhaoFisico: the reads and writes the screens make, through ContratoMonitoramentoTalhaoFisicoDAO.
    /// </summary>
    public partial class ContratoMonitoramentoTalhaoFisicoBO
    {
        private readonly ContratoMonitoramentoTalhaoFisicoDAO ContratoMonitoramentoTalhaoFisicoDAO;

        public ContratoMonitoramentoTalhaoFisicoBO(ITransactionDB TransactionDB = null, DralaTraController Controller = null)
        {
            ContratoMonitoramentoTalhaoFisicoDAO = new ContratoMonitoramentoTalhaoFisicoDAO(TransactionDB, Controller);
        }

        public Task<List<Entidades.entidades.ContratoMonitoramentoTalhaoFisico>> GetListPorParceiroSafraPropriedadeETalhaoFisicoAsync(long IDParceiro, long IDSafra, long IDPropriedade, long IDTalhaoFisico)
        {
            return ContratoMonitoramentoTalhaoFisicoDAO.GetListPorParceiroSafraPropriedadeETalhaoFisicoAsync(IDParceiro, IDSafra, IDPropriedade, IDTalhaoFisico);
        }
    
        /// <summary>
        /// The field's monitoring contracts; with SomenteVigentes only those in force now.
        /// </summary>
        public async Task<List<Entidades.entidades.ContratoMonitoramentoTalhaoFisico>> GetListPorParceiroSafraPropriedadeETalhaoFisicoAsync(long IDParceiro, long IDSafra, long IDPropriedade, long IDTalhaoFisico, bool SomenteVigentes)
        {
            var Contratos = await ContratoMonitoramentoTalhaoFisicoDAO.GetListPorParceiroSafraPropriedadeETalhaoFisicoAsync(IDParceiro, IDSafra, IDPropriedade, IDTalhaoFisico);
            if (!SomenteVigentes)
                return Contratos;
            var Agora = Contexto.Instance.DataHoraAtual;
            return Contratos.FindAll(c => (c.DataHoraInicioVigencia == null || c.DataHoraInicioVigencia <= Agora)
                                       && (c.DataHoraFimVigencia == null || c.DataHoraFimVigencia >= Agora));
        }
    }
}
