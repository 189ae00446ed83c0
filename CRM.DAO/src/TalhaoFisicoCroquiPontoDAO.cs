using CRM.DAO.interfaces;
using System;
using System.Collections.Generic;
using CRM.Entidades.entidades;
using System.Threading.Tasks;

namespace CRM.DAO.dao
{
    /// <summary>
    /// Classe DAO para a tabela TALHAOFISICOCROQUIPONTO
    /// </summary>
    public class TalhaoFisicoCroquiPontoDAO : AbstractDAO<Talhaofisicocroquiponto>
    {
        /// <summary>
        /// Construtor da classe TalhaoFisicoCroquiPontoDAO
        /// </summary>
        /// <param name="TransactionDB"></param>
        /// <param name="Controller"></param>
        public TalhaoFisicoCroquiPontoDAO(ITransactionDB TransactionDB = null, DralaTraController Controller = null) : base(TransactionDB, Controller)
        {
        }

        /// <summary>
        /// Buscar um TalhaoFisicoCroquiPonto pelo id de forma assíncrona
        /// </summary>
        /// <param name="IDTalhaoFisicoCroquiPonto"></param>
        /// <returns></returns>
        public async Task<Talhaofisicocroquiponto> GetAsync(long IDTalhaoFisicoCroquiPonto)
        {
            // Looks up the point by its key through the base class helper. The async and sync
            // lookups must stay on the same key.
            return await GetGenericAsync(IDTalhaoFisicoCroquiPonto);
        }

        /// <summary>
        /// Buscar um TalhaoFisicoCroquiPonto pelo id
        /// </summary>
        /// <param name="IDTalhaoFisicoCroquiPonto"></param>
        /// <returns></returns>
        public Talhaofisicocroquiponto Get(long IDTalhaoFisicoCroquiPonto)
        {
            return GetGeneric(IDTalhaoFisicoCroquiPonto);
        }

        /// <summary>
        /// Pegar uma lista de TalhaoFisicoCroquiPonto por IDTalhaoFisico
        /// </summary>
        /// <param name="IDTalhaoFisico"></param>
        /// <returns></returns>
        public List<Talhaofisicocroquiponto> GetListPorTalhaoFisico(long IDTalhaoFisico)
        {
            // Returns every sketch point of one physical plot. The query has no ORDER BY, so the
            // points come back in whatever order the database returns them.
            using (ISQLQuery oSQL = Contexto.Util.SQLQueryNewInstance(TransactionDB))
            {
                oSQL.SQL = @"SELECT " + GetStringPersistableAttributes() + @"
                                FROM TALHAOFISICOCROQUIPONTO
                               WHERE IDTALHAOFISICO = @IDTALHAOFISICO";
                oSQL.ParamByName["IDTalhaoFisico"] = IDTalhaoFisico;
                return oSQL.Open<Talhaofisicocroquiponto>();
            }
        }

        /// <summary>
        /// Async twin of GetListPorTalhaoFisico. The SQL and the filter must be kept identical in
        /// both.
        /// </summary>
        public async Task<List<Talhaofisicocroquiponto>> GetListPorTalhaoFisicoAsync(long IDTalhaoFisico)
        {
            using (ISQLQuery oSQL = Contexto.Util.SQLQueryNewInstance(TransactionDB))
            {
                oSQL.SQL = @"SELECT " + GetStringPersistableAttributes() + @"
                                FROM TALHAOFISICOCROQUIPONTO
                               WHERE IDTALHAOFISICO = @IDTALHAOFISICO";
                oSQL.ParamByName["IDTALHAOFISICO"] = IDTalhaoFisico;
                return await oSQL.OpenAsync<Talhaofisicocroquiponto>();
            }
        }
    }
}
