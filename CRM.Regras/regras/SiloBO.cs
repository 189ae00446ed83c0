using CRM.DAO;
using CRM.DAO.dao;
using CRM.DAO.interfaces;
using CRM.Entidades.entidades;
using System.Collections.Generic;
using System.Threading.Tasks;

namespace CRM.Regras.regras
{
    /// <summary>
    /// Silos the harvest yield and the origination entries deliver to, through SiloDAO.
    /// </summary>
    public class SiloBO
    {
        private readonly SiloDAO SiloDAO;

        public SiloBO(ITransactionDB TransactionDB = null, DralaTraController Controller = null)
        {
            SiloDAO = new SiloDAO(TransactionDB, Controller);
        }

        public Silo Get(long IDSilo)
        {
            return SiloDAO.Get(IDSilo);
        }

        /// <summary>The silos of the user's company group (on active sites unless IncluirLocaisInativos).</summary>
        public List<Silo> GetListDoGrupoEmpresarialContexto(bool IncluirLocaisInativos)
        {
            return SiloDAO.GetListDoGrupoEmpresarialContexto(IncluirLocaisInativos);
        }

        /// <summary>The silos an origination (a planned delivery of the harvest) may go to: those of the group on active sites.</summary>
        public Task<List<Silo>> GetSiloOriginacaoAsync()
        {
            return SiloDAO.GetListDoGrupoEmpresarialContextoAsync(false);
        }
    }
}
