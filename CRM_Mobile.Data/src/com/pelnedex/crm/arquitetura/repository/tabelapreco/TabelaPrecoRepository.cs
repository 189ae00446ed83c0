/*
 * Builds and runs SQLite queries that find price lists, their items and their corrected prices for
 * the salesperson held in MobileContext, along with lookups by id, the dollar flag, cost-price
 * profiles and product class. Each lookup builds a positional parameter list whose order must
 * match the ? marks in its SQL text, then passes both to Select, SelectAsync or ExecuteScalar. The
 * user, branch and business-group ids are read from MobileContext.Instance on every call, so
 * results follow whoever is logged in at that moment. The product, payment-term and seller lookups
 * share one six-path access subquery, and the two date-based table lookups share CAMPO_PMR for the
 * average due-day count. Callers reach all of it through the lazily created Instance.
 */
using com.pelnedex.crm.arquitetura.cm.geral;
using com.pelnedex.crm.arquitetura.repository;
using com.pelnedex.crm.contracts.tabelapreco;
using com.pelnedex.crm.domain.itemtabelapreco;
using com.pelnedex.crm.domain.tabelapreco;
using System;
using System.Collections.Generic;
using System.Linq;
using System.Threading.Tasks;

namespace com.pelnedex.crm.arquitetura.repository.tabelapreco
{
    /// <summary>
    /// Repository for price lists and their items as seen by the logged-in salesperson. Almost
    /// every query shares one access filter: a CONDICAOTABELAPRECO row counts only if it reaches
    /// the user through one of six paths. These are a direct grant, a region of the user, a web
    /// profile in a branch, a location of the user, a location in one of the user's regions, or a
    /// location whose city belongs to one of the user's regions.
    /// </summary>
    public class TabelaPrecoRepository : Repository, ITabelaPrecoRepository
    {
        /// <summary>
        /// Backing field for Instance; stays null until the first read.
        /// </summary>
        private static TabelaPrecoRepository _Instance;

        /// <summary>
        /// One shared repository. It is created on the first read of this property, and every later
        /// read returns that same object.
        /// </summary>
        public static TabelaPrecoRepository Instance
        {
            // Creation is deferred: no repository object exists until some caller reads Instance
            // for the first time, and from then on the getter only returns the stored object.
            get
            {
                // A null field means no repository has been stored yet. Nothing in this class
                // resets the field afterwards, so once it is set this test is false on every later
                // read.
                if (_Instance == null)
                {
                    // The new object is stored in the static field before the return, which is
                    // what lets every later read hand back this same object instead of building
                    // another one.
                    _Instance = new TabelaPrecoRepository();
                }

                // Every caller gets the same reference, so any state inside the repository object
                // is shared by all of them.
                return _Instance;
            }
        }

        /// <summary>
        /// Convenience overload that uses the logged-in branch as the distribution branch. That
        /// branch then drives the freight ranges, the branch/state restriction and the branch path
        /// of the access filter.
        /// </summary>
        public List<ItemTabelaPreco> findTabelaPrecoPorVendedorProduto(long idProduto,
                                                                        long? idTabelaPreco = null,
                                                                        int? tipoTabelaPrecoFrete = null,
                                                                        long? IDCidadeDestino = null)
        {
            // getIdFilial() is read again on each call, so if the logged-in branch changes between
            // two calls, the second call uses the new branch for the freight ranges, the
            // branch/state subquery and the branch path of the access filter. Example:
            // findTabelaPrecoPorVendedorProduto(7) runs exactly like
            // findTabelaPrecoPorVendedorProduto(7, currentBranch, null, null, null), which returns
            // every visible list holding product 7, with no freight column.
            return findTabelaPrecoPorVendedorProduto(idProduto, MobileContext.Instance.getIdFilial(), idTabelaPreco, tipoTabelaPrecoFrete, IDCidadeDestino);
        }

        /// <summary>
        /// Returns items of the product from every price list the user may use today, with prices
        /// corrected by the payment term of each condition. A non-null IDTabelaPreco narrows the
        /// result to that one list; null returns all visible lists.
        /// </summary>
        public List<ItemTabelaPreco> findTabelaPrecoPorVendedorProduto(long IDProduto,
                                                                        long IDFilialDistribuicao,
                                                                        long? IDTabelaPreco = null,
                                                                        int? tipoTabelaPrecoFrete = null,
                                                                        long? IDCidadeDestino = null)
        {
            // Values are appended strictly in text order: freight join first, then the
            // branch/state join, then the WHERE clause. If a join fragment is moved inside the
            // query, its Add calls must move with it.
            List<object> parameters = new List<object>();

            // Stays empty when no freight type is given, so neither TPF nor FPF exists in the
            // query.
            string leftJoinTabelaPrecoFrete = "";
            // Freight is joined with LEFT JOIN so items whose condition has no freight table, or
            // no range valid today, still appear with a null FRETEPORTONELADA. The type, branch,
            // city and date filters sit in the ON clauses for the same reason; placed in WHERE,
            // they would drop those items.
            if (tipoTabelaPrecoFrete != null)
            {
                // The freight table is chosen per condition (CTP.IDTABELAPRECOFRETE), so items of
                // one list can carry different freight when reached through different conditions.
                leftJoinTabelaPrecoFrete = $@"LEFT JOIN TABELAPRECOFRETE TPF ON TPF.IDTABELAPRECOFRETE = CTP.IDTABELAPRECOFRETE 
                                                         AND TPF.TIPOFRETE = ?
                                                         AND CURRENT_DATE BETWEEN DATE(TPF.DATAINICIOVIGENCIA) AND DATE(COALESCE(TPF.DATAFIMVIGENCIA, CURRENT_DATE))
                           LEFT JOIN FAIXAPRECOFRETE FPF ON FPF.IDTABELAPRECOFRETE = TPF.IDTABELAPRECOFRETE
                                                        AND FPF.IDFILIALENTREGA = ?
                                                        {(IDCidadeDestino != null ? " AND FPF.IDCIDADEENTREGA = ?" : "")}
                                                        AND CURRENT_DATE BETWEEN DATE(FPF.DATAINICIOVIGENCIA) AND DATE(COALESCE(FPF.DATAFIMVIGENCIA, CURRENT_DATE))";
                // Order must match the ON clauses: freight type, then delivering branch, then the
                // city only when its placeholder was emitted.
                parameters.Add(tipoTabelaPrecoFrete.Value);
                // The delivering branch of the range is the distribution branch, the same value
                // used later by the branch/state subquery and by the branch path of the access
                // filter. Ranges of other branches never match, so FRETEPORTONELADA stays null for
                // them. Without a city, every range of this branch that is valid today matches. An
                // item can then come back once for each distinct freight price among the delivery
                // cities, because DISTINCT only merges rows whose FRETEPORTONELADA values are
                // equal.
                parameters.Add(IDFilialDistribuicao);
                // The city placeholder exists in the text only when IDCidadeDestino is set. Adding
                // the value unconditionally would shift every later value by one position.
                if (IDCidadeDestino != null)
                    parameters.Add(IDCidadeDestino.Value);
            }

            // Stays empty without a destination city, so no branch or state link is required in
            // that case.
            string innerJoinFilialTabelaPreco = "";
            // With a city, a list survives only if it is linked to the branch
            // (FILIALTABELADEPRECO) and to the state of that city (UNIDADEFEDERATIVATABELADEPRECO
            // via CIDADE). Because this is an INNER JOIN, a list missing either link is dropped.
            if (IDCidadeDestino != null)
            {
                // The subquery gives one row per matching pair of branch link and state link, so a
                // list linked more than once can appear more than once here. The outer DISTINCT
                // merges the identical result rows this causes. Its two placeholders sit after the
                // freight placeholders in the final text because this fragment is spliced in after
                // the freight join in the FROM clause.
                innerJoinFilialTabelaPreco = @"INNER JOIN (SELECT FTP.IDTABELADEPRECO 
                                          FROM FILIALTABELADEPRECO FTP
                                         INNER JOIN UNIDADEFEDERATIVATABELADEPRECO UFTP ON UFTP.IDTABELADEPRECO = FTP.IDTABELADEPRECO
                                         INNER JOIN CIDADE CID ON CID.IDUNIDADEFEDERATIVA = UFTP.IDUNIDADEFEDERATIVA
                                         WHERE CID.IDCIDADE = ?
                                           AND FTP.IDFILIAL = ?) FFTP ON FFTP.IDTABELADEPRECO = TP.IDTABELADEPRECO";
                // City before branch, matching CID.IDCIDADE = ? and then FTP.IDFILIAL = ? in the
                // subquery.
                parameters.Add(IDCidadeDestino.Value);
                // This is the same distribution branch that the freight range uses, so delivery
                // cost and list availability are judged for one branch. Example: city 3100 and
                // branch 12 append 3100 and then 12 here, right after any freight values and
                // before the product id.
                parameters.Add(IDFilialDistribuicao);
            }

            // The WHERE clause starts with the product, followed by the list id twice for
            // "(TP.IDTABELADEPRECO = ? OR ? = -1)".
            parameters.Add(IDProduto);
            // Null becomes -1 in both slots, so "-1 = -1" is true and the list filter has no
            // effect. Passing -1 explicitly behaves the same way.
            parameters.Add(IDTabelaPreco ?? -1);
            // Second copy, for the "? = -1" half of the test. Example: IDTabelaPreco 55 gives
            // "TP.IDTABELADEPRECO = 55 OR 55 = -1", so only list 55 is kept. Null gives
            // "TP.IDTABELADEPRECO = -1 OR -1 = -1", which is true on every row, so the list filter
            // has no effect.
            parameters.Add(IDTabelaPreco ?? -1);
            // Access filter values in placeholder order: user for the direct grant, user for the
            // region path, user inside the profile subquery, user for the branch path, then the
            // branch, then users for the location, location-by-region and location-by-city-region
            // paths.
            parameters.Add(MobileContext.Instance.getIdUsuario());
            // Region path: the condition must be attached through CONDICAOTABELAPRECOREGIAO to a
            // region that the user belongs to in USUARIOREGIAO. The condition link, the user's
            // membership in that region and the user's seller period all have to be current today.
            parameters.Add(MobileContext.Instance.getIdUsuario());
            // Bound inside the derived table UF, which picks only this user's rows from
            // PERFILUSUARIOFILIALWEB before the join to CONDICAOTABELAPRECOFILIAL. Its DISTINCT
            // merges several profiles the user holds in one branch with the same dates, so the
            // branch join is not multiplied by the number of profiles.
            parameters.Add(MobileContext.Instance.getIdUsuario());
            // Outer user check of the branch path. It joins USUARIO to bring the seller-period
            // test into this path, and it repeats the user already fixed inside UF. The profile's
            // own validity period in UF is tested as well.
            parameters.Add(MobileContext.Instance.getIdUsuario());
            // Branch placeholder of the branch-profile path. Here it is the distribution branch,
            // which is not necessarily the logged-in one.
            parameters.Add(IDFilialDistribuicao);
            // Direct location path: the condition is attached to a location in
            // CONDICAOTABELAPRECOLOCAL, and the user is linked to that location in USUARIOLOCAL.
            // This path checks the validity of the link and of the seller period, but it does not
            // test the location's ATIVO or ELIMINADO columns; only the two region-based location
            // paths do.
            parameters.Add(MobileContext.Instance.getIdUsuario());
            // Location-by-region path: the condition's location must belong, through REGIAOLOCAL,
            // to a region of the user. COALESCE(L.ATIVO, 1) = 1 counts a null ATIVO as active.
            // L.ELIMINADO = 0 rejects a null ELIMINADO, because NULL = 0 is not true in SQL.
            parameters.Add(MobileContext.Instance.getIdUsuario());
            // Location-by-city-region path: the condition's location lies in a city that
            // CIDADEREGIAO maps to one of the user's regions. This is the last ? in the text, so
            // its value is appended last. Every one of the six paths tests the user's seller
            // period, so a user whose period is not current gets an empty result whatever their
            // grants.
            parameters.Add(MobileContext.Instance.getIdUsuario());

