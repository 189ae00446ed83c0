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
    /// Rules over MapaIncidencia: the reads and writes the screens make, through MapaIncidenciaDAO.
    /// </summary>
    public partial class MapaIncidenciaBO
    {
        private readonly MapaIncidenciaDAO MapaIncidenciaDAO;

        public MapaIncidenciaBO(ITransactionDB TransactionDB = null, DralaTraController Controller = null)
        {
            MapaIncidenciaDAO = new MapaIncidenciaDAO(TransactionDB, Controller);
        }

        public Task<List<MapaIncidencia>> GetListaPorMapaSolicitacaoAsync(long IDMapaSolicitacao)
        {
            return MapaIncidenciaDAO.GetListaPorMapaSolicitacaoAsync(IDMapaSolicitacao);
        }

        public Task<MapaIncidencia> GetAsync(long ID, Expression<Func<MapaIncidencia, object>>[] CamposConsulta = null, Expression<Func<MapaIncidencia, object>> CondicaoConsulta = null)
        {
            return MapaIncidenciaDAO.GetGenericAsync(ID, CamposConsulta, CondicaoConsulta);
        }
    }
}
