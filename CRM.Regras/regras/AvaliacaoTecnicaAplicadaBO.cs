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
    /// Rules over AvaliacaoTecnicaAplicada: the reads and writes the screens make, through AvaliacaoTecnicaAplicadaDAO.
    /// </summary>
    public partial class AvaliacaoTecnicaAplicadaBO
    {
        private readonly AvaliacaoTecnicaAplicadaDAO AvaliacaoTecnicaAplicadaDAO;

        public AvaliacaoTecnicaAplicadaBO(ITransactionDB TransactionDB = null, DralaTraController Controller = null)
        {
            AvaliacaoTecnicaAplicadaDAO = new AvaliacaoTecnicaAplicadaDAO(TransactionDB, Controller);
        }

        public void Salvar(AvaliacaoTecnicaAplicada avaliacaoTecnicaAplicada)
        {
            AvaliacaoTecnicaAplicadaDAO.Salvar(avaliacaoTecnicaAplicada);
        }
    }
}
