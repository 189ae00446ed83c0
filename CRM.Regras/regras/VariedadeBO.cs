using CRM.DAO;
using CRM.DAO.dao;
using CRM.DAO.interfaces;
using CRM.Entidades.entidades;
using System;
using System.Collections.Generic;
using System.Linq;
using System.Linq.Expressions;
using System.Threading.Tasks;

namespace CRM.Regras.regras
{
    /// <summary>
    /// Rules over Variedade: the reads and writes the screens make, through VariedadeDAO.
    /// </summary>
    public partial class VariedadeBO
    {
        private readonly VariedadeDAO VariedadeDAO;

        public VariedadeBO(ITransactionDB TransactionDB = null, DralaTraController Controller = null)
        {
            VariedadeDAO = new VariedadeDAO(TransactionDB, Controller);
        }

        public List<Variedade> GetVariedadesPorPlantio(long IDTalhaoFisico, long IDSafra, long IDVinculoImobiliario)
        {
            return VariedadeDAO.GetVariedadesPorPlantio(IDTalhaoFisico, IDSafra, IDVinculoImobiliario);
        }

        public Task<List<Variedade>> GetVariedadesPorPlantioAsync(long IDTalhaoFisico, long IDSafra, long IDVinculoImobiliario)
        {
            return VariedadeDAO.GetVariedadesPorPlantioAsync(IDTalhaoFisico, IDSafra, IDVinculoImobiliario);
        }

        public List<Variedade> GetVariedadesPorSafra(long IDSafra)
        {
            return VariedadeDAO.GetVariedadesPorSafra(IDSafra);
        }

        public Task<List<Variedade>> GetVariedadesPorVistoriaAsync(long IDTalhaoFisico, long IDSafra, long IDVinculoImobiliario)
        {
            return VariedadeDAO.GetVariedadesPorVistoriaAsync(IDTalhaoFisico, IDSafra, IDVinculoImobiliario);
        }

        public Variedade GetPorTalhao(long IDTalhao)
        {
            return VariedadeDAO.GetPorTalhao(IDTalhao);
        }

        public Task<Variedade> GetComDescricaoAsync(long IDVariedade, bool ValidaAtivo = true)
        {
            return VariedadeDAO.GetComDescricaoAsync(IDVariedade, ValidaAtivo);
        }

        /// <summary>
        /// The crop's standard variety (PADRAO set: S, 1 or true); null when the crop has none.
        /// </summary>
        public Variedade GetPadraoPorCultura(long? IDCultura)
        {
            if (!IDCultura.HasValue)
                return null;
            return VariedadeDAO.GetListPorCultura(IDCultura.Value).FirstOrDefault(v => EhPadrao(v.Padrao));
        }

        public async Task<Variedade> GetPadraoPorCulturaAsync(long? IDCultura)
        {
            if (!IDCultura.HasValue)
                return null;
            return (await VariedadeDAO.GetListPorCulturaAsync(IDCultura.Value)).FirstOrDefault(v => EhPadrao(v.Padrao));
        }

        private static bool EhPadrao(string Padrao)
        {
            var valor = (Padrao ?? string.Empty).Trim().ToUpperInvariant();
            return valor == "S" || valor == "1" || valor == "TRUE" || valor == "SIM";
        }
    }
}
