using CRM.DAO;
using CRM.DAO.dao;
using CRM.DAO.interfaces;
using CRM.Entidades.entidades;
using System;
using System.Collections.Generic;
using System.Linq;

namespace CRM.Regras.regras
{
    /// <summary>
    /// Rules over ConfiguradorPlantioDecendio (the ten-day planting periods of a crop), through
    /// ConfiguradorPlantioDecendioDAO.
    /// </summary>
    public partial class ConfiguradorPlantioDecendioBO
    {
        private readonly ConfiguradorPlantioDecendioDAO ConfiguradorPlantioDecendioDAO;

        public ConfiguradorPlantioDecendioBO(ITransactionDB TransactionDB = null, DralaTraController Controller = null)
        {
            ConfiguradorPlantioDecendioDAO = new ConfiguradorPlantioDecendioDAO(TransactionDB, Controller);
        }

        /// <summary>
        /// The periods the planting screen shows for the crop on the visit date: the period the
        /// date falls in (the first ending on or after it) and the two before it, in date order;
        /// when every period has ended, the last three. Lista, the screen's previous choice (of this
        /// or another crop), is replaced by the crop's periods read anew.
        /// </summary>
        public List<ConfiguradorPlantioDecendio> DefineDecendiosAExibir(List<ConfiguradorPlantioDecendio> Lista, DateTime DataAtendimento, long IDCultura)
        {
            var periodos = ConfiguradorPlantioDecendioDAO.GetListPlantioDecendioPorCultura(IDCultura)
                .OrderBy(d => d.DiaFinalizacao)
                .ToList();
            if (periodos.Count == 0)
                return periodos;

            int atual = periodos.FindIndex(d => d.DiaFinalizacao.Date >= DataAtendimento.Date);
            if (atual < 0)
                atual = periodos.Count - 1;
            int inicio = Math.Max(0, atual - 2);
            return periodos.Skip(inicio).Take(atual - inicio + 1).ToList();
        }
    }
}