            // DISTINCT removes only fully identical rows. An item reached through two conditions
            // with different payment terms gives two rows, because the corrected prices differ.
            // For example, a PRECO of 40 with corrections null and 2.5 gives 40.000 and 41.000.
            string query = $@"SELECT DISTINCT TP.IDTABELADEPRECO AS IDTABELADEPRECO,
                                            TP.CODIGO AS CODIGO,
                                            TP.DESCRICAO AS DESCRICAO,
                                            TP.DATAFIMVIGENCIA AS VENCIMENTO,
                                            ITP.IDITEMTABELADEPRECO AS IDITEMTABELADEPRECO,
                                            ROUND(ITP.PRECO * ((100 + COALESCE(CDP.PERCENTUALCORRECAO, 0))/100), 3) AS PRECO,
                                            ROUND(COALESCE(ITP.PRECOCOOPERADO, ITP.PRECO) * ((100 + COALESCE(CDP.PERCENTUALCORRECAO, 0))/100), 3) AS PRECOCOOPERADO,
                                            ITP.DESCONTOMAXIMO AS DESCONTOMAXIMO,
                                            ROUND(ITP.PRECOMAXIMO * ((100 + COALESCE(CDP.PERCENTUALCORRECAO, 0))/100), 3) AS PRECOMAXIMO,
                                            ROUND(ITP.PRECOMINIMO * ((100 + COALESCE(CDP.PERCENTUALCORRECAO, 0))/100), 3) AS PRECOMINIMO,
                                            ITP.VALORPREMIACAO AS VALORPREMIACAO,
                                            ITP.PERCENTUALPREMIACAO AS PERCENTUALPREMIACAO
                                            {(tipoTabelaPrecoFrete != null ? ", FPF.PRECO AS FRETEPORTONELADA" : "")}
                              FROM ITEMTABELADEPRECO ITP
                             INNER JOIN TABELADEPRECO TP USING(IDTABELADEPRECO)
                             INNER JOIN CONDICAOTABELAPRECO CTP USING(IDTABELADEPRECO)
                             {leftJoinTabelaPrecoFrete}
                             {innerJoinFilialTabelaPreco}
                             INNER JOIN CONDICAODEPAGAMENTO CDP USING (IDCONDICAODEPAGAMENTO)
                             WHERE ITP.IDPRODUTO = ?
                               AND (TP.IDTABELADEPRECO = ? OR ? = -1)
                               AND CURRENT_DATE BETWEEN DATE(CTP.DATAINICIOVIGENCIA) AND COALESCE(DATE(CTP.DATAFIMVIGENCIA), CURRENT_DATE)
                               AND CURRENT_DATE BETWEEN DATE(TP.DATAINICIOVIGENCIA) AND COALESCE(DATE(TP.DATAFIMVIGENCIA), CURRENT_DATE)
                               AND CURRENT_DATE BETWEEN DATE(ITP.DATAINICIOVIGENCIA) AND COALESCE(DATE(ITP.DATAFIMVIGENCIA), CURRENT_DATE)
                               AND CTP.IDCONDICAOTABELAPRECO IN (SELECT IDCONDICAOTABELAPRECO
                                                                   FROM CONDICAOTABELAPRECOUSUARIO CTU
                                                                  INNER JOIN USUARIO U ON U.IDUSUARIO = CTU.IDUSUARIO
                                                                  WHERE CTU.IDUSUARIO = ?
                                                                    AND CURRENT_DATE BETWEEN DATE(U.DATAINICIOVIGENCIAVENDEDOR) AND COALESCE(DATE(U.DATAFIMVIGENCIAVENDEDOR), CURRENT_DATE)
                                                                    AND CURRENT_DATE BETWEEN DATE(CTU.DATAINICIOVIGENCIA) AND COALESCE(DATE(CTU.DATAFIMVIGENCIA), CURRENT_DATE)
                                                                 UNION
                                                                 SELECT IDCONDICAOTABELAPRECO
                                                                   FROM CONDICAOTABELAPRECOREGIAO CTR
                                                                  INNER JOIN USUARIOREGIAO UR ON UR.IDREGIAO = CTR.IDREGIAO
                                                                  INNER JOIN USUARIO U ON U.IDUSUARIO = UR.IDUSUARIO
                                                                  WHERE U.IDUSUARIO = ?
                                                                    AND CURRENT_DATE BETWEEN DATE(CTR.DATAINICIOVIGENCIA) AND COALESCE(DATE(CTR.DATAFIMVIGENCIA), CURRENT_DATE)
                                                                    AND CURRENT_DATE BETWEEN DATE(U.DATAINICIOVIGENCIAVENDEDOR) AND COALESCE(DATE(U.DATAFIMVIGENCIAVENDEDOR), CURRENT_DATE)
                                                                    AND CURRENT_DATE BETWEEN DATE(UR.DATAINICIOVIGENCIA) AND COALESCE(DATE(UR.DATAFIMVIGENCIA), CURRENT_DATE)
                                                                 UNION
                                                                 SELECT IDCONDICAOTABELAPRECO
                                                                   FROM CONDICAOTABELAPRECOFILIAL CTF
                                                                  INNER JOIN (SELECT DISTINCT PUFW.IDFILIAL,
                                                                                     PUFW.IDUSUARIO,
                                                                                     PUFW.DATAINICIOVIGENCIA,
                                                                                     PUFW.DATAFIMVIGENCIA
                                                                                FROM PERFILUSUARIOFILIALWEB PUFW
                                                                               WHERE PUFW.IDUSUARIO = ?) UF ON UF.IDFILIAL = CTF.IDFILIAL
                                                                  INNER JOIN USUARIO U ON U.IDUSUARIO = UF.IDUSUARIO
                                                                  WHERE U.IDUSUARIO = ?
                                                                    AND UF.IDFILIAL = ?
                                                                    AND CURRENT_DATE BETWEEN DATE(CTF.DATAINICIOVIGENCIA) AND COALESCE(DATE(CTF.DATAFIMVIGENCIA), CURRENT_DATE)
                                                                    AND CURRENT_DATE BETWEEN DATE(UF.DATAINICIOVIGENCIA) AND COALESCE(DATE(UF.DATAFIMVIGENCIA), CURRENT_DATE)
                                                                    AND CURRENT_DATE BETWEEN DATE(U.DATAINICIOVIGENCIAVENDEDOR) AND COALESCE(DATE(U.DATAFIMVIGENCIAVENDEDOR), CURRENT_DATE)
                                                                 UNION
                                                                 SELECT IDCONDICAOTABELAPRECO
                                                                   FROM CONDICAOTABELAPRECOLOCAL CTL
                                                                  INNER JOIN USUARIOLOCAL UL ON UL.IDLOCAL = CTL.IDLOCAL
                                                                  INNER JOIN USUARIO U ON U.IDUSUARIO = UL.IDUSUARIO
                                                                  WHERE U.IDUSUARIO = ?
                                                                    AND CURRENT_DATE BETWEEN DATE(CTL.DATAINICIOVIGENCIA) AND COALESCE(DATE(CTL.DATAFIMVIGENCIA), CURRENT_DATE)
                                                                    AND CURRENT_DATE BETWEEN DATE(U.DATAINICIOVIGENCIAVENDEDOR) AND COALESCE(DATE(U.DATAFIMVIGENCIAVENDEDOR), CURRENT_DATE)
                                                                    AND CURRENT_DATE BETWEEN DATE(UL.DATAINICIOVIGENCIA) AND COALESCE(DATE(UL.DATAFIMVIGENCIA), CURRENT_DATE)
                                                                 UNION
                                                                 SELECT IDCONDICAOTABELAPRECO
                                                                   FROM CONDICAOTABELAPRECOLOCAL CTL
                                                                  INNER JOIN LOCAL L ON L.IDLOCAL = CTL.IDLOCAL
                                                                  INNER JOIN REGIAOLOCAL RL ON RL.IDLOCAL = L.IDLOCAL
                                                                  INNER JOIN USUARIOREGIAO UR ON UR.IDREGIAO = RL.IDREGIAO
                                                                  INNER JOIN USUARIO U ON U.IDUSUARIO = UR.IDUSUARIO
                                                                  WHERE U.IDUSUARIO = ?
                                                                    AND COALESCE(L.ATIVO, 1) = 1 
                                                                    AND L.ELIMINADO = 0
                                                                    AND CURRENT_DATE BETWEEN DATE(CTL.DATAINICIOVIGENCIA) AND COALESCE(DATE(CTL.DATAFIMVIGENCIA), CURRENT_DATE)
                                                                    AND CURRENT_DATE BETWEEN DATE(U.DATAINICIOVIGENCIAVENDEDOR) AND COALESCE(DATE(U.DATAFIMVIGENCIAVENDEDOR), CURRENT_DATE)
                                                                    AND CURRENT_DATE BETWEEN DATE(UR.DATAINICIOVIGENCIA) AND COALESCE(DATE(UR.DATAFIMVIGENCIA), CURRENT_DATE)
                                                                    AND CURRENT_DATE BETWEEN DATE(RL.DATAINICIOVIGENCIA) AND COALESCE(DATE(RL.DATAFIMVIGENCIA), CURRENT_DATE)
                                                                 UNION
                                                                 SELECT IDCONDICAOTABELAPRECO
                                                                   FROM CONDICAOTABELAPRECOLOCAL CTL
                                                                  INNER JOIN LOCAL L ON L.IDLOCAL = CTL.IDLOCAL
                                                                  INNER JOIN CIDADEREGIAO CR ON CR.IDCIDADE = L.IDCIDADE
                                                                  INNER JOIN USUARIOREGIAO UR ON UR.IDREGIAO = CR.IDREGIAO
                                                                  INNER JOIN USUARIO U ON U.IDUSUARIO = UR.IDUSUARIO
                                                                  WHERE U.IDUSUARIO = ?
                                                                    AND COALESCE(L.ATIVO, 1) = 1 
                                                                    AND L.ELIMINADO = 0
                                                                    AND CURRENT_DATE BETWEEN DATE(CR.DATAINICIOVIGENCIA) AND COALESCE(DATE(CR.DATAFIMVIGENCIA), CURRENT_DATE)
                                                                    AND CURRENT_DATE BETWEEN DATE(CTL.DATAINICIOVIGENCIA) AND COALESCE(DATE(CTL.DATAFIMVIGENCIA), CURRENT_DATE)
                                                                    AND CURRENT_DATE BETWEEN DATE(U.DATAINICIOVIGENCIAVENDEDOR) AND COALESCE(DATE(U.DATAFIMVIGENCIAVENDEDOR), CURRENT_DATE)
                                                                    AND CURRENT_DATE BETWEEN DATE(UR.DATAINICIOVIGENCIA) AND COALESCE(DATE(UR.DATAFIMVIGENCIA), CURRENT_DATE))";

            // The array must hold exactly one value per ? in the final text, in text order.
            // Counted: 11 with no options, 13 with only a freight type (2 freight, 3 WHERE, 8
            // access), 13 with only a city (2 branch/state, 3 WHERE, 8 access), and 16 with both
            // (3 freight, 2 branch/state, 3 WHERE, 8 access).
            return Select<ItemTabelaPreco>(query, parameters.ToArray());
        }

        /// <summary>
        /// True when the list's DOLAR flag is greater than zero. A null flag is read as 0, so the
        /// list counts as not dollar-priced.
        /// </summary>
        public bool IsTabelaDePrecoEmDolar(long idTabelaDePreco)
        {
            // No access, business-group or validity filter applies, so an expired list, or one the
            // user cannot see, still answers from its stored flag. Only values strictly above zero
            // count as dollar-priced, so a negative stored value also yields false.
            string query = "SELECT COALESCE(DOLAR, 0) FROM TABELADEPRECO WHERE IDTABELADEPRECO = ?";
            // Example: DOLAR 1 gives true, while DOLAR 0 or null gives false.
            return ExecuteScalar<decimal>(query, new object[] { idTabelaDePreco }) > 0;
        }

