/*
 * Reads and writes RegraDescontoRegras rows, which tie a discount rule to a product class,
 * manufacturer, product, payment condition and branch. Most lookups fix IDREGRADESCONTO, match one
 * of class, manufacturer or product, require IDFILIAL either to equal a given branch or to be
 * null, and match IDPVCONDICAOPAGAMENTOVINCULO. Each lookup accepts ValidarVigencia, which appends
 * a clause requiring the row's validity window to contain the current timestamp. Saving, updating,
 * removing and fetching by id go through the AbstractDAO base.
 */
using CRM.DAO.interfaces;
using CRM.Entidades.entidades;
using System;
using System.Collections.Generic;
using System.Threading.Tasks;

namespace CRM.DAO.dao
{
    public class RegraDescontoRegrasDAO : AbstractDAO<RegraDescontoRegras>
    {
        public RegraDescontoRegrasDAO(ITransactionDB TransactionDB = null, DralaTraController Controller = null) : base(TransactionDB, Controller)
        {

        }

        /// <summary>
        /// Passes straight to the base SaveChanges; unlike RegraDAO.Salvar, no creation stamps are
        /// set.
        /// </summary>
        public void Salvar(RegraDescontoRegras item)
        {
            this.SaveChanges(item);
        }

        /// <summary>
        /// Returns the rows of one discount rule, DISTINCT over the listed columns; the id is
        /// written into the SQL text through String.Format.
        /// </summary>
        public List<RegraDescontoRegras> GetListPorRegraDesconto(long IDRegraDesconto)
        {

            using (ISQLQuery oSQL = Contexto.Util.SQLQueryNewInstance(TransactionDB))
            {
                oSQL.SQL = String.Format(@"SELECT DISTINCT IDREGRADESCONTO, IDREGRADESCONTOREGRAS, IDCLASSEDEPRODUTO, IDPVCONDICAOPAGAMENTO, IDPVCONDICAOPAGAMENTOVINCULO, IDFABRICANTE, IDPRODUTO, IDFILIAL FROM REGRADESCONTOREGRAS
                                                                WHERE IDREGRADESCONTO = {0}", IDRegraDesconto);

                return oSQL.Open<RegraDescontoRegras>();
            }
        }

        /// <summary>
        /// This async counterpart's column list omits IDREGRADESCONTOREGRAS, so the returned
        /// objects do not get their own key from this query.
        /// </summary>
        public async Task<List<RegraDescontoRegras>> GetListPorRegraDescontoAsync(long IDRegraDesconto)
        {
            using (ISQLQuery oSQL = Contexto.Util.SQLQueryNewInstance(TransactionDB))
            {
                oSQL.SQL = String.Format(@"SELECT DISTINCT IDREGRADESCONTO, IDCLASSEDEPRODUTO, IDPVCONDICAOPAGAMENTO, IDFABRICANTE, IDPVCONDICAOPAGAMENTOVINCULO, IDPRODUTO, IDFILIAL FROM REGRADESCONTOREGRAS
                                                                WHERE IDREGRADESCONTO = {0}", IDRegraDesconto);

                return await oSQL.OpenAsync<RegraDescontoRegras>();
            }
        }

        /// <summary>
        /// Manufacturer lookup: IDRegistrante is compared with IDFABRICANTE, and
        /// IDPVCondicaoPagamento with the IDPVCONDICAOPAGAMENTOVINCULO column, not
        /// IDPVCONDICAOPAGAMENTO. IDFILIAL IS NULL excludes every row tied to a branch.
        /// </summary>
        public async Task<List<RegraDescontoRegras>> GetListPorRegraDescontoRegistranteAsync(long IDRegraDesconto, long IDRegistrante, long IDPVCondicaoPagamento, bool ValidarVigencia = false)
        {
            using (ISQLQuery oSQL = Contexto.Util.SQLQueryNewInstance(TransactionDB))
            {
                // When ValidarVigencia is true, a null DATAINICIOVIGENCIA or DATAFIMVIGENCIA
                // becomes CURRENT_TIMESTAMP, so an open side never excludes the row. When it is
                // false, an empty string is inserted and the dates are ignored.
                oSQL.SQL = @"SELECT DISTINCT " + GetStringPersistableAttributes("RDR") + @" FROM REGRADESCONTOREGRAS RDR
                                                                WHERE RDR.IDREGRADESCONTO = @IDREGRADESCONTO
                                                                AND RDR.IDFABRICANTE = @IDREGISTRANTE
                                                                AND RDR.IDFILIAL IS NULL
                                                                " + (ValidarVigencia ? @" AND CURRENT_TIMESTAMP BETWEEN COALESCE(RDR.DATAINICIOVIGENCIA, CURRENT_TIMESTAMP) AND COALESCE(RDR.DATAFIMVIGENCIA, CURRENT_TIMESTAMP)" : "") + @"
                                                                AND RDR.IDPVCONDICAOPAGAMENTOVINCULO = @IDPVCONDICAOPAGAMENTOVINCULO";

                // Names given to ParamByName omit the @ used in the SQL text; IDREGISTRANTE is
                // only a parameter name, since the column it feeds is IDFABRICANTE.
                oSQL.ParamByName["IDREGRADESCONTO"] = IDRegraDesconto;
                oSQL.ParamByName["IDREGISTRANTE"] = IDRegistrante;
                oSQL.ParamByName["IDPVCONDICAOPAGAMENTOVINCULO"] = IDPVCondicaoPagamento;

                return await oSQL.OpenAsync<RegraDescontoRegras>();
            }
        }

        public async Task<List<RegraDescontoRegras>> GetListPorRegraDescontoRegistranteFilialAsync(long IDRegraDesconto, long IDRegistrante, long IDFilial, long IDPVCondicaoPagamento, bool ValidarVigencia = false)
        {
            using (ISQLQuery oSQL = Contexto.Util.SQLQueryNewInstance(TransactionDB))
            {
                oSQL.SQL = @"SELECT DISTINCT " + GetStringPersistableAttributes("RDR") + @" FROM REGRADESCONTOREGRAS RDR
                                                                WHERE RDR.IDREGRADESCONTO = @IDREGRADESCONTO
                                                                AND RDR.IDFABRICANTE = @IDREGISTRANTE
                                                                AND RDR.IDFILIAL = @IDFILIAL
                                                                " + (ValidarVigencia ? @" AND CURRENT_TIMESTAMP BETWEEN COALESCE(RDR.DATAINICIOVIGENCIA, CURRENT_TIMESTAMP) AND COALESCE(RDR.DATAFIMVIGENCIA, CURRENT_TIMESTAMP)" : "") + @"
                                                                AND RDR.IDPVCONDICAOPAGAMENTOVINCULO = @IDPVCONDICAOPAGAMENTOVINCULO";

                oSQL.ParamByName["IDREGRADESCONTO"] = IDRegraDesconto;
                oSQL.ParamByName["IDREGISTRANTE"] = IDRegistrante;
                oSQL.ParamByName["IDFILIAL"] = IDFilial;
                oSQL.ParamByName["IDPVCONDICAOPAGAMENTOVINCULO"] = IDPVCondicaoPagamento;

                return await oSQL.OpenAsync<RegraDescontoRegras>();
            }
        }

        /// <summary>
        /// Class counterpart of the manufacturer lookup: IDClaseProduto is matched against
        /// IDCLASSEDEPRODUTO, and only rows without a branch qualify.
        /// </summary>
        public async Task<List<RegraDescontoRegras>> GetListPorRegraDescontoClasseAsync(long IDRegraDesconto, long IDClaseProduto, long IDPVCondicaoPagamento, bool ValidarVigencia = false)
        {
            using (ISQLQuery oSQL = Contexto.Util.SQLQueryNewInstance(TransactionDB))
            {
                oSQL.SQL = @"SELECT DISTINCT " + GetStringPersistableAttributes("RDR") + @" FROM REGRADESCONTOREGRAS RDR
                                                                WHERE RDR.IDREGRADESCONTO = @IDREGRADESCONTO
                                                                AND RDR.IDCLASSEDEPRODUTO = @IDCLASSEDEPRODUTO
                                                                AND RDR.IDFILIAL IS NULL
                                                                " + (ValidarVigencia ? @" AND CURRENT_TIMESTAMP BETWEEN COALESCE(RDR.DATAINICIOVIGENCIA, CURRENT_TIMESTAMP) AND COALESCE(RDR.DATAFIMVIGENCIA, CURRENT_TIMESTAMP)" : "") + @"
                                                                AND RDR.IDPVCONDICAOPAGAMENTOVINCULO = @IDPVCONDICAOPAGAMENTOVINCULO";

                oSQL.ParamByName["IDREGRADESCONTO"] = IDRegraDesconto;
                oSQL.ParamByName["IDCLASSEDEPRODUTO"] = IDClaseProduto;
                oSQL.ParamByName["IDPVCONDICAOPAGAMENTOVINCULO"] = IDPVCondicaoPagamento;

                return await oSQL.OpenAsync<RegraDescontoRegras>();
            }
        }

        /// <summary>
        /// Class-plus-branch variant; all four parameters are bound by name before the query is
        /// opened.
        /// </summary>
        public async Task<List<RegraDescontoRegras>> GetListPorRegraDescontoClasseFilialAsync(long IDRegraDesconto, long IDClaseProduto, long IDFilial, long IDPVCondicaoPagamento, bool ValidarVigencia = false)
        {
            using (ISQLQuery oSQL = Contexto.Util.SQLQueryNewInstance(TransactionDB))
            {
                oSQL.SQL = @"SELECT DISTINCT " + GetStringPersistableAttributes("RDR") + @" FROM REGRADESCONTOREGRAS RDR
                                                                WHERE RDR.IDREGRADESCONTO = @IDREGRADESCONTO
                                                                AND RDR.IDCLASSEDEPRODUTO = @IDCLASSEDEPRODUTO
                                                                AND RDR.IDFILIAL = @IDFILIAL
                                                                " + (ValidarVigencia ? @" AND CURRENT_TIMESTAMP BETWEEN COALESCE(RDR.DATAINICIOVIGENCIA, CURRENT_TIMESTAMP) AND COALESCE(RDR.DATAFIMVIGENCIA, CURRENT_TIMESTAMP)" : "") + @"
                                                                AND RDR.IDPVCONDICAOPAGAMENTOVINCULO = @IDPVCONDICAOPAGAMENTOVINCULO";

                oSQL.ParamByName["IDREGRADESCONTO"] = IDRegraDesconto;
                oSQL.ParamByName["IDCLASSEDEPRODUTO"] = IDClaseProduto;
                oSQL.ParamByName["IDFILIAL"] = IDFilial;
                oSQL.ParamByName["IDPVCONDICAOPAGAMENTOVINCULO"] = IDPVCondicaoPagamento;

                return await oSQL.OpenAsync<RegraDescontoRegras>();
            }
        }

        /// <summary>
        /// Hands both the new and the previous state to the base Update, which decides how the old
        /// copy is used.
        /// </summary>
        public void Atualizar(RegraDescontoRegras regraDescontoRegra, RegraDescontoRegras regraDescontoRegraOld)
        {
            Update(regraDescontoRegra, regraDescontoRegraOld);
        }

        /// <summary>
        /// Product-plus-branch variant: IDPRODUTO must match exactly and IDFILIAL must equal the
        /// given branch.
        /// </summary>
        public async Task<List<RegraDescontoRegras>> GetListPorRegraDescontoProdutoFilialAsync(long IDRegraDesconto, long IDProduto, long IDFilial, long IDPVCondicaoPagamento, bool ValidarVigencia = false)
        {
            using (ISQLQuery oSQL = Contexto.Util.SQLQueryNewInstance(TransactionDB))
            {
                oSQL.SQL = @"SELECT DISTINCT " + GetStringPersistableAttributes("RDR") + @" FROM REGRADESCONTOREGRAS RDR
                                                                WHERE RDR.IDREGRADESCONTO = @IDREGRADESCONTO
                                                                AND RDR.IDPRODUTO = @IDPRODUTO
                                                                AND RDR.IDFILIAL = @IDFILIAL
                                                                " + (ValidarVigencia ? @" AND CURRENT_TIMESTAMP BETWEEN COALESCE(RDR.DATAINICIOVIGENCIA, CURRENT_TIMESTAMP) AND COALESCE(RDR.DATAFIMVIGENCIA, CURRENT_TIMESTAMP)" : "") + @"
                                                                AND RDR.IDPVCONDICAOPAGAMENTOVINCULO = @IDPVCONDICAOPAGAMENTOVINCULO";

                oSQL.ParamByName["IDREGRADESCONTO"] = IDRegraDesconto;
                oSQL.ParamByName["IDPRODUTO"] = IDProduto;
                oSQL.ParamByName["IDFILIAL"] = IDFilial;
                oSQL.ParamByName["IDPVCONDICAOPAGAMENTOVINCULO"] = IDPVCondicaoPagamento;

                return await oSQL.OpenAsync<RegraDescontoRegras>();
            }
        }

        /// <summary>
        /// Product variant that keeps only rows with no branch.
        /// </summary>
        public async Task<List<RegraDescontoRegras>> GetListPorRegraDescontoProdutoAsync(long IDRegraDesconto, long IDProduto, long IDPVCondicaoPagamento, bool ValidarVigencia = false)
        {
            using (ISQLQuery oSQL = Contexto.Util.SQLQueryNewInstance(TransactionDB))
            {
                oSQL.SQL = @"SELECT DISTINCT " + GetStringPersistableAttributes("RDR") + @" FROM REGRADESCONTOREGRAS RDR
                                                                WHERE RDR.IDREGRADESCONTO = @IDREGRADESCONTO
                                                                AND RDR.IDPRODUTO = @IDPRODUTO
                                                                AND RDR.IDFILIAL IS NULL
                                                                " + (ValidarVigencia ? @" AND CURRENT_TIMESTAMP BETWEEN COALESCE(RDR.DATAINICIOVIGENCIA, CURRENT_TIMESTAMP) AND COALESCE(RDR.DATAFIMVIGENCIA, CURRENT_TIMESTAMP)" : "") + @"
                                                                AND RDR.IDPVCONDICAOPAGAMENTOVINCULO = @IDPVCONDICAOPAGAMENTOVINCULO";

                oSQL.ParamByName["IDREGRADESCONTO"] = IDRegraDesconto;
                oSQL.ParamByName["IDPRODUTO"] = IDProduto;
                oSQL.ParamByName["IDPVCONDICAOPAGAMENTOVINCULO"] = IDPVCondicaoPagamento;

                return await oSQL.OpenAsync<RegraDescontoRegras>();
            }
        }

        /// <summary>
        /// Unlike the lookups above, this matches IDPVCONDICAOPAGAMENTO rather than the VINCULO
        /// column, and it treats manufacturer, class and product as optional, since a NULL in the
        /// row's column matches any argument. A null argument binds NULL, and a comparison with
        /// NULL is never true in SQL, so only rows whose column is NULL then match. Branch-specific
        /// rows are always excluded.
        /// </summary>
        public async Task<List<RegraDescontoRegras>> GetListPorRegraDescontoCondicaoPagamentoAsync(long IDRegraDesconto,long IDPVCondicaoPagamento,long? IDClasseDeProduto = null, long? IDFabricante = null, long? IDProduto = null, bool ValidarVigencia = false)
        {
            using (ISQLQuery oSQL = Contexto.Util.SQLQueryNewInstance(TransactionDB))
            {
                // ORDER BY IDPRODUTO with LIMIT 1 yields at most one row, so the list has zero or
                // one element. Which of several matches is kept depends on where the database
                // sorts NULL product ids.
                oSQL.SQL = @"SELECT DISTINCT IDREGRADESCONTO, IDCLASSEDEPRODUTO, IDPVCONDICAOPAGAMENTO, IDFABRICANTE, IDPRODUTO, IDFILIAL FROM REGRADESCONTOREGRAS
                                                                WHERE IDREGRADESCONTO = @IDREGRADESCONTO
                                                                AND IDPVCONDICAOPAGAMENTO = @IDPVCONDICAOPAGAMENTO
                                                                " + (ValidarVigencia ? @" AND CURRENT_TIMESTAMP BETWEEN COALESCE(DATAINICIOVIGENCIA, CURRENT_TIMESTAMP) AND COALESCE(DATAFIMVIGENCIA, CURRENT_TIMESTAMP)" : "") + @"
                                                                AND (IDFABRICANTE = @IDFABRICANTE OR IDFABRICANTE IS NULL)
                                                                AND (IDCLASSEDEPRODUTO = @IDCLASSEDEPRODUTO OR IDCLASSEDEPRODUTO IS NULL)
                                                                AND (IDPRODUTO = @IDPRODUTO OR IDPRODUTO IS NULL)
                                                                AND IDFILIAL IS NULL 
                                                                ORDER BY IDPRODUTO 
                                                                LIMIT 1 ";

                // Example: with IDProduto 7, IDClasseDeProduto 3 and IDFabricante null, a row
                // (produto 7, classe null, fabricante null) matches. A row (produto null, classe
                // 3, fabricante 5) does not, because 5 = NULL is not true.
                oSQL.ParamByName["IDREGRADESCONTO"] = IDRegraDesconto;
                oSQL.ParamByName["IDPVCONDICAOPAGAMENTO"] = IDPVCondicaoPagamento;
                oSQL.ParamByName["IDFABRICANTE"] = IDFabricante;
                oSQL.ParamByName["IDCLASSEDEPRODUTO"] = IDClasseDeProduto;
                oSQL.ParamByName["IDPRODUTO"] = IDProduto;

                return await oSQL.OpenAsync<RegraDescontoRegras>();
            }
        }

        /// <summary>
        /// The argument goes to the base Remove as the id of a single row; no filtering by
        /// IDREGRADESCONTO happens here.
        /// </summary>
        public void RemovePorRegraDesconto(long IDRegraDescontoRegras)
        {
            Remove(IDRegraDescontoRegras);
        }

        /// <summary>
        /// Generic async fetch by primary key through the base class.
        /// </summary>
        public async Task<RegraDescontoRegras> GetAsync(long ID)
        {
            return await GetGenericAsync(ID);
        }
    }
}
