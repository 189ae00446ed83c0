/*
 * Loads the credit proposals for an approval grid with one situation code, narrowed by optional
 * partner and validity-period filters and by the rows SP_PARCEIROPORUSUARIOHIERARQUIA returns for
 * the current user. The method first turns the optional parameter object into a string of extra
 * AND clauses. It then splices that string, the current user's ID and the situation into one SQL
 * text and opens it asynchronously into container rows.
 */
using System;
using System.Collections.Generic;
using System.Threading.Tasks;
using CRM.DAO.interfaces;
using CRM.Entidades;
using CRM.Entidades.container;

namespace CRM.DAO.dao {
    public class ContainerBuscaAprovacaoPropostaCreditoDAO : AbstractDAO<ContainerBuscaAprovacaoPropostaCredito> {
        /// <summary>
        /// Both arguments default to null and go straight to the base class, whose TransactionDB is
        /// the transaction the query below runs on.
        /// </summary>
        public ContainerBuscaAprovacaoPropostaCreditoDAO(ITransactionDB TransactionDB = null, DralaTraController Controller = null)
            : base(TransactionDB, Controller) { }
        public async Task<List<ContainerBuscaAprovacaoPropostaCredito>> GetListParaGridsPropostaCredito(ContainerBuscaAprovacaoPropostaCreditoParam ContainerBuscaAprovacaoPropostaCreditoParam, int situacao) {
            // Starts empty, so a null parameter object, or one with no values set, adds no filter
            // and only the situation test applies.
            string filterParam = string.Empty;

            if (ContainerBuscaAprovacaoPropostaCreditoParam != null) {
                if (ContainerBuscaAprovacaoPropostaCreditoParam.IDParceiro.HasValue) {
                    // Each clause begins with AND because it is spliced in after WHERE 1 = 1; for
                    // a partner ID of 7 this adds " AND P.IDPARCEIRO = 7 ".
                    filterParam += string.Format(" AND P.IDPARCEIRO = {0} ", ContainerBuscaAprovacaoPropostaCreditoParam.IDParceiro.Value);
                }
                if (ContainerBuscaAprovacaoPropostaCreditoParam.PeriodoInicial.HasValue) {
                    // The date is written as yyyy-MM-dd text and compared with DATE() of the
                    // column, so the time of day is ignored on both sides.
                    filterParam += " AND DATE(P.DATAINICIOVIGENCIA) >= '" + ContainerBuscaAprovacaoPropostaCreditoParam.PeriodoInicial.Value.ToString("yyyy-MM-dd") + "'";
                }
                if (ContainerBuscaAprovacaoPropostaCreditoParam.PeriodoFinal.HasValue) {
                    // The end bound tests DATAFIMVIGENCIA rather than the start column, so with
                    // both bounds given a proposal passes only when its whole validity range lies
                    // inside them.
                    filterParam += " AND DATE(P.DATAFIMVIGENCIA) <= '" + ContainerBuscaAprovacaoPropostaCreditoParam.PeriodoFinal.Value.ToString("yyyy-MM-dd") + "'";
                }
            }

            using (ISQLQuery oSQL = Contexto.Util.SQLQueryNewInstance(this.TransactionDB)) {
                // {0} is the current user's ID, and the inner join keeps only proposals whose
                // IDUSUARIO appears in the function's result. The left join through
                // PROPOSTACREDITOBLOQUEIOETAPA can yield one row per linked stage. DISTINCT drops
                // only rows equal in every column, so a proposal linked to stages with different
                // ORDEM values still appears once per stage.
                oSQL.SQL = string.Format(@"SELECT DISTINCT P.IDPROPOSTACREDITO,
                                     P.CODIGO,
                                     P.SITUACAO,
                                     P.IDPARCEIRO,
                                     P.IDCATEGORIACREDITO,
                                     P.DATAINICIOVIGENCIA,
                                     P.DATAFIMVIGENCIA,
                                     P.DATAVALIDADE,
                                     P.VALORSOLICITADO,
                                     P.VALORAPROVADO,
                                     P.VALORFINANCIADOBANCO,
                                     P.IDBANCOCOOPERATIVA,
                                     P.PERCENTUALFINANCIAMENTO,
                                     P.IDMODALIDADEFINANCIAMENTO,
                                     P.IDUSUARIO,
                                     P.DATACADASTRO,
                                     A.NOME AS DESCRICAOPARCEIRO,
                                     B.NOME AS NOMEUSUARIO,
                                     C.DESCRICAO AS MODALIDADEFINANCIAMENTO,
                                     D.DESCRICAO AS BANCO,
                                     E.ORIGEMCATEGORIA AS ORIGEMCATEGORIA,
                                     E.DESCRICAO AS CATEGORIACREDITO,
                                     E.TIPOINTEGRACAO AS TIPOINTEGRACAO,
                                     RE.ORDEM AS ETAPA
                                FROM PROPOSTACREDITO P 
                                LEFT JOIN PARCEIRO A ON P.IDPARCEIRO = A.IDPARCEIRO
                                LEFT JOIN USUARIO B ON P.IDUSUARIO = B.IDUSUARIO
                                INNER JOIN SP_PARCEIROPORUSUARIOHIERARQUIA({0}) SP ON SP.IDUSUARIO = P.IDUSUARIO
                                LEFT JOIN MODALIDADEFINANCIAMENTO C ON P.IDMODALIDADEFINANCIAMENTO = C.IDMODALIDADEFINANCIAMENTO
                                LEFT JOIN BANCOCOOPERATIVA D ON P.IDBANCOCOOPERATIVA = D.IDBANCOCOOPERATIVA
                                LEFT JOIN CATEGORIACREDITO E ON P.IDCATEGORIACREDITO = E.IDCATEGORIACREDITO
                                LEFT JOIN PROPOSTACREDITOBLOQUEIOETAPA PCBE ON P.IDPROPOSTACREDITO = PCBE.IDPROPOSTACREDITO 
				                LEFT JOIN REGRAETAPA RE ON PCBE.IDREGRAETAPA = RE.IDREGRAETAPA
                                WHERE 1 = 1  
                                {1} 
                                  AND P.SITUACAO = {2}
                                
                                ORDER BY P.IDPROPOSTACREDITO", Contexto.Instance.IDUsuario, filterParam, situacao);

                return await oSQL.OpenAsync<ContainerBuscaAprovacaoPropostaCredito>(false);
            }
        }
    }
}