        /// <summary>
        /// Async lookup of a product's items in the visible lists. It has no freight or city
        /// options, and the branch path always uses the logged-in branch.
        /// </summary>
        public async Task<List<ItemTabelaPreco>> findTabelaPrecoPorVendedorProdutoAsync(long idProduto, long? idTabelaPreco = null)
        {
            // This method has no freight or branch/state fragment, so the placeholder order is
            // fixed: product, list id twice, then the access filter values.
            List<object> parameters = new List<object>();
            // Binds ITP.IDPRODUTO = ?, the first ? in the text. Only items of this product, valid
            // today, can appear in the result.
            parameters.Add(idProduto);
            // Null becomes -1 in both slots of "(TP.IDTABELADEPRECO = ? OR ? = -1)", which turns
            // the list filter off.
            parameters.Add(idTabelaPreco ?? -1);
            // Example: idTabelaPreco 55 gives "TP.IDTABELADEPRECO = 55 OR 55 = -1", so only list
            // 55 survives, provided the user also reaches one of its conditions.
            parameters.Add(idTabelaPreco ?? -1);
            // Direct grant: the condition must be listed for this user in
            // CONDICAOTABELAPRECOUSUARIO, and both the grant and the user's seller period must be
            // current today.
            parameters.Add(MobileContext.Instance.getIdUsuario());
            // Region path: the condition is linked to a region the user belongs to today through
            // USUARIOREGIAO.
            parameters.Add(MobileContext.Instance.getIdUsuario());
            // User filter inside the PERFILUSUARIOFILIALWEB derived table, which narrows the web
            // profiles to this user before the branch join.
            parameters.Add(MobileContext.Instance.getIdUsuario());
            // Outer user check of the branch path, after the derived table has been joined to
            // CONDICAOTABELAPRECOFILIAL. It carries the seller-period test for this path.
            parameters.Add(MobileContext.Instance.getIdUsuario());
            // Logged-in branch, used for the branch-profile access path.
            parameters.Add(MobileContext.Instance.getIdFilial());
            // Direct location path, through the locations the user is linked to in USUARIOLOCAL.
            parameters.Add(MobileContext.Instance.getIdUsuario());
            // Location-by-region path, through REGIAOLOCAL and the user's regions, with the
            // location's ATIVO and ELIMINADO tests.
            parameters.Add(MobileContext.Instance.getIdUsuario());
            // Location-by-city-region path, through the city of the location and CIDADEREGIAO.
            parameters.Add(MobileContext.Instance.getIdUsuario());
            parameters.Add(MobileContext.Instance.getIdUsuario());

            // Prices use the same correction as the synchronous lookup: (100 + PERCENTUALCORRECAO)
            // / 100, with null treated as 0 and the result rounded to three decimals. Example: 40
            // with 2.5 gives 41.000.
            string query = $@"SELECT DISTINCT TP.IDTABELADEPRECO AS IDTABELADEPRECO,
                                           ITP.IDITEMTABELADEPRECO AS IDITEMTABELADEPRECO,
                                           TP.DESCRICAO AS DESCRICAO,
                                           ROUND(ITP.PRECO * ((100 + COALESCE(CDP.PERCENTUALCORRECAO, 0))/100), 3) AS PRECO,
                                           ITP.DESCONTOMAXIMO AS DESCONTOMAXIMO,
                                           ROUND(ITP.PRECOMAXIMO * ((100 + COALESCE(CDP.PERCENTUALCORRECAO, 0))/100), 3) AS PRECOMAXIMO,
                                           ROUND(ITP.PRECOMINIMO * ((100 + COALESCE(CDP.PERCENTUALCORRECAO, 0))/100), 3) AS PRECOMINIMO,
                                           TP.CODIGO AS CODIGO,
                                           ITP.VALORPREMIACAO AS VALORPREMIACAO,
                                           ITP.PERCENTUALPREMIACAO AS PERCENTUALPREMIACAO
                             FROM ITEMTABELADEPRECO ITP
                            INNER JOIN TABELADEPRECO TP USING(IDTABELADEPRECO)
                            INNER JOIN CONDICAOTABELAPRECO CTP USING(IDTABELADEPRECO)
                            INNER JOIN CONDICAODEPAGAMENTO CDP USING (IDCONDICAODEPAGAMENTO)
                            WHERE ITP.IDPRODUTO = ?
                              AND (TP.IDTABELADEPRECO = ? OR ? = -1)
                              AND CURRENT_DATE BETWEEN DATE(CTP.DATAINICIOVIGENCIA) AND COALESCE(CTP.DATAFIMVIGENCIA, CURRENT_DATE)
                              AND CURRENT_DATE BETWEEN DATE(TP.DATAINICIOVIGENCIA) AND COALESCE(TP.DATAFIMVIGENCIA, CURRENT_DATE)
                              AND CURRENT_DATE BETWEEN DATE(ITP.DATAINICIOVIGENCIA) AND COALESCE(ITP.DATAFIMVIGENCIA, CURRENT_DATE)
                              AND CTP.IDCONDICAOTABELAPRECO IN (SELECT IDCONDICAOTABELAPRECO
                                                                  FROM CONDICAOTABELAPRECOUSUARIO CTU
                                                                 INNER JOIN USUARIO U ON U.IDUSUARIO = CTU.IDUSUARIO
                                                                 WHERE CTU.IDUSUARIO = ?
                                                                   AND CURRENT_DATE BETWEEN U.DATAINICIOVIGENCIAVENDEDOR AND COALESCE(U.DATAFIMVIGENCIAVENDEDOR, CURRENT_DATE)
                                                                   AND CURRENT_DATE BETWEEN CTU.DATAINICIOVIGENCIA AND COALESCE(CTU.DATAFIMVIGENCIA, CURRENT_DATE)
                                                                UNION
                                                                SELECT IDCONDICAOTABELAPRECO
                                                                  FROM CONDICAOTABELAPRECOREGIAO CTR
                                                                 INNER JOIN USUARIOREGIAO UR ON UR.IDREGIAO = CTR.IDREGIAO
                                                                 INNER JOIN USUARIO U ON U.IDUSUARIO = UR.IDUSUARIO
                                                                 WHERE U.IDUSUARIO = ?
                                                                   AND CURRENT_DATE BETWEEN CTR.DATAINICIOVIGENCIA AND COALESCE(CTR.DATAFIMVIGENCIA, CURRENT_DATE)
                                                                   AND CURRENT_DATE BETWEEN U.DATAINICIOVIGENCIAVENDEDOR AND COALESCE(U.DATAFIMVIGENCIAVENDEDOR, CURRENT_DATE)
                                                                   AND CURRENT_DATE BETWEEN UR.DATAINICIOVIGENCIA AND COALESCE(UR.DATAFIMVIGENCIA, CURRENT_DATE)
                                                                UNION
                                                                SELECT IDCONDICAOTABELAPRECO
                                                                  FROM CONDICAOTABELAPRECOFILIAL CTF
                                                                 INNER JOIN (SELECT DISTINCT PUFW.IDFILIAL,
                                                                                    PUFW.IDUSUARIO,
                                                                                    PUFW.DATAINICIOVIGENCIA,
                                                                                    PUFW.DATAFIMVIGENCIA
                                                                               FROM PERFILUSUARIOFILIALWEB PUFW
                                                                              WHERE PUFW.IDUSUARIO = ?) UF ON UF.IDFILIAL = CTF.IDFILIAL
                                                                 INNER JOIN USUARIO U ON U.IDUSUARIO = UF.IDUSUARIO
                                                                 WHERE U.IDUSUARIO = ?
                                                                   AND UF.IDFILIAL = ?
                                                                   AND CURRENT_DATE BETWEEN CTF.DATAINICIOVIGENCIA AND COALESCE(CTF.DATAFIMVIGENCIA, CURRENT_DATE)
                                                                   AND CURRENT_DATE BETWEEN UF.DATAINICIOVIGENCIA AND COALESCE(UF.DATAFIMVIGENCIA, CURRENT_DATE)
                                                                   AND CURRENT_DATE BETWEEN U.DATAINICIOVIGENCIAVENDEDOR AND COALESCE(U.DATAFIMVIGENCIAVENDEDOR, CURRENT_DATE)
                                                                UNION
                                                                SELECT IDCONDICAOTABELAPRECO
                                                                  FROM CONDICAOTABELAPRECOLOCAL CTL
                                                                 INNER JOIN USUARIOLOCAL UL ON UL.IDLOCAL = CTL.IDLOCAL
                                                                 INNER JOIN USUARIO U ON U.IDUSUARIO = UL.IDUSUARIO
                                                                 WHERE U.IDUSUARIO = ?
                                                                   AND CURRENT_DATE BETWEEN CTL.DATAINICIOVIGENCIA AND COALESCE(CTL.DATAFIMVIGENCIA, CURRENT_DATE)
                                                                   AND CURRENT_DATE BETWEEN U.DATAINICIOVIGENCIAVENDEDOR AND COALESCE(U.DATAFIMVIGENCIAVENDEDOR, CURRENT_DATE)
                                                                   AND CURRENT_DATE BETWEEN UL.DATAINICIOVIGENCIA AND COALESCE(UL.DATAFIMVIGENCIA, CURRENT_DATE)
                                                                UNION
                                                                SELECT IDCONDICAOTABELAPRECO
                                                                  FROM CONDICAOTABELAPRECOLOCAL CTL
                                                                 INNER JOIN LOCAL L ON L.IDLOCAL = CTL.IDLOCAL
                                                                 INNER JOIN REGIAOLOCAL RL ON RL.IDLOCAL = L.IDLOCAL
                                                                 INNER JOIN USUARIOREGIAO UR ON UR.IDREGIAO = RL.IDREGIAO
                                                                 INNER JOIN USUARIO U ON U.IDUSUARIO = UR.IDUSUARIO
                                                                 WHERE U.IDUSUARIO = ?
                                                                   AND COALESCE(L.ATIVO, 1) = 1 AND L.ELIMINADO = 0
                                                                   AND CURRENT_DATE BETWEEN CTL.DATAINICIOVIGENCIA AND COALESCE(CTL.DATAFIMVIGENCIA, CURRENT_DATE)
                                                                   AND CURRENT_DATE BETWEEN U.DATAINICIOVIGENCIAVENDEDOR AND COALESCE(U.DATAFIMVIGENCIAVENDEDOR, CURRENT_DATE)
                                                                   AND CURRENT_DATE BETWEEN UR.DATAINICIOVIGENCIA AND COALESCE(UR.DATAFIMVIGENCIA, CURRENT_DATE)
                                                                   AND CURRENT_DATE BETWEEN RL.DATAINICIOVIGENCIA AND COALESCE(RL.DATAFIMVIGENCIA, CURRENT_DATE)
                                                                UNION
                                                                SELECT IDCONDICAOTABELAPRECO
                                                                  FROM CONDICAOTABELAPRECOLOCAL CTL
                                                                 INNER JOIN LOCAL L ON L.IDLOCAL = CTL.IDLOCAL
                                                                 INNER JOIN CIDADEREGIAO CR ON CR.IDCIDADE = L.IDCIDADE
                                                                 INNER JOIN USUARIOREGIAO UR ON UR.IDREGIAO = CR.IDREGIAO
                                                                 INNER JOIN USUARIO U ON U.IDUSUARIO = UR.IDUSUARIO
                                                                 WHERE U.IDUSUARIO = ?
                                                                   AND COALESCE(L.ATIVO, 1) = 1 AND L.ELIMINADO = 0
                                                                   AND CURRENT_DATE BETWEEN DATE(CR.DATAINICIOVIGENCIA) AND COALESCE(CR.DATAFIMVIGENCIA, CURRENT_DATE)
                                                                   AND CURRENT_DATE BETWEEN CTL.DATAINICIOVIGENCIA AND COALESCE(CTL.DATAFIMVIGENCIA, CURRENT_DATE)
                                                                   AND CURRENT_DATE BETWEEN U.DATAINICIOVIGENCIAVENDEDOR AND COALESCE(U.DATAFIMVIGENCIAVENDEDOR, CURRENT_DATE)
                                                                   AND CURRENT_DATE BETWEEN UR.DATAINICIOVIGENCIA AND COALESCE(UR.DATAFIMVIGENCIA, CURRENT_DATE))";

            // The caller resumes with the mapped list once the query finishes. The selected
            // columns include no cooperative price, no freight and no payment-term id, so those
            // ItemTabelaPreco properties are not filled from this query. An item reached through
            // conditions with different corrections comes back once per distinct corrected price.
            return await SelectAsync<ItemTabelaPreco>(query, parameters.ToArray());
        }

