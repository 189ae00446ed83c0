/*
 * Reads integrated-product information rows, either by id through the generic base methods or by
 * product and branch through hand-built SELECTs over INFORMACOESPRODUTOINTEGRADO. Each product
 * lookup opens its own ISQLQuery on the DAO's TransactionDB and returns only the first match. When
 * no branch is given, the branch held by Contexto.Instance is used.
 */
using CRM.DAO.interfaces;
using System;
using System.Threading.Tasks;

namespace CRM.DAO.dao
{
    public class InformacoesProdutoIntegradoDAO : AbstractDAO<Entidades.entidades.InformacoesProdutoIntegrado>
    {
        public InformacoesProdutoIntegradoDAO(ITransactionDB TransactionDB = null, DralaTraController Controller = null) : base(TransactionDB, Controller)
        {
        }
        public Entidades.entidades.InformacoesProdutoIntegrado Get(long IDInformacoesProdutoIntegrado)
        {
            return base.GetGeneric(IDInformacoesProdutoIntegrado);
        }
        public async Task<Entidades.entidades.InformacoesProdutoIntegrado> GetAsync(long IDInformacoesProdutoIntegrado)
        {
            return await base.GetGenericAsync(IDInformacoesProdutoIntegrado);
        }

        public Entidades.entidades.InformacoesProdutoIntegrado GetInformacoesProdutoIntegradoByIDProdutoIDFilial(long IDProduto, long? IDFilial = null)
        {
            // A null IDFilial falls back to the context branch, so leaving it out queries the
            // branch in Contexto.Instance.
            IDFilial = IDFilial ?? Contexto.Instance.IDFilial;

            using (ISQLQuery oSQL = Contexto.Util.SQLQueryNewInstance(this.TransactionDB))
            {
                // Product and branch ids go into the SQL text as numbers instead of bound
                // parameters.
                oSQL.SQL = $@" SELECT {GetStringPersistableAttributes()}
                            FROM 
	                            INFORMACOESPRODUTOINTEGRADO
                            WHERE
                                IDProduto = {IDProduto} AND
                                IDFilial = {IDFilial}";

                return oSQL.OpenFirstOrDefault<Entidades.entidades.InformacoesProdutoIntegrado>();
            }
        }
        /// <summary>
        /// Unlike the synchronous version, this one takes no branch argument and always filters by
        /// Contexto.Instance.IDFilial.
        /// </summary>
        public async Task<Entidades.entidades.InformacoesProdutoIntegrado> GetInformacoesProdutoIntegradoByIDProdutoIDFilialAsync(long IDProduto)
        {
            using (ISQLQuery oSQL = Contexto.Util.SQLQueryNewInstance(this.TransactionDB))
            {
                oSQL.SQL = $@" SELECT {GetStringPersistableAttributes()}
                            FROM 
	                            INFORMACOESPRODUTOINTEGRADO
                            WHERE
                                IDProduto = {IDProduto} AND
                                IDFilial = {Contexto.Instance.IDFilial}";

                return await oSQL.OpenFirstOrDefaultAsync<Entidades.entidades.InformacoesProdutoIntegrado>();
            }
        }
    }
}
