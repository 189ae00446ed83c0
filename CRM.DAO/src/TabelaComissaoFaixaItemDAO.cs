/*
 * Reads commission bracket items, which are percentage rows tied to a commission bracket, for
 * commission lookups and edit checks. It picks the item whose discount range, or discount and
 * volume ranges, covers a value. It checks whether another in-force item already uses a product or
 * product class, and it lists items by commission table or by product class. Every method follows
 * one pattern: it opens a query bound to the DAO's TransactionDB, sets the SQL text and the named
 * parameters, and maps the rows to TabelaComissaoFaixaItem. The query is disposed when its using
 * block ends. The methods share no state beyond what the base class holds.
 */
using System.Collections.Generic;
using CRM.DAO;
using CRM.DAO.interfaces;
using CRM.Entidades;
using CRM.Entidades.entidades;

namespace CRM.DAO.dao
{
    /// <summary>
    /// Inherits TransactionDB, Contexto and GetStringPersistableAttributes from AbstractDAO; this
    /// class adds only custom queries and no Get/Salvar/Remover wrappers.
    /// </summary>
    public class TabelaComissaoFaixaItemDAO : AbstractDAO<TabelaComissaoFaixaItem>
    {
        /// <summary>
        /// Both arguments are optional and are passed on to the base class unchanged; this class
        /// does no setup of its own.
        /// </summary>
        public TabelaComissaoFaixaItemDAO(ITransactionDB TransactionDB = null, DralaTraController Controller = null)
            : base(TransactionDB, Controller)
        {

        }

        /// <summary>
        /// Finds the item of one bracket whose discount range holds PercentualDeDesconto, with both
        /// ends inclusive. With ranges 0–5 and 5–10, a value of 5 matches both rows, and there is
        /// no ORDER BY to decide which one is returned first.
        /// </summary>
        public TabelaComissaoFaixaItem GetPorDescontoByIDTabelaComissaoFaixaPercetualDesconto(long IDTabelaComissaoFaixa, decimal PercentualDeDesconto)
        {

            using (ISQLQuery qry = Contexto.Util.SQLQueryNewInstance(TransactionDB, true))
            {
                // Only these seven columns are read, so product, product class and
                // maximum-commission values are not filled from this query. The join to TCF only
                // filters on an ID that TCFI already carries.
                qry.SQL =
                    @"SELECT
	                                TCFI.IDTABELACOMISSAOFAIXAITEM,
	                                TCFI.IDTABELACOMISSAOFAIXA,
	                                TCFI.VOLUMEINICIAL,
	                                TCFI.VOLUMEFINAL,
	                                TCFI.DESCONTOINICIAL,
	                                TCFI.DESCONTOFINAL,
	                                TCFI.PERCOMISSAO
                                FROM
	                                TABELACOMISSAOFAIXAITEM TCFI
                                JOIN TABELACOMISSAOFAIXA TCF ON TCF.IDTABELACOMISSAOFAIXA = TCFI.IDTABELACOMISSAOFAIXA
                                WHERE
	                                TCF.IDTABELACOMISSAOFAIXA = @IDTABELACOMISSAOFAIXA
	                                AND TCFI.DESCONTOINICIAL <= @PERCENTUALDEDESCONTO
	                                AND TCFI.DESCONTOFINAL >= @PERCENTUALDEDESCONTO";

                qry.ParamByName["IDTABELACOMISSAOFAIXA"] = IDTabelaComissaoFaixa;
                qry.ParamByName["PERCENTUALDEDESCONTO"] = PercentualDeDesconto;

                // When no range covers the value, the result is whatever OpenFirstOrDefault yields
                // for an empty set. Callers should test it the way the method below does, with a
                // comparison to null.
                return qry.OpenFirstOrDefault<TabelaComissaoFaixaItem>();
            }
        }

