using CRM.DAO;
using CRM.DAO.dao;
using CRM.DAO.interfaces;
using CRM.Entidades;
using CRM.Entidades.container;
using CRM.Entidades.entidades;
using System;
using System.Collections.Generic;
using System.Linq.Expressions;
using System.Threading.Tasks;

namespace CRM.Regras.regras
{
    /// <summary>
    /// Rules over Oportunidade: the reads and writes the screens make, through OportuniadeDAO.
    /// </summary>
    public partial class OportunidadeBO
    {
        private readonly OportuniadeDAO OportuniadeDAO;

        public OportunidadeBO(ITransactionDB TransactionDB = null, DralaTraController Controller = null)
        {
            OportuniadeDAO = new OportuniadeDAO(TransactionDB, Controller);
        }

        public Task<List<Oportunidade>> GetOportunidadesComAlertaCompraFuturaAsync()
        {
            return OportuniadeDAO.GetOportunidadesComAlertaCompraFuturaAsync();
        }

        /// <summary>
        /// The funnels the user works with, each with its stages and their open opportunities.
        /// </summary>
        public List<OportunidadeFunil> GetFunisByUsuarioContexto()
        {
            var funis = OportuniadeDAO.GetFunisByUsuarioContexto() ?? new List<OportunidadeFunil>();
            foreach (var funil in funis)
                funil.ListaEtapas = OportuniadeDAO.GetEtapasByIdFunil(funil.idoportunidade_funil) ?? new List<OportunidadeFunilEtapa>();
            return funis;
        }

        public ContainerKPITotalDeOportunidadesAtivasPorEtapa GetDadosDeOportunidadeByEtapa(long IDEtapa)
        {
            return OportuniadeDAO.GetDadosDeOportunidadeByEtapa(IDEtapa);
        }

        /// <summary>
        /// The funnel's gauge setting (any stage), or null when the funnel has none.
        /// </summary>
        public Task<ConfiguradorGestaoOportunidadesTermometro> GetConfigTermometrotapaFunilAsync(long IDFunil)
        {
            return new ConfiguradorGestaoOportunidadesTermometroDAO().GetPorIDFunilAsync(IDFunil);
        }

        /// <summary>
        /// The gauge setting of the stage of the funnel, or null when that stage has none.
        /// </summary>
        public Task<ConfiguradorGestaoOportunidadesTermometro> GetConfigTermometroFunilEtapaAsync(long IDEtapa, long IDFunil)
        {
            return new ConfiguradorGestaoOportunidadesTermometroDAO().GetPorIDFunilEEtapaAsync(IDEtapa, IDFunil);
        }
    }
}