        /// <summary>
        /// Returns a product's items per payment term instead of per list. idCondicaoDePagamento
        /// filters CTP.IDCONDICAODEPAGAMENTO, and null (sent as -1) returns every term.
        /// </summary>
        public List<ItemTabelaPreco> findTabelaPrecoPorVendedorProdutoCondicaoDePagamentoPedido(long idProduto, long? idCondicaoDePagamento)
        {
            // Each validity test here passes both bounds through DATE(), which drops the time of
            // day. A condition ending later today or earlier today therefore still counts for the
            // whole day, and because BETWEEN includes both ends, the last day of validity is still
            // valid.
            List<object> parameters = new List<object>();
            // Product first, to match ITP.IDPRODUTO = ?, the first placeholder in the WHERE
            // clause.
            parameters.Add(idProduto);
            // "(CTP.IDCONDICAODEPAGAMENTO = ? OR ? = -1)" reads this value twice, once for the
            // comparison and once for the sentinel test.
            parameters.Add(idCondicaoDePagamento ?? -1);
            // Example: term 9 gives "CTP.IDCONDICAODEPAGAMENTO = 9 OR 9 = -1", so only conditions
            // that use term 9 remain. The product, the three validity tests and the access filter
            // still apply on top of it.
            parameters.Add(idCondicaoDePagamento ?? -1);
            // Direct-grant user for CTU.IDUSUARIO = ?. The grant and the user's seller period must
            // both be current.
            parameters.Add(MobileContext.Instance.getIdUsuario());
            // Region path user. The condition-region link, the user's region membership and the
            // seller period are all tested against today.
            parameters.Add(MobileContext.Instance.getIdUsuario());
            // User inside the PERFILUSUARIOFILIALWEB derived table of the branch path.
            parameters.Add(MobileContext.Instance.getIdUsuario());
            // Outer USUARIO check of the branch path, which adds the seller-period test for that
            // path.
            parameters.Add(MobileContext.Instance.getIdUsuario());
            // Logged-in branch, used for the branch-profile access path.
            parameters.Add(MobileContext.Instance.getIdFilial());
            // Direct location path, through USUARIOLOCAL.
            parameters.Add(MobileContext.Instance.getIdUsuario());
            // Location-by-region path, which also requires the location to be active and not
            // marked ELIMINADO = 0 false.
            parameters.Add(MobileContext.Instance.getIdUsuario());
            // Location-by-city-region path, through the location's city and CIDADEREGIAO, with the
            // same ATIVO and ELIMINADO tests.
            parameters.Add(MobileContext.Instance.getIdUsuario());
            parameters.Add(MobileContext.Instance.getIdUsuario());

            // A list attached to the same term through two conditions gives identical rows, and
            // DISTINCT merges them. Different terms stay separate because their id, description
            // and corrected prices differ.
            string query = $@"SELECT DISTINCT TP.IDTABELADEPRECO AS IDTABELADEPRECO,
                                           ITP.IDITEMTABELADEPRECO AS IDITEMTABELADEPRECO,
                                           TP.DESCRICAO AS DESCRICAO,
                                           ROUND(ITP.PRECO * ((100 + COALESCE(CDP.PERCENTUALCORRECAO, 0))/100), 3) AS PRECO,
                                           ROUND(COALESCE(ITP.PRECOCOOPERADO,ITP.PRECO) * ((100 + COALESCE(CDP.PERCENTUALCORRECAO, 0))/100), 3) AS PRECOCOOPERADO,
                                           ITP.DESCONTOMAXIMO AS DESCONTOMAXIMO,
                                           ROUND(ITP.PRECOMAXIMO * ((100 + COALESCE(CDP.PERCENTUALCORRECAO, 0))/100), 3) AS PRECOMAXIMO,
                                           ROUND(ITP.PRECOMINIMO * ((100 + COALESCE(CDP.PERCENTUALCORRECAO, 0))/100), 3) AS PRECOMINIMO,
                                           TP.CODIGO AS CODIGO,
                                           ITP.VALORPREMIACAO AS VALORPREMIACAO,
                                           ITP.PERCENTUALPREMIACAO AS PERCENTUALPREMIACAO,
                                           ITP.IDPRODUTO AS IDPRODUTO,
                                           CDP.IDCONDICAODEPAGAMENTO AS IDCONDICAODEPAGAMENTO,
                                           CDP.DESCRICAO AS DESCRICAOCONDICAODEPAGAMENTO
                             FROM ITEMTABELADEPRECO ITP
                            INNER JOIN TABELADEPRECO TP USING(IDTABELADEPRECO)
                            INNER JOIN CONDICAOTABELAPRECO CTP USING(IDTABELADEPRECO)
                            INNER JOIN CONDICAODEPAGAMENTO CDP USING (IDCONDICAODEPAGAMENTO)
                            WHERE ITP.IDPRODUTO = ?
                              AND (CTP.IDCONDICAODEPAGAMENTO = ? OR ? = -1)
                              AND CURRENT_DATE BETWEEN DATE(CTP.DATAINICIOVIGENCIA) AND DATE(COALESCE(CTP.DATAFIMVIGENCIA, CURRENT_DATE))
                              AND CURRENT_DATE BETWEEN DATE(TP.DATAINICIOVIGENCIA) AND DATE(COALESCE(TP.DATAFIMVIGENCIA, CURRENT_DATE))
                              AND CURRENT_DATE BETWEEN DATE(ITP.DATAINICIOVIGENCIA) AND DATE(COALESCE(ITP.DATAFIMVIGENCIA, CURRENT_DATE))
                              AND CTP.IDCONDICAOTABELAPRECO IN (SELECT IDCONDICAOTABELAPRECO
                                                                  FROM CONDICAOTABELAPRECOUSUARIO CTU
                                                                 INNER JOIN USUARIO U ON U.IDUSUARIO = CTU.IDUSUARIO
                                                                 WHERE CTU.IDUSUARIO = ?
                                                                   AND CURRENT_DATE BETWEEN DATE(U.DATAINICIOVIGENCIAVENDEDOR) AND DATE(COALESCE(U.DATAFIMVIGENCIAVENDEDOR, CURRENT_DATE))
                                                                   AND CURRENT_DATE BETWEEN DATE(CTU.DATAINICIOVIGENCIA) AND DATE(COALESCE(CTU.DATAFIMVIGENCIA, CURRENT_DATE))
                                                                UNION
                                                                SELECT IDCONDICAOTABELAPRECO
                                                                  FROM CONDICAOTABELAPRECOREGIAO CTR
                                                                 INNER JOIN USUARIOREGIAO UR ON UR.IDREGIAO = CTR.IDREGIAO
                                                                 INNER JOIN USUARIO U ON U.IDUSUARIO = UR.IDUSUARIO
                                                                 WHERE U.IDUSUARIO = ?
                                                                   AND CURRENT_DATE BETWEEN DATE(CTR.DATAINICIOVIGENCIA) AND DATE(COALESCE(CTR.DATAFIMVIGENCIA, CURRENT_DATE))
                                                                   AND CURRENT_DATE BETWEEN DATE(U.DATAINICIOVIGENCIAVENDEDOR) AND DATE(COALESCE(U.DATAFIMVIGENCIAVENDEDOR, CURRENT_DATE))
                                                                   AND CURRENT_DATE BETWEEN DATE(UR.DATAINICIOVIGENCIA) AND DATE(COALESCE(UR.DATAFIMVIGENCIA, CURRENT_DATE))
                                                                UNION
                                                                SELECT IDCONDICAOTABELAPRECO
                                                                  FROM CONDICAOTABELAPRECOFILIAL CTF
                                                                 INNER JOIN (SELECT DISTINCT PUFW.IDFILIAL,
                                                                                    PUFW.IDUSUARIO,
                                                                                    PUFW.DATAINICIOVIGENCIA,
                                                                                    PUFW.DATAFIMVIGENCIA
                                                                               FROM PERFILUSUARIOFILIALWEB PUFW
                                                                              WHERE PUFW.IDUSUARIO = ?) UF ON UF.IDFILIAL = CTF.IDFILIAL
                                                                 INNER JOIN USUARIO U ON U.IDUSUARIO = UF.IDUSUARIO
                                                                 WHERE U.IDUSUARIO = ?
                                                                   AND UF.IDFILIAL = ?
                                                                   AND CURRENT_DATE BETWEEN DATE(CTF.DATAINICIOVIGENCIA) AND DATE(COALESCE(CTF.DATAFIMVIGENCIA, CURRENT_DATE))
                                                                   AND CURRENT_DATE BETWEEN DATE(UF.DATAINICIOVIGENCIA) AND DATE(COALESCE(UF.DATAFIMVIGENCIA, CURRENT_DATE))
                                                                   AND CURRENT_DATE BETWEEN DATE(U.DATAINICIOVIGENCIAVENDEDOR) AND DATE(COALESCE(U.DATAFIMVIGENCIAVENDEDOR, CURRENT_DATE))
                                                                UNION
                                                                SELECT IDCONDICAOTABELAPRECO
                                                                  FROM CONDICAOTABELAPRECOLOCAL CTL
                                                                 INNER JOIN USUARIOLOCAL UL ON UL.IDLOCAL = CTL.IDLOCAL
                                                                 INNER JOIN USUARIO U ON U.IDUSUARIO = UL.IDUSUARIO
                                                                 WHERE U.IDUSUARIO = ?
                                                                   AND CURRENT_DATE BETWEEN DATE(CTL.DATAINICIOVIGENCIA) AND DATE(COALESCE(CTL.DATAFIMVIGENCIA, CURRENT_DATE))
                                                                   AND CURRENT_DATE BETWEEN DATE(U.DATAINICIOVIGENCIAVENDEDOR) AND DATE(COALESCE(U.DATAFIMVIGENCIAVENDEDOR, CURRENT_DATE))
                                                                   AND CURRENT_DATE BETWEEN DATE(UL.DATAINICIOVIGENCIA) AND DATE(COALESCE(UL.DATAFIMVIGENCIA, CURRENT_DATE))
                                                                UNION
                                                                SELECT IDCONDICAOTABELAPRECO
                                                                  FROM CONDICAOTABELAPRECOLOCAL CTL
                                                                 INNER JOIN LOCAL L ON L.IDLOCAL = CTL.IDLOCAL
                                                                 INNER JOIN REGIAOLOCAL RL ON RL.IDLOCAL = L.IDLOCAL
                                                                 INNER JOIN USUARIOREGIAO UR ON UR.IDREGIAO = RL.IDREGIAO
                                                                 INNER JOIN USUARIO U ON U.IDUSUARIO = UR.IDUSUARIO
                                                                 WHERE U.IDUSUARIO = ?
                                                                   AND COALESCE(L.ATIVO, 1) = 1 AND L.ELIMINADO = 0
                                                                   AND CURRENT_DATE BETWEEN DATE(CTL.DATAINICIOVIGENCIA) AND DATE(COALESCE(CTL.DATAFIMVIGENCIA, CURRENT_DATE))
                                                                   AND CURRENT_DATE BETWEEN DATE(U.DATAINICIOVIGENCIAVENDEDOR) AND DATE(COALESCE(U.DATAFIMVIGENCIAVENDEDOR, CURRENT_DATE))
                                                                   AND CURRENT_DATE BETWEEN DATE(UR.DATAINICIOVIGENCIA) AND DATE(COALESCE(UR.DATAFIMVIGENCIA, CURRENT_DATE))
                                                                   AND CURRENT_DATE BETWEEN DATE(RL.DATAINICIOVIGENCIA) AND DATE(COALESCE(RL.DATAFIMVIGENCIA, CURRENT_DATE))
                                                                UNION
                                                                SELECT IDCONDICAOTABELAPRECO
                                                                  FROM CONDICAOTABELAPRECOLOCAL CTL
                                                                 INNER JOIN LOCAL L ON L.IDLOCAL = CTL.IDLOCAL
                                                                 INNER JOIN CIDADEREGIAO CR ON CR.IDCIDADE = L.IDCIDADE
                                                                 INNER JOIN USUARIOREGIAO UR ON UR.IDREGIAO = CR.IDREGIAO
                                                                 INNER JOIN USUARIO U ON U.IDUSUARIO = UR.IDUSUARIO
                                                                 WHERE U.IDUSUARIO = ?
                                                                   AND COALESCE(L.ATIVO, 1) = 1 AND L.ELIMINADO = 0
                                                                   AND CURRENT_DATE BETWEEN DATE(CR.DATAINICIOVIGENCIA) AND COALESCE(CR.DATAFIMVIGENCIA, CURRENT_DATE)
                                                                   AND CURRENT_DATE BETWEEN DATE(CTL.DATAINICIOVIGENCIA) AND DATE(COALESCE(CTL.DATAFIMVIGENCIA, CURRENT_DATE))
                                                                   AND CURRENT_DATE BETWEEN DATE(U.DATAINICIOVIGENCIAVENDEDOR) AND DATE(COALESCE(U.DATAFIMVIGENCIAVENDEDOR, CURRENT_DATE))
                                                                   AND CURRENT_DATE BETWEEN DATE(UR.DATAINICIOVIGENCIA) AND DATE(COALESCE(UR.DATAFIMVIGENCIA, CURRENT_DATE)))";

            // Each row carries IDCONDICAODEPAGAMENTO and DESCRICAOCONDICAODEPAGAMENTO, so the
            // caller can group prices by term. Example: an item with PRECO 40, reached through one
            // term with correction 2.5 and another with none, comes back twice, as 41.000 under
            // the first term and 40.000 under the second.
            return Select<ItemTabelaPreco>(query, parameters.ToArray());
        }

