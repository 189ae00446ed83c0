using CRM.DAO;
using CRM.DAO.dao;
using CRM.DAO.interfaces;
using CRM.Entidades.entidades;
using System;
using System.Collections.Generic;
using System.Threading.Tasks;

namespace CRM.Regras.regras
{
    /// <summary>
    /// Rules over OportunidadeConfiguradorObrigatoriedadePorEtapa: the reads and writes the screens make, through OportunidadeConfiguradorObrigatoriedadePorEtapaDAO.
    /// </summary>
    public partial class OportunidadeConfiguradorObrigatoriedadePorEtapaBO
    {
        private readonly OportunidadeConfiguradorObrigatoriedadePorEtapaDAO OportunidadeConfiguradorObrigatoriedadePorEtapaDAO;

        public OportunidadeConfiguradorObrigatoriedadePorEtapaBO(ITransactionDB TransactionDB = null, DralaTraController Controller = null)
        {
            OportunidadeConfiguradorObrigatoriedadePorEtapaDAO = new OportunidadeConfiguradorObrigatoriedadePorEtapaDAO(TransactionDB, Controller);
        }

        /// <summary>
        /// The requirements configured for the funnel stage (every stage's without one).
        /// </summary>
        public Task<List<OportunidadeConfiguradorObrigatoriedadePorEtapa>> GetListAsync(long? IDEtapa = null)
        {
            return OportunidadeConfiguradorObrigatoriedadePorEtapaDAO.GetListaOportunidadeConfiguradorObrigatoriedadePorEtapaAsync(IDEtapa);
        }
        /// <summary>
        /// Whether the stage's active requirement rule finds the partner's registration
        /// incomplete: with a rule, the partner (at the given site, when one is given) has no
        /// property registered, the first registration its situation screen lists. With no rule
        /// nothing is pending.
        /// </summary>
        public async Task<bool> ParceiroPossuiCadastroPendente(OportunidadeConfiguradorObrigatoriedadePorEtapa Configurador, long IDParceiro, long? IDLocal)
        {
            if (Configurador == null)
                return false;
            return await OportunidadeConfiguradorObrigatoriedadePorEtapaDAO.GetQuantidadePropriedadesDoParceiroAsync(IDParceiro, IDLocal) == 0;
        }
    }
}
