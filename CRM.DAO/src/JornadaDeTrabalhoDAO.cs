/*
 * Reads, saves and removes JornadaDeTrabalho rows. PreparaSQLGet builds the read queries,
 * selecting every persistable column and filtering by ID only when one is given; saving and
 * removal go through base-class helpers.
 */
using CRM.DAO.interfaces;
using CRM.Entidades.entidades;
using System;
using System.Threading.Tasks;

namespace CRM.DAO.dao
{
    /// <summary>
    /// Classe DAO da entidade: <see cref="JornadaDeTrabalho"/>
    /// </summary>
    public class JornadaDeTrabalhoDAO : AbstractDAO<JornadaDeTrabalho>
    {

        public JornadaDeTrabalhoDAO(ITransactionDB TransactionDB = null, DralaTraController Controller = null) : base(TransactionDB, Controller)
        {
        }

        /// <summary>
        /// The WHERE 1 = 1 base lets the optional filter be appended with AND; with no ID the query
        /// spans the whole table.
        /// </summary>
        private void PreparaSQLGet(ISQLQuery oSQL, long? IDJornadadetrabalho = null)
        {
            oSQL.SQL = $@"SELECT {GetStringPersistableAttributes()}
                            FROM JORNADADETRABALHO
                           WHERE 1 = 1 ";

            if (IDJornadadetrabalho.HasValue)
            {
                oSQL.SQL = oSQL.SQL + @" AND IDJORNADADETRABALHO = @IDJORNADADETRABALHO";
                oSQL.ParamByName["IDJORNADADETRABALHO"] = IDJornadadetrabalho;
            }
        }
        
        /// <summary>
        /// A plain long argument binds to the overload below, so this one runs with no argument or
        /// a long?; with null it returns the first unfiltered row, or the default if none.
        /// </summary>
        public JornadaDeTrabalho Get(long? IDJornadadetrabalho=null)
        {
            using (ISQLQuery oSQL = Contexto.Util.SQLQueryNewInstance(this.TransactionDB))
            {
                PreparaSQLGet(oSQL, IDJornadadetrabalho);

                return oSQL.OpenFirstOrDefault<JornadaDeTrabalho>();
            }
        }
        public JornadaDeTrabalho Get(long IDJornadaDeTrabalho)
        {
            return GetGeneric(IDJornadaDeTrabalho);
        }

        /// <summary>
        /// Unlike Get(long), this builds its own filtered query instead of calling GetGeneric.
        /// </summary>
        public async Task<JornadaDeTrabalho> GetAsync(long IDJornadaDeTrabalho)
        {
            using (ISQLQuery oSQL = Contexto.Util.SQLQueryNewInstance(this.TransactionDB))
            {
                PreparaSQLGet(oSQL, IDJornadaDeTrabalho);

                return await oSQL.OpenFirstOrDefaultAsync<JornadaDeTrabalho>();
            }
        }

        public async Task Salvar(JornadaDeTrabalho JornadaDeTrabalho)
        {
            await SaveChangesAsync(JornadaDeTrabalho);
        }

        public void Remover(long IDJornadaDeTrabalho)
        {
            Remove(IDJornadaDeTrabalho);
        }

    }
}
