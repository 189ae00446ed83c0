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
        private readonly ITransactionDB TransactionDB;
        private readonly DralaTraController Controller;

        public MapaIncidenciaBO(ITransactionDB TransactionDB = null, DralaTraController Controller = null)
        {
            this.TransactionDB = TransactionDB;
            this.Controller = Controller;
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
    
        /// <summary>
        /// The request's incidences; with CarregaOcorrencia each with the degenerative occurrence
        /// of its integration key (an empty occurrence when the key names none, so the screen can
        /// still group it).
        /// </summary>
        public async Task<List<MapaIncidencia>> GetListaPorMapaSolicitacaoAsync(long IDMapaSolicitacao, bool CarregaOcorrencia)
        {
            var Incidencias = await MapaIncidenciaDAO.GetListaPorMapaSolicitacaoAsync(IDMapaSolicitacao);
            if (CarregaOcorrencia)
                foreach (var Incidencia in Incidencias)
                    await CarregaOcorrenciaAsync(Incidencia);
            return Incidencias;
        }

        public async Task<MapaIncidencia> GetAsync(long IDMapaIncidencia, bool CarregaOcorrencia)
        {
            var Incidencia = await MapaIncidenciaDAO.GetGenericAsync(IDMapaIncidencia);
            if (Incidencia != null && CarregaOcorrencia)
                await CarregaOcorrenciaAsync(Incidencia);
            return Incidencia;
        }

        private async Task CarregaOcorrenciaAsync(MapaIncidencia Incidencia)
        {
            Incidencia.OcorrenciaDegenerativaEntidade = (string.IsNullOrEmpty(Incidencia.ChaveIntegracao)
                ? null
                : await new OcorrenciaDegenerativaDAO(TransactionDB, Controller).GetPorChaveIntegracaoAsync(Incidencia.ChaveIntegracao))
                ?? new Ocorrenciadegenerativa();
        }
    }
}