        /// <summary>
        /// Returns true when some other item, not the one whose ID is passed, is tied to the same
        /// product or the same product class and sits in a bracket in force today. Either match is
        /// enough: for product 7 and class 3, an item with class 3 and product 9 still counts.
        /// </summary>
        public bool VerificaSeJaexisteProdutoOuClasseDeProdutoParaComissao(long iDProduto, long iDClasseDeProduto, long IDTabelaComissaoFaixaItem)
        {
            using (ISQLQuery qry = Contexto.Util.SQLQueryNewInstance(TransactionDB, true))
            {
                // The concatenated description columns are only selected; the method checks
                // existence alone. A bracket with a null DATAFIMVIGENCIA is treated as open-ended,
                // because COALESCE turns the end into today.
                qry.SQL =
                    @" SELECT C.IDTABELACOMISSAO,
	                                    CF.IDTABELACOMISSAOFAIXA,
	                                    CFI.IDTABELACOMISSAOFAIXAITEM,
	                                    CFI.IDPRODUTO || ' - ' || P.DESCRICAO AS PRODUTO,
	                                    CFI.IDCLASSEDEPRODUTO || ' - ' || CP.DESCRICAO AS CLASSEDEPRUDTO,
	                                    CFI.PERCOMISSAO,
	                                    CFI.PERMAXCOMISSAO
	                                    FROM TABELACOMISSAOFAIXAITEM CFI
	                                        INNER JOIN TABELACOMISSAOFAIXA CF ON CF.IDTABELACOMISSAOFAIXA = CFI.IDTABELACOMISSAOFAIXA
	                                        INNER JOIN TABELACOMISSAO C ON C.IDTABELACOMISSAO = CF.IDTABELACOMISSAO
	                                        LEFT JOIN PRODUTO P ON P.IDPRODUTO = CFI.IDPRODUTO
	                                        LEFT JOIN CLASSEDEPRODUTO CP ON CP.IDCLASSEDEPRODUTO = CFI.IDCLASSEDEPRODUTO
	                                    WHERE (CFI.IDCLASSEDEPRODUTO = @IDCLASSEDEPRODUTO OR CFI.IDPRODUTO = @IDPRODUTO)
                                        AND CURRENT_DATE BETWEEN CF.DATAINICIOVIGENCIA AND COALESCE(CF.DATAFIMVIGENCIA, CURRENT_DATE)
                                        AND CFI.IDTABELACOMISSAOFAIXAITEM <> @IDTABELACOMISSAOFAIXAITEM";

                qry.ParamByName["IDPRODUTO"] = iDProduto;
                qry.ParamByName["IDCLASSEDEPRODUTO"] = iDClasseDeProduto;
                qry.ParamByName["IDTABELACOMISSAOFAIXAITEM"] = IDTabelaComissaoFaixaItem;

                // Any mapped row means a conflict. Only whether a row exists matters, not which
                // row it is.
                return qry.OpenFirstOrDefault<TabelaComissaoFaixaItem>() != null;
            }
        }

        /// <summary>
        /// Returns every item of every bracket of the commission table, with no date filter.
        /// GetStringPersistableAttributes("TCFI") builds the column list qualified with the TCFI
        /// alias, so it matches the FROM clause.
        /// </summary>
        public List<TabelaComissaoFaixaItem> GetPorIDTabelaComissao(long ID)
        {
            using (ISQLQuery qry = Contexto.Util.SQLQueryNewInstance(TransactionDB, true))
            {
                qry.SQL =
                $@"SELECT {GetStringPersistableAttributes("TCFI")} FROM TABELACOMISSAOFAIXAITEM TCFI
	                                    INNER JOIN TABELACOMISSAOFAIXA TCF ON TCF.IDTABELACOMISSAOFAIXA = TCFI.IDTABELACOMISSAOFAIXA
	                                    INNER JOIN TABELACOMISSAO TC ON TC.IDTABELACOMISSAO = TCF.IDTABELACOMISSAO
	                                    WHERE TC.IDTABELACOMISSAO = @IDTABELACOMISSAO";

                qry.ParamByName["IDTABELACOMISSAO"] = ID;

                return qry.Open<TabelaComissaoFaixaItem>();
            }
        }

        /// <summary>
        /// Same lookup as the discount-only version, but the volume must also fall inside the
        /// item's inclusive volume range. Discount 3 with volume 500 matches an item of 0–5 % and
        /// 100–1000, but not one of 0–5 % and 1000–2000.
        /// </summary>
        public TabelaComissaoFaixaItem GetPorDescontoEVolumeByIDTabelaComissaoFaixaPercetualDesconto(long IDTabelaComissaoFaixa, decimal PercentualDeDesconto, decimal Volume)
        {

            using (ISQLQuery qry = Contexto.Util.SQLQueryNewInstance(TransactionDB, true))
            {
                qry.SQL =
                    @"SELECT
	                                TCFI.IDTABELACOMISSAOFAIXAITEM,
	                                TCFI.IDTABELACOMISSAOFAIXA,
	                                TCFI.VOLUMEINICIAL,
	                                TCFI.VOLUMEFINAL,
	                                TCFI.DESCONTOINICIAL,
	                                TCFI.DESCONTOFINAL,
	                                TCFI.PERCOMISSAO
                                FROM
	                                TABELACOMISSAOFAIXAITEM TCFI
                                JOIN TABELACOMISSAOFAIXA TCF ON TCF.IDTABELACOMISSAOFAIXA = TCFI.IDTABELACOMISSAOFAIXA
                                WHERE
	                                TCF.IDTABELACOMISSAOFAIXA = @IDTABELACOMISSAOFAIXA
	                                AND TCFI.DESCONTOINICIAL <= @PERCENTUALDEDESCONTO
	                                AND TCFI.DESCONTOFINAL >= @PERCENTUALDEDESCONTO
                                    AND TCFI.VOLUMEINICIAL <= @VOLUME
	                                AND TCFI.VOLUMEFINAL >= @VOLUME";

                qry.ParamByName["IDTABELACOMISSAOFAIXA"] = IDTabelaComissaoFaixa;
                qry.ParamByName["PERCENTUALDEDESCONTO"] = PercentualDeDesconto;
                qry.ParamByName["VOLUME"] = Volume;

                return qry.OpenFirstOrDefault<TabelaComissaoFaixaItem>();
            }
        }