        /// <summary>
        /// Async twin of findTabelaPrecoPorVendedorProdutoCondicaoDePagamentoPedido, with the same
        /// SQL and the same parameter order. A change to either query has to be made in both to
        /// keep their results equal.
        /// </summary>
        public async Task<List<ItemTabelaPreco>> findTabelaPrecoPorVendedorProdutoCondicaoDePagamentoPedidoAsync(long idProduto, long? idCondicaoDePagamento)
        {
            // Values are added strictly in the order of the ? marks in the text below. Moving any
            // Add call shifts every value after it onto the wrong placeholder.
            List<object> parameters = new List<object>();
            // Binds ITP.IDPRODUTO = ?, the first placeholder.
            parameters.Add(idProduto);
            // Null becomes -1 in both slots, so every payment term qualifies.
            parameters.Add(idCondicaoDePagamento ?? -1);
            // Example: term 9 keeps only conditions using term 9, because
            // "CTP.IDCONDICAODEPAGAMENTO = 9 OR 9 = -1" is true only for those rows.
            parameters.Add(idCondicaoDePagamento ?? -1);
            // Direct-grant user, bound to CTU.IDUSUARIO = ?.
            parameters.Add(MobileContext.Instance.getIdUsuario());
            // Region path user, checked with the region link, the membership and the seller period
            // all current.
            parameters.Add(MobileContext.Instance.getIdUsuario());
            // User inside the web-profile derived table of the branch path.
            parameters.Add(MobileContext.Instance.getIdUsuario());
            // Outer USUARIO check of the branch path, carrying the seller-period test.
            parameters.Add(MobileContext.Instance.getIdUsuario());
            // Logged-in branch, used for the branch-profile access path.
            parameters.Add(MobileContext.Instance.getIdFilial());
            // Direct location path, through USUARIOLOCAL.
            parameters.Add(MobileContext.Instance.getIdUsuario());
            // Location-by-region path, through REGIAOLOCAL and USUARIOREGIAO.
            parameters.Add(MobileContext.Instance.getIdUsuario());
            // Location-by-city-region path, through CIDADEREGIAO.
            parameters.Add(MobileContext.Instance.getIdUsuario());
            parameters.Add(MobileContext.Instance.getIdUsuario());

            // This is a plain verbatim string, because nothing is spliced into it. Prices are
            // multiplied by (100 + PERCENTUALCORRECAO) / 100 and rounded to three decimals, and a
            // null cooperative price falls back to PRECO before the correction. Example:
            // PRECOCOOPERADO null, PRECO 40 and correction 2.5 give PRECOCOOPERADO 41.000.
            string query = @"SELECT DISTINCT TP.IDTABELADEPRECO AS IDTABELADEPRECO,
                                           ITP.IDITEMTABELADEPRECO AS IDITEMTABELADEPRECO,
                                           TP.DESCRICAO AS DESCRICAO,
                                           ROUND(ITP.PRECO * ((100 + COALESCE(CDP.PERCENTUALCORRECAO, 0))/100), 3) AS PRECO,
                                           ROUND(COALESCE(ITP.PRECOCOOPERADO,ITP.PRECO) * ((100 + COALESCE(CDP.PERCENTUALCORRECAO, 0))/100), 3) AS PRECOCOOPERADO,
                                           ITP.DESCONTOMAXIMO AS DESCONTOMAXIMO,
                                           ROUND(ITP.PRECOMAXIMO * ((100 + COALESCE(CDP.PERCENTUALCORRECAO, 0))/100), 3) AS PRECOMAXIMO,
                                           ROUND(ITP.PRECOMINIMO * ((100 + COALESCE(CDP.PERCENTUALCORRECAO, 0))/100), 3) AS PRECOMINIMO,
                                           TP.CODIGO AS CODIGO,
                                           ITP.VALORPREMIACAO AS VALORPREMIACAO,
                                           ITP.PERCENTUALPREMIACAO AS PERCENTUALPREMIACAO,
                                           ITP.IDPRODUTO AS IDPRODUTO,
                                           CDP.IDCONDICAODEPAGAMENTO AS IDCONDICAODEPAGAMENTO,
                                           CDP.DESCRICAO AS DESCRICAOCONDICAODEPAGAMENTO
                             FROM ITEMTABELADEPRECO ITP
                            INNER JOIN TABELADEPRECO TP USING(IDTABELADEPRECO)
                            INNER JOIN CONDICAOTABELAPRECO CTP USING(IDTABELADEPRECO)
                            INNER JOIN CONDICAODEPAGAMENTO CDP USING (IDCONDICAODEPAGAMENTO)
                            WHERE ITP.IDPRODUTO = ?
                              AND (CTP.IDCONDICAODEPAGAMENTO = ? OR ? = -1)
                              AND CURRENT_DATE BETWEEN DATE(CTP.DATAINICIOVIGENCIA) AND DATE(COALESCE(CTP.DATAFIMVIGENCIA, CURRENT_DATE))
                              AND CURRENT_DATE BETWEEN DATE(TP.DATAINICIOVIGENCIA) AND DATE(COALESCE(TP.DATAFIMVIGENCIA, CURRENT_DATE))
                              AND CURRENT_DATE BETWEEN DATE(ITP.DATAINICIOVIGENCIA) AND DATE(COALESCE(ITP.DATAFIMVIGENCIA, CURRENT_DATE))
                              AND CTP.IDCONDICAOTABELAPRECO IN (SELECT IDCONDICAOTABELAPRECO
                                                                  FROM CONDICAOTABELAPRECOUSUARIO CTU
                                                                 INNER JOIN USUARIO U ON U.IDUSUARIO = CTU.IDUSUARIO
                                                                 WHERE CTU.IDUSUARIO = ?
                                                                   AND CURRENT_DATE BETWEEN DATE(U.DATAINICIOVIGENCIAVENDEDOR) AND DATE(COALESCE(U.DATAFIMVIGENCIAVENDEDOR, CURRENT_DATE))
                                                                   AND CURRENT_DATE BETWEEN DATE(CTU.DATAINICIOVIGENCIA) AND DATE(COALESCE(CTU.DATAFIMVIGENCIA, CURRENT_DATE))
                                                                UNION
                                                                SELECT IDCONDICAOTABELAPRECO
                                                                  FROM CONDICAOTABELAPRECOREGIAO CTR
                                                                 INNER JOIN USUARIOREGIAO UR ON UR.IDREGIAO = CTR.IDREGIAO
                                                                 INNER JOIN USUARIO U ON U.IDUSUARIO = UR.IDUSUARIO
                                                                 WHERE U.IDUSUARIO = ?
                                                                   AND CURRENT_DATE BETWEEN DATE(CTR.DATAINICIOVIGENCIA) AND DATE(COALESCE(CTR.DATAFIMVIGENCIA, CURRENT_DATE))
                                                                   AND CURRENT_DATE BETWEEN DATE(U.DATAINICIOVIGENCIAVENDEDOR) AND DATE(COALESCE(U.DATAFIMVIGENCIAVENDEDOR, CURRENT_DATE))
                                                                   AND CURRENT_DATE BETWEEN DATE(UR.DATAINICIOVIGENCIA) AND DATE(COALESCE(UR.DATAFIMVIGENCIA, CURRENT_DATE))
                                                                UNION
                                                                SELECT IDCONDICAOTABELAPRECO
                                                                  FROM CONDICAOTABELAPRECOFILIAL CTF
                                                                 INNER JOIN (SELECT DISTINCT PUFW.IDFILIAL,
                                                                                    PUFW.IDUSUARIO,
                                                                                    PUFW.DATAINICIOVIGENCIA,
                                                                                    PUFW.DATAFIMVIGENCIA
                                                                               FROM PERFILUSUARIOFILIALWEB PUFW
                                                                              WHERE PUFW.IDUSUARIO = ?) UF ON UF.IDFILIAL = CTF.IDFILIAL
                                                                 INNER JOIN USUARIO U ON U.IDUSUARIO = UF.IDUSUARIO
                                                                 WHERE U.IDUSUARIO = ?
                                                                   AND UF.IDFILIAL = ?
                                                                   AND CURRENT_DATE BETWEEN DATE(CTF.DATAINICIOVIGENCIA) AND DATE(COALESCE(CTF.DATAFIMVIGENCIA, CURRENT_DATE))
                                                                   AND CURRENT_DATE BETWEEN DATE(UF.DATAINICIOVIGENCIA) AND DATE(COALESCE(UF.DATAFIMVIGENCIA, CURRENT_DATE))
                                                                   AND CURRENT_DATE BETWEEN DATE(U.DATAINICIOVIGENCIAVENDEDOR) AND DATE(COALESCE(U.DATAFIMVIGENCIAVENDEDOR, CURRENT_DATE))
                                                                UNION
                                                                SELECT IDCONDICAOTABELAPRECO
                                                                  FROM CONDICAOTABELAPRECOLOCAL CTL
                                                                 INNER JOIN USUARIOLOCAL UL ON UL.IDLOCAL = CTL.IDLOCAL
                                                                 INNER JOIN USUARIO U ON U.IDUSUARIO = UL.IDUSUARIO
                                                                 WHERE U.IDUSUARIO = ?
                                                                   AND CURRENT_DATE BETWEEN DATE(CTL.DATAINICIOVIGENCIA) AND DATE(COALESCE(CTL.DATAFIMVIGENCIA, CURRENT_DATE))
                                                                   AND CURRENT_DATE BETWEEN DATE(U.DATAINICIOVIGENCIAVENDEDOR) AND DATE(COALESCE(U.DATAFIMVIGENCIAVENDEDOR, CURRENT_DATE))
                                                                   AND CURRENT_DATE BETWEEN DATE(UL.DATAINICIOVIGENCIA) AND DATE(COALESCE(UL.DATAFIMVIGENCIA, CURRENT_DATE))
                                                                UNION
                                                                SELECT IDCONDICAOTABELAPRECO
                                                                  FROM CONDICAOTABELAPRECOLOCAL CTL
                                                                 INNER JOIN LOCAL L ON L.IDLOCAL = CTL.IDLOCAL
                                                                 INNER JOIN REGIAOLOCAL RL ON RL.IDLOCAL = L.IDLOCAL
                                                                 INNER JOIN USUARIOREGIAO UR ON UR.IDREGIAO = RL.IDREGIAO
                                                                 INNER JOIN USUARIO U ON U.IDUSUARIO = UR.IDUSUARIO
                                                                 WHERE U.IDUSUARIO = ?
                                                                   AND COALESCE(L.ATIVO, 1) = 1 AND L.ELIMINADO = 0
                                                                   AND CURRENT_DATE BETWEEN DATE(CTL.DATAINICIOVIGENCIA) AND DATE(COALESCE(CTL.DATAFIMVIGENCIA, CURRENT_DATE))
                                                                   AND CURRENT_DATE BETWEEN DATE(U.DATAINICIOVIGENCIAVENDEDOR) AND DATE(COALESCE(U.DATAFIMVIGENCIAVENDEDOR, CURRENT_DATE))
                                                                   AND CURRENT_DATE BETWEEN DATE(UR.DATAINICIOVIGENCIA) AND DATE(COALESCE(UR.DATAFIMVIGENCIA, CURRENT_DATE))
                                                                   AND CURRENT_DATE BETWEEN DATE(RL.DATAINICIOVIGENCIA) AND DATE(COALESCE(RL.DATAFIMVIGENCIA, CURRENT_DATE))
                                                                UNION
                                                                SELECT IDCONDICAOTABELAPRECO
                                                                  FROM CONDICAOTABELAPRECOLOCAL CTL
                                                                 INNER JOIN LOCAL L ON L.IDLOCAL = CTL.IDLOCAL
                                                                 INNER JOIN CIDADEREGIAO CR ON CR.IDCIDADE = L.IDCIDADE
                                                                 INNER JOIN USUARIOREGIAO UR ON UR.IDREGIAO = CR.IDREGIAO
                                                                 INNER JOIN USUARIO U ON U.IDUSUARIO = UR.IDUSUARIO
                                                                 WHERE U.IDUSUARIO = ?
                                                                   AND COALESCE(L.ATIVO, 1) = 1 AND L.ELIMINADO = 0
                                                                   AND CURRENT_DATE BETWEEN DATE(CR.DATAINICIOVIGENCIA) AND COALESCE(CR.DATAFIMVIGENCIA, CURRENT_DATE)
                                                                   AND CURRENT_DATE BETWEEN DATE(CTL.DATAINICIOVIGENCIA) AND DATE(COALESCE(CTL.DATAFIMVIGENCIA, CURRENT_DATE))
                                                                   AND CURRENT_DATE BETWEEN DATE(U.DATAINICIOVIGENCIAVENDEDOR) AND DATE(COALESCE(U.DATAFIMVIGENCIAVENDEDOR, CURRENT_DATE))
                                                                   AND CURRENT_DATE BETWEEN DATE(UR.DATAINICIOVIGENCIA) AND DATE(COALESCE(UR.DATAFIMVIGENCIA, CURRENT_DATE)))";

            // When nothing matches, the product has no item valid today in any list the user
            // reaches through a condition for the requested term. With -1, any term qualifies.
            return await SelectAsync<ItemTabelaPreco>(query, parameters.ToArray());
        }

        /// <summary>
        /// Returns the lists the user may use with one payment term, including the DOLAR flag. The
        /// term id has no sentinel here and is always applied.
        /// </summary>
        public async Task<List<TabelaDePreco>> findTabelaPrecoPorCondicaoDePagamentoAsync(long idCondicaoDePagamento)
        {
            // Only the payment-term filter comes before the access values. There is no product or
            // list filter in this query.
            List<object> parameters = new List<object>();
            // The first placeholder is the term. The remaining eight belong to the access filter:
            // seven user ids, with the branch in fifth position among them.
            parameters.Add(idCondicaoDePagamento);
            // Direct-grant user, the second value overall, right after the term.
            parameters.Add(MobileContext.Instance.getIdUsuario());
            // Region path user, with the region link, the membership and the seller period all
            // current.
            parameters.Add(MobileContext.Instance.getIdUsuario());
            // User inside the PERFILUSUARIOFILIALWEB derived table.
            parameters.Add(MobileContext.Instance.getIdUsuario());
            // Outer USUARIO check of the branch path.
            parameters.Add(MobileContext.Instance.getIdUsuario());
            // Logged-in branch, used for the branch-profile access path.
            parameters.Add(MobileContext.Instance.getIdFilial());
            // Direct location path, through USUARIOLOCAL.
            parameters.Add(MobileContext.Instance.getIdUsuario());
            // Location-by-region path, limited to active locations not marked as eliminated.
            parameters.Add(MobileContext.Instance.getIdUsuario());
            // Location-by-city-region path. This is the last placeholder in the text.
            parameters.Add(MobileContext.Instance.getIdUsuario());

            // The items are not joined, so each list appears once per distinct combination of the
            // selected columns, whatever its item count.
            string query = $@"SELECT DISTINCT 
                                  TP.IDTABELADEPRECO AS IDTABELADEPRECO,
                                  TP.DESCRICAO AS DESCRICAO,
                                  TP.CODIGO AS CODIGO,
                                  TP.DOLAR AS DOLAR
                             FROM TABELADEPRECO TP
                            INNER JOIN CONDICAOTABELAPRECO CTP USING(IDTABELADEPRECO)
                            INNER JOIN CONDICAODEPAGAMENTO CDP USING (IDCONDICAODEPAGAMENTO)
                            WHERE (CTP.IDCONDICAODEPAGAMENTO = ?)
                              AND CURRENT_DATE BETWEEN DATE(CTP.DATAINICIOVIGENCIA) AND DATE(COALESCE(CTP.DATAFIMVIGENCIA, CURRENT_DATE))
                              AND CURRENT_DATE BETWEEN DATE(TP.DATAINICIOVIGENCIA) AND DATE(COALESCE(TP.DATAFIMVIGENCIA, CURRENT_DATE))
                              AND (SELECT COUNT(*) FROM ITEMTABELADEPRECO ITP WHERE ITP.IDTABELADEPRECO = TP.IDTABELADEPRECO AND CURRENT_DATE BETWEEN DATE(ITP.DATAINICIOVIGENCIA) AND DATE(COALESCE(ITP.DATAFIMVIGENCIA, CURRENT_DATE))) > 0
                              AND CTP.IDCONDICAOTABELAPRECO IN (SELECT IDCONDICAOTABELAPRECO
                                                                  FROM CONDICAOTABELAPRECOUSUARIO CTU
                                                                 INNER JOIN USUARIO U ON U.IDUSUARIO = CTU.IDUSUARIO
                                                                 WHERE CTU.IDUSUARIO = ?
                                                                   AND CURRENT_DATE BETWEEN DATE(U.DATAINICIOVIGENCIAVENDEDOR) AND DATE(COALESCE(U.DATAFIMVIGENCIAVENDEDOR, CURRENT_DATE))
                                                                   AND CURRENT_DATE BETWEEN DATE(CTU.DATAINICIOVIGENCIA) AND DATE(COALESCE(CTU.DATAFIMVIGENCIA, CURRENT_DATE))
                                                                UNION
                                                                SELECT IDCONDICAOTABELAPRECO
                                                                  FROM CONDICAOTABELAPRECOREGIAO CTR
                                                                 INNER JOIN USUARIOREGIAO UR ON UR.IDREGIAO = CTR.IDREGIAO
                                                                 INNER JOIN USUARIO U ON U.IDUSUARIO = UR.IDUSUARIO
                                                                 WHERE U.IDUSUARIO = ?
                                                                   AND CURRENT_DATE BETWEEN DATE(CTR.DATAINICIOVIGENCIA) AND DATE(COALESCE(CTR.DATAFIMVIGENCIA, CURRENT_DATE))
                                                                   AND CURRENT_DATE BETWEEN DATE(U.DATAINICIOVIGENCIAVENDEDOR) AND DATE(COALESCE(U.DATAFIMVIGENCIAVENDEDOR, CURRENT_DATE))
                                                                   AND CURRENT_DATE BETWEEN DATE(UR.DATAINICIOVIGENCIA) AND DATE(COALESCE(UR.DATAFIMVIGENCIA, CURRENT_DATE))
                                                                UNION
                                                                SELECT IDCONDICAOTABELAPRECO
                                                                  FROM CONDICAOTABELAPRECOFILIAL CTF
                                                                 INNER JOIN (SELECT DISTINCT PUFW.IDFILIAL,
                                                                                    PUFW.IDUSUARIO,
                                                                                    PUFW.DATAINICIOVIGENCIA,
                                                                                    PUFW.DATAFIMVIGENCIA
                                                                               FROM PERFILUSUARIOFILIALWEB PUFW
                                                                              WHERE PUFW.IDUSUARIO = ?) UF ON UF.IDFILIAL = CTF.IDFILIAL
                                                                 INNER JOIN USUARIO U ON U.IDUSUARIO = UF.IDUSUARIO
                                                                 WHERE U.IDUSUARIO = ?
                                                                   AND UF.IDFILIAL = ?
                                                                   AND CURRENT_DATE BETWEEN DATE(CTF.DATAINICIOVIGENCIA) AND DATE(COALESCE(CTF.DATAFIMVIGENCIA, CURRENT_DATE))
                                                                   AND CURRENT_DATE BETWEEN DATE(UF.DATAINICIOVIGENCIA) AND DATE(COALESCE(UF.DATAFIMVIGENCIA, CURRENT_DATE))
                                                                   AND CURRENT_DATE BETWEEN DATE(U.DATAINICIOVIGENCIAVENDEDOR) AND DATE(COALESCE(U.DATAFIMVIGENCIAVENDEDOR, CURRENT_DATE))
                                                                UNION
                                                                SELECT IDCONDICAOTABELAPRECO
                                                                  FROM CONDICAOTABELAPRECOLOCAL CTL
                                                                 INNER JOIN USUARIOLOCAL UL ON UL.IDLOCAL = CTL.IDLOCAL
                                                                 INNER JOIN USUARIO U ON U.IDUSUARIO = UL.IDUSUARIO
                                                                 WHERE U.IDUSUARIO = ?
                                                                   AND CURRENT_DATE BETWEEN DATE(CTL.DATAINICIOVIGENCIA) AND DATE(COALESCE(CTL.DATAFIMVIGENCIA, CURRENT_DATE))
                                                                   AND CURRENT_DATE BETWEEN DATE(U.DATAINICIOVIGENCIAVENDEDOR) AND DATE(COALESCE(U.DATAFIMVIGENCIAVENDEDOR, CURRENT_DATE))
                                                                   AND CURRENT_DATE BETWEEN DATE(UL.DATAINICIOVIGENCIA) AND DATE(COALESCE(UL.DATAFIMVIGENCIA, CURRENT_DATE))
                                                                UNION
                                                                SELECT IDCONDICAOTABELAPRECO
                                                                  FROM CONDICAOTABELAPRECOLOCAL CTL
                                                                 INNER JOIN LOCAL L ON L.IDLOCAL = CTL.IDLOCAL
                                                                 INNER JOIN REGIAOLOCAL RL ON RL.IDLOCAL = L.IDLOCAL
                                                                 INNER JOIN USUARIOREGIAO UR ON UR.IDREGIAO = RL.IDREGIAO
                                                                 INNER JOIN USUARIO U ON U.IDUSUARIO = UR.IDUSUARIO
                                                                 WHERE U.IDUSUARIO = ?
                                                                   AND COALESCE(L.ATIVO, 1) = 1 AND L.ELIMINADO = 0
                                                                   AND CURRENT_DATE BETWEEN DATE(CTL.DATAINICIOVIGENCIA) AND DATE(COALESCE(CTL.DATAFIMVIGENCIA, CURRENT_DATE))
                                                                   AND CURRENT_DATE BETWEEN DATE(U.DATAINICIOVIGENCIAVENDEDOR) AND DATE(COALESCE(U.DATAFIMVIGENCIAVENDEDOR, CURRENT_DATE))
                                                                   AND CURRENT_DATE BETWEEN DATE(UR.DATAINICIOVIGENCIA) AND DATE(COALESCE(UR.DATAFIMVIGENCIA, CURRENT_DATE))
                                                                   AND CURRENT_DATE BETWEEN DATE(RL.DATAINICIOVIGENCIA) AND DATE(COALESCE(RL.DATAFIMVIGENCIA, CURRENT_DATE))
                                                                UNION
                                                                SELECT IDCONDICAOTABELAPRECO
                                                                  FROM CONDICAOTABELAPRECOLOCAL CTL
                                                                 INNER JOIN LOCAL L ON L.IDLOCAL = CTL.IDLOCAL
                                                                 INNER JOIN CIDADEREGIAO CR ON CR.IDCIDADE = L.IDCIDADE
                                                                 INNER JOIN USUARIOREGIAO UR ON UR.IDREGIAO = CR.IDREGIAO
                                                                 INNER JOIN USUARIO U ON U.IDUSUARIO = UR.IDUSUARIO
                                                                 WHERE U.IDUSUARIO = ?
                                                                   AND COALESCE(L.ATIVO, 1) = 1 AND L.ELIMINADO = 0
                                                                   AND CURRENT_DATE BETWEEN DATE(CR.DATAINICIOVIGENCIA) AND COALESCE(CR.DATAFIMVIGENCIA, CURRENT_DATE)
                                                                   AND CURRENT_DATE BETWEEN DATE(CTL.DATAINICIOVIGENCIA) AND DATE(COALESCE(CTL.DATAFIMVIGENCIA, CURRENT_DATE))
                                                                   AND CURRENT_DATE BETWEEN DATE(U.DATAINICIOVIGENCIAVENDEDOR) AND DATE(COALESCE(U.DATAFIMVIGENCIAVENDEDOR, CURRENT_DATE))
                                                                   AND CURRENT_DATE BETWEEN DATE(UR.DATAINICIOVIGENCIA) AND DATE(COALESCE(UR.DATAFIMVIGENCIA, CURRENT_DATE)))";


            // A list with no item valid today is excluded by the COUNT(*) > 0 test, even when its
            // condition and grants are current. Each row carries DOLAR, so the caller can tell
            // dollar-priced lists apart without a separate IsTabelaDePrecoEmDolar call for each
            // list. CDP is joined but not filtered, so a condition whose term has no
            // CONDICAODEPAGAMENTO row drops out.
            return await SelectAsync<TabelaDePreco>(query, parameters.ToArray());
        }

