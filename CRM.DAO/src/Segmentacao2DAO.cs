/*
 * Serves Segmentacao2 records and the discount bands (FaixaDescontoSegmentacao) that a
 * segmentation approval uses. Get, exists, save and delete are handed to the AbstractDAO base, and
 * the lookup by partner and purchase profile builds its WHERE clause from whichever filters are
 * given. The four band queries share one shape: each band is joined through its process step to
 * the process and to that process's payment conditions. A band is kept only when the process has
 * the right approval flag set and both the band and the payment condition are in force today. The
 * queries differ only in which flag they check and whether they also fix a step or a product
 * class.
 */
using CRM.DAO.interfaces;
using CRM.Entidades.entidades;
using System;
using System.Collections.Generic;
using System.Threading.Tasks;

namespace CRM.DAO.dao
{
    public class Segmentacao2DAO : AbstractDAO<Segmentacao2>
    {
        #region Construtores
        public Segmentacao2DAO(ITransactionDB TransactionDB = null, DralaTraController Controller = null) : base(TransactionDB, Controller)
        {

        }
        #endregion

        public async Task<Segmentacao2> GetAsync(long IDSegmentacao2)
        {
            return await GetGenericAsync(IDSegmentacao2);
        }

        /// <summary>
        /// The probe entity passed to the base existence check has only idsegmentacao2 set; all its
        /// other fields keep their defaults.
        /// </summary>
        public async Task<bool> GetExistsAsync(long IDSegmentacao2)
        {
            return await GetGenericExistsAsync(new Segmentacao2()
            {
                idsegmentacao2 = IDSegmentacao2
            });
        }

