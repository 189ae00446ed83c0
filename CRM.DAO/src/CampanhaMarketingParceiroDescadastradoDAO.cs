/*
 * Answers whether a partner appears in CAMPANHAMARKETINGPARCEIRODESCADASTRADO, using an existence
 * query that selects the constant 1 rather than any columns.
 */
namespace CRM.DAO.dao
{
    using CRM.DAO.interfaces;
    using CRM.Entidades.entidades;

    public class CampanhaMarketingParceiroDescadastradoDAO : AbstractDAO<CampanhaMarketingParceiroDescadastrado>
    {
        public CampanhaMarketingParceiroDescadastradoDAO(ITransactionDB TransactionDB = null, DralaTraController Controller = null) : base(TransactionDB, Controller)
        {
        }

        public bool GetExistByIDParceiro(long IDParceiro)
        {
            using (ISQLQuery oSQL = Contexto.Util.SQLQueryNewInstance(TransactionDB))
            {
                oSQL.SQL = @"SELECT 1
                                    FROM CAMPANHAMARKETINGPARCEIRODESCADASTRADO C
                               WHERE C.IDPARCEIRO = @IDPARCEIRO";

                oSQL.ParamByName["IDPARCEIRO"] = IDParceiro;

                // Any matching row yields 1, so the method returns true; when nothing matches and
                // the read yields null, the comparison with 1 is false.
                int? iResult = oSQL.OpenFirstOrDefault<int?>();

                return iResult == 1;
            }
        }
    }
}
