/*
 * Shares one OrdemCarregamento across the process through static state.
 */
using CRM.DAO;
using CRM.Entidades.entidades;
using com.pelnedex.crm.utils;
using CRMSync.Client;

namespace com.pelnedex.crm.activities.ordemcarregamento
{
    public static class OrdemCarregamentoController
    {
        /// <summary>
        /// Null until assigned; each set replaces it for every reader.
        /// </summary>
        public static OrdemCarregamento OrdemCarregamento { get; set; }
    }
}