        public void Salvar(Segmentacao2 Segmentacao2)
        {
            SaveChanges(Segmentacao2);
        }
        public void Excluir(long IDSegmentacao2)
        {
            base.Remove(IDSegmentacao2);
        }
        public async Task<Segmentacao2> GetSegmentacaoPorPerfilCompraAsync(long? IDPerfilComportamentoCompra, long? IDParceiro)
        {
            using (ISQLQuery oSQL = Contexto.Util.SQLQueryNewInstance(TransactionDB))
            {
                // The constant condition 1 = 1 lets each optional filter be appended with a
                // leading AND, with no need to track whether it is the first condition.
                oSQL.SQL = $@"SELECT IDSEGMENTACAO2,
                                     PERIODO,
                                     IDPARCEIRO,
                                     IDPERFILPOTENCIALECONOMICO,
                                     IDPERFILCOMPORTAMENTOCOMPRAS,
                                     VISITAS,
                                     IDGRUPOEMPRESARIAL,
                                     IDUSUARIO
                                FROM SEGMENTACAO2
                                WHERE 1 = 1 ";

                if (IDParceiro != null)
                {
                    oSQL.SQL += $" AND IDPARCEIRO = @IDPARCEIRO ";
                    oSQL.ParamByName["IDPARCEIRO"] = IDParceiro;
                }

                if (IDPerfilComportamentoCompra != null)
                {
                    oSQL.SQL += $" AND IDPERFILCOMPORTAMENTOCOMPRAS = @IDPERFILCOMPORTAMENTOCOMPRAS ";
                    oSQL.ParamByName["IDPERFILCOMPORTAMENTOCOMPRAS"] = IDPerfilComportamentoCompra;
                }

                return await oSQL.OpenFirstOrDefaultAsync<Segmentacao2>();
            }
        }
        /// <summary>
        /// Selects every column with *, unlike the explicit column list above. Returns the first
        /// row found for the partner, or the default when the partner has none. Without an ORDER
        /// BY, the choice among several rows for the same partner is up to the database.
        /// </summary>
        public Segmentacao2 GetSegmentacaoParaAprovacaoPedido(long IDParceiro)
        {
            using (var oSQL = Contexto.Util.SQLQueryNewInstance(TransactionDB))
            {
                oSQL.SQL = @"SELECT *
                                FROM SEGMENTACAO2
                                WHERE IDPARCEIRO = @IDPARCEIRO";
                oSQL.ParamByName["IDPARCEIRO"] = IDParceiro;

                return oSQL.OpenFirstOrDefault<Segmentacao2>();
            }
        }
        /// <summary>
        /// Returns the bands for one payment condition and annual billing potential, limited to
        /// processes whose PROCESSOAPROVACAOSEGMENTACAOFAIXADESCONTO flag is 1. Results are sorted
        /// by FAIXAINICIAL ascending, so callers get the bands from the lowest start value upward.
        /// </summary>
        public List<FaixaDescontoSegmentacao> GetListFaixaSegmentacao(long IDCondicaoDePagamento, long IDPotencialFaturamentoAnual)
        {
            using (var oSQL = Contexto.Util.SQLQueryNewInstance(TransactionDB))
            {
                // COALESCE turns a null process flag into 0, so a process with no flag set is
                // excluded. BETWEEN is inclusive: a band whose INICIOVIGENCIA and FIMVIGENCIA both
                // equal today still counts. A null DATAFIMVIGENCIA on the payment condition is
                // replaced by today, which makes that condition open-ended. A null FIMVIGENCIA on
                // the band makes the comparison unknown, and the row is dropped.
                oSQL.SQL = @"SELECT FAIXADESCONTOSEGMENTACAO.*
                                FROM FAIXADESCONTOSEGMENTACAO 
                                   INNER JOIN ETAPAPROCESSO USING (IDETAPAPROCESSO)
                                   INNER JOIN PROCESSO USING (IDPROCESSO)
                                   INNER JOIN CONDICAODEPAGAMENTOPROCESSO USING (IDPROCESSO)
                                WHERE COALESCE(PROCESSO.PROCESSOAPROVACAOSEGMENTACAOFAIXADESCONTO, 0) = 1
                                  AND FAIXADESCONTOSEGMENTACAO.IDPOTENCIALFATURAMENTOANUAL = @IDPOTENCIALFATURAMENTOANUAL
                                  AND CURRENT_DATE BETWEEN FAIXADESCONTOSEGMENTACAO.INICIOVIGENCIA AND FAIXADESCONTOSEGMENTACAO.FIMVIGENCIA
                                  AND CONDICAODEPAGAMENTOPROCESSO.IDCONDICAODEPAGAMENTO = @IDCONDICAODEPAGAMENTO
                                  AND CURRENT_DATE BETWEEN CONDICAODEPAGAMENTOPROCESSO.DATAINICIOVIGENCIA AND COALESCE(CONDICAODEPAGAMENTOPROCESSO.DATAFIMVIGENCIA, CURRENT_DATE)
                                ORDER BY FAIXAINICIAL";
                oSQL.ParamByName["IDPOTENCIALFATURAMENTOANUAL"] = IDPotencialFaturamentoAnual;
                oSQL.ParamByName["IDCONDICAODEPAGAMENTO"] = IDCondicaoDePagamento;

                return oSQL.Open<FaixaDescontoSegmentacao>();
            }
        }
        /// <summary>
        /// Uses the same joins and date rules as GetListFaixaSegmentacao, with two differences: the
        /// process must have the PROCESSOAPROVACAOSEGMENTACAOCLASSEDEPRODUTO flag instead, and the
        /// band must belong to the given product class.
        /// </summary>
        public List<FaixaDescontoSegmentacao> GetListFaixaSegmentacaoClasseProduto(long IDCondicaoDePagamento, long IDPotencialFaturamentoAnual,
                                                                                   long IDClasseDeProduto)
        {
            using (var oSQL = Contexto.Util.SQLQueryNewInstance(TransactionDB))
            {
                oSQL.SQL = @"SELECT FAIXADESCONTOSEGMENTACAO.*
                                FROM FAIXADESCONTOSEGMENTACAO 
                                   INNER JOIN ETAPAPROCESSO USING (IDETAPAPROCESSO)
                                   INNER JOIN PROCESSO USING (IDPROCESSO)
                                   INNER JOIN CONDICAODEPAGAMENTOPROCESSO USING (IDPROCESSO)
                                WHERE COALESCE(PROCESSO.PROCESSOAPROVACAOSEGMENTACAOCLASSEDEPRODUTO, 0) = 1
                                  AND FAIXADESCONTOSEGMENTACAO.IDPOTENCIALFATURAMENTOANUAL = @IDPOTENCIALFATURAMENTOANUAL
                                  AND FAIXADESCONTOSEGMENTACAO.IDCLASSEDEPRODUTO = @IDCLASSEDEPRODUTO
                                  AND CURRENT_DATE BETWEEN FAIXADESCONTOSEGMENTACAO.INICIOVIGENCIA AND FAIXADESCONTOSEGMENTACAO.FIMVIGENCIA
                                  AND CONDICAODEPAGAMENTOPROCESSO.IDCONDICAODEPAGAMENTO = @IDCONDICAODEPAGAMENTO
                                  AND CURRENT_DATE BETWEEN CONDICAODEPAGAMENTOPROCESSO.DATAINICIOVIGENCIA AND COALESCE(CONDICAODEPAGAMENTOPROCESSO.DATAFIMVIGENCIA, CURRENT_DATE)
                                ORDER BY FAIXAINICIAL";
                oSQL.ParamByName["IDPOTENCIALFATURAMENTOANUAL"] = IDPotencialFaturamentoAnual;
                oSQL.ParamByName["IDCONDICAODEPAGAMENTO"] = IDCondicaoDePagamento;
                oSQL.ParamByName["IDCLASSEDEPRODUTO"] = IDClasseDeProduto;

                return oSQL.Open<FaixaDescontoSegmentacao>();
            }
        }

