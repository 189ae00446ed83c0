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
    /// Rules over FrequenciaDeAtividades: the reads and writes the screens make, through FrequenciaDeAtividadesDAO.
    /// </summary>
    public partial class FrequenciaDeAtividadesBO
    {
        private readonly FrequenciaDeAtividadesDAO FrequenciaDeAtividadesDAO;

        public FrequenciaDeAtividadesBO(ITransactionDB TransactionDB = null, DralaTraController Controller = null)
        {
            FrequenciaDeAtividadesDAO = new FrequenciaDeAtividadesDAO(TransactionDB, Controller);
        }

        public Task Salvar(FrequenciaDeAtividades FrequenciaDeAtividades)
        {
            return FrequenciaDeAtividadesDAO.Salvar(FrequenciaDeAtividades);
        }

        public FrequenciaDeAtividades GetPorParceiro(long IDParceiro)
        {
            return FrequenciaDeAtividadesDAO.GetPorParceiro(IDParceiro);
        }
    }
}
