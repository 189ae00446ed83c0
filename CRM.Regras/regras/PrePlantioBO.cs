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

        public PrePlantio Get(long IDPrePlantio)
        {
            return PrePlantioDAO.Get(IDPrePlantio);
        }

        /// <summary>
        /// The pre-planting already kept for the same season, property and plot (null when none).
        /// </summary>
        public PrePlantio GetPrePlantioDeMesmaChave(PrePlantio PrePlantio, long IDSafra, long IDVinculoImobiliario, long? IDTalhaoFisico)
        {
            return PrePlantioDAO.GetPrePlantioDeMesmaChave(PrePlantio, IDSafra, IDVinculoImobiliario, IDTalhaoFisico);
        }

        /// <summary>Saves the pre-planting; a new one (id 0 or -1) gets the next id of its sequence.</summary>
        public void Salvar(PrePlantio PrePlantio)
        {
            if (PrePlantio.IDPrePlantio <= 0)
                PrePlantio.IDPrePlantio = DralaTraController.Instance.GetNextID("PREPLANTIO", "", null, PrePlantioDAO.TransactionDB);
            PrePlantioDAO.Salvar(PrePlantio);
        }

        /// <summary>Form with the property filter named propriedade, and no visit date filter.</summary>
        public Task<List<ContainerBuscaListagemPrePlantio>> GetPrePlantiosAsync(long? IDParceiro, long? propriedade)
        {
            return PrePlantioDAO.GetPrePlantiosAsync(IDParceiro, null, propriedade);
        }
    }
}
