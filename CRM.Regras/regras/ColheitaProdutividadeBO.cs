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
    /// Rules over ColheitaProdutividade: the reads and writes the screens make, through ColheitaProdutividadeDAO.
    /// </summary>
    public partial class ColheitaProdutividadeBO
    {
        private readonly ColheitaProdutividadeDAO ColheitaProdutividadeDAO;

        public ColheitaProdutividadeBO(ITransactionDB TransactionDB = null, DralaTraController Controller = null)
        {
            ColheitaProdutividadeDAO = new ColheitaProdutividadeDAO(TransactionDB, Controller);
        }

        public List<ColheitaProdutividade> GetListPorPlantioColheita(long? IDPlantioColheita)
        {
            return ColheitaProdutividadeDAO.GetListPorPlantioColheita(IDPlantioColheita);
        }

        public List<ColheitaProdutividade> GetOriginacaoPorSafra(long IDSafra, long IDPropriedade)
        {
            return ColheitaProdutividadeDAO.GetOriginacaoPorSafra(IDSafra, IDPropriedade);
        }

        public ColheitaProdutividade Get(long? IDColheitaProdutividade = null)
        {
            return ColheitaProdutividadeDAO.Get(IDColheitaProdutividade);
        }

        public void Salvar(ColheitaProdutividade ColheitaProdutividade)
        {
            ColheitaProdutividadeDAO.Salvar(ColheitaProdutividade);
        }

        public void Excluir(long IDColheitaProdutividade)
        {
            ColheitaProdutividadeDAO.Excluir(IDColheitaProdutividade);
        }
    }
}
