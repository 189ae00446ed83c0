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
    /// Rules over PropriedadePonto: the reads and writes the screens make, through PropriedadePontoDAO.
    /// </summary>
    public partial class PropriedadePontoBO
    {
        private readonly PropriedadePontoDAO PropriedadePontoDAO;

        public PropriedadePontoBO(ITransactionDB TransactionDB = null, DralaTraController Controller = null)
        {
            PropriedadePontoDAO = new PropriedadePontoDAO(TransactionDB, Controller);
        }

        public Task<List<PropriedadePonto>> GetListPorPropriedadeAsync(long IDPropriedade, long? IDTalhaoFisico = null)
        {
            return PropriedadePontoDAO.GetListPorPropriedadeAsync(IDPropriedade, IDTalhaoFisico);
        }

        public Task<List<PropriedadePonto>> GetListPorTalhaoFisicoAsync(long IDTalhaoFisico)
        {
            return PropriedadePontoDAO.GetListPorTalhaoFisicoAsync(IDTalhaoFisico);
        }

        public Task SalvarAsync(PropriedadePonto entity)
        {
            return PropriedadePontoDAO.SaveChangesAsync(entity);
        }
    
        /// <summary>
        /// The points of the property (of one of its fields when given); none when no property
        /// is chosen.
        /// </summary>
        public async Task<List<PropriedadePonto>> GetListPorPropriedadeAsync(long? IDPropriedade, long? IDTalhaoFisico)
        {
            if (!IDPropriedade.HasValue)
                return new List<PropriedadePonto>();
            return await PropriedadePontoDAO.GetListPorPropriedadeAsync(IDPropriedade.Value, IDTalhaoFisico);
        }

        /// <summary>
        /// The property's outline points split into its polygons: in drawing order, each point
        /// marked PontoInicio starts a new polygon.
        /// </summary>
        public async Task<List<List<PropriedadePonto>>> GetListPorIdProrpriedadePoligonosAsync(long IDPropriedade)
        {
            var poligonos = new List<List<PropriedadePonto>>();
            foreach (var ponto in (await PropriedadePontoDAO.GetListPorPropriedadeAsync(IDPropriedade)).OrderBy(p => p.Ordem))
            {
                if (poligonos.Count == 0 || ponto.PontoInicio == 1)
                    poligonos.Add(new List<PropriedadePonto>());
                poligonos[poligonos.Count - 1].Add(ponto);
            }
            return poligonos;
        }
    }
}
