using CRM.DAO;
using CRM.DAO.dao;
using CRM.DAO.interfaces;
using CRM.Entidades.container;
using CRM.Entidades.entidades;
using System;
using System.Collections.Generic;
using System.Linq;
using System.Linq.Expressions;
using System.Threading.Tasks;

namespace CRM.Regras.regras
{
    /// <summary>
    /// Rules over PrePlantio: the reads and writes the screens make, through PrePlantioDAO.
    /// </summary>
    public partial class PrePlantioBO
    {
        private readonly PrePlantioDAO PrePlantioDAO;

        public PrePlantioBO(ITransactionDB TransactionDB = null, DralaTraController Controller = null)
        {
            PrePlantioDAO = new PrePlantioDAO(TransactionDB, Controller);
        }

        public void Excluir(long IDPrePlantio)
        {
            PrePlantioDAO.Excluir(IDPrePlantio);
        }

        public Task<List<ContainerBuscaListagemPrePlantio>> GetPrePlantiosAsync(long? IDParceiro, DateTime? DataAtendimento, long? IDPropriedade = null)
        {
            return PrePlantioDAO.GetPrePlantiosAsync(IDParceiro, DataAtendimento, IDPropriedade);
        }

        public List<ContainerBuscaListagemPrePlantio> GetPrePlantiosPorAtendimento(long? IDAtendimento)
        {
            return PrePlantioDAO.GetPrePlantiosPorAtendimento(IDAtendimento);
        }
    }
}
