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
    /// Rules over ParceiroMaquina: the reads and writes the screens make, through ParceiroMaquinaDAO.
    /// </summary>
    public partial class ParceiroMaquinaBO
    {
        private readonly ParceiroMaquinaDAO ParceiroMaquinaDAO;

        public ParceiroMaquinaBO(ITransactionDB TransactionDB = null, DralaTraController Controller = null)
        {
            ParceiroMaquinaDAO = new ParceiroMaquinaDAO(TransactionDB, Controller);
        }

        public System.Threading.Tasks.Task<List<ParceiroMaquina>> GetListByParceiroAsync(long IDParceiro)
        {
            return ParceiroMaquinaDAO.GetListByParceiroAsync(IDParceiro);
        }
    }
}
