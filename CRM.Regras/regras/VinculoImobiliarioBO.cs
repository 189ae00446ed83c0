using CRM.DAO;
using CRM.DAO.dao;
using CRM.DAO.interfaces;
using CRM.Entidades.container;
using CRM.Entidades.entidades;
using System;
using System.Collections.Generic;
using System.Linq;
using System.Linq.Expressions;
using System.Threading.Tasks;

namespace CRM.Regras.regras
{
    /// <summary>
    /// Rules over Vinculoimobiliario: the reads and writes the screens make, through VinculoImobiliarioDAO.
    /// </summary>
    public partial class VinculoImobiliarioBO
    {
        private readonly VinculoImobiliarioDAO VinculoImobiliarioDAO;

        public VinculoImobiliarioBO(ITransactionDB TransactionDB = null, DralaTraController Controller = null)
        {
            VinculoImobiliarioDAO = new VinculoImobiliarioDAO(TransactionDB, Controller);
        }

        public List<Vinculoimobiliario> GetListByIDLocal(long IDLocal)
        {
            return VinculoImobiliarioDAO.GetListByIDLocal(IDLocal);
        }

        public List<ContainerBuscaAreaVinculoImobiliario> GetValorAreaTotaleCultivavelPorCroqui(long iDVinculoImobiliario)
        {
            return VinculoImobiliarioDAO.GetValorAreaTotaleCultivavelPorCroqui(iDVinculoImobiliario);
        }
    }
}