        /// <summary>
        /// Returns the lists the user may use with any payment term that still has an open
        /// installment. PRAZOCONDICAODEPAGAMENTO must have a due date of today or later, or no due
        /// date at all.
        /// </summary>
        public async Task<List<ItemTabelaPreco>> findTabelaPrecoPorUsuarioAsync()
        {
            // No filter value comes before the access values, because this lookup covers every
            // payment term that has an open installment.
            List<object> parameters = new List<object>();
            // Eight access values in placeholder order; there is no filter value in front of them.
            parameters.Add(MobileContext.Instance.getIdUsuario());
            // Region path user, with the region link, the membership and the seller period all
            // current.
            parameters.Add(MobileContext.Instance.getIdUsuario());
            // User inside the web-profile derived table of the branch path.
            parameters.Add(MobileContext.Instance.getIdUsuario());
            // Outer USUARIO check of the branch path, which carries the seller-period test.
            parameters.Add(MobileContext.Instance.getIdUsuario());
            // Logged-in branch, used for the branch-profile access path.
            parameters.Add(MobileContext.Instance.getIdFilial());
            // Direct location path, through USUARIOLOCAL.
            parameters.Add(MobileContext.Instance.getIdUsuario());
            // Location-by-region path, with the location's ATIVO and ELIMINADO tests.
            parameters.Add(MobileContext.Instance.getIdUsuario());
            // Location-by-city-region path, the final placeholder.
            parameters.Add(MobileContext.Instance.getIdUsuario());

            // The due-date test sits in the join's ON clause. On an inner join it filters exactly
            // as it would in WHERE.
            string query = $@"SELECT DISTINCT TP.IDTABELADEPRECO AS IDTABELADEPRECO,
                                  TP.DESCRICAO AS DESCRICAO,
                                  TP.CODIGO AS CODIGO
                             FROM TABELADEPRECO TP
                            INNER JOIN CONDICAOTABELAPRECO CTP USING(IDTABELADEPRECO)
                            INNER JOIN CONDICAODEPAGAMENTO CDP USING (IDCONDICAODEPAGAMENTO)
                            INNER JOIN PRAZOCONDICAODEPAGAMENTO PCP ON PCP.IDCONDICAODEPAGAMENTO = CDP.IDCONDICAODEPAGAMENTO AND (COALESCE(PCP.DATAVENCIMENTO, CURRENT_DATE) >= CURRENT_DATE)
                            WHERE CURRENT_DATE BETWEEN DATE(CTP.DATAINICIOVIGENCIA) AND DATE(COALESCE(CTP.DATAFIMVIGENCIA, CURRENT_DATE))
                              AND CURRENT_DATE BETWEEN DATE(TP.DATAINICIOVIGENCIA) AND DATE(COALESCE(TP.DATAFIMVIGENCIA, CURRENT_DATE))
                              AND (SELECT COUNT(*) FROM ITEMTABELADEPRECO ITP WHERE ITP.IDTABELADEPRECO = TP.IDTABELADEPRECO AND CURRENT_DATE BETWEEN DATE(ITP.DATAINICIOVIGENCIA) AND DATE(COALESCE(ITP.DATAFIMVIGENCIA, CURRENT_DATE))) > 0
                              AND CTP.IDCONDICAOTABELAPRECO IN (SELECT IDCONDICAOTABELAPRECO
                                                                  FROM CONDICAOTABELAPRECOUSUARIO CTU
                                                                 INNER JOIN USUARIO U ON U.IDUSUARIO = CTU.IDUSUARIO
                                                                 WHERE CTU.IDUSUARIO = ?
                                                                   AND CURRENT_DATE BETWEEN DATE(U.DATAINICIOVIGENCIAVENDEDOR) AND DATE(COALESCE(U.DATAFIMVIGENCIAVENDEDOR, CURRENT_DATE))
                                                                   AND CURRENT_DATE BETWEEN DATE(CTU.DATAINICIOVIGENCIA) AND DATE(COALESCE(CTU.DATAFIMVIGENCIA, CURRENT_DATE))
                                                                UNION
                                                                SELECT IDCONDICAOTABELAPRECO
                                                                  FROM CONDICAOTABELAPRECOREGIAO CTR
                                                                 INNER JOIN USUARIOREGIAO UR ON UR.IDREGIAO = CTR.IDREGIAO
                                                                 INNER JOIN USUARIO U ON U.IDUSUARIO = UR.IDUSUARIO
                                                                 WHERE U.IDUSUARIO = ?
                                                                   AND CURRENT_DATE BETWEEN DATE(CTR.DATAINICIOVIGENCIA) AND DATE(COALESCE(CTR.DATAFIMVIGENCIA, CURRENT_DATE))
                                                                   AND CURRENT_DATE BETWEEN DATE(U.DATAINICIOVIGENCIAVENDEDOR) AND DATE(COALESCE(U.DATAFIMVIGENCIAVENDEDOR, CURRENT_DATE))
                                                                   AND CURRENT_DATE BETWEEN DATE(UR.DATAINICIOVIGENCIA) AND DATE(COALESCE(UR.DATAFIMVIGENCIA, CURRENT_DATE))
                                                                UNION
                                                                SELECT IDCONDICAOTABELAPRECO
                                                                  FROM CONDICAOTABELAPRECOFILIAL CTF
                                                                 INNER JOIN (SELECT DISTINCT PUFW.IDFILIAL,
                                                                                    PUFW.IDUSUARIO,
                                                                                    PUFW.DATAINICIOVIGENCIA,
                                                                                    PUFW.DATAFIMVIGENCIA
                                                                               FROM PERFILUSUARIOFILIALWEB PUFW
                                                                              WHERE PUFW.IDUSUARIO = ?) UF ON UF.IDFILIAL = CTF.IDFILIAL
                                                                 INNER JOIN USUARIO U ON U.IDUSUARIO = UF.IDUSUARIO
                                                                 WHERE U.IDUSUARIO = ?
                                                                   AND UF.IDFILIAL = ?
                                                                   AND CURRENT_DATE BETWEEN DATE(CTF.DATAINICIOVIGENCIA) AND DATE(COALESCE(CTF.DATAFIMVIGENCIA, CURRENT_DATE))
                                                                   AND CURRENT_DATE BETWEEN DATE(UF.DATAINICIOVIGENCIA) AND DATE(COALESCE(UF.DATAFIMVIGENCIA, CURRENT_DATE))
                                                                   AND CURRENT_DATE BETWEEN DATE(U.DATAINICIOVIGENCIAVENDEDOR) AND DATE(COALESCE(U.DATAFIMVIGENCIAVENDEDOR, CURRENT_DATE))
                                                                UNION
                                                                SELECT IDCONDICAOTABELAPRECO
                                                                  FROM CONDICAOTABELAPRECOLOCAL CTL
                                                                 INNER JOIN USUARIOLOCAL UL ON UL.IDLOCAL = CTL.IDLOCAL
                                                                 INNER JOIN USUARIO U ON U.IDUSUARIO = UL.IDUSUARIO
                                                                 WHERE U.IDUSUARIO = ?
                                                                   AND CURRENT_DATE BETWEEN DATE(CTL.DATAINICIOVIGENCIA) AND DATE(COALESCE(CTL.DATAFIMVIGENCIA, CURRENT_DATE))
                                                                   AND CURRENT_DATE BETWEEN DATE(U.DATAINICIOVIGENCIAVENDEDOR) AND DATE(COALESCE(U.DATAFIMVIGENCIAVENDEDOR, CURRENT_DATE))
                                                                   AND CURRENT_DATE BETWEEN DATE(UL.DATAINICIOVIGENCIA) AND DATE(COALESCE(UL.DATAFIMVIGENCIA, CURRENT_DATE))
                                                                UNION
                                                                SELECT IDCONDICAOTABELAPRECO
                                                                  FROM CONDICAOTABELAPRECOLOCAL CTL
                                                                 INNER JOIN LOCAL L ON L.IDLOCAL = CTL.IDLOCAL
                                                                 INNER JOIN REGIAOLOCAL RL ON RL.IDLOCAL = L.IDLOCAL
                                                                 INNER JOIN USUARIOREGIAO UR ON UR.IDREGIAO = RL.IDREGIAO
                                                                 INNER JOIN USUARIO U ON U.IDUSUARIO = UR.IDUSUARIO
                                                                 WHERE U.IDUSUARIO = ?
                                                                   AND COALESCE(L.ATIVO, 1) = 1 AND L.ELIMINADO = 0
                                                                   AND CURRENT_DATE BETWEEN DATE(CTL.DATAINICIOVIGENCIA) AND DATE(COALESCE(CTL.DATAFIMVIGENCIA, CURRENT_DATE))
                                                                   AND CURRENT_DATE BETWEEN DATE(U.DATAINICIOVIGENCIAVENDEDOR) AND DATE(COALESCE(U.DATAFIMVIGENCIAVENDEDOR, CURRENT_DATE))
                                                                   AND CURRENT_DATE BETWEEN DATE(UR.DATAINICIOVIGENCIA) AND DATE(COALESCE(UR.DATAFIMVIGENCIA, CURRENT_DATE))
                                                                   AND CURRENT_DATE BETWEEN DATE(RL.DATAINICIOVIGENCIA) AND DATE(COALESCE(RL.DATAFIMVIGENCIA, CURRENT_DATE))
                                                                UNION
                                                                SELECT IDCONDICAOTABELAPRECO
                                                                  FROM CONDICAOTABELAPRECOLOCAL CTL
                                                                 INNER JOIN LOCAL L ON L.IDLOCAL = CTL.IDLOCAL
                                                                 INNER JOIN CIDADEREGIAO CR ON CR.IDCIDADE = L.IDCIDADE
                                                                 INNER JOIN USUARIOREGIAO UR ON UR.IDREGIAO = CR.IDREGIAO
                                                                 INNER JOIN USUARIO U ON U.IDUSUARIO = UR.IDUSUARIO
                                                                 WHERE U.IDUSUARIO = ?
                                                                   AND COALESCE(L.ATIVO, 1) = 1 AND L.ELIMINADO = 0
                                                                   AND CURRENT_DATE BETWEEN DATE(CR.DATAINICIOVIGENCIA) AND COALESCE(CR.DATAFIMVIGENCIA, CURRENT_DATE)
                                                                   AND CURRENT_DATE BETWEEN DATE(CTL.DATAINICIOVIGENCIA) AND DATE(COALESCE(CTL.DATAFIMVIGENCIA, CURRENT_DATE))
                                                                   AND CURRENT_DATE BETWEEN DATE(U.DATAINICIOVIGENCIAVENDEDOR) AND DATE(COALESCE(U.DATAFIMVIGENCIAVENDEDOR, CURRENT_DATE))
                                                                   AND CURRENT_DATE BETWEEN DATE(UR.DATAINICIOVIGENCIA) AND DATE(COALESCE(UR.DATAFIMVIGENCIA, CURRENT_DATE)))";

            // A term with no PRAZOCONDICAODEPAGAMENTO rows at all is dropped by the inner join. A
            // term with several open installments gives one join row per installment, and DISTINCT
            // merges them back into one row per list. An installment with a null due date counts
            // as open because of the COALESCE to today. Only id, description and code are selected
            // into each ItemTabelaPreco.
            return await SelectAsync<ItemTabelaPreco>(query, parameters.ToArray());
        }

