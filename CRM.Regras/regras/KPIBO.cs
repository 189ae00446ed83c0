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
    /// Rules over KPI: the reads and writes the screens make, through KPIDAO.
    /// </summary>
    public partial class KPIBO
    {
        private readonly KPIDAO KPIDAO;

        public KPIBO(ITransactionDB TransactionDB = null, DralaTraController Controller = null)
        {
            KPIDAO = new KPIDAO(TransactionDB, Controller);
        }

        public List<KPI> GetKPisDoPerfilDeAcessoDoUsuario()
        {
            return KPIDAO.GetKPisDoPerfilDeAcessoDoUsuario();
        }
    }
}
