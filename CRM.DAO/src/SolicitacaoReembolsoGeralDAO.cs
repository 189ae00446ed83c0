/*
 * Loads, saves and removes SOLICITACAOREEMBOLSOGERAL rows, either by their own key or by the
 * IDSOLICITACAOREEMBOLSO column they point to. Key lookups, saving and removal go straight to the
 * AbstractDAO members GetGeneric, GetGenericAsync, SaveChanges, SaveChangesAsync and Remove. Only
 * the lookup by IDSOLICITACAOREEMBOLSO builds its own SQL, and it binds the id as a parameter.
 */
using CRM.DAO.interfaces;
using CRM.Entidades.entidades;
using System.Threading.Tasks;

namespace CRM.DAO.dao
{
    public class SolicitacaoReembolsoGeralDAO : AbstractDAO<SolicitacaoReembolsoGeral>
    {
        public SolicitacaoReembolsoGeralDAO(ITransactionDB TransactionDB=null, DralaTraController Controller=null) : base(TransactionDB, Controller)
        { }

        public SolicitacaoReembolsoGeral Get(long IDSolicitacaoReembolsoGeral)
        {
            return GetGeneric(IDSolicitacaoReembolsoGeral);
        }

        public async Task<SolicitacaoReembolsoGeral> GetAsync(long IDSolicitacaoReembolsoGeral)
        {
            // Passes null explicitly for the two further arguments that GetGenericAsync takes.
            return await GetGenericAsync(IDSolicitacaoReembolsoGeral,null,null);
        }

        public void Salvar(SolicitacaoReembolsoGeral SolicitacaoReembolsoGeral)
        {
             SaveChanges(SolicitacaoReembolsoGeral);
        }

        public async Task SalvarAsync(SolicitacaoReembolsoGeral SolicitacaoReembolsoGeral)
        {
            await SaveChangesAsync(SolicitacaoReembolsoGeral);
        }

        public void Remover(long IDSolicitacaoReembolsoGeral)
        {
            Remove(IDSolicitacaoReembolsoGeral);
        }

        /// <summary>
        /// Finds the general record through the reimbursement id it refers to. The return type is a
        /// single object, so if several rows share that id only one comes back.
        /// </summary>
        public SolicitacaoReembolsoGeral GetGeralByIDSolicitacaoReembolso(long IDSolicitacaoReembolso)
        {
            using (ISQLQuery oSQL = Contexto.Util.SQLQueryNewInstance(TransactionDB, true))
            {
                // The column list uses alias G to match the FROM clause, and the id is bound as
                // @IDSOLICITACAOREEMBOLSO rather than concatenated.
                oSQL.SQL = "SELECT "+ GetStringPersistableAttributes("G")+ @"
                                FROM SOLICITACAOREEMBOLSOGERAL G
                            WHERE IDSOLICITACAOREEMBOLSO = @IDSOLICITACAOREEMBOLSO";
                oSQL.ParamByName["IDSOLICITACAOREEMBOLSO"] = IDSolicitacaoReembolso;
                return oSQL.OpenFirstOrDefault<SolicitacaoReembolsoGeral>();
            }
        }

        public async Task<SolicitacaoReembolsoGeral> GetGeralByIDSolicitacaoReembolsoAsync(long IDSolicitacaoReembolso)
        {
            using (ISQLQuery oSQL = Contexto.Util.SQLQueryNewInstance(TransactionDB, true))
            {
                // Must stay the same as the blocking variant above.
                oSQL.SQL = "SELECT " + GetStringPersistableAttributes("G") + @"
                                FROM SOLICITACAOREEMBOLSOGERAL G
                            WHERE IDSOLICITACAOREEMBOLSO = @IDSOLICITACAOREEMBOLSO";
                oSQL.ParamByName["IDSOLICITACAOREEMBOLSO"] = IDSolicitacaoReembolso;
                return await oSQL.OpenFirstOrDefaultAsync<SolicitacaoReembolsoGeral>();
            }
        }
    }
}