        /// <summary>
        /// Returns the lists the user may sell from, optionally narrowed to the payment terms
        /// linked to a negotiation type. With the default -1, the filter applies only if link rows
        /// for that id exist.
        /// </summary>
        public async Task<List<TabelaDePreco>> findTabelaPrecoPorVendedor(long IDTipoNegociacao = -1)
        {
            // The negotiation type goes first because its placeholder appears in the text before
            // the access filter.
            List<object> parameters = new List<object>();
            // IDTipoNegociacao is used twice: by the probe below, and, when links exist, by the
            // TNCP filter, which comes before the access filter in the main text.
            parameters.Add(IDTipoNegociacao);

            // Probe: does the negotiation type have any payment-term link valid today?
            var existeTipoNegociacao = $@"
                SELECT * 
                  FROM TIPONEGOCIACAOCONDICAOPAGAMENTO 
                 WHERE IDTIPONEGOCIACAO = ?
                   AND CURRENT_DATE BETWEEN DATE(DATAINICIOVIGENCIA) AND DATE(COALESCE(DATAFIMVIGENCIA, CURRENT_DATE)) ";

            // Runs before the main query, using the list that holds only the type id.
            bool existeTipoNegociacaoBoolean = Select<com.pelnedex.crm.domain.tiponegociacao.TipoNegociacaoCondicaoPagamento>(existeTipoNegociacao, parameters.ToArray()).Count() > 0;

            // When the type has no link valid today, every visible list is returned instead of
            // none. The type id is removed so that the access values line up with the first
            // placeholder; otherwise each value would shift by one.
            if (!existeTipoNegociacaoBoolean) parameters.Clear();

            // Appended after the optional type id, so it becomes the second value when the probe
            // found links and the first value otherwise. It binds the direct-grant user.
            parameters.Add(MobileContext.Instance.getIdUsuario());
            // Region path user, with the region link, the membership and the seller period all
            // current.
            parameters.Add(MobileContext.Instance.getIdUsuario());
            // User inside the web-profile derived table of the branch path.
            parameters.Add(MobileContext.Instance.getIdUsuario());
            // Outer USUARIO check of the branch path.
            parameters.Add(MobileContext.Instance.getIdUsuario());
            // Logged-in branch, used for the branch-profile access path.
            parameters.Add(MobileContext.Instance.getIdFilial());
            // Direct location path, through USUARIOLOCAL.
            parameters.Add(MobileContext.Instance.getIdUsuario());
            // Location-by-region path, limited to active locations not marked as eliminated.
            parameters.Add(MobileContext.Instance.getIdUsuario());
            // Location-by-city-region path, the last placeholder in either variant.
            parameters.Add(MobileContext.Instance.getIdUsuario());

            // The TNCP join and its filter are emitted under the same flag. Emitting one without
            // the other would leave either the TNCP alias or its placeholder unmatched.
            string query = $@"SELECT DISTINCT TP.IDTABELADEPRECO AS IDTABELADEPRECO,
                                     TP.DESCRICAO AS DESCRICAO,
                                     TP.DOLAR AS DOLAR
                            FROM ITEMTABELADEPRECO ITP
                           INNER JOIN TABELADEPRECO TP USING(IDTABELADEPRECO)
                           INNER JOIN CONDICAOTABELAPRECO CTP USING(IDTABELADEPRECO)
                           INNER JOIN CONDICAODEPAGAMENTO CDP USING (IDCONDICAODEPAGAMENTO)
                    {(existeTipoNegociacaoBoolean ? "INNER JOIN TIPONEGOCIACAOCONDICAOPAGAMENTO TNCP USING(IDCONDICAODEPAGAMENTO) " : "")}
                           WHERE CURRENT_DATE BETWEEN DATE(CTP.DATAINICIOVIGENCIA) AND DATE(COALESCE(CTP.DATAFIMVIGENCIA, CURRENT_DATE))
                             AND CURRENT_DATE BETWEEN DATE(TP.DATAINICIOVIGENCIA) AND DATE(COALESCE(TP.DATAFIMVIGENCIA, CURRENT_DATE))
                             AND CURRENT_DATE BETWEEN DATE(ITP.DATAINICIOVIGENCIA) AND DATE(COALESCE(ITP.DATAFIMVIGENCIA, CURRENT_DATE))
                    {(existeTipoNegociacaoBoolean ? " AND TNCP.IDTIPONEGOCIACAO = ? \r\n                             AND CURRENT_DATE BETWEEN DATE(TNCP.DATAINICIOVIGENCIA) AND DATE(COALESCE(TNCP.DATAFIMVIGENCIA, CURRENT_DATE))" : "")}
                             AND CTP.IDCONDICAOTABELAPRECO IN (SELECT IDCONDICAOTABELAPRECO
                                                                 FROM CONDICAOTABELAPRECOUSUARIO CTU
                                                                INNER JOIN USUARIO U ON U.IDUSUARIO = CTU.IDUSUARIO
                                                                WHERE CTU.IDUSUARIO = ?
                                                                  AND CURRENT_DATE BETWEEN DATE(U.DATAINICIOVIGENCIAVENDEDOR) AND DATE(COALESCE(U.DATAFIMVIGENCIAVENDEDOR, CURRENT_DATE))
                                                                  AND CURRENT_DATE BETWEEN DATE(CTU.DATAINICIOVIGENCIA) AND DATE(COALESCE(CTU.DATAFIMVIGENCIA, CURRENT_DATE))
                                                               UNION
                                                               SELECT IDCONDICAOTABELAPRECO
                                                                 FROM CONDICAOTABELAPRECOREGIAO CTR
                                                                INNER JOIN USUARIOREGIAO UR ON UR.IDREGIAO = CTR.IDREGIAO
                                                                INNER JOIN USUARIO U ON U.IDUSUARIO = UR.IDUSUARIO
                                                                WHERE U.IDUSUARIO = ?
                                                                  AND CURRENT_DATE BETWEEN DATE(CTR.DATAINICIOVIGENCIA) AND DATE(COALESCE(CTR.DATAFIMVIGENCIA, CURRENT_DATE))
                                                                  AND CURRENT_DATE BETWEEN DATE(U.DATAINICIOVIGENCIAVENDEDOR) AND DATE(COALESCE(U.DATAFIMVIGENCIAVENDEDOR, CURRENT_DATE))
                                                                  AND CURRENT_DATE BETWEEN DATE(UR.DATAINICIOVIGENCIA) AND DATE(COALESCE(UR.DATAFIMVIGENCIA, CURRENT_DATE))
                                                               UNION
                                                               SELECT IDCONDICAOTABELAPRECO
                                                                 FROM CONDICAOTABELAPRECOFILIAL CTF
                                                                INNER JOIN (SELECT DISTINCT PUFW.IDFILIAL,
                                                                                   PUFW.IDUSUARIO,
                                                                                   PUFW.DATAINICIOVIGENCIA,
                                                                                   PUFW.DATAFIMVIGENCIA
                                                                              FROM PERFILUSUARIOFILIALWEB PUFW
                                                                             WHERE PUFW.IDUSUARIO = ?) UF ON UF.IDFILIAL = CTF.IDFILIAL
                                                                INNER JOIN USUARIO U ON U.IDUSUARIO = UF.IDUSUARIO
                                                                WHERE U.IDUSUARIO = ?
                                                                  AND UF.IDFILIAL = ?
                                                                  AND CURRENT_DATE BETWEEN DATE(CTF.DATAINICIOVIGENCIA) AND DATE(COALESCE(CTF.DATAFIMVIGENCIA, CURRENT_DATE))
                                                                  AND CURRENT_DATE BETWEEN DATE(UF.DATAINICIOVIGENCIA) AND DATE(COALESCE(UF.DATAFIMVIGENCIA, CURRENT_DATE))
                                                                  AND CURRENT_DATE BETWEEN DATE(U.DATAINICIOVIGENCIAVENDEDOR) AND DATE(COALESCE(U.DATAFIMVIGENCIAVENDEDOR, CURRENT_DATE))
                                                               UNION
                                                               SELECT IDCONDICAOTABELAPRECO
                                                                 FROM CONDICAOTABELAPRECOLOCAL CTL
                                                                INNER JOIN USUARIOLOCAL UL ON UL.IDLOCAL = CTL.IDLOCAL
                                                                INNER JOIN USUARIO U ON U.IDUSUARIO = UL.IDUSUARIO
                                                                WHERE U.IDUSUARIO = ?
                                                                  AND CURRENT_DATE BETWEEN DATE(CTL.DATAINICIOVIGENCIA) AND DATE(COALESCE(CTL.DATAFIMVIGENCIA, CURRENT_DATE))
                                                                  AND CURRENT_DATE BETWEEN DATE(U.DATAINICIOVIGENCIAVENDEDOR) AND DATE(COALESCE(U.DATAFIMVIGENCIAVENDEDOR, CURRENT_DATE))
                                                                  AND CURRENT_DATE BETWEEN DATE(UL.DATAINICIOVIGENCIA) AND DATE(COALESCE(UL.DATAFIMVIGENCIA, CURRENT_DATE))
                                                               UNION
                                                               SELECT IDCONDICAOTABELAPRECO
                                                                 FROM CONDICAOTABELAPRECOLOCAL CTL
                                                                INNER JOIN LOCAL L ON L.IDLOCAL = CTL.IDLOCAL
                                                                INNER JOIN REGIAOLOCAL RL ON RL.IDLOCAL = L.IDLOCAL
                                                                INNER JOIN USUARIOREGIAO UR ON UR.IDREGIAO = RL.IDREGIAO
                                                                INNER JOIN USUARIO U ON U.IDUSUARIO = UR.IDUSUARIO
                                                                WHERE U.IDUSUARIO = ?
                                                                  AND COALESCE(L.ATIVO, 1) = 1 AND L.ELIMINADO = 0
                                                                  AND CURRENT_DATE BETWEEN DATE(CTL.DATAINICIOVIGENCIA) AND DATE(COALESCE(CTL.DATAFIMVIGENCIA, CURRENT_DATE))
                                                                  AND CURRENT_DATE BETWEEN DATE(U.DATAINICIOVIGENCIAVENDEDOR) AND DATE(COALESCE(U.DATAFIMVIGENCIAVENDEDOR, CURRENT_DATE))
                                                                  AND CURRENT_DATE BETWEEN DATE(UR.DATAINICIOVIGENCIA) AND DATE(COALESCE(UR.DATAFIMVIGENCIA, CURRENT_DATE))
                                                                  AND CURRENT_DATE BETWEEN DATE(RL.DATAINICIOVIGENCIA) AND DATE(COALESCE(RL.DATAFIMVIGENCIA, CURRENT_DATE))
                                                               UNION
                                                               SELECT IDCONDICAOTABELAPRECO
                                                                 FROM CONDICAOTABELAPRECOLOCAL CTL
                                                                INNER JOIN LOCAL L ON L.IDLOCAL = CTL.IDLOCAL
                                                                INNER JOIN CIDADEREGIAO CR ON CR.IDCIDADE = L.IDCIDADE
                                                                INNER JOIN USUARIOREGIAO UR ON UR.IDREGIAO = CR.IDREGIAO
                                                                INNER JOIN USUARIO U ON U.IDUSUARIO = UR.IDUSUARIO
                                                                WHERE U.IDUSUARIO = ?
                                                                  AND COALESCE(L.ATIVO, 1) = 1 AND L.ELIMINADO = 0
                                                                  AND CURRENT_DATE BETWEEN DATE(CR.DATAINICIOVIGENCIA) AND COALESCE(CR.DATAFIMVIGENCIA, CURRENT_DATE)
                                                                  AND CURRENT_DATE BETWEEN DATE(CTL.DATAINICIOVIGENCIA) AND DATE(COALESCE(CTL.DATAFIMVIGENCIA, CURRENT_DATE))
                                                                  AND CURRENT_DATE BETWEEN DATE(U.DATAINICIOVIGENCIAVENDEDOR) AND DATE(COALESCE(U.DATAFIMVIGENCIAVENDEDOR, CURRENT_DATE))
                                                                  AND CURRENT_DATE BETWEEN DATE(UR.DATAINICIOVIGENCIA) AND DATE(COALESCE(UR.DATAFIMVIGENCIA, CURRENT_DATE)))";

            // The array holds 9 values when the type filter is emitted and 8 when it is not,
            // matching the placeholders in each variant. Example: type 4 with a link valid today
            // keeps only lists reachable through a payment term linked to type 4, and type 4 with
            // no such link returns every visible list. With the default -1, the probe matches only
            // rows whose IDTIPONEGOCIACAO is -1. A list needs at least one item valid today,
            // because ITEMTABELADEPRECO is the driving table.
            return await SelectAsync<TabelaDePreco>(query, parameters.ToArray());
        }

