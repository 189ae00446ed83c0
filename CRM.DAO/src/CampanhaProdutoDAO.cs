/*
 * Handles products attached to a campaign in CAMPANHAPRODUTO and splits them by the GATILHO column
 * into trigger products and ordinary products. Single reads, saving and removal go through the
 * AbstractDAO helpers, and every method here is synchronous.
 */
using CRM.DAO.interfaces;
using CRM.Entidades.entidades;
using System.Collections.Generic;

namespace CRM.DAO.dao
{
    public class CampanhaProdutoDAO : AbstractDAO<CampanhaProduto>
    {
        public CampanhaProdutoDAO(ITransactionDB TransactionDB = null, DralaTraController Controller = null) : base(TransactionDB, Controller)
        {
        }

        /// <summary>
        /// Looks up the row by IDCAMPANHAPRODUTO alone, without the campaign, and reads the first
        /// match.
        /// </summary>
        public CampanhaProduto Get(long IDCampanhaProduto)
        {
            using (ISQLQuery oSQL = Contexto.Util.SQLQueryNewInstance(TransactionDB))
            {
                oSQL.SQL = "SELECT " + GetStringPersistableAttributes() + @"
                                FROM CAMPANHAPRODUTO
                               WHERE IDCAMPANHAPRODUTO = @IDCAMPANHAPRODUTO";

                oSQL.ParamByName["IDCAMPANHAPRODUTO"] = IDCampanhaProduto;

                return oSQL.OpenFirstOrDefault<CampanhaProduto>();
            }
        }

        /// <summary>
        /// Returns only the campaign's rows flagged GATILHO = 1.
        /// </summary>
        public List<CampanhaProduto> GetListGatilhosPorCampanha(long IDCampanha)
        {
            using (ISQLQuery oSQL = Contexto.Util.SQLQueryNewInstance(TransactionDB))
            {
                oSQL.SQL = "SELECT " + GetStringPersistableAttributes() + @"
                                FROM CAMPANHAPRODUTO
                               WHERE GATILHO = 1
                                 AND IDCAMPANHA = @IDCAMPANHA";

                oSQL.ParamByName["IDCAMPANHA"] = IDCampanha;

                return oSQL.Open<CampanhaProduto>();
            }
        }

        /// <summary>
        /// Returns only GATILHO = 0 rows, so together with GetListGatilhosPorCampanha it covers the
        /// flags 0 and 1; a row whose GATILHO is any other value, or NULL, appears in neither list.
        /// </summary>
        public List<CampanhaProduto> GetListPorCampanha(long IDCampanha)
        {
            using (ISQLQuery oSQL = Contexto.Util.SQLQueryNewInstance(TransactionDB))
            {
                oSQL.SQL = "SELECT " + GetStringPersistableAttributes() + @"
                                FROM CAMPANHAPRODUTO
                               WHERE GATILHO = 0
                                 AND IDCAMPANHA = @IDCAMPANHA";

                oSQL.ParamByName["IDCAMPANHA"] = IDCampanha;

                return oSQL.Open<CampanhaProduto>();
            }
        }

        public void Salvar(CampanhaProduto CampanhaProduto)
        {
            SaveChanges(CampanhaProduto);
        }
		public void Remover(long IDCampanhaProduto)
		{
            Remove(IDCampanhaProduto);
		}
    }

}
