/*
 * Fetches the newest LIMITECREDITOPARCEIRO row, optionally for one partner. Both getters build the
 * same SQL through PreparaSQLGet and return the first row, which the DATACADASTRO DESC ordering
 * makes the most recently registered one.
 */
using CRM.DAO.interfaces;
using CRM.Entidades.entidades;
using System.Threading.Tasks;

namespace CRM.DAO.dao
{
    public class LimiteDeCreditoParceiroDAO : AbstractDAO<Limitecreditoparceiro>
    {
        public LimiteDeCreditoParceiroDAO(ITransactionDB TransactionDB = null, DralaTraController Controller = null) : base(TransactionDB, Controller)
        {
        }

        public void PreparaSQLGet(ISQLQuery oSQL, long? IDParceiro = null, bool VerificaDataVencimento = true)
        {
            // WHERE 1 = 1 lets the optional partner filter be appended with a plain AND whether or
            // not it applies.
            oSQL.SQL = $@"SELECT {GetStringPersistableAttributes()}
                            FROM LIMITECREDITOPARCEIRO
                           WHERE 1 = 1 ";

            // With a null IDParceiro no partner filter is added, so the first row is the latest
            // across all partners.
            if (IDParceiro.HasValue)
            {
                oSQL.SQL += " AND IDPARCEIRO = @IDPARCEIRO ";
                oSQL.ParamByName["IDPARCEIRO"] = IDParceiro;
            }

            // Appended last, so it follows any WHERE additions.
            oSQL.SQL += " ORDER BY DATACADASTRO DESC ";
        }

        public Limitecreditoparceiro GetLimiteCreditoParceiro(long? IDParceiro, bool VerificaDataVencimento = true)
        {
            using (ISQLQuery oSQL = Contexto.Util.SQLQueryNewInstance(TransactionDB))
            {
                PreparaSQLGet(oSQL, IDParceiro, VerificaDataVencimento);

                return oSQL.OpenFirstOrDefault<Limitecreditoparceiro>();
            }
        }

        public async Task<Limitecreditoparceiro> GetLimiteCreditoParceiroAsync(long? IDParceiro, bool VerificaDataVencimento = true)
        {
            using (ISQLQuery oSQL = Contexto.Util.SQLQueryNewInstance(TransactionDB))
            {
                PreparaSQLGet(oSQL, IDParceiro, VerificaDataVencimento);

                return await oSQL.OpenFirstOrDefaultAsync<Limitecreditoparceiro>();
            }
        }
    }
}