        /// <summary>
        /// Reads one list by id with no business-group or validity filter. Returns null when the id
        /// does not exist.
        /// </summary>
        public TabelaDePreco GetTabelaPrecoPorID(long IDTabelaDePreco)
        {
            // SELECT * offers every stored column to the mapper, unlike the lookups that pick
            // columns. If several rows share the id, only the first row returned is kept.
            return Select<TabelaDePreco>("SELECT * FROM TABELADEPRECO WHERE IDTABELADEPRECO = ?", IDTabelaDePreco).FirstOrDefault();
        }

        /// <summary>
        /// Returns one list of the current business group. With -1, the default, any id matches,
        /// and with no ORDER BY the first row SQLite returns is taken. Returns null when nothing
        /// matches.
        /// </summary>
        public TabelaDePreco GetTabelaDePreco(long IDTabelaDePreco = -1)
        {
            // VIGENTE treats a null start or end date as today, so a list with both dates null
            // counts as valid. The other queries differ here: a null start date excludes the row.
            string query = @"SELECT  IDTABELADEPRECO,
                                    TABELADEPRECO.CODIGO,
                                    TABELADEPRECO.DESCRICAO,
                                    DATAINICIOVIGENCIA,
                                    CASE 
                                      WHEN CAST(STRFTIME('%Y', DATAFIMVIGENCIA) AS INTEGER) > 3000  
                                      THEN NULL 
                                      ELSE DATAFIMVIGENCIA 
                                    END DATAFIMVIGENCIA,
                                    CURRENT_DATE BETWEEN DATE(COALESCE(DATAINICIOVIGENCIA, CURRENT_DATE)) AND DATE(COALESCE(DATAFIMVIGENCIA, CURRENT_DATE)) VIGENTE,
                                    DOLAR,
                                    DATALIMITEANTECIPACAO
                               FROM TABELADEPRECO 
                              WHERE (IDTABELADEPRECO = ? OR ? = -1)
                                AND IDGRUPOEMPRESARIAL = ?";

            // The id is passed twice for "(IDTABELADEPRECO = ? OR ? = -1)", followed by the
            // business group.
            return Select<TabelaDePreco>(query, IDTabelaDePreco, IDTabelaDePreco, MobileContext.Instance.getIdGrupoEmpresarial()).FirstOrDefault();
        }
        /// <summary>
        /// True when at least one cost-price access profile is tied to a web profile the user holds
        /// in the logged-in branch.
        /// </summary>
        public bool PossuiTabelaPrecoCustoPerfil() 
        {
            // The branch and the user are both read from MobileContext at call time, so the answer
            // follows the current login.
            var ftp = new List<object>();
            // Branch before user, matching PUFP.IDFILIAL = ? and then PUFP.IDUSUARIO = ?.
            ftp.Add(MobileContext.Instance.getIdFilial());
            ftp.Add(MobileContext.Instance.getIdUsuario());
            // Joins cost-price access profiles to the web profiles the user holds, so a profile
            // held only in another branch does not count. No validity date is tested on
            // PERFILUSUARIOFILIALWEB here, unlike the branch path of the price-list access filter,
            // and there is no business-group filter.
            var query = @"SELECT 
                                PATC.IDPERFILACESSOTABELADEPRECOCUSTO AS IDPERFILACESSOTABELADEPRECOCUSTO, 
                                PATC.IDPERFILACESSOWEB AS IDPERFILACESSOWEB
                            FROM 
                                PERFILACESSOTABELADEPRECOCUSTO PATC 
                                INNER JOIN PERFILUSUARIOFILIALWEB PUFP ON PUFP.IDPERFILACESSOWEB = PATC.IDPERFILACESSOWEB
                            WHERE
                                PUFP.IDFILIAL = ? AND 
                                PUFP.IDUSUARIO = ? ";

            // Each matching pair of cost profile and user profile yields one row. Only whether any
            // row exists matters to the result.
            var perfilTabelaPreco = Select<CRM_Mobile.Domain.com.pelnedex.cm.domain.tabelaprecoperfilacessocusto.TabelaPrecoPerfilAcessoCusto>(query, ftp.ToArray());

            // A null result from Select is read as having no cost-price profile.
            if (perfilTabelaPreco == null)
                return false;

            // An empty result returns false; one or more matching profile rows return true.
            return perfilTabelaPreco.Count > 0;
        }
        /// <summary>
        /// Returns the lists tied to a negotiation type through CONDICAOTABELAPRECO, limited to the
        /// current business group for both the list and the payment term. No seller access filter
        /// applies, so the result does not depend on the user's grants.
        /// </summary>
        public async Task<List<TabelaDePreco>> findTabelaPrecoPorTipoNegociacaoCondicaoTabelaPreco(long IDTipoDeNegociacao) 
        {
            // A null start date on the condition is coalesced to today, so such a condition counts
            // as started. The list and the payment term still need a start date to qualify.
            return await SelectAsync<TabelaDePreco>(@"SELECT TDP.IDTABELADEPRECO, 
                                                                                    TDP.CODIGO AS CODIGO,
                                                                                    TDP.DESCRICAO AS DESCRICAO
                                                                               FROM CONDICAOTABELAPRECO CTP
                                                                              INNER JOIN CONDICAODEPAGAMENTO CDP ON CDP.IDCONDICAODEPAGAMENTO = CTP.IDCONDICAODEPAGAMENTO
                                                                              INNER JOIN TABELADEPRECO TDP ON TDP.IDTABELADEPRECO = CTP.IDTABELADEPRECO
                                                                              WHERE CDP.IDGRUPOEMPRESARIAL = ? 
                                                                                AND CURRENT_DATE BETWEEN CDP.DATAINICIOVIGENCIA AND COALESCE(CDP.DATAFIMVIGENCIA, CURRENT_DATE)
                                                                                AND TDP.IDGRUPOEMPRESARIAL = ? 
                                                                                AND CURRENT_DATE BETWEEN TDP.DATAINICIOVIGENCIA AND COALESCE(TDP.DATAFIMVIGENCIA, CURRENT_DATE)
                                                                                AND CTP.IDTIPONEGOCIACAO = ?
                                                                                AND CURRENT_DATE BETWEEN COALESCE(CTP.DATAINICIOVIGENCIA, CURRENT_DATE) AND COALESCE(CTP.DATAFIMVIGENCIA, CURRENT_DATE)",
                                                                                MobileContext.Instance.getIdGrupoEmpresarial(), 
                                                                                MobileContext.Instance.getIdGrupoEmpresarial(), 
                                                                                IDTipoDeNegociacao);
        }

        /// <summary>
        /// PMR column of a price table TP on a date (three date values): the mean due-day count,
        /// from the date, of the installments of the payment terms linked to the table on that
        /// date; 0 when none is linked.
        /// </summary>
        private const string CAMPO_PMR = @"COALESCE((SELECT AVG(COALESCE(PC.DIASDEVENCIMENTO, JULIANDAY(DATE(PC.DATAVENCIMENTO)) - JULIANDAY(DATE(?))))
                                                       FROM CONDICAOTABELAPRECO CTP
                                                      INNER JOIN PRAZOCONDICAODEPAGAMENTO PC ON PC.IDCONDICAODEPAGAMENTO = CTP.IDCONDICAODEPAGAMENTO
                                                      WHERE CTP.IDTABELADEPRECO = TP.IDTABELADEPRECO
                                                        AND (CTP.DATAINICIOVIGENCIA IS NULL OR DATE(CTP.DATAINICIOVIGENCIA) <= DATE(?))
                                                        AND (CTP.DATAFIMVIGENCIA IS NULL OR DATE(CTP.DATAFIMVIGENCIA) >= DATE(?))), 0) AS PMR";

        /// <summary>
        /// One price table with its PMR on the date; null when the id has no row.
        /// </summary>
        public async Task<TabelaDePreco> getTabelaDePrecoComPMRAsync(long idTabelaDePreco, DateTime dataAtendimento)
        {
            // The PMR text is spliced into the select list, so its three date placeholders come
            // before the id placeholder in the WHERE clause. Example: installments of 30 and 60
            // days give PMR 45. An installment with no day count but a due date 10 days after
            // dataAtendimento counts as 10. An installment with neither value is left out of AVG.
            // A table with no condition linked on that date gets 0. Conditions with a null start
            // or end date count on any date, because each bound accepts NULL.
            string sql = @"SELECT TP.IDTABELADEPRECO, TP.CODIGO, TP.DESCRICAO, TP.DATAINICIOVIGENCIA, TP.DATAFIMVIGENCIA,
                                  TP.DATALIMITEANTECIPACAO, TP.DOLAR, TP.IDGRUPOEMPRESARIAL,
                                  " + CAMPO_PMR + @"
                             FROM TABELADEPRECO TP
                            WHERE TP.IDTABELADEPRECO = ?";
            // Values follow text order: the date three times for the PMR subquery, then the id. If
            // SelectAsync returns null, the ?. operator passes null on instead of throwing, and an
            // empty result gives null through FirstOrDefault.
            return (await SelectAsync<TabelaDePreco>(sql, new object[] { dataAtendimento, dataAtendimento, dataAtendimento, idTabelaDePreco }))?.FirstOrDefault();
        }

        /// <summary>
        /// Price tables of the user's company valid on the date that hold an item, valid on the
        /// date, of a product of the class or of a class under it, with their PMR.
        /// </summary>
        public async Task<List<TabelaDePreco>> listaTabelaDePrecosAtivaParaClasseAsync(long idClasse, DateTime dataAtendimento)
        {
            // The recursive CTE starts from idClasse itself and keeps adding every class whose
            // IDCLASSEDEPRODUTOSUPERIOR is already in the set. Example: class 5 with children 7
            // and 8, and class 9 under 7, yields {5, 7, 8, 9}. UNION drops rows already present,
            // so a class that comes up again is not fed back, and the recursion stops once a step
            // finds no new class. The seed stays in the set even when no CLASSEDEPRODUTO row has
            // that id.
            string sql = @"WITH RECURSIVE SUBCLASSES(IDCLASSEDEPRODUTO) AS (
                               SELECT ?
                               UNION
                               SELECT C.IDCLASSEDEPRODUTO
                                 FROM CLASSEDEPRODUTO C
                                INNER JOIN SUBCLASSES S ON C.IDCLASSEDEPRODUTOSUPERIOR = S.IDCLASSEDEPRODUTO)
                           SELECT TP.IDTABELADEPRECO,
                                  TP.CODIGO,
                                  TP.DESCRICAO,
                                  TP.DATAINICIOVIGENCIA,
                                  TP.DATAFIMVIGENCIA,
                                  TP.DATALIMITEANTECIPACAO,
                                  TP.DOLAR,
                                  TP.IDGRUPOEMPRESARIAL,
                                  " + CAMPO_PMR + @"
                             FROM TABELADEPRECO TP
                            WHERE TP.IDGRUPOEMPRESARIAL = ?
                              AND (TP.DATAINICIOVIGENCIA IS NULL OR DATE(TP.DATAINICIOVIGENCIA) <= DATE(?))
                              AND (TP.DATAFIMVIGENCIA IS NULL OR DATE(TP.DATAFIMVIGENCIA) >= DATE(?))
                              AND EXISTS (SELECT 1
                                            FROM ITEMTABELADEPRECO ITP
                                           INNER JOIN PRODUTOCLASSE PCL ON PCL.IDPRODUTO = ITP.IDPRODUTO
                                           INNER JOIN SUBCLASSES S ON S.IDCLASSEDEPRODUTO = PCL.IDCLASSEDEPRODUTO
                                           WHERE ITP.IDTABELADEPRECO = TP.IDTABELADEPRECO
                                             AND (ITP.DATAINICIOVIGENCIA IS NULL OR DATE(ITP.DATAINICIOVIGENCIA) <= DATE(?))
                                             AND (ITP.DATAFIMVIGENCIA IS NULL OR DATE(ITP.DATAFIMVIGENCIA) >= DATE(?)))
                            ORDER BY TP.DESCRICAO";

            // Placeholders in text order: the class seed, three PMR dates, the business group, two
            // table-validity dates and two item-validity dates, nine in all. A null result becomes
            // an empty list, so callers can iterate without a null check. Example: a table valid
            // on the date whose only matching item expired the day before is left out, because
            // EXISTS needs an item valid on that same date. Null start or end dates on tables and
            // items count as open, and rows come sorted by description.
            return await SelectAsync<TabelaDePreco>(sql, new object[] { idClasse,
                                                                        dataAtendimento, dataAtendimento, dataAtendimento,
                                                                        MobileContext.Instance.getIdGrupoEmpresarial(),
                                                                        dataAtendimento, dataAtendimento,
                                                                        dataAtendimento, dataAtendimento }) ?? new List<TabelaDePreco>();
        }
    }
}
