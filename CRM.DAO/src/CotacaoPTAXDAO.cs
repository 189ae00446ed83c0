/*
 * Reads and writes PTAX quotation rows in COTACAOPTAX, building SQL on a fresh query object in
 * each call and mapping rows to CotacaoPtax. Column lists come from the base class, with alias C
 * where a join adds the safra description. Value lookups reduce the first returned row to its
 * Valor and fall back to 0, so a missing quote and a zero quote look the same to callers. Saving
 * and removal are handed to the base class's generic persistence.
 */
using CRM.DAO.interfaces;
using CRM.Entidades.entidades;
using System;
using System.Collections.Generic;


namespace CRM.DAO.dao
{
    public class CotacaoPTAXDAO : AbstractDAO<CotacaoPtax>
    {
        #region Construtor

        /// <summary>
        /// Both arguments are optional and passed straight to the base; TransactionDB is later
        /// given to every query instance this class creates.
        /// </summary>
        public CotacaoPTAXDAO(ITransactionDB TransactionDB = null, DralaTraController Controller = null)
              : base(TransactionDB, Controller)
        { }

        #endregion

        #region Métodos


        #region Select
        public List<CotacaoPtax> GetList()
        {
            // Each query lives in a using block, so it is disposed once its rows are read, even
            // when the method returns from inside the block.
            using (ISQLQuery SQL = Contexto.Util.SQLQueryNewInstance(TransactionDB))
            {
                // The left join keeps quotes with no matching safra; for those rows SAFRA comes
                // back null.
                SQL.SQL = @"SELECT " + base.GetStringPersistableAttributes("C") + @",
                                     S.DESCRICAO AS SAFRA
                                FROM COTACAOPTAX C
                                LEFT JOIN SAFRA S ON C.IDSAFRA = S.IDSAFRA";

                return SQL.Open<CotacaoPtax>();
            }
        }

        public CotacaoPtax Get(long IDCotacaoPtax)
        {
            using (ISQLQuery SQL = Contexto.Util.SQLQueryNewInstance(TransactionDB))
            {
                SQL.SQL = @"SELECT " + base.GetStringPersistableAttributes("C") + @",
                                     S.DESCRICAO AS SAFRA
                                FROM COTACAOPTAX C
                                LEFT JOIN SAFRA S ON C.IDSAFRA = S.IDSAFRA
                               WHERE C.IDCOTACAOPTAX = @IDCOTACAOPTAX";

                SQL.ParamByName["IDCOTACAOPTAX"] = IDCotacaoPtax;

                // Returns null when no quote has this ID.
                return SQL.OpenFirstOrDefault<CotacaoPtax>();
            }
        }
        #endregion

        #region Create

        public bool Salvar(CotacaoPtax Cotacaoptax)
        {
            // Returns true whenever SaveChanges completes without throwing; the base call gives no
            // other outcome to this method.
            base.SaveChanges(Cotacaoptax);
            return true;
        }

        #endregion

        #region Update
        #endregion

        #region Delete

        public bool Remover(long ID)
        {
            // As with Salvar, true only means Remove returned without throwing.
            base.Remove(ID);
            return true;
        }
        #endregion

        #region Specific

        public decimal GetCotacaoPorData(DateTime Data)
        {
            using (ISQLQuery SQL = Contexto.Util.SQLQueryNewInstance(TransactionDB))
            {
                // Picks the latest quote dated on or before Data: with quotes on days 1, 5 and 9
                // and Data on day 7, the day-5 quote is used. If Data falls before the earliest
                // quote, no row matches and 0 is returned.
                SQL.SQL = @"SELECT " + base.GetStringPersistableAttributes() + @" 
                                FROM COTACAOPTAX
                               WHERE DATACOTACAO <= @DATA
                               ORDER BY DATACOTACAO DESC
                               LIMIT 1";

                SQL.ParamByName["DATA"] = Data;

                return SQL.OpenFirstOrDefault<CotacaoPtax>()?.Valor ?? 0;
            }
        }

        public decimal GetUltimaCotacao()
        {
            using (ISQLQuery SQL = Contexto.Util.SQLQueryNewInstance(TransactionDB))
            {
                // Latest here means highest IDCOTACAOPTAX, not latest DATACOTACAO, so a quote
                // inserted later for an earlier date wins.
                SQL.SQL = @"SELECT " + base.GetStringPersistableAttributes() + @" 
                                FROM COTACAOPTAX
                               ORDER BY IDCOTACAOPTAX DESC
                               LIMIT 1";

                return SQL.OpenFirstOrDefault<CotacaoPtax>()?.Valor ?? 0;
            }
        }

