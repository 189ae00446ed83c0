/*
 * Loads spouse records (Conjuge) linked to a partner and removes them by ID, passing single-row
 * reads and deletes to the inherited generic helpers. Both list methods join PARCEIRO to CONJUGE
 * on CONJUGE.IDPESSOAFISICA and filter by one partner ID. Each opens a query from TransactionDB
 * and disposes it after the rows are read into a list.
 */
using System.Threading.Tasks;
using CRM.DAO.interfaces;
using CRM.Entidades.entidades;

namespace CRM.DAO.dao
{
    public class ConjugeDAO : AbstractDAO<Conjuge>
    {
        public ConjugeDAO(ITransactionDB TransactionDB = null, DralaTraController Controller = null) : base(TransactionDB, Controller) { }

        public async Task<Conjuge> GetAsync(long IDConjuge)
        {
            return await GetGenericAsync(IDConjuge);
        }

        public System.Collections.Generic.List<Conjuge> GetListaVinculoPessoaConjuge(long? IDParceiro)
        {
            using (var oSQL = Contexto.Util.SQLQueryNewInstance(TransactionDB))
            {
                // Only name, CPF, RG, birth date and the partner ID are selected, so only these
                // Conjuge properties come from the database here, unlike the async variant.
                oSQL.SQL = $@"SELECT CONJUGE.NOME AS NOME,
	                                 CONJUGE.CPF AS CPF,
	                                 CONJUGE.RG AS RG,
	                                 CONJUGE.DATANASCIMENTO AS DATANASCIMENTO,
	                                 PARCEIRO.IDPARCEIRO AS IDPARCEIRO
                                FROM PARCEIRO 
                                INNER JOIN CONJUGE ON CONJUGE.IDPESSOAFISICA = PARCEIRO.IDPARCEIRO
                                WHERE PARCEIRO.IDPARCEIRO = @IDPARCEIRO";
                oSQL.ParamByName["IDPARCEIRO"] = IDParceiro;

                return oSQL.Open<Conjuge>();
            }
        }

        public async Task<System.Collections.Generic.List<Conjuge>> GetListaVinculoPessoaConjugeAsync(long? IDParceiro)
        {
            using (var oSQL = Contexto.Util.SQLQueryNewInstance(TransactionDB))
            {
                // CONJUGE.* returns every spouse column, and PARCEIRO.IDPARCEIRO is added so each
                // row carries the partner ID it was matched on.
                oSQL.SQL = $@"SELECT CONJUGE.*,
	                            PARCEIRO.IDPARCEIRO AS IDPARCEIRO
                                FROM PARCEIRO 
                                INNER JOIN CONJUGE ON CONJUGE.IDPESSOAFISICA = PARCEIRO.IDPARCEIRO
                                WHERE PARCEIRO.IDPARCEIRO = @IDPARCEIRO";
                oSQL.ParamByName["IDPARCEIRO"] = IDParceiro;

                return await oSQL.OpenAsync<Conjuge>(false);
            }
        }

        public void Remover(long IDConjuge)
        {
            Remove(IDConjuge);
        }
    }
}
