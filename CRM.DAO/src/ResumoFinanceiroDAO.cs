/*
 * Reads a partner's financial summary and its revenue and expense entries. Each method opens its
 * own query, writes the partner ID into the SQL, and maps the result onto ResumoFinanceiro or
 * Receita. The four GetLista methods over RESUMOFINANCEIRO each select a different column group
 * under renamed aliases, so the same entity type holds credits, titles, purchases or orders
 * depending on the call. Revenues and expenses both come from the RECEITA table and differ only in
 * which amount column is read and must be positive. The last two methods run identical SQL and
 * differ in returning a list or a single row.
 */
using CRM.DAO.dao;
using CRM.DAO.interfaces;
using CRM.Entidades.entidades;
using System.Collections.Generic;

namespace CRM.DAO.dao
{
    /// <summary>
    /// Data access for a partner's financial summary, built on AbstractDAO with ResumoFinanceiro as
    /// its entity.
    /// </summary>
    public class ResumoFinanceiroDAO : AbstractDAO<ResumoFinanceiro>
    {
        /// <summary>
        /// Both optional arguments are passed unchanged to AbstractDAO.
        /// </summary>
        public ResumoFinanceiroDAO(ITransactionDB TransactionDB = null, DralaTraController Controller = null)
            : base(TransactionDB, Controller)
        { }

        /// <summary>
        /// Adds up the payable, receivable and available-for-sale amounts across all of the
        /// partner's summary rows. An aggregate with no GROUP BY returns exactly one row; with no
        /// matching rows its sums are NULL.
        /// </summary>
        public List<ResumoFinanceiro> GetListaCreditos(long? IDParceiro)
        {
            // Each method creates and disposes its own query object, so the methods do not depend
            // on being called in any order.
            using (var lSql = Contexto.Util.SQLQueryNewInstance(TransactionDB, true))
            {
                lSql.SQL = $@"SELECT SUM(VALORTITULOSAPAGAR) AS VALORTITULOSAPAGAR,
                                     SUM(VALORTITULOSARECEBER) AS VALORTITULOSARECEBER,
                                     SUM(VALORDISPONIVELVENDA) AS VALORDISPONIVELVENDA
                                FROM RESUMOFINANCEIRO
                                WHERE IDPARCEIRO = {IDParceiro}";

                return lSql.Open<ResumoFinanceiro>();
            }
        }

        /// <summary>
        /// Returns the title statistics per summary row without adding them up. The aliases rename
        /// each column, for example NUMERODETITULOSVENCIDOS becomes VENCIDOSTITULOS, so several
        /// rows for one partner give several list entries.
        /// </summary>
        public List<ResumoFinanceiro> GetListaTitulos(long? IDParceiro)
        {
            using (var lSql = Contexto.Util.SQLQueryNewInstance(TransactionDB, true))
            {
                lSql.SQL = $@"SELECT MAIORANTECIPACAO AS MAIORANTECIPACAOTITULOS, 
                                     MAIORATRASODETITULO AS MAIORATRASOTITULOS, 
                                     NUMEROCHEQUESDEVOLVIDOS AS CHEQUESDEVOLVIDOSTITULOS, 
                                     NUMERODETITULOSATRASADOS AS ATRASADOTITULOS, 
                                     NUMERODETITULOSPENDENTES AS PENDENTESTITULOS,  
                                     NUMERODETITULOSPONTUAIS AS PONTUAISTITULOS, 
                                     NUMERODETITULOSVENCIDOS AS VENCIDOSTITULOS, 
                                     NUMEROTITULOSANTECIPADOS AS ANTECIPACAOTITULOS, 
                                     SALDODETITULOSARECEBER AS SALDOARECEBERTITULOS, 
                                     SALDODETITULOSVENCIDOS AS SALDOVENCIDOTITULOS
                                FROM RESUMOFINANCEIRO
                                WHERE IDPARCEIRO = {IDParceiro}";
                // Maps the aliased columns onto ResumoFinanceiro.
                return lSql.Open<ResumoFinanceiro>();
            }
        }