        /// <summary>
        /// Works like GetListFaixaSegmentacao but also fixes the process step. The step filter is
        /// on ETAPAPROCESSO, which the USING join ties to the band's IDETAPAPROCESSO, so only bands
        /// of that step are returned.
        /// </summary>
        public List<FaixaDescontoSegmentacao> GetListFaixaSegmentacaoEtapa(long IDCondicaoDePagamento, long IDPotencialFaturamentoAnual, long IDEtapaProcesso)
        {
            using (var oSQL = Contexto.Util.SQLQueryNewInstance(TransactionDB))
            {
                oSQL.SQL = @"SELECT FAIXADESCONTOSEGMENTACAO.*
                                FROM FAIXADESCONTOSEGMENTACAO 
                                   INNER JOIN ETAPAPROCESSO USING (IDETAPAPROCESSO)
                                   INNER JOIN PROCESSO USING (IDPROCESSO)
                                   INNER JOIN CONDICAODEPAGAMENTOPROCESSO USING (IDPROCESSO)
                                WHERE COALESCE(PROCESSO.PROCESSOAPROVACAOSEGMENTACAOFAIXADESCONTO, 0) = 1
                                  AND FAIXADESCONTOSEGMENTACAO.IDPOTENCIALFATURAMENTOANUAL = @IDPOTENCIALFATURAMENTOANUAL
                                  AND ETAPAPROCESSO.IDETAPAPROCESSO = @IDETAPAPROCESSO
                                  AND CURRENT_DATE BETWEEN FAIXADESCONTOSEGMENTACAO.INICIOVIGENCIA AND FAIXADESCONTOSEGMENTACAO.FIMVIGENCIA
                                  AND CONDICAODEPAGAMENTOPROCESSO.IDCONDICAODEPAGAMENTO = @IDCONDICAODEPAGAMENTO
                                  AND CURRENT_DATE BETWEEN CONDICAODEPAGAMENTOPROCESSO.DATAINICIOVIGENCIA AND COALESCE(CONDICAODEPAGAMENTOPROCESSO.DATAFIMVIGENCIA, CURRENT_DATE)
                                ORDER BY FAIXAINICIAL";
                oSQL.ParamByName["IDPOTENCIALFATURAMENTOANUAL"] = IDPotencialFaturamentoAnual;
                oSQL.ParamByName["IDCONDICAODEPAGAMENTO"] = IDCondicaoDePagamento;
                oSQL.ParamByName["IDETAPAPROCESSO"] = IDEtapaProcesso;

                return oSQL.Open<FaixaDescontoSegmentacao>();
            }
        }

        /// <summary>
        /// Combines the product-class flag and class filter of GetListFaixaSegmentacaoClasseProduto
        /// with the step filter of GetListFaixaSegmentacaoEtapa. Callers must pass the step id
        /// before the product class id, the reverse of the order in the method name.
        /// </summary>
        public List<FaixaDescontoSegmentacao> GetListFaixaSegmentacaoClasseProdutoEtapa(long IDCondicaoDePagamento, long IDPotencialFaturamentoAnual,
                                                                                   long IDEtapaProcesso, long IDClasseDeProduto)
        {
            using (var oSQL = Contexto.Util.SQLQueryNewInstance(TransactionDB))
            {
                oSQL.SQL = @"SELECT FAIXADESCONTOSEGMENTACAO.*
                                FROM FAIXADESCONTOSEGMENTACAO 
                                   INNER JOIN ETAPAPROCESSO USING (IDETAPAPROCESSO)
                                   INNER JOIN PROCESSO USING (IDPROCESSO)
                                   INNER JOIN CONDICAODEPAGAMENTOPROCESSO USING (IDPROCESSO)
                                WHERE COALESCE(PROCESSO.PROCESSOAPROVACAOSEGMENTACAOCLASSEDEPRODUTO, 0) = 1
                                  AND FAIXADESCONTOSEGMENTACAO.IDPOTENCIALFATURAMENTOANUAL = @IDPOTENCIALFATURAMENTOANUAL
                                  AND ETAPAPROCESSO.IDETAPAPROCESSO = @IDETAPAPROCESSO
                                  AND CURRENT_DATE BETWEEN FAIXADESCONTOSEGMENTACAO.INICIOVIGENCIA AND FAIXADESCONTOSEGMENTACAO.FIMVIGENCIA
                                  AND CONDICAODEPAGAMENTOPROCESSO.IDCONDICAODEPAGAMENTO = @IDCONDICAODEPAGAMENTO
                                  AND CURRENT_DATE BETWEEN CONDICAODEPAGAMENTOPROCESSO.DATAINICIOVIGENCIA AND COALESCE(CONDICAODEPAGAMENTOPROCESSO.DATAFIMVIGENCIA, CURRENT_DATE)
                                  AND FAIXADESCONTOSEGMENTACAO.IDCLASSEDEPRODUTO = @IDCLASSEDEPRODUTO
                                ORDER BY FAIXAINICIAL";
                // Each @ placeholder in the SQL has a matching ParamByName entry; a placeholder
                // added to the query needs its own entry here.
                oSQL.ParamByName["IDPOTENCIALFATURAMENTOANUAL"] = IDPotencialFaturamentoAnual;
                oSQL.ParamByName["IDCONDICAODEPAGAMENTO"] = IDCondicaoDePagamento;
                oSQL.ParamByName["IDETAPAPROCESSO"] = IDEtapaProcesso;
                oSQL.ParamByName["IDCLASSEDEPRODUTO"] = IDClasseDeProduto;

                return oSQL.Open<FaixaDescontoSegmentacao>();
            }
        }

    }
}
