/*
 * Reads input-package records, one by id through the generic base getters or as a list for one
 * technology-level potential. PreparaSQLGet writes the filtered SELECT onto a query opened on the
 * shared TransactionDB, and each list method then runs it and maps the rows to Pacoteinsumos.
 */
using CRM.DAO.interfaces;
using CRM.Entidades.entidades;
using System.Collections.Generic;
using System.Threading.Tasks;

namespace CRM.DAO.dao
{
    public class PacoteInsumosDAO
        : AbstractDAO<Pacoteinsumos>
    {

        #region Construtores

        public PacoteInsumosDAO(ITransactionDB TransactionDB = null, DralaTraController Controller = null)
            : base(TransactionDB, Controller)
        { }

        #endregion

        #region Métodos Públicos

        public Pacoteinsumos Get(long IDPacoteInsumos)
        {
            return GetGeneric(IDPacoteInsumos);
        }

        public async Task<Pacoteinsumos> GetAsync(long IDPacoteInsumos)
        {
            return await GetGenericAsync(IDPacoteInsumos);
        }

        /// <summary>
        /// Starts from "WHERE 1 = 1" and appends one AND clause with a bound parameter for each
        /// non-null id. With both ids null, every package is selected.
        /// </summary>
        private void PreparaSQLGet(ISQLQuery oSQL, long? IDPacoteInsumos = null, long? IDPotencialNivelTecnologico = null)
        {
            oSQL.SQL = "SELECT " + GetStringPersistableAttributes() + @"
                            FROM PacoteInsumos
                           WHERE 1 = 1";

            if (IDPacoteInsumos != null)
            {
                oSQL.SQL += " AND IDPACOTEINSUMOS = @IDPACOTEINSUMOS ";
                oSQL.ParamByName["IDPACOTEINSUMOS"] = IDPacoteInsumos;
            }

            if (IDPotencialNivelTecnologico != null)
            {
                oSQL.SQL += " AND IDPOTENCIALNIVELTECNOLOGICO = @IDPOTENCIALNIVELTECNOLOGICO ";
                oSQL.ParamByName["IDPOTENCIALNIVELTECNOLOGICO"] = IDPotencialNivelTecnologico;
            }

        }

        /// <summary>
        /// Returns every package linked to the given potential, or an empty list when none are. A
        /// using declaration disposes the query once the method returns.
        /// </summary>
        public List<Pacoteinsumos> GetListPorPotencialNivelTecnologico(long IDPotencialNivelTecnologico)
        {
            using ISQLQuery oSQL = Contexto.Util.SQLQueryNewInstance(TransactionDB, true);
            PreparaSQLGet(oSQL, IDPotencialNivelTecnologico: IDPotencialNivelTecnologico);

            return oSQL.Open<Pacoteinsumos>();
        }
        public async Task<List<Pacoteinsumos>> GetListPorPotencialNivelTecnologicoAsync(long IDPotencialNivelTecnologico)
        {
            using ISQLQuery oSQL = Contexto.Util.SQLQueryNewInstance(TransactionDB, true);
            PreparaSQLGet(oSQL, IDPotencialNivelTecnologico: IDPotencialNivelTecnologico);

            return await oSQL.OpenAsync<Pacoteinsumos>();
        }

        #endregion

    }
}
