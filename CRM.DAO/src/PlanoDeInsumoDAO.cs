/*
 * Reads input plans from PLANODEINSUMO. Get builds a query that adds a filter on the property link
 * and one on the season, each only when its argument has a value, and returns a single matching
 * plan. GetListComProdutoPorParceiroAsync joins plans to their planned inputs in INSUMOPLANEJADO
 * to find the plans of one partner that include a given product.
 */
using CRM.DAO.interfaces;
using CRM.Entidades.entidades;
using System;

namespace CRM.DAO.dao
{
    public class PlanoDeInsumoDAO : AbstractDAO<Planodeinsumo>
    {

        public PlanoDeInsumoDAO(ITransactionDB TransactionDB = null, DralaTraController Controller = null) : base(TransactionDB, Controller) { }

        public Entidades.entidades.Planodeinsumo Get(Nullable<Int64> idvinculoimobiliario, Nullable<Int64> iDSafra)
        {
            using (ISQLQuery oSQL = Contexto.Util.SQLQueryNewInstance(this.TransactionDB, true))
            {
                PreparaSQLGet(idvinculoimobiliario, iDSafra, oSQL);
                return oSQL.OpenFirstOrDefault<Entidades.entidades.Planodeinsumo>();
            }
        }

        private void PreparaSQLGet(Nullable<Int64> idvinculoimobiliario, Nullable<Int64> iDSafra, ISQLQuery oSQL)
        {
            // WHERE 1 = 1 lets each optional filter be appended as " AND ..." without checking
            // whether another came first. With both arguments null there is no real filter, and
            // Get reads from the whole table. With idvinculoimobiliario 7 and no season, the SQL
            // ends in "AND IDVINCULOIMOBILIARIO = @IDVINCULOIMOBILIARIO".
            oSQL.SQL = @"SELECT " + this.GetStringPersistableAttributes() + @"
                            FROM PLANODEINSUMO
                           WHERE 1 = 1 ";

            // The property link and the season each filter when given. Both parameters are bound
            // here and nowhere else.
            if (idvinculoimobiliario.HasValue)
            {
                oSQL.SQL += " AND IDVINCULOIMOBILIARIO = @IDVINCULOIMOBILIARIO";
                oSQL.ParamByName["IDVINCULOIMOBILIARIO"] = idvinculoimobiliario;
            }
            if (iDSafra.HasValue)
            {
                oSQL.SQL += " AND IDSAFRA = @IDSAFRA";
                oSQL.ParamByName["IDSAFRA"] = iDSafra;
            }
        }

        /// <summary>
        /// The partner's input plans in force (no end date or not past it) on the branch (or on
        /// no branch) whose planned inputs include the product.
        /// </summary>
        public async System.Threading.Tasks.Task<System.Collections.Generic.List<Entidades.entidades.Planodeinsumo>> GetListComProdutoPorParceiroAsync(long IDParceiro, long IDProduto, long IDFilial)
        {
            using (ISQLQuery oSQL = Contexto.Util.SQLQueryNewInstance(this.TransactionDB, true))
            {
                // DISTINCT is needed because the join yields one row per matching INSUMOPLANEJADO
                // row, so a plan that lists the product more than once would otherwise repeat.
                // DATE() on both sides compares calendar days only, so a plan whose end falls
                // later today still counts.
                oSQL.SQL = $@"SELECT DISTINCT {this.GetStringPersistableAttributes("P")}
                                FROM PLANODEINSUMO P
                               INNER JOIN INSUMOPLANEJADO I ON I.IDPLANODEINSUMO = P.IDPLANODEINSUMO
                               WHERE P.IDPARCEIRO = @IDPARCEIRO
                                 AND I.IDPRODUTO = @IDPRODUTO
                                 AND (P.IDFILIAL IS NULL OR P.IDFILIAL = @IDFILIAL)
                                 AND (P.DATAFIMVIGENCIA IS NULL OR DATE(P.DATAFIMVIGENCIA) >= DATE('now'))";
                oSQL.ParamByName["IDPARCEIRO"] = IDParceiro;
                oSQL.ParamByName["IDPRODUTO"] = IDProduto;
                // IDFILIAL is always bound, yet plans with a null IDFILIAL match whatever branch
                // is passed.
                oSQL.ParamByName["IDFILIAL"] = IDFilial;
                return await oSQL.OpenAsync<Entidades.entidades.Planodeinsumo>();
            }
        }
    }
}
