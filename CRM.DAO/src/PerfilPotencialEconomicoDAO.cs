/*
 * Reads rows of PERFILPOTENCIALECONOMICO in three ways: one row by key, a list filtered by
 * description, and the SIGLA of the row linked to a partner through SEGMENTACAO2. Each method
 * opens its own query bound to the DAO's transaction and disposes it when done.
 */
using CRM.DAO.interfaces;
using CRM.Entidades.entidades;
using System.Collections.Generic;
using System.Threading.Tasks;

namespace CRM.DAO.dao
{
    public class PerfilPotencialEconomicoDAO : AbstractDAO<Perfilpotencialeconomico>
    {
        public PerfilPotencialEconomicoDAO(ITransactionDB TransactionDB = null,
                                    DralaTraController Controller = null) :
            base(TransactionDB, Controller)
        {
        }

        public async Task<Perfilpotencialeconomico> GetAsync(long IDPerfilPotencialEconomico)
        {
            using (ISQLQuery oSQL = Contexto.Util.SQLQueryNewInstance(TransactionDB))
            {
                oSQL.SQL = $@"SELECT {this.GetStringPersistableAttributes()}
                                FROM PERFILPOTENCIALECONOMICO 
                            WHERE IDPERFILPOTENCIALECONOMICO = @IDPERFILPOTENCIALECONOMICO";
                oSQL.ParamByName["IDPERFILPOTENCIALECONOMICO"] = IDPerfilPotencialEconomico;
                return await oSQL.OpenFirstOrDefaultAsync<Perfilpotencialeconomico>();
            }
        }

        public List<Perfilpotencialeconomico> GetList(string q = "")
        {
            using (ISQLQuery oSQL = Contexto.Util.SQLQueryNewInstance(TransactionDB))
            {
                oSQL.SQL = $@"SELECT {this.GetStringPersistableAttributes()}
                                FROM PERFILPOTENCIALECONOMICO 
                            WHERE UPPER(DESCRICAO) LIKE @DESCRICAO";
                // The default empty q gives %%, which returns every row whose DESCRICAO is not
                // null. A search text such as "ab" becomes %AB% and is compared with
                // UPPER(DESCRICAO).
                oSQL.ParamByName["DESCRICAO"] = $"%{q.ToUpper()}%";
                return oSQL.Open<Perfilpotencialeconomico>();
            }
        }

        /// <summary>
        /// Busca a sigla do Perfil de Potencial Econômico de um parceiro
        /// </summary>
        /// <param name="IDParceiro"></param>
        /// <returns></returns>
        public Perfilpotencialeconomico GetSiglaPerfilPotencialEconomicoPorParceiro(long IDParceiro)
        {
            using (ISQLQuery oSQL = Contexto.Util.SQLQueryNewInstance(TransactionDB))
            {
                // Only SIGLA is selected, so that is the only value the query supplies to the
                // returned object. The partner ID is formatted into the text. If the partner has
                // several SEGMENTACAO2 rows, the first row the database yields is used, since
                // there is no ORDER BY; with no such row, nothing is found.
                oSQL.SQL = $@"SELECT PPE.SIGLA 
                                FROM PARCEIRO P
                               INNER JOIN SEGMENTACAO2 S ON P.IDPARCEIRO = S.IDPARCEIRO 
                               INNER JOIN PERFILPOTENCIALECONOMICO PPE ON PPE.IDPERFILPOTENCIALECONOMICO = S.IDPERFILPOTENCIALECONOMICO
                               WHERE P.IDPARCEIRO = {IDParceiro}";

                return oSQL.OpenFirstOrDefault<Perfilpotencialeconomico>();
            }
        }
    }
}
