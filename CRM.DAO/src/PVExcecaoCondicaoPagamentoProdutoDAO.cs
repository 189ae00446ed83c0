/*
 * Reads and writes rows of the PVEXCECAOCONDICAOPAGAMENTOPRODUTO table through the AbstractDAO
 * base and ISQLQuery objects from Contexto.Util. Each read method opens a new query bound to this
 * DAO's TransactionDB and has a private builder fill in the SQL text and named parameters. It then
 * maps the result rows to entities or containers, and the using block disposes the query
 * afterwards. One builder filters the table by optional IDs. The other lists distinct products
 * tied to exceptions of a payment condition, either directly or through product classes. Saving
 * and deleting go straight to the base SaveChanges and Remove.
 */
using CRM.DAO.interfaces;
using CRM.Entidades.entidades;
using CRM.Entidades.container;
using System;
using System.Collections.Generic;
using System.Threading.Tasks;


namespace CRM.DAO.dao
{
    public class PVExcecaoCondicaoPagamentoProdutoDAO : AbstractDAO<PVExcecaoCondicaoPagamentoProduto>
    {
        public PVExcecaoCondicaoPagamentoProdutoDAO(ITransactionDB TransactionDB = null, DralaTraController Controller = null, int LimitResultados = 0) : base(TransactionDB, Controller)
        {
        }


        /// <summary>
        /// Selects every persistable column of the table. "WHERE 1 = 1" lets each optional filter
        /// be appended as " AND ..." without checking whether it is the first condition. Each ID
        /// that has a value adds its condition together with the matching parameter, so with both
        /// null the query returns all rows.
        /// </summary>
        private void PreparaSQLGet(ISQLQuery oSQL, long? IDPVExcecaoCondicaoPagamentoProduto = null, long? IDPVExcecaoCondicaoPagamento = null)
        {
            oSQL.SQL = "SELECT " + GetStringPersistableAttributes() + @"
                            FROM PVEXCECAOCONDICAOPAGAMENTOPRODUTO
                           WHERE 1 = 1 ";

            if (IDPVExcecaoCondicaoPagamentoProduto.HasValue)
            {
                oSQL.SQL += " AND IDPVEXCECAOCONDICAOPAGAMENTOPRODUTO = @IDPVEXCECAOCONDICAOPAGAMENTOPRODUTO ";
                oSQL.ParamByName["IDPVEXCECAOCONDICAOPAGAMENTOPRODUTO"] = IDPVExcecaoCondicaoPagamentoProduto;
            }

            if (IDPVExcecaoCondicaoPagamento.HasValue)
            {
                oSQL.SQL += " AND IDPVEXCECAOCONDICAOPAGAMENTO = @IDPVEXCECAOCONDICAOPAGAMENTO ";
                oSQL.ParamByName["IDPVEXCECAOCONDICAOPAGAMENTO"] = IDPVExcecaoCondicaoPagamento;
            }
        }

        public async Task<List<PVExcecaoCondicaoPagamentoProduto>> GetListAsync()
        {
            using (ISQLQuery oSQL = Contexto.Util.SQLQueryNewInstance(this.TransactionDB, true))
            {
                // No filters are passed, so every row of the table is read.
                this.PreparaSQLGet(oSQL);

                return await oSQL.OpenAsync<PVExcecaoCondicaoPagamentoProduto>();
            }
        }
        /// <summary>
        /// Hands the entity to the base SaveChanges.
        /// </summary>
        public void Salvar(PVExcecaoCondicaoPagamentoProduto PVExcecaoCondicaoPagamentoProduto)
        {
            this.SaveChanges(PVExcecaoCondicaoPagamentoProduto);
        }

        /// <summary>
        /// Hands the key to the base Remove.
        /// </summary>
        public void Excluir(long IDPVExcecaoCondicaoPagamentoProduto)
        {
            this.Remove(IDPVExcecaoCondicaoPagamentoProduto);
        }

