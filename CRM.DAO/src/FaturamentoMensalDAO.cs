/*
 * Sums, per product, the value still open on FATURAMENTOMENSAL rows of one branch, optionally
 * narrowed by IDSafra, product classes, registrant and business area, and maps each grouped row to
 * ContainerFaturamentoMensalCalculo. Filter values are formatted straight into the SQL text as AND
 * clauses ahead of the GROUP BY.
 */
using System.Collections.Generic;
using CRM.Entidades.entidades;
using CRM.DAO.interfaces;
using System.Collections.Generic;
using CRM.Entidades.container;

namespace CRM.DAO.dao {
    public class FaturamentoMensalDAO: AbstractDAO<Faturamentomensal> {

        public FaturamentoMensalDAO(ITransactionDB TransactionDB = null, DralaTraController Controller = null): base(TransactionDB, Controller) { }

        /// <summary>
        /// Each row contributes VALOR scaled by the unbilled, uncancelled share of QUANTIDADE,
        /// rounded to 2 decimals before summing. Example: VALOR 1000, QUANTIDADE 10, invoiced 3,
        /// cancelled 1 gives 1000 * 6 / 10 = 600.00.
        /// </summary>
        public List<ContainerFaturamentoMensalCalculo> GetProdutosEValores(List<long> IDsClasses, long? IDRegistrante, long IDFilial, long? IDSafra, long? IDAreaDeNegocio) {
            using (ISQLQuery oSQL = Contexto.Util.SQLQueryNewInstance(TransactionDB, true)) {
                oSQL.SQL = string.Format(@"SELECT FM.IDPRODUTO,
                                    SUM(ROUND(((FM.VALOR * (FM.QUANTIDADE - FM.QUANTIDADEFATURADA - FM.QUANTIDADECANCELADA))/FM.QUANTIDADE),2)) AS VALOR
	                            FROM FATURAMENTOMENSAL FM
                                INNER JOIN (SELECT DISTINCT IDPRODUTO FROM PRODUTOCLASSE) FC ON FM.IDPRODUTO = FC.IDPRODUTO
                                INNER JOIN PRODUTO P ON FM.IDPRODUTO = P.IDPRODUTO
	                            WHERE FM.IDFILIAL = {0} ", IDFilial);
                if (IDSafra.HasValue) {
                    oSQL.SQL += string.Format(" AND FM.IDSAFRA = {0} ", IDSafra);
                }
                // A null or empty list skips the class filter; the join on PRODUTOCLASSE already
                // keeps only products that have at least one class.
                if(IDsClasses != null && IDsClasses.Count > 0) {
                    oSQL.SQL += " AND EXISTS (SELECT 1 FROM PRODUTOCLASSE PC WHERE PC.IDPRODUTO = FM.IDPRODUTO AND PC.IDCLASSEDEPRODUTO IN (" + string.Join(", ", IDsClasses) + ")) ";
                }
                if (IDRegistrante.HasValue) {
                    oSQL.SQL += string.Format(" AND P.IDREGISTRANTE = {0} ", IDRegistrante);
                }
                if (IDAreaDeNegocio.HasValue) {
                    oSQL.SQL += string.Format(" AND FM.IDAREADENEGOCIO = {0} ", IDAreaDeNegocio);
                }
                // GROUP BY has to be appended last, because every optional filter is concatenated
                // onto the WHERE clause before it.
                oSQL.SQL += " GROUP BY FM.IDPRODUTO ";

                return oSQL.Open<ContainerFaturamentoMensalCalculo>();
            }
        }

    } // Final da Classe
} // Final do Namespace
