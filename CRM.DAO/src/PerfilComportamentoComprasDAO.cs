/*
 * Reads rows of PERFILCOMPORTAMENTOCOMPRAS into Perfilcomportamentocompras objects, either one row
 * by key or a list searched by description. Each method uses a query bound to the DAO's
 * transaction.
 */
using CRM.DAO.interfaces;
using CRM.Entidades.entidades;
using System.Collections.Generic;
using System.Threading.Tasks;

namespace CRM.DAO.dao
{
    public class PerfilComportamentoComprasDAO : AbstractDAO<Perfilcomportamentocompras>
    {
        public PerfilComportamentoComprasDAO(ITransactionDB TransactionDB = null,
                                    DralaTraController Controller = null) :
            base(TransactionDB, Controller)
        {
        }

        /// <summary>
        /// The value passed as IDPerfilPotencialEconomico is matched against
        /// IDPERFILCOMPORTAMENTOCOMPRAS. The result is that row, or none if the key does not exist.
        /// </summary>
        public async Task<Perfilcomportamentocompras> GetAsync(long IDPerfilPotencialEconomico)
        {
            using (ISQLQuery oSQL = Contexto.Util.SQLQueryNewInstance(TransactionDB))
            {
                oSQL.SQL = $@"SELECT {this.GetStringPersistableAttributes()}
                                FROM PERFILCOMPORTAMENTOCOMPRAS 
                            WHERE IDPERFILCOMPORTAMENTOCOMPRAS = @IDPERFILCOMPORTAMENTOCOMPRAS";
                oSQL.ParamByName["IDPERFILCOMPORTAMENTOCOMPRAS"] = IDPerfilPotencialEconomico;
                return await oSQL.OpenFirstOrDefaultAsync<Perfilcomportamentocompras>();
            }
        }

        public List<Perfilcomportamentocompras> GetList(string q)
        {
            using (ISQLQuery oSQL = Contexto.Util.SQLQueryNewInstance(TransactionDB))
            {
                oSQL.SQL = $@"SELECT {this.GetStringPersistableAttributes()}
                                FROM PERFILCOMPORTAMENTOCOMPRAS 
                            WHERE UPPER(DESCRICAO) LIKE @DESCRICAO ";
                // Both sides are upper-cased, so q = "vip" becomes %VIP% and matches regardless of
                // case. An empty q gives %%, which matches every row with a non-null DESCRICAO. q
                // must not be null, because ToUpper is called on it.
                oSQL.ParamByName["DESCRICAO"] = $"%{q.ToUpper()}%";
                return oSQL.Open<Perfilcomportamentocompras>();
            }
        }
    }
}