        public bool RegistroPodeSerEditado(long IDCotacaoPtax)
        {
            using (ISQLQuery SQL = Contexto.Util.SQLQueryNewInstance(TransactionDB))
            {
                // True when at least one sales order of the same safra, registered on the quote's
                // calendar day, has a trade negotiation row; both dates are cast to DATE so the
                // time of day is ignored.
                SQL.SQL = @"SELECT " + base.GetStringPersistableAttributes() + @" 
                                FROM COTACAOPTAX
                               INNER JOIN PEDIDOVENDA ON COTACAOPTAX.IDSAFRA = PEDIDOVENDA.IDSAFRA 
                                                     AND CAST(PEDIDOVENDA.DATACADASTRO AS DATE) = CAST(COTACAOPTAX.DATACOTACAO AS DATE)
                               INNER JOIN PEDIDOVENDANEGOCIACAOTROCA ON PEDIDOVENDA.IDPEDIDOVENDA = PEDIDOVENDANEGOCIACAOTROCA.IDPEDIDOVENDA
                               WHERE COTACAOPTAX.IDCOTACAOPTAX = @IDCOTACAOPTAX";

                SQL.ParamByName["IDCOTACAOPTAX"] = IDCotacaoPtax;

                return (SQL.OpenFirstOrDefault<CotacaoPtax>() != null);
            }
        }
        public decimal GetUltimoValorCotacao(long? IDSafra)
        {
            // With a safra, its latest quote is placed ahead of the overall latest quote through
            // UNION ALL; without one this fragment stays empty and only the overall latest is
            // queried. The first row read gives the value, or 0 when the table is empty.
            string SQLIDSAFRA = "";
            if (IDSafra.HasValue)
            {
                SQLIDSAFRA = @"(SELECT VALOR
                                FROM COTACAOPTAX
                               WHERE IDSAFRA = @IDSAFRA
                               ORDER BY DATACOTACAO DESC
                               LIMIT 1)
                              UNION ALL";
            }

            using (ISQLQuery SQL = Contexto.Util.SQLQueryNewInstance(TransactionDB))
            {
                SQL.SQL = SQLIDSAFRA + @"
                             (SELECT VALOR
                                FROM COTACAOPTAX
                               ORDER BY DATACOTACAO DESC
                               LIMIT 1)";

                // Bound only when the safra fragment that references @IDSAFRA was added.
                if (IDSafra.HasValue) SQL.ParamByName["IDSAFRA"] = IDSafra.Value;

                return SQL.OpenFirstOrDefault<CotacaoPtax>()?.Valor ?? 0;
            }
        }

        public CotacaoPtax GetCotacaoPorSafra(long IDSafra)
        {
            using (ISQLQuery SQL = Contexto.Util.SQLQueryNewInstance(TransactionDB))
            {
                // Today's quote for the safra is unioned with its earlier quotes; grouping by the
                // quote ID makes each earlier row its own group, so MAX gives that row's own date.
                // Sorting by date descending then returns today's quote if present, else the most
                // recent earlier one, or null when the safra has none.
                SQL.SQL = @"SELECT *
                                 FROM (SELECT IDCOTACAOPTAX,
                                              DATACOTACAO,
                                              VALOR,
                                              IDSAFRA
                                         FROM COTACAOPTAX
                                       WHERE DATACOTACAO = CURRENT_DATE
                                         AND IDSAFRA = @IDSAFRA
                                         UNION
                                       SELECT IDCOTACAOPTAX,
                                              MAX(DATACOTACAO) AS DATACOTACAO,
                                              VALOR,
                                              IDSAFRA
                                         FROM COTACAOPTAX
                                       WHERE DATACOTACAO < CURRENT_DATE
                                         AND IDSAFRA = @IDSAFRA
                                         GROUP BY IDCOTACAOPTAX
                                 ) AS VALORCOTACAO
                               ORDER BY DATACOTACAO DESC
                             LIMIT 1";

                SQL.ParamByName["IDSAFRA"] = IDSafra;

                return SQL.OpenFirstOrDefault<CotacaoPtax>();
            }
        }
        #endregion

        #endregion
    }
}