        /// <summary>
        /// Lists the items of the product class's brackets in the given commission table, where
        /// both the table and the bracket are in force today and an open end date counts as in
        /// force. TIPOFAIXA comes from the bracket, not the item.
        /// </summary>
        public List<TabelaComissaoFaixaItem> FindFaixas(long idClasseProduto, long idTabelaComissao)
        {
            using (ISQLQuery qry = Contexto.Util.SQLQueryNewInstance(TransactionDB, true))
            {
                qry.SQL =
                    @"
                           SELECT TCFI.IDTABELACOMISSAOFAIXAITEM AS IDTABELACOMISSAOFAIXAITEM,
                                  TCFI.IDTABELACOMISSAOFAIXA AS IDTABELACOMISSAOFAIXA,
                                  TCFI.VOLUMEINICIAL AS VOLUMEINICIAL,
                                  TCFI.VOLUMEFINAL AS VOLUMEFINAL,
                                  TCFI.DESCONTOINICIAL AS DESCONTOINICIAL,
                                  TCFI.DESCONTOFINAL AS DESCONTOFINAL,
                                  TCFI.PERCOMISSAO AS PERCOMISSAO,
                                  TCF.TIPOFAIXA
                            FROM TABELACOMISSAO TC
                           INNER JOIN TABELACOMISSAOFAIXA TCF ON TCF.IDTABELACOMISSAO = TC.IDTABELACOMISSAO
                           INNER JOIN TABELACOMISSAOFAIXAITEM TCFI ON TCFI.IDTABELACOMISSAOFAIXA = TCF.IDTABELACOMISSAOFAIXA
                           WHERE CURRENT_DATE BETWEEN DATE(TC.DATAINICIOVIGENCIA) AND COALESCE(TC.DATAFIMVIGENCIA, CURRENT_DATE)
                             AND CURRENT_DATE BETWEEN DATE(TCF.DATAINICIOVIGENCIA) AND COALESCE(TCF.DATAFIMVIGENCIA, CURRENT_DATE)
                             AND TCF.IDCLASSEDEPRODUTO = @IDCLASSEDEPRODUTO
                             AND TC.IDTABELACOMISSAO = @IDTABELACOMISSAO
                           ORDER BY CASE WHEN TCF.TIPOFAIXA = 1
                                         THEN TCFI.DESCONTOINICIAL
                                         ELSE TCFI.VOLUMEINICIAL
                                    END";                

                qry.ParamByName["IDCLASSEDEPRODUTO"] = idClasseProduto;
                qry.ParamByName["IDTABELACOMISSAO"] = idTabelaComissao;

                return qry.Open<TabelaComissaoFaixaItem>();
            }
        }

        /// <summary>
        /// Returns one item of the bracket tied to the product class or to the product. If one row
        /// matches the class and another matches the product, the query does not say which comes
        /// first. There is no date filter here.
        /// </summary>
        public TabelaComissaoFaixaItem GetPorIDClasseProdutoOuIDProdutoByIDTabelaComissaoFaixaProporcinal(long IDTabelaComissaoFaixa, long IDClasseDeProduto, long IDProduto)
        {

            using (ISQLQuery qry = Contexto.Util.SQLQueryNewInstance(TransactionDB, true))
            {
                qry.SQL =
                    $@"SELECT
	                                {GetStringPersistableAttributes("TCFI")}
                                FROM
	                                TABELACOMISSAOFAIXAITEM TCFI
                                INNER JOIN TABELACOMISSAOFAIXA TCF ON TCF.IDTABELACOMISSAOFAIXA = TCFI.IDTABELACOMISSAOFAIXA
                                WHERE
	                                TCF.IDTABELACOMISSAOFAIXA = @IDTABELACOMISSAOFAIXA
                                    AND (TCFI.IDCLASSEDEPRODUTO = @IDCLASSEDEPRODUTO
                                        OR TCFI.IDPRODUTO = @IDPRODUTO)";

                qry.ParamByName["IDTABELACOMISSAOFAIXA"] = IDTabelaComissaoFaixa;
                qry.ParamByName["IDCLASSEDEPRODUTO"] = IDClasseDeProduto;
                qry.ParamByName["IDPRODUTO"] = IDProduto;

                return qry.OpenFirstOrDefault<TabelaComissaoFaixaItem>();
            }
        }
    }
}