        public List<PVExcecaoCondicaoPagamentoProduto> GetListPorPVExcecaoCondicaoPagamento(long IDPVExcecaoCondicaoPagamento)
        {
            using (ISQLQuery oSQL = Contexto.Util.SQLQueryNewInstance(this.TransactionDB, true))
            {
                // The product-row ID is null, so only the exception-ID filter applies.
                this.PreparaSQLGet(oSQL, null, IDPVExcecaoCondicaoPagamento);

                return oSQL.Open<PVExcecaoCondicaoPagamentoProduto>();
            }
        }

        private void PreparaSQLGetPorCondicaoPagamento(ISQLQuery oSQL, long? IDPVCondicaoPagamento)
        {
            string sNomeCampoClasseDeProduto = String.Empty;

            if (IDPVCondicaoPagamento.HasValue)
            {
                sNomeCampoClasseDeProduto = " AND ECP.IDPVCONDICAOPAGAMENTO = @IDPVCONDICAOPAGAMENTO ";
            }

            oSQL.SQL =
                @"SELECT DISTINCT ECPP.IDPRODUTO,
                                 P.DESCRICAO
	                         FROM
	                              PVEXCECAOCONDICAOPAGAMENTO ECP
	                         INNER JOIN
	                              PVEXCECAOCONDICAOPAGAMENTOPRODUTO ECPP ON ECPP.IDPVEXCECAOCONDICAOPAGAMENTO = ECP.IDPVEXCECAOCONDICAOPAGAMENTO
	                         INNER JOIN 
	                              PRODUTO P ON P.IDPRODUTO = ECPP.IDPRODUTO
	                         WHERE 1 = 1 
                                " + sNomeCampoClasseDeProduto
                + @"
                         UNION
                         SELECT DISTINCT P.IDPRODUTO,
                                 P.DESCRICAO
	                         FROM
	                              PVEXCECAOCONDICAOPAGAMENTO ECP
	                         INNER JOIN 
	                              PVEXCECAOCONDICAOPAGAMENTOCLASSEPRODUTO ECPCP ON ECPCP.IDPVEXCECAOCONDICAOPAGAMENTO = ECP.IDPVEXCECAOCONDICAOPAGAMENTO
	                         INNER JOIN
	                              PRODUTOCLASSE PC ON PC.IDCLASSEDEPRODUTO = ECPCP.IDCLASSEDEPRODUTO
	                         INNER JOIN 
	                              PRODUTO P ON P.IDPRODUTO = PC.IDPRODUTO
	                          WHERE 1 = 1 
                                " + sNomeCampoClasseDeProduto
                ;

            // The parameter is set only when the filter text was added. The public callers always
            // pass a value, so the filter always applies.
            if (IDPVCondicaoPagamento.HasValue)
            {
                oSQL.ParamByName["IDPVCONDICAOPAGAMENTO"] = IDPVCondicaoPagamento.Value;
            }
        }

        public List<ContainerPVExcecaoCondicaoPagamentoProduto> GetListPorCondicaoPagamento(long IDPVCondicaoPagamento)
        {
            using (ISQLQuery oSQL = Contexto.Util.SQLQueryNewInstance(this.TransactionDB, true))
            {
                PreparaSQLGetPorCondicaoPagamento(oSQL, IDPVCondicaoPagamento);
                // The two columns IDPRODUTO and DESCRICAO are mapped into
                // ContainerPVExcecaoCondicaoPagamentoProduto objects.
                return oSQL.Open<ContainerPVExcecaoCondicaoPagamentoProduto>();
            }
        }
        public async Task<List<ContainerPVExcecaoCondicaoPagamentoProduto>> GetListPorCondicaoPagamentoAsync(long IDPVCondicaoPagamento)
        {
            using (ISQLQuery oSQL = Contexto.Util.SQLQueryNewInstance(this.TransactionDB, true))
            {
                PreparaSQLGetPorCondicaoPagamento(oSQL, IDPVCondicaoPagamento);
                // The result is awaited inside the using block, so the query is disposed only
                // after the rows have been read.
                return await oSQL.OpenAsync<ContainerPVExcecaoCondicaoPagamentoProduto>();
            }
        }
    }
}
