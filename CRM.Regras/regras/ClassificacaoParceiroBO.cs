using CRM.DAO;
using CRM.DAO.dao;
using CRM.DAO.interfaces;
using CRM.Entidades.entidades;
using System.Collections.Generic;

namespace CRM.Regras.regras
{
    /// <summary>
    /// Rules over ClassificacaoParceiro (the values an item of classification can take), through
    /// ClassificacaoParceiroDAO.
    /// </summary>
    public partial class ClassificacaoParceiroBO
    {
        private readonly ClassificacaoParceiroDAO ClassificacaoParceiroDAO;

        public ClassificacaoParceiroBO(ITransactionDB TransactionDB = null, DralaTraController Controller = null)
        {
            ClassificacaoParceiroDAO = new ClassificacaoParceiroDAO(TransactionDB, Controller);
        }

        /// <summary>The classification values of an item of classification.</summary>
        public List<ClassificacaoParceiro> CarregarListClassificacaoParceiro(long IDItemClassificacaoParceiro)
        {
            return ClassificacaoParceiroDAO.GetPorIDItemClassificaoParceiro(IDItemClassificacaoParceiro);
        }
    }
}
