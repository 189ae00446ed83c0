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

        /// <summary>Saves it; a new one (id 0 or -1) gets the next id of its sequence first.</summary>
        public Task Salvar(FrequenciaDeAtividades FrequenciaDeAtividades)
        {
            if (FrequenciaDeAtividades.IDFrequenciaDeAtividades <= 0)
                FrequenciaDeAtividades.IDFrequenciaDeAtividades = DralaTraController.Instance.GetNextID("FREQUENCIADEATIVIDADES", "", null, FrequenciaDeAtividadesDAO.TransactionDB);
            return FrequenciaDeAtividadesDAO.Salvar(FrequenciaDeAtividades);
        }

        public FrequenciaDeAtividades GetPorParceiro(long IDParceiro)
        {
            return FrequenciaDeAtividadesDAO.GetPorParceiro(IDParceiro);
        }
    }
}