        /// <summary>
        /// Returns the purchase history fields: first, second-to-last, last, largest and largest
        /// accumulated purchase with their dates and values, plus the purchase count under the
        /// alias QUANTIDADECOMPRAS.
        /// </summary>
        public List<ResumoFinanceiro> GetListaCompras(long? IDParceiro)
        {
            using (var lSql = Contexto.Util.SQLQueryNewInstance(TransactionDB, true))
            {
                lSql.SQL = $@"SELECT DATAMAIORACUMULO AS DATAMAIORACUMULOCOMPRA, 
                                     DATAMAIORCOMPRA AS DATAMAIORCOMPRA, 
                                     DATAPENULTIMACOMPRA AS DATAPENULTIMACOMPRA, 
                                     DATAPRIMEIRACOMPRA AS DATAPRIMEIRACOMPRA, 
                                     DATAULTIMACOMPRA AS DATAULTIMACOMPRA,  
                                     NUMERODECOMPRAS AS QUANTIDADECOMPRAS,  
                                     VALORMAIORACUMULO AS VALORMAIORACUMULOCOMPRA, 
                                     VALORMAIORCOMPRA AS VALORMAIORCOMPRA, 
                                     VALORPENULTIMACOMPRA AS VALORPENULTIMACOMPRA, 
                                     VALORPRIMEIRACOMPRA AS VALORPRIMEIRACOMPRA, 	 
                                     VALORULTIMACOMPRA AS VALORULTIMACOMPRA
                                FROM RESUMOFINANCEIRO
                                WHERE IDPARCEIRO = {IDParceiro}";
                // Maps the aliased columns onto ResumoFinanceiro.
                return lSql.Open<ResumoFinanceiro>();
            }
        }

        /// <summary>
        /// Returns the same kind of history for orders: first, second-to-last, last and largest
        /// order dates and values, plus the order count under the alias QUANTIDADEPEDIDO.
        /// </summary>
        public List<ResumoFinanceiro> GetListaPedidos(long? IDParceiro)
        {
            using (var lSql = Contexto.Util.SQLQueryNewInstance(TransactionDB, true))
            {
                lSql.SQL = $@"SELECT DATAMAIORPEDIDO AS DATAMAIORPEDIDO, 
                                     DATAPENULTIMOPEDIDO AS DATAPENULTIMOPEDIDO, 
                                     DATAPRIMEIROPEDIDO AS DATAPRIMEIROPEDIDO,
                                     DATAULTIMOPEDIDO AS DATAULTIMOPEDIDO, 
                                     NUMERODEPEDIDOS AS QUANTIDADEPEDIDO, 
                                     VALORMAIORPEDIDO AS VALORMAIORPEDIDO, 
                                     VALORPENULTIMOPEDIDO AS VALORPENULTIMOPEDIDO,  	
                                     VALORPRIMEIROPEDIDO AS VALORPRIMEIROPEDIDO,  
                                     VALORULTIMOPEDIDO AS VALORULTIMOPEDIDO
                                FROM RESUMOFINANCEIRO
                                WHERE IDPARCEIRO = {IDParceiro}";
                // Maps the aliased columns onto ResumoFinanceiro.
                return lSql.Open<ResumoFinanceiro>();
            }
        }

        /// <summary>
        /// Lists the partner's revenue entries. COALESCE treats a null VALOR as 0, so null and zero
        /// values are both left out. The inner join drops entries whose economic activity is
        /// missing. The left joins keep entries that have no property or unit of measure, leaving
        /// those IDs null.
        /// </summary>
        public List<Receita> GetListaReceitas(long IDParceiro)
        {
            using (var lSql = Contexto.Util.SQLQueryNewInstance(TransactionDB, true))
            {
                lSql.SQL = $@"
                    SELECT R.ANOINICIOVIGENCIA,
                           R.ANOFIMVIGENCIA,
	                       R.VALOR,
                           R.IDATIVIDADEECONOMICA,
	                       R.DESCRICAO,
	                       A.DESCRICAO AS ATIVIDADEECONOMICA_DESCRICAO,
                           PR.IDPROPRIEDADE,
                           R.AREAAREADEPRODUCAO,
                           UMA.IDUNIDADEDEMEDIDA AS IDUNIDADEDEMEDIDAAREADEPRODUCAO,
                           R.QUANTIDADEPRODUTIVIDADE,
                           UMP.IDUNIDADEDEMEDIDA AS IDUNIDADEDEMEDIDAPRODUTIVIDADE,
                           R.CUSTOUNITARIOPRODUTIVIDADE,
                           R.VALORVENDAUNITARIOPRODUTIVIDADE
                      FROM RECEITA R
                           INNER JOIN ATIVIDADEECONOMICA A USING(IDATIVIDADEECONOMICA)
                           LEFT JOIN PROPRIEDADE PR ON (R.IDPROPRIEDADE = PR.IDPROPRIEDADE)
                           LEFT JOIN UNIDADEDEMEDIDA UMA ON (R.IDUNIDADEDEMEDIDAAREADEPRODUCAO = UMA.IDUNIDADEDEMEDIDA)
                           LEFT JOIN UNIDADEDEMEDIDA UMP ON (R.IDUNIDADEDEMEDIDAPRODUTIVIDADE = UMP.IDUNIDADEDEMEDIDA)
                     WHERE R.IDPARCEIRO = {IDParceiro}
                       AND COALESCE(R.VALOR, 0) > 0";
                // Each row becomes a Receita, with the activity's description under
                // ATIVIDADEECONOMICA_DESCRICAO.
                return lSql.Open<Receita>();
            }
        }

