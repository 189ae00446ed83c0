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
    /// Rules over Regiao: the reads and writes the screens make, through RegiaoDAO.
    /// </summary>
    public partial class RegiaoBO
    {
        private readonly RegiaoDAO RegiaoDAO;

        public RegiaoBO(ITransactionDB TransactionDB = null, DralaTraController Controller = null)
        {
            RegiaoDAO = new RegiaoDAO(TransactionDB, Controller);
        }

        public Regiao Get(long IDRegiao)
        {
            return RegiaoDAO.Get(IDRegiao);
        }

        public Task<Tuple<List<Regiao>, int>> GetRegioesAsync(long? IdCidade, bool contextoAndroid = false)
        {
            return RegiaoDAO.GetRegioesAsync(IdCidade, contextoAndroid);
        }

        public List<Regiao> GetVigentesPorIDUsuario(long IDUsuario)
        {
            return RegiaoDAO.GetVigentesPorIDUsuario(IDUsuario);
        }
    }
}
