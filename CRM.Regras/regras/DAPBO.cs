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
    /// Rules over DAP: the reads and writes the screens make, through DAPDAO.
    /// </summary>
    public partial class DAPBO
    {
        private readonly DAPDAO DAPDAO;

        public DAPBO(ITransactionDB TransactionDB = null, DralaTraController Controller = null)
        {
            DAPDAO = new DAPDAO(TransactionDB, Controller);
        }

        public void Salvar(DAP DAP)
        {
            DAPDAO.Salvar(DAP);
        }

        public void Excluir(Int64 IdDAP)
        {
            DAPDAO.Excluir(IdDAP);
        }

        /// <summary>
        /// The partner's DAP records (family-farming declarations).
        /// </summary>
        public System.Threading.Tasks.Task<System.Collections.Generic.List<DAP>> GetListDAPPorIDParceiroAsync(Int64 IDParceiro)
        {
            return DAPDAO.GetListDAPPorParceiroAsync(IDParceiro);
        }
    }
}
