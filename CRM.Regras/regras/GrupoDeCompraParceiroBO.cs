using CRM.DAO;
using CRM.DAO.dao;
using CRM.DAO.interfaces;
using CRM.Entidades.entidades;
using CRM.Entidades.enums;
using System.Collections.Generic;

namespace CRM.Regras.regras
{
    /// <summary>
    /// A partner's links to purchase groups (GRUPODECOMPRAPARCEIRO).
    /// </summary>
    public class GrupoDeCompraParceiroBO
    {
        private readonly GrupoDeCompraParceiroDAO GrupoDeCompraParceiroDAO;
        private readonly ConfiguradorGrupoDeCompraDAO ConfiguradorGrupoDeCompraDAO;

        public GrupoDeCompraParceiroBO(ITransactionDB TransactionDB = null, DralaTraController Controller = null)
        {
            GrupoDeCompraParceiroDAO = new GrupoDeCompraParceiroDAO(TransactionDB, Controller);
            ConfiguradorGrupoDeCompraDAO = new ConfiguradorGrupoDeCompraDAO(TransactionDB, Controller);
        }

        /// <summary>
        /// The partner's links in force, the longest-running first; by the place too when the
        /// business group's configurator groups partners by place.
        /// </summary>
        public List<GrupoDeCompraParceiro> GetGruposDeCompraPorParceiroELocal(long IDParceiro, long? IDLocal)
        {
            var Configurador = ConfiguradorGrupoDeCompraDAO.GetByIDGrupoEmpresarial(Contexto.Instance.IDGrupoEmpresarial);
            var Formato = Configurador?.FormatoParceirosGrupo ?? FormatoParceirosGrupoEnum.PORPARCEIROGRUPO;
            return GrupoDeCompraParceiroDAO.GetVigentesPorConfiguradorGrupoDeCompra(Formato, IDParceiro, IDLocal) ?? new List<GrupoDeCompraParceiro>();
        }
    }
}
