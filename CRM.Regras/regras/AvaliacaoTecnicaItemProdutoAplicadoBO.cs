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

        private readonly DralaTraController Controller;

        public AvaliacaoTecnicaItemProdutoAplicadoBO(ITransactionDB TransactionDB = null, DralaTraController Controller = null, int LimitResultados = 0)
        {
            this.Controller = Controller;
            AvaliacaoTecnicaItemProdutoAplicadoDAO = new AvaliacaoTecnicaItemProdutoAplicadoDAO(TransactionDB, Controller, LimitResultados);
        }

        public AvaliacaoTecnicaItemProdutoAplicado Get(long IDAvaliacaoTecnicaItemProdutoAplicado)
        {
            return AvaliacaoTecnicaItemProdutoAplicadoDAO.Get(IDAvaliacaoTecnicaItemProdutoAplicado);
        }

        /// <summary>Saves the part or service line; a new line (id 0) takes the next id first.</summary>
        public void Salvar(AvaliacaoTecnicaItemProdutoAplicado AvaliacaoTecnicaItemProdutoAplicado)
        {
            if (AvaliacaoTecnicaItemProdutoAplicado.IDAvaliacaoTecnicaItemProdutoAplicado <= 0)
                AvaliacaoTecnicaItemProdutoAplicado.IDAvaliacaoTecnicaItemProdutoAplicado = (Controller ?? DralaTraController.Instance).GetNextID("AVALIACAOTECNICAITEMPRODUTOAPLICADO");
            AvaliacaoTecnicaItemProdutoAplicadoDAO.Salvar(AvaliacaoTecnicaItemProdutoAplicado);
        }

        public void Excluir(long IDAvaliacaoTecnicaItemProdutoAplicado)
        {
            AvaliacaoTecnicaItemProdutoAplicadoDAO.Excluir(IDAvaliacaoTecnicaItemProdutoAplicado);
        }
    }
}
