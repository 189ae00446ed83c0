/*
 * Reads commission-table bands. One query finds bands currently in force that match a product or a
 * product class. The other lists every band of one commission table. Both bind named parameters
 * and map rows onto TabelaComissaoFaixa.
 */
using System;
using System.Collections.Generic;
using CRM.Entidades.entidades;
using CRM.DAO.interfaces;

namespace CRM.DAO.dao
{
    public class TabelaComissaoFaixaDAO : AbstractDAO<TabelaComissaoFaixa>
    {
        public TabelaComissaoFaixaDAO(ITransactionDB TransactionDB = null, DralaTraController Controller = null) : base(TransactionDB, Controller) { }

        /// <summary>
        /// A band counts as current when today falls within both its own validity range and its
        /// table's range. A null end is replaced by today, so the range stays open. The inner join
        /// to items excludes a band with no items, even if its own class matches. There is no
        /// DISTINCT, so a band with two matching items is returned twice.
        /// </summary>
        public List<TabelaComissaoFaixa> GetVigenteByIDClasseProdutoOuIDProduto(Int64 IDClasseProduto, Int64 IDProduto)
        {
            using (ISQLQuery oSQL = Util.SQLQueryNewInstance(TransactionDB))
            {
                oSQL.SQL = $@"SELECT
                                    TCF.IDTABELACOMISSAOFAIXA,
                                    TCF.IDTABELACOMISSAO,
                                    TCF.IDCLASSEDEPRODUTO,
                                    TCF.DESCRICAO,
                                    TCF.TIPOFAIXA,
                                    TCF.DATAINICIOVIGENCIA,
                                    TCF.DATAFIMVIGENCIA
                                FROM
                                    TABELACOMISSAOFAIXA TCF
									INNER JOIN TABELACOMISSAOFAIXAITEM TCFI ON TCF.IDTABELACOMISSAOFAIXA = TCFI.IDTABELACOMISSAOFAIXA
									INNER JOIN TABELACOMISSAO TC ON TCF.IDTABELACOMISSAO = TC.IDTABELACOMISSAO
                                WHERE
                                    CURRENT_DATE BETWEEN TCF.DATAINICIOVIGENCIA AND COALESCE( TCF.DATAFIMVIGENCIA, CURRENT_DATE )
                                    AND CURRENT_DATE BETWEEN TC.DATAINICIOVIGENCIA AND COALESCE( TC.DATAFIMVIGENCIA, CURRENT_DATE )
                                    AND (TCF.IDCLASSEDEPRODUTO = @IDCLASSEPRODUTO OR TCFI.IDCLASSEDEPRODUTO = @IDCLASSEPRODUTO OR TCFI.IDPRODUTO = @IDPRODUTO)";

                // IDCLASSEPRODUTO is used twice in the SQL, once against the band and once against
                // its items, and one binding fills both.
                oSQL.ParamByName["IDCLASSEPRODUTO"] = IDClasseProduto;
                oSQL.ParamByName["IDPRODUTO"] = IDProduto;

                return oSQL.Open<TabelaComissaoFaixa>();
            }
        }

        /// <summary>
        /// Joins TABELACOMISSAO only to filter by its id. No validity check is applied, so expired
        /// bands are included.
        /// </summary>
        public List<TabelaComissaoFaixa> GetPorIDTabelaComissao(long ID)
        {
            using (ISQLQuery oSQL = Util.SQLQueryNewInstance(TransactionDB))
            {
                oSQL.SQL = $@"SELECT {GetStringPersistableAttributes("TCF")} FROM TABELACOMISSAOFAIXA TCF
	                                    INNER JOIN TABELACOMISSAO TC ON TC.IDTABELACOMISSAO = TCF.IDTABELACOMISSAO
	                                    WHERE TC.IDTABELACOMISSAO = @IDTABELACOMISSAO";

                oSQL.ParamByName["IDTABELACOMISSAO"] = ID;

                return oSQL.Open<TabelaComissaoFaixa>();
            }
        }
    }
}