        /// <summary>
        /// Same query shape as GetListaReceitas over the same table, but reads CUSTO and renames it
        /// to VALOR, so expenses fill the same Receita value field. Only entries with a cost above
        /// zero are returned.
        /// </summary>
        public List<Receita> GetListaDespesas(long IDParceiro)
        {
            using (var lSql = Contexto.Util.SQLQueryNewInstance(TransactionDB, true))
            {
                lSql.SQL = $@"
                    SELECT R.ANOINICIOVIGENCIA,
                           R.ANOFIMVIGENCIA,
	                       R.CUSTO AS VALOR,
                           R.IDATIVIDADEECONOMICA,
	                       R.DESCRICAO,
	                       A.DESCRICAO AS ATIVIDADEECONOMICA_DESCRICAO,
                           PR.IDPROPRIEDADE,
                           R.AREAAREADEPRODUCAO,
                           UMA.IDUNIDADEDEMEDIDA AS IDUNIDADEDEMEDIDAAREADEPRODUCAO,
                           R.QUANTIDADEPRODUTIVIDADE,
                           UMP.IDUNIDADEDEMEDIDA AS IDUNIDADEDEMEDIDAPRODUTIVIDADE,
                           R.CUSTOUNITARIOPRODUTIVIDADE,
                           R.VALORVENDAUNITARIOPRODUTIVIDADE
                      FROM RECEITA R
                           INNER JOIN ATIVIDADEECONOMICA A USING(IDATIVIDADEECONOMICA)
                           LEFT JOIN PROPRIEDADE PR ON (R.IDPROPRIEDADE = PR.IDPROPRIEDADE)
                           LEFT JOIN UNIDADEDEMEDIDA UMA ON (R.IDUNIDADEDEMEDIDAAREADEPRODUCAO = UMA.IDUNIDADEDEMEDIDA)
                           LEFT JOIN UNIDADEDEMEDIDA UMP ON (R.IDUNIDADEDEMEDIDAPRODUTIVIDADE = UMP.IDUNIDADEDEMEDIDA)
                     WHERE R.IDPARCEIRO = {IDParceiro}
                       AND COALESCE(R.CUSTO, 0) > 0";
                // Returns the expense rows as Receita objects.
                return lSql.Open<Receita>();
            }
        }

        /// <summary>
        /// Takes its select list from GetStringPersistableAttributes with table alias R instead of
        /// a fixed column list, and returns every summary row for the partner.
        /// </summary>
        public List<ResumoFinanceiro> GetListResumoFinanceiroPorIDParceiro(long IDParceiro)
        {
            using (var lSql = Contexto.Util.SQLQueryNewInstance(TransactionDB, true))
            {
                lSql.SQL = $@"
                    SELECT  {GetStringPersistableAttributes("R")}
                      FROM RESUMOFINANCEIRO R
                        WHERE R.IDPARCEIRO = {IDParceiro}";

                // Maps the rows onto ResumoFinanceiro and returns them as a list.
                return lSql.Open<ResumoFinanceiro>();
            }
        }

        /// <summary>
        /// Same SQL as GetListResumoFinanceiroPorIDParceiro, but returns only the first mapped row
        /// through OpenFirstOrDefault, so any further rows for the partner are ignored.
        /// </summary>
        public ResumoFinanceiro GetResumoFinanceiroPorIDParceiro(long IDParceiro)
        {
            using (var lSql = Contexto.Util.SQLQueryNewInstance(TransactionDB, true))
            {
                lSql.SQL = $@"
                    SELECT  {GetStringPersistableAttributes("R")}
                      FROM RESUMOFINANCEIRO R
                        WHERE R.IDPARCEIRO = {IDParceiro}";

                return lSql.OpenFirstOrDefault<ResumoFinanceiro>();
            }
        }
    }
}
