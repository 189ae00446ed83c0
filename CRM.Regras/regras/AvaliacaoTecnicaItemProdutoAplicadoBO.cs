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
    /// Rules over AvaliacaoTecnicaItemProdutoAplicado: the reads and writes the screens make, through AvaliacaoTecnicaItemProdutoAplicadoDAO.
    /// </summary>
    public partial class AvaliacaoTecnicaItemProdutoAplicadoBO
    {
        private readonly AvaliacaoTecnicaItemProdutoAplicadoDAO AvaliacaoTecnicaItemProdutoAplicadoDAO;

        public AvaliacaoTecnicaItemProdutoAplicadoBO(ITransactionDB TransactionDB = null, DralaTraController Controller = null, int LimitResultados = 0)
        {
            AvaliacaoTecnicaItemProdutoAplicadoDAO = new AvaliacaoTecnicaItemProdutoAplicadoDAO(TransactionDB, Controller, LimitResultados);
        }

        public AvaliacaoTecnicaItemProdutoAplicado Get(long IDAvaliacaoTecnicaItemProdutoAplicado)
        {
            return AvaliacaoTecnicaItemProdutoAplicadoDAO.Get(IDAvaliacaoTecnicaItemProdutoAplicado);
        }

        public void Salvar(AvaliacaoTecnicaItemProdutoAplicado AvaliacaoTecnicaItemProdutoAplicado)
        {
            AvaliacaoTecnicaItemProdutoAplicadoDAO.Salvar(AvaliacaoTecnicaItemProdutoAplicado);
        }

        public void Excluir(long IDAvaliacaoTecnicaItemProdutoAplicado)
        {
            AvaliacaoTecnicaItemProdutoAplicadoDAO.Excluir(IDAvaliacaoTecnicaItemProdutoAplicado);
        }
    }
}
