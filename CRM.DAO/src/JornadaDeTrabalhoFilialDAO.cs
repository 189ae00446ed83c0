/*
 * Reads and writes the rows in JORNADADETRABALHOFILIAL that link work schedules to branches. Each
 * read gets a query object inside the DAO's TransactionDB, fills its SQL through the private
 * builder and disposes it. Saving and removal by ID go to the base class.
 */
using System;
using System.Collections.Generic;
using System.Threading.Tasks;
using CRM.Entidades.entidades;
using CRM.DAO.interfaces;

namespace CRM.DAO.dao
{
    public class JornadaDeTrabalhoFilialDAO : AbstractDAO<JornadaDeTrabalhoFilial>
    {
        public JornadaDeTrabalhoFilialDAO(ITransactionDB TransactionDB = null, DralaTraController Controller = null, int LimitResultados = 0)
            : base(TransactionDB, Controller)
        {
        }

        /// <summary>
        /// WHERE 1 = 1 lets each non-null ID filter be added with AND. With both IDs null, the
        /// query selects the whole table.
        /// </summary>
        private void PreparaSQLGet(ISQLQuery oSQL, long? IDJornadaDeTrabalhoFilial = null, long? IDJornadaDeTrabalho = null)
        {
            oSQL.SQL = "SELECT " + GetStringPersistableAttributes() + @"
                            FROM JORNADADETRABALHOFILIAL
                           WHERE 1 = 1 ";

            if (IDJornadaDeTrabalhoFilial != null)
            {
                oSQL.SQL += string.Format(" AND IDJORNADADETRABALHOFILIAL = {0} ", IDJornadaDeTrabalhoFilial);
            }

            if (IDJornadaDeTrabalho != null)
            {
                oSQL.SQL += string.Format(" AND IDJORNADADETRABALHO = {0} ", IDJornadaDeTrabalho);
            }
        }
        /// <summary>
        /// No filter is passed, so every branch link is loaded asynchronously.
        /// </summary>
        public async Task<List<JornadaDeTrabalhoFilial>> GetListAsync()
        {
            using (ISQLQuery oSQL = Contexto.Util.SQLQueryNewInstance(this.TransactionDB, true, false))
            {
                this.PreparaSQLGet(oSQL);

                return await oSQL.OpenAsync<JornadaDeTrabalhoFilial>(false);
            }
        }

        public void Salvar(JornadaDeTrabalhoFilial JornadaDeTrabalhoFilial)
        {
            this.SaveChanges(JornadaDeTrabalhoFilial);
        }

        public void Excluir(long IDJornadaDeTrabalhoFilial)
        {
            Remove(IDJornadaDeTrabalhoFilial);
        }

        /// <summary>
        /// Only the schedule ID is passed, so every branch link of that schedule is returned,
        /// whatever its validity dates.
        /// </summary>
        public List<JornadaDeTrabalhoFilial> GetListPorJornadaDeTrabalho(long IDJornadaDeTrabalho)
        {
            using (var oSQL = Contexto.Util.SQLQueryNewInstance(this.TransactionDB, true, false))
            {
                this.PreparaSQLGet(oSQL, null, IDJornadaDeTrabalho);

                return oSQL.Open<JornadaDeTrabalhoFilial>();
            }
        }
    }
}
