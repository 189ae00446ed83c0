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
    /// Rules over PlantioColheitaImagem: the reads and writes the screens make, through PlantioColheitaImagemDAO.
    /// </summary>
    public partial class PlantioColheitaImagemBO
    {
        private readonly PlantioColheitaImagemDAO PlantioColheitaImagemDAO;

        public PlantioColheitaImagemBO(ITransactionDB TransactionDB = null, DralaTraController Controller = null)
        {
            PlantioColheitaImagemDAO = new PlantioColheitaImagemDAO(TransactionDB, Controller);
        }

        public PlantioColheitaImagem Get(long? IDPlantioColheitaImagem = null)
        {
            return PlantioColheitaImagemDAO.Get(IDPlantioColheitaImagem);
        }

        public void Salvar(PlantioColheitaImagem PlantioColheitaImagem)
        {
            PlantioColheitaImagemDAO.Salvar(PlantioColheitaImagem);
        }

        public void Excluir(long IDPlantioColheitaImagem)
        {
            PlantioColheitaImagemDAO.Excluir(IDPlantioColheitaImagem);
        }

        public List<PlantioColheitaImagem> GetListPorPlantioColheita(long IDPlantioColheita)
        {
            return PlantioColheitaImagemDAO.GetListPorPlantioColheita(IDPlantioColheita);
        }
    
        /// <summary>
        /// The image record; without CarregarImagem its bytes are left out (only the data shown
        /// around the picture).
        /// </summary>
        public PlantioColheitaImagem Get(long IDPlantioColheitaImagem, bool CarregarImagem)
        {
            var imagem = PlantioColheitaImagemDAO.Get(IDPlantioColheitaImagem);
            if (imagem != null && !CarregarImagem)
                imagem.Imagem = null;
            return imagem;
        }

        /// <summary>
        /// Deletes the image; with EmTransacao the delete runs in a transaction of its own.
        /// </summary>
        public void Excluir(long IDPlantioColheitaImagem, bool EmTransacao)
        {
            if (!EmTransacao)
            {
                PlantioColheitaImagemDAO.Excluir(IDPlantioColheitaImagem);
                return;
            }
            using (var TransactionDB = Contexto.Util.TransactionDBNewInstance())
            {
                try
                {
                    TransactionDB.BeginTransaction();
                    new PlantioColheitaImagemDAO(TransactionDB).Excluir(IDPlantioColheitaImagem);
                    TransactionDB.Commit();
                }
                catch
                {
                    TransactionDB.Rollback();
                    throw;
                }
            }
        }

        /// <summary>
        /// The harvest's images; with SemImagem only their records (name, note), the picture
        /// bytes dropped, for callers that only count or list them.
        /// </summary>
        public List<PlantioColheitaImagem> GetListPorPlantioColheita(long IDPlantioColheita, bool SemImagem)
        {
            var Imagens = PlantioColheitaImagemDAO.GetListPorPlantioColheita(IDPlantioColheita);
            if (SemImagem)
                Imagens.ForEach(i => i.Imagem = null);
            return Imagens;
        }
    }
}
