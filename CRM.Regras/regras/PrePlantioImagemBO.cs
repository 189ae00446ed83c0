using CRM.DAO;
using CRM.DAO.dao;
using CRM.DAO.interfaces;
using CRM.Entidades.entidades;
using System.Collections.Generic;

namespace CRM.Regras.regras
{
    /// <summary>
    /// Images of a pre-planting record (PREPLANTIOIMAGEM): listing, reading, saving and removing
    /// them, through PrePlantioImagemDAO.
    /// </summary>
    public class PrePlantioImagemBO
    {
        private readonly PrePlantioImagemDAO PrePlantioImagemDAO;
        private readonly ITransactionDB TransactionDB;
        private readonly DralaTraController Controller;

        public PrePlantioImagemBO(ITransactionDB TransactionDB = null, DralaTraController Controller = null)
        {
            this.TransactionDB = TransactionDB;
            this.Controller = Controller;
            PrePlantioImagemDAO = new PrePlantioImagemDAO(TransactionDB, Controller);
        }

        public List<PrePlantioImagem> GetListPorPrePlantio(long IDPrePlantio)
        {
            return PrePlantioImagemDAO.GetListaImagensPorPrePlantio(IDPrePlantio);
        }

        public PrePlantioImagem Get(long IDPrePlantioImagem)
        {
            return PrePlantioImagemDAO.Get(IDPrePlantioImagem);
        }

        /// <summary>Saves the image; a new one (id 0 or less) first takes the next id.</summary>
        public void Salvar(PrePlantioImagem PrePlantioImagem)
        {
            if (PrePlantioImagem.IDPrePlantioImagem <= 0)
                PrePlantioImagem.IDPrePlantioImagem = (Controller ?? DralaTraController.Instance).GetNextID("PREPLANTIOIMAGEM", "", null, TransactionDB);
            PrePlantioImagemDAO.Salvar(PrePlantioImagem);
        }

        public void Excluir(long IDPrePlantioImagem)
        {
            PrePlantioImagemDAO.Excluir(IDPrePlantioImagem);
        }
    }
}
