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
    /// Rules over Safra: the reads and writes the screens make, through SafraDAO.
    /// </summary>
    public partial class SafraBO
    {
        private readonly SafraDAO SafraDAO;

        public SafraBO(ITransactionDB TransactionDB = null, DralaTraController Controller = null)
        {
            SafraDAO = new SafraDAO(TransactionDB, Controller);
        }

        public Task<List<Safra>> GetListPorFluxoDeAtividadeAsync()
        {
            return SafraDAO.GetListPorFluxoDeAtividadeAsync();
        }

        public Safra Get(long IDSafra, bool ApenasAtivas = true)
        {
            return SafraDAO.Get(IDSafra, ApenasAtivas);
        }

        public Task<Safra> GetAsync(long IDSafra)
        {
            return SafraDAO.GetAsync(IDSafra);
        }

        public List<Safra> GetListPorGrupoEmpresarial(Nullable<long> IDGrupoEmpresarial = null, string q = "")
        {
            return SafraDAO.GetListPorGrupoEmpresarial(IDGrupoEmpresarial, q);
        }

        public List<Safra> GetListTodasSafrasAtivas()
        {
            return SafraDAO.GetListTodasSafrasAtivas();
        }

        public Task<List<Safra>> GetListPorGrupoEmpresarialAsync(Nullable<long> IDGrupoEmpresarial = null)
        {
            return SafraDAO.GetListPorGrupoEmpresarialAsync(IDGrupoEmpresarial);
        }

        public Task<List<Safra>> GetListAtivasPorCulturaAsync(long IDCultura, bool apenasVigentes = true)
        {
            return SafraDAO.GetListAtivasPorCulturaAsync(IDCultura, apenasVigentes);
        }

        /// <summary>
        /// The season; with CarregarCultura its crop comes in CulturaEntidade.
        /// </summary>
        public Safra Get(long IDSafra, bool ApenasAtivas, bool CarregarCultura)
        {
            var safra = SafraDAO.Get(IDSafra, ApenasAtivas);
            if (safra != null && CarregarCultura)
                safra.CulturaEntidade = new CulturaDAO().Get(safra.IDCultura);
            return safra;
        }

    
        /// <summary>
        /// The seasons of the context's business group whose description matches q.
        /// </summary>
        public List<Safra> GetListPorGrupoEmpresarial(string q)
        {
            return SafraDAO.GetListPorGrupoEmpresarial(null, q);
        }
    }
}
