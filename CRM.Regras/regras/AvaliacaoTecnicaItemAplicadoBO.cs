using CRM.DAO;
using CRM.DAO.dao;
using CRM.DAO.interfaces;
using CRM.Entidades.entidades;
using System.Collections.Generic;

namespace CRM.Regras.regras
{
    /// <summary>
    /// Rules over AvaliacaoTecnicaItemAplicado: the answered questionnaires of a technical
    /// evaluation, through AvaliacaoTecnicaItemAplicadoDAO.
    /// </summary>
    public partial class AvaliacaoTecnicaItemAplicadoBO
    {
        private readonly AvaliacaoTecnicaItemAplicadoDAO AvaliacaoTecnicaItemAplicadoDAO;
        private readonly ITransactionDB TransactionDB;
        private readonly DralaTraController Controller;

        public AvaliacaoTecnicaItemAplicadoBO(ITransactionDB TransactionDB = null, DralaTraController Controller = null)
        {
            this.TransactionDB = TransactionDB;
            this.Controller = Controller;
            AvaliacaoTecnicaItemAplicadoDAO = new AvaliacaoTecnicaItemAplicadoDAO(TransactionDB, Controller);
        }

        /// <summary>
        /// The technical evaluation's answered questionnaires, in the order they were answered.
        /// </summary>
        public List<AvaliacaoTecnicaItemAplicado> GetListAvaliacaoTecnicaItem(long IDAvaliacaoTecnicaAplicada)
        {
            var Itens = AvaliacaoTecnicaItemAplicadoDAO.GetListAvaliacaoTecnicaItem(IDAvaliacaoTecnicaAplicada);
            Itens.Sort((a, b) => a.IDAvaliacaoTecnicaItemAplicado.CompareTo(b.IDAvaliacaoTecnicaItemAplicado));
            return Itens;
        }

        /// <summary>
        /// Records a questionnaire of the technical evaluation as answered; it takes the next id.
        /// </summary>
        public AvaliacaoTecnicaItemAplicado Inserir(long IDAvaliacaoTecnicaAplicada)
        {
            var Item = new AvaliacaoTecnicaItemAplicado
            {
                IDAvaliacaoTecnicaItemAplicado = (Controller ?? DralaTraController.Instance).GetNextID("AVALIACAOTECNICAITEMAPLICADO", "", null, TransactionDB),
                IDAvaliacaoTecnicaAplicada = IDAvaliacaoTecnicaAplicada
            };
            AvaliacaoTecnicaItemAplicadoDAO.Salvar(Item);
            return Item;
        }

        public List<AvaliacaoTecnicaItemProdutoAplicado> GetListProdutos(long IDAvaliacaoTecnicaItemAplicado)
        {
            return new AvaliacaoTecnicaItemProdutoAplicadoDAO(TransactionDB, Controller).GetListAvaliacaoTecnicaItemProdutoAplicado(IDAvaliacaoTecnicaItemAplicado);
        }
    }
}
