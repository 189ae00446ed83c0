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
    /// Rules over FrequenciaDeAtividadesDoParceiro: the reads and writes the screens make, through FrequenciaDeAtividadesDoParceiroDAO.
    /// </summary>
    public partial class FrequenciaDeAtividadesDoParceiroBO
    {
        private readonly FrequenciaDeAtividadesDoParceiroDAO FrequenciaDeAtividadesDoParceiroDAO;

        public FrequenciaDeAtividadesDoParceiroBO(ITransactionDB TransactionDB = null, DralaTraController Controller = null)
        {
            FrequenciaDeAtividadesDoParceiroDAO = new FrequenciaDeAtividadesDoParceiroDAO(TransactionDB, Controller);
        }

        /// <summary>Saves it; a new one (id 0 or -1) gets the next id of its sequence first.</summary>
        public Task Salvar(FrequenciaDeAtividadesDoParceiro FrequenciaDeAtividadesDoParceiro)
        {
            if (FrequenciaDeAtividadesDoParceiro.IDFrequenciaDeAtividadesDoParceiro <= 0)
                FrequenciaDeAtividadesDoParceiro.IDFrequenciaDeAtividadesDoParceiro = DralaTraController.Instance.GetNextID("FREQUENCIADEATIVIDADESDOPARCEIRO", "", null, FrequenciaDeAtividadesDoParceiroDAO.TransactionDB);
            return FrequenciaDeAtividadesDoParceiroDAO.Salvar(FrequenciaDeAtividadesDoParceiro);
        }

        public List<FrequenciaDeAtividadesDoParceiro> GetListPorFrequenciaDeAtividades(long IDFrequenciaDeAtividades)
        {
            return FrequenciaDeAtividadesDoParceiroDAO.GetListPorFrequenciaDeAtividades(IDFrequenciaDeAtividades);
        }
    }
}
