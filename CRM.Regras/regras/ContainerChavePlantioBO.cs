using CRM.DAO;
using CRM.DAO.dao;
using CRM.DAO.interfaces;
using CRM.Entidades.container;
using CRM.Entidades.entidades;
using System.Collections.Generic;
using System.Linq;

namespace CRM.Regras.regras
{
    /// <summary>
    /// The plantings (PLANTIOCOLHEITA) that match a planting key (partner, season, property and,
    /// when chosen, plot and variety), and the plots and area they cover, through
    /// ContainerChavePlantioDAO.
    /// </summary>
    public class ContainerChavePlantioBO
    {
        private readonly ContainerChavePlantioDAO ContainerChavePlantioDAO;

        public ContainerChavePlantioBO(ITransactionDB TransactionDB = null, DralaTraController Controller = null)
        {
            ContainerChavePlantioDAO = new ContainerChavePlantioDAO(TransactionDB, Controller);
        }

        /// <summary>
        /// Ids of the plantings of the key; with ChaveParcial a plot or variety left empty matches
        /// any plot or variety, without it only plantings with none.
        /// </summary>
        public List<long> GetListIdPlantioByChavePlantio(ContainerChavePlantio ChavePlantio, bool ChaveParcial = false)
        {
            return ContainerChavePlantioDAO.GetListPlantioByChave(ChavePlantio, ChaveParcial)
                .Select(x => x.idplantiocolheita)
                .Distinct()
                .ToList();
        }

        /// <summary>The plots the key's plantings were made on.</summary>
        public List<Talhaofisico> GetListTalhaoFisicoByChavePlantio(ContainerChavePlantio ChavePlantio, bool ChaveParcial = false)
        {
            return ContainerChavePlantioDAO.GetListTalhaoFisicoByListIdPlantio(GetListIdPlantioByChavePlantio(ChavePlantio, ChaveParcial));
        }

        /// <summary>The planted area of the key (the sum of its plantings' areas); null when no planting matches.</summary>
        public decimal? GetAreaByChavePlantio(ContainerChavePlantio ChavePlantio, bool ChaveParcial = false)
        {
            var ListIdPlantio = GetListIdPlantioByChavePlantio(ChavePlantio, ChaveParcial);
            if (ListIdPlantio.Count == 0)
                return null;
            return ContainerChavePlantioDAO.GetAreaByListIdPlantio(ListIdPlantio);
        }
    }
}
